/*
 * Tracks the hero for one run: base stats, health, shield, gold, chest progress, experience,
 * level, score, status effects, and the held item and equipment, and it draws all of these on the
 * in-game UI. Reset must run first, because it loads mHeroData, which most other members read.
 * Tile clears come in through CheckCombo and MatchedTiles. CheckCombo sets the combo count that
 * MatchedTiles uses to scale rewards into gold, chest progress, attacks, heals, experience or
 * shield. Enemy hits pass through CalculatePlayerDamage and then AddCalculatedDamage. Update calls
 * UpdateLabels every frame, which redraws the text and tweens a bar only when its value has
 * changed since the last draw.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Player : MonoBehaviour
{

	/// <summary>
	/// Score weights. Several of them are also reused as game values: kComboScoreModifier is the
	/// base of max health, kTreasureScoreModifier is the experience needed for a level and the gold
	/// paid for a full chest when an item is already held.
	/// </summary>
	public const int kRegionScoreModifier = 500;
	public const int kTileScoreModifier = 10;
	public const int kComboScoreModifier = 30;
	public const int kKillScoreModifier = 50;
	public const int kTreasureScoreModifier = 100;
	public const int kGoldScoreModifier = 10;

	/// <summary>
	/// Full width, in local-scale units, of the experience bar. UpdateLabels also uses it as the
	/// full width of the health, shield and chest bars.
	/// </summary>
	public const float kMaxEXPBar = 153;
	public const float kHealthMovementTime = 1f;

	public GameObject mNearDeathIndicator;
	public GameObject mHealthText;
	public GameObject mHealthBar;
	public GameObject mShieldText;
	public GameObject mShieldBar;
	public GameObject mGoldText;
	public GameObject mEXPBar;
	public GameObject mLevelText;
	public GameObject mNameText;
	public GameObject mScoreText;
	public GameObject mChestBar;
	public GameObject mChestText;
	public GameObject mPlayerItemGroup;
	public GameObject mPlayerItemName;
	public GameObject mPlayerItemDescription;
	public GameObject mPlayerItemOKButton;
	public GameObject mPlayerItemIcon;
	public GameObject mEquipmentIcon;
	public GameObject mEquipmentName;
	public GameObject mItemIcon;
	public GameObject mItemName;
	public GameObject mMainBackgroundLeft;
	public GameObject mMainBackgroundRight;
	public GameObject mMainBackgroundClip;
	public GameObject mStatusEffectText;

	/// <summary>
	/// Amount of the most recent non-negative AddHealth call. The Health tile popup reads it back
	/// right after healing.
	/// </summary>
	public int mLastHeal = 0;
	/// <summary>
	/// Total damage received since the last switch into battle mode, exposed through
	/// numDamageTaken.
	/// </summary>
	private int mDamageTaken = 0;
	/// <summary>
	/// Neither mCombo nor mLastNumCount is read or written anywhere in this class; the combo that
	/// scales rewards is mCurrentCombo.
	/// </summary>
	public int mCombo = 0;
	public int mLastNumCount = 0;
	private bool mbInBattle = false;

	public string mName = "Hero";
	public int mLevel = 1;
	public int mExperience = 0;

	private int mHealth = 30;
	public int mMaxHealth = 30;
	/// <summary>
	/// Starts at -1 so that the first UpdateLabels sees a difference from any chest value and draws
	/// the chest bar.
	/// </summary>
	private int mLastChestBarUpdate = -1;

	/// <summary>
	/// The last health and shield values drawn as bars. Setting one of them to something other than
	/// the current value forces UpdateLabels to tween that bar again.
	/// </summary>
	public int mLastHealthBarUpdate = 30;
	public int mLastShieldBarUpdate = 100;

	public int mStrength = 3;
	public int mMagic = 3;
	public int mAgility = 3;
	public int mVitality = 3;
	private int mChest = 0;
	public int mShield = 0;
	public int mMaxShield = 0;
	private int mGold = 0;

	/// <summary>
	/// mCurrentScoreAdd is not read in this class. The other four fields drive the score count-up
	/// that SetScoreAdds starts and UpdateLabels plays out.
	/// </summary>
	private int mCurrentScoreAdd = 0;
	private int mCurrentTextScore = 0;
	private int mFromScore = 0;
	private int mToScore = 0;
	private float mCurrentScoreTime = 0f;

	public Score mScore = new Score();
	/// <summary>
	/// Length of the current run of similar tile clears, set by CheckCombo. It starts at 1, meaning
	/// no combo.
	/// </summary>
	public int mCurrentCombo = 1;
	public TileType mLastTileType = TileType.None;
	public TileType mLastTileClearType = TileType.None;
	public int mLastTileClearAmount = 0;
	public int mEquipmentParameter = 0;
	public int mItemParameter = 0;

	private string mEquipmentID = string.Empty;
	private string mItemID = string.Empty;

	public bool mbUsingItem = false;

	public HeroData mHeroData;
	public int mCurrentQuestProgress = 0;
	public HeroData mAllyHeroData;
	public GameObject mAllySprite;
	public GameObject mPlayerMapSprite;

	/// <summary>
	/// Name prefix of the looping sprite animation. Update returns to it after a one-shot damage,
	/// attack or magic animation ends.
	/// </summary>
	private string mCurrentIdleAnimation = "walk";

	/// <summary>
	/// Floating damage number over the enemy. While it is alive, further magic hits add into its
	/// text instead of spawning a new one.
	/// </summary>
	private GameObject mLastAttackTextEffect;

	public int mTurnsToBattle;
	public List<StatusEffect> mStatusEffects = new List<StatusEffect>();
	/// <summary>
	/// Countdown in seconds before the status-effect label moves to the next effect. It is reloaded
	/// from kMaxStatusEffectTimer.
	/// </summary>
	private float mCurrentStatusEffectTimer = 1.5f;

	public int numDamageTaken{
		get{
			return mDamageTaken;
		}
	}

	/// <summary>
	/// Switching mode swaps the idle animation between the hero's "stand" and "walk" frames and
	/// sets the backgrounds to boss, battle or walk art. It shows the dialogue panel in battle or
	/// the map outside it. mHeroData must already be set by Reset.
	/// </summary>
	public bool inBattle{
		get{
			return mbInBattle;
		}

		set{
			mbInBattle = value;
			mCurrentIdleAnimation = mHeroData.mTextureName + "walk";
			if(mbInBattle){
				// Entering battle clears the damage tally and the score's broken-tile counts, so
				// both cover only this fight.
				mDamageTaken = 0;
				mCurrentIdleAnimation = mHeroData.mTextureName + "stand";
				if(Enemy.GetInstance().mbIsBoss){
					mMainBackgroundLeft.GetComponent<UISprite>().spriteName = "BossModeBG";
					mMainBackgroundRight.GetComponent<UISprite>().spriteName = "BossModeBG";
					mMainBackgroundClip.GetComponent<UISprite>().spriteName = "BossModeBG";
				}else{
					mMainBackgroundLeft.GetComponent<UISprite>().spriteName = "BattleModeBG";
					mMainBackgroundRight.GetComponent<UISprite>().spriteName = "BattleModeBG";
					mMainBackgroundClip.GetComponent<UISprite>().spriteName = "BattleModeBG";
				}
				DialogueManager.GetInstance().gameObject.SetActive(true);
				InGameUIController.GetInstance().mMapGroup.SetActive(false);
				mScore.brokenTiles = new Dictionary<string, int>();
			}else{
				mMainBackgroundLeft.GetComponent<UISprite>().spriteName = "WalkModeBG";
				mMainBackgroundRight.GetComponent<UISprite>().spriteName = "WalkModeBG";
				mMainBackgroundClip.GetComponent<UISprite>().spriteName = "WalkModeBG";
				DialogueManager.GetInstance().gameObject.SetActive(false);
				InGameUIController.GetInstance().mMapGroup.SetActive(true);
			}
			
			// Restarts the player animation at once with the new idle prefix, instead of waiting
			// for the current clip to end.
			UISpriteAnimation lAnimation = GetComponent<UISpriteAnimation>();
			if(lAnimation != null){
				lAnimation.framesPerSecond = 10;
				lAnimation.namePrefix = mCurrentIdleAnimation;
				lAnimation.Reset();
				lAnimation.loop = true;
			}
		}
	}

	/// <summary>
	/// These setters store the value as given, with no clamping. Only AddHealth, RecalculateStats
	/// and the Shield tile case keep health and shield inside their maximums.
	/// </summary>
	public int health{
		get{
			return mHealth;
		}
		set{
			mHealth = value;
		}
	}

	public int maxHealth{
		get{
			return mMaxHealth;
		}
		set{
			mMaxHealth = value;
		}
	}

	public int chest{
		get{
			return mChest;
		}
		set{
			mChest = value;
		}
	}

	public int shield{
		get{
			return mShield;
		}
		set{
			mShield = value;
		}
	}

	public int maxShield{
		get{
			return mMaxShield;
		}
		set{
			mMaxShield = value;
		}
	}

	/// <summary>
	/// Rebuilds max health and max shield from the hero's defense modifier and the current
	/// finalVitality. It then pulls health down to the new maximum if needed, and marks both bars
	/// for redraw.
	/// </summary>
	public void RecalculateStats(){
		// Example with a defense modifier of 4 and finalVitality of 6: base health 4*2+30 = 38;
		// the next line adds ceil(4*1.5)*(6-4) = 12, giving 50.
		mMaxHealth = mHeroData.mDefenseModifier * 2 + kComboScoreModifier;
		// Vitality below the defense modifier makes this term negative and lowers max health.
		// Reading finalVitality also activates the equipment icon when equipment is held.
		mMaxHealth += Mathf.CeilToInt(mHeroData.mDefenseModifier * kMaxStatusEffectTimer) * (finalVitality - mHeroData.mDefenseModifier);
		// Same example for shield: floor(4*0.5)*4 = 8, plus ceil(4*0.5)*(6-4) = 4, giving 12.
		mMaxShield = Mathf.FloorToInt(mHeroData.mDefenseModifier * 0.5f) * mHeroData.mDefenseModifier;
		mMaxShield += Mathf.CeilToInt(mHeroData.mDefenseModifier * 0.5f) * (finalVitality - mHeroData.mDefenseModifier);
		if(mHealth > mMaxHealth){
			mHealth = mMaxHealth;
		}

		// Being one below the current values guarantees both bars differ from the last drawn
		// value, so the next UpdateLabels tweens them to the new maximums.
		mLastHealthBarUpdate = health - 1;
		mLastShieldBarUpdate = shield - 1;
	}

	/// <summary>
	/// Effective strength is the base value plus every status-effect modifier plus the equipment
	/// bonus, floored at 1. Each of the four final* getters also turns on the equipment icon
	/// whenever an equipment ID is set.
	/// </summary>
	public int finalStrength{
		get{
			int lFinal = mStrength;
			for(int lCounter = 0;lCounter < mStatusEffects.Count;lCounter++){
				if(mStatusEffects[lCounter].mSTRmod != 0){
					lFinal += mStatusEffects[lCounter].mSTRmod;
				}
			}

			if(mEquipmentID.Length > 0){
				mEquipmentIcon.SetActive(true);
				EquipmentItem lEquipItem = (EquipmentItem)ItemManager.GetInstance().GetEquipItemForUID(mEquipmentID);
				if(lEquipItem != null){
					if(lEquipItem.mSTRBonus != 0){
						lFinal += lEquipItem.mSTRBonus;
					}else if(lEquipItem.mSwapBonus.Equals("ADDSTRTOINT")){
						lFinal = 1;
					}
				}
			}

			if(lFinal < 1){
				lFinal = 1;
			}

			return lFinal;
		}
	}

	public int finalMagic{
		get{
			int lFinal = mMagic;
			for(int lCounter = 0;lCounter < mStatusEffects.Count;lCounter++){
				if(mStatusEffects[lCounter].mMAGmod != 0){
					lFinal += mStatusEffects[lCounter].mMAGmod;
				}
			}

			if(mEquipmentID.Length > 0){
				mEquipmentIcon.SetActive(true);
				EquipmentItem lEquipItem = (EquipmentItem)ItemManager.GetInstance().GetEquipItemForUID(mEquipmentID);
				if(lEquipItem != null){
					if(lEquipItem.mINTBonus != 0){
						lFinal += lEquipItem.mINTBonus;
					}else if(lEquipItem.mSwapBonus.Equals("ADDAGITOINT")){
						lFinal += mAgility;
					}else if(lEquipItem.mSwapBonus.Equals("ADDSTRTOINT")){
						lFinal += mStrength;
					}else if(lEquipItem.mSwapBonus.Equals("ADDVITTOINT")){
						lFinal += mVitality;
					}
				}
			}

			if(lFinal < 1){
				lFinal = 1;
			}
			
			return lFinal;
		}
	}

	public int finalAgility{
		get{
			int lFinal = mAgility;
			for(int lCounter = 0;lCounter < mStatusEffects.Count;lCounter++){
				if(mStatusEffects[lCounter].mAGImod != 0){
					lFinal += mStatusEffects[lCounter].mAGImod;
				}
			}

			if(mEquipmentID.Length > 0){
				mEquipmentIcon.SetActive(true);
				EquipmentItem lEquipItem = (EquipmentItem)ItemManager.GetInstance().GetEquipItemForUID(mEquipmentID);
				if(lEquipItem != null){
					if(lEquipItem.mAGIBonus != 0){
						lFinal += lEquipItem.mAGIBonus;
					}else if(lEquipItem.mSwapBonus.Equals("ADDAGITOINT")){
						// An ADDAGITOINT item pins agility at 1, as its value moves into magic.
						lFinal = 1;
					}
				}
			}

			if(lFinal < 1){
				lFinal = 1;
			}
			
			return lFinal;
		}
	}
	
	public int finalVitality{
		get{
			int lFinal = mVitality;
			for(int lCounter = 0;lCounter < mStatusEffects.Count;lCounter++){
				if(mStatusEffects[lCounter].mVITmod != 0){
					lFinal += mStatusEffects[lCounter].mVITmod;
				}
			}

			if(mEquipmentID.Length > 0){
				mEquipmentIcon.SetActive(true);
				EquipmentItem lEquipItem = (EquipmentItem)ItemManager.GetInstance().GetEquipItemForUID(mEquipmentID);
				if(lEquipItem != null){
					if(lEquipItem.mVITBonus != 0){
						lFinal += lEquipItem.mVITBonus;
					}else if(lEquipItem.mSwapBonus.Equals("ADDVITTOINT")){
						// An ADDVITTOINT item pins vitality at 1, which also shrinks the vitality
						// term in RecalculateStats.
						lFinal = 1;
					}
				}
			}

			// The floor at 1 turns the -100 debuff that PassTurn creates into a stat of exactly 1.
			if(lFinal < 1){
				lFinal = 1;
			}

			return lFinal;
		}
	}
	
	public int gold{
		get{
			return mGold;
		}
		// Only gains count toward the score's gold total and the GetGold quest; spending lowers
		// mGold without touching the score.
		set{
			int lGoldDiff = value - mGold;

			if(lGoldDiff > 0){
				mScore.goldReceived += lGoldDiff;
				SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.GetGold);
			}

			mGold = value;
		}
	}

	/// <summary>
	/// Chest points needed to open a chest. It falls from 60 as base agility rises, with a minimum
	/// of 10. Example: agility 16 gives 60 - (int)(16/80*50) = 60 - 10 = 50; agility 80 or more
	/// gives 10.
	/// </summary>
	public int maxChest{
		get{
			int lReturn = 60;
			lReturn -= (int)((mAgility / 80f) * 50f);
			if(lReturn < 10){
				lReturn = 10;
			}
			return lReturn;
		}
	}

	public string equipmentID{
		get{
			return mEquipmentID;
		}
		// Assigning equipment records it in the run's collected items and, on first sight, in the
		// profile's seen items. That first sighting advances the DiscoverItems quest and saves the
		// profile. Then the stats are rebuilt, since equipment changes vitality.
		set{
			mEquipmentID = value;
			if(!string.IsNullOrEmpty(mEquipmentID)){
				mScore.collectedItems.Add(mEquipmentID);
			}

			if(!SerializeManager.GetInstance().profile.mSeenItems.Contains(mEquipmentID)){
				SerializeManager.GetInstance().profile.mSeenItems.Add(mEquipmentID);
				SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.DiscoverItems, null);
				SerializeManager.GetInstance().SaveProfile();
			}	

			RecalculateStats();
		}
	}

	public string itemID{
		get{
			return mItemID;
		}
		// Same bookkeeping as equipmentID, but with no stat rebuild, because a usable item does
		// not change stats.
		set{
			mItemID = value;
			if(!string.IsNullOrEmpty(mItemID)){
				mScore.collectedItems.Add(mItemID);
			}
				
			if(!SerializeManager.GetInstance().profile.mSeenItems.Contains(mItemID)){
				SerializeManager.GetInstance().profile.mSeenItems.Add(mItemID);
				SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.DiscoverItems, null);
				SerializeManager.GetInstance().SaveProfile();
			}
		}
	}

	/// <summary>
	/// Starts a kScoreAddTime (0.5 s) count-up of the score label from fromScore to toScore, which
	/// UpdateLabels plays out.
	/// </summary>
	public void SetScoreAdds(int fromScore, int toScore){
		mFromScore = fromScore;
		mToScore = toScore;
		mCurrentScoreTime = kScoreAddTime;
	}

	public bool IsDead(){
		return mHealth <= 0;
	}
		
	/// <summary>
	/// Cached instance. The first lookup finds the object named "PlayerSprite", and Start replaces
	/// the cache with this component.
	/// </summary>
	static Player instance = null;
	public static Player GetInstance(){
		if(instance == null){
			instance = GameObject.Find("PlayerSprite").GetComponent<Player>();
		}
		return instance;
	}

	public void Pause(bool inbPause){
		GetComponent<UISpriteAnimation>().paused = inbPause;
	}

	void Start(){
		instance = this;
	}

	/// <summary>
	/// Star blocks go to the persistent profile, which is saved at once, and are also counted in
	/// this run's score.
	/// </summary>
	public void AddStarBlock(){
		SerializeManager lSerializer = SerializeManager.GetInstance();
		lSerializer.profile.starBlocks++;
		mScore.starblocksReceived++;
		lSerializer.profile.EvaluateQuest(QuestType.GetStarBlocks);
		lSerializer.SaveProfile();

		Grid.GetInstance().ShowStarBlockAnimation();
	}

	private float timeInterval = 1f;

	/// <summary>
	/// Closes the item panel and sets the grid's parent back to z = -60.
	/// </summary>
	public void CancelItem(){
		mbUsingItem = false;
		mPlayerItemGroup.SetActive(false);
		Vector3 lVector = Grid.GetInstance().transform.parent.localPosition;
		lVector.z = -60f;
		Grid.GetInstance().transform.parent.localPosition = lVector;
	}

	/// <summary>
	/// Opens the item panel only when an item is held and the NPC panel is not showing. The OK
	/// button is hidden for items that need a target, so those are used by choosing the target
	/// instead.
	/// </summary>
	private void SelectItem(){
		if(mItemID.Length > 0 && !InGameUIController.GetInstance().mNPCGroup.activeSelf){
			mbUsingItem = true;
			Item itemToUse = ItemManager.GetInstance().GetUseableItemForUID(mItemID);
			mPlayerItemGroup.SetActive(true);
			mPlayerItemIcon.GetComponent<UISprite>().spriteName = itemToUse.mTextureName;
			mPlayerItemName.GetComponent<UILabel>().text = itemToUse.mName;
			mPlayerItemDescription.GetComponent<UILabel>().text = itemToUse.mDescription;
			mPlayerItemOKButton.SetActive(!itemToUse.RequiresTarget());
			ItemManager.GetInstance().SelectItem(mItemID);
		}
	}

	/// <summary>
	/// The ID is copied before the slot may be cleared, so ItemManager still receives the item
	/// being used. Heroes with the ItemSave skill keep the item when the roll is 0.5 or lower,
	/// about half the time; every other hero always loses it.
	/// </summary>
	public void UseItem(GameObject inTarget = null){
		string lItemID = mItemID;
		if(mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.ItemSave){
			if(Random.Range(0f, 1f) > 0.5f){
				mItemID = string.Empty;
			}	
		}else{
			mItemID = string.Empty;
		}
		ItemManager.GetInstance().UseItem(lItemID, inTarget);
		CancelItem();
		mScore.itemsUsed++;
		SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.UseItems);
	}

	// Update is called once per frame
	void Update ()
	{
		// Damage, attack and magic animations play a set number of times without looping. When one
		// stops, this puts the looping idle animation back.
		UISpriteAnimation lAnimation = GetComponent<UISpriteAnimation>();
		if(lAnimation != null && !lAnimation.isPlaying){
			lAnimation.framesPerSecond = 10;
			lAnimation.namePrefix = mCurrentIdleAnimation;
			lAnimation.Reset();
			lAnimation.loop = true;
		}
		
		UpdateLabels();
	}

	/// <summary>
	/// Starts a run. With inPlayerSaveData it restores a saved run; without it, it builds a fresh
	/// hero from the selected character. It also sets the environment, the hero and ally sprites
	/// and the name label, and it consumes the profile's preselected item and equipment.
	/// </summary>
	public void Reset(PlayerSaveData inPlayerSaveData = null){
		RegionData lRegionData = RegionManager.GetInstance().GetRegionDataForUID(SerializeManager.GetInstance().profile.selectedRegionID);
		GameObject.Find("EnvironmentGroup").GetComponent<EnvironmentUIController>().SetEnvironment(lRegionData.mEnvironmentType);
		
		Vector3 lExpBar = mEXPBar.transform.localScale;
		lExpBar.x = 0;
		mEXPBar.transform.localScale = lExpBar;

		mHeroData = HeroManager.GetInstance().GetHeroDataForUID(SerializeManager.GetInstance().profile.selectedCharacterID);

		// A saved hero UID takes priority over the character currently selected in the profile.
		if(inPlayerSaveData != null && !string.IsNullOrEmpty(inPlayerSaveData.heroUID)){
			mHeroData = HeroManager.GetInstance().GetHeroDataForUID(inPlayerSaveData.heroUID);
		}else{
			mHeroData = HeroManager.GetInstance().GetHeroDataForUID(SerializeManager.GetInstance().profile.selectedCharacterID);
		}	

		// The atlas is loaded from the hero's texture name plus "a". If that resource is not
		// found, the sprite keeps its current atlas.
		if(Resources.Load(mHeroData.mTextureName + "a") != null){
			GetComponent<UISprite>().atlas = (Resources.Load(mHeroData.mTextureName + "a") as GameObject).GetComponent<UIAtlas>();
			mPlayerMapSprite.GetComponent<UISprite>().atlas = (Resources.Load(mHeroData.mTextureName + "a") as GameObject).GetComponent<UIAtlas>();
			mPlayerMapSprite.GetComponent<UISpriteAnimation>().namePrefix = mHeroData.mTextureName + "walk";
		}	

		// The preselected item and equipment are moved into the run and then cleared and saved in
		// the profile, so each is used by only one run. When save data is given, its own IDs
		// replace these further down.
		mItemID = SerializeManager.GetInstance().profile.mSelectedItemID;
		mEquipmentID = SerializeManager.GetInstance().profile.mSelectedEquipID;
		
		SerializeManager.GetInstance().profile.mSelectedItemID = string.Empty;
		SerializeManager.GetInstance().profile.mSelectedEquipID = string.Empty;
		SerializeManager.GetInstance().SaveProfile();
		
		transform.localPosition = new Vector3(0, 0, -2);

		// The ally is always the hero at index 1 in HeroManager's list, with its walk animation
		// looping.
		mAllyHeroData = HeroManager.GetInstance().mHeroData[1];
		mAllySprite.GetComponent<UISprite>().atlas = (Resources.Load(mAllyHeroData.mTextureName + "a") as GameObject).GetComponent<UIAtlas>();
		UISpriteAnimation lAllyAnimation = mAllySprite.GetComponent<UISpriteAnimation>();
		if(lAllyAnimation != null){
			lAllyAnimation.framesPerSecond = 10;
			lAllyAnimation.namePrefix = mAllyHeroData.mTextureName + "walk";
			lAllyAnimation.Reset();
			lAllyAnimation.loop = true;
		}

		mName = mHeroData.mName;
		mNameText.GetComponent<UILabel>().text = mHeroData.mName;
		// Long names, and every name in Japanese, use a narrower label scale.
		if(mHeroData.mName.Length > 9 || LocalizationManager.GetInstance().mCurrentLanguage == LocalizationRegion.Japanese){
			mNameText.transform.localScale = new Vector3(19, 25, 1);
		}else{
			mNameText.transform.localScale = new Vector3(30, 30, 1);
		}
		
		mCurrentIdleAnimation = mHeroData.mTextureName + "walk";
		UISpriteAnimation lAnimation = GetComponent<UISpriteAnimation>();
		if(lAnimation != null){
			lAnimation.framesPerSecond = 10;
			lAnimation.namePrefix = mCurrentIdleAnimation;
			lAnimation.Reset();
			lAnimation.loop = true;
		}

		// Sets a random step allowance on the UI controller, between 1500 and 3500.
		InGameUIController.GetInstance().mAllowedSteps = Random.Range(1500f, 3500f);

		if(inPlayerSaveData != null){
			mMaxHealth = inPlayerSaveData.mMaxHealth;
			mHealth = inPlayerSaveData.mHealth;
			// Zero makes the health bar redraw on the next UpdateLabels unless health is also
			// zero; RecalculateStats below sets this again in any case.
			mLastHealthBarUpdate = 0;
			mStrength = inPlayerSaveData.mAttack;
			mVitality = inPlayerSaveData.mVitality;
			mMagic = inPlayerSaveData.mMagic;
			mAgility = inPlayerSaveData.mAgility;
			mMaxShield = inPlayerSaveData.mMaxShield;
			mShield = inPlayerSaveData.mShield;
			mExperience = inPlayerSaveData.mExperience;
			mLevel = inPlayerSaveData.mLevel;
			mScore = inPlayerSaveData.mScore;
			mCurrentTextScore = mScore.score;
			mEquipmentID = inPlayerSaveData.mEquipmentID;
			mItemID = inPlayerSaveData.mItemID;
			mGold = inPlayerSaveData.gold;
			mChest = inPlayerSaveData.mChest;
			// Effects are copied field by field into new StatusEffect objects, so changes made
			// during play do not alter the save data's list.
			mStatusEffects = new List<StatusEffect>();
			for(int lCounter = 0;lCounter < inPlayerSaveData.statusEffects.Count;lCounter++){
				StatusEffect lTempEffect = new StatusEffect();
				lTempEffect.mSTRmod = inPlayerSaveData.statusEffects[lCounter].mSTRmod;
				lTempEffect.mMAGmod = inPlayerSaveData.statusEffects[lCounter].mMAGmod;
				lTempEffect.mAGImod = inPlayerSaveData.statusEffects[lCounter].mAGImod;
				lTempEffect.mVITmod = inPlayerSaveData.statusEffects[lCounter].mVITmod;
				lTempEffect.mTurns = inPlayerSaveData.statusEffects[lCounter].mTurns;
				lTempEffect.mDebuffAfter = inPlayerSaveData.statusEffects[lCounter].mDebuffAfter;
				mStatusEffects.Add(lTempEffect);
			}	
			// The saved region's environment replaces the one set at the start of Reset.
			GameObject.Find("EnvironmentGroup").GetComponent<EnvironmentUIController>().SetEnvironment((EnvironmentType)inPlayerSaveData.mCurrentRegion);
		}else{
			// RecalculateStats below recomputes max health and max shield from these modifiers and
			// vitality, so the values set here are only provisional.
			mMaxHealth = mHeroData.mDefenseModifier * 2 + kComboScoreModifier;
			mHealth = mMaxHealth;
			mLastHealthBarUpdate = 0;
			mStrength = mHeroData.mAttackModifier;
			mMagic = mHeroData.mMagicModifier;
			mMaxShield = Mathf.FloorToInt(mHeroData.mDefenseModifier * 0.5f) * mHeroData.mDefenseModifier;
			mShield = 0;
			mAgility = mHeroData.mAgilityModifier;
			mExperience = 0;
			mLevel = 1;
			mScore = new Score();
			mScore.name = mName;
			mScore.heroID = mHeroData.mUID;
			mCurrentTextScore = 0;
			mScore.regionsReached.Add((int)lRegionData.mEnvironmentType);
		}

		RecalculateStats();
		// A new run starts at full health using the maximum just recalculated. A restored run
		// keeps its saved health, which is clamped only if it is above the new maximum.
		if(inPlayerSaveData == null){
			mHealth = mMaxHealth;
		}	

		// Random value from 4 to 7, since the integer Random.Range excludes the upper bound.
		mTurnsToBattle = Random.Range(4, 8);
		UpdateLabels();
	}

	/// <summary>
	/// Damage dealt by the player to the enemy. Callers pass it as a negative number, because it is
	/// added to the enemy's health. Physical hits can crit at 2%, or 10% with CriticalBonus, which
	/// doubles the amount. BossAttackBonus scales hits on bosses and sub-bosses by 1.15, truncated:
	/// -20 becomes -23.
	/// </summary>
	public CalculatedDamage CalculateEnemyDamage(int inBaseDamage, bool inbIsMagic){
		CalculatedDamage lDamage = new CalculatedDamage();
		float lChance = Random.Range(0f, 1f);
		lDamage.mBaseDamage = inBaseDamage;
		int lTotal = inBaseDamage;
		if(!inbIsMagic){
			float lCriticalChance = 0.02f;
			if(mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.CriticalBonus){
				lCriticalChance += 0.08f;
			}	
			
			bool lbIsCrit = Random.Range(0f, 1f) < lCriticalChance;
			if(lbIsCrit){
				lTotal = lTotal * 2;
				lDamage.mbCritical = true;
			}	
		}
		if(mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.BossAttackBonus){
			if(Enemy.GetInstance().mbIsBoss || Enemy.GetInstance().mbIsSubBoss){
				lTotal = (int)(lTotal * 1.15f);
			}	
		}	
		lDamage.mFinalDamage = lTotal;
		
		return lDamage;
	}

	/// <summary>
	/// Resolves an enemy hit, given as a negative amount. It decides a miss, shield absorption and
	/// how many shield points erode. It changes no health or shield itself; AddCalculatedDamage
	/// applies the result.
	/// </summary>
	public CalculatedDamage CalculatePlayerDamage(int inBaseDamage){
		CalculatedDamage lDamage = new CalculatedDamage();
		// A hit lands when the roll is below 0.98, or below 0.80 with EvasionBonus, so the miss
		// chance is 2% or 20%.
		float lEvasionChance = 0.98f;
		float lChance = Random.Range(0f, 1f);
		if(mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.EvasionBonus){
			lEvasionChance -= 0.18f;
		}

		if(mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.AgilityBonus){
			// The roll is scaled up, so a hit needs a roll below 0.98 * 0.85 and more attacks miss.
			lChance = lChance / 0.85f;
		}
		
		if(lChance < lEvasionChance){
			lDamage.mBaseDamage = inBaseDamage;
			int lTotal = inBaseDamage;

			int lShieldsTaken = 0;
			float lShieldChange = 0f;
			if(mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.ShieldSave){
				lShieldChange = 0.2f;
			}

			// Each point of base damage has a 50% chance, or 30% with ShieldSave, to cost one
			// shield point. Example: a -6 hit costs about 3 points on average.
			for(int lCounter = 0;lCounter < Mathf.Abs(inBaseDamage);lCounter++){
				float lShieldTotal = Random.Range(0f, 1f);
				if(lShieldTotal < 0.5f - lShieldChange){
					lShieldsTaken++;
				}		
			}	

			lDamage.mShieldsTaken = lShieldsTaken;

			// A shield larger than the hit absorbs all of it. Otherwise the shield amount is added
			// to the negative total. Example: a -10 hit with shield 4 leaves -6, with 4 reduced; a
			// -4 hit with shield 4 leaves 0 and counts as a full defend. The shield value is
			// lowered only by mShieldsTaken, not by the amount absorbed.
			if(Mathf.Abs(lTotal) < mShield){
				lDamage.mDamageReduced = Mathf.Abs(lTotal);
				lTotal = 0;
			}else{
				lDamage.mDamageReduced = mShield;
				lTotal += mShield;
			}

			if(lDamage.mDamageReduced > 0 && lTotal == 0){
				mScore.fullDefends++;
				SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.DefendAttacks);
			}	
			
			lDamage.mFinalDamage = lTotal;	
		}else{
			lDamage.mbMissed = true;
		}
		
		return lDamage;
	}

	/// <summary>
	/// Applies a CalculatedDamage from CalculatePlayerDamage. It posts the block message, erodes
	/// the shield with a floating "-n" popup, and then passes any remaining damage to AddHealth.
	/// </summary>
	public void AddCalculatedDamage(CalculatedDamage inCalculatedDamage){
		LocalizationManager lLocalizer = LocalizationManager.GetInstance();
		if(inCalculatedDamage.mDamageReduced > 0){
			int lAmount = Mathf.Abs(inCalculatedDamage.mDamageReduced);
			string lMessage = lLocalizer.GetStringForKey("BLOCK_TEXT");
			DialogueManager.GetInstance().AddDialogue(string.Format(lMessage, lAmount.ToString()));
		}

		if(inCalculatedDamage.mShieldsTaken > 0){
			// The shield is clamped at zero, because eroded points are rolled independently of the
			// shield actually held.
			mShield -= inCalculatedDamage.mShieldsTaken;
			if(mShield < 0){
				mShield = 0;
			}	
			
			GameObject lText = Instantiate(Grid.GetInstance().mDamageTextPrefab) as GameObject;
			lText.GetComponent<UILabel>().color = new Color(0f / 255f, 180f / 255f, 255f / 255f, 255f / 255f);
			lText.GetComponent<UILabel>().text = "-" + inCalculatedDamage.mShieldsTaken.ToString();
			lText.transform.parent = GameObject.Find("ShakeGroup").transform;
			Vector3 lVector = new Vector3(-350, -2, -300);
			lText.transform.localScale = new Vector3(40, 40, 1);
			lText.transform.localPosition = lVector;
			iTween.MoveTo(lText, iTween.Hash("y", lVector.y - 40, "time", 1f, "isLocal", true, "easetype", iTween.EaseType.linear));
			Destroy(lText, 0.5f);
		}	

		if(Mathf.Abs(inCalculatedDamage.mFinalDamage) > 0){
			AddHealth(inCalculatedDamage.mFinalDamage);
		}	
	}

	/// <summary>
	/// Negative values are damage and positive values are healing. Damage adds to the tally, shows
	/// a red popup, shakes the screen and plays the damage animation three times, after which
	/// Update restores the idle loop. Healing is recorded in the score at its full amount, even the
	/// part cut off by the max-health clamp.
	/// </summary>
	public void AddHealth(int inHealth){
		int lHealth = inHealth;
		if(lHealth < 0){
			mDamageTaken += -lHealth;
			GameObject lText = Instantiate(Grid.GetInstance().mDamageTextPrefab) as GameObject;
			lText.GetComponent<UILabel>().color = Color.red;
			lText.GetComponent<UILabel>().text = lHealth.ToString();
			lText.transform.parent = GameObject.Find("ShakeGroup").transform;
			Vector3 lVector = new Vector3(-400, 200, -300);
			lText.transform.localScale = new Vector3(64, 64, 1);
			lText.transform.localPosition = lVector;
			iTween.MoveTo(lText, iTween.Hash("y", lVector.y + 100, "time", kHealthMovementTime, "isLocal", true, "easetype", iTween.EaseType.linear));
			Destroy(lText, 0.5f);	

			Hashtable lTable = new Hashtable();
			lTable.Add("x", 0.1f);
			lTable.Add("y", 0.1f);
			lTable.Add("time", 0.5f);
			iTween.ShakePosition(GameObject.Find("ShakeGroup"), lTable);
			GetComponent<UISpriteAnimation>().namePrefix = mHeroData.mTextureName + "damage";
			GetComponent<UISpriteAnimation>().framesPerSecond = 5;
			GetComponent<UISpriteAnimation>().Reset();
			GetComponent<UISpriteAnimation>().playCount = 3;
			GetComponent<UISpriteAnimation>().loop = false;
			
			AudioManager.GetInstance().PlaySE("EnemyHit", Vector3.zero);
		}else{
			mLastHeal = lHealth;
			mScore.healthHealed += lHealth;
			SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.HealLife);

			// The ratio uses health from before this heal is applied. Staying above 20% resets the
			// low-health turn count that PassTurn builds up.
			if(((float)mHealth / (float)mMaxHealth) > 0.2f){
				mScore.lowDamageTurns = 0;
			}	
		}	

		mHealth += lHealth;
		// Reaching zero clamps health, posts the death message and ends the game. Further damage
		// after that stays at zero.
		if(mHealth <= 0){
			mHealth = 0;
			DialogueManager.GetInstance().AddDialogue(LocalizationManager.GetInstance().GetStringForKey("DEATHMESSAGE_TEXT"));
			InGameUIController.GetInstance().GameOver();
		}	
		
		if(mHealth > mMaxHealth){
			mHealth = mMaxHealth;
		}
	}

	/// <summary>
	/// Experience fills the bar out of 100 points, so the width is kMaxEXPBar * exp / 100, capped
	/// at full. Example: 50 exp gives 76.5. When the tween ends, FinishEXPAdd is called to check
	/// for a level up.
	/// </summary>
	public void AddExperience(int inExperience){
		mExperience += inExperience;

		float lExpWidth = kMaxEXPBar * ((float)mExperience / 100);

		if(lExpWidth > kMaxEXPBar){
			lExpWidth = kMaxEXPBar;
		}	

		iTween.ScaleTo(mEXPBar, iTween.Hash("x", lExpWidth, "time", 0.5, "OnComplete", "FinishEXPAdd", "OnCompleteTarget", gameObject));	
	}

	/// <summary>
	/// At 100 experience or more, the player gains exactly one level and experience resets to 0.
	/// Anything above 100 is not carried into the next level.
	/// </summary>
	public void FinishEXPAdd(){
		if(mExperience >= kTreasureScoreModifier){
			Vector3 lExpBar = mEXPBar.transform.localScale;
			lExpBar.x = 0;
			mEXPBar.transform.localScale = lExpBar;

			mLevel += 1;
			
			Grid.GetInstance().ShowLevelUpDialogue();
			
			mExperience = 0;

			DialogueManager.GetInstance().AddDialogue(LocalizationManager.GetInstance().GetStringForKey("LEVELGAIN_TEXT"));
			
			SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.ReachLevel);
		}	
	}

	public void UpdateLabels(){
		mLevelText.GetComponent<UILabel>().text = "Lv " + mLevel.ToString();
		mHealthText.GetComponent<UILabel>().text = mHealth.ToString() + "/" + mMaxHealth.ToString();
		mGoldText.GetComponent<UILabel>().text = mGold.ToString();
		mShieldText.GetComponent<UILabel>().text = mShield.ToString() + "/" + mMaxShield.ToString();
		mChestText.GetComponent<UILabel>().text = mChest.ToString() + "/" + maxChest.ToString();

		// Score count-up: the shown value moves linearly from mFromScore to mToScore over
		// kScoreAddTime. Example: from 100 to 200 with 0.25 s left gives 100 + 0.5*100 = 150. It
		// is never shown above the real score.
		if(mCurrentScoreTime > 0){
			mCurrentScoreTime -= Time.deltaTime;
			if(mCurrentScoreTime <= 0){
				mCurrentTextScore = mToScore;
			}else{
				mCurrentTextScore = mFromScore + (int)((1 - (mCurrentScoreTime / kScoreAddTime)) * (mToScore - mFromScore));	
			}
			if(mCurrentTextScore > mScore.score){
				mCurrentTextScore = mScore.score;	
			}	
		}	
		mScoreText.GetComponent<UILabel>().text = mCurrentTextScore.ToString();
		
		// Each bar is re-tweened only when its value changes, so repeated frames do not restart
		// the tween. Each width is that value's fraction of its maximum times kMaxEXPBar.
		if(mLastHealthBarUpdate != mHealth){
			mLastHealthBarUpdate = mHealth;
			float lWidth = kMaxEXPBar * ((float)mHealth / (float)mMaxHealth);
			iTween.ScaleTo(mHealthBar, iTween.Hash("x", lWidth,"time", kHealthMovementTime));	
		}	
		
		if(mLastShieldBarUpdate != mShield){
			mLastShieldBarUpdate = mShield;
			float lWidth = kMaxEXPBar * ((float)mShield / (float)mMaxShield);
			iTween.ScaleTo(mShieldBar, iTween.Hash("x",lWidth, "time", kHealthMovementTime));	
		}	
		
		if(mLastChestBarUpdate != mChest){
			mLastChestBarUpdate = mChest;
			float lWidth = kMaxEXPBar * ((float)mChest / (float)maxChest);
			iTween.ScaleTo(mChestBar, iTween.Hash("x",lWidth, "time", kHealthMovementTime));	
		}	
		
		// The warning shows at 25% health or less and is hidden once dead. Its pulsing alpha tween
		// is added only the first time, as the check for an existing component shows.
		mNearDeathIndicator.SetActive(((float)mHealth / (float)mMaxHealth) <= 0.25f);
		if(IsDead()){
			mNearDeathIndicator.SetActive(false);
		}	
		if(!mNearDeathIndicator.GetComponent<TweenAlpha>()){
			TweenAlpha lAlpha = mNearDeathIndicator.AddComponent<TweenAlpha>();
			lAlpha.from = 0;
			lAlpha.to = 1;
			lAlpha.style = UITweener.Style.PingPong;
			lAlpha.duration = 2;
		}	

		if(mItemID.Length > 0){
			mItemIcon.SetActive(true);
			Item lPlayerItem = ItemManager.GetInstance().GetUseableItemForUID(mItemID);
			mItemIcon.GetComponent<UISprite>().spriteName = lPlayerItem.mTextureName;
			mItemName.GetComponent<UILabel>().text = lPlayerItem.mName;
		}else{
			mItemIcon.SetActive(false);
			mItemName.GetComponent<UILabel>().text = LocalizationManager.GetInstance().GetStringForKey("NONE_TEXT");
		}	

		// With several effects active, the label moves to the next one every 1.5 s, wrapping to
		// the first. It shows the first positive modifier in the order STR, AGI, VIT, INT. An
		// effect with no positive modifier, such as the -100 debuff, leaves the previous text in
		// place.
		if(mStatusEffects.Count > 0){
			mCurrentStatusEffectTimer -= Time.deltaTime;
			if(mCurrentStatusEffectTimer <= 0){
				mCurrentStatusEffectTimer = kMaxStatusEffectTimer;
				mCurrentStatusEffectIndex++;
				if(mCurrentStatusEffectIndex >= mStatusEffects.Count){
					mCurrentStatusEffectIndex = 0;
				}	
				UILabel lUILabel = mStatusEffectText.transform.GetChild(0).GetComponent<UILabel>();
				if(mStatusEffects[mCurrentStatusEffectIndex].mSTRmod > 0){
					lUILabel.text = "STR+";
				}else if(mStatusEffects[mCurrentStatusEffectIndex].mAGImod > 0){
					lUILabel.text = "AGI+";
				}else if(mStatusEffects[mCurrentStatusEffectIndex].mVITmod > 0){
					lUILabel.text = "VIT+";
				}else if(mStatusEffects[mCurrentStatusEffectIndex].mMAGmod > 0){
					lUILabel.text = "INT+";
				}
			}	
		}	
	}

	/// <summary>
	/// Index of the status effect currently named on the label. UpdateLabels wraps it back to 0
	/// when it passes the end of the list.
	/// </summary>
	private int mCurrentStatusEffectIndex = 0;

	/// <summary>
	/// Neither kMax nor characterIndex is read in this class.
	/// </summary>
	private const float kMax = 1f;
	private const float kMaxStatusEffectTimer = 1.5f;
	private const float kScoreAddTime = 0.5f;

	private int characterIndex = 0;

	/// <summary>
	/// Turns a cleared group of tiles into its effect, chosen by the type of the reported tile, and
	/// shows a floating "+n" at that tile. Every tile type, including unhandled ones, first adds
	/// tile score.
	/// </summary>
	public void MatchedTiles(GameObject inOriginalObject, int inNumMatched){
		mScore.AddTileScore(inNumMatched);
		Tile lOriginalTile = inOriginalObject.GetComponent<Tile>();
		TileType lTileType = lOriginalTile.tileType;

		GameObject lText = Instantiate(Grid.GetInstance().mDamageTextPrefab) as GameObject;
		Vector3 lVector = inOriginalObject.transform.localPosition;
		lVector.z = -400;
		lText.transform.parent = inOriginalObject.gameObject.transform.parent;
		lText.transform.localScale = new Vector3(40, 40, 1);
		lText.transform.localPosition = lVector;
		iTween.MoveTo(lText, iTween.Hash("y", lVector.y - 30, "time", 2f, "isLocal", true, "easetype", iTween.EaseType.easeOutSine));
		TweenAlpha lAlpha = lText.AddComponent<TweenAlpha>();
		lAlpha.delay = 1.5f;
		lAlpha.duration = 1f;
		lAlpha.to = 0f;
		// Combo multiplier: 1 + min(combo, 5)/5 once the combo passes 1. Example: combo 3 gives
		// 1.6, and combo 5 or more gives the cap of 2.0.
		float lMultiplier = 1f;
		if(mCurrentCombo > 1){
			int lDisplayCombo = mCurrentCombo;
			if(lDisplayCombo > 5){
				lDisplayCombo = 5;
			}

			lMultiplier += (((float)lDisplayCombo) / 5f);
		}
		Destroy(lText, 3f);

		LocalizationManager lLocalizer = LocalizationManager.GetInstance();
		
		switch(lTileType){
			case TileType.Coin:
				// Gold = tiles * finalAgility * 2 * multiplier, truncated after each step.
				// Example: 3 tiles, agility 4 and no combo give 24; MoneyBonus would make it 30.
				// Adding through the gold property also updates the score's gold total and the
				// quest.
				int lGoldAmount = inNumMatched * finalAgility * 2;
				lGoldAmount = (int)(lGoldAmount * lMultiplier);
				if(mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.AgilityBonus){
					lGoldAmount = (int)((float)lGoldAmount * 1.15f);
				}	
				if(mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.MoneyBonus){
					lGoldAmount = (int)((float)lGoldAmount * 1.25f);
				}	
				gold += lGoldAmount;
				
				string lGoldMessage = lLocalizer.GetStringForKey("GOLDGAIN_TEXT");
				DialogueManager.GetInstance().AddDialogue(string.Format(lGoldMessage, lGoldAmount.ToString()));
				
				mScore.AddGoldScore(lGoldAmount * kGoldScoreModifier);
				lText.GetComponent<UILabel>().color = Color.yellow;
				lText.GetComponent<UILabel>().text = "+" + lGoldAmount.ToString();

				AudioManager.GetInstance().PlaySE("Coin");

				break;
			case TileType.Chest:
				// Chest points = tiles * 2 * multiplier, plus 25% with ChestBonus. Reaching
				// maxChest resets the chest to 0, and any points above the threshold are lost.
				int lChestAmount = inNumMatched * 2;
				lChestAmount = (int)(lChestAmount * lMultiplier);
				if(mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.ChestBonus){
					lChestAmount = (int)((float)lChestAmount * 1.25f);
				}	
				mChest += lChestAmount;
				
				if(mChest >= maxChest){
					// A full chest gives a random usable item when no item is held; otherwise it
					// pays 100 gold.
					if(string.IsNullOrEmpty(mItemID)){
						Item lItem = ItemManager.GetInstance().GetUseableItemForIndex(Random.Range(0, ItemManager.GetInstance().GetNumUseableItems()));
						itemID = lItem.mUID;
						mScore.numItemsReceived += 1;
						SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.GetItems, mScore.numItemsReceived.ToString());
					}else{
						gold += kTreasureScoreModifier;
					}	
					mChest = 0;
				}else{
					lText.GetComponent<UILabel>().color = new Color(255f / 255f, 130f / 255f, 15f / 255f, 255f / 255f);
					lText.GetComponent<UILabel>().text = "+" + lChestAmount.ToString();
				}
				// Every chest match adds treasure score, whether or not the chest opened.
				mScore.AddTreasureScore(kTreasureScoreModifier);
				AudioManager.GetInstance().PlaySE("Coin");


				break;
			case TileType.Magic:
				lText.GetComponent<UILabel>().color = Color.green;
				// Magic amount = tiles * finalMagic * 0.25 + finalMagic, then scaled by the
				// multiplier. Example: 4 tiles with magic 4 give 4 + 4 = 8. In battle this is a
				// non-critical hit on the enemy; outside battle, half of it (at least 1) heals the
				// player.
				int lMagicAmount = (int)((inNumMatched * (finalMagic * 0.25f)) + finalMagic);
				lMagicAmount = (int)(lMagicAmount * lMultiplier); 
				if(mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.MagicBonus){
					lMagicAmount = (int)((float)lMagicAmount * 1.15f);
				}	
				if(mbInBattle){
					CalculatedDamage lCalculatedDamage = CalculateEnemyDamage(-lMagicAmount, true);
					Enemy.GetInstance().AddHealth(lCalculatedDamage.mFinalDamage);
					
					string lMessage = lLocalizer.GetStringForKey("MAGICATTACK_TEXT");
					DialogueManager.GetInstance().AddDialogue(string.Format(lMessage, lMagicAmount.ToString()));		

					GetComponent<UISpriteAnimation>().namePrefix = mHeroData.mTextureName + "magic";
					GetComponent<UISpriteAnimation>().framesPerSecond = 10;
					GetComponent<UISpriteAnimation>().Reset();
					GetComponent<UISpriteAnimation>().playCount = 2;
					GetComponent<UISpriteAnimation>().loop = false;

					Enemy.GetInstance().mSlashEffect.SetActive(true);
					Enemy.GetInstance().mSlashEffect.GetComponent<UISprite>().spriteName = "magic0";
					Enemy.GetInstance().mSlashEffect.GetComponent<UISpriteAnimation>().disableOnFinish = true;
					Enemy.GetInstance().mSlashEffect.GetComponent<UISpriteAnimation>().namePrefix = "magic";
					Enemy.GetInstance().mSlashEffect.GetComponent<UISpriteAnimation>().playCount = 1;
					Enemy.GetInstance().mSlashEffect.GetComponent<UISpriteAnimation>().Reset();

					AudioManager.GetInstance().PlaySE("Magic");
					
					lText.GetComponent<UILabel>().text = "+" + lMagicAmount.ToString();
					if(mLastAttackTextEffect == null){
						mLastAttackTextEffect = Instantiate(Grid.GetInstance().mDamageTextPrefab) as GameObject;
						mLastAttackTextEffect.GetComponent<UILabel>().text = (-lMagicAmount).ToString();
						mLastAttackTextEffect.transform.parent = GameObject.Find("ShakeGroup").transform;
						lVector = new Vector3(400, 200, -100);
						mLastAttackTextEffect.transform.localScale = new Vector3(64, 64, 1);
						mLastAttackTextEffect.transform.localPosition = lVector;
						iTween.MoveTo(mLastAttackTextEffect, iTween.Hash("y", lVector.y + 50, "time", 0.5f, "isLocal", true, "easetype", iTween.EaseType.linear));
						Destroy(mLastAttackTextEffect, 0.5f);	
					}else{
						// While the previous damage number is still alive, its text is read back
						// as an integer and this hit is added to it, so quick successive hits show
						// one running total.
						int lExistingAmount = int.Parse(mLastAttackTextEffect.GetComponent<UILabel>().text);
						lExistingAmount -= lMagicAmount;	
						mLastAttackTextEffect.GetComponent<UILabel>().text = lExistingAmount.ToString();
					}
					// An enemy at health below 1 after this magic hit counts toward the KillMagic
					// quest.
					if(Enemy.GetInstance().health < 1){
						SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.KillMagic);
					}	
				}else{
					int lHealAmount = lMagicAmount / 2;
					if(lHealAmount < 1){
						lHealAmount = 1;
					}	

					AddHealth(lHealAmount);
					string lMessage = lLocalizer.GetStringForKey("MAGICHEAL_TEXT");
					DialogueManager.GetInstance().AddDialogue(string.Format(lMessage, lHealAmount.ToString()));		

					AudioManager.GetInstance().PlaySE("Life");

					lText.GetComponent<UILabel>().text = "+" + lHealAmount.ToString();
				}
				break;
			case TileType.Health:
				// Heal = tiles * finalMagic * 0.35, truncated and never below the tile count.
				// Example: 3 tiles with magic 2 give 2.1, truncated to 2 and raised to 3. The
				// multiplier and HealBonus are then applied.
				int lHealthAmount = (int)((inNumMatched * (finalMagic * 0.35f)));
				if(lHealthAmount < inNumMatched){
					lHealthAmount = inNumMatched;
				}	
				lHealthAmount = (int)(lHealthAmount * lMultiplier); 
				if(mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.HealBonus){
					lHealthAmount = (int)((float)lHealthAmount * 1.25f);
				}	
				AddHealth(lHealthAmount);
				string lHealthMessage = lLocalizer.GetStringForKey("HEALTHGET_TEXT");
				DialogueManager.GetInstance().AddDialogue(string.Format(lHealthMessage, lHealthAmount.ToString()));		
				lText.GetComponent<UILabel>().color = Color.red;
				lText.GetComponent<UILabel>().text = "+" + lHealthAmount.ToString();
				GameObject lHealthText = Instantiate(Grid.GetInstance().mDamageTextPrefab) as GameObject;
				lHealthText.GetComponent<UILabel>().color = Color.green;
				// mLastHeal was just set by AddHealth, so the green popup shows the same amount as
				// lHealthAmount.
				lHealthText.GetComponent<UILabel>().text = "+" + GetInstance().mLastHeal.ToString();
				lHealthText.transform.parent = GameObject.Find("ShakeGroup").transform;
				Vector3 lHealthVector = new Vector3(-400, 200, -300);
				lHealthText.transform.localScale = new Vector3(64, 64, 1);
				lHealthText.transform.localPosition = lHealthVector;
				iTween.MoveTo(lHealthText, iTween.Hash("y", lHealthVector.y + 50, "time", 0.5f, "isLocal", true, "easetype", iTween.EaseType.linear));
				Destroy(lHealthText, 0.5f);
				
				AudioManager.GetInstance().PlaySE("Life");

				break;
			case TileType.Sword:
				// Sword damage = tiles * finalStrength * 0.25 + finalStrength, then scaled by the
				// multiplier. In battle it goes through CalculateEnemyDamage as a physical hit;
				// the messages show the amount before any crit or boss scaling.
				int lSwordAmount = (int)((inNumMatched * (finalStrength * 0.25f)) + finalStrength);
				lSwordAmount = (int)(lSwordAmount * lMultiplier); 
				if(mbInBattle && Enemy.GetInstance() != null){
					CalculatedDamage lCalculatedDamage = CalculateEnemyDamage(-lSwordAmount, false);
					Enemy.GetInstance().AddHealth(lCalculatedDamage.mFinalDamage);
					
					// A critical hit, flagged by CalculateEnemyDamage, gets its own message.
					if(lCalculatedDamage.mbCritical){
						if(mHeroData.mTextureName.Equals("Baller")){
							DialogueManager.GetInstance().AddDialogue("IT'S TIME TO SLAM JAM!");
						}else{
							string lMessage = lLocalizer.GetStringForKey("ATTACKCRIT_TEXT");
							DialogueManager.GetInstance().AddDialogue(string.Format(lMessage,lSwordAmount.ToString()));	
						}	
					}else{
						string lMessage = lLocalizer.GetStringForKey("ATTACKNORMAL_TEXT");
						DialogueManager.GetInstance().AddDialogue(string.Format(lMessage,lSwordAmount.ToString()));	
					}	

					GetComponent<UISpriteAnimation>().namePrefix = mHeroData.mTextureName + "attack";
					GetComponent<UISpriteAnimation>().framesPerSecond = 10;
					GetComponent<UISpriteAnimation>().Reset();
					GetComponent<UISpriteAnimation>().playCount = 2;
					GetComponent<UISpriteAnimation>().loop = false;

					Enemy.GetInstance().mSlashEffect.SetActive(true);
					Enemy.GetInstance().mSlashEffect.GetComponent<UISprite>().spriteName = "slash0";
					Enemy.GetInstance().mSlashEffect.GetComponent<UISpriteAnimation>().disableOnFinish = true;
					Enemy.GetInstance().mSlashEffect.GetComponent<UISpriteAnimation>().namePrefix = "slash";
					Enemy.GetInstance().mSlashEffect.GetComponent<UISpriteAnimation>().playCount = 1;
					Enemy.GetInstance().mSlashEffect.GetComponent<UISpriteAnimation>().Reset();
					AudioManager.GetInstance().PlaySE("slash");
					lText.GetComponent<UILabel>().color = Color.white;
					lText.GetComponent<UILabel>().text = "+" + lSwordAmount.ToString();
					// Unlike the magic case, a sword hit does not add into a damage number that is
					// still alive; it only creates one when none exists.
					if(mLastAttackTextEffect == null){
						mLastAttackTextEffect = Instantiate(Grid.GetInstance().mDamageTextPrefab) as GameObject;
						mLastAttackTextEffect.GetComponent<UILabel>().text = (-lSwordAmount).ToString();
						mLastAttackTextEffect.transform.parent = GameObject.Find("ShakeGroup").transform;
						lVector = new Vector3(400, 200, -100);
						mLastAttackTextEffect.transform.localScale = new Vector3(64, 64, 1);
						mLastAttackTextEffect.transform.localPosition = lVector;
						iTween.MoveTo(mLastAttackTextEffect, iTween.Hash("y", lVector.y + 50, "time", 0.5f, "isLocal", true, "easetype", iTween.EaseType.linear));
						Destroy(mLastAttackTextEffect, 0.5f);	
					}	
				}else{
					// Outside battle, sword tiles give experience of tiles * multiplier. The
					// purple popup shows the raw tile count, while the tile label shows the scaled
					// amount.
					Color lEXPColor = new Color(185f / 255f, 0f / 255f, 255f / 255f, 255f / 255f);
					GameObject lEXPText = Instantiate(Grid.GetInstance().mDamageTextPrefab) as GameObject;
					lEXPText.GetComponent<UILabel>().color = lEXPColor;
					lEXPText.GetComponent<UILabel>().text = "+" + inNumMatched.ToString();
					lEXPText.transform.parent = GameObject.Find("ShakeGroup").transform;
					Vector3 lEXPVector = new Vector3(-400, 200, -300);
					lEXPText.transform.localScale = new Vector3(64, 64, 1);
					lEXPText.transform.localPosition = lEXPVector;
					iTween.MoveTo(lEXPText, iTween.Hash("y", lEXPVector.y + 50, "time", 0.5f, "isLocal", true, "easetype", iTween.EaseType.linear));
					Destroy(lEXPText, 0.5f);	

					int lExpAmount = (int)((float)inNumMatched * lMultiplier);
					AddExperience(lExpAmount);
					string lMessage = lLocalizer.GetStringForKey("EXPGAIN_TEXT");
					DialogueManager.GetInstance().AddDialogue(string.Format(lMessage, lExpAmount.ToString()));								
					lText.GetComponent<UILabel>().color = lEXPColor;
					lText.GetComponent<UILabel>().text = "+" + lExpAmount.ToString();

					AudioManager.GetInstance().PlaySE("Experience");
				}	
				
				break;
			case TileType.Shield:
				// Shield gain = tiles * multiplier, plus 25% with ShieldBonus, capped at
				// mMaxShield. The message and the tile label show the raw tile count.
				int lShieldAmount = inNumMatched;
				lShieldAmount = (int)(lShieldAmount * lMultiplier); 
				if(mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.ShieldBonus){
					lShieldAmount = (int)((float)lShieldAmount * 1.25f);
				}	
				mShield += lShieldAmount;
				if(mShield > mMaxShield){
					mShield = mMaxShield;				
				}	
				
				string lDefendMessage = lLocalizer.GetStringForKey("DEFEND_TEXT");
				DialogueManager.GetInstance().AddDialogue(string.Format(lDefendMessage, inNumMatched.ToString()));		
				lText.GetComponent<UILabel>().color = new Color(0f / 255f, 171f / 255f, 255f / 255f, 255f / 255f);
				lText.GetComponent<UILabel>().text = "+" + inNumMatched.ToString();
				GameObject lShieldText = Instantiate(Grid.GetInstance().mDamageTextPrefab) as GameObject;
				lShieldText.GetComponent<UILabel>().color = new Color(0f / 255f, 171f / 255f, 255f / 255f, 255f / 255f);
				// This popup shows the shield gained.
				lShieldText.GetComponent<UILabel>().text = "+" + lShieldAmount.ToString();
				lShieldText.transform.parent = GameObject.Find("ShakeGroup").transform;
				Vector3 lShieldVector = new Vector3(-400, 200, -300);
				lShieldText.transform.localScale = new Vector3(64, 64, 1);
				lShieldText.transform.localPosition = lShieldVector;
				iTween.MoveTo(lShieldText, iTween.Hash("y", lShieldVector.y + 50, "time", 0.5f, "isLocal", true, "easetype", iTween.EaseType.linear));
				Destroy(lShieldText, 0.5f);	
				
				AudioManager.GetInstance().PlaySE("Shield");
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Makes the status-effect label visible. UpdateLabels sets its text on the next rotation tick.
	/// </summary>
	public void AddStatusEffect(StatusEffect inStatusEffect){
		mStatusEffects.Add(inStatusEffect);
		mStatusEffectText.SetActive(true);
	}

	/// <summary>
	/// Called once per turn, but it acts only in battle. It counts down each effect and updates the
	/// low-health and no-attack tallies.
	/// </summary>
	public void PassTurn(){
		if(mbInBattle){
			// Iterating backwards lets RemoveAt drop expired effects without skipping the next
			// entry.
			for(int lCounter = mStatusEffects.Count - 1;lCounter >= 0;lCounter--){
				mStatusEffects[lCounter].mTurns--;
				if(mStatusEffects[lCounter].mTurns <= 0){
					// An expiring effect with mDebuffAfter becomes a 3-turn penalty of -100 to
					// agility, magic and vitality. The final* getters floor those stats to 1 while
					// it lasts, and the penalty is then removed like any other effect.
					if(mStatusEffects[lCounter].mDebuffAfter){
						mStatusEffects[lCounter].mAGImod = -100;
						mStatusEffects[lCounter].mMAGmod = -100;
						mStatusEffects[lCounter].mVITmod = -100;
						mStatusEffects[lCounter].mSTRmod = 0;
						mStatusEffects[lCounter].mTurns = 3;
						mStatusEffects[lCounter].mDebuffAfter = false;
					}else{
						mStatusEffects.RemoveAt(lCounter);
					}	
				}	
			}	
			mStatusEffects.TrimExcess();
			
			if(mStatusEffects.Count == 0){
				mStatusEffectText.SetActive(false);
			}	
			
			// Turns spent at 20% health or less are counted; a heal above that line resets the
			// count in AddHealth.
			if(((float)mHealth / (float)mMaxHealth) <= 0.2f){
				mScore.lowDamageTurns += 1;
			}	

			mScore.noAttackTurns++;
			SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.NoAttack);
		}	
	}

	/// <summary>
	/// A combo grows when the same tile type is cleared again with at least as many tiles as last
	/// time. Example: 3 coins, then 4 coins, gives combo 2; a following clear of 3 coins resets it
	/// to 1 and stores 3 as the new baseline.
	/// </summary>
	public void CheckCombo(TileType inTileType, int inBreakCount){
		if(mLastTileType == inTileType && inBreakCount >= mLastTileClearAmount){
			mCurrentCombo++;
			mScore.AddComboScore(mCurrentCombo);
			mLastTileClearAmount = inBreakCount;
			SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.GetCombo);
		}else{
			mCurrentCombo = 1;
			mLastTileType = inTileType;
			mLastTileClearAmount = inBreakCount;
		}
	}
}
