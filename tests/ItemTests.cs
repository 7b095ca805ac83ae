/*
 * Drives a running game through the test host to check how items are granted, shown, used and
 * kept, and how equipment and status effects change the final stats. Most tests start a fresh game
 * on the Player singleton and set the battle countdown to 100 turns so no battle interrupts the
 * board. They then set fields or a board directly, issue host commands (taps, sends, waits) and
 * assert on player fields, found UI objects and the tile count. Tiles removed are read as 49 minus
 * CountTiles, since a full board holds 49.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ItemTests
{
	/// <summary>
	/// Shared setup: a fresh game with battles held off for 100 turns and the given item in the
	/// slot. It waits one frame before returning, as the tests also do whenever they set itemID
	/// before selecting the icon.
	/// </summary>
	static Player StartWithItem(string inItemID)
	{
		TestGame.Start();
		Player lPlayer = Player.GetInstance();
		lPlayer.mTurnsToBattle = 100;
		lPlayer.itemID = inItemID;
		Host.Wait(Host.kFrameTime);
		return lPlayer;
	}

	[Fact]
	public void AFullChestBarGivesAnItemOrGoldWhenTheSlotIsTaken()
	{
		TestGame.Start();
		Player lPlayer = Player.GetInstance();
		lPlayer.mTurnsToBattle = 100;
		// Starts the bar 4 short of full so that clearing the chest pair at 0 0 fills it; a full
		// bar grants an item and resets the bar to 0.
		lPlayer.chest = lPlayer.maxChest - 4;
		TestGame.SetBoardWithPair(TileType.Chest);
		Host.Run("tap 0 0");

		Assert.Equal(0, lPlayer.chest);
		Assert.NotNull(ItemManager.GetInstance().GetUseableItemForUID(lPlayer.itemID));
		Assert.Equal(1, lPlayer.mScore.numItemsReceived);
		Assert.Contains(lPlayer.itemID, lPlayer.mScore.collectedItems);
		Assert.NotNull(GameObject.Find("mItemIcon"));

		// Waits out the clear, then fills the bar again while the slot still holds the first item.
		// This time it pays 100 gold instead, and numItemsReceived stays at 1.
		Host.Run("wait 0.6");
		lPlayer.chest = lPlayer.maxChest - 4;
		TestGame.SetBoardWithPair(TileType.Chest);
		Host.Run("tap 0 0");
		Assert.Equal(100, lPlayer.gold);
		Assert.Equal(1, lPlayer.mScore.numItemsReceived);
	}

	[Fact]
	public void SelectingShowsTheItemAndOKOrATileTapUsesItWhileCancelKeepsIt()
	{
		Player lPlayer = StartWithItem("ITEM_POTION");
		// Worked example: from full health, -25 and then the potion's +20 leave maxHealth - 5,
		// which is checked after UseItem.
		lPlayer.AddHealth(-25);
		string lReport = Host.Run("send PlayerSprite SelectItem mItemIcon");
		Assert.Contains("mPlayerItemName: Potion", lReport);
		Assert.Contains("mPlayerItemDescription: Restores 20 health.", lReport);
		Assert.NotNull(GameObject.Find("mPlayerItemOKButton"));

		// Cancel closes the item group without using the item, so the ID is unchanged.
		Host.Run("send PlayerSprite CancelItem mPlayerItemGroup");
		Assert.Null(GameObject.Find("mPlayerItemGroup"));
		Assert.Equal("ITEM_POTION", lPlayer.itemID);

		Host.Run("send PlayerSprite SelectItem mItemIcon");
		Host.Run("send PlayerSprite UseItem mPlayerItemOKButton");
		Assert.Equal(lPlayer.maxHealth - 5, lPlayer.health);
		Assert.Equal(string.Empty, lPlayer.itemID);
		Assert.Equal(1, lPlayer.mScore.itemsUsed);
		Assert.Null(GameObject.Find("mPlayerItemGroup"));

		// A row bomb needs a target, so no OK button appears, and the tap at 2 5 uses it. The tap
		// removes 7 tiles, leaves cell [2, 0] empty and counts as the second use.
		lPlayer.itemID = "ITEM_ROWBOMB";
		Host.Wait(Host.kFrameTime);
		Host.Run("send PlayerSprite SelectItem mItemIcon");
		Assert.Null(GameObject.Find("mPlayerItemOKButton"));
		Host.Run("tap 2 5");
		Assert.Equal(7, 49 - TestGame.CountTiles());
		Assert.Null(Grid.GetInstance().mTiles[2, 0]);
		Assert.Equal(2, lPlayer.mScore.itemsUsed);
	}

	[Fact]
	public void ItemSaveKeepsTheItemAboutHalfTheTime()
	{
		Player lPlayer = StartWithItem("ITEM_SHUFFLE");
		lPlayer.mHeroData.mSkill.mSkillType = SkillType.ItemSave;
		// Uses the item 40 times under the ItemSave skill. The ID is refilled each pass because a
		// consumed item leaves an empty string. The 10 to 30 band is wide so a roughly even chance
		// rarely fails the test.
		int lKept = 0;
		for (int i = 0; i < 40; i++)
		{
			lPlayer.itemID = "ITEM_SHUFFLE";
			lPlayer.UseItem();
			if (lPlayer.itemID.Length > 0) lKept++;
		}
		Assert.InRange(lKept, 10, 30);
	}

	[Fact]
	public void EachEffectWorksOnTheBoardOrTheHeroThenLetsTheBoardPlay()
	{
		Player lPlayer = StartWithItem(string.Empty);
		Grid lGrid = Grid.GetInstance();
		// Expected tiles removed for each item; shuffle and rage remove none. The final assertion
		// expects a net strength gain of 5 across all of them.
		Dictionary<string, int> lBroken = new Dictionary<string, int>
		{
			{ "ITEM_COLBOMB", 7 }, { "ITEM_SWORDSTORM", 2 }, { "ITEM_CHAIN", 4 }, { "ITEM_SHUFFLE", 0 }, { "ITEM_RAGE", 0 }
		};
		foreach (string lItemID in lBroken.Keys)
		{
			TestGame.SetBoardWithPair(TileType.Sword);
			string lBefore = Host.Board();
			// Each use happens with the combo at 2, and the counts in lBroken are measured with
			// that combo value.
			lPlayer.mCurrentCombo = 2;
			lPlayer.itemID = lItemID;
			Host.Wait(Host.kFrameTime);
			Host.Run("send PlayerSprite SelectItem mItemIcon");
			// Targeted items are used by tapping tile 3 3, the others by pressing OK.
			Host.Run(ItemManager.GetInstance().GetUseableItemForUID(lItemID).RequiresTarget() ? "tap 3 3" : "send PlayerSprite UseItem mPlayerItemOKButton");
			Assert.Equal(lBroken[lItemID], 49 - TestGame.CountTiles());
			// No effect may leave the grid paused.
			Assert.False(lGrid.mbPaused);
			if (lItemID == "ITEM_SHUFFLE")
			{
				// Shuffle must move tiles but keep the same set of tile letters, so the sorted
				// board strings must match.
				Assert.NotEqual(lBefore, Host.Board());
				Assert.Equal(Sorted(lBefore), Sorted(Host.Board()));
			}
			// Lets the clear finish before the next board is laid.
			Host.Run("wait 0.6");
		}
		Assert.Equal(5, lPlayer.finalStrength - lPlayer.mStrength);
	}

	[Fact]
	public void AnItemUsedWhileTheBoardClearsWaitsForItThenLetsTheBoardPlay()
	{
		StartWithItem("ITEM_SHUFFLE");
		TestGame.SetBoardWithPair(TileType.Sword);
		// Starts a clear and uses the shuffle while it runs. After the wait, a fresh pair tap must
		// still remove 2 tiles, showing the board was handed back.
		Host.Run("tap 0 0");
		Host.Run("send PlayerSprite SelectItem mItemIcon");
		Host.Run("send PlayerSprite UseItem mPlayerItemOKButton");
		Host.Run("wait 0.6");
		TestGame.SetBoardWithPair(TileType.Sword);
		Host.Run("tap 0 0");
		Assert.Equal(2, 49 - TestGame.CountTiles());
	}

	/// <summary>
	/// Sorts the board string's characters so two boards with the same tiles in different places
	/// compare equal.
	/// </summary>
	static string Sorted(string inBoard)
	{
		char[] lLetters = inBoard.ToCharArray();
		System.Array.Sort(lLetters);
		return new string(lLetters);
	}

	[Fact]
	public void ABuffShowsOnTheStatusLabelCountsDownInBattleAndTurnsIntoADebuff()
	{
		Player lPlayer = StartWithItem("ITEM_RAGE");
		Host.Run("send PlayerSprite SelectItem mItemIcon");
		Host.Run("send PlayerSprite UseItem mPlayerItemOKButton");
		Host.Run("wait 1.6");
		Assert.Equal("STR+", TestGame.Label("StatusEffectLabel"));

		// One turn passed before any battle leaves the buff at 3 turns. The three turns passed
		// after an enemy is loaded end the buff and replace it with a debuff.
		lPlayer.PassTurn();
		Assert.Equal(3, lPlayer.mStatusEffects[0].mTurns);
		InGameUIController.GetInstance().LoadEnemy(EnemyManager.GetInstance().CreateEnemy("ENEMY_SLIME"));
		for (int i = 0; i < 3; i++) lPlayer.PassTurn();

		StatusEffect lDebuff = lPlayer.mStatusEffects[0];
		// The debuff takes 100 from magic, agility and vitality for 3 turns, spawns no further
		// debuff, and finalMagic floors at 1.
		Assert.Equal(new int[] { 0, -100, -100, -100, 3 }, new int[] { lDebuff.mSTRmod, lDebuff.mMAGmod, lDebuff.mAGImod, lDebuff.mVITmod, lDebuff.mTurns });
		Assert.False(lDebuff.mDebuffAfter);
		Assert.Equal(1, lPlayer.finalMagic);
		for (int i = 0; i < 3; i++) lPlayer.PassTurn();
		Assert.Empty(lPlayer.mStatusEffects);
		Assert.Null(GameObject.Find("mStatusEffectText"));
	}

	[Fact]
	public void EquipmentFromTheProfileOrASaveChangesTheFinalStats()
	{
		string lPrefs = TestGame.NewPrefsPath();
		TestGame.Start(1, lPrefs);
		// An equipment choice saved in the profile is applied on the next start and then cleared
		// from the profile.
		SerializeManager.GetInstance().profile.mSelectedEquipID = "EQUIP_SWORD";
		SerializeManager.GetInstance().SaveProfile();
		TestGame.Start(1, lPrefs);
		Player lPlayer = Player.GetInstance();
		Assert.Equal(lPlayer.mStrength + 3, lPlayer.finalStrength);
		Assert.Equal(string.Empty, SerializeManager.GetInstance().profile.mSelectedEquipID);

		PlayerSaveData lSave = new PlayerSaveData();
		lSave.mHealth = 10;
		lSave.mMagic = 4;
		lSave.mScore = new Score();
		lSave.mEquipmentID = "EQUIP_STAFF";
		// Worked example: with mMagic 4, the staff's bonus of 3 brings finalMagic to 7.
		lPlayer.Reset(lSave);
		Assert.Equal(7, lPlayer.finalMagic);
	}

	[Fact]
	public void FinalStatsAddBonusesSwapIntoMagicAndNeverFallBelowOne()
	{
		TestGame.Start();
		Player lPlayer = Player.GetInstance();
		lPlayer.equipmentID = "EQUIP_BOOTS";
		Assert.Equal(lPlayer.mAgility + 3, lPlayer.finalAgility);

		// Each tome moves its base stat into magic and leaves that stat at 1; index i picks the
		// stat swapped away by the i-th tome.
		string[] lSwaps = { "EQUIP_STRTOME", "EQUIP_AGITOME", "EQUIP_VITTOME" };
		int[] lBase = { lPlayer.mStrength, lPlayer.mAgility, lPlayer.mVitality };
		for (int i = 0; i < 3; i++)
		{
			lPlayer.equipmentID = lSwaps[i];
			Assert.Equal(lPlayer.mMagic + lBase[i], lPlayer.finalMagic);
			Assert.Equal(1, new int[] { lPlayer.finalStrength, lPlayer.finalAgility, lPlayer.finalVitality }[i]);
		}

		lPlayer.equipmentID = string.Empty;
		StatusEffect lCurse = new StatusEffect();
		// A -50 strength curse still leaves finalStrength at the floor of 1.
		lCurse.mSTRmod = -50;
		lPlayer.AddStatusEffect(lCurse);
		Assert.Equal(1, lPlayer.finalStrength);
		Assert.True(lPlayer.mEquipmentIcon.activeSelf);
	}
}
