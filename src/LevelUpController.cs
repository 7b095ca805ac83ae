using UnityEngine;

/// <summary>
/// The level-up dialogue: one of four stats (strength, magic, agility, vitality) is chosen and raised.
/// </summary>
public class LevelUpController : MonoBehaviour
{
	public LevelUpButton[] mLevelUpButtons = new LevelUpButton[0];
	private int mSelectedIndex = 0;

	public void SelectIndex(int inIndex)
	{
		mSelectedIndex = inIndex;
		foreach (LevelUpButton lButton in mLevelUpButtons)
		{
			lButton.mbSelected = lButton.mLevelUpIndex == inIndex;
		}
	}

	public void FinishLevelUp()
	{
		Player lPlayer = Player.GetInstance();
		switch (mSelectedIndex)
		{
			case 0:
				lPlayer.mStrength++;
				break;
			case 1:
				lPlayer.mMagic++;
				break;
			case 2:
				lPlayer.mAgility++;
				break;
			default:
				lPlayer.mVitality++;
				break;
		}
		lPlayer.RecalculateStats();
		gameObject.SetActive(false);
		// A victory or quest banner still running, or an open town, unpauses the board when it ends.
		Grid lGrid = Grid.GetInstance();
		bool lbVictoryPending = lPlayer.inBattle && Enemy.GetInstance().health <= 0;
		if (!lbVictoryPending && !lGrid.mQuestText.activeSelf && !InGameUIController.GetInstance().mNPCGroup.activeSelf)
		{
			lGrid.Pause(false);
		}
	}
}
