/*
 * Owns the persistent Profile and the mid-run save snapshot, storing both as LitJson text in
 * PlayerPrefs under separate keys. Initialize loads or builds the Profile, repairs missing
 * defaults and assigns the first quests, and Profile calls SaveProfile after its own changes.
 * SaveGame gathers player, town, battle, grid, environment and dungeon state from the scene's
 * singletons into one SaveGameData. LoadGame pushes that back in a set order and then deletes the
 * snapshot, so each save is resumed once.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

public class SerializeManager : MonoBehaviour 
{
    private static SerializeManager instance = null;

    private Profile mCurrentProfile;

    public void SetPlatform()
    {
    }

    public static SerializeManager GetInstance()
    {
        if (instance == null)
        {
            // Initialize and DontDestroyOnLoad are applied only to an instance created here, not
            // to one found in the scene.
            instance = FindObjectOfType(typeof(SerializeManager)) as SerializeManager;
            if (instance == null)
            {
                instance = new GameObject("SerializeManager").AddComponent<SerializeManager>();
                instance.Initialize();
                DontDestroyOnLoad(instance.gameObject);
            }
        }
        return instance;
    }

    public void Initialize()
    {
            if(PlayerPrefs.HasKey("PlayerProfile"))
            {
                string data = PlayerPrefs.GetString("PlayerProfile");

                mCurrentProfile = JsonMapper.ToObject<Profile>(data);

                if (mCurrentProfile == null)
                {
                    mCurrentProfile = new Profile();

                    SaveProfile();
                }
            }
            else
            {
                mCurrentProfile = new Profile();

                SaveProfile();
            }            

        // These checks repair loaded profiles that lack the defaults the constructor gives. For a
        // fresh profile only the CHAR_UNITYCHAN unlock and the quest assignment take effect.
        if(mCurrentProfile.mUnlockedCharacters.Count == 0)
        {
            mCurrentProfile.mUnlockedCharacters.Add("CHAR_HERO");
        }

        // A list holding exactly one entry gets CHAR_HERA appended, whatever that entry is.
        if (mCurrentProfile.mUnlockedCharacters.Count == 1)
        {
            mCurrentProfile.mUnlockedCharacters.Add("CHAR_HERA");
        }

        if(!mCurrentProfile.mUnlockedCharacters.Contains("CHAR_UNITYCHAN"))
        {
            mCurrentProfile.mUnlockedCharacters.Add("CHAR_UNITYCHAN");
        }

        if(mCurrentProfile.selectedCharacterID.Length == 0)
        {
            mCurrentProfile.selectedCharacterID = "CHAR_HERO";
        }

        if(mCurrentProfile.mUnlockedRegions.Count == 0)
        {
            mCurrentProfile.mUnlockedRegions.Add("REGION_FOREST");
        }

        // Tier 0 marks a profile whose quest slots were never filled. It moves to tier 1 and each
        // slot gets a random unbeaten tier-1 quest, with a save after each slot.
        if (mCurrentProfile.questTier == 0)
        {
            mCurrentProfile.questTier = 1;

            for (int i = 0; i < mCurrentProfile.mQuests.Count; i++)
            {
                mCurrentProfile.mQuests[i] = QuestManager.GetInstance().GetRandomUnbeatenQuestForTier(mCurrentProfile.questTier).mUID;

                SaveProfile();
            }
        }
    }

    public Profile profile
    {
        get { return mCurrentProfile; }
    }

    /// <summary>
    /// Writes the whole profile under "PlayerProfile" and flushes PlayerPrefs to disk straight
    /// away.
    /// </summary>
    public void SaveProfile()
    {
        string data = JsonMapper.ToJson(mCurrentProfile);

        PlayerPrefs.SetString("PlayerProfile", data);

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Keeps mHighScores sorted high to low and at most ten long. A new score goes in before the
    /// first strictly lower one, so ties rank after existing scores: with 500, 300, 100 a new 300
    /// is inserted at index 2. If no score is lower, it is appended only while fewer than ten are
    /// kept. Returns whether the score entered the list, and the profile is saved only then.
    /// </summary>
    public bool EvaluateHighScore(Score inNewScore)
    {
        for(int i = 0; i < mCurrentProfile.mHighScores.Count; i++)
        {
            if(inNewScore.score > mCurrentProfile.mHighScores[i].score)
            {
                mCurrentProfile.mHighScores.Insert(i, inNewScore);

                if(mCurrentProfile.mHighScores.Count > 10)
                {
                    // After an insert into a full list, the eleventh entry, which is the lowest,
                    // is dropped.
                    mCurrentProfile.mHighScores.RemoveAt(10);
                }

                SaveProfile();

                return true;
            }
        }
        if(mCurrentProfile.mHighScores.Count < 10)
        {
            mCurrentProfile.mHighScores.Add(inNewScore);

            SaveProfile();

            return true;
        }

        return false;        
    }

    public void SaveGame()
    {
        Player player = Player.GetInstance();
        Enemy enemy = Enemy.GetInstance();
        Grid grid = Grid.GetInstance();

        // An unbuilt grid, with no tile at 0,0, means there is no run to snapshot, so nothing is
        // written.
        if(grid.mTiles[0, 0] == null)
        {
            return;
        }

        SaveGameData data = new SaveGameData();               

        PlayerSaveData playerData = new PlayerSaveData();
        playerData.mName = player.name;

        playerData.mLevel = player.mLevel;
        playerData.mExperience = player.mExperience;
        playerData.mHealth = player.health;
        playerData.mMaxHealth = player.maxHealth;
        playerData.mShield = player.shield;
        playerData.mMaxShield = player.maxShield;
        playerData.mChest = player.chest;
        playerData.mAttack = player.mStrength;
        playerData.mMagic = player.mMagic;
        playerData.mAgility = player.mAgility;
        playerData.mVitality = player.mVitality;
        playerData.mEquipmentParameter = player.mEquipmentParameter;
        playerData.mEquipmentID = player.equipmentID;
        playerData.mItemParameter = player.mItemParameter;
        playerData.mItemID = player.itemID;
        playerData.mPlayerPosition = InGameUIController.GetInstance().CurrentPlayerPosition;
        playerData.currentAllowedSteps = InGameUIController.GetInstance().mAllowedSteps;
        playerData.mbInBattle = player.inBattle;

        playerData.mCurrentRegion = (int)GameObject.Find("EnvironmentGroup").GetComponent<EnvironmentUIController>().mCurrentEnvironment;
		playerData.mScore = player.mScore;
		playerData.gold = player.gold;
        playerData.statusEffects = player.mStatusEffects;
        playerData.heroUID = player.mHeroData.mUID;

        // Town data is filled only while the NPC group is shown; otherwise an empty TownSaveData
        // is stored. LoadGame needs that object because it reads npcUIDs.Count without a null
        // check.
        if(InGameUIController.GetInstance().mNPCGroup.activeSelf)
        {
            TownSaveData townData = new TownSaveData();

            NPCController npc = InGameUIController.GetInstance().mNPCGroup.GetComponent<NPCController>();
            townData.townName = npc.mTownName.GetComponent<UILabel>().text;

            for(int i = 0; i < npc.mNPCUIDs.Count; i++)
            {
                townData.npcUIDs.Add(npc.mNPCUIDs[i]);

                List<string> addParameters = new List<string>();

                for(int j = 0; j < npc.mNPCParameters[i].Count; j++)
                {
                    addParameters.Add(npc.mNPCParameters[i][j]);
                }

                // Parameters go into three fixed fields by NPC index. An NPC past index 2 keeps
                // its UID, but its parameters are not stored.
                if(i == 0)
                {
                    townData.npcParameters0 = addParameters;
                }
                else if(i == 1)
                {
                    townData.npcParameters1 = addParameters;
                }
                else if(i == 2)
                {
                    townData.npcParameters2 = addParameters;
                }
            }

            data.townSaveData = townData;
        }
        else
        {
            data.townSaveData = new TownSaveData();
        }

        data.mPlayerSave = playerData;

        // save enemy stuff if already in battle
        if(playerData.mbInBattle)
        {
            EnemySaveData enemyData = new EnemySaveData();

            enemyData.mGeneratedEnemyData = enemy.mGeneratedEnemyData;
            enemyData.mHealth = enemy.health;
            // Max health is taken from the enemy's base data by UID, not from the live enemy.
            enemyData.mMaxHealth = EnemyManager.GetInstance().GetEnemyDataForUID(enemy.mEnemyID).mHealth;
            enemyData.mAttack = enemy.mAttack;
            enemyData.mCurrentTurn = enemy.mCurrentTurn;
            enemyData.mMaxTurn = enemy.mMaxTurn;
            enemyData.mEnemyID = enemy.mEnemyID;
            enemyData.mbIsBoss = enemy.mbIsBoss;
            enemyData.mbIsSubBoss = enemy.mbIsSubBoss;

            data.mEnemySave = enemyData;
        }
        else
        {
            data.mEnemySave = null;
        }

        // Tiles are stored column by column, x outer and y inner, so tile (x, y) lands at index x
        // * kNumRows + y. InitializeGrid receives this flat list on load.
        data.mTiles = new List<TileSaveData>();

        // save tile stuff
        for (int x = 0; x < Grid.kNumCols; x++)
        {
            for (int y = 0; y < Grid.kNumRows; y++)
            {
                TileSaveData tile = new TileSaveData();

                if (grid.mTiles[x, y] != null)
                {
                    tile.mTileType = grid.mTiles[x, y].tileType;
                    tile.mbSpecial = grid.mTiles[x, y].mbSpecial;
                }
                else
                {
                    // A missing tile is saved as a random type from 0 to 5, since Random.Range
                    // with ints excludes the upper bound. This way the list always holds kNumCols
                    // * kNumRows entries.
                    tile.mTileType = (TileType)UnityEngine.Random.Range(0, 6);
                }

                data.mTiles.Add(tile);
            }
        }
        
        data.mEnvironmentType = GameObject.Find("EnvironmentGroup").GetComponent<EnvironmentUIController>().mCurrentEnvironment;

        // Dungeon progress and its enemy UIDs are saved only inside a dungeon, and null tells
        // LoadGame to skip dungeon setup.
        if (InGameUIController.GetInstance().InDungeon())
        {
            DungeonController dungeon = InGameUIController.GetInstance().mDungeonGroup.GetComponent<DungeonController>();

            DungeonSaveData dungeonData = new DungeonSaveData();

            dungeonData.dungeonProgress = dungeon.mCurrentEnemyIndex;
            dungeonData.lastPlayerPosition = dungeon.mLastPlayerPosition;            

            for(int i = 0; i < dungeon.mEnemyUIDs.Count; i++)
            {
                dungeonData.dungeonMonsterUIDs.Add(dungeon.mEnemyUIDs[i]);
            }

            data.dungeonSaveData = dungeonData;
        }
        else
        {
            data.dungeonSaveData = null;
        }

        string jsonData = JsonMapper.ToJson(data);

        PlayerPrefs.SetString("SaveGame", jsonData);

        PlayerPrefs.Save();

        print("Saving game");
    }

    public void LoadGame()
    {
        if(PlayerPrefs.HasKey("SaveGame"))
        {
            string dataString = PlayerPrefs.GetString("SaveGame");

            SaveGameData data = JsonMapper.ToObject<SaveGameData>(dataString);

            // A snapshot with a dead player is discarded rather than restored.
            if (data.mPlayerSave.mHealth <= 0)
            {
                PlayerPrefs.DeleteKey("SaveGame");

                PlayerPrefs.Save();

                return;
            }

            // Restore order is grid, then player, then position and steps, then dungeon, battle
            // enemy and town NPCs.
            Grid.GetInstance().InitializeGrid(data.mTiles);

            Player.GetInstance().Reset(data.mPlayerSave);
            
            InGameUIController.GetInstance().CurrentPlayerPosition = data.mPlayerSave.mPlayerPosition;
            InGameUIController.GetInstance().mAllowedSteps = data.mPlayerSave.currentAllowedSteps;

            if(data.dungeonSaveData != null)
            {
                InGameUIController.GetInstance().ActivateDungeon(data.dungeonSaveData, 0);
            }

            // The enemy is reloaded only if the player was in battle and the saved enemy was still
            // alive.
            if (data.mPlayerSave.mbInBattle && data.mEnemySave != null && data.mEnemySave.mHealth > 0)
            {
                InGameUIController.GetInstance().LoadEnemy(data.mEnemySave);
            }

            if(data.townSaveData.npcUIDs.Count > 0)
            {
                InGameUIController.GetInstance().ShowNPC(data.townSaveData);
            }
        }

        // The snapshot is deleted after any load attempt, so a save can be resumed only once.
        PlayerPrefs.DeleteKey("SaveGame");

        PlayerPrefs.Save();

        print("Loading game");
    }

    /// <summary>
    /// Removing both keys makes Initialize build a fresh default profile, as on first launch, and
    /// any run snapshot is lost too.
    /// </summary>
    public void ResetProfile()
    {
        PlayerPrefs.DeleteKey("SaveGame");
        PlayerPrefs.DeleteKey("PlayerProfile");

        Initialize();
        SaveProfile();
    }
}
