// Stand-in for UnityEngine.Color and Color32.
namespace UnityEngine
{
	/// <summary>
	/// Unity's Color also has a three-float constructor that sets alpha to 1, which this stub
	/// lacks.
	/// </summary>
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float inR, float inG, float inB, float inA)
		{
			r = inR;
			g = inG;
			b = inB;
			a = inA;
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static implicit operator Color32(Color c)
		{
			return new Color32((byte)Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255f), (byte)Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255f),
				(byte)Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255f), (byte)Mathf.RoundToInt(Mathf.Clamp01(c.a) * 255f));
		}
	}

	/// <summary>
	/// Unity converts a Color32 implicitly back to Color. This stub offers only the Color to
	/// Color32 direction.
	/// </summary>
	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte inR, byte inG, byte inB, byte inA)
		{
			r = inR;
			g = inG;
			b = inB;
			a = inA;
		}
	}
}
