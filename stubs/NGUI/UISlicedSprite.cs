// Stand-in for NGUI's UISlicedSprite (NGUI is not on any registry): only the fill-centre switch; it draws
// the plain sprite quad.
using UnityEngine;

public class UISlicedSprite : UISprite
{
	public bool fillCenter = true;

	public override void OnFill(BetterList<Vector3> inVerts, BetterList<Vector2> inUVs, BetterList<Color32> inCols)
	{
		base.OnFill(inVerts, inUVs, inCols);
	}
}
