/*
 * Checks the persistence cycle. Quitting writes the run as JSON under SaveGame in prefs, and the
 * next start on the same prefs path resumes it once and deletes the key. Battles, towns and
 * dungeons come back where they were left. A save with a dead player is dropped for a fresh run.
 * The profile is created with defaults, topped up from a partial JSON and reset. QuitAndRestart is
 * the shared quit-then-restart step, and its returned report carries the restored label text.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;

public class SaveTests
{
	/// <summary>
	/// Quitting writes the save, and the restart returns the host report checked for restored
	/// labels.
	/// </summary>
	static string QuitAndRestart(string inPrefs)
	{
		Host.Run("quit");
		return TestGame.Start(2, inPrefs);
	}

	[Fact]
	public void AQuitRunResumesOnceAtTheNextStart()
	{
		string lPrefs = TestGame.NewPrefsPath();
		TestGame.Start(1, lPrefs);
		Player lPlayer = Player.GetInstance();
		Grid.GetInstance().mTiles[3, 4].mbSpecial = true;
		lPlayer.mLevel = 3;
		lPlayer.mStrength = 7;
		lPlayer.gold = 55;
		lPlayer.chest = 14;
		lPlayer.mScore.AddTileScore(12);
		lPlayer.itemID = "ITEM_POTION";
		lPlayer.equipmentID = "EQUIP_BOOTS";
		StatusEffect lBuff = new StatusEffect();
		lBuff.mMAGmod = 4;
		lBuff.mTurns = 2;
		lPlayer.AddStatusEffect(lBuff);
		InGameUIController.GetInstance().CurrentPlayerPosition = -120f;
		string lBoard = Host.Board();

		Host.Run("quit");
		SaveGameData lSave = JsonMapper.ToObject<SaveGameData>(PlayerPrefs.GetString("SaveGame"));
		// The saved player stores strength under mAttack.
		Assert.Equal(7, lSave.mPlayerSave.mAttack);
		TestGame.Start(2, lPrefs);
		lPlayer = Player.GetInstance();

		Assert.Equal(lBoard, Host.Board());
		// The score of 120 comes from a tile score of 12.
		Assert.Equal(new int[] { 3, 7, 55, 14, 120 }, new int[] { lPlayer.mLevel, lPlayer.mStrength, lPlayer.gold, lPlayer.chest, lPlayer.mScore.score });
		Assert.Equal("120", TestGame.Label("mScoreText"));
		Assert.Equal("14/" + lPlayer.maxChest, TestGame.Label("mChestText"));
		Assert.Equal("ITEM_POTION", lPlayer.itemID);
		Assert.Equal(lPlayer.mAgility + 3, lPlayer.finalAgility);
		Assert.Equal(4, lPlayer.mStatusEffects[0].mMAGmod);
		Assert.Equal(-120f, InGameUIController.GetInstance().CurrentPlayerPosition);
		Assert.Null(GameObject.Find("NPCGroup"));
		// Resuming consumes the save, so the third start begins a fresh run at level 1 with a new
		// board.
		Assert.False(PlayerPrefs.HasKey("SaveGame"));

		TestGame.Start(3, lPrefs);
		Assert.Equal(1, Player.GetInstance().mLevel);
		Assert.NotEqual(lBoard, Host.Board());
	}

	[Fact]
	public void ABattleATownAndADungeonAreResumedWhereTheyWereLeft()
	{
		string lPrefs = TestGame.NewPrefsPath();
		TestGame.Start(1, lPrefs);
		InGameUIController.GetInstance().LoadEnemy(EnemyManager.GetInstance().CreateEnemy("ENEMY_WOLF"));
		Enemy.GetInstance().health = 11;
		Host.Run("quit");
		// The saved maximum health is the enemy's data value, not the 11 it was left on.
		Assert.Equal(EnemyManager.GetInstance().GetEnemyDataForUID("ENEMY_WOLF").mHealth, JsonMapper.ToObject<SaveGameData>(PlayerPrefs.GetString("SaveGame")).mEnemySave.mMaxHealth);
		TestGame.Start(2, lPrefs);
		Assert.True(Player.GetInstance().inBattle);
		Assert.Equal("ENEMY_WOLF", Enemy.GetInstance().mEnemyID);
		Assert.Equal(11, Enemy.GetInstance().health);
		Assert.Equal(2, Enemy.GetInstance().mLevel);

		TownSaveData lTown = new TownSaveData();
		lTown.townName = "Oakridge";
		lTown.npcUIDs = new List<string> { "NPC_SAGE", "NPC_GUIDE" };
		lTown.npcParameters1 = new List<string> { "deep" };
		// The battle is finished before the town opens, so the restart resumes the town rather
		// than the wolf.
		Grid.GetInstance().FinishVictory();
		InGameUIController.GetInstance().ShowNPC(lTown);
		string lReport = QuitAndRestart(lPrefs);
		Assert.Contains("TownName: Oakridge", lReport);
		Assert.Contains("NPCName1: Guide", lReport);
		// Two NPCs fill names 0 and 1 only, and the parameter list given as the second entry lands
		// at index 1.
		Assert.Null(GameObject.Find("NPCName2"));
		Assert.Equal("deep", GameObject.Find("NPCGroup").GetComponent<NPCController>().mNPCParameters[1][0]);
		// A resumed town keeps the grid paused until LeaveTown.
		Assert.True(Grid.GetInstance().mbPaused);
		Host.Run("send NPCGroup LeaveTown");
		Assert.False(Grid.GetInstance().mbPaused);

		DungeonSaveData lDungeon = new DungeonSaveData();
		lDungeon.dungeonMonsterUIDs = new List<string> { "ENEMY_SLIME", "ENEMY_WOLF", "ENEMY_TREANT" };
		lDungeon.dungeonProgress = 1;
		// Progress 1 resumes on the wolf; killing it and waiting moves the dungeon to index 2, the
		// treant, with the battle running.
		InGameUIController.GetInstance().ActivateDungeon(lDungeon, 0);
		InGameUIController.GetInstance().LoadEnemy(EnemyManager.GetInstance().CreateEnemy("ENEMY_WOLF"));
		QuitAndRestart(lPrefs);
		Assert.True(InGameUIController.GetInstance().InDungeon());
		Assert.Equal("ENEMY_WOLF", Enemy.GetInstance().mEnemyID);
		Enemy.GetInstance().AddHealth(-100);
		Host.Run("wait 3.5");
		Assert.Equal(2, GameObject.Find("DungeonGroup").GetComponent<DungeonController>().mCurrentEnemyIndex);
		Assert.Equal("ENEMY_TREANT", Enemy.GetInstance().mEnemyID);
		Assert.True(Player.GetInstance().inBattle);
		Assert.False(Grid.GetInstance().mbPaused);
	}

	[Fact]
	public void ASaveWithADeadPlayerIsDroppedForANewRun()
	{
		string lPrefs = TestGame.NewPrefsPath();
		TestGame.Start(1, lPrefs);
		Player.GetInstance().mLevel = 4;
		// Health 0 makes the save be dropped: the restart lays a full 49-tile board at level 1
		// with full health.
		Player.GetInstance().health = 0;
		QuitAndRestart(lPrefs);

		Assert.Equal(49, TestGame.CountTiles());
		Assert.Equal(1, Player.GetInstance().mLevel);
		Assert.Equal(Player.GetInstance().maxHealth, Player.GetInstance().health);
		Assert.False(PlayerPrefs.HasKey("SaveGame"));
	}

	[Fact]
	public void TheProfileIsCreatedToppedUpAndReset()
	{
		string lPrefs = TestGame.NewPrefsPath();
		TestGame.Start(1, lPrefs);
		Profile lProfile = JsonMapper.ToObject<Profile>(PlayerPrefs.GetString("PlayerProfile"));
		Assert.Equal(new List<string> { "CHAR_HERO", "CHAR_HERA", "CHAR_UNITYCHAN" }, lProfile.mUnlockedCharacters);
		Assert.Equal(new List<string> { "REGION_FOREST" }, lProfile.mUnlockedRegions);
		Assert.Equal(1, lProfile.questTier);
		Assert.Equal(3, new HashSet<string>(lProfile.mQuests).Count);
		Assert.All(lProfile.mQuests, q => Assert.Equal(1, QuestManager.GetInstance().GetQuestForUID(q).mQuestTier));

		// A partial profile with one character, empty quest slots and tier 0 is topped up to three
		// characters and three filled slots. Its 5 star blocks are kept.
		PlayerPrefs.SetString("PlayerProfile", "{\"mUnlockedCharacters\":[\"CHAR_HERO\"],\"mQuests\":[\"\",\"\",\"\"],\"questTier\":0,\"starBlocks\":5}");
		PlayerPrefs.Save();
		TestGame.Start(1, lPrefs);
		lProfile = SerializeManager.GetInstance().profile;
		Assert.Equal(3, lProfile.mUnlockedCharacters.Count);
		Assert.Equal(5, lProfile.starBlocks);
		Assert.DoesNotContain(string.Empty, lProfile.mQuests);

		Host.Run("quit");
		// Resetting after a quit deletes the saved run and writes a profile with 0 star blocks.
		SerializeManager.GetInstance().ResetProfile();
		Assert.False(PlayerPrefs.HasKey("SaveGame"));
		Assert.Equal(0, SerializeManager.GetInstance().profile.starBlocks);
		Assert.Contains("\"starBlocks\":0", PlayerPrefs.GetString("PlayerProfile"));
	}
}
