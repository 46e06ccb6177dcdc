// Stand-in for UnityEngine.Input (the engine is not available here): the pointer, set by the
// player.
namespace UnityEngine
{
	public static class Input
	{
		internal static bool pressed;

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetMouseButton(int button)
		{
			return button == 0 && pressed;
		}

		/// <summary>The player moves the pointer and presses or lets go.</summary>
		public static void SetPointer(Vector2 position, bool down)
		{
			mousePosition = position;
			pressed = down;
		}
	}
}
