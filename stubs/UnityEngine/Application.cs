// Stand-in for UnityEngine.Application (the scene API of its time): LoadLevel destroys every scene object not
// kept by DontDestroyOnLoad and has the host build the named scene; OpenURL hands the address to the host.
namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = string.Empty;

		public static void LoadLevel(string inName)
		{
			Engine.LoadScene(inName);
		}

		public static void OpenURL(string inURL)
		{
			if (Engine.urlOpener != null) Engine.urlOpener(inURL);
		}
	}
}
