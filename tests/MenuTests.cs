/*
 * Exercises the options menu in play and on the title screen, the high score list and its detail
 * view, the social share links, and the geometry of the sliced menu background. Each test starts a
 * game, opens a menu or scene through host commands, and checks pause state, found objects, prefs
 * and the text lines in the host report. The background tests call the sprite's fill directly and
 * count or measure the quads it emits; Fill, Max and Min are helpers for them.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Stores one high score with fixed details for the given hero. The detail screen assertions
	/// later in the file are read from a run built here.
	/// </summary>
	static void AddHighScore(int inScore, string inHeroID)
	{
		Score lScore = new Score();
		lScore.score = inScore;
		lScore.heroID = inHeroID;
		lScore.name = HeroManager.GetInstance().GetHeroDataForUID(inHeroID).mName;
		lScore.regionsReached = new List<int> { 0, 2 };
		lScore.goldScore = 300;
		lScore.teasureScore = 200;
		lScore.killScore = 100;
		lScore.goldReceived = 35;
		lScore.collectedItems = new List<string> { "ITEM_POTION", "EQUIP_SWORD" };
		lScore.defeatedMonsters = new List<string> { "ENEMY_SLIME" };
		SerializeManager.GetInstance().EvaluateHighScore(lScore);
	}

	[Fact]
	public void TheMainGameOptionsPauseSetVolumesCloseAndQuitToTheTitle()
	{
		string lPrefs = TestGame.NewPrefsPath();
		TestGame.Start(1, lPrefs);
		Grid lGrid = Grid.GetInstance();
		// Opening the in-game menu pauses the grid and omits the profile reset group; after 0.5
		// seconds the move group has slid to y 0.
		Host.Run("send GridMain OpenMenu");
		Assert.True(lGrid.mbPaused);
		Assert.Null(GameObject.Find("mResetButtonGroup"));
		Host.Run("wait 0.5");
		Assert.Equal(0f, GameObject.Find("mMoveGroup").transform.localPosition.y);

		// Sliders change the master volumes at once, Apply writes MusicVolume to prefs and closes
		// the menu, and a coin pair tap proves the board runs again.
		Host.Run("slider MusicSlider 0.3");
		Host.Run("slider SFXSlider 0.6");
		Assert.Equal(0.3f, AudioManager.GetInstance().mMasterBGMVolume);
		Assert.Equal(0.6f, AudioManager.GetInstance().mMasterSEVolume);
		Host.Run("send OptionsMenu ApplyOptions");
		Assert.Null(GameObject.Find("OptionsMenu"));
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("MusicVolume"));
		TestGame.SetBoardWithPair(TileType.Coin);
		Host.Run("tap 0 0");
		Assert.Equal(2, 49 - TestGame.CountTiles());

		Host.Run("send GridMain OpenMenu");
		// Closing while the level-up dialogue is active keeps the pause; only once it is hidden
		// does closing unpause.
		lGrid.mLevelUpDialogue.SetActive(true);
		Host.Run("send OptionsMenu CloseOptions");
		Assert.True(lGrid.mbPaused);
		lGrid.mLevelUpDialogue.SetActive(false);
		Host.Run("send OptionsMenu CloseOptions");
		Assert.False(lGrid.mbPaused);
		Host.Run("wait 0.5");
		Assert.Null(GameObject.Find("OptionsMenu"));

		Host.Run("send GridMain OpenMenu");
		// Quitting to the title writes SaveGame, and a restart on the same prefs path brings back
		// the 0.3 music volume.
		Host.Run("send OptionsMenu QuitToTitle");
		Assert.Equal("TitleScreen", Application.loadedLevelName);
		Assert.True(PlayerPrefs.HasKey("SaveGame"));
		TestGame.Start(1, lPrefs);
		Assert.Equal(0.3f, AudioManager.GetInstance().mMasterBGMVolume);
	}

	[Fact]
	public void TheTitleOptionsSwitchLanguageAndResetTheProfile()
	{
		TestGame.Start();
		SerializeManager.GetInstance().profile.starBlocks = 4;
		Host.Run("load TitleScreen");
		Host.Run("send OptionsButton OnClick");
		Assert.NotNull(GameObject.Find("mLocalizationGroup"));
		Assert.Null(GameObject.Find("mTitleGroup"));

		// The options button is pressed again before each language choice. Each choice returns a
		// report with the relabelled title.
		string lReport = Host.Run("send OptionsMenu JapaneseButton");
		Assert.Equal(LocalizationRegion.Japanese, LocalizationManager.GetInstance().mCurrentLanguage);
		Assert.Contains("TitleLabel: メインメニュー", lReport);
		Host.Run("send OptionsButton OnClick");
		lReport = Host.Run("send OptionsMenu EnglishButton");
		Assert.Contains("TitleLabel: Main Menu", lReport);

		Host.Run("send OptionsButton OnClick");
		// Resetting the profile zeroes star blocks, deletes the saved run and returns to the title
		// labels.
		Host.Run("send OptionsMenu OpenResetProfile");
		Assert.NotNull(GameObject.Find("mResetProfilePopup"));
		Host.Run("send OptionsMenu ResetData");
		Assert.Equal(0, SerializeManager.GetInstance().profile.starBlocks);
		Assert.False(PlayerPrefs.HasKey("SaveGame"));
		Assert.Null(GameObject.Find("OptionsMenu"));
		Assert.NotNull(GameObject.Find("TitleLabel"));
	}

	[Fact]
	public void TheHighScoreListShowsTheBestRunsAndTheirDetail()
	{
		TestGame.Start();
		AddHighScore(2100, "CHAR_HERA");
		AddHighScore(2400, "CHAR_HERO");
		Host.Run("load TitleScreen");
		string lReport = Host.Run("send ScoresButton OnClick");
		Assert.Contains("RankText: 10", lReport);
		Assert.Contains("NameText: Hero", lReport);
		Assert.Contains("ScoreText: 2100", lReport);

		// ScoreBG_5 only returns a cannot-be-clicked report. ScoreBG_1 opens the Hera run at rank
		// 2, whose parts add up to 1000 + 500 + 100 + 500 = 2100.
		Assert.Equal("ScoreBG_5 cannot be clicked\n", Host.Run("send ScoreScreen ClickScore ScoreBG_5"));
		lReport = Host.Run("send ScoreScreen ClickScore ScoreBG_1");
		Assert.Contains("mRankText: Rank 2", lReport);
		Assert.Contains("mName: Hera", lReport);
		Assert.Contains("mStagesScore: 1000", lReport);
		Assert.Contains("mTreasureScore: 500", lReport);
		Assert.Contains("mKillScore: 100", lReport);
		Assert.Contains("mTileScore: 500", lReport);
		Assert.Contains("mTotalScore: 2100", lReport);
		// Two stage icons match the two regions reached, and the first kill icon uses the slime
		// sprite.
		Assert.Equal(2, GameObject.Find("mStagesGrid").transform.childCount);
		Assert.Equal(3 + 2, GameObject.Find("mTreasureGrid").transform.childCount);
		Assert.Equal("slime", GameObject.Find("mKillsGrid").transform.GetChild(0).GetComponent<UISprite>().spriteName);

		Host.Run("send ScoreScreen HideScoreDetail");
		Assert.Null(GameObject.Find("ScoreDetail"));
		Host.Run("send ScoreScreen Close");
		Host.Run("wait 0.6");
		Assert.Null(GameObject.Find("ScoreScreen"));
	}

	[Fact]
	public void ShareOpensTheScoreTweetAndTheSocialPages()
	{
		TestGame.Start();
		// Worked example: a tile score of 37 becomes a score of 370, which must end the share
		// text.
		Player.GetInstance().mScore.AddTileScore(37);
		string lReport = Host.Run("send SocialMediaManager ShowTwitterInterface");
		Assert.Matches("url: http://twitter.com/share\\?text=[^ ]*370", lReport);
		Assert.Contains("%20http%3A%2F%2Fgame-links.example%2Fandroid%20", lReport);

		Host.Run("load TitleScreen");
		Assert.Contains("url: http://game-links.example/facebook", Host.Run("send SocialMediaManager OpenFacebookURL"));
		Assert.Contains("url: http://game-links.example/twitter", Host.Run("send SocialMediaManager OpenTwitterPage"));
	}

	/// <summary>
	/// Calls OnFill into three parallel lists and requires one UV and one colour for every vertex.
	/// It copies the vertices out and returns the quad count, four vertices per quad.
	/// </summary>
	static int Fill(UICustomSlicedSprite inSprite, List<Vector3> outVerts)
	{
		BetterList<Vector3> lVerts = new BetterList<Vector3>();
		BetterList<Vector2> lUVs = new BetterList<Vector2>();
		BetterList<Color32> lCols = new BetterList<Color32>();
		inSprite.OnFill(lVerts, lUVs, lCols);
		Assert.Equal(lVerts.size, lUVs.size);
		Assert.Equal(lVerts.size, lCols.size);
		outVerts.Clear();
		for (int i = 0; i < lVerts.size; i++) outVerts.Add(lVerts[i]);
		return lVerts.size / 4;
	}

	[Fact]
	public void TheMenuBackgroundFillsStretchedOrTiledQuadsOrOneWithoutABorder()
	{
		TestGame.Start();
		Host.Run("send GridMain OpenMenu");
		UICustomSlicedSprite lSprite = GameObject.Find("OptionsBackground").GetComponent<UICustomSlicedSprite>();
		lSprite.transform.localScale = new Vector3(40, 28, 1);
		List<Vector3> lVerts = new List<Vector3>();

		// At scale 40 by 28, the stretched fill emits 20 quads and the tiled sides fill emits 30.
		Assert.Equal(8 + 4 * 3, Fill(lSprite, lVerts));
		lSprite.tileSides = true;
		Assert.Equal(4 + 4 * 2 + 3 * 2 + 4 * 3, Fill(lSprite, lVerts));

		// Making the inner rect equal the outer leaves no border, so the fill collapses to a
		// single quad.
		lSprite.atlas.spriteList[0].inner = lSprite.atlas.spriteList[0].outer;
		lSprite.spriteName = "Window";
		Assert.Equal(1, Fill(lSprite, lVerts));
	}

	[Fact]
	public void RightAndBottomPivotsKeepTheirEdgeAndTheLastTileIsCutShort()
	{
		TestGame.Start();
		Host.Run("send GridMain OpenMenu");
		UICustomSlicedSprite lSprite = GameObject.Find("OptionsBackground").GetComponent<UICustomSlicedSprite>();
		List<Vector3> lVerts = new List<Vector3>();
		lSprite.transform.localScale = new Vector3(6.4f, 6.4f, 1);
		lSprite.fillCenter = false;

		Fill(lSprite, lVerts);
		// With the default pivot and no centre, the frame spans 1.25 units right and down.
		Assert.Equal(1.25f, Max(lVerts, v => v.x), 3);
		Assert.Equal(-1.25f, Min(lVerts, v => v.y), 3);
		// The bottom-right pivot pins the right edge at 1 and the bottom at -1, so the same 1.25
		// span now reaches back to -0.25 and up to 0.25.
		lSprite.pivot = UIWidget.Pivot.BottomRight;
		Fill(lSprite, lVerts);
		Assert.Equal(1f, Max(lVerts, v => v.x), 3);
		Assert.Equal(-0.25f, Min(lVerts, v => v.x), 3);
		Assert.Equal(-1f, Min(lVerts, v => v.y), 3);
		Assert.Equal(0.25f, Max(lVerts, v => v.y), 3);

		lSprite.pivot = UIWidget.Pivot.Center;
		lSprite.fillCenter = true;
		lSprite.tileSides = true;
		lSprite.transform.localScale = new Vector3(40, 28, 1);
		Fill(lSprite, lVerts);
		List<float> lLeftSide = new List<float>();
		for (int i = 0; i < lVerts.Count; i += 4)
		{
			// Picks the left border quads that start at x 0.1, close at x 0 and sit between y -0.1
			// and -0.8. It keeps the second vertex's y, the tile's far end, so the third and last
			// tile must stop short at -6/7.
			if (Mathf.Abs(lVerts[i].x - 0.1f) < 0.0001f && lVerts[i + 2].x == 0f && lVerts[i].y < -0.1f && lVerts[i].y > -0.8f) lLeftSide.Add(lVerts[i + 1].y);
		}
		Assert.Equal(3, lLeftSide.Count);
		Assert.Equal(-6f / 7f, lLeftSide[2], 4);
	}

	static float Max(List<Vector3> inVerts, System.Func<Vector3, float> inAxis)
	{
		// Starts from the float extreme, so an empty list returns float.MinValue here and
		// float.MaxValue in Min.
		float lMax = float.MinValue;
		foreach (Vector3 lVert in inVerts) lMax = Mathf.Max(lMax, inAxis(lVert));
		return lMax;
	}

	static float Min(List<Vector3> inVerts, System.Func<Vector3, float> inAxis)
	{
		float lMin = float.MaxValue;
		foreach (Vector3 lVert in inVerts) lMin = Mathf.Min(lMin, inAxis(lVert));
		return lMin;
	}
}
