/*
 * Plays battles through the running game. TestGame.Start builds a fresh run, and TapPair places a
 * matching pair at the board's corner, taps it through Host and waits out the clear. StartBattle
 * loads a chosen enemy directly. The assertions pin combat numbers such as damage, shield,
 * criticals and victory EXP, the switch between the walk and battle views, and how high scores are
 * kept and saved.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BattleTests
{
	static Enemy StartBattle(string inEnemyID)
	{
		InGameUIController.GetInstance().LoadEnemy(EnemyManager.GetInstance().CreateEnemy(inEnemyID));
		return Enemy.GetInstance();
	}

	static void TapPair(TileType inType)
	{
		TestGame.SetBoardWithPair(inType);
		// The pair includes the tile at 0 0. The 0.6-second wait lets the clear and refill finish,
		// which BoardTests confirms by finding 49 tiles again.
		Host.Run("tap 0 0");
		Host.Run("wait 0.6");
	}

	[Fact]
	public void AnEnemyOfTheRegionAppearsAfterFourToSevenMatches()
	{
		TestGame.Start();
		Player lPlayer = Player.GetInstance();
		// The battle countdown is rolled between 4 and 7. One match fewer than the countdown keeps
		// the player walking, the next match starts the fight, and the countdown is rolled again.
		int lTurns = lPlayer.mTurnsToBattle;
		Assert.InRange(lTurns, 4, 7);
		for (int i = 1; i < lTurns; i++) TapPair(TileType.Coin);
		Assert.False(lPlayer.inBattle);

		TapPair(TileType.Coin);

		Assert.True(lPlayer.inBattle);
		Assert.InRange(lPlayer.mTurnsToBattle, 4, 7);
		Enemy lEnemy = Enemy.GetInstance();
		Assert.NotNull(GameObject.Find("Enemy"));
		Assert.Equal("REGION_FOREST", EnemyManager.GetInstance().GetEnemyDataForUID(lEnemy.mEnemyID).mRegionID);
		// The left background shows BossModeBG or BattleModeBG, depending on whether the random
		// enemy is the region's boss.
		Assert.Equal(lEnemy.mbIsBoss ? "BossModeBG" : "BattleModeBG", lPlayer.mMainBackgroundLeft.GetComponent<UISprite>().spriteName);
		Assert.NotNull(GameObject.Find("DialoguePanel"));
		Assert.Null(GameObject.Find("MapGroup"));
		Assert.Equal(1, SerializeManager.GetInstance().profile.mSeenEnemies[lEnemy.mEnemyID]);

		Grid.GetInstance().FinishVictory();
		StartBattle("ENEMY_TREANT");
		// ENEMY_TREANT is the forest's boss, so loading it directly sets mbIsBoss.
		Assert.True(Enemy.GetInstance().mbIsBoss);
		Assert.Equal("BossModeBG", lPlayer.mMainBackgroundClip.GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void SwordAndMagicTilesDamageTheEnemyAndASpecialSwordBlastsItsNeighbours()
	{
		TestGame.Start();
		Enemy lEnemy = StartBattle("ENEMY_TREANT");
		TapPair(TileType.Sword);
		// ENEMY_TREANT starts with 60 health. A sword pair removes 2 + 4, leaving 54, and a magic
		// pair then removes 1 + 3, leaving 50.
		Assert.Equal(60 - (2 + 4), lEnemy.health);
		TapPair(TileType.Magic);
		Assert.Equal(54 - (1 + 3), lEnemy.health);

		TestGame.SetBoardWithPair(TileType.Sword);
		// Marking the pair's second tile special turns the same tap into a blast that takes 49
		// tiles down to 43, including [2, 1]. No wait follows, so the count is read before the
		// refill.
		Grid.GetInstance().mTiles[1, 0].mbSpecial = true;
		Host.Run("tap 0 0");
		Assert.Equal(43, TestGame.CountTiles());
		Assert.Null(Grid.GetInstance().mTiles[2, 1]);
	}

	[Fact]
	public void TheEnemyAttacksEveryFewTurnsUntilTheGameIsOver()
	{
		string lPrefs = TestGame.NewPrefsPath();
		// A fresh prefs file keeps the high score this run saves apart from other tests.
		TestGame.Start(1, lPrefs);
		Player lPlayer = Player.GetInstance();
		Enemy lEnemy = StartBattle("ENEMY_SLIME");
		lEnemy.mAttack = 5;
		lPlayer.shield = 2;
		int lHealth = lPlayer.health;
		TapPair(TileType.Coin);
		TapPair(TileType.Coin);
		Assert.Equal(lHealth, lPlayer.health);
		TapPair(TileType.Coin);
		// With attack 5 and shield 2, the third match brings the enemy's attack, and 5 - 2 = 3
		// damage gets through. The first two matches cost nothing.
		Assert.Equal(lHealth - 3, lPlayer.health);
		Assert.Equal("Your shield blocked 2 damage.", TestGame.LastDialogue());

		lPlayer.health = 1;
		// Seven cleared tiles give the run a score to save. From 1 health, two hits of 5 end the
		// run.
		lPlayer.mScore.AddTileScore(7);
		lPlayer.AddCalculatedDamage(lPlayer.CalculatePlayerDamage(-5));
		lPlayer.AddCalculatedDamage(lPlayer.CalculatePlayerDamage(-5));
		Assert.NotNull(GameObject.Find("GameOver"));
		Assert.True(Grid.GetInstance().mbPaused);
		List<Score> lHighScores = SerializeManager.GetInstance().profile.mHighScores;
		Assert.Single(lHighScores);
		Assert.Equal(lPlayer.mScore.score, lHighScores[0].score);
		Assert.Contains("\"score\":" + lPlayer.mScore.score, PlayerPrefs.GetString("PlayerProfile"));
	}

	[Fact]
	public void KillingTheEnemyScoresItGivesEXPAndResumesTheWalk()
	{
		TestGame.Start();
		Player lPlayer = Player.GetInstance();
		Enemy lEnemy = StartBattle("ENEMY_WOLF");
		lEnemy.health = 1;
		// With 1 health left, the wolf dies to a single sword pair.
		TapPair(TileType.Sword);

		Assert.Equal(0, lEnemy.health);
		Assert.Equal(new List<string> { "ENEMY_WOLF" }, lPlayer.mScore.defeatedMonsters);
		Assert.Equal(Player.kKillScoreModifier, lPlayer.mScore.killScore);
		// Victory gives 25 + 15 = 40 EXP, which shows on the banner a second later. Two more
		// seconds end the victory and bring back the walk view.
		Assert.Equal(25 + 15, lPlayer.mExperience);
		Assert.True(Grid.GetInstance().mbPaused);
		Host.Run("wait 1");
		Assert.Equal("+ 40 EXP!", TestGame.Label("VictoryEXP"));
		Host.Run("wait 2");

		Assert.False(lPlayer.inBattle);
		Assert.False(Grid.GetInstance().mbPaused);
		Assert.Null(GameObject.Find("Enemy"));
		Assert.NotNull(GameObject.Find("MapGroup"));
		Assert.Equal("WalkModeBG", lPlayer.mMainBackgroundRight.GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void ShieldBlocksWholeHitsOrSoftensThemAndSomeAttacksMiss()
	{
		TestGame.Start();
		Player lPlayer = Player.GetInstance();
		lPlayer.shield = 5;
		// Shield 5 against 3 damage blocks all of it and counts one full defend. Shield 3 against
		// 7 lets 4 through, reduces 3, and does not count as a full defend.
		CalculatedDamage lBlocked = lPlayer.CalculatePlayerDamage(-3);
		Assert.Equal(0, lBlocked.mFinalDamage);
		Assert.Equal(3, lBlocked.mDamageReduced);
		Assert.Equal(1, lPlayer.mScore.fullDefends);

		lPlayer.shield = 3;
		CalculatedDamage lSoftened = lPlayer.CalculatePlayerDamage(-7);
		Assert.Equal(-4, lSoftened.mFinalDamage);
		Assert.Equal(3, lSoftened.mDamageReduced);
		Assert.Equal(1, lPlayer.mScore.fullDefends);

		lPlayer.mHeroData.mSkill.mSkillType = SkillType.EvasionBonus;
		Enemy lEnemy = StartBattle("ENEMY_SLIME");
		lEnemy.mAttack = 0;
		lEnemy.mMaxTurn = 1;
		// With attack 0 and mMaxTurn 1, a hundred turns give a hundred attack rolls. Allowing
		// anywhere from 5 to 40 misses leaves a wide band for the random result.
		for (int i = 0; i < 100; i++) lEnemy.PassTurn();
		int lMisses = DialogueManager.GetInstance().mLines.FindAll(l => l == "The enemy attack missed!").Count;
		Assert.InRange(lMisses, 5, 40);
	}

	[Fact]
	public void CritsAreDoubledAndFlaggedAndBossAttackBonusHitsBossesHarder()
	{
		TestGame.Start();
		Player lPlayer = Player.GetInstance();
		StartBattle("ENEMY_SLIME");
		List<CalculatedDamage> lHits = new List<CalculatedDamage>();
		// Over 300 rolls at least one critical is expected, and every critical is exactly double,
		// -20 for a -10 hit.
		for (int i = 0; i < 300; i++) lHits.Add(lPlayer.CalculateEnemyDamage(-10, false));
		Assert.NotEmpty(lHits.FindAll(d => d.mbCritical));
		Assert.All(lHits, d => Assert.Equal(d.mbCritical ? -20 : -10, d.mFinalDamage));

		lPlayer.mHeroData.mSkill.mSkillType = SkillType.BossAttackBonus;
		// The boss flag alone adds no bonus while a slime is loaded. With ENEMY_TREANT loaded, the
		// same call gives -11.
		Assert.Equal(-10, lPlayer.CalculateEnemyDamage(-10, true).mFinalDamage);
		StartBattle("ENEMY_TREANT");
		Assert.Equal(-11, lPlayer.CalculateEnemyDamage(-10, true).mFinalDamage);
	}

	[Fact]
	public void VictoryEXPFollowsTheLevelGapWithAFloorOfTen()
	{
		TestGame.Start();
		Player lPlayer = Player.GetInstance();
		Enemy lEnemy = StartBattle("ENEMY_SLIME");
		lEnemy.health = 0;
		// Enemy level 5 against player level 3 gives 55 EXP. At player level 8 the gap is -3, and
		// the EXP falls to the floor of 10.
		lEnemy.mLevel = 5;
		lPlayer.mLevel = 3;
		UILabel lEXPLabel = Grid.GetInstance().mVictoryText.transform.Find("VictoryEXP").GetComponent<UILabel>();
		Grid.GetInstance().FinishQuestFinish();
		Assert.Equal("+ 55 EXP!", lEXPLabel.text);
		lPlayer.mLevel = 8;
		Grid.GetInstance().FinishQuestFinish();
		Assert.Equal("+ 10 EXP!", lEXPLabel.text);
	}

	[Fact]
	public void HighScoresStaySortedAndCappedAtTen()
	{
		TestGame.Start();
		SerializeManager lSerializer = SerializeManager.GetInstance();
		// Ten scores fill the table in any order. A score of 5 then loses to the lowest entry, 10.
		// A second 70 goes in after the first 70 and pushes the 10 out.
		foreach (int lPoints in new int[] { 50, 90, 10, 70, 30, 100, 60, 20, 80, 40 })
		{
			Assert.True(lSerializer.EvaluateHighScore(new Score { score = lPoints, name = "first" }));
		}
		Assert.False(lSerializer.EvaluateHighScore(new Score { score = 5 }));
		Assert.True(lSerializer.EvaluateHighScore(new Score { score = 70, name = "tie" }));

		List<Score> lHighScores = lSerializer.profile.mHighScores;
		Assert.Equal(10, lHighScores.Count);
		Assert.Equal(new int[] { 100, 90, 80, 70, 70, 60, 50, 40, 30, 20 }, lHighScores.ConvertAll(s => s.score).ToArray());
		Assert.Equal("tie", lHighScores[4].name);
	}
}
