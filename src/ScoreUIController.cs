/*
 * Drives the high-score screen: it slides in with a fading backdrop when enabled, lists up to ten
 * saved scores, and opens a breakdown of one score when its row is clicked. OnEnable builds the
 * ten rows only on the first enable and reuses them afterwards. Each row's button name carries its
 * index, which ClickScore parses to pick the score for ShowScoreDetail. Close runs the reverse
 * animation, and FinishClose, called by iTween when the move ends, deactivates the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreUIController : MonoBehaviour
{
    public GameObject mMoveGroup;
    public GameObject mScoresText;
    public GameObject mBackground;
    public GameObject mScoreSingleGroup;
    public GameObject mScoreGrid;
    public GameObject mScoreDetailGroup;
    public GameObject mName;
    public GameObject mRankText;
    public GameObject mStagesScore;
    public GameObject mTreasureScore;

    public GameObject mKillScore;
    public GameObject mTileScore;
    public GameObject mTotalScore;

    public GameObject mHeroSprite;
    public GameObject mItemPrefab;
    public GameObject mCoinPrefab;
    public GameObject mRegionPrefab;
    public GameObject mMonsterPrefab;
    public GameObject mKillsGrid;
    public GameObject mStagesGrid;
    public GameObject mTreasureGrid;

    /// <summary>
    /// Rows are built on the first enable; a non-empty list skips the rebuild and the labels set
    /// then are kept.
    /// </summary>
    private List<GameObject> mScoreGroups = new List<GameObject>();

    void OnEnable()
    {
        mScoreDetailGroup.SetActive(false);
  
        AudioManager.GetInstance().PlaySE("MenuOpen", Vector3.zero, false);
        //Regenerate score grid.
        if (mScoreGroups.Count == 0)
        {
            Profile profile = SerializeManager.GetInstance().profile;
            // Always builds ten rows; ranks beyond the saved scores stay blank.
            for (int i = 0; i < 10; i++)
            {
                GameObject newScore = Instantiate(mScoreSingleGroup) as GameObject;
                newScore.SetActive(true);
                newScore.transform.parent = mScoreGrid.transform;
                newScore.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                newScore.transform.localPosition = new Vector3(0.0f, 0.0f, -100.0f);
                newScore.transform.Find("RankText").GetComponent<UILabel>().text = "" + (i + 1);
                GameObject scoreButton = newScore.transform.Find("ScoreBG").gameObject;
                // The suffix makes names like ScoreBG_3, which ClickScore parses back to index 3.
                scoreButton.name = scoreButton.name + "_" + i;
                string heroName = string.Empty;
                string heroScore = string.Empty;

                if (i < profile.mHighScores.Count)
                {
                    HeroData currentHero = HeroManager.GetInstance().GetHeroDataForUID(profile.mHighScores[i].heroID);
                    heroName = currentHero.mName;
                    heroScore = profile.mHighScores[i].score.ToString();
                }
                else
                {
                    // Empty rows lose their collider, so they cannot reach ShowScoreDetail with no
                    // score behind them.
                    scoreButton.GetComponent<Collider>().enabled = false;
                }

                newScore.transform.Find("NameText").GetComponent<UILabel>().text = heroName;
                if (LocalizationManager.GetInstance().mCurrentLanguage == LocalizationRegion.Japanese)
                {
                    // Japanese names use a fixed label scale of 28.
                    newScore.transform.Find("NameText").transform.localScale = new Vector3(28, 28, 1);
                }
                
                newScore.transform.Find("ScoreText").GetComponent<UILabel>().text = heroScore;
                mScoreGroups.Add(newScore);
            }
            mScoreGrid.GetComponent<UIGrid>().repositionNow = true;
        }

        // Starts 700 units up on every enable, so a reopen slides in from the top even after Close
        // left the group at -700.
        mMoveGroup.transform.localPosition = new Vector3(0.0f, 700.0f, 0.0f);
        iTween.MoveTo(mMoveGroup, iTween.Hash("y", 0.0f, "time", .5f, "isLocal", true));

        TweenColor tColor = mBackground.GetComponent<TweenColor>();
        if (tColor == null)
        {
            tColor = mBackground.AddComponent<TweenColor>();
        }

        tColor.duration = 0.5f;
        Color fromColor = Color.white;
        // The backdrop fades from alpha 0.001 to 0.5 over half a second. The sprite alpha is set
        // to the start value before the tween is enabled.
        fromColor.a = 0.001f;
        tColor.from = fromColor;
        fromColor.a = 0.5f;
        tColor.to = fromColor;
        mBackground.GetComponent<UICustomSlicedSprite>().alpha = 0.001f;
        tColor.enabled = true;
        tColor.Reset();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    //Closes the score screen.
    void Close()
    {
        TweenColor tColor = mBackground.GetComponent<TweenColor>();
        if (tColor == null)
        {
            tColor = mBackground.AddComponent<TweenColor>();
        }

        tColor.duration = 0.5f;
        Color fromColor = Color.white;
        // Reverses the opening fade, going from alpha 0.5 down to 0.001.
        fromColor.a = 0.5f;
        tColor.from = fromColor;
        fromColor.a = 0.001f;
        tColor.to = fromColor;
        mBackground.GetComponent<UICustomSlicedSprite>().alpha = 0.5f;
        tColor.enabled = true;
        tColor.Reset();

        // FinishClose runs when the move completes, so the object stays active for the whole slide
        // down.
        iTween.MoveTo(mMoveGroup, iTween.Hash("y", -700.0f, "time", .5f, "isLocal", true, "OnCompleteTarget", gameObject, "OnComplete", "FinishClose"));

        AudioManager.GetInstance().PlaySE("MenuClose", Vector3.zero, false);
    }

    //Finish closing the UI.
    public void FinishClose()
    {
        gameObject.SetActive(false);
    }

    //Handles a click on a score entry.
    void ClickScore(GameObject sender)
    {
        if (sender.name.StartsWith("ScoreBG"))
        {
            // Substring(8) skips the eight characters of ScoreBG_, so ScoreBG_7 gives 7.
            int scoreIndex = int.Parse(sender.name.Substring(8));
            ShowScoreDetail(scoreIndex);
        }
    }

    //Show the details for the selected score.
    void ShowScoreDetail(int inScoreIndex)
    {
        mScoreDetailGroup.SetActive(true);

        Score detailScore = SerializeManager.GetInstance().profile.mHighScores[inScoreIndex];
        mRankText.GetComponent<UILabel>().text = "Rank " + (inScoreIndex + 1);
        // Looks the hero up by the stored name first and falls back to the stored hero UID.
        HeroData heroData = HeroManager.GetInstance().GetHeroDataForName(detailScore.name);
        if (heroData == null)
        {
            heroData = HeroManager.GetInstance().GetHeroDataForUID(detailScore.heroID);
        }
        mName.GetComponent<UILabel>().text = heroData.mName;
        if (LocalizationManager.GetInstance().mCurrentLanguage == LocalizationRegion.Japanese)
        {
            mName.transform.localScale = new Vector3(28, 28, 1);
        }
        // Each region reached after the first shows as 1000 points.
        mStagesScore.GetComponent<UILabel>().text = ( ( detailScore.regionsReached.Count - 1 ) * 1000 ).ToString();
        mTreasureScore.GetComponent<UILabel>().text = (detailScore.goldScore + detailScore.teasureScore).ToString();
        mKillScore.GetComponent<UILabel>().text = detailScore.killScore.ToString();
        // The tile score is what remains of the total: total - (kills + (regions - 1) * 1000 +
        // treasure + gold). Example: 9000 - (2000 + 2 * 1000 + 500 + 500) = 4000, the same regions
        // the stages label shows.
        int tilescore = detailScore.score - (detailScore.killScore + (detailScore.regionsReached.Count - 1) * 1000 + (detailScore.teasureScore + detailScore.goldScore));
        mTileScore.GetComponent<UILabel>().text = tilescore.ToString();

        mTotalScore.GetComponent<UILabel>().text = detailScore.score.ToString();

        // Only active children are destroyed, so inactive children stay. Destroy takes effect
        // after the current frame, so childCount and the indices stay stable during the loop.
        for (int i = 0; i < mKillsGrid.transform.childCount; i++)
        {
            if (mKillsGrid.transform.GetChild(i).gameObject.activeSelf)
            {
                Destroy(mKillsGrid.transform.GetChild(i).gameObject);
            }
        }

        for (int i = 0; i < mStagesGrid.transform.childCount; i++)
        {
            if (mStagesGrid.transform.GetChild(i).gameObject.activeSelf)
            {
                Destroy(mStagesGrid.transform.GetChild(i).gameObject);
            }
        }

        for (int i = 0; i < mTreasureGrid.transform.childCount; i++)
        {
            if (mTreasureGrid.transform.GetChild(i).gameObject.activeSelf)
            {
                Destroy(mTreasureGrid.transform.GetChild(i).gameObject);
            }
        }

        for (int i = 0; i < detailScore.regionsReached.Count; i++)
        {
            // The i > 30 check caps the region icons at 31, indices 0 to 30.
            if (i > 30)
                break;

            GameObject newRegion = Instantiate(mRegionPrefab) as GameObject;
            newRegion.SetActive(true);
            newRegion.transform.parent = mStagesGrid.transform;
            // Regions are stored as numbers and cast back to EnvironmentType to get the sprite
            // name.
            newRegion.GetComponent<UISprite>().spriteName = EnvironmentUIController.GetEnvironmentNameForType((EnvironmentType)detailScore.regionsReached[i]);
            newRegion.GetComponent<UISprite>().MakePixelPerfect();
            newRegion.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        }
        mStagesGrid.GetComponent<UIGrid>().repositionNow = true;

        // One coin per full 10 gold, capped at 16 icons. For example, 175 gold gives 17 cycles but
        // only 16 coins.
        int cycles = detailScore.goldReceived / 10;
        for (int i = 0; i < cycles; i++)
        {
            if (i > 15)
                break;

            GameObject newCoin = Instantiate(mCoinPrefab) as GameObject;
            newCoin.SetActive(true);
            newCoin.transform.parent = mTreasureGrid.transform;
            newCoin.GetComponent<UISprite>().MakePixelPerfect();
            newCoin.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        }

        // Items share the treasure grid with the coins and are added after them, with their own
        // cap of 16.
        for (int i = 0; i < detailScore.collectedItems.Count; i++)
        {
            if (i > 15)
                break;

            GameObject newItem = Instantiate(mItemPrefab) as GameObject;
            newItem.SetActive(true);
            newItem.transform.parent = mTreasureGrid.transform;
            newItem.GetComponent<UISprite>().spriteName = ItemManager.GetInstance().GetItemForUID(detailScore.collectedItems[i]).mTextureName;
            newItem.GetComponent<UISprite>().MakePixelPerfect();
            newItem.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        }
        mTreasureGrid.GetComponent<UIGrid>().repositionNow = true;

        for (int i = 0; i < detailScore.defeatedMonsters.Count; i++)
        {
            // Monster icons are capped at 31, the same limit as regions.
            if (i > 30)
                break;

            GameObject newMonster = Instantiate(mMonsterPrefab) as GameObject;
            newMonster.SetActive(true);
            newMonster.transform.parent = mKillsGrid.transform;
            
            newMonster.GetComponent<UISprite>().spriteName = EnemyManager.GetInstance().GetEnemyDataForUID(detailScore.defeatedMonsters[i]).mTextureName;
            newMonster.GetComponent<UISprite>().MakePixelPerfect();
            newMonster.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        }
        mKillsGrid.GetComponent<UIGrid>().repositionNow = true;
        
        // The hero sprite is changed only when a hero was found; otherwise the previous sprite
        // stays.
        if (heroData != null)
        {
            mHeroSprite.GetComponent<UISprite>().spriteName = heroData.mTextureName;
        }
    }

    //Hides the score detail and returns to the regular view.
    void HideScoreDetail()
    {
        mScoreDetailGroup.SetActive(false);
    }
}
