/*
 * Saved state of one map tile: type and special flag.
 */
using UnityEngine;

public class TileSaveData
{
	public TileType mTileType = TileType.None;
	public bool mbSpecial = false;
}
