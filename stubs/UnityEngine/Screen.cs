// Stand-in for UnityEngine.Screen (the engine is not available here): a fixed portrait phone size.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width
		{
			get { return 720; }
		}

		public static int height
		{
			get { return 1280; }
		}
	}
}
