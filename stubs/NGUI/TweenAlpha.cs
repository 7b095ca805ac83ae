// Stand-in for NGUI's TweenAlpha (NGUI is not on any registry): fades the widget on its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor)
	{
		UIWidget lWidget = GetComponent<UIWidget>();
		if (lWidget != null) lWidget.alpha = from + (to - from) * factor;
	}
}
