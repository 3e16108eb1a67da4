// Stand-in for the Spine runtime's AnimationState and TrackEntry: tracks of clips advanced by Update, with Start, End and Event callbacks.
using System;
using System.Collections.Generic;
using System.Text;

namespace Spine {
	public class AnimationState {
		public delegate void StartEndDelegate (AnimationState state, int trackIndex);
		public delegate void EventDelegate (AnimationState state, int trackIndex, Event e);

		public event StartEndDelegate Start;
		public event StartEndDelegate End;
		public event EventDelegate Event;

		class Track {
			public TrackEntry current;
			public readonly List<TrackEntry> queue = new List<TrackEntry>();
		}

		readonly SkeletonData data;
		readonly List<Track> tracks = new List<Track>();

		internal AnimationState (SkeletonData data) {
			this.data = data;
		}

		public TrackEntry GetCurrent (int trackIndex) {
			if (trackIndex < 0 || trackIndex >= tracks.Count) {
				return null;
			}
			return tracks[trackIndex].current;
		}

		/// <summary>
		/// Ends the current entry (End fires while it is still current), clears the queue, then
		/// makes the new entry current (Start fires).
		/// </summary>
		public TrackEntry SetAnimation (int trackIndex, string animationName, bool loop) {
			TrackEntry entry = new TrackEntry(Find(animationName), loop, 0);
			Track track = Expand(trackIndex);
			// A handler may set another clip from End; that one is ended too, so this call wins.
			while (track.current != null && !track.current.ended) {
				track.current.ended = true;
				FireStartEnd(End, trackIndex);
			}
			track.queue.Clear();
			track.current = entry;
			FireStartEnd(Start, trackIndex);
			return entry;
		}

		/// <summary>
		/// Queues the clip to start when the last queued entry (or the current one) ends, or
		/// finishes the loop it is in, plus delay. On an empty track it starts at once.
		/// </summary>
		public TrackEntry AddAnimation (int trackIndex, string animationName, bool loop, float delay) {
			TrackEntry entry = new TrackEntry(Find(animationName), loop, delay);
			Track track = Expand(trackIndex);
			if (track.current == null) {
				track.current = entry;
				FireStartEnd(Start, trackIndex);
				return entry;
			}
			track.queue.Add(entry);
			if (track.queue.Count == 1) {
				entry.startAt = EndOfPass(track.current) + delay;
			}
			return entry;
		}

		/// <summary>
		/// Advances every track by delta seconds: fires the events passed, and moves to queued
		/// entries whose start has come, carrying the time left over into them.
		/// </summary>
		public void Update (float delta) {
			for (int i = 0; i < tracks.Count; i++) {
				Track track = tracks[i];
				TrackEntry entry = track.current;
				if (entry == null) {
					continue;
				}
				entry.lastTime = entry.time;
				entry.time += delta;
				while (true) {
					TrackEntry next = track.queue.Count > 0 ? track.queue[0] : null;
					if (next == null || entry.time < next.startAt) {
						// A non-looping clip that reaches its end with nothing queued ends there (End
						// fires once) and stays current.
						if (FireEvents(i, entry, entry.time) && next == null && !entry.loop && !entry.ended && entry.time >= entry.animation.duration) {
							entry.ended = true;
							FireStartEnd(End, i);
						}
						break;
					}
					// A handler that sets another clip takes over the track.
					if (!FireEvents(i, entry, next.startAt)) {
						break;
					}
					float overflow = entry.time - next.startAt;
					track.queue.Remove(next);
					if (!entry.ended) {
						entry.ended = true;
						FireStartEnd(End, i);
						if (track.current != entry) {
							break;
						}
					}
					next.lastTime = 0;
					next.time = overflow;
					track.current = next;
					FireStartEnd(Start, i);
					if (track.current != next) {
						break;
					}
					if (track.queue.Count > 0) {
						track.queue[0].startAt = EndOfPass(next) + track.queue[0].delay;
					}
					entry = next;
				}
			}
		}

		/// <summary>
		/// The time, on the entry's own clock, at which a clip queued after it may start: the end
		/// of a non-looping clip (now, if it is already over), or the end of the loop in progress.
		/// </summary>
		static float EndOfPass (TrackEntry entry) {
			float duration = entry.animation.duration;
			if (!entry.loop || duration <= 0) {
				return Math.Max(duration, entry.time);
			}
			return ((float)Math.Floor(entry.time / duration) + 1) * duration;
		}

		/// <summary>
		/// Fires the entry's events whose time lies in [lastTime, until), loop after loop. Returns
		/// false when a handler replaced the entry, which stops the rest.
		/// </summary>
		bool FireEvents (int trackIndex, TrackEntry entry, float until) {
			Animation animation = entry.animation;
			float from = entry.lastTime;
			if (animation.eventTimes.Length == 0 || until <= from) {
				return true;
			}
			float duration = animation.duration;
			if (entry.loop && duration > 0) {
				int last = (int)Math.Floor(until / duration);
				for (int k = (int)Math.Floor(from / duration); k <= last; k++) {
					for (int j = 0; j < animation.eventTimes.Length; j++) {
						float t = k * duration + animation.eventTimes[j];
						if (t >= from && t < until && !FireEvent(trackIndex, entry)) {
							return false;
						}
					}
				}
			} else {
				for (int j = 0; j < animation.eventTimes.Length; j++) {
					float t = animation.eventTimes[j];
					if (t >= from && t < until && t <= duration && !FireEvent(trackIndex, entry)) {
						return false;
					}
				}
			}
			return true;
		}

		bool FireEvent (int trackIndex, TrackEntry entry) {
			EventDelegate handler = Event;
			if (handler != null) {
				handler(this, trackIndex, new Event());
			}
			return tracks[trackIndex].current == entry;
		}

		void FireStartEnd (StartEndDelegate handler, int trackIndex) {
			if (handler != null) {
				handler(this, trackIndex);
			}
		}

		Animation Find (string animationName) {
			Animation animation = data.FindAnimation(animationName);
			if (animation == null) {
				throw new ArgumentException("Animation not found: " + animationName);
			}
			return animation;
		}

		Track Expand (int trackIndex) {
			if (trackIndex < 0) {
				throw new ArgumentOutOfRangeException("trackIndex", "trackIndex must be >= 0.");
			}
			while (tracks.Count <= trackIndex) {
				tracks.Add(new Track());
			}
			return tracks[trackIndex];
		}

		public override string ToString () {
			StringBuilder buffer = new StringBuilder();
			foreach (Track track in tracks) {
				if (track.current == null) {
					continue;
				}
				if (buffer.Length > 0) {
					buffer.Append(", ");
				}
				buffer.Append(track.current.ToString());
			}
			return buffer.Length == 0 ? "<none>" : buffer.ToString();
		}
	}

	public class TrackEntry {
		readonly Animation clip;
		internal readonly bool loop;
		internal readonly float delay;
		internal float time, lastTime;
		/// <summary>When the entry is first in the queue: its predecessor's time at which it starts.</summary>
		internal float startAt;
		internal bool ended;

		internal TrackEntry (Animation animation, bool loop, float delay) {
			this.clip = animation;
			this.loop = loop;
			this.delay = delay;
		}

		public Animation animation { get { return clip; } }

		public override string ToString () {
			return clip.name;
		}
	}
}
