// Stand-in for UnityEngine.MonoBehaviour (the engine is not available here): a script whose Awake,
// Start, Update and other messages the engine's frame loop calls, and which runs coroutines.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Engine.StopCoroutine(routine);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutinesOf(this);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
