// Stand-in for UnityEngine.UI.Graphic (the engine is not available here): a UI element's colour
// and material; nothing is drawn.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public Material material;

		/// <summary>Plain: the alpha is set at once, clamped to 0..1.</summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			color = new Color(color.r, color.g, color.b, Mathf.Clamp01(alpha));
		}
	}
}
