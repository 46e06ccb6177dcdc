// Stand-in for the Spine runtime (not available here): an animation of a skeleton, known here by
// its name only; every animation lasts AnimationState.AnimationDuration.
namespace Spine
{
	public class Animation
	{
		internal Animation(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
