/*
 * Checks the 7x7 tile board through the running game: filling a new run, each tile's effect, when
 * taps count, keyboard selection, refills with no moves left, autoplay, the flood that finds a
 * group, collapse and refill, combos and scoring. TestGame builds the run and sets known boards.
 * Host feeds in taps, keys and waits, so each test reads state after the frames the game would
 * run.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BoardTests
{
	[Fact]
	public void NewRunFillsTheBoardTakesTheSelectedHeroAndShowsHelpOnce()
	{
		string lPrefs = TestGame.NewPrefsPath();
		// Start's report lists the HUD texts. A new run shows level 1, full health, no gold, an
		// empty shield and chest, and the hero's name.
		string lReport = TestGame.Start(1, lPrefs);
		Player lPlayer = Player.GetInstance();

		Assert.Equal(49, TestGame.CountTiles());
		Assert.Equal("CHAR_HERO", lPlayer.mHeroData.mUID);
		Assert.Equal(EnvironmentType.Forest, GameObject.Find("EnvironmentGroup").GetComponent<EnvironmentUIController>().mCurrentEnvironment);
		Assert.Contains("mLevelText: Lv 1", lReport);
		Assert.Contains("mHealthText: " + lPlayer.maxHealth + "/" + lPlayer.maxHealth, lReport);
		Assert.Contains("mGoldText: 0", lReport);
		Assert.Contains("mShieldText: 0/" + lPlayer.maxShield, lReport);
		Assert.Contains("mChestText: 0/" + lPlayer.maxChest, lReport);
		Assert.Contains("mNameText: Hero", lReport);
		Assert.NotNull(GameObject.Find("HelpGroup"));

		// A second start on the same prefs file reads the saved tutorial flag, so HelpGroup, which
		// Scenes builds hidden, is no longer found.
		TestGame.Start(2, lPrefs);
		Assert.True(SerializeManager.GetInstance().profile.mbSeenInGameTutorial);
		Assert.Null(GameObject.Find("HelpGroup"));
	}

	[Fact]
	public void EachTileTypeHasItsEffectOutsideBattle()
	{
		TestGame.Start();
		Player lPlayer = Player.GetInstance();
		// A countdown of 100 keeps every match outside battle. The 10 health lost beforehand
		// leaves room for the 2-point heals to show.
		lPlayer.mTurnsToBattle = 100;
		lPlayer.AddHealth(-10);
		Dictionary<TileType, string> lDialogue = new Dictionary<TileType, string>
		{
			{ TileType.Coin, "You found 12 gold." },
			{ TileType.Chest, null },
			{ TileType.Magic, "Your magic heals 2 health." },
			{ TileType.Health, "You recover 2 health." },
			{ TileType.Sword, "You gain 2 EXP." },
			{ TileType.Shield, "You raise your shield by 2." }
		};
		foreach (TileType lType in lDialogue.Keys)
		{
			int lHealth = lPlayer.health;
			TestGame.SetBoardWithPair(lType);
			lPlayer.AddHealth(0);
			Host.Run("tap 1 0");
			Transform lShakeGroup = GameObject.Find("ShakeGroup").transform;
			// The shield gain appears as a "+2" label in ShakeGroup's last child.
			if (lType == TileType.Shield) Assert.Equal("+2", lShakeGroup.GetChild(lShakeGroup.childCount - 1).GetComponent<UILabel>().text);
			if (lDialogue[lType] != null) Assert.Equal(lDialogue[lType], TestGame.LastDialogue());
			if (lType == TileType.Magic || lType == TileType.Health) Assert.Equal(lHealth + 2, lPlayer.health);
			Host.Run("wait 0.6");
			Assert.Equal(49, TestGame.CountTiles());
		}
		// After one pair of each type the totals are 12 gold, a chest count of 4, 2 EXP and a
		// shield of 2.
		Assert.Equal(12, lPlayer.gold);
		Assert.Equal(4, lPlayer.chest);
		Assert.Equal(2, lPlayer.mExperience);
		Assert.Equal(2, lPlayer.shield);
	}

	[Fact]
	public void ATapBreaksOnlyAGroupAndOnlyWhileTheBoardIsFree()
	{
		TestGame.Start();
		Grid lGrid = Grid.GetInstance();
		TestGame.SetBoardWithPair(TileType.Sword);

		// 3 3 is not part of the pair, so the tap clears nothing. A paused board also ignores
		// taps.
		Host.Run("tap 3 3");
		Assert.Equal(49, TestGame.CountTiles());
		Assert.False(lGrid.mbClearingTiles);

		lGrid.Pause(true);
		Host.Run("tap 0 0");
		Assert.Equal(49, TestGame.CountTiles());

		lGrid.Pause(false);
		Host.Run("tap 0 0");
		Assert.Equal(47, TestGame.CountTiles());
		Assert.True(lGrid.mbClearingTiles);
		// A tap made during the clear is ignored, so the cleared count stays at the pair's 2.
		Host.Run("tap 3 3");
		Assert.Equal(2, Player.GetInstance().mScore.numTilesCleared);

		Host.Run("wait 0.6");
		Assert.Equal(49, TestGame.CountTiles());
		Assert.False(lGrid.mbClearingTiles);
	}

	[Fact]
	public void ArrowKeysMoveTheSelectionWithinTheBoardAndZTapsIt()
	{
		TestGame.Start();
		Grid lGrid = Grid.GetInstance();
		TestGame.SetBoardWithPair(TileType.Shield);
		Host.Run("up");
		Host.Run("left");
		Assert.Equal(0, lGrid.mSelectedRow);
		Assert.Equal(0, lGrid.mSelectedCol);
		// Selection is clamped to 0 through 6: eight presses of right stop at mSelectedRow 6, and
		// down moves mSelectedCol to 1.
		for (int i = 0; i < 8; i++) Host.Run("right");
		Host.Run("down");
		Assert.Equal(6, lGrid.mSelectedRow);
		Assert.Equal(1, lGrid.mSelectedCol);

		// Five lefts bring the row to 1 and up brings the column to 0. Pressing z then taps [1,
		// 0], which clears it together with its partner [0, 0].
		for (int i = 0; i < 5; i++) Host.Run("left");
		Host.Run("up");
		Host.Run("z");
		Assert.Null(lGrid.mTiles[1, 0]);
		Assert.Null(lGrid.mTiles[0, 0]);
	}

	[Fact]
	public void ARefillWithoutAPairCostsAQuarterOfHealthAndRebuildsTheBoard()
	{
		TestGame.Start();
		Player lPlayer = Player.GetInstance();
		int lHealth = lPlayer.health;
		TestGame.SetBoardWithoutPairs();

		Grid.GetInstance().FillTiles();

		// A failed refill costs health / 4 with integer division, so 100 health would drop to 75.
		// The board is then rebuilt with at least one match.
		Assert.Equal(lHealth - lHealth / 4, lPlayer.health);
		Assert.Equal("No moves left! Fatigue wears you down.", TestGame.LastDialogue());
		Assert.Equal(49, TestGame.CountTiles());
		Assert.True(Grid.GetInstance().CheckForASingleMatch());
		Assert.NotNull(GameObject.Find("NoMatchesText"));
	}

	[Fact]
	public void DebugAutoplayTapsAMatchEveryHalfSecond()
	{
		TestGame.Start();
		Grid.GetInstance().mbDebugging = true;
		// No autoplay tap arrives by 0.4 seconds. By 0.6 seconds at least one pair has been
		// cleared.
		Host.Run("wait 0.4");
		Assert.Equal(0, Player.GetInstance().mScore.numTilesCleared);
		Host.Run("wait 0.2");
		Assert.True(Player.GetInstance().mScore.numTilesCleared >= 2);
	}

	[Fact]
	public void GetMatchesFloodsOrthogonalNeighboursOfOneTypeOnly()
	{
		TestGame.Start();
		TestGame.SetBoard(
			"SSCTMCS",
			"TSMCTMC",
			"CSSDMTM",
			"TMCSCTC",
			"MCTMTCT",
			"CTMCMTM",
			"TMCTCMC");
		List<Tile> lMatches = new List<Tile>();
		// From the S at [1, 1] the flood reaches four more S tiles through shared edges, five in
		// all, with no tile listed twice. The S at [3, 3] touches the group only at a corner, so
		// it stays out.
		Grid.GetInstance().GetMatches(Grid.GetInstance().mTiles[1, 1].gameObject, ref lMatches);

		Assert.Equal(5, lMatches.Count);
		Assert.Equal(5, new HashSet<Tile>(lMatches).Count);
		Assert.DoesNotContain(Grid.GetInstance().mTiles[3, 3], lMatches);
		Assert.DoesNotContain(Grid.GetInstance().mTiles[6, 0], lMatches);
	}

	[Fact]
	public void CollapseDropsTilesOverGapsAndFillTopsUpEachLine()
	{
		TestGame.Start();
		Grid lGrid = Grid.GetInstance();
		TestGame.SetBoardWithoutPairs();
		Tile lTop = lGrid.mTiles[2, 0];
		Tile lMiddle = lGrid.mTiles[2, 3];
		lGrid.mTiles[2, 4] = null;
		lGrid.mTiles[2, 6] = null;

		// Column 2 has gaps at 4 and 6. The tile at 3 falls two places to 5 and its col follows,
		// and the top tile falls from 0 to 2. Places 0 and 1 are left empty for FillTiles.
		lGrid.CollapseTiles();

		Assert.Same(lMiddle, lGrid.mTiles[2, 5]);
		Assert.Equal(5, lMiddle.col);
		Assert.Same(lTop, lGrid.mTiles[2, 2]);
		Assert.Null(lGrid.mTiles[2, 0]);
		Assert.Null(lGrid.mTiles[2, 1]);
		lGrid.FillTiles();
		Assert.Equal(49, TestGame.CountTiles());
		Assert.Equal(1, lGrid.mTiles[2, 1].col);
	}

	[Fact]
	public void ComboGrowsOnlyWhenTheSameTypeBreaksAtLeastAsManyTiles()
	{
		TestGame.Start();
		Player lPlayer = Player.GetInstance();
		// The combo grows while the same type breaks at least as many tiles as before: breaks of
		// 3, 3 and 4 give combos 2 and then 3, scoring (2 + 3) times kComboScoreModifier. Breaking
		// fewer tiles (2) or another type resets the combo to 1.
		lPlayer.CheckCombo(TileType.Coin, 3);
		lPlayer.CheckCombo(TileType.Coin, 3);
		Assert.Equal(2, lPlayer.mCurrentCombo);
		lPlayer.CheckCombo(TileType.Coin, 4);
		Assert.Equal(3, lPlayer.mCurrentCombo);
		Assert.Equal((2 + 3) * Player.kComboScoreModifier, lPlayer.mScore.score);
		lPlayer.CheckCombo(TileType.Coin, 2);
		Assert.Equal(1, lPlayer.mCurrentCombo);
		lPlayer.CheckCombo(TileType.Sword, 5);
		Assert.Equal(1, lPlayer.mCurrentCombo);
	}

	[Fact]
	public void ScoreAddsEachKindOfPointsAndTheLabelCountsUpToIt()
	{
		TestGame.Start();
		Score lScore = Player.GetInstance().mScore;
		// Each tile is worth 10, so 3 tiles give 30. Adding 120 gold points and 100 treasure
		// points makes a total of 250.
		lScore.AddTileScore(3);
		lScore.AddGoldScore(120);
		lScore.AddTreasureScore(Player.kTreasureScoreModifier);

		Assert.Equal(3, lScore.numTilesCleared);
		Assert.Equal(120, lScore.goldScore);
		Assert.Equal(100, lScore.teasureScore);
		Assert.Equal(30 + 120 + 100, lScore.score);
		// After 0.2 seconds the label is still counting, strictly between 120 and 250. After 0.6
		// seconds it shows 250.
		Host.Run("wait 0.2");
		int lShown = int.Parse(TestGame.Label("mScoreText"));
		Assert.InRange(lShown, 121, 249);
		Host.Run("wait 0.4");
		Assert.Equal("250", TestGame.Label("mScoreText"));
	}
}
