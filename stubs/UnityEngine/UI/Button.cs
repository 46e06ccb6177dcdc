// Stand-in for UnityEngine.UI.Button (the engine is not available here): the player's `call`
// command stands for its click.
namespace UnityEngine.UI
{
	public class Button : Behaviour
	{
		public bool interactable = true;
	}
}
