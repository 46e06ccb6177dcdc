// Stand-in for UnityEngine.TextMesh (the engine is not available here): a 3D text holding its
// text and colour.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}
}
