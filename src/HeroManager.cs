/*
 * Loads hero definitions once from a text resource into mHeroData and looks heroes up by UID or by
 * displayed name. GetInstance creates and loads the manager on first use. Each hero's name is
 * taken from LocalizationManager during loading, so the names follow the language in effect at
 * that moment.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the heroes of the BlockLegendHeroes resource. Each line is UID~texture~attack~magic~agility~
/// defense~skill name; the name comes from the localization key UID_NAME.
/// </summary>
public class HeroManager : MonoBehaviour
{
	public List<HeroData> mHeroData = new List<HeroData>();

	private static HeroManager instance = null;
	public static HeroManager GetInstance()
	{
		if (instance == null)
		{
			// A HeroManager found in the scene is used without loading. Only a manager created
			// here runs LoadHeroes.
			instance = FindObjectOfType(typeof(HeroManager)) as HeroManager;
			if (instance == null)
			{
				instance = new GameObject("HeroManager").AddComponent<HeroManager>();
				instance.LoadHeroes();
				DontDestroyOnLoad(instance.gameObject);
			}
		}
		return instance;
	}

	public void LoadHeroes()
	{
		mHeroData.Clear();
		TextAsset lFile = Resources.Load("BlockLegendHeroes") as TextAsset;
		LocalizationManager lLocalizer = LocalizationManager.GetInstance();
		foreach (string lLine in lFile.ToString().Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			string[] lValues = lLine.Split('~');
			HeroData lHero = new HeroData();
			lHero.mUID = lValues[0];
			lHero.mName = lLocalizer.GetStringForKey(lHero.mUID + "_NAME");
			lHero.mTextureName = lValues[1];
			lHero.mAttackModifier = int.Parse(lValues[2]);
			lHero.mMagicModifier = int.Parse(lValues[3]);
			lHero.mAgilityModifier = int.Parse(lValues[4]);
			lHero.mDefenseModifier = int.Parse(lValues[5]);
			// An empty seventh field leaves mSkill as HeroData sets it. Any other text becomes a
			// skill whose type comes from Skill.GetSkillTypeForName.
			if (lValues[6].Length > 0)
			{
				lHero.mSkill = new Skill();
				lHero.mSkill.mName = lValues[6];
				lHero.mSkill.mSkillType = Skill.GetSkillTypeForName(lValues[6]);
			}
			mHeroData.Add(lHero);
		}
	}

	public HeroData GetHeroDataForUID(string inUID)
	{
		return mHeroData.Find(h => h.mUID == inUID);
	}

	public HeroData GetHeroDataForName(string inName)
	{
		// Matches the localized name, so a name in another language finds no hero and gives null.
		return mHeroData.Find(h => h.mName == inName);
	}
}
