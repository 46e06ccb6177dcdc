// Stand-in for the Spine runtime (not available here): the animation state of a skeleton. Each
// track has a current entry and a queue. Every animation lasts AnimationDuration (1 s of skeleton
// time). SetAnimation clears the track's queue and replaces its current entry; AddAnimation queues
// an entry (or starts it at once on an empty track). A non-looping entry completes once and the
// next queued one starts (it holds its end otherwise); a looping one completes every cycle, and a
// queued entry follows at the end of a cycle. Complete fires at each end.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);

		// The fixed length of every animation, in seconds.
		public const float AnimationDuration = 1f;

		private readonly Dictionary<int, Track> _tracks = new Dictionary<int, Track>();

		private class Track
		{
			public TrackEntry Current;
			public readonly Queue<TrackEntry> Queue = new Queue<TrackEntry>();
		}

		internal AnimationState(object owner)
		{
			Owner = owner;
		}

		internal object Owner { get; private set; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			Track track = GetTrack(trackIndex);
			track.Queue.Clear();
			TrackEntry entry = new TrackEntry(trackIndex, animationName, loop, 0f);
			track.Current = entry;
			return entry;
		}

		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			Track track = GetTrack(trackIndex);
			TrackEntry entry = new TrackEntry(trackIndex, animationName, loop, delay);
			if (track.Current == null)
			{
				track.Current = entry;
			}
			else
			{
				track.Queue.Enqueue(entry);
			}
			return entry;
		}

		// Advances every track by delta seconds of skeleton time.
		public void Update(float delta)
		{
			if (delta <= 0f)
			{
				return;
			}
			List<int> indices = new List<int>(_tracks.Keys);
			indices.Sort();
			foreach (int index in indices)
			{
				UpdateTrack(_tracks[index], delta);
			}
		}

		private void UpdateTrack(Track track, float delta)
		{
			TrackEntry entry = track.Current;
			if (entry == null)
			{
				return;
			}
			entry.TrackTime += delta;
			while (track.Current == entry)
			{
				// The end of the cycle playing now; a non-looping entry that completed holds.
				float cycleEnd = (entry.CyclesDone + 1) * AnimationDuration;
				if (!entry.Loop && entry.CyclesDone >= 1)
				{
					cycleEnd = float.PositiveInfinity;
				}
				TrackEntry next = track.Queue.Count > 0 ? track.Queue.Peek() : null;
				float nextStart = float.PositiveInfinity;
				if (next != null)
				{
					if (next.Delay > 0f)
					{
						nextStart = next.Delay;
					}
					else if (entry.Loop)
					{
						nextStart = (entry.CyclesDone + 1) * AnimationDuration;
					}
					else
					{
						nextStart = AnimationDuration;
					}
				}
				if (entry.TrackTime < Math.Min(cycleEnd, nextStart))
				{
					return;
				}
				if (cycleEnd <= nextStart)
				{
					entry.CyclesDone++;
					entry.OnComplete();
					if (track.Current != entry)
					{
						// A handler set another animation on this track: it starts now.
						return;
					}
					if (cycleEnd < nextStart)
					{
						continue;
					}
				}
				// The next queued entry takes over, with the time left over past its start.
				float leftOver = entry.TrackTime - nextStart;
				track.Queue.Dequeue();
				track.Current = next;
				entry = next;
				entry.TrackTime = Math.Max(0f, leftOver);
			}
		}

		private Track GetTrack(int trackIndex)
		{
			Track track;
			if (!_tracks.TryGetValue(trackIndex, out track))
			{
				track = new Track();
				_tracks[trackIndex] = track;
			}
			return track;
		}
	}
}
