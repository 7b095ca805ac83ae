using UnityEngine;

/// <summary>
/// The enemy of the current battle. Its object is active when the scene loads, so Awake keeps the
/// instance, and is hidden until InGameUIController.LoadEnemy shows it.
/// </summary>
public class Enemy : MonoBehaviour
{
	public GameObject mEnemySprite;
	public GameObject mSlashEffect;
	public GeneratedEnemyData mGeneratedEnemyData = new GeneratedEnemyData();
	public string mEnemyID = string.Empty;
	public int mLevel = 1;
	public int mAttack = 1;
	public int mCurrentTurn = 0;
	public int mMaxTurn = 3;
	public bool mbIsBoss = false;
	public bool mbIsSubBoss = false;

	private int mHealth = 30;
	private int mBattleTurns = 0;
	private float mBattleTime = 0f;

	private static Enemy instance = null;
	public static Enemy GetInstance()
	{
		return instance;
	}

	public int health
	{
		get { return mHealth; }
		set { mHealth = value; }
	}

	void Awake()
	{
		instance = this;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Each battle counts its own turns and its time while the board is not paused.
	/// </summary>
	void OnEnable()
	{
		mBattleTurns = 0;
		mBattleTime = 0f;
	}

	void Update()
	{
		if (!Grid.GetInstance().mbPaused)
		{
			mBattleTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Base EXP is 25, plus 15 per level the enemy is above the player or minus 5 per level below it, and
	/// never less than 10. For example, player 3 against enemy 5 gives 55, and player 8 against enemy 5
	/// gives 10. Grid.FinishQuestFinish gives it too, for a kill its quest banner held back.
	/// </summary>
	public int GetExperienceForLevel(int inPlayerLevel)
	{
		int lExperience = 25;
		if (inPlayerLevel < mLevel)
		{
			lExperience += (mLevel - inPlayerLevel) * 15;
		}
		else if (inPlayerLevel > mLevel)
		{
			lExperience -= (inPlayerLevel - mLevel) * 5;
		}
		return Mathf.Max(lExperience, 10);
	}

	/// <summary>
	/// Negative values are damage. At 0 health the kill is scored, the kill quests are judged, the EXP is
	/// given and the victory plays, unless the quest banner is showing: Grid.FinishQuestFinish plays it then.
	/// </summary>
	public void AddHealth(int inHealth)
	{
		if (mHealth <= 0)
		{
			return;
		}
		Player lPlayer = Player.GetInstance();
		Profile lProfile = SerializeManager.GetInstance().profile;
		if (inHealth < 0)
		{
			lPlayer.mScore.damageDealt -= inHealth;
			lProfile.EvaluateQuest(QuestType.DealDamage);
		}
		mHealth += inHealth;
		if (mHealth > 0)
		{
			return;
		}
		mHealth = 0;
		if (mbIsBoss)
		{
			lPlayer.mScore.defeatedBosses.Add(mEnemyID);
		}
		else
		{
			lPlayer.mScore.defeatedMonsters.Add(mEnemyID);
		}
		lPlayer.mScore.AddKillScore(Player.kKillScoreModifier);
		lProfile.EvaluateQuest(QuestType.KillMonsters);
		lProfile.EvaluateQuest(QuestType.KillBosses);
		lProfile.EvaluateQuest(QuestType.DefeatEnemyTurn, mBattleTurns.ToString());
		lProfile.EvaluateQuest(QuestType.DefeatEnemyTime, mBattleTime.ToString());
		if (lPlayer.numDamageTaken == 0)
		{
			lProfile.EvaluateQuest(QuestType.NoDamage);
		}
		int lExperience = GetExperienceForLevel(lPlayer.mLevel);
		lPlayer.AddExperience(lExperience);
		if (!Grid.GetInstance().mQuestText.activeSelf)
		{
			Grid.GetInstance().PlayVictory(lExperience);
		}
	}

	/// <summary>
	/// Runs once per player turn in battle; every mMaxTurn turns the enemy attacks.
	/// </summary>
	public void PassTurn()
	{
		if (mHealth <= 0)
		{
			return;
		}
		mBattleTurns++;
		mCurrentTurn++;
		if (mCurrentTurn >= mMaxTurn)
		{
			mCurrentTurn = 0;
			CalculatedDamage lDamage = Player.GetInstance().CalculatePlayerDamage(-mAttack);
			if (lDamage.mbMissed)
			{
				DialogueManager.GetInstance().AddDialogue(LocalizationManager.GetInstance().GetStringForKey("MISS_TEXT"));
			}
			else
			{
				Player.GetInstance().AddCalculatedDamage(lDamage);
			}
		}
		SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.LastTurns, mBattleTurns.ToString());
	}
}
