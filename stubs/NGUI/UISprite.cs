// Stand-in for NGUI's UISprite (NGUI is not on any registry): looks its sprite up in the atlas, keeps the
// sprite's UVs and fills one quad.
using UnityEngine;

public class UISprite : UIWidget
{
	UIAtlas mAtlas;
	string mSpriteName;
	protected Rect mOuterUV;
	protected Rect mInnerUV;
	protected UIAtlas.Sprite mSprite;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set
		{
			mAtlas = value;
			UpdateUVs();
		}
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			mSpriteName = value;
			UpdateUVs();
		}
	}

	public override Texture mainTexture { get { return mAtlas != null ? mAtlas.texture : null; } }

	/// <summary>
	/// Sizes the widget to the sprite's outer rect, in pixels.
	/// </summary>
	public override void MakePixelPerfect()
	{
		if (mSprite == null) return;
		Vector3 lScale = transform.localScale;
		lScale.x = mSprite.outer.width;
		lScale.y = mSprite.outer.height;
		transform.localScale = lScale;
	}

	public override void OnFill(BetterList<Vector3> inVerts, BetterList<Vector2> inUVs, BetterList<Color32> inCols)
	{
		inVerts.Add(new Vector3(1f, 0f, 0f));
		inVerts.Add(new Vector3(1f, -1f, 0f));
		inVerts.Add(new Vector3(0f, -1f, 0f));
		inVerts.Add(new Vector3(0f, 0f, 0f));

		inUVs.Add(new Vector2(mOuterUV.xMax, mOuterUV.yMax));
		inUVs.Add(new Vector2(mOuterUV.xMax, mOuterUV.yMin));
		inUVs.Add(new Vector2(mOuterUV.xMin, mOuterUV.yMin));
		inUVs.Add(new Vector2(mOuterUV.xMin, mOuterUV.yMax));

		Color32 lColor = mAtlas != null && mAtlas.premultipliedAlpha ? NGUITools.ApplyPMA(color) : color;
		for (int i = 0; i < 4; i++) inCols.Add(lColor);
	}

	void UpdateUVs()
	{
		mSprite = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
		Texture lTexture = mainTexture;
		if (lTexture == null || mSprite == null)
		{
			mOuterUV = new Rect();
			mInnerUV = new Rect();
		}
		else
		{
			mOuterUV = ToUV(mSprite.outer, lTexture);
			mInnerUV = ToUV(mSprite.inner, lTexture);
		}
		MarkAsChanged();
	}

	/// <summary>
	/// Turns a rect in pixels, y down from the top of the texture, into UVs with y up from the bottom.
	/// </summary>
	static Rect ToUV(Rect inPixels, Texture inTexture)
	{
		float lWidth = inTexture.width;
		float lHeight = inTexture.height;
		float lXMin = inPixels.xMin / lWidth;
		float lXMax = inPixels.xMax / lWidth;
		float lYMin = 1f - inPixels.yMax / lHeight;
		float lYMax = 1f - inPixels.yMin / lHeight;
		return new Rect(lXMin, lYMin, lXMax - lXMin, lYMax - lYMin);
	}
}
