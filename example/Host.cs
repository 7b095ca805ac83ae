using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's part of the Unity player: it loads scenes through Scenes, runs frames and turns typed commands
/// into key presses, taps and NGUI button messages, then reports the board, the labels that changed, the
/// dialogue lines and the opened URLs.
/// </summary>
public static class Host
{
	public const float kFrameTime = 0.02f;
	static readonly string[] kScenes = { "MainGame", "TitleScreen", "CustomizationScreen" };

	static Dictionary<UILabel, string> sLabels = new Dictionary<UILabel, string>();
	static List<string> sURLs = new List<string>();
	static DialogueManager sDialogue;
	static int sDialogueLines;
	static string sSelection;

	/// <summary>
	/// Clears the world, keeps PlayerPrefs in inPrefsPath and starts the game in the MainGame scene.
	/// </summary>
	public static string Start(string inPrefsPath)
	{
		Engine.Clear();
		Engine.prefsPath = inPrefsPath;
		Engine.sceneLoader = Scenes.Build;
		Engine.urlOpener = sURLs.Add;
		sLabels.Clear();
		sURLs.Clear();
		sDialogue = null;
		sSelection = null;
		Application.LoadLevel("MainGame");
		Engine.Step(kFrameTime);
		return Report();
	}

	public static void Wait(float inSeconds)
	{
		for (float lTime = 0f; lTime < inSeconds - 0.0001f; lTime += kFrameTime)
		{
			Engine.Step(kFrameTime);
		}
	}

	/// <summary>
	/// Runs one command and returns the report that follows it.
	/// </summary>
	public static string Run(string inCommand)
	{
		string[] lWords = inCommand.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (lWords.Length == 0) return string.Empty;
		string lError = Do(lWords);
		if (lError != null) return lError + "\n";
		return Report();
	}

	static string Do(string[] inWords)
	{
		switch (inWords[0])
		{
			case "up": return Press(KeyCode.UpArrow);
			case "down": return Press(KeyCode.DownArrow);
			case "left": return Press(KeyCode.LeftArrow);
			case "right": return Press(KeyCode.RightArrow);
			case "z": return Press(KeyCode.Z);
			case "tap":
				if (inWords.Length < 3 || GameObject.Find("GridMain") == null) return "usage: tap ROW COL (in MainGame)";
				Tile lTile = Grid.GetInstance().mTiles[int.Parse(inWords[1]), int.Parse(inWords[2])];
				if (lTile == null) return "no tile there";
				lTile.gameObject.SendMessage("OnClick");
				break;
			case "send":
				if (inWords.Length < 3) return "usage: send OBJECT METHOD [CLICKED]";
				GameObject lTarget = GameObject.Find(inWords[1]);
				GameObject lClicked = inWords.Length > 3 ? GameObject.Find(inWords[3]) : lTarget;
				if (lTarget == null || lClicked == null) return "no active object " + (lTarget == null ? inWords[1] : inWords[3]);
				if (lClicked.GetComponent<Collider>() != null && !lClicked.GetComponent<Collider>().enabled) return inWords[3] + " cannot be clicked";
				lTarget.SendMessage(inWords[2], lClicked);
				break;
			case "slider":
				GameObject lSlider = inWords.Length < 3 ? null : GameObject.Find(inWords[1]);
				if (lSlider == null || lSlider.GetComponent<UISlider>() == null) return "usage: slider OBJECT VALUE (an active slider)";
				lSlider.GetComponent<UISlider>().sliderValue = float.Parse(inWords[2], CultureInfo.InvariantCulture);
				break;
			case "wait":
				if (inWords.Length < 2) return "usage: wait SECONDS";
				Wait(float.Parse(inWords[1], CultureInfo.InvariantCulture));
				return null;
			case "load":
				if (inWords.Length < 2 || Array.IndexOf(kScenes, inWords[1]) < 0) return "usage: load " + string.Join("|", kScenes);
				Application.LoadLevel(inWords[1]);
				break;
			case "quit":
				Engine.Quit();
				return "bye";
			default:
				return "commands: up down left right z, tap ROW COL, send OBJECT METHOD [CLICKED], slider OBJECT VALUE, wait SECONDS, load SCENE, quit";
		}
		Engine.Step(kFrameTime);
		return null;
	}

	static string Press(KeyCode inKey)
	{
		Engine.PressKey(inKey);
		Engine.Step(kFrameTime);
		return null;
	}

	/// <summary>
	/// The MainGame board, a line a col and a letter a row: C coin, T chest, M magic, H health, S sword,
	/// D shield, lower case when special, '.' for an empty cell.
	/// </summary>
	public static string Board()
	{
		StringBuilder lBoard = new StringBuilder();
		for (int lCol = 0; lCol < Grid.kNumCols; lCol++)
		{
			lBoard.Append("  ");
			for (int lRow = 0; lRow < Grid.kNumRows; lRow++)
			{
				Tile lTile = Grid.GetInstance().mTiles[lRow, lCol];
				char lLetter = lTile == null ? '.' : (lTile.tileType == TileType.None ? '?' : "CTMHSD"[(int)lTile.tileType]);
				lBoard.Append(lTile != null && lTile.mbSpecial ? char.ToLower(lLetter) : lLetter);
			}
			lBoard.AppendLine();
		}
		return lBoard.ToString();
	}

	/// <summary>
	/// The board and a moved selection, the enemy in battle, the labels whose text changed, new
	/// dialogue lines and opened URLs. The number popups and the dialogue label are left out.
	/// </summary>
	public static string Report()
	{
		StringBuilder lReport = new StringBuilder();
		lReport.AppendLine("[" + Application.loadedLevelName + "]");
		if (GameObject.Find("GridMain") != null)
		{
			Grid lGrid = Grid.GetInstance();
			lReport.Append(Board());
			string lSelection = "selection: row " + lGrid.mSelectedRow + " col " + lGrid.mSelectedCol;
			if (lSelection != sSelection) lReport.AppendLine(lSelection);
			sSelection = lSelection;
		}
		if (GameObject.Find("Enemy") != null)
		{
			Enemy lEnemy = Enemy.GetInstance();
			lReport.AppendLine("enemy: " + lEnemy.mEnemyID + " level " + lEnemy.mLevel + " health " + lEnemy.health + (lEnemy.mbIsBoss ? " (boss)" : string.Empty));
		}
		foreach (UILabel lLabel in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
		{
			string lOld;
			if (lLabel.name == "DamageText(Clone)" || lLabel.GetComponent<DialogueManager>() != null || (sLabels.TryGetValue(lLabel, out lOld) && lOld == lLabel.text)) continue;
			sLabels[lLabel] = lLabel.text;
			if (lLabel.text.Length > 0) lReport.AppendLine(lLabel.gameObject.name + ": " + lLabel.text.Replace("\n", " | "));
		}
		DialogueManager lDialogue = DialogueManager.GetInstance();
		if (lDialogue != sDialogue)
		{
			sDialogue = lDialogue;
			sDialogueLines = 0;
		}
		for (; lDialogue != null && sDialogueLines < lDialogue.mLines.Count; sDialogueLines++)
		{
			lReport.AppendLine("dialogue: " + lDialogue.mLines[sDialogueLines]);
		}
		foreach (string lURL in sURLs)
		{
			lReport.AppendLine("url: " + lURL);
		}
		sURLs.Clear();
		return lReport.ToString();
	}
}
