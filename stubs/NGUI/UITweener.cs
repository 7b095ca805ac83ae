// Stand-in for NGUI's UITweener (NGUI is not on any registry): the timing shared by the Tween* components,
// which apply the 0..1 factor it hands them.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong
	}

	public float delay;
	public float duration = 1f;
	public Style style;

	float mTime;

	/// <summary>
	/// Starts again from the beginning, delay included.
	/// </summary>
	public void Reset()
	{
		mTime = 0f;
	}

	protected abstract void OnUpdate(float factor);

	void Update()
	{
		mTime += Time.deltaTime;
		if (mTime < delay) return;
		float lFactor = duration > 0f ? (mTime - delay) / duration : 1f;
		if (style == Style.Once && lFactor >= 1f)
		{
			OnUpdate(1f);
			enabled = false;
			return;
		}
		if (style == Style.Loop)
		{
			lFactor -= Mathf.FloorToInt(lFactor);
		}
		else if (style == Style.PingPong)
		{
			lFactor -= 2 * Mathf.FloorToInt(lFactor / 2f);
			if (lFactor > 1f) lFactor = 2f - lFactor;
		}
		OnUpdate(lFactor);
	}
}
