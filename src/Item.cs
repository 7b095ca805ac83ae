/// <summary>
/// A usable item. mEffectType names what ItemUseEffect does with it and mValue is that effect's amount,
/// turns or tile type; the stat modifiers are a buff's.
/// </summary>
public class Item
{
	public string mUID;
	public string mName;
	public string mDescription;
	public string mTextureName;
	public string mEffectType = string.Empty;
	public string mValue = string.Empty;
	public int mSTRBonus;
	public int mINTBonus;
	public int mAGIBonus;
	public int mVITBonus;
	public bool mbDebuffAfter;

	/// <summary>
	/// Row and column breakers wait for the player to tap the tile they act on.
	/// </summary>
	public bool RequiresTarget()
	{
		return mEffectType.Equals("BreakRow") || mEffectType.Equals("BreakCol");
	}
}
