// Stand-in for the Spine runtime for Unity (not available here): the skeleton data asset that
// prefabs and definitions point at. It holds no skeleton; animations are timed by AnimationState.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonDataAsset : ScriptableObject
	{
	}
}
