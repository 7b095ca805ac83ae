using System.Collections.Generic;

/// <summary>
/// One run's score and the counts the quests and the high-score screen read. score is the sum of the
/// tile, combo, gold, treasure and kill points; each addition shows the rise on the score label.
/// </summary>
public class Score
{
	public int score = 0;
	public string name = string.Empty;
	public string heroID = string.Empty;

	public int numTilesCleared = 0;
	public int goldScore = 0;
	public int teasureScore = 0;
	public int killScore = 0;
	public int damageDealt = 0;
	public int rowsCleared = 0;
	public int colsCleared = 0;
	public int fullDefends = 0;
	public int goldReceived = 0;
	public int healthHealed = 0;
	public int itemsUsed = 0;
	public int lowDamageTurns = 0;
	public int noAttackTurns = 0;
	public int numItemsReceived = 0;
	public int starblocksReceived = 0;

	public Dictionary<string, int> brokenTiles = new Dictionary<string, int>();
	public List<string> collectedItems = new List<string>();
	public List<string> defeatedMonsters = new List<string>();
	public List<string> defeatedBosses = new List<string>();
	public List<int> regionsReached = new List<int>();

	public void AddTileScore(int inNumTiles)
	{
		numTilesCleared += inNumTiles;
		AddPoints(inNumTiles * Player.kTileScoreModifier);
	}

	public void AddComboScore(int inCombo)
	{
		AddPoints(inCombo * Player.kComboScoreModifier);
	}

	public void AddGoldScore(int inPoints)
	{
		goldScore += inPoints;
		AddPoints(inPoints);
	}

	public void AddTreasureScore(int inPoints)
	{
		teasureScore += inPoints;
		AddPoints(inPoints);
	}

	public void AddKillScore(int inPoints)
	{
		killScore += inPoints;
		AddPoints(inPoints);
	}

	private void AddPoints(int inPoints)
	{
		int lOldScore = score;
		score += inPoints;
		Player.GetInstance().SetScoreAdds(lOldScore, score);
		SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.GetPoints);
		SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.ClearTilesTotal);
	}
}
