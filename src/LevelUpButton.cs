/*
 * When clicked, the button sends its level-up index to a LevelUpController.
 */
using UnityEngine;

public class LevelUpButton : MonoBehaviour
{
    public bool mbSelected;
    public int mLevelUpIndex = -1;

    void Start()
    {

    }

    void Update()
    {

    }

    void OnClick()
    {
        // The controller must sit exactly four ancestors above this button.
        transform.parent.parent.parent.parent.GetComponent<LevelUpController>().SelectIndex(mLevelUpIndex);
    }
}
