using System;

/// <summary>
/// Starts the game in the MainGame scene and reads one command a line from standard input. With --debug
/// the board plays itself (Grid.mbDebugging).
/// </summary>
public static class Program
{
	public static void Main(string[] inArguments)
	{
		Scenes.sbDebugging = Array.IndexOf(inArguments, "--debug") >= 0;
		Console.Write(Host.Start("PlayerPrefs.json"));
		string lLine;
		while ((lLine = Console.ReadLine()) != null)
		{
			string lReport;
			try
			{
				lReport = Host.Run(lLine);
			}
			catch (Exception e)
			{
				lReport = e.Message + "\n";
			}
			Console.Write(lReport);
			if (lReport.StartsWith("bye")) return;
		}
	}
}
