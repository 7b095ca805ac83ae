using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game the way the host does, with a fresh PlayerPrefs file and repeatable rolls, and sets
/// boards in the host's report notation (a line a col, a letter a row, lower case special).
/// </summary>
public static class TestGame
{
	public static string Start(int inSeed = 1, string inPrefsPath = null)
	{
		Engine.Seed(inSeed);
		return Host.Start(inPrefsPath ?? NewPrefsPath());
	}

	public static string NewPrefsPath()
	{
		return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
	}

	public static void SetBoard(params string[] inCols)
	{
		for (int lCol = 0; lCol < 7; lCol++)
		{
			for (int lRow = 0; lRow < 7; lRow++)
			{
				char lLetter = inCols[lCol][lRow];
				Tile lTile = Grid.GetInstance().mTiles[lRow, lCol];
				lTile.mbSpecial = char.IsLower(lLetter);
				lTile.SetTileType((TileType)"CTMHSD".IndexOf(char.ToUpper(lLetter)));
			}
		}
	}

	/// <summary>
	/// A board of three letters with no pair: neighbours always differ.
	/// </summary>
	public static void SetBoardWithoutPairs(string inLetters = "CTM")
	{
		string[] lCols = new string[7];
		for (int lCol = 0; lCol < 7; lCol++)
		{
			lCols[lCol] = string.Empty;
			for (int lRow = 0; lRow < 7; lRow++) lCols[lCol] += inLetters[(lRow + 2 * lCol) % 3];
		}
		SetBoard(lCols);
	}

	/// <summary>
	/// A board with a pair of inType at rows 0 and 1 of col 0, and a pair of another type in the far corner
	/// so that a refill after the first breaks cannot leave the board without one.
	/// </summary>
	public static void SetBoardWithPair(TileType inType)
	{
		SetBoardWithoutPairs((int)inType < 3 ? "HSD" : "CTM");
		Grid.GetInstance().mTiles[0, 0].SetTileType(inType);
		Grid.GetInstance().mTiles[1, 0].SetTileType(inType);
		Grid.GetInstance().mTiles[6, 6].SetTileType(Grid.GetInstance().mTiles[5, 6].tileType);
	}

	public static string LastDialogue()
	{
		return DialogueManager.GetInstance().mLines[DialogueManager.GetInstance().mLines.Count - 1];
	}

	public static int CountTiles()
	{
		int lCount = 0;
		foreach (Tile lTile in Grid.GetInstance().mTiles)
		{
			if (lTile != null) lCount++;
		}
		return lCount;
	}

	public static string Label(string inName)
	{
		return GameObject.Find(inName).GetComponent<UILabel>().text;
	}
}
