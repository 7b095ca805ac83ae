using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The main game's HUD root: the map, the town (NPC) and dungeon groups, the help and the start and end
/// of battles.
/// </summary>
public class InGameUIController : MonoBehaviour
{
	public GameObject mNPCGroup;
	public GameObject mMapGroup;
	public GameObject mDungeonGroup;
	public GameObject mHelpGroup;
	public float mAllowedSteps = 0f;

	private static InGameUIController instance = null;
	public static InGameUIController GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The player's position is its sprite's x on the map.
	/// </summary>
	public float CurrentPlayerPosition
	{
		get { return Player.GetInstance().mPlayerMapSprite.transform.localPosition.x; }
		set
		{
			Vector3 lPosition = Player.GetInstance().mPlayerMapSprite.transform.localPosition;
			lPosition.x = value;
			Player.GetInstance().mPlayerMapSprite.transform.localPosition = lPosition;
		}
	}

	public void ShowHelp()
	{
		mHelpGroup.SetActive(true);
	}

	/// <summary>
	/// Called on every lethal hit; only the first one of a run shows the panel and enters the score.
	/// </summary>
	public void GameOver()
	{
		if (Grid.GetInstance().mGameOver.activeSelf)
		{
			return;
		}
		Grid.GetInstance().Pause(true);
		Grid.GetInstance().mGameOver.SetActive(true);
		SerializeManager.GetInstance().EvaluateHighScore(Player.GetInstance().mScore);
	}

	/// <summary>
	/// Starts a battle against the saved or newly generated enemy and records it as seen.
	/// </summary>
	public void LoadEnemy(EnemySaveData inEnemy)
	{
		Enemy lEnemy = Enemy.GetInstance();
		lEnemy.gameObject.SetActive(true);
		lEnemy.mEnemyID = inEnemy.mEnemyID;
		lEnemy.mGeneratedEnemyData = inEnemy.mGeneratedEnemyData;
		lEnemy.mLevel = inEnemy.mGeneratedEnemyData.mLevel;
		lEnemy.health = inEnemy.mHealth;
		lEnemy.mAttack = inEnemy.mAttack;
		lEnemy.mCurrentTurn = inEnemy.mCurrentTurn;
		lEnemy.mMaxTurn = inEnemy.mMaxTurn;
		lEnemy.mbIsBoss = inEnemy.mbIsBoss;
		lEnemy.mbIsSubBoss = inEnemy.mbIsSubBoss;

		// The last victory faded the sprite out.
		UISprite lSprite = lEnemy.mEnemySprite.GetComponent<UISprite>();
		if (lEnemy.mEnemySprite.GetComponent<TweenAlpha>() != null)
		{
			Destroy(lEnemy.mEnemySprite.GetComponent<TweenAlpha>());
		}
		lSprite.alpha = 1f;
		lSprite.spriteName = EnemyManager.GetInstance().GetEnemyDataForUID(inEnemy.mEnemyID).mTextureName;

		Profile lProfile = SerializeManager.GetInstance().profile;
		lProfile.mSeenEnemies[inEnemy.mEnemyID] = lProfile.mSeenEnemies.ContainsKey(inEnemy.mEnemyID) ? lProfile.mSeenEnemies[inEnemy.mEnemyID] + 1 : 1;
		AudioManager.GetInstance().PlayBGM(inEnemy.mbIsBoss ? "BossTheme" : "BattleTheme", true);
		Player.GetInstance().inBattle = true;
		lProfile.EvaluateQuest(QuestType.EncounterMonsters);
		SerializeManager.GetInstance().SaveProfile();
	}

	/// <summary>
	/// Shows a town with its NPCs and pauses the board until the player leaves it.
	/// </summary>
	public void ShowNPC(TownSaveData inTown)
	{
		NPCController lTown = mNPCGroup.GetComponent<NPCController>();
		Profile lProfile = SerializeManager.GetInstance().profile;
		lTown.mTownName.GetComponent<UILabel>().text = inTown.townName;
		lTown.mNPCUIDs = new List<string>(inTown.npcUIDs);
		lTown.mNPCParameters = new List<List<string>>();
		for (int i = 0; i < lTown.mNPCUIDs.Count; i++)
		{
			lTown.mNPCParameters.Add(i == 0 ? inTown.npcParameters0 : (i == 1 ? inTown.npcParameters1 : (i == 2 ? inTown.npcParameters2 : new List<string>())));
			if (!lProfile.mSeenNPCs.Contains(lTown.mNPCUIDs[i]))
			{
				lProfile.mSeenNPCs.Add(lTown.mNPCUIDs[i]);
			}
		}
		for (int i = 0; i < lTown.mNPCNames.Length; i++)
		{
			lTown.mNPCNames[i].SetActive(i < lTown.mNPCUIDs.Count);
			if (i < lTown.mNPCUIDs.Count)
			{
				lTown.mNPCNames[i].GetComponent<UILabel>().text = NPCManager.GetInstance().GetNPCFromUID(lTown.mNPCUIDs[i]).mName;
			}
		}
		Grid.GetInstance().Pause(true);
		mNPCGroup.SetActive(true);
		lProfile.EvaluateQuest(QuestType.MeetNPC, lProfile.mSeenNPCs.Count.ToString());
		SerializeManager.GetInstance().SaveProfile();
	}

	/// <summary>
	/// Enters a dungeon at its saved progress: mCurrentEnemyIndex is the enemy being fought.
	/// </summary>
	public void ActivateDungeon(DungeonSaveData inDungeon, int inDifficulty)
	{
		DungeonController lDungeon = mDungeonGroup.GetComponent<DungeonController>();
		lDungeon.mEnemyUIDs = new List<string>(inDungeon.dungeonMonsterUIDs);
		lDungeon.mCurrentEnemyIndex = Mathf.Max(inDungeon.dungeonProgress, 0);
		lDungeon.mLastPlayerPosition = inDungeon.lastPlayerPosition;
		mDungeonGroup.SetActive(true);
	}

	public bool InDungeon()
	{
		return mDungeonGroup.activeSelf;
	}

	/// <summary>
	/// After a dungeon victory the next enemy comes, or the dungeon is left once all are beaten.
	/// </summary>
	public void DefeatedEnemy()
	{
		DungeonController lDungeon = mDungeonGroup.GetComponent<DungeonController>();
		lDungeon.mCurrentEnemyIndex++;
		if (lDungeon.mCurrentEnemyIndex < lDungeon.mEnemyUIDs.Count)
		{
			StartCoroutine(NextDungeonEnemy());
			return;
		}
		mDungeonGroup.SetActive(false);
		CurrentPlayerPosition = lDungeon.mLastPlayerPosition;
		if (!Grid.GetInstance().mLevelUpDialogue.activeSelf)
		{
			Grid.GetInstance().Pause(false);
		}
		AudioManager.GetInstance().PlayBGM("WalkTheme", true);
		SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.ClearDungeon, lDungeon.mEnemyUIDs.Count.ToString());
	}

	/// <summary>
	/// Grid.FinishVictory ends the battle after DefeatedEnemy returns, so the next one starts a frame later.
	/// </summary>
	private IEnumerator NextDungeonEnemy()
	{
		yield return null;
		DungeonController lDungeon = mDungeonGroup.GetComponent<DungeonController>();
		LoadEnemy(EnemyManager.GetInstance().CreateEnemy(lDungeon.mEnemyUIDs[lDungeon.mCurrentEnemyIndex]));
		if (!Grid.GetInstance().mLevelUpDialogue.activeSelf)
		{
			Grid.GetInstance().Pause(false);
		}
	}
}
