using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The battle log panel: every line said in this scene, the newest of them shown in its label.
/// </summary>
public class DialogueManager : MonoBehaviour
{
	private const int kShownLines = 4;

	public List<string> mLines = new List<string>();

	private static DialogueManager instance = null;
	public static DialogueManager GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
	}

	public void AddDialogue(string inDialogue)
	{
		mLines.Add(inDialogue);
		int lFirst = Mathf.Max(0, mLines.Count - kShownLines);
		GetComponent<UILabel>().text = string.Join("\n", mLines.GetRange(lFirst, mLines.Count - lFirst));
	}
}
