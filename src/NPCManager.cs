/*
 * Holds the game's NPC definitions and random town names, loaded from text resources, behind a
 * single scene-persistent instance. GetInstance finds an existing component or creates one, and
 * only a newly created one runs LoadNPCs, which fills the NPC list from tilde-separated lines and
 * then loads the town names. Names, descriptions and quotes come from the localization manager, so
 * its current language must be set before loading. Lookups are by UID or random pick.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NPCManager : MonoBehaviour {

	public List<NPCData> mNPCData = new List<NPCData>();

	public List<string> mTownNames = new List<string>();

	/// <summary>
	/// Matches case-sensitively, and some types accept more than one spelling, such as "Signboard"
	/// or "SignBoard" for Location. Any unrecognised string yields NPCType.None.
	/// </summary>
	public static NPCType GetNPCTypeFromString(string inNPCString)
	{
		if(inNPCString.Equals("Shop"))
		{
			return NPCType.Shop;
		}
		
		if(inNPCString.Equals("ItemShop"))
		{
			return NPCType.ItemShop;
		}
		
		if(inNPCString.Equals("EquipShop"))
		{
			return NPCType.EquipShop;
		}
		
		if(inNPCString.Equals("Advice"))
		{
			return NPCType.Advice;
		}
		
		if(inNPCString.Equals("TileSorter"))
		{
			return NPCType.TileSorter;
		}
		
		if(inNPCString.Equals("Dungeon"))
		{
			return NPCType.Dungeon;
		}
		
		if(inNPCString.Equals("Location") || inNPCString.Equals("SignBoard") || inNPCString.Equals("Signboard"))
		{
			return NPCType.Location;
		}
		
		if(inNPCString.Equals("StarblockShop"))
		{
			return NPCType.StarblockShop;
		}
		
		if(inNPCString.Equals("QuestReplacer") || inNPCString.Equals("QuestShop"))
		{
			return NPCType.QuestReplacer;
		}
		
		if(inNPCString.Equals("Gambler"))
		{
			return NPCType.Gambler;
		}
		
		if(inNPCString.Equals("BuffShop"))
		{
			return NPCType.BuffShop;
		}
		
		return NPCType.None;
	}

	private static NPCManager instance = null;
	/// <summary>
	/// An instance found in the scene is returned as is, without calling LoadNPCs. A created one
	/// loads its data and survives scene changes.
	/// </summary>
	public static NPCManager GetInstance()
	{
		if(instance == null)
		{
			instance = FindObjectOfType(typeof(NPCManager)) as NPCManager;
			
			if (instance == null)
			{
				instance = new GameObject("NPCManager").AddComponent<NPCManager>();
				instance.LoadNPCs();
				
				DontDestroyOnLoad(instance.gameObject);
			}
		}
		
		return instance;
	}

	/// <summary>
	/// Linear scan that returns the first NPC whose UID matches exactly, or null if none does.
	/// </summary>
	public NPCData GetNPCFromUID(string inUID)
	{
		for(int i = 0; i < mNPCData.Count; ++i)
		{
			if(mNPCData[i].mUID.Equals(inUID))
			{
				return mNPCData[i];
			}
		}
		
		return null;
	}

	/// <summary>
	/// The integer Random.Range excludes its upper bound, so a count of 5 picks an index from 0 to
	/// 4. The list must not be empty.
	/// </summary>
	public NPCData GetRandomNPC()
	{
		return mNPCData[UnityEngine.Random.Range(0, mNPCData.Count)];
	}

	public string GetRandomTownName()
	{
		return mTownNames[UnityEngine.Random.Range(0, mTownNames.Count)];
	}

	/// <summary>
	/// Clears the list first, so reloading after a language change replaces the names rather than
	/// appending to them.
	/// </summary>
	public void LoadTowns()
	{
		mTownNames.Clear();

		string fileName = "BlockLegendTowns";

		if(LocalizationManager.GetInstance().mCurrentLanguage == LocalizationRegion.Japanese)
		{
			fileName = "BlockLegendTownsJapanese";
		}

		TextAsset newNameFile = Resources.Load(fileName) as TextAsset;
		// One name per line. RemoveEmptyEntries drops blank lines so they never become empty town
		// names.
		string[] newNames = newNameFile.ToString().Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

		for(int i = 0; i < newNames.Length; ++i)
		{
			mTownNames.Add(newNames[i]);
		}
	}

	/// <summary>
	/// Each line has the form UID~name~texture~type. The display text is looked up by key, so a UID
	/// of "NPC01" reads "NPC01_NAME", "NPC01_DESC" and "NPC01_QUOTE".
	/// </summary>
	public void LoadNPCs()
	{
		TextAsset npcFile = Resources.Load("BlockLegendNPCs") as TextAsset;
		String npcText = npcFile.ToString();
		
		string[] lines =  npcText.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
		
		LocalizationManager localMan = LocalizationManager.GetInstance();

		// Cleared before parsing, so calling this again rebuilds the list instead of duplicating
		// entries.
		mNPCData.Clear();
		
		for(int i = 0; i < lines.Length; ++i)
		{
			List<string> words = new List<string>(lines[i].Split('~'));
			
			NPCData data = new NPCData();
			data.mUID = words[0];
			data.mName = words[1];

			data.mName = localMan.GetStringForKey(data.mUID + "_NAME");
			data.mDescription = localMan.GetStringForKey(data.mUID + "_DESC");
			data.mQuote = localMan.GetStringForKey(data.mUID + "_QUOTE");

			data.mTextureName = words[2];
			data.mNPCType = GetNPCTypeFromString(words[3]);

			mNPCData.Add(data);
		}

		// Town names are loaded with the NPCs, in the same language.
		LoadTowns();
	}
}
