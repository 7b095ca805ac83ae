/*
 * Holds one quest's definition and decides when it is complete. Evaluate switches on mQuestType:
 * some cases compare values passed in inParameters against the targets in mParameters, others read
 * running totals from the Player or the saved profile, and a met condition calls RewardQuest.
 * RewardQuest adds the star-block reward to the profile, records the UID as beaten and swaps the
 * quest out of its active slot. It then plays scene-specific feedback for the MainGame or
 * CustomizationScreen scene and saves the profile.
 */
using UnityEngine;
using System.Collections.Generic;

public class Quest
{
    public QuestType mQuestType;                    //The condition for the quest.
    public string mDescription;                     //Description for the quest.
    /// <summary>
    /// Matched against the profile's active quest slots, and added to the profile's beaten list
    /// when the quest is rewarded.
    /// </summary>
    public string mUID = string.Empty;              //UID for this quest.
    /// <summary>
    /// Parsed with int.Parse in RewardQuest, so it must hold a whole number.
    /// </summary>
    public string mRewardParameter;                 //Quest reward - star blocks.
    /// <summary>
    /// QuestManager.GetRandomUnbeatenQuestForTier only picks among quests whose tier equals the
    /// requested one.
    /// </summary>
    public int mQuestTier = 0;                      //Quest tier in the quest list.
    /// <summary>
    /// Holds the raw, unlocalized text from the quest file. Most cases read index 0 as the target;
    /// ClearTiles and ClearTilesBattle read a tile type at index 0 and a count at index 1.
    /// </summary>
    public List<string> mParameters = new List<string>();    //Additional parameters for the quest, such as enemy ID's and initial tiles.
    public bool mbGoldReward = true;                //Does this quest give rewards?

    //Construct this quest.
    public Quest()
    {

    }

