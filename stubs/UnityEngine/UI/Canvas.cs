// Stand-in for UnityEngine.Canvas (the engine is not available here): the root of a UI tree.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}
}
