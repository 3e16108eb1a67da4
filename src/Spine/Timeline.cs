/*
 * Contract that applies a timeline to a Skeleton between two times, collects fired events and
 * blends by alpha.
 */
namespace Spine {
	public interface Timeline {
		void Apply(Skeleton skeleton, float lastTime, float time, System.Collections.Generic.List<Event> firedEvents, float alpha);
	}
}
