/*
 * Describes a skill as a type, display text and string parameters, and maps skill names read as
 * text onto SkillType values.
 */
using System.Collections.Generic;

public class Skill
{
    public SkillType mSkillType = SkillType.None;

    public string mName = string.Empty;
    public string mDescription = string.Empty;

    /// <summary>
    /// Parameters are kept as plain strings, and nothing in this class parses them.
    /// </summary>
    public List<string> mSkillParameters = new List<string>();

    /// <summary>
    /// Compares the name against fourteen fixed names with string.Equals, which is exact and
    /// case-sensitive. "MagicBonus" gives SkillType.MagicBonus, while "magicbonus" or any unknown
    /// name falls through to SkillType.None. A null name throws before any comparison, because
    /// Equals is called on it.
    /// </summary>
    public static SkillType GetSkillTypeForName(string inSkillType)
    {
        if(inSkillType.Equals("AdditionalHealing"))
        {
            return SkillType.AdditionalHealing;
        }
        else if (inSkillType.Equals("EnemyTurnCountBonus"))
        {
            return SkillType.EnemyTurnCountBonus;
        }
        else if (inSkillType.Equals("MagicBonus"))
        {
            return SkillType.MagicBonus;
        }
        else if (inSkillType.Equals("CriticalBonus"))
        {
            return SkillType.CriticalBonus;
        }
        else if (inSkillType.Equals("EvasionBonus"))
        {
            return SkillType.EvasionBonus;
        }
        else if (inSkillType.Equals("FastMovement"))
        {
            return SkillType.FastMovement;
        }
        else if (inSkillType.Equals("Thrifty"))
        {
            return SkillType.Thrifty;
        }
        else if (inSkillType.Equals("ShieldSave"))
        {
            return SkillType.ShieldSave;
        }
        else if (inSkillType.Equals("MoneyBonus"))
        {
            return SkillType.MoneyBonus;
        }
        else if (inSkillType.Equals("ChestBonus"))
        {
            return SkillType.ChestBonus;
        }
        else if(inSkillType.Equals("ItemSave"))
        {
            return SkillType.ItemSave;
        }
        else if(inSkillType.Equals("ShieldBonus"))
        {
            return SkillType.ShieldBonus;
        }
        else if(inSkillType.Equals("AgilityBonus"))
        {
            return SkillType.AgilityBonus;
        }
        else if(inSkillType.Equals("BossAttackBonus"))
        {
            return SkillType.BossAttackBonus;
        }

        return SkillType.None;
    }
}
