// Stand-in for UnityEngine.Collider2D (the engine is not available here): marks an object that
// takes touches; a disabled one takes none.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
	}
}
