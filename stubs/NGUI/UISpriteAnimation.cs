// Stand-in for NGUI's UISpriteAnimation (NGUI is not on any registry), with this game's additions: a play
// count, deactivation when it finishes, and a pause switch.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = string.Empty;
	public bool loop = true;
	public int playCount = 1;
	public bool disableOnFinish;
	public bool paused;

	List<string> mFrames = new List<string>();
	float mDelta;
	int mIndex;
	int mPlays;
	bool mbPlaying;

	public bool isPlaying { get { return mbPlaying; } }

	void OnEnable()
	{
		Reset();
	}

	/// <summary>
	/// Takes the atlas sprites whose names start with namePrefix, sorted by name, and plays them from the
	/// first, with no plays counted yet.
	/// </summary>
	public void Reset()
	{
		mFrames.Clear();
		UISprite lSprite = GetComponent<UISprite>();
		if (lSprite != null && lSprite.atlas != null)
		{
			foreach (UIAtlas.Sprite lFrame in lSprite.atlas.spriteList)
			{
				if (lFrame.name.StartsWith(namePrefix, StringComparison.Ordinal)) mFrames.Add(lFrame.name);
			}
			mFrames.Sort(string.CompareOrdinal);
		}
		mDelta = 0f;
		mIndex = 0;
		mPlays = 0;
		mbPlaying = true;
		if (mFrames.Count > 0) lSprite.spriteName = mFrames[0];
	}

	void Update()
	{
		if (paused || !mbPlaying) return;
		if (mFrames.Count == 0)
		{
			Finish();
			return;
		}
		if (framesPerSecond <= 0) return;
		float lRate = 1f / framesPerSecond;
		mDelta += Time.deltaTime;
		while (mDelta >= lRate)
		{
			mDelta -= lRate;
			if (++mIndex >= mFrames.Count)
			{
				mIndex = 0;
				if (!loop && ++mPlays >= playCount)
				{
					Finish();
					return;
				}
			}
			GetComponent<UISprite>().spriteName = mFrames[mIndex];
		}
	}

	void Finish()
	{
		mbPlaying = false;
		if (disableOnFinish) gameObject.SetActive(false);
	}
}
