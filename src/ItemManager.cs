using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the items of the BlockLegendItems resource. Each line is UID~Use or Equip~texture~effect~value~
/// STR~INT~AGI~VIT~extra, where extra is Debuff for a buff that turns into a debuff and the swap bonus
/// for equipment. Names and descriptions come from the localization keys UID_NAME and UID_DESC.
/// </summary>
public class ItemManager : MonoBehaviour
{
	public List<Item> mUseableItems = new List<Item>();
	public List<Item> mEquipItems = new List<Item>();
	public string mSelectedItemID = string.Empty;

	private static ItemManager instance = null;
	public static ItemManager GetInstance()
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(ItemManager)) as ItemManager;
			if (instance == null)
			{
				instance = new GameObject("ItemManager").AddComponent<ItemManager>();
				instance.LoadItems();
				DontDestroyOnLoad(instance.gameObject);
			}
		}
		return instance;
	}

	public void LoadItems()
	{
		mUseableItems.Clear();
		mEquipItems.Clear();
		TextAsset lFile = Resources.Load("BlockLegendItems") as TextAsset;
		LocalizationManager lLocalizer = LocalizationManager.GetInstance();
		foreach (string lLine in lFile.ToString().Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			string[] lValues = lLine.Split('~');
			bool lbEquip = lValues[1].Equals("Equip");
			Item lItem = lbEquip ? new EquipmentItem() : new Item();
			lItem.mUID = lValues[0];
			lItem.mName = lLocalizer.GetStringForKey(lItem.mUID + "_NAME");
			lItem.mDescription = lLocalizer.GetStringForKey(lItem.mUID + "_DESC");
			lItem.mTextureName = lValues[2];
			lItem.mEffectType = lValues[3];
			lItem.mValue = lValues[4];
			lItem.mSTRBonus = int.Parse(lValues[5]);
			lItem.mINTBonus = int.Parse(lValues[6]);
			lItem.mAGIBonus = int.Parse(lValues[7]);
			lItem.mVITBonus = int.Parse(lValues[8]);
			if (lbEquip)
			{
				((EquipmentItem)lItem).mSwapBonus = lValues[9];
				mEquipItems.Add(lItem);
			}
			else
			{
				lItem.mbDebuffAfter = lValues[9].Equals("Debuff");
				mUseableItems.Add(lItem);
			}
		}
	}

	public Item GetUseableItemForUID(string inUID)
	{
		return mUseableItems.Find(i => i.mUID == inUID);
	}

	public Item GetEquipItemForUID(string inUID)
	{
		return mEquipItems.Find(i => i.mUID == inUID);
	}

	public Item GetItemForUID(string inUID)
	{
		return GetUseableItemForUID(inUID) ?? GetEquipItemForUID(inUID);
	}

	public int GetNumUseableItems()
	{
		return mUseableItems.Count;
	}

	public Item GetUseableItemForIndex(int inIndex)
	{
		return mUseableItems[inIndex];
	}

	public void SelectItem(string inUID)
	{
		mSelectedItemID = inUID;
	}

	/// <summary>
	/// Plays the item's effect on a new object; the effect pauses the board until it finishes.
	/// </summary>
	public void UseItem(string inUID, GameObject inTarget)
	{
		GameObject lEffectObject = new GameObject("ItemEffect");
		lEffectObject.SetActive(false);
		ItemUseEffect lEffect = lEffectObject.AddComponent<ItemUseEffect>();
		lEffect.mItem = GetUseableItemForUID(inUID);
		lEffect.mTarget = inTarget;
		lEffectObject.SetActive(true);
	}
}
