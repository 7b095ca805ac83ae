/// <summary>
/// One enemy of the enemy file: the region it lives in and its base stats.
/// </summary>
public class EnemyData
{
	public string mUID;
	public string mRegionID;
	public string mTextureName;
	public int mLevel;
	public int mHealth;
	public int mAttack;
	public int mMaxTurn;
}
