/// <summary>
/// One hero of the hero file. mSkill is null for a hero without a skill.
/// </summary>
public class HeroData
{
	public string mUID;
	public string mName;
	public string mTextureName;
	public int mAttackModifier;
	public int mMagicModifier;
	public int mAgilityModifier;
	public int mDefenseModifier;
	public Skill mSkill;
}
