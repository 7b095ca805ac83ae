/*
 * Loads every quest definition from a text resource into mQuestList and answers lookups on that
 * list. GetInstance returns a QuestManager already in the scene if there is one; otherwise it
 * creates a persistent one and fills its list. A manager placed in the scene is not filled by
 * GetInstance. InitializeQuestList turns each line into a Quest, mapping the type name through
 * GetQuestTypeForString and building a localized description whose block names pass through
 * LocalizeBlockAttribute. GetRandomUnbeatenQuestForTier uses the profile's beaten list and its
 * three active slots to choose a new quest.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestManager : MonoBehaviour {

    /* Have a singleton so this class can be accessed anywhere. */
    private static QuestManager instance = null;
    public static QuestManager GetInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType(typeof(QuestManager)) as QuestManager;
            if (instance == null)
            {
                // Only a newly created instance is filled here and kept across scene loads with
                // DontDestroyOnLoad.
                instance = new GameObject("QuestManager").AddComponent<QuestManager>();
                instance.InitializeQuestList();
                DontDestroyOnLoad(instance.gameObject);
            }
        }
        return instance;
    }

    public List<Quest> mQuestList = new List<Quest>();

    //Gets the quest type for a string.
    public static QuestType GetQuestTypeForString(string inString)
    {
        // Matching is exact and case-sensitive. GetCombos is accepted as an alias of GetCombo. Any
        // unknown name is logged and falls through to None, which Evaluate handles by parameter
        // matching.
        if (inString.Equals("DefeatEnemyTurn"))
            return QuestType.DefeatEnemyTurn;
        else if (inString.Equals("DefeatEnemyTime"))
            return QuestType.DefeatEnemyTime;
        else if (inString.Equals("ClearRow"))
            return QuestType.ClearRow;
        else if (inString.Equals("ClearTiles"))
            return QuestType.ClearTiles;
        else if (inString.Equals("ClearTilesTotal"))
            return QuestType.ClearTilesTotal;
        else if (inString.Equals("ClearTilesBattle"))
            return QuestType.ClearTilesBattle;
        else if (inString.Equals("NoDamage"))
            return QuestType.NoDamage;
        else if (inString.Equals("KillBosses"))
            return QuestType.KillBosses;
        else if (inString.Equals("LastTurns"))
            return QuestType.LastTurns;
        else if (inString.Equals("GetItems"))
            return QuestType.GetItems;
        else if (inString.Equals("DiscoverItems"))
            return QuestType.DiscoverItems;
        else if (inString.Equals("FinishStages"))
            return QuestType.FinishStages;
        else if (inString.Equals("MeetNPC"))
            return QuestType.MeetNPC;
        else if (inString.Equals("BuyItems"))
            return QuestType.BuyItems;
        else if (inString.Equals("ClearDungeon"))
            return QuestType.ClearDungeon;
        else if (inString.Equals("KillMagic"))
            return QuestType.KillMagic;
        else if (inString.Equals("EncounterMonsters"))
            return QuestType.EncounterMonsters;
        else if (inString.Equals("ReachLevel"))
            return QuestType.ReachLevel;
        else if (inString.Equals("ClearCol"))
            return QuestType.ClearCol;
        else if (inString.Equals("UseItems"))
            return QuestType.UseItems;
        else if (inString.Equals("KillMonsters"))
            return QuestType.KillMonsters;
        else if (inString.Equals("DefendAttacks"))
            return QuestType.DefendAttacks;
        else if (inString.Equals("UnlockCharacters"))
            return QuestType.UnlockCharacters;
        else if (inString.Equals("HealLife"))
            return QuestType.HealLife;
        else if (inString.Equals("DealDamage"))
            return QuestType.DealDamage;
        else if (inString.Equals("GetStarBlocks"))
            return QuestType.GetStarBlocks;
        else if (inString.Equals("GetGold"))
            return QuestType.GetGold;
        else if (inString.Equals("GetPoints"))
            return QuestType.GetPoints;
        else if (inString.Equals("NoAttack"))
            return QuestType.NoAttack;
        else if (inString.Equals("LowDamageTurns"))
            return QuestType.LowDamageTurns;
        else if (inString.Equals("GetCombo") || inString.Equals("GetCombos"))
            return QuestType.GetCombo;
        else
            Debug.Log(inString + "does not exist!");
        return QuestType.None;
    }

    //Gets the quest for a given UID.
    public Quest GetQuestForUID(string inUID)
    {
        // Linear scan that returns the first quest with this UID, or null. With duplicate UIDs,
        // the earlier line in the file wins.
        for (int i = 0; i < mQuestList.Count; i++)
        {
            if (mQuestList[i].mUID.Equals(inUID))
            {
                return mQuestList[i];
            }
        }
        return null;
    }

    //Returns a quest that hasn't been beaten.
    public Quest GetRandomUnbeatenQuestForTier(int inQuestTier)
    {
        Profile profile = SerializeManager.GetInstance().profile;
        if (profile != null)
        {
            // Starts with every quest of the tier; beaten and active quests are removed below.
            List<Quest> unbeaten = new List<Quest>();

            for (int i = 0; i < mQuestList.Count; i++)
            {
                if (mQuestList[i].mQuestTier == inQuestTier)
                    unbeaten.Add(mQuestList[i]);
            }

            // Walks backwards so RemoveAt never shifts entries that are still to be checked. A
            // quest is dropped if it is beaten or sits in any of the three active slots, so the
            // pick never duplicates a current quest.
            for (int i = unbeaten.Count - 1; i >= 0; i--)
            {
                if (profile.mBeatenQuests.Contains(unbeaten[i].mUID) || profile.mQuests[0].Equals(unbeaten[i].mUID) || profile.mQuests[1].Equals(unbeaten[i].mUID) || profile.mQuests[2].Equals(unbeaten[i].mUID))
                    unbeaten.RemoveAt(i);
            }
            unbeaten.TrimExcess();

            // Random.Range with int arguments excludes the upper bound, giving an index from 0 to
            // Count - 1. An empty pool returns null, and so does a missing profile.
            if (unbeaten.Count > 0) return unbeaten[UnityEngine.Random.Range(0, unbeaten.Count)];
        }
        return null;
    }

    //Return the localization of a block attribute.
    public string LocalizeBlockAttribute(string inParameter)
    {
        LocalizationManager lManager = LocalizationManager.GetInstance();
        // Coin and Gold share one name, as do Health and Heart. Any other value, such as a number,
        // is returned unchanged.
        if (inParameter.Equals("Coin") || inParameter.Equals("Gold"))
            return lManager.GetStringForKey("COIN_NAME");
        else if (inParameter.Equals("Chest"))
            return lManager.GetStringForKey("CHEST_NAME");
        else if (inParameter.Equals("Magic"))
            return lManager.GetStringForKey("MAGIC_NAME");
        else if (inParameter.Equals("Sword"))
            return lManager.GetStringForKey("SWORD_NAME");
        else if (inParameter.Equals("Health") || inParameter.Equals("Heart"))
            return lManager.GetStringForKey("HEALTH_NAME");
        else if (inParameter.Equals("Shield"))
            return lManager.GetStringForKey("SHIELD_NAME");
        return inParameter;
    }

    //Initializes the quest list.
    public void InitializeQuestList()
    {
        // Clearing first makes a reload replace the list instead of appending duplicates.
        mQuestList.Clear();
        TextAsset questFile = Resources.Load("BlockLegendQuests") as TextAsset;
        // Each line is one quest with fields split by '~': UID, an unread field, type, reward,
        // tier, then up to three optional parameters. Empty lines and Windows line endings are
        // dropped by the split.
        string[] contents = questFile.ToString().Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        LocalizationManager lManager = LocalizationManager.GetInstance();
        for (int i = 0; i < contents.Length; i++)
        {
            string[] values = contents[i].Split('~');
            Quest newQuest = new Quest();
            newQuest.mUID = values[0];
            // The same type name also forms the description key below, so a KillBosses line reads
            // KillBosses_DESC.
            newQuest.mQuestType = GetQuestTypeForString(values[2]);
            newQuest.mRewardParameter = values[3];
            // A line with fewer than five fields throws here on the index access.
            newQuest.mQuestTier = int.Parse(values[4]);

            // The localized text is a format string whose {0} to {2} slots receive the parameters.
            string oldDescription = lManager.GetStringForKey(values[2] + "_DESC");
            
            string parameter0 = string.Empty;
            string parameter1 = string.Empty;
            string parameter2 = string.Empty;

            // An empty field is skipped for mParameters but keeps its slot in the description. A
            // line with an empty sixth field and 5 in the seventh stores mParameters {"5"}, which
            // Evaluate reads as index 0, while the text shows 5 in {1}.
            if (values.Length > 5 && !values[5].Equals(string.Empty))
            {
                // mParameters keeps the raw value because Evaluate compares file text; only the
                // description copy is localized.
                newQuest.mParameters.Add(values[5]);
                parameter0 = values[5];
                parameter0 = LocalizeBlockAttribute(parameter0);
            }

            if (values.Length > 6 && !values[6].Equals(string.Empty))
            {
                newQuest.mParameters.Add(values[6]);
                parameter1 = values[6];
                parameter1 = LocalizeBlockAttribute(parameter1);
            }

            if (values.Length > 7 && !values[7].Equals(string.Empty))
            {
                newQuest.mParameters.Add(values[7]);
                parameter2 = values[7];
                parameter2 = LocalizeBlockAttribute(parameter2);
            }

            // Parameters that were not present format as empty strings.
            newQuest.mDescription = string.Format(oldDescription, parameter0, parameter1, parameter2);
            mQuestList.Add(newQuest);
        }
    }


}
