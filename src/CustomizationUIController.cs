using UnityEngine;

/// <summary>
/// The customization screen's quest panel: the star blocks a quest paid and the three active quests.
/// </summary>
public class CustomizationUIController : MonoBehaviour
{
	public GameObject mRewardText;
	public GameObject[] mQuestLabels = new GameObject[0];

	void Start()
	{
		UpdateQuestLabels();
	}

	public void PlayQuestReward(int inReward)
	{
		mRewardText.SetActive(true);
		mRewardText.GetComponent<UILabel>().text = "+" + inReward.ToString() + " Starblocks!";
	}

	public void UpdateQuestLabels()
	{
		for (int i = 0; i < mQuestLabels.Length; i++)
		{
			Quest lQuest = SerializeManager.GetInstance().profile.GetQuestForIndex(i);
			mQuestLabels[i].GetComponent<UILabel>().text = lQuest == null ? string.Empty : lQuest.mDescription;
		}
	}
}