    //Given a list of parameters, evaluate to see if quest is finished.
    public void Evaluate(params string[] inParameters)
    {
        // Each target is parsed from text on every call, so a malformed value throws a
        // FormatException. Cases that read inParameters[0] or inParameters[1] need the caller to
        // pass that many values.
        switch (mQuestType)
        {
            case QuestType.DefeatEnemyTurn:
                int endTurns = int.Parse(inParameters[0]);
                int targetTurns = int.Parse(mParameters[0]);
                // The turn count must be strictly below the target. With a target of 5, finishing
                // in 4 turns rewards the quest and finishing in 5 does not.
                if (endTurns < targetTurns)
                    RewardQuest();
                break;

            // Like the turn case, the time must be strictly below the target. The time comes as the
            // current culture writes it; the table's target is written with a dot.
            case QuestType.DefeatEnemyTime:
                float endTime = float.Parse(inParameters[0]);
                float targetTime = float.Parse(mParameters[0], System.Globalization.CultureInfo.InvariantCulture);
                if (endTime < targetTime)
                    RewardQuest();
                break;

            case QuestType.ClearTilesTotal:
                // This case and every later case that reads Player or SerializeManager ignores
                // inParameters. They compare a stored total against the target, and reaching the
                // target counts as done.
                int endTotalClears = Player.GetInstance().mScore.numTilesCleared;
                int targetTotalClears = int.Parse(mParameters[0]);
                if (endTotalClears >= targetTotalClears)
                    RewardQuest();
                break;

            case QuestType.ClearTiles:
                TileType inType = Tile.GetTileTypeFromString(inParameters[0]);
                TileType targetType = Tile.GetTileTypeFromString(mParameters[0]);
                int inTiles = int.Parse(inParameters[1]);
                int targetTiles = int.Parse(mParameters[1]);
                // A target type of TileType.None accepts any incoming type; otherwise the two
                // types must match. The count must also reach the target: with a target of 10, 12
                // cleared rewards and 9 does not.
                if ((targetType == TileType.None || inType == targetType) && inTiles >= targetTiles)
                    RewardQuest();
                break;

            case QuestType.ClearTilesBattle:
                TileType inTileBattle = Tile.GetTileTypeFromString(inParameters[0]);
                TileType targetTileBattle = Tile.GetTileTypeFromString(mParameters[0]);
                int inTileTarget = int.Parse(inParameters[1]);
                int targetTileTarget = int.Parse(mParameters[1]);
                // Unlike ClearTiles there is no wildcard here: the incoming tile type must equal
                // the target type exactly.
                if (inTileBattle == targetTileBattle && inTileTarget >= targetTileTarget)
                    RewardQuest();
                break;

            case QuestType.KillBosses:
                int endBosses = Player.GetInstance().mScore.defeatedBosses.Count;
                int targetBosses = int.Parse(mParameters[0]);
                if (endBosses >= targetBosses)
                    RewardQuest();
                break;

            case QuestType.KillMonsters:
                int endEnemies = Player.GetInstance().mScore.defeatedMonsters.Count;
                int targetEnemies = int.Parse(mParameters[0]);
                if (endEnemies >= targetEnemies)
                    RewardQuest();
                break;

            case QuestType.LastTurns:
                int endLast = int.Parse(inParameters[0]);
                int targetLast = int.Parse(mParameters[0]);
                // Unlike DefeatEnemyTurn, this compares upward: reaching or passing the target
                // count succeeds.
                if (endLast >= targetLast)
                    RewardQuest();
                break;

            case QuestType.GetItems:
                int inItems = int.Parse(inParameters[0]);
                int targetItems = int.Parse(mParameters[0]);
                if (inItems >= targetItems)
                    RewardQuest();
                break;

            case QuestType.DiscoverItems:
                int inDiscoveredItems = SerializeManager.GetInstance().profile.mSeenItems.Count;
                int targetDiscoveredItems = int.Parse(mParameters[0]);
                if (inDiscoveredItems >= targetDiscoveredItems)
                    RewardQuest();
                break;

            case QuestType.BuyItems:
                int inBuyItems = int.Parse(inParameters[0]);
                int targetBuyItems = int.Parse(mParameters[0]);
                if (inBuyItems >= targetBuyItems)
                    RewardQuest();
                break;

            case QuestType.ClearDungeon:
                int inDungeons = int.Parse(inParameters[0]);
                int targetDungeons = int.Parse(mParameters[0]);
                if (inDungeons >= targetDungeons)
                    RewardQuest();
                break;

            case QuestType.FinishStages:
                int inRegions = int.Parse(inParameters[0]);
                int targetRegions = int.Parse(mParameters[0]);
                if (inRegions >= targetRegions)
                    RewardQuest();
                break;

            case QuestType.MeetNPC:
                int inMeetNPC = int.Parse(inParameters[0]);
                int targetMeetNPC = int.Parse(mParameters[0]);
                if (inMeetNPC >= targetMeetNPC)
                    RewardQuest();
                break;

            case QuestType.EncounterMonsters:
                int inEncounters = SerializeManager.GetInstance().profile.mSeenEnemies.Count;
                int targetEncounters = int.Parse(mParameters[0]);
                if (inEncounters >= targetEncounters)
                    RewardQuest();
                break;

            case QuestType.ReachLevel:
                int exLevel = Player.GetInstance().mLevel;
                int targetLevel = int.Parse(mParameters[0]);
                if (exLevel >= targetLevel)
                    RewardQuest();
                break;

            case QuestType.ClearRow:
                int exRows = Player.GetInstance().mScore.rowsCleared;
                int targetRows = int.Parse(mParameters[0]);
                if (exRows >= targetRows)
                    RewardQuest();
                break;

            case QuestType.ClearCol:
                int exCols = Player.GetInstance().mScore.colsCleared;
                int targetCols = int.Parse(mParameters[0]);
                if (exCols >= targetCols)
                    RewardQuest();
                break;

            case QuestType.UseItems:
                int usedItems = Player.GetInstance().mScore.itemsUsed;
                int targetUsedItems = int.Parse(mParameters[0]);
                if (usedItems >= targetUsedItems)
                    RewardQuest();
                break;

            case QuestType.UnlockCharacters:
                int unlockedCharacters = SerializeManager.GetInstance().profile.mUnlockedCharacters.Count;
                int unlockedTarget = int.Parse(mParameters[0]);
                if (unlockedCharacters >= unlockedTarget)
                    RewardQuest();
                break;

            case QuestType.HealLife:
                int healedLife = Player.GetInstance().mScore.healthHealed;
                int healTarget = int.Parse(mParameters[0]);
                if (healedLife >= healTarget)
                    RewardQuest();
                break;

            case QuestType.DealDamage:
                int damageDealt = Player.GetInstance().mScore.damageDealt;
                int damageTarget = int.Parse(mParameters[0]);
                if (damageDealt >= damageTarget)
                    RewardQuest();
                break;

            case QuestType.GetGold:
                int goldReceived = Player.GetInstance().mScore.goldReceived;
                int goldTarget = int.Parse(mParameters[0]);
                if (goldReceived >= goldTarget)
                    RewardQuest();
                break;

            case QuestType.GetPoints:
                int scoreReceived = Player.GetInstance().mScore.score;
                int scoreTarget = int.Parse(mParameters[0]);
                if (scoreReceived >= scoreTarget)
                    RewardQuest();
                break;

            case QuestType.GetStarBlocks:
                int starblocksReceived = Player.GetInstance().mScore.starblocksReceived;
                int starblocksTarget = int.Parse(mParameters[0]);
                if (starblocksReceived >= starblocksTarget)
                    RewardQuest();
                break;

            case QuestType.LowDamageTurns:
                int lowReceived = Player.GetInstance().mScore.lowDamageTurns;
                int lowTarget = int.Parse(mParameters[0]);
                if (lowReceived >= lowTarget)
                    RewardQuest();
                break;

            case QuestType.NoAttack:
                int noReceived = Player.GetInstance().mScore.noAttackTurns;
                int noTarget = int.Parse(mParameters[0]);
                if (noReceived >= noTarget)
                    RewardQuest();
                break;

            case QuestType.GetCombo:
                // Reads Player.mCurrentCombo at the moment of the call, so the combo must be at or
                // above the target when Evaluate runs.
                int comboReceived = Player.GetInstance().mCurrentCombo;
                int comboTarget = int.Parse(mParameters[0]);
                if (comboReceived >= comboTarget)
                    RewardQuest();
                break;
            // NoDamage and KillMagic carry no target. Any Evaluate call for them rewards at once,
            // so the caller alone decides when the condition holds.
            case QuestType.NoDamage: RewardQuest(); break;
            case QuestType.KillMagic: RewardQuest(); break;

            case QuestType.DefendAttacks:
                int inDefends = Player.GetInstance().mScore.fullDefends;
                int targetDefends = int.Parse(mParameters[0]);
                if (inDefends >= targetDefends)
                    RewardQuest();
                break;

            default:
                bool bValid = true;
                for (int i = 0; i < mParameters.Count; i++ )
                {
                    // Any other type, including None, matches when each stored parameter equals
                    // the caller's value at the same index. Extra caller values are ignored, a
                    // missing one fails, and a quest with no parameters rewards on any call. For
                    // example, stored {"A","B"} matches {"A","B","C"} but not {"A"}.
                    if (i >= inParameters.Length || !mParameters[i].Equals(inParameters[i]))
                        bValid = false;
                }
                if (bValid)
                    RewardQuest();
                break;
        }
    }

