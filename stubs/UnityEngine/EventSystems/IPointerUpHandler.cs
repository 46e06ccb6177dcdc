// Stand-in for UnityEngine.EventSystems' pointer-up handler (the engine is not available here).
namespace UnityEngine.EventSystems
{
	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public class PointerEventData
	{
		public Vector2 position;
	}
}
