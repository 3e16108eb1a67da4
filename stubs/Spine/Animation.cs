// Stand-in for the Spine runtime's Animation and Event: a clip's name, length and event times, with no timelines.

namespace Spine {
	public class Animation {
		readonly string clipName;
		readonly float clipDuration;
		/// <summary>Event times, in order.</summary>
		internal readonly float[] eventTimes;

		internal Animation (string name, float duration, float[] eventTimes) {
			this.clipName = name;
			this.clipDuration = duration;
			this.eventTimes = eventTimes;
		}

		public string name { get { return clipName; } }
		public float duration { get { return clipDuration; } }

		public override string ToString () {
			return clipName;
		}
	}

	/// <summary>An event a clip fires at its time; the scripts read nothing of it.</summary>
	public class Event {
	}
}
