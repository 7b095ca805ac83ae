// Stand-in for NGUI's NGUITools (NGUI is not on any registry): only the colour helper the scripts use.
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// Premultiplies the colour by its alpha.
	/// </summary>
	public static Color ApplyPMA(Color inColor)
	{
		inColor.r *= inColor.a;
		inColor.g *= inColor.a;
		inColor.b *= inColor.a;
		return inColor;
	}
}
