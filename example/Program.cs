using System;

/// <summary>
/// Starts the game in the MainGame scene and reads one command a line from standard input.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Console.Write(Host.Start("PlayerPrefs.json"));
		string lLine;
		while ((lLine = Console.ReadLine()) != null)
		{
			string lReport = Host.Run(lLine);
			Console.Write(lReport);
			if (lReport.StartsWith("bye")) return;
		}
	}
}
