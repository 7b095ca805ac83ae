// Stand-in for NGUI's UISlider (NGUI is not on any registry): a 0..1 value that tells the event receiver
// when it changes; there is no bar to drag.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	float mValue = 1f;

	/// <summary>
	/// Clamped to 0..1. A change sends functionName, with the new value, to eventReceiver.
	/// </summary>
	public float sliderValue
	{
		get { return mValue; }
		set
		{
			float lValue = Mathf.Clamp01(value);
			if (lValue == mValue) return;
			mValue = lValue;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, mValue);
		}
	}
}
