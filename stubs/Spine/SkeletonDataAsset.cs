// Stand-in for the Spine runtime's SkeletonDataAsset: one character's clips (name, duration, events), filled by the host in place of the exported skeleton.
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine;

public class SkeletonDataAsset : ScriptableObject {
	[Serializable]
	public class Clip {
		public string name;
		public float duration;
		/// <summary>Seconds from the clip's start at which an event fires, in any order.</summary>
		public float[] eventTimes = new float[0];
		/// <summary>The name of the event at the same index of eventTimes; "event" where missing.</summary>
		public string[] eventNames = new string[0];
	}

	public List<Clip> clips = new List<Clip>();

	/// <summary>A fresh skeleton data from the clips as they are now.</summary>
	internal SkeletonData GetSkeletonData () {
		List<Spine.Animation> animations = new List<Spine.Animation>();
		foreach (Clip clip in clips) {
			if (clip == null) {
				continue;
			}
			float[] times = clip.eventTimes ?? new float[0];
			string[] names = clip.eventNames ?? new string[0];
			int[] order = new int[times.Length];
			for (int i = 0; i < order.Length; i++) {
				order[i] = i;
			}
			// A stable sort, so events at the same time fire in the order given.
			Array.Sort(order, (x, y) => times[x] != times[y] ? times[x].CompareTo(times[y]) : x.CompareTo(y));
			float[] sortedTimes = new float[order.Length];
			Spine.Event[] events = new Spine.Event[order.Length];
			for (int i = 0; i < order.Length; i++) {
				int k = order[i];
				sortedTimes[i] = times[k];
				string eventName = k < names.Length && names[k] != null ? names[k] : "event";
				events[i] = new Spine.Event(new EventData(eventName));
			}
			animations.Add(new Spine.Animation(clip.name, clip.duration, sortedTimes, events));
		}
		return new SkeletonData(animations);
	}
}
