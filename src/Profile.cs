/*
 * Holds the player's persistent progress: unlocks, seen content, tutorial flags, star blocks,
 * selections and three quest slots. SerializeManager turns the whole object into JSON, so the
 * quest methods here call back into it to save straight away. Quest slots store quest UIDs that
 * QuestManager resolves, and an empty string marks a slot with no quest.
 */
using System.Collections.Generic;
using LitJson;

public class ProfilePersistentQuestData
{

}

public class Profile
{
    public List<Score> mHighScores = new List<Score>();
    public List<string> mUnlockedCharacters = new List<string>();
    public List<string> mUnlockedRegions = new List<string>();
    public Dictionary<string, int> mSeenEnemies = new Dictionary<string, int>();
	public List<string> mSeenItems = new List<string>();
	public List<string> mSeenNPCs = new List<string>();
    public bool mbCompletedTutorial = false;
    public bool mbSeenCharacterTutorial = false;
    public bool mbSeenRegionTutorial = false;
    public bool mbSeenShopTutorial = false;
    public bool mbSeenStarblockTutorial = false;
    public bool mbSeenInGameTutorial = false;
    private int mStarBlocks = 0;

    private string mSelectedCharacterID = "CHAR_HERO";
    private string mSelectedRegionID = "REGION_FOREST";
    public string mSelectedItemID = string.Empty;
    public string mSelectedEquipID = string.Empty;
    private int mQuestTier = 0;
    public List<string> mQuests = new List<string>();
    public List<string> mBeatenQuests = new List<string>();

    public Profile()
    {
        mUnlockedCharacters.Add("CHAR_HERO");
        mUnlockedCharacters.Add("CHAR_HERA");
        mSelectedCharacterID = "CHAR_HERO";

        mUnlockedRegions.Add("REGION_FOREST");

        // Three empty slots give the quest list its fixed length, and EvaluateQuest and
        // ReplaceQuest index into it by slot.
        mQuests.Add(string.Empty);
        mQuests.Add(string.Empty);
        mQuests.Add(string.Empty);
    }

    public int starBlocks
    {
        get { return mStarBlocks; }
        set
        {
            // Negative input is clamped rather than rejected: setting -5 stores 0.
            if (value < 0)
            {
                mStarBlocks = 0;
            }
            else
            {
                mStarBlocks = value;
            }
        }
    }

    public Quest GetQuestForIndex(int inQuestIndex)
    {
        return QuestManager.GetInstance().GetQuestForUID(mQuests[inQuestIndex]);
    }

    public string selectedCharacterID
    {
        get { return mSelectedCharacterID; }
        set { mSelectedCharacterID = value; }
    }

    public string selectedRegionID
    {
        get { return mSelectedRegionID; }
        set { mSelectedRegionID = value; }
    }    

    public int questTier
    {
        get { return mQuestTier; }
        set { mQuestTier = value; }
    }

    public void EvaluateQuest(QuestType inQuestType, params string[] inParameters)
    {
        for(int i = 0; i < mQuests.Count; i++)
        {
            // A slot whose UID resolves to null is skipped.
            if (GetQuestForIndex(i) != null && GetQuestForIndex(i).mQuestType == inQuestType)
            {
                GetQuestForIndex(i).Evaluate(inParameters);

                // The profile is saved once per matching quest, not once per call.
                SerializeManager.GetInstance().SaveProfile();
            }
        }
    }

    public void ReplaceQuest(int inIndex)
    {
        Quest newQuest = QuestManager.GetInstance().GetRandomUnbeatenQuestForTier(mQuestTier);

        // If the current tier has no unbeaten quest and the tier is below 10, the tier goes up by
        // one and the lookup is retried once. For example, tier 3 with nothing left becomes tier
        // 4. The new tier is kept even if tier 4 has nothing either.
        if(newQuest == null && mQuestTier < 10)
        {
            mQuestTier++;
            newQuest = QuestManager.GetInstance().GetRandomUnbeatenQuestForTier(mQuestTier);
        }

        if(newQuest != null)
        {
            mQuests[inIndex] = newQuest.mUID;
        }
        else
        {
            // With no quest found the slot is cleared to an empty string, and GetQuestForIndex
            // later passes that on as the UID.
            mQuests[inIndex] = string.Empty;
        }

        SerializeManager.GetInstance().SaveProfile();
    }   
}
