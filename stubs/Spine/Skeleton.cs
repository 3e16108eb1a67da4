// Stand-in for the Spine runtime's Skeleton, SkeletonData, Bone, Slot and Attachment: tint, clip lookup, and bones and slots of any name (no bone art).
using System;
using System.Collections.Generic;

namespace Spine {
	public class SkeletonData {
		readonly List<Animation> animations;

		internal SkeletonData (List<Animation> animations) {
			this.animations = animations;
		}

		/// <summary>Null when the skeleton has no clip of that name.</summary>
		public Animation FindAnimation (string animationName) {
			if (animationName == null) {
				throw new ArgumentNullException("animationName");
			}
			foreach (Animation animation in animations) {
				if (animation.name == animationName) {
					return animation;
				}
			}
			return null;
		}
	}

	public class Skeleton {
		readonly SkeletonData data;
		readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();
		readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();

		public float r = 1, g = 1, b = 1, a = 1;

		internal Skeleton (SkeletonData data) {
			this.data = data;
		}

		public SkeletonData Data { get { return data; } }

		/// <summary>Any name answers, with a bone at the skeleton's origin.</summary>
		public Bone FindBone (string boneName) {
			if (boneName == null) {
				throw new ArgumentNullException("boneName");
			}
			Bone bone;
			if (!bones.TryGetValue(boneName, out bone)) {
				bone = new Bone();
				bones[boneName] = bone;
			}
			return bone;
		}

		/// <summary>Any name answers; the slot keeps its state for later lookups.</summary>
		public Slot FindSlot (string slotName) {
			if (slotName == null) {
				throw new ArgumentNullException("slotName");
			}
			Slot slot;
			if (!slots.TryGetValue(slotName, out slot)) {
				slot = new Slot();
				slots[slotName] = slot;
			}
			return slot;
		}

		/// <summary>Kept on the slot; a null name clears it.</summary>
		public void SetAttachment (string slotName, string attachmentName) {
			FindSlot(slotName).Attachment = attachmentName == null ? null : new Attachment(attachmentName);
		}
	}

	public class Bone {
		internal Bone () {
		}

		public float worldX { get { return 0; } }
		public float worldY { get { return 0; } }
		public float WorldRotation { get { return 0; } }
	}

	public class Slot {
		public float a = 1;

		internal Slot () {
		}

		public Attachment Attachment { get; internal set; }
	}

	public class Attachment {
		readonly string attachmentName;

		internal Attachment (string name) {
			this.attachmentName = name;
		}

		public string Name { get { return attachmentName; } }

		public override string ToString () {
			return attachmentName;
		}
	}
}
