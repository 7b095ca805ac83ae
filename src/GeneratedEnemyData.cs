/// <summary>
/// The stats a battle's enemy was generated with that EnemySaveData does not hold itself.
/// </summary>
public class GeneratedEnemyData
{
	public int mLevel = 1;
}
