// Stand-in for NGUI's UIButtonActivate (NGUI is not on any registry): a click shows or hides its target.
using UnityEngine;

public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	void OnClick()
	{
		if (target != null) target.SetActive(state);
	}
}
