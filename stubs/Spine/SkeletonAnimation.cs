// Stand-in for the Spine runtime for Unity (not available here): the component that plays a
// skeleton's animations. It draws nothing; it keeps the data asset and skin it is given, and its
// AnimationState (created on first access; 'state' is the same object) is advanced each frame by
// Time.deltaTime * timeScale.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		public string initialSkinName;
		public float timeScale = 1f;
		public bool loop;

		private global::Spine.AnimationState _state;

		public global::Spine.AnimationState AnimationState
		{
			get
			{
				// A clone made by Instantiate copies the field: it gets a state of its own.
				if (_state == null || !ReferenceEquals(_state.Owner, this))
				{
					_state = new global::Spine.AnimationState(this);
				}
				return _state;
			}
		}

		public global::Spine.AnimationState state
		{
			get { return AnimationState; }
		}

		// Rebuilds the skeleton from skeletonDataAsset and initialSkinName; with overwrite, the
		// animations playing (and their Complete handlers) are dropped.
		public void Initialize(bool overwrite)
		{
			if (overwrite || _state == null || !ReferenceEquals(_state.Owner, this))
			{
				_state = new global::Spine.AnimationState(this);
			}
		}

		private void Update()
		{
			if (_state != null && ReferenceEquals(_state.Owner, this))
			{
				_state.Update(Time.deltaTime * timeScale);
			}
		}
	}
}
