// Stand-in for UnityEngine.Random (the engine is not available here): the members the game's scripts call.
using System;

namespace UnityEngine
{
	/// <summary>Unity's ranges over a System.Random: seedable, so the same seed gives the same sequence.</summary>
	public static class Random
	{
		// value draws one of 2^24 + 1 evenly spaced floats from 0 to 1, both ends included.
		const int Steps = 1 << 24;

		static System.Random generator = new System.Random();

		/// <summary>Starts the sequence again from the seed.</summary>
		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		/// <summary>A number from 0 to 1, both included.</summary>
		public static float value => generator.Next(0, Steps + 1) / (float)Steps;

		/// <summary>A whole number from min up to but not including max; min if max is not above min.</summary>
		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return generator.Next(min, max);
		}

		/// <summary>A number from min to max, both included.</summary>
		public static float Range(float min, float max)
		{
			float f = min + (max - min) * value;
			float low = Math.Min(min, max);
			float high = Math.Max(min, max);
			return Math.Clamp(f, low, high);
		}
	}
}
