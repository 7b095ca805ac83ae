using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The dungeon panel: its enemies in order, the one being fought, and where the player left the map.
/// </summary>
public class DungeonController : MonoBehaviour
{
	public List<string> mEnemyUIDs = new List<string>();
	public int mCurrentEnemyIndex = 0;
	public float mLastPlayerPosition = 0f;
}
