/*
 * Holds one hero's saved state: base stats, level and experience, health and shield pools,
 * equipped and held item IDs with their parameters, gold, map position, remaining steps, battle
 * flag, region, status effects and score. Each property only wraps its private field, with no
 * checks.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerSaveData
{
	
	public string mName = string.Empty;
	public int mLevel = 1;
	public int mAttack = 1;
	public int mMagic = 1;
	public int mAgility = 1;
	public int mVitality = 1;
	
	public int mExperience = 0 ;
	
	public int mHealth = 0;
	public int mMaxHealth = 0;
	public int mShield = 0;
	public int mMaxShield = 0;
	public int mChest = 0;
	public int mEquipmentParameter = 0;
	public int mItemParameter = 0;
	private int mGold = 0;
	
	public string mEquipmentID = string.Empty;
	public string mItemID = string.Empty;
	
	/// <summary>
	/// A fresh save starts at position -250 with 100 allowed steps.
	/// </summary>
	public float mPlayerPosition = -250;
	private float mCurrentAllowedSteps = 100;
	
	public bool mbInBattle;
	public int mCurrentRegion = 0;
	
	/// <summary>
	/// Starts as an empty list, but the setter below accepts any value, including null.
	/// </summary>
	private List<StatusEffect> mStatusEffects = new List<StatusEffect>();
	
	public Score mScore;
	
	private string mHeroUID = string.Empty;
	
	public int gold
	{
		get
		{
			return mGold;
		}
		set
		{
			mGold = value;
		}
	}
	
	public float currentAllowedSteps
	{
		get
		{
			return mCurrentAllowedSteps;
		}
		set
		{
			mCurrentAllowedSteps = value;
		}
	}
	
	public List<StatusEffect> statusEffects
	{
		get
		{
			return mStatusEffects;
		}
		set
		{
			mStatusEffects = value;
		}
	}
	
	public string heroUID
	{
		get
		{
			return mHeroUID;
		}
		set
		{
			mHeroUID = value;
		}
	}
}
