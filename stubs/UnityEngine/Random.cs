// Stand-in for UnityEngine.Random; Engine.Seed makes its rolls repeatable.
namespace UnityEngine
{
	public static class Random
	{
		/// <summary>
		/// The upper bound is excluded.
		/// </summary>
		public static int Range(int inMin, int inMax)
		{
			return inMax <= inMin ? inMin : Engine.sRandom.Next(inMin, inMax);
		}

		/// <summary>
		/// Both bounds are included.
		/// </summary>
		public static float Range(float inMin, float inMax)
		{
			return inMin + (float)Engine.sRandom.NextDouble() * (inMax - inMin);
		}
	}
}
