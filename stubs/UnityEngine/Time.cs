// Stand-in for UnityEngine.Time (the engine is not available here): simulated; the player advances
// it frame by frame, never from the wall clock.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale = 1f;

		public static int frameCount
		{
			get { return Engine.frameCount; }
		}

		internal static void Reset()
		{
			deltaTime = 0f;
			time = 0f;
			realtimeSinceStartup = 0f;
			timeScale = 1f;
		}
	}
}
