// Stand-in for the Spine runtime's SkeletonAnimation component: a skeleton and its AnimationState, built on wake from a SkeletonDataAsset and advanced every frame.
using System.Collections.Generic;
using UnityEngine;
using Spine;

public class SkeletonAnimation : MonoBehaviour {
	public SkeletonDataAsset skeletonDataAsset;
	/// <summary>The inspector's starting clip, set on track 0 on wake; none when empty.</summary>
	public string _animationName;
	public bool loop = true;
	public float timeScale = 1;

	public Skeleton skeleton;
	public Spine.AnimationState state;

	/// <summary>Track 0's current clip, or null.</summary>
	public string AnimationName {
		get {
			if (state == null) {
				return null;
			}
			TrackEntry entry = state.GetCurrent(0);
			return entry == null ? null : entry.animation.name;
		}
	}

	void Awake () {
		SkeletonData data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData() : new SkeletonData(new List<Spine.Animation>());
		skeleton = new Skeleton(data);
		state = new Spine.AnimationState(data);
		if (!string.IsNullOrEmpty(_animationName)) {
			state.SetAnimation(0, _animationName, loop);
		}
	}

	void Update () {
		state.Update(Time.deltaTime * timeScale);
	}
}
