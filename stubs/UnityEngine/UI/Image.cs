// Stand-in for UnityEngine.UI.Image (the engine is not available here): holds its sprite and fill.
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}
}
