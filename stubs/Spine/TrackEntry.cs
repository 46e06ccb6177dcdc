// Stand-in for the Spine runtime (not available here): one animation set or queued on a track of
// an AnimationState. Complete fires at each end of it (each cycle of a looping one).
using System;
using UnityEngine;

namespace Spine
{
	public class TrackEntry
	{
		internal TrackEntry(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackIndex = trackIndex;
			Animation = new Animation(animationName);
			Loop = loop;
			Delay = delay;
		}

		public event AnimationState.TrackEntryDelegate Complete;

		public Animation Animation { get; private set; }

		public bool Loop { get; set; }

		internal int TrackIndex;

		// Seconds after the previous entry started; 0 or less: when the previous one ends.
		internal float Delay;

		// Seconds this entry has played since it became the track's current one.
		internal float TrackTime;

		internal int CyclesDone;

		// Each handler runs even when an earlier one throws; the exception is logged.
		internal void OnComplete()
		{
			AnimationState.TrackEntryDelegate handlers = Complete;
			if (handlers == null)
			{
				return;
			}
			foreach (Delegate handler in handlers.GetInvocationList())
			{
				try
				{
					((AnimationState.TrackEntryDelegate)handler)(this);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
