// Stand-in for NGUI's TweenColor (NGUI is not on any registry): blends the colour of the widget on its
// object.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor)
	{
		UIWidget lWidget = GetComponent<UIWidget>();
		if (lWidget != null) lWidget.color = Color.Lerp(from, to, factor);
	}
}
