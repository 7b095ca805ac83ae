/*
 * Groups everything written to one save; the tile list and town data start non-null, while the
 * dungeon data stays null until assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaveGameData  
{
	public PlayerSaveData mPlayerSave;
	public EnemySaveData mEnemySave;
	public EnvironmentType mEnvironmentType;
	
	public List<TileSaveData> mTiles = new List<TileSaveData>();
	
	private TownSaveData mTownSaveData = new TownSaveData();
	
	private DungeonSaveData mDungeonSaveData;
	
	public TownSaveData townSaveData
	{
		get
		{
			return mTownSaveData;
		}
		set
		{
			mTownSaveData = value;
		}
	}
	
	public DungeonSaveData dungeonSaveData
	{
		get
		{
			return mDungeonSaveData;
		}
		set
		{
			mDungeonSaveData = value;
		}
	}
}
