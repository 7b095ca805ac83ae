/*
 * Covers the profile's three quest slots. A condition met in play or reported to the profile pays
 * star blocks, shows a banner or reward text and replaces the quest from the current tier. The
 * tier steps up when spent, and a direct Evaluate applies its pass rules. Quest parameters and
 * descriptions are also checked as loaded from the quest data.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class QuestTests
{
	/// <summary>
	/// Puts the given quest in slot 0 of the live profile after a fresh start.
	/// </summary>
	static Profile StartWithQuest(string inQuestID)
	{
		TestGame.Start();
		Profile lProfile = SerializeManager.GetInstance().profile;
		lProfile.mQuests[0] = inQuestID;
		return lProfile;
	}

	/// <summary>
	/// Builds a quest outside the manager with a reward of 1. Each pass then adds exactly one star
	/// block, so the final count equals the number of passes.
	/// </summary>
	static Quest MakeQuest(QuestType inType, params string[] inParameters)
	{
		Quest lQuest = new Quest();
		lQuest.mQuestType = inType;
		lQuest.mRewardParameter = "1";
		lQuest.mParameters.AddRange(inParameters);
		return lQuest;
	}

	[Fact]
	public void AQuestMetInPlayPaysShowsItsBannerAndIsReplacedFromItsTier()
	{
		Profile lProfile = StartWithQuest("QUEST_GOLD");
		Player.GetInstance().mTurnsToBattle = 100;
		// Gold 90 plus a coin pair reaches the 100 that QUEST_GOLD asks for.
		Player.GetInstance().gold = 90;
		Assert.Equal(0, lProfile.starBlocks);
		TestGame.SetBoardWithPair(TileType.Coin);
		string lReport = Host.Run("tap 0 0");

		Assert.Equal(1, lProfile.starBlocks);
		Assert.Contains("QuestText: Get 100 gold in one run", lReport);
		Assert.Contains("VictoryEXP: +1 Starblocks!", lReport);
		Assert.Contains("QUEST_GOLD", lProfile.mBeatenQuests);
		// The replacement comes from tier 1 and differs from the beaten quest and both other
		// slots.
		Quest lNext = lProfile.GetQuestForIndex(0);
		Assert.Equal(1, lNext.mQuestTier);
		Assert.DoesNotContain(lNext.mUID, new List<string> { "QUEST_GOLD", lProfile.mQuests[1], lProfile.mQuests[2] });
		Assert.Contains("\"mBeatenQuests\":[\"QUEST_GOLD\"]", PlayerPrefs.GetString("PlayerProfile"));
		// The quest banner pauses the grid until it disappears after about 3.6 seconds.
		Assert.True(Grid.GetInstance().mbPaused);
		Host.Run("wait 3.6");
		Assert.Null(GameObject.Find("QuestBanner"));
		Assert.False(Grid.GetInstance().mbPaused);
	}

	[Fact]
	public void AStarBlockIsAddedWithAnAnimationThatHidesItself()
	{
		TestGame.Start();
		Player.GetInstance().AddStarBlock();
		Assert.Equal(1, SerializeManager.GetInstance().profile.starBlocks);
		Assert.Equal(1, Player.GetInstance().mScore.starblocksReceived);
		Assert.NotNull(GameObject.Find("StarBlockGet"));
		Host.Run("wait 1.5");
		Assert.NotEqual(0f, GameObject.Find("StarBlockIcon").transform.localPosition.y);
		Host.Run("wait 0.6");
		Assert.Null(GameObject.Find("StarBlockGet"));
	}

	[Fact]
	public void TheCustomizationScreenShowsARewardAndTheNewQuests()
	{
		Profile lProfile = StartWithQuest("QUEST_NODAMAGE");
		string lReport = Host.Run("load CustomizationScreen");
		Assert.Contains("Quest0: Win a battle without taking damage", lReport);
		Assert.Contains("Quest2: " + lProfile.GetQuestForIndex(2).mDescription, lReport);
		// Meeting the no-damage quest pays 2 star blocks. After 0.1 seconds the screen shows the
		// reward and the replacement quest in slot 0.
		lProfile.EvaluateQuest(QuestType.NoDamage);
		lReport = Host.Run("wait 0.1");

		Assert.Equal(2, lProfile.starBlocks);
		Assert.Contains("RewardText: +2 Starblocks!", lReport);
		Assert.Contains("Quest0: " + lProfile.GetQuestForIndex(0).mDescription, lReport);
	}

	[Fact]
	public void TurnAndTimeTargetsAreStrictAndANoneTileTargetAcceptsAnyTile()
	{
		TestGame.Start();
		Profile lProfile = SerializeManager.GetInstance().profile;
		// All four fail. The turn and time targets need a strictly smaller value, the Any battle
		// quest rejects Sword 5, and Shield does not match Sword.
		MakeQuest(QuestType.DefeatEnemyTurn, "3").Evaluate("3");
		MakeQuest(QuestType.DefeatEnemyTime, "2.5").Evaluate((2.5f).ToString());
		MakeQuest(QuestType.ClearTilesBattle, "Any", "2").Evaluate("Sword", "5");
		MakeQuest(QuestType.ClearTiles, "Sword", "4").Evaluate("Shield", "5");
		Assert.Equal(0, lProfile.starBlocks);

		// All four pass: 2 and 2.4 beat their targets, Any accepts Shield 4, and Heart accepts
		// Health 6, so the profile gains 4.
		MakeQuest(QuestType.DefeatEnemyTurn, "3").Evaluate("2");
		MakeQuest(QuestType.DefeatEnemyTime, "2.5").Evaluate((2.4f).ToString());
		MakeQuest(QuestType.ClearTiles, "Any", "4").Evaluate("Shield", "4");
		MakeQuest(QuestType.ClearTiles, "Heart", "4").Evaluate("Health", "6");
		Assert.Equal(4, lProfile.starBlocks);
	}

	[Fact]
	public void ASpentTierStepsUpOnceAndThenLeavesTheSlotEmpty()
	{
		TestGame.Start();
		Profile lProfile = SerializeManager.GetInstance().profile;
		// With every tier-1 quest beaten, replacing slot 1 raises the tier to 2 and draws from it.
		lProfile.mBeatenQuests = QuestManager.GetInstance().mQuestList.FindAll(q => q.mQuestTier == 1).ConvertAll(q => q.mUID);
		lProfile.ReplaceQuest(1);
		Assert.Equal(2, lProfile.questTier);
		Assert.Equal(2, lProfile.GetQuestForIndex(1).mQuestTier);

		// With every quest beaten, the tier still steps once to 3 and the slot is left as an empty
		// string.
		lProfile.mBeatenQuests = QuestManager.GetInstance().mQuestList.ConvertAll(q => q.mUID);
		lProfile.ReplaceQuest(1);
		Assert.Equal(3, lProfile.questTier);
		Assert.Equal(string.Empty, lProfile.mQuests[1]);
	}

	[Fact]
	public void OptionalParametersAreKeptAndLocalizedIntoTheDescription()
	{
		TestGame.Start();
		QuestManager lQuests = QuestManager.GetInstance();
		// Parameters are loaded in order, filled into the localized description, and may be absent
		// entirely.
		Assert.Equal(new List<string> { "Sword", "4" }, lQuests.GetQuestForUID("QUEST_SWORDS").mParameters);
		Assert.Equal("Clear 4 Sword tiles at once", lQuests.GetQuestForUID("QUEST_SWORDS").mDescription);
		Assert.Equal("Clear 6 Heart tiles in one battle", lQuests.GetQuestForUID("QUEST_HEARTS").mDescription);
		Assert.Empty(lQuests.GetQuestForUID("QUEST_NODAMAGE").mParameters);
		Assert.Equal(new List<string> { "100" }, lQuests.GetQuestForUID("QUEST_GOLD").mParameters);
	}
}
