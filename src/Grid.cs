/*
 * Runs a 7x7 match board in Unity. It builds tiles from save data or from scratch, finds
 * orthogonally connected groups of two or more same-type tiles by flood fill, breaks them, drops
 * the remaining tiles and refills the gaps from above. BreakTiles widens a broken set through
 * special Sword tiles and reports counts to the player, combo and quests. After a 0.25 s iTween
 * delay, FinishClear collapses and refills the board, passes the enemy and player turns and
 * finally clears mbClearingTiles. mTiles is the shared state: its first index is a tile's row
 * field and horizontal position, and its second index is the col field and vertical position,
 * growing downward. The class also drives the victory, quest-complete and no-matches banners,
 * pausing around them, and saves the game on application pause or quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Grid : MonoBehaviour {
 	/// <summary>
 	/// Tile positions come from start + i*kTileSize + 3*(i-1), a 63-unit step: index 0 sits at
 	/// x=-198, y=198 and index 6 at x=180, y=-180.
 	/// </summary>
 	private const float kStartingTileX = -195.0f;
	private const float kStartingTileY = 195.0f;
	private const float kTileSize = 60.0f;
	/// <summary>
	/// mTiles is sized [kNumCols, kNumRows]; since both are 7, the loops and bounds checks that
	/// pair them either way cover the same cells.
	/// </summary>
	public const int kNumRows = 7;
	public const int kNumCols = 7;
	
	public GameObject mDamageTextPrefab;
	public GameObject mGameOver;
	public GameObject pTilePrefab;
	public GameObject mLevelUpDialogue;
	public GameObject mStatusScreen;
	public GameObject mMenuObject;
	public GameObject mBreakParticle;
	public GameObject mVictoryText;
	public GameObject mQuestText;
	public GameObject mUnlockObject;
	public GameObject mStarBlockController;
	public GameObject mComboLabel;
	public GameObject mNoMatchesText;
	
	private static Grid instance = null;
	/// <summary>
	/// The instance is cached after Start or the first lookup. Before that, the scene must hold an
	/// object named GridMain with a Grid on it, or GetComponent is called on null.
	/// </summary>
	public static Grid GetInstance() {
		if (instance == null) {
			instance = GameObject.Find("GridMain").GetComponent<Grid>();
		}
		return instance;
	}
	
	void OpenMenu()
	{
		mMenuObject.SetActive(true);
	}	
	
	/// <summary>
	/// A cell is null only between BreakTiles and FillTiles; ClearBoard, CheckForASingleMatch and
	/// the GetTiles methods dereference every cell and expect a full board.
	/// </summary>
	public Tile[,]	mTiles = new Tile[kNumCols,kNumRows];
	/// <summary>
	/// Keyboard cursor: mSelectedRow is the first index of mTiles and mSelectedCol the second; the
	/// arrow-key checks in Update keep both in 0..6.
	/// </summary>
	public int mSelectedRow;
	public int mSelectedCol;
	public GameObject mGridSelectionBox;
	
	public void Reset()
	{
		Player.GetInstance().Reset(null);
	
	}
	
	/// <summary>
	/// Keeps the flag here and forwards it to Player; the banner and level-up flows below pause
	/// before showing and decide on unpausing when they finish.
	/// </summary>
	public void Pause(bool inbPause)
	{
		mbPaused = inbPause;
		Player.GetInstance().Pause(inbPause);
	}
	
	public bool mbPaused = false;
	
	public void ShowStarBlockAnimation()
	{
		
		if (!mStarBlockController.activeSelf) {
			mStarBlockController.SetActive(true);			
		}
	}
	
	/// <summary>
	/// Unity calls this on both pause and resume, and pauseStatus is not checked, so the game is
	/// saved either way.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		SerializeManager.GetInstance().SaveGame();
	}
	
	void OnApplicationQuit() {
		SerializeManager.GetInstance().SaveGame();
	}
	
	void Start() {
		DialogueManager.GetInstance().gameObject.SetActive(false);
		// Set here so later GetInstance calls skip the scene search.
		instance = this;
		ItemManager.GetInstance();
		AudioManager.GetInstance().PlayBGM("WalkTheme", true);
		// An existing save restores the board. Otherwise, or when the save held a dead player and
		// was dropped, a fresh board and player are built, and the in-game help is shown once per
		// profile.
		if (PlayerPrefs.HasKey("SaveGame")) {
			SerializeManager.GetInstance().LoadGame();
		}
		if (mTiles[0,0] == null) {
			FillTiles();
			Player.GetInstance().Reset(null);
			if (SerializeManager.GetInstance().profile.mbSeenInGameTutorial == false) {
				InGameUIController.GetInstance().ShowHelp();
				SerializeManager.GetInstance().profile.mbSeenInGameTutorial = true;
				SerializeManager.GetInstance().SaveProfile();
			}
		}
	}
	
	/// <summary>
	/// Pauses first; FinishVictory and FinishQuestFinish check this dialogue before unpausing, so
	/// play doesn't resume beneath it.
	/// </summary>
	public void ShowLevelUpDialogue()
	{

		Pause(true);
		mLevelUpDialogue.SetActive(true);
	}
	
	/// <summary>
	/// The box moves in 75-unit steps from (-225, 183): row 2, col 1 puts it at (-75, 108, -200).
	/// Nothing moves while the box is hidden, though the indices still change.
	/// </summary>
	public void UpdateGridSelection()
	{
		if (mGridSelectionBox.activeSelf) {
			Vector3 newVec = new Vector3(-225.0f,183.0f, -200.0f);
			newVec.x+=(mSelectedRow*75.0f);
			newVec.y-=(mSelectedCol*75.0f);
			mGridSelectionBox.transform.localPosition = newVec;
		}
	}
	
	public bool mbDebugging = false;
	private float mTimeSelection = 0.0f;
	/// <summary>
	/// True from the end of BreakTiles until EnableTapping runs after FinishClear's second timer.
	/// </summary>
	public bool mbClearingTiles = false;
	
	void Update()
	{
		// Auto-play: every half second it either picks one of the level-up choices 0 to 3 (the int
		// Random.Range excludes its maximum) and finishes the level-up, or sends OnClick to a
		// random tile from a matched group.
		if (mbDebugging) {
			mTimeSelection += Time.deltaTime;
			if (mTimeSelection > .5f) {
				mTimeSelection = 0.0f;
				if (mLevelUpDialogue.activeSelf) {
					mLevelUpDialogue.GetComponent<LevelUpController>().SelectIndex(Random.Range(0,4));
					mLevelUpDialogue.GetComponent<LevelUpController>().FinishLevelUp();
				}
				else {
					List<Tile> matches = GetTilesWithMatches();
					int idx = Random.Range(0,matches.Count);
					matches[idx].gameObject.SendMessage("OnClick");
				}
			}
		}
		
		// Only one key is handled per frame, in this else-if order; Up and Down move along the
		// second index, Left and Right along the first.
		if (Input.GetKeyDown(KeyCode.UpArrow)) {
			if (mSelectedCol > 0)
			{
				mSelectedCol--;
				UpdateGridSelection();
			}
		}
		else if (Input.GetKeyDown(KeyCode.DownArrow)) {
			if (mSelectedCol < 6)
			{
				mSelectedCol++;
				UpdateGridSelection();
			}
		}
		else if (Input.GetKeyDown(KeyCode.LeftArrow)) {
			if (mSelectedRow > 0)
			{
				mSelectedRow--;
				UpdateGridSelection();
			}
		}
		else if (Input.GetKeyDown(KeyCode.RightArrow)) {
			if (mSelectedRow < 6)
			{
				mSelectedRow++;
				UpdateGridSelection();
			}
		}
		else if (Input.GetKeyDown(KeyCode.Z) && mGridSelectionBox.activeSelf && mTiles[mSelectedRow,mSelectedCol] != null) {
			mTiles[mSelectedRow,mSelectedCol].gameObject.SendMessage("OnClick");
		}
	}
	
	public void ShowStatusScreen()
	{
		mStatusScreen.SetActive(true);
	}
	
	/// <summary>
	/// Expects at least 49 entries, first index major: the tile at [y,x] reads entry y*7 + x, so
	/// [2,3] uses entry 17. mbSpecial is set before InitializeTile, and the type is set after it.
	/// </summary>
	public void InitializeGrid(List<TileSaveData> inTiles)
	{
		for (int y=0; y<kNumCols; y++)
		{
			for (int x=0; x<kNumRows; x++)
			{
				GameObject newTile = Instantiate(pTilePrefab) as GameObject;
				newTile.transform.parent = this.transform;
				
				Vector3 newPos = new Vector3();
				newPos.x = kStartingTileX + y*kTileSize + (3*(y-1));
				newPos.y = kStartingTileY - x*kTileSize - (3*(x-1));
				newTile.transform.localPosition = newPos;
				
				TileSaveData tileData = inTiles[y*kNumRows + x];
	
					
				Tile tileScript = newTile.GetComponent<Tile>();
				tileScript.mbSpecial = tileData.mbSpecial;
				tileScript.InitializeTile(y, x);
				tileScript.SetTileType(tileData.mTileType);
				mTiles[y,x] = tileScript;
			}
		}
	}
	
	/// <summary>
	/// Scans each column from the bottom (second index 6) up, counting gaps; each tile drops by the
	/// gaps seen below it, gets its col updated and tweens there after 0.2 s over 0.75 s. Example:
	/// gaps at 6 and 4 move the tile at 5 to 6 and the one at 3 to 5, and so on, leaving nulls at 0
	/// and 1. Afterwards every gap in a column sits at the top.
	/// </summary>
	public void CollapseTiles() {
		//iterate and collapse cols
		for (int x=0; x<kNumCols; x++) {
			int nullIdx = 0;
			for (int y=kNumRows-1; y>=0; y--) {
				if (mTiles[x,y] == null) {
					nullIdx++;
				}
				else if (nullIdx > 0) {
					mTiles[x,y+nullIdx] = mTiles[x,y];
					mTiles[x,y+nullIdx].col = y+nullIdx;
					Hashtable moveDict = new Hashtable();
					moveDict.Add("y", kStartingTileY - (y+nullIdx)*kTileSize - (3*(y+nullIdx-1)));
					moveDict.Add("delay", 0.2f);
					moveDict.Add("isLocal", true);
					moveDict.Add("time", 0.75f);
					// An older tween still on the tile is removed first so it can't keep pulling
					// the tile toward its previous target.
					if (mTiles[x,y+nullIdx].gameObject.GetComponent<iTween>() != null) DestroyImmediate(mTiles[x,y+nullIdx].gameObject.GetComponent<iTween>());
					iTween.MoveTo(mTiles[x,y+nullIdx].gameObject, moveDict);
					mTiles[x,y] = null;
				}
			}
		}
	}
	
	/// <summary>
	/// Relies on CollapseTiles having packed the gaps to the top: it finds the lowest null in a
	/// column and writes a new tile to it and to every cell above it.
	/// </summary>
	public void FillTiles()
	{
		float longestTimer = 0.0f;
		for (int x=0; x<kNumCols; x++)
		{
			for (int y=kNumRows-1; y>=0; y--) {
				if (mTiles[x,y] == null) {
					int movingTiles = 1;
					for (; y>=0; y--) {
						GameObject newTile = Instantiate(pTilePrefab) as GameObject;
						newTile.transform.parent = this.transform;
						Tile tileScript = newTile.GetComponent<Tile>();
						tileScript.InitializeTile(x,y);
						Vector3 newPos = new Vector3();
						newPos.x = kStartingTileX + x*kTileSize + (3*(x-1));
						// New tiles start at y=255, above the top row, and fall in. The delay is
						// 0.5 s plus 0.2 s per tile already placed in this column, so the lowest
						// lands first: three new tiles wait 0.5, 0.7 and 0.9 s.
						newPos.y = 255.0f;
						tileScript.transform.localPosition = newPos;
						
						Hashtable moveDict = new Hashtable();
						moveDict.Add("y", kStartingTileY - y*kTileSize - (3*(y-1)));
						moveDict.Add("isLocal", true);
						moveDict.Add("time", .75f);
						moveDict.Add("delay", (0.5f + (movingTiles-1)*0.2f));
						longestTimer = 0.3f + (movingTiles-1)*0.2f;
						if (tileScript.gameObject.GetComponent<iTween>() != null) DestroyImmediate(tileScript.gameObject.GetComponent<iTween>());
						iTween.MoveTo(tileScript.gameObject, moveDict);
						mTiles[x,y] = tileScript;
						movingTiles++;
					}
					break;
				}
			}
		}
		// With no group of two left, the player loses a quarter of current health, truncated
		// (health 10 gives -2), and the whole board is replaced. ClearBoard calls FillTiles again,
		// so the penalty, dialogue and animation repeat until a board with a match appears.
		if (!CheckForASingleMatch()) {
			Player.GetInstance().AddHealth(-(int)(Player.GetInstance().health/4f));
			DialogueManager.GetInstance().AddDialogue(LocalizationManager.GetInstance().GetStringForKey("FATIGUE_TEXT"));
			ClearBoard();
			PlayNoMatchesAnimation();
		}
	}
	
	/// <summary>
	/// Strips every tween left from a previous run, then opens the text vertically over 1 s and
	/// shrinks it back after a 1.5 s delay; the object stays active at zero height afterwards.
	/// </summary>
	public void PlayNoMatchesAnimation()
	{
		while (mNoMatchesText.transform.GetComponent<iTween>() != null) {
			DestroyImmediate(mNoMatchesText.transform.GetComponent<iTween>());
		}
		mNoMatchesText.SetActive(true);
		mNoMatchesText.transform.localScale = new Vector3(1,0,1);
		iTween.ScaleTo(mNoMatchesText, iTween.Hash("y", 1.0f, "time", 1.0f, "isLocal", true));
		iTween.ScaleTo(mNoMatchesText, iTween.Hash("y", 0.0f, "time", 1.0f, "delay", 1.5f, "isLocal", true));
	}
	
	/// <summary>
	/// Needs every cell filled, since OnBroken is called on each; emptying all 49 cells makes
	/// FillTiles rebuild every column.
	/// </summary>
	public void ClearBoard()
	{
		for (int x=0; x<kNumCols; x++)
		{
			for (int y=kNumRows-1; y>=0; y--) {
				mTiles[x,y].OnBroken();
				mTiles[x,y] = null;
			}
		}
		
		FillTiles();
	}
	
	/// <summary>
	/// Does 49 swaps of tile types between two random cells, which may be the same cell. Tiles keep
	/// their positions and only their types move, and no match check follows.
	/// </summary>
	public void ShuffleTiles()
	{
		for (int x=0; x<kNumCols; x++)
		{
			for (int y=kNumRows-1; y>=0; y--) {
				int shuffleX = Random.Range(0,kNumCols);
				int shuffleY = Random.Range(0,kNumRows);
				TileType oldType = mTiles[shuffleX, shuffleY].tileType;
				int shuffleX2 = Random.Range(0,kNumCols);
				int shuffleY2 = Random.Range(0,kNumRows);
				mTiles[shuffleX, shuffleY].SetTileType(mTiles[shuffleX2, shuffleY2].tileType);
				mTiles[shuffleX2, shuffleY2].SetTileType(oldType);
			}
		}
	}
	
	/// <summary>
	/// Stops at the first tile whose flood-filled group holds two or more; GetMatches counts the
	/// start tile, so one same-type orthogonal neighbour is enough.
	/// </summary>
	public bool CheckForASingleMatch()
	{
		for (int x=0; x<kNumCols; x++)
		{
			for (int y=kNumRows-1; y>=0; y--) {
				List<Tile> foundMatches = new List<Tile>();
				GetMatches(mTiles[x,y].gameObject, ref foundMatches);
				if (foundMatches.Count > 1) {
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Tiles already collected are skipped, so each connected group is added once even though every
	/// member would find it. Groups are disjoint, so the result has no duplicates, and single tiles
	/// are never added.
	/// </summary>
	public List<Tile> GetTilesWithMatches()
	{
		List<Tile> totalMatches = new List<Tile>();
		for (int x=0; x<kNumCols; x++)
		{
			for (int y=0; y<kNumRows; y++) {
				if (!totalMatches.Contains(mTiles[x,y])) {
					List<Tile> foundMatches = new List<Tile>();
					GetMatches(mTiles[x,y].gameObject, ref foundMatches);
					if (foundMatches.Count > 1) {
						totalMatches.AddRange(foundMatches);	
					}
				}
			}
		}
		return totalMatches;
	}
	
	/// <summary>
	/// Breaks every matched group at once with no source tile, so BreakTiles skips CheckCombo and
	/// the combo label.
	/// </summary>
	public void BreakMatches()
	{
		List<Tile> foundMatches = GetTilesWithMatches();
		BreakTiles(null, foundMatches);
	}
	
	public List<Tile> GetTilesForType(TileType inTileType)
	{
		List<Tile> foundTiles = new List<Tile>();
		for (int x=0; x<kNumCols; x++)
		{
			for (int y=0; y<kNumRows; y++) {
				if (mTiles[x,y].GetComponent<Tile>().tileType == inTileType ) {
					foundTiles.Add(mTiles[x,y].GetComponent<Tile>());
				}
			}
		}
		return foundTiles;
	}
	
	/// <summary>
	/// Fixes the first index, so it returns the seven tiles whose row is inRow, ordered by second
	/// index; GetTilesForCol fixes the second index instead.
	/// </summary>
	public List<Tile> GetTilesForRow(int inRow)
	{
		List<Tile> foundTiles = new List<Tile>();
		for (int x=0; x<kNumCols; x++)
		{
				foundTiles.Add(mTiles[inRow,x].GetComponent<Tile>());
		}
		return foundTiles;
	}
	
	public List<Tile> GetTilesForCol(int inCol)
	{
		List<Tile> foundTiles = new List<Tile>();
		for (int x=0; x<kNumRows; x++)
		{
			foundTiles.Add(mTiles[x,inCol].GetComponent<Tile>());
		}
		return foundTiles;
	}
		
	/// <summary>
	/// Breaks the group around the given tile when it has two or more members and reports whether
	/// it did.
	/// </summary>
	public bool CheckMatches(GameObject inObjectToCheck, bool inbPlayerActions = true)
	{
		List<Tile> foundMatches = new List<Tile>();
		GetMatches(inObjectToCheck, ref foundMatches);
		if (foundMatches.Count > 1) {
			BreakTiles(inObjectToCheck, foundMatches);
			return true;
		}
		return false;
	}

	public void BreakTiles(GameObject inObjectToCheck, List<Tile> sentTiles)
	{
		if (sentTiles == null || sentTiles.Count == 0) return;
		// foundMatches is the caller's list, not a copy, so tiles added by the sword spread below
		// also appear in the caller's list.
		List<Tile> foundMatches = sentTiles;

		// Expands the set until it stops growing. While the player is in battle, each special
		// Sword tile pulls in every tile of its 3x3 block, and the for loop rereads Count, so
		// newly added specials are handled in this pass or the next. checkedSpecials keeps a tile
		// from being expanded twice, and special tiles of other types add nothing.
		bool hitSpecials = true;
		List<Tile> checkedSpecials = new List<Tile>();
		while (hitSpecials) {
			hitSpecials = false;
			for (int j=0; j<foundMatches.Count; j++) {
				if (foundMatches[j].mbSpecial == true && checkedSpecials.Contains(foundMatches[j]) == false) {
					checkedSpecials.Add(foundMatches[j]);
					Tile checkTile = foundMatches[j];
					if (checkTile.tileType == TileType.Sword && Player.GetInstance().inBattle) {
						for (int rowModifier = -1; rowModifier < 2; rowModifier++)
						{
							for (int colModifier = -1; colModifier < 2; colModifier++)
							{
								int rowIdx = foundMatches[j].row + rowModifier;
								int colIdx = foundMatches[j].col + colModifier;
								// Block cells outside 0..6 on either index are skipped, so a sword
								// on an edge takes 6 tiles and one in a corner 4.
								if (rowIdx >=0 && colIdx>=0 && rowIdx < kNumRows && colIdx < kNumCols) {
									Tile curTile = mTiles[rowIdx,colIdx];
									if (!foundMatches.Contains(curTile)) {
										hitSpecials = true;
										foundMatches.Add(curTile);
									}
								}
							}
						}
					}
				}
			}
		}
		
		// Counts broken tiles per type for this break and adds the same counts to the player's
		// running brokenTiles tally, keyed by the type's name.
		Dictionary<TileType, int> foundDict = new Dictionary<TileType, int>();
		for (int w=0; w<foundMatches.Count; w++) {
			if (!foundDict.ContainsKey(foundMatches[w].tileType)) foundDict.Add(foundMatches[w].tileType, 0);
			if (!Player.GetInstance().mScore.brokenTiles.ContainsKey(foundMatches[w].tileType.ToString())) {
				Player.GetInstance().mScore.brokenTiles.Add(foundMatches[w].tileType.ToString(),0);
			}
			Player.GetInstance().mScore.brokenTiles[foundMatches[w].tileType.ToString()]++;
			foundDict[foundMatches[w].tileType]++;
		}
		// Player effects fire once per type with that type's count, using the first tile of the
		// type; only the source tile's type goes to CheckCombo, before MatchedTiles. Example: 4
		// tiles of the source type and 2 of another give CheckCombo(source, 4) and MatchedTiles
		// calls with 4 and 2.
		foreach (KeyValuePair<TileType, int> curPair in foundDict)
		{
			for (int w=0; w<foundMatches.Count; w++) {
				if (foundMatches[w].tileType == curPair.Key) {
					if (inObjectToCheck != null && foundMatches[w].tileType == inObjectToCheck.GetComponent<Tile>().tileType) {
						Player.GetInstance().CheckCombo(foundMatches[w].tileType, curPair.Value);
					}
					Player.GetInstance().MatchedTiles(foundMatches[w].gameObject, curPair.Value);
					break;
				}
			}	
		}
		// Shown only for breaks with a source tile and a combo above 1. The label spawns at the
		// source tile at z=-200 and rises 30 units over 2 s, and its children fade from 1.5 s to
		// 2.5 s, before the 3 s destroy.
		if (inObjectToCheck != null && Player.GetInstance().mCurrentCombo > 1)
		{
			GameObject newLabel = Instantiate(mComboLabel) as GameObject;	
			Vector3 comboPos = inObjectToCheck.transform.localPosition;
			comboPos.z = -200.0f;
			newLabel.transform.parent = inObjectToCheck.gameObject.transform.parent;
			newLabel.transform.localScale = new Vector3(.5f, .5f, 1);
			newLabel.transform.localPosition = comboPos;
			iTween.MoveTo(newLabel, iTween.Hash("y", comboPos.y+30.0f, "time", 2.0f, "isLocal", true, "easetype", iTween.EaseType.easeOutSine));
			for (int j=0; j<newLabel.transform.childCount; j++) {
				TweenAlpha tweenAlpha = newLabel.transform.GetChild(j).gameObject.AddComponent<TweenAlpha>();
				tweenAlpha.delay = 1.5f;
				tweenAlpha.duration = 1.0f;
				tweenAlpha.to = 0.0f;
			}
			newLabel.transform.Find("ComboNumber").GetComponent<UILabel>().text = Player.GetInstance().mCurrentCombo.ToString();
			// Scale grows with the combo, capped at 5: 0.5 + (combo-2)/3*0.5, so combo 2 stays
			// 0.5, 3 gives about 0.67, and 5 or more gives 1.0.
			float scaleMod = 0.0f;
			int comboUsed = Player.GetInstance().mCurrentCombo;
			if (comboUsed > 5) comboUsed = 5;
			scaleMod += ((comboUsed-2)/3.0f)*.5f;
			Vector3 newScale = newLabel.transform.localScale;
			newScale.x += scaleMod;
			newScale.y += scaleMod;
			newLabel.transform.localScale = newScale;
			
			Destroy(newLabel, 3.0f);
		}
			
		//QUEST EVALUATIONS START HERE	
		for (int x=0; x<3; x++) {
			Quest quest = SerializeManager.GetInstance().profile.GetQuestForIndex(x);
			if (quest == null) continue;
			
			// Cleared means the broken tiles cover all seven row values 0..6, for example a group
			// stretching the whole board along the first index; ClearCol does the same for col.
			if (quest.mQuestType == QuestType.ClearRow) {
    			bool cleared = true;
    			for (int y=0; y<kNumRows; y++) {
    				bool found = false;
    				for (int w=0; w<foundMatches.Count; w++) {
    					if (foundMatches[w].row == y) {
    						found = true;
    						break;
    					}
    				}
    				if (!found) {
    					cleared = false;
    					break;
    				}
    			}
    			if (cleared) {
    				Player.GetInstance().mScore.rowsCleared++;
    				SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.ClearRow);
    			}				
			}
			else if (quest.mQuestType == QuestType.ClearCol) {
    			bool cleared = true;
    			for (int y=0; y<kNumCols; y++) {
    				bool found = false;
    				for (int w=0; w<foundMatches.Count; w++) {
    					if (foundMatches[w].col == y) {
    						found = true;
    						break;
    					}
    				}
    				if (!found) {
    					cleared = false;
    					break;
    				}
    			}
    			if (cleared) {
    				Player.GetInstance().mScore.colsCleared++;
    				SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.ClearCol);
    			}
			}
			else if (quest.mQuestType == QuestType.ClearTiles) {
				// Passes this break's count for each type, as text.
				foreach (KeyValuePair<TileType, int> curPair in foundDict)
				{
					SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.ClearTiles, 
						Tile.GetStringFromTileType(curPair.Key), curPair.Value.ToString());
				}
			}
			else if (quest.mQuestType == QuestType.ClearTilesBattle) {
				// Passes the running total from brokenTiles, which already includes this break
				// because it was incremented above.
				foreach (KeyValuePair<TileType, int> curPair in foundDict)
				{
					if (!Player.GetInstance().mScore.brokenTiles.ContainsKey(curPair.Key.ToString())) {
						Player.GetInstance().mScore.brokenTiles.Add(curPair.Key.ToString(),0);
					}
					SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.ClearTilesBattle, 
						Tile.GetStringFromTileType(curPair.Key), Player.GetInstance().mScore.brokenTiles[curPair.Key.ToString()].ToString());
				}
			}
		}
		
		// Tiles leave mTiles here, before OnBroken, and each gets a break particle at its position
		// that is destroyed after 1.5 s.
		for (int j=0; j<foundMatches.Count; j++) {
			mTiles[foundMatches[j].row, foundMatches[j].col] = null;
			GameObject newObj = Instantiate(mBreakParticle) as GameObject;
			newObj.transform.parent = foundMatches[j].transform.parent;
			newObj.transform.localScale = new Vector3(1,1,1);
			newObj.transform.localPosition = foundMatches[j].transform.localPosition;
			Destroy(newObj, 1.5f);
			foundMatches[j].OnBroken();
		}	
		// No rotation is passed; the tween serves as a 0.25 s timer whose OnComplete calls
		// FinishClear on this object.
		iTween.RotateTo(gameObject, iTween.Hash("time", 0.25f, "OnComplete", "FinishClear"));
		mbClearingTiles = true;
	}
	
	/// <summary>
	/// Collapse must run before FillTiles, which only fills above a column's lowest gap. The
	/// enemy's turn passes before the player's, and a second 0.25 s timer ends in EnableTapping.
	/// </summary>
	public void FinishClear() {
		CollapseTiles();
		FillTiles();
		if (Player.GetInstance().inBattle) {
			Enemy.GetInstance().PassTurn();
		}
		Player.GetInstance().PassTurn();
		iTween.RotateTo(gameObject, iTween.Hash("time", 0.25f, "OnComplete", "EnableTapping"));
	}
	
	public void EnableTapping() {
		mbClearingTiles = false;
	}

	/// <summary>
	/// Pauses, fills the banner, fades the enemy sprite to near zero over 2 s and hands off to
	/// MidVictory; the sequence reaches FinishVictory about 2.75 s after this call.
	/// </summary>
	public void PlayVictory(int inEXPGain)
	{
		Pause(true);
		mVictoryText.transform.Find("VictoryText").GetComponent<UISprite>().spriteName = "v";
		mVictoryText.transform.Find("VictoryText").GetComponent<UISprite>().MakePixelPerfect();
		mVictoryText.transform.Find("VictoryEXP").GetComponent<UILabel>().text = "+ " + inEXPGain.ToString() + " EXP!";
		TweenAlpha tweenAlpha = Enemy.GetInstance().mEnemySprite.AddComponent<TweenAlpha>();
		tweenAlpha.from = 1.0f;
		tweenAlpha.to = 0.001f;
		tweenAlpha.duration = 2.0f;
		StartCoroutine(MidVictory(inEXPGain));
	}
	
	/// <summary>
	/// Both tweens start together: the slide-in takes 1 s, and the 1.25 s delay starts the
	/// slide-out just after it; the slide-out calls FinishVictory on this object when done.
	/// </summary>
	public IEnumerator MidVictory(int inEXPGain)
	{
		yield return new WaitForSeconds(1.0f);
		mVictoryText.SetActive(true);
		mVictoryText.transform.localPosition = new Vector3(-1000.0f, 0, -800.0f);
		iTween.MoveTo(mVictoryText, iTween.Hash("x", 0.0f, "isLocal", true, "time", 1.0f, "EaseType", iTween.EaseType.easeOutCirc));
		iTween.MoveTo(mVictoryText, iTween.Hash("x", 1000.0f, "isLocal", true, "time", 0.5f, "delay", 1.25f, "EaseType", iTween.EaseType.easeInCirc, 
			"OnComplete", "FinishVictory", "OnCompleteTarget", gameObject));
	}
	
	/// <summary>
	/// In a dungeon, InGameUIController.DefeatedEnemy takes over and Pause(false) is not called
	/// here; otherwise play resumes unless the level-up dialogue is up. inBattle is cleared last.
	/// </summary>
	public void FinishVictory()
	{
		Enemy.GetInstance().gameObject.SetActive(false);
		mVictoryText.SetActive(false);
		if (InGameUIController.GetInstance().InDungeon()) {
			InGameUIController.GetInstance().DefeatedEnemy();
		}
		else {
			if (!mLevelUpDialogue.activeSelf) {
				Pause(false);
			}
			AudioManager.GetInstance().PlayBGM("WalkTheme", true);
		}
		Player.GetInstance().inBattle = false;
	}
	
	/// <summary>
	/// Same banner pattern as the victory one: it slides in over 2 s and out over 1 s after a 2.5 s
	/// delay, so FinishQuestFinish runs about 3.5 s after the call.
	/// </summary>
	public void PlayQuestFinish(int inNumStars = 1, string inCompletedQuest = "")
	{
		Pause(true);
		mQuestText.transform.Find("VictoryText").GetComponent<UISprite>().spriteName = "questcomplete";
		mQuestText.transform.Find("VictoryText").GetComponent<UISprite>().MakePixelPerfect();
		mQuestText.SetActive(true);
		
		mQuestText.transform.localPosition = new Vector3(-1000.0f, 0, -800.0f);
		mQuestText.transform.Find("QuestText").GetComponent<UILabel>().text = inCompletedQuest;
		mQuestText.transform.Find("VictoryEXP").GetComponent<UILabel>().text = "+" + inNumStars.ToString() + " Starblocks!";
		iTween.MoveTo(mQuestText, iTween.Hash("x", 0.0f, "isLocal", true, "time", 2.0f, "EaseType", iTween.EaseType.easeOutCirc));
		iTween.MoveTo(mQuestText, iTween.Hash("x", 1000.0f, "isLocal", true, "time", 1.0f, "delay", 2.5f, "EaseType", iTween.EaseType.easeInCirc, 
			"OnComplete", "FinishQuestFinish", "OnCompleteTarget", gameObject));
	}
	
	/// <summary>
	/// Play resumes only when neither the level-up dialogue nor the NPC group is showing. If the
	/// enemy has reached zero health while battle is still flagged, the victory sequence starts
	/// now, with experience from GetExperienceForLevel for the player's level.
	/// </summary>
	public void FinishQuestFinish()
	{
		mQuestText.SetActive(false);
		if (!mLevelUpDialogue.activeSelf) {
			if (!InGameUIController.GetInstance().mNPCGroup.activeSelf) {
				Pause(false);
			}
		}
		if (Enemy.GetInstance().health <= 0 && Player.GetInstance().inBattle) {
			PlayVictory(Enemy.GetInstance().GetExperienceForLevel(Player.GetInstance().mLevel));
		}	
	}
	
	public void PlayQuestReward()
	{
		ShowStarBlockAnimation();
	}
	
	/// <summary>
	/// Depth-first flood fill over the four orthogonal neighbours: the tile is added, then each
	/// same-type neighbour not yet in the list is explored, so outTileList ends up holding the
	/// whole connected group, start tile included. The duplicate check is a linear scan.
	/// </summary>
	public void GetMatches(GameObject inTileToCheck, ref List<Tile> outTileList)
	{
		outTileList.Add(inTileToCheck.GetComponent<Tile>());
		List<Tile> surroundingTiles = GetSurroundingTiles(inTileToCheck.GetComponent<Tile>().row, inTileToCheck.GetComponent<Tile>().col, true);
		for (int w=0; w<surroundingTiles.Count;w++) {
			Tile curTile = surroundingTiles[w].GetComponent<Tile>();
			bool bDuplicate = false;
			for (int x=0; x<outTileList.Count; x++) {
				if (outTileList[x] == curTile) {
					bDuplicate=true;
					break;
				}
			}
			if (inTileToCheck.GetComponent<Tile>().tileType == surroundingTiles[w].tileType && bDuplicate==false) {
				GetMatches(surroundingTiles[w].gameObject, ref outTileList);
			}
		}
	}
	
	
	/// <summary>
	/// With inbIgnoreCorners it returns up to four orthogonal neighbours, in the order first index
	/// -1 and +1, then second index -1 and +1; otherwise it returns up to eight cells of the 3x3
	/// block minus the centre. Out-of-range cells are left out, so a corner cell has 2 or 3
	/// neighbours, and cells are read as stored, so they can be null on a board with gaps.
	/// </summary>
	public List<Tile> GetSurroundingTiles(int inRowIndex, int inColIndex, bool inbIgnoreCorners = false)
	{
		List<Tile> foundList = new List<Tile>();
		if (inbIgnoreCorners) {
			int newRow = inRowIndex-1;
			int newCol = inColIndex -1;
			if (newRow >= 0)
			{
				foundList.Add(mTiles[newRow, inColIndex]);
			}
			newRow+=2;
			if (newRow < kNumRows) {
				foundList.Add(mTiles[newRow, inColIndex]);
			}
			
			if (newCol >= 0) {
				foundList.Add(mTiles[inRowIndex, newCol]);
			}
			newCol+=2;
			if (newCol < kNumCols) {
				foundList.Add(mTiles[inRowIndex, newCol]);
			}
		}
		else {
			for (int x=0; x<3; x++)
			{
				for (int y=0; y<3; y++)
				{
					int xIdx = inRowIndex - 1 + x;
					int yIdx = inColIndex - 1 + y;
					bool bIgnore = false;
					if (xIdx == inRowIndex && yIdx == inColIndex) bIgnore = true;
					if (!bIgnore && xIdx>=0 && xIdx < kNumRows && yIdx>=0 && yIdx < kNumCols) {
						foundList.Add(mTiles[xIdx, yIdx]);
					}
				}
			}
		}
		return foundList;
	}
}
