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
	}

	public List<Clip> clips = new List<Clip>();

	/// <summary>A fresh skeleton data from the clips as they are now.</summary>
	internal SkeletonData GetSkeletonData () {
		List<Spine.Animation> animations = new List<Spine.Animation>();
		foreach (Clip clip in clips) {
			if (clip == null) {
				continue;
			}
			float[] sortedTimes = (float[])(clip.eventTimes ?? new float[0]).Clone();
			Array.Sort(sortedTimes);
			animations.Add(new Spine.Animation(clip.name, clip.duration, sortedTimes));
		}
		return new SkeletonData(animations);
	}
}
