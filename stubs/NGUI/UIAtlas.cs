// Stand-in for NGUI's UIAtlas (NGUI is not on any registry): a texture and the named sprite rects on it.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name;
		public Rect outer;
		public Rect inner;
	}

	public float pixelSize = 1f;
	public bool premultipliedAlpha;
	public Texture texture;
	public List<Sprite> spriteList = new List<Sprite>();

	public Sprite GetSprite(string inName)
	{
		foreach (Sprite lSprite in spriteList)
		{
			if (lSprite.name == inName) return lSprite;
		}
		return null;
	}
}
