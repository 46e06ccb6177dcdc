// Stand-in for UnityEngine.Behaviour (the engine is not available here): a component that can be
// enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		public bool enabled = true;

		public bool isActiveAndEnabled
		{
			get { return enabled && gameObject != null && gameObject.activeInHierarchy; }
		}
	}
}
