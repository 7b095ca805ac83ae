/*
 * Checks the level-up flow. Sword clears add experience, and reaching 100 opens a level-up
 * dialogue after the clear finishes, which pauses the grid. The chosen stat raises the derived
 * maximums, and finishing the dialogue resumes play unless a victory is still running. It also
 * checks the health and shield formulas against the hero's defence modifier.
 */
using UnityEngine;
using Xunit;

public class LevelUpTests
{
	/// <summary>
	/// Experience 98 means one sword pair reaches 100, but the level only changes after the
	/// following 0.6 second wait.
	/// </summary>
	static void ReachLevelUp()
	{
		TestGame.Start();
		Player.GetInstance().mTurnsToBattle = 100;
		Player.GetInstance().mExperience = 98;
		TestGame.SetBoardWithPair(TileType.Sword);
		Host.Run("tap 0 0");
	}

	[Fact]
	public void SwordEXPFillsTheBarAndAHundredOpensTheLevelUpDialogue()
	{
		ReachLevelUp();
		Player lPlayer = Player.GetInstance();
		Assert.Equal(100, lPlayer.mExperience);
		Assert.Equal(1, lPlayer.mLevel);
		Assert.Null(GameObject.Find("LevelUpDialogue"));

		Host.Run("wait 0.6");

		Assert.Equal(2, lPlayer.mLevel);
		Assert.Equal(0, lPlayer.mExperience);
		Assert.Equal("Level up!", TestGame.LastDialogue());
		Assert.NotNull(GameObject.Find("LevelUpDialogue"));
		Assert.True(Grid.GetInstance().mbPaused);
	}

	[Fact]
	public void TheChosenStatRisesAndTheBoardPlaysAgain()
	{
		ReachLevelUp();
		Host.Run("wait 0.6");
		Player lPlayer = Player.GetInstance();
		int lMaxHealth = lPlayer.maxHealth;
		int lMaxShield = lPlayer.maxShield;

		// Button 3 raises vitality from 3 to 4, which adds 6 max health and 2 max shield per
		// point.
		Host.Run("send LevelUpButton3 OnClick");
		Host.Run("send LevelUpDialogue FinishLevelUp");

		Assert.Equal(4, lPlayer.mVitality);
		Assert.Equal(lMaxHealth + 6, lPlayer.maxHealth);
		Assert.Equal(lMaxShield + 2, lPlayer.maxShield);
		Assert.Equal("Lv 2", TestGame.Label("mLevelText"));
		Assert.Null(GameObject.Find("LevelUpDialogue"));
		Assert.False(Grid.GetInstance().mbPaused);
	}

	[Fact]
	public void ALevelUpFinishedDuringTheVictoryLeavesTheUnpausingToTheBanner()
	{
		TestGame.Start();
		// Killing the slime from 95 experience triggers a level up during the victory. Finishing
		// it keeps the grid paused until the victory ends about 3 seconds later.
		Player.GetInstance().mExperience = 95;
		InGameUIController.GetInstance().LoadEnemy(EnemyManager.GetInstance().CreateEnemy("ENEMY_SLIME"));
		Enemy.GetInstance().AddHealth(-100);
		Host.Run("wait 0.6");
		Host.Run("send LevelUpDialogue FinishLevelUp");
		Assert.True(Grid.GetInstance().mbPaused);
		Host.Run("wait 3");
		Assert.False(Player.GetInstance().inBattle);
		Assert.False(Grid.GetInstance().mbPaused);
	}

	[Fact]
	public void DebugAutoplayChoosesAndFinishesALevelUp()
	{
		ReachLevelUp();
		Host.Run("wait 0.6");
		Player lPlayer = Player.GetInstance();
		int lStats = lPlayer.mStrength + lPlayer.mMagic + lPlayer.mAgility + lPlayer.mVitality;
		// The debugging flag makes the game pick a stat and close the dialogue on its own within
		// 0.52 seconds. The stat total rises by exactly 1.
		Grid.GetInstance().mbDebugging = true;
		Host.Run("wait 0.52");

		Assert.Null(GameObject.Find("LevelUpDialogue"));
		Assert.Equal(lStats + 1, lPlayer.mStrength + lPlayer.mMagic + lPlayer.mAgility + lPlayer.mVitality);
	}

	[Fact]
	public void MaxHealthAndShieldGrowWithVitalityAboveDefence()
	{
		TestGame.Start();
		Player lPlayer = Player.GetInstance();
		Assert.Equal(4, lPlayer.mHeroData.mDefenseModifier);
		lPlayer.mVitality = 6;
		lPlayer.RecalculateStats();
		// Worked example with defence 4: vitality 6 is 2 points above, giving 38 + 2 * 6 = 50
		// health and 8 + 2 * 2 = 12 shield.
		Assert.Equal(4 * 2 + 30 + 6 * 2, lPlayer.maxHealth);
		Assert.Equal(2 * 4 + 2 * 2, lPlayer.maxShield);
		Assert.Equal(32, lPlayer.health);

		lPlayer.mVitality = 1;
		lPlayer.RecalculateStats();
		// Vitality 1 is 3 points below defence, giving 38 - 18 = 20, and current health is clamped
		// to that new maximum.
		Assert.Equal(38 - 6 * 3, lPlayer.maxHealth);
		Assert.Equal(20, lPlayer.health);
	}
}
