// Stand-in for UnityEngine.Debug: the log goes to the console.
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object inMessage)
		{
			System.Console.WriteLine(inMessage);
		}
	}
}
