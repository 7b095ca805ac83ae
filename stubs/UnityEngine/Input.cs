// Stand-in for UnityEngine's Time, Input and KeyCode; the Engine frame loop sets the frame time and the keys
// pressed in the frame.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode inKey)
		{
			return Engine.sKeysDown.Contains(inKey);
		}
	}

	public enum KeyCode
	{
		UpArrow,
		DownArrow,
		LeftArrow,
		RightArrow,
		Z
	}
}
