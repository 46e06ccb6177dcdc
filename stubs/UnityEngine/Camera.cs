// Stand-in for UnityEngine.Camera (the engine is not available here): holds its settings and maps
// between screen pixels and the world as an orthographic camera does.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public Color backgroundColor = Color.black;

		/// <summary>The scene's camera: the first live, active one.</summary>
		public static Camera main
		{
			get { return FindObjectOfType<Camera>(); }
		}

		private float HalfWidth
		{
			get { return orthographicSize * Screen.width / Screen.height; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			var p = transform.position;
			return new Vector3(
				p.x + (position.x / Screen.width - 0.5f) * 2f * HalfWidth,
				p.y + (position.y / Screen.height - 0.5f) * 2f * orthographicSize,
				p.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var p = transform.position;
			return new Vector3(
				((position.x - p.x) / (2f * HalfWidth) + 0.5f) * Screen.width,
				((position.y - p.y) / (2f * orthographicSize) + 0.5f) * Screen.height,
				position.z - p.z);
		}
	}
}
