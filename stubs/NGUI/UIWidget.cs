// Stand-in for NGUI's UIWidget (NGUI is not on any registry): the colour, pivot and geometry hooks that
// sprites and labels share. Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}

	Color mColor = Color.white;
	Pivot mPivot = Pivot.Center;

	public Color color
	{
		get { return mColor; }
		set
		{
			mColor = value;
			MarkAsChanged();
		}
	}

	public float alpha
	{
		get { return mColor.a; }
		set
		{
			Color lColor = mColor;
			lColor.a = value;
			color = lColor;
		}
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			mPivot = value;
			MarkAsChanged();
		}
	}

	public virtual Texture mainTexture { get { return null; } }

	public Transform cachedTransform { get { return transform; } }

	/// <summary>
	/// Nothing is drawn here, so there is no mesh to rebuild.
	/// </summary>
	public virtual void MarkAsChanged()
	{
	}

	public virtual void MakePixelPerfect()
	{
	}

	public virtual void OnFill(BetterList<Vector3> inVerts, BetterList<Vector2> inUVs, BetterList<Color32> inCols)
	{
	}
}
