// Stand-in for UnityEngine.Vector2 and Vector3.
namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float inX, float inY, float inZ)
		{
			x = inX;
			y = inY;
			z = inZ;
		}

		public Vector3(float inX, float inY) : this(inX, inY, 0f)
		{
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		/// <summary>
		/// Only Vector3 * float is defined here. Unity also has float * Vector3, division by a
		/// float and unary minus.
		/// </summary>
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		/// <summary>
		/// Unclamped: t outside 0..1 goes past the ends.
		/// </summary>
		public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * t;
		}

		public override string ToString()
		{
			return "(" + x.ToString("0.0") + ", " + y.ToString("0.0") + ", " + z.ToString("0.0") + ")";
		}
	}

	/// <summary>
	/// Unity converts implicitly between Vector2 and Vector3. This stub has no such conversion, so
	/// each value must be built by hand.
	/// </summary>
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float inX, float inY)
		{
			x = inX;
			y = inY;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
	}
}
