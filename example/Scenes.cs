/*
 * Builds, by name, the object trees that the game's scripts expect to find in a loaded scene.
 * Build picks one of three layouts. Each layout creates GameObjects through Make, which parents
 * them and sets whether they are active, then adds UILabel, UISprite or controller components and
 * wires the controllers' public fields to the new children. Objects passed through Prefab are
 * registered with Engine.MakePrefab and left without a parent. Fill runs after a controller's
 * explicit wiring and gives every GameObject field that is still null a generic child. Objects
 * created inactive stay hidden until the game turns them on.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the game's scenes the way Unity loads them from the editor's scene files: the objects the
/// scripts find by name, their children and the fields the inspector would set.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Sets Grid.mbDebugging, the inspector's switch for debug autoplay.
	/// </summary>
	public static bool sbDebugging = false;

	/// <summary>
	/// Picks a layout by exact scene name, and any other name builds nothing. The customization
	/// layout is built inline: its reward text starts hidden and its three quest labels start
	/// shown.
	/// </summary>
	public static void Build(string inName)
	{
		if (inName == "MainGame")
		{
			BuildMainGame();
		}
		else if (inName == "TitleScreen")
		{
			BuildTitleScreen();
		}
		else if (inName == "CustomizationScreen")
		{
			GameObject lGroup = Make("CustomizationGroup", null);
			CustomizationUIController lCustomization = lGroup.AddComponent<CustomizationUIController>();
			lCustomization.mRewardText = Label("RewardText", lGroup, false);
			lCustomization.mQuestLabels = new GameObject[] { Label("Quest0", lGroup), Label("Quest1", lGroup), Label("Quest2", lGroup) };
		}
	}

	/// <summary>
	/// Creates a named object and hangs it under inParent when one is given. Null leaves it at the
	/// top level, where the prefabs and managers go. The active flag is set before the object is
	/// returned, so hidden children are hidden from the moment they are made.
	/// </summary>
	static GameObject Make(string inName, GameObject inParent, bool inbActive = true)
	{
		GameObject lObject = new GameObject(inName);
		if (inParent != null) lObject.transform.parent = inParent.transform;
		lObject.SetActive(inbActive);
		return lObject;
	}

	/// <summary>
	/// Make plus a UILabel. Sprite below does the same with a UISprite. Both pass inbActive
	/// through, so a hidden label or sprite takes a single call.
	/// </summary>
	static GameObject Label(string inName, GameObject inParent, bool inbActive = true)
	{
		GameObject lObject = Make(inName, inParent, inbActive);
		lObject.AddComponent<UILabel>();
		return lObject;
	}

	static GameObject Sprite(string inName, GameObject inParent, bool inbActive = true)
	{
		GameObject lObject = Make(inName, inParent, inbActive);
		lObject.AddComponent<UISprite>();
		return lObject;
	}

	/// <summary>
	/// Registers the object with Engine.MakePrefab and returns that same object, so the call can
	/// wrap Make, Label or Sprite inline.
	/// </summary>
	static GameObject Prefab(GameObject inObject)
	{
		Engine.MakePrefab(inObject);
		return inObject;
	}

	/// <summary>
	/// Gives each GameObject field still unset a child named after the field, with a UILabel and a UISprite.
	/// </summary>
	static void Fill(Component inComponent)
	{
		foreach (FieldInfo lField in inComponent.GetType().GetFields())
		{
			// GetFields() without binding flags yields only public fields, so private GameObject
			// fields are left alone. A field the builder has already assigned is skipped, which is
			// why each Fill call comes after the explicit wiring.
			if (lField.FieldType != typeof(GameObject) || lField.GetValue(inComponent) != null) continue;
			GameObject lChild = Label(lField.Name, inComponent.gameObject);
			lChild.AddComponent<UISprite>();
			lField.SetValue(inComponent, lChild);
		}
	}

	/// <summary>
	/// A placeholder atlas: a blank 64x64 texture whose sprites are 16x16 cells, each with a 4-pixel border.
	/// </summary>
	static UIAtlas Atlas(params string[] inSpriteNames)
	{
		// Every call makes a new parentless prefab named Atlas, so no two callers share an atlas
		// object.
		GameObject lObject = Prefab(Make("Atlas", null));
		UIAtlas lAtlas = lObject.AddComponent<UIAtlas>();
		lAtlas.texture = new Texture();
		lAtlas.texture.width = 64;
		lAtlas.texture.height = 64;
		lAtlas.spriteList = new List<UIAtlas.Sprite>();
		for (int i = 0; i < inSpriteNames.Length; i++)
		{
			UIAtlas.Sprite lSprite = new UIAtlas.Sprite();
			lSprite.name = inSpriteNames[i];
			// Sprites run four to a row: index i sits in column i % 4 and row i / 4. For i = 5 the
			// outer cell is (16, 16, 16, 16) and the inner rect is (20, 20, 8, 8), which is the
			// cell minus a 4-pixel border on every side. Only indices 0 to 15 fall inside the
			// 64x64 texture.
			lSprite.outer = new Rect((i % 4) * 16, (i / 4) * 16, 16, 16);
			lSprite.inner = new Rect((i % 4) * 16 + 4, (i / 4) * 16 + 4, 8, 8);
			lAtlas.spriteList.Add(lSprite);
		}
		return lAtlas;
	}

	static GameObject Background(string inName, GameObject inParent)
	{
		GameObject lObject = Make(inName, inParent);
		UICustomSlicedSprite lSprite = lObject.AddComponent<UICustomSlicedSprite>();
		lSprite.atlas = Atlas("Window");
		lSprite.spriteName = "Window";
		// The window gets its size from scaling its object to 400 by 300, not from the sprite's
		// 16-pixel cell.
		lObject.transform.localScale = new Vector3(400, 300, 1);
		return lObject;
	}

	static void BuildMainGame()
	{
		GameObject lRoot = Make("UIRoot", null);
		GameObject lHUDObject = Make("HUD", lRoot);
		InGameUIController lHUD = lHUDObject.AddComponent<InGameUIController>();
		lHUD.mMapGroup = Sprite("MapGroup", lHUDObject);
		lHUD.mHelpGroup = Label("HelpGroup", lHUDObject, false);
		// The help text comes from the localization key HELP_TEXT, so LocalizationManager must be
		// able to answer before this scene is built.
		lHUD.mHelpGroup.GetComponent<UILabel>().text = LocalizationManager.GetInstance().GetStringForKey("HELP_TEXT");
		// The close button targets the help group with state false, so pressing it hides the help
		// instead of showing it.
		UIButtonActivate lCloseHelp = Make("HelpCloseButton", lHUD.mHelpGroup).AddComponent<UIButtonActivate>();
		lCloseHelp.target = lHUD.mHelpGroup;
		lCloseHelp.state = false;
		lHUD.mDungeonGroup = Make("DungeonGroup", lHUDObject, false);
		lHUD.mDungeonGroup.AddComponent<DungeonController>();
		lHUD.mNPCGroup = Make("NPCGroup", lHUDObject, false);
		NPCController lTown = lHUD.mNPCGroup.AddComponent<NPCController>();
		lTown.mTownName = Label("TownName", lHUD.mNPCGroup);
		// The NPC controller gets its town label and exactly three NPC name labels.
		lTown.mNPCNames = new GameObject[] { Label("NPCName0", lHUD.mNPCGroup), Label("NPCName1", lHUD.mNPCGroup), Label("NPCName2", lHUD.mNPCGroup) };

		// EnemyManager.GenerateEnemy looks up EnvironmentGroup by this exact name, so renaming the
		// object breaks enemy generation. DialoguePanel and the top-level SocialMediaManager are
		// wired only by name as well.
		Sprite("EnvironmentGroup", lRoot).AddComponent<EnvironmentUIController>();
		Label("DialoguePanel", lRoot).AddComponent<DialogueManager>();
		Make("SocialMediaManager", null).AddComponent<SocialMediaManager>();

		GameObject lEnemyObject = Make("Enemy", lRoot);
		Enemy lEnemy = lEnemyObject.AddComponent<Enemy>();
		lEnemy.mEnemySprite = Sprite("EnemySprite", lEnemyObject);
		lEnemy.mSlashEffect = Sprite("SlashEffect", lEnemyObject, false);
		// The slash effect starts hidden. It gets its own atlas of six sprites, slash0 to slash2
		// and magic0 to magic2, which Atlas lays out as cells 0 to 5.
		lEnemy.mSlashEffect.GetComponent<UISprite>().atlas = Atlas("slash0", "slash1", "slash2", "magic0", "magic1", "magic2");
		lEnemy.mSlashEffect.AddComponent<UISpriteAnimation>();

		GameObject lShakeGroup = Make("ShakeGroup", lRoot);
		GameObject lPlayerObject = Sprite("PlayerSprite", lShakeGroup);
		lPlayerObject.AddComponent<UISpriteAnimation>();
		Player lPlayer = lPlayerObject.AddComponent<Player>();
		// mStatusEffectText is a plain hidden holder. The visible text is its child label,
		// StatusEffectLabel.
		lPlayer.mStatusEffectText = Make("mStatusEffectText", lPlayerObject, false);
		Label("StatusEffectLabel", lPlayer.mStatusEffectText);
		lPlayer.mAllySprite = Sprite("mAllySprite", lShakeGroup);
		lPlayer.mAllySprite.AddComponent<UISpriteAnimation>();
		// The player and ally sprites share ShakeGroup, but the player's map sprite hangs under
		// the HUD's MapGroup.
		lPlayer.mPlayerMapSprite = Sprite("mPlayerMapSprite", lHUD.mMapGroup);
		lPlayer.mPlayerMapSprite.AddComponent<UISpriteAnimation>();
		lPlayer.mPlayerItemGroup = Make("mPlayerItemGroup", lPlayerObject, false);
		lPlayer.mPlayerItemName = Label("mPlayerItemName", lPlayer.mPlayerItemGroup);
		lPlayer.mPlayerItemDescription = Label("mPlayerItemDescription", lPlayer.mPlayerItemGroup);
		lPlayer.mPlayerItemOKButton = Make("mPlayerItemOKButton", lPlayer.mPlayerItemGroup);
		lPlayer.mPlayerItemIcon = Sprite("mPlayerItemIcon", lPlayer.mPlayerItemGroup);
		lPlayer.mEquipmentIcon = Sprite("mEquipmentIcon", lPlayerObject, false);
		// Fill covers Player's remaining public GameObject fields, after the ones set above.
		Fill(lPlayer);

		GameObject lGridGroup = Make("GridGroup", lRoot);
		GameObject lGridObject = Make("GridMain", lGridGroup);
		Grid lGrid = lGridObject.AddComponent<Grid>();
		// The static switch is copied at build time, so setting sbDebugging only has an effect if
		// it is done before MainGame is built.
		lGrid.mbDebugging = sbDebugging;
		lGrid.pTilePrefab = Prefab(Sprite("Tile", null));
		lGrid.pTilePrefab.AddComponent<Tile>();
		lGrid.mDamageTextPrefab = Prefab(Label("DamageText", null));
		lGrid.mBreakParticle = Prefab(Sprite("BreakParticle", null));
		// The combo prefab is a plain holder with two labels: ComboNumber and a fixed "Combo"
		// text.
		lGrid.mComboLabel = Prefab(Make("ComboLabel", null));
		Label("ComboNumber", lGrid.mComboLabel);
		Label("ComboText", lGrid.mComboLabel).GetComponent<UILabel>().text = "Combo";
		// The game-over and no-matches messages start hidden with their text already set.
		lGrid.mGameOver = Label("GameOver", lRoot, false);
		lGrid.mGameOver.GetComponent<UILabel>().text = "GAME OVER";
		lGrid.mNoMatchesText = Label("NoMatchesText", lRoot, false);
		lGrid.mNoMatchesText.GetComponent<UILabel>().text = "No matches!";
		lGrid.mStatusScreen = Make("StatusScreen", lRoot, false);
		lGrid.mUnlockObject = Make("UnlockObject", lRoot, false);
		lGrid.mGridSelectionBox = Sprite("GridSelectionBox", lGridGroup);
		// The victory and quest banners reuse the child names VictoryText and VictoryEXP, so a
		// lookup by child name must start from the right banner. BattleTests finds VictoryEXP
		// through mVictoryText.
		lGrid.mVictoryText = Make("VictoryBanner", lRoot, false);
		Sprite("VictoryText", lGrid.mVictoryText);
		Label("VictoryEXP", lGrid.mVictoryText);
		lGrid.mQuestText = Make("QuestBanner", lRoot, false);
		Sprite("VictoryText", lGrid.mQuestText);
		Label("QuestText", lGrid.mQuestText);
		Label("VictoryEXP", lGrid.mQuestText);
		// The options menu is built hidden under UIRoot and doubles as the grid's menu object.
		lGrid.mMenuObject = BuildOptions(lRoot);

		lGrid.mLevelUpDialogue = Make("LevelUpDialogue", lRoot, false);
		LevelUpController lLevelUp = lGrid.mLevelUpDialogue.AddComponent<LevelUpController>();
		// The four level-up buttons sit three levels down, under Panel, Group and Row, and each
		// one holds its own index from 0 to 3.
		GameObject lRow = Make("Row", Make("Group", Make("Panel", lGrid.mLevelUpDialogue)));
		lLevelUp.mLevelUpButtons = new LevelUpButton[4];
		for (int i = 0; i < 4; i++)
		{
			lLevelUp.mLevelUpButtons[i] = Sprite("LevelUpButton" + i, lRow).AddComponent<LevelUpButton>();
			lLevelUp.mLevelUpButtons[i].mLevelUpIndex = i;
		}

		lGrid.mStarBlockController = Make("StarBlockGet", lRoot, false);
		StarblockGetController lStarBlock = lGrid.mStarBlockController.AddComponent<StarblockGetController>();
		lStarBlock.mStarBlockIcon = Sprite("StarBlockIcon", lGrid.mStarBlockController);
		lStarBlock.mStarBlockIcon.AddComponent<iTweenPath>().nodes.AddRange(new Vector3[] { new Vector3(0, 100, 0), new Vector3(200, 250, 0) });
		// After the icon and its two-node path are set, Fill gives the remaining
		// StarblockGetController fields their children.
		Fill(lStarBlock);
	}

	static GameObject BuildOptions(GameObject inParent)
	{
		GameObject lMenu = Make("OptionsMenu", inParent, false);
		OptionsController lOptions = lMenu.AddComponent<OptionsController>();
		lOptions.mBackground = Background("OptionsBackground", lMenu);
		lOptions.mMusicSlider = Make("MusicSlider", lMenu);
		lOptions.mSFXSlider = Make("SFXSlider", lMenu);
		UISlider lMusic = lOptions.mMusicSlider.AddComponent<UISlider>();
		// The menu object itself is each slider's eventReceiver, so the messages
		// OnMusicSliderChange and OnSFXSliderChange are sent to the object that carries
		// OptionsController.
		lMusic.eventReceiver = lMenu;
		lMusic.functionName = "OnMusicSliderChange";
		UISlider lSFX = lOptions.mSFXSlider.AddComponent<UISlider>();
		lSFX.eventReceiver = lMenu;
		lSFX.functionName = "OnSFXSliderChange";
		Fill(lOptions);
		// mResetProfilePopup is not assigned earlier in this method, so this line relies on Fill
		// having created it. The popup is then hidden.
		lOptions.mResetProfilePopup.SetActive(false);
		return lMenu;
	}

	static void BuildTitleScreen()
	{
		GameObject lRoot = Make("UIRoot", null);
		Label("TitleLabel", lRoot).GetComponent<UILabel>().text = LocalizationManager.GetInstance().GetStringForKey("TITLE_TEXT");
		Make("SocialMediaManager", null).AddComponent<SocialMediaManager>();
		// The title screen gets the same hidden options menu from BuildOptions, opened by
		// OptionsButton.
		Make("OptionsButton", lRoot).AddComponent<UIButtonActivate>().target = BuildOptions(lRoot);

		GameObject lScreen = Make("ScoreScreen", lRoot, false);
		// The score screen starts hidden and is opened by ScoresButton.
		Make("ScoresButton", lRoot).AddComponent<UIButtonActivate>().target = lScreen;
		ScoreUIController lScores = lScreen.AddComponent<ScoreUIController>();
		lScores.mBackground = Background("ScoreBackground", lScreen);
		lScores.mScoreGrid = Make("ScoreGrid", lScreen);
		lScores.mScoreGrid.AddComponent<UIGrid>();
		// ScoreSingle is a hidden row made of rank, name and score labels plus a background sprite
		// with a Collider.
		lScores.mScoreSingleGroup = Make("ScoreSingle", lScreen, false);
		Label("RankText", lScores.mScoreSingleGroup);
		Sprite("ScoreBG", lScores.mScoreSingleGroup).AddComponent<Collider>();
		Label("NameText", lScores.mScoreSingleGroup);
		Label("ScoreText", lScores.mScoreSingleGroup);
		lScores.mItemPrefab = Prefab(Sprite("ItemIcon", null));
		lScores.mCoinPrefab = Prefab(Sprite("CoinIcon", null));
		lScores.mRegionPrefab = Prefab(Sprite("RegionIcon", null));
		lScores.mMonsterPrefab = Prefab(Sprite("MonsterIcon", null));

		lScores.mScoreDetailGroup = Make("ScoreDetail", lScreen, false);
		// These strings are looked up by reflection as public fields of ScoreUIController, so each
		// must match a field name exactly. A name with no field makes GetField return null, and
		// SetValue then throws.
		foreach (string lGridName in new string[] { "mKillsGrid", "mStagesGrid", "mTreasureGrid" })
		{
			GameObject lGrid = Make(lGridName, lScores.mScoreDetailGroup);
			lGrid.AddComponent<UIGrid>();
			typeof(ScoreUIController).GetField(lGridName).SetValue(lScores, lGrid);
		}
		foreach (string lLabelName in new string[] { "mName", "mRankText", "mStagesScore", "mTreasureScore", "mKillScore", "mTileScore", "mTotalScore", "mHeroSprite" })
		{
			GameObject lLabel = Label(lLabelName, lScores.mScoreDetailGroup);
			// Each detail entry gets both a UILabel and a UISprite, as Fill would give, and Fill
			// then covers whatever fields remain.
			lLabel.AddComponent<UISprite>();
			typeof(ScoreUIController).GetField(lLabelName).SetValue(lScores, lLabel);
		}
		Fill(lScores);
	}
}
