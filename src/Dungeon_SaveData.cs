/*
 * Plain serializable save-state holders with no logic: EnemySaveData exposes public fields for one
 * enemy's stats, turn counter and boss flags, while DungeonSaveData wraps private fields in
 * pass-through properties.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EnemySaveData
{
    public GeneratedEnemyData mGeneratedEnemyData;

    /// <summary>
    /// Health starts equal to the maximum, 30, so a new record is at full health.
    /// </summary>
    public int mHealth = 30;
    public int mMaxHealth = 30;
    public int mAttack = 1;

    public int mCurrentTurn;
    public int mMaxTurn = 3;

    // 지방에 배치되어 있는 몬스터인가?
    public string mEnemyID = string.Empty;

    // 보스 몬스터인가?
    public bool mbIsBoss;
    // 서브 보스 몬스터인가?
    public bool mbIsSubBoss;
}

[System.Serializable]
public class DungeonSaveData
{
    private int mDungeonDifficulty;

    /// <summary>
    /// Progress starts at -1, not 0, until a value is assigned.
    /// </summary>
    private int mDungeonProgress = -1;

    private List<string> mDungeonMonsterUIDs = new List<string>();

    private float mLastPlayerPosition;

    public int dungeonDifficulty
    {
        get
        {
            return mDungeonDifficulty;
        }
        set
        {
            mDungeonDifficulty = value;
        }
    }

    public int dungeonProgress
    {
        get
        {
            return mDungeonProgress;
        }
        set
        {
            mDungeonProgress = value;
        }
    }

    public List<string> dungeonMonsterUIDs
    {
        get
        {
            return mDungeonMonsterUIDs;
        }
        set
        {
            // Keeps the given list reference itself, so the caller's later edits show here;
            // assigning null replaces the initial empty list.
            mDungeonMonsterUIDs = value;
        }
    }

    public float lastPlayerPosition
    {
        get
        {
            return mLastPlayerPosition;
        }
        set
        {
            mLastPlayerPosition = value;
        }
    }
}
