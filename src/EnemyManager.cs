/*
 * Loads enemy definitions from a text resource into mEnemyData and turns one of them into a fresh
 * per-battle EnemySaveData. GetInstance creates the manager on first use and loads the data.
 * GenerateEnemy picks a random enemy from the region that matches the current environment.
 * CreateEnemy copies that enemy's stats, starts its health at the maximum, and marks it a boss
 * when its region names it as the boss.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the enemies of the BlockLegendEnemies resource, one UID~region UID~texture~level~health~attack~
/// turns between attacks a line. A region's boss is the enemy its region data names.
/// </summary>
public class EnemyManager : MonoBehaviour
{
	public List<EnemyData> mEnemyData = new List<EnemyData>();

	private static EnemyManager instance = null;
	public static EnemyManager GetInstance()
	{
		// An EnemyManager already present in the scene is used as it is found, with no call to
		// LoadEnemies. Only a newly created manager loads the resource and survives scene loads.
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
			if (instance == null)
			{
				instance = new GameObject("EnemyManager").AddComponent<EnemyManager>();
				instance.LoadEnemies();
				DontDestroyOnLoad(instance.gameObject);
			}
		}
		return instance;
	}

	public void LoadEnemies()
	{
		mEnemyData.Clear();
		TextAsset lFile = Resources.Load("BlockLegendEnemies") as TextAsset;
		// Empty lines are dropped. A line ending in \r still parses, because int.Parse accepts
		// trailing white space in the last field. A line with fewer than seven fields throws.
		foreach (string lLine in lFile.ToString().Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			string[] lValues = lLine.Split('~');
			EnemyData lEnemy = new EnemyData();
			lEnemy.mUID = lValues[0];
			lEnemy.mRegionID = lValues[1];
			lEnemy.mTextureName = lValues[2];
			lEnemy.mLevel = int.Parse(lValues[3]);
			lEnemy.mHealth = int.Parse(lValues[4]);
			lEnemy.mAttack = int.Parse(lValues[5]);
			lEnemy.mMaxTurn = int.Parse(lValues[6]);
			mEnemyData.Add(lEnemy);
		}
	}

	public EnemyData GetEnemyDataForUID(string inUID)
	{
		// Returns null when no enemy has that UID, and CreateEnemy then fails on that null.
		return mEnemyData.Find(e => e.mUID == inUID);
	}

	/// <summary>
	/// A new enemy of the current environment's region, its boss included.
	/// </summary>
	public EnemySaveData GenerateEnemy()
	{
		EnvironmentType lEnvironment = GameObject.Find("EnvironmentGroup").GetComponent<EnvironmentUIController>().mCurrentEnvironment;
		string lRegionID = RegionManager.GetInstance().GetRegionDataForType(lEnvironment).mUID;
		// Random.Range's upper bound is exclusive for ints, so any enemy of the region can be
		// picked, the boss included. A region with no enemies gives an empty list, and indexing it
		// throws.
		List<EnemyData> lEnemies = mEnemyData.FindAll(e => e.mRegionID == lRegionID);
		return CreateEnemy(lEnemies[Random.Range(0, lEnemies.Count)].mUID);
	}

	public EnemySaveData CreateEnemy(string inUID)
	{
		EnemyData lData = GetEnemyDataForUID(inUID);
		EnemySaveData lEnemy = new EnemySaveData();
		lEnemy.mEnemyID = lData.mUID;
		lEnemy.mHealth = lData.mHealth;
		// A new enemy never starts damaged: its health and its maximum both take the listed value.
		lEnemy.mMaxHealth = lData.mHealth;
		lEnemy.mAttack = lData.mAttack;
		lEnemy.mMaxTurn = lData.mMaxTurn;
		lEnemy.mbIsBoss = RegionManager.GetInstance().GetRegionDataForUID(lData.mRegionID).mBossID.Equals(lData.mUID);
		lEnemy.mGeneratedEnemyData = new GeneratedEnemyData();
		lEnemy.mGeneratedEnemyData.mLevel = lData.mLevel;
		return lEnemy;
	}
}
