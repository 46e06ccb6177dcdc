// Stand-in for UnityEngine.Time (the engine is not available here): simulated; the player advances
// it frame by frame, never from the wall clock. The running totals are kept in double, as a float
// can no longer hold a frame's step after some days, and handed out as floats.
namespace UnityEngine
{
	public static class Time
	{
		internal static double totalTime;
		internal static double totalRealtime;

		public static float deltaTime { get; internal set; }
		public static float timeScale = 1f;

		public static float time
		{
			get { return (float)totalTime; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)totalRealtime; }
		}

		public static int frameCount
		{
			get { return Engine.frameCount; }
		}

		/// <summary>Back to the start of a run; the real time starts at the given lead.</summary>
		internal static void Reset(double realtimeStart)
		{
			deltaTime = 0f;
			totalTime = 0;
			totalRealtime = realtimeStart;
			timeScale = 1f;
		}
	}
}
