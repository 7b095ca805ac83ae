using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The town panel. mNPCParameters runs parallel to mNPCUIDs; mNPCNames are the NPC name labels.
/// </summary>
public class NPCController : MonoBehaviour
{
	public GameObject mTownName;
	public GameObject[] mNPCNames = new GameObject[0];
	public List<string> mNPCUIDs = new List<string>();
	public List<List<string>> mNPCParameters = new List<List<string>>();

	void LeaveTown()
	{
		gameObject.SetActive(false);
		Grid.GetInstance().Pause(false);
	}
}
