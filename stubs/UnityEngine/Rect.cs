// Stand-in for UnityEngine.Rect.
namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float inX, float inY, float inWidth, float inHeight)
		{
			x = inX;
			y = inY;
			width = inWidth;
			height = inHeight;
		}

		/// <summary>
		/// These are read-only here. Unity's Rect also lets xMin, yMin, xMax and yMax be set, which
		/// moves that edge and resizes the rect.
		/// </summary>
		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }

		public static bool operator ==(Rect a, Rect b)
		{
			return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
		}

		public static bool operator !=(Rect a, Rect b)
		{
			return !(a == b);
		}
	}
}
