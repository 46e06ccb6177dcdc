// Stand-in for UnityEngine.UI.Text (the engine is not available here): holds the text shown.
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		public string text = string.Empty;
	}
}
