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

    /// <summary>
    /// A LevelUpController must sit exactly four parents up, or this click throws.
    /// </summary>
    void OnClick()
    {
        (
                    (
                        (
                            (
                                (transform.parent.parent as Transform).parent as Transform
                            ).parent as Transform
                        ) as Transform
                    ) as Transform
                ).GetComponent<LevelUpController>().SelectIndex(mLevelUpIndex);
    }
}
