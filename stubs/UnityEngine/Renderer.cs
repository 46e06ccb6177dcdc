// Stand-in for UnityEngine.Renderer, SpriteRenderer and MeshRenderer (the engine is not available
// here): they hold what the code sets and draw nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public Material material;

		public Material sharedMaterial
		{
			get { return material; }
			set { material = value; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
	}

	public class MeshRenderer : Renderer
	{
	}
}