    //This quest has been finished - reward the player with stuff.
    public void RewardQuest()
    {
        // Parsed before any side effect, so a non-numeric reward throws before the profile
        // changes.
        int reward = int.Parse(mRewardParameter);

        // The loaded scene name picks the feedback. MainGame plays the grid effect here and the
        // finish popup after the profile update; CustomizationScreen only gets its labels
        // refreshed at the end.
        if (Application.loadedLevelName.Equals("MainGame"))
        {
            Grid grid = Grid.GetInstance();
            grid.PlayQuestReward();
            
        }

        SerializeManager serialize = SerializeManager.GetInstance();
        serialize.profile.starBlocks += reward;
        // Recording the UID here stops GetRandomUnbeatenQuestForTier from offering this quest
        // again.
        serialize.profile.mBeatenQuests.Add(mUID);

        // Scans the three active slots and replaces only the first one holding this UID.
        // profile.mQuests needs at least three entries, and a quest found in none of them is still
        // rewarded.
        for (int i = 0; i < 3; i++)
        {
            if (serialize.profile.mQuests[i].Equals(mUID))
            {
                serialize.profile.ReplaceQuest(i);
                break;
            }
        }

        if (Application.loadedLevelName.Equals("MainGame"))
        {
            Grid grid = Grid.GetInstance();
            grid.PlayQuestFinish(reward, mDescription);
            // Called after starBlocks has grown, so quests of type GetStarBlocks are checked in
            // the same step.
            serialize.profile.EvaluateQuest(QuestType.GetStarBlocks);
            serialize.SaveProfile();
        }
        else if (Application.loadedLevelName.Equals("CustomizationScreen"))
        {
            // Plays the reward and then refreshes the quest labels so the replaced slot shows.
            // CustomizationGroup is looked up by name on each line.
            GameObject.Find("CustomizationGroup").GetComponent<CustomizationUIController>().PlayQuestReward(reward);
            GameObject.Find("CustomizationGroup").GetComponent<CustomizationUIController>().UpdateQuestLabels();
        }
        // Saves in every scene, including scenes that have no feedback branch above.
        SerializeManager.GetInstance().SaveProfile();
    }
}
