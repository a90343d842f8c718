// Stands in for Unity's engine (UnityEngine): the engine's random numbers, seedable.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		public static int seed { set { rng = new System.Random(value); } }

		public static float value { get { return (float)rng.NextDouble(); } }

		// Both ends included, as Unity's float Range does.
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }

		// Max excluded; when max <= min, min is returned.
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

		public static Vector2 insideUnitCircle
		{
			get
			{
				double ang = rng.NextDouble() * System.Math.PI * 2, r = System.Math.Sqrt(rng.NextDouble());
				return new Vector2((float)(r * System.Math.Cos(ang)), (float)(r * System.Math.Sin(ang)));
			}
		}
	}
}
