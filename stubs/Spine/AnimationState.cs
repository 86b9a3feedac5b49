// Stand-in for the Spine runtime's animation playback (AnimationState, TrackEntry, Animation, Event): timing and events only, no pose.
using System;

namespace Spine {
	public class EventData {
		public string Name;
		public int Int;
		public float Float;
		public string String;
		public EventData(string name) { Name = name; }
		public override string ToString() { return Name; }
	}

	public class Event {
		public EventData Data;
		public float Time;
		public int Int;
		public float Float;
		public string String;
		public Event(float time, EventData data) { Time = time; Data = data; Int = data.Int; Float = data.Float; String = data.String; }
		public override string ToString() { return Data.Name; }
	}

	public interface Timeline { }

	/// <summary>Keys events at times in an animation; the only timeline this stand-in plays.</summary>
	public class EventTimeline : Timeline {
		public float[] Frames;
		public Event[] Events;
		public EventTimeline(int frameCount) { Frames = new float[frameCount]; Events = new Event[frameCount]; }
		public void SetFrame(int frameIndex, Event e) { Frames[frameIndex] = e.Time; Events[frameIndex] = e; }
	}

	public class Animation {
		public string Name;
		public float Duration;
		public ExposedList<Timeline> Timelines;
		public Animation(string name, ExposedList<Timeline> timelines, float duration) { Name = name; Timelines = timelines; Duration = duration; }
		public override string ToString() { return Name; }
	}

	public class AnimationStateData {
		public SkeletonData SkeletonData;
		public float DefaultMix;
		readonly System.Collections.Generic.Dictionary<(Animation, Animation), float> mixes = new System.Collections.Generic.Dictionary<(Animation, Animation), float>();
		public AnimationStateData(SkeletonData skeletonData) { SkeletonData = skeletonData; }
		public void SetMix(string from, string to, float duration) { SetMix(SkeletonData.FindAnimation(from), SkeletonData.FindAnimation(to), duration); }
		public void SetMix(Animation from, Animation to, float duration) { mixes[(from, to)] = duration; }
		public float GetMix(Animation from, Animation to) { float d; return mixes.TryGetValue((from, to), out d) ? d : DefaultMix; }
	}

	public class TrackEntry {
		public event AnimationState.TrackEntryDelegate Start, Interrupt, End, Dispose, Complete;
		public event AnimationState.TrackEntryEventDelegate Event;

		public Animation Animation;
		public TrackEntry Next;
		public int TrackIndex;
		public bool Loop;
		public float Delay, TrackTime, TimeScale = 1, Alpha = 1, MixDuration;
		public float TrackEnd = float.MaxValue;
		internal float trackLast = -1;

		public float AnimationTime {
			get {
				float d = Animation.Duration;
				if (Loop) return d == 0 ? 0 : TrackTime % d;
				return Math.Min(TrackTime, d);
			}
		}
		public bool IsComplete { get { return TrackTime >= Animation.Duration; } }

		internal void OnStart() { if (Start != null) Start(this); }
		internal void OnInterrupt() { if (Interrupt != null) Interrupt(this); }
		internal void OnEnd() { if (End != null) End(this); }
		internal void OnDispose() { if (Dispose != null) Dispose(this); }
		internal void OnComplete() { if (Complete != null) Complete(this); }
		internal void OnEvent(Event e) { if (Event != null) Event(this, e); }
		public override string ToString() { return Animation == null ? "<none>" : Animation.Name; }
	}

	/// <summary>
	/// Plays animations by time only: Update advances each track, raises Event for keyed events
	/// passed, Complete at each end of the animation (each loop), and moves on to a queued entry
	/// once its delay is reached. A replaced entry gets Interrupt, End and Dispose; the new one Start.
	/// Mixing is recorded but not blended.
	/// </summary>
	public class AnimationState {
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);
		public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);
		public event TrackEntryDelegate Start, Interrupt, End, Dispose, Complete;
		public event TrackEntryEventDelegate Event;

		public AnimationStateData Data;
		public ExposedList<TrackEntry> Tracks = new ExposedList<TrackEntry>();
		public float TimeScale = 1;

		public AnimationState(AnimationStateData data) { Data = data; }

		public TrackEntry GetCurrent(int trackIndex) { return trackIndex < Tracks.Count ? Tracks.Items[trackIndex] : null; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) {
			Animation a = Data.SkeletonData.FindAnimation(animationName);
			if (a == null) throw new ArgumentException("Animation not found: " + animationName, "animationName");
			return SetAnimation(trackIndex, a, loop);
		}
		public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop) {
			TrackEntry entry = newEntry(trackIndex, animation, loop);
			setCurrent(trackIndex, entry);
			return entry;
		}

		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay) {
			Animation a = Data.SkeletonData.FindAnimation(animationName);
			if (a == null) throw new ArgumentException("Animation not found: " + animationName, "animationName");
			return AddAnimation(trackIndex, a, loop, delay);
		}
		public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay) {
			TrackEntry last = GetCurrent(trackIndex);
			while (last != null && last.Next != null) last = last.Next;
			TrackEntry entry = newEntry(trackIndex, animation, loop);
			if (last == null) {
				setCurrent(trackIndex, entry);
			} else {
				last.Next = entry;
				if (delay <= 0) {
					// Start when the last entry ends (its current loop, for a looping one).
					float d = last.Animation.Duration;
					// Spine also subtracts the mix duration from this delay, and a non-looping
					// entry there waits at least its current track time; neither is done here.
					// Example: a looping last entry of duration 1 at TrackTime 2.4 gives delay 1 *
					// (1 + 2) = 3, so the new entry takes over once the last one reaches TrackTime
					// 3.
					if (d != 0) delay += last.Loop ? d * (1 + (int)(last.TrackTime / d)) : d;
					else delay = 0;
				}
			}
			entry.Delay = delay;
			return entry;
		}

		public void ClearTracks() { for (int i = 0; i < Tracks.Count; i++) ClearTrack(i); Tracks.Count = 0; }
		public void ClearTrack(int trackIndex) {
			TrackEntry current = GetCurrent(trackIndex);
			if (current == null) return;
			Tracks.Items[trackIndex] = null;
			end(current, false);
		}

		/// <summary>
		/// Event and Complete are raised here in Update, and Apply does nothing. In the Spine
		/// runtime, Update only advances tracks and queued entries, while events and Complete fire
		/// from Apply.
		/// </summary>
		public void Update(float delta) {
			delta *= TimeScale;
			for (int i = 0; i < Tracks.Count; i++) {
				TrackEntry current = Tracks.Items[i];
				if (current == null) continue;
				float d = delta * current.TimeScale;
				if (current.Delay > 0) {
					current.Delay -= d;
					if (current.Delay > 0) continue;
					d = -current.Delay;
					current.Delay = 0;
				}
				current.TrackTime += d;
				raise(current);
				TrackEntry next = current.Next;
				if (next != null && current.TrackTime - next.Delay >= 0) {
					next.TrackTime = (current.TrackTime - next.Delay) * next.TimeScale;
					next.Delay = 0;
					current.Next = null;
					setCurrent(i, next);
					raise(next);
				} else if (next == null && current.TrackTime >= current.TrackEnd) {
					Tracks.Items[i] = null;
					end(current, false);
				}
			}
		}

		/// <summary>The pose is not computed: nothing to apply.</summary>
		public bool Apply(Skeleton skeleton) { return true; }

		TrackEntry newEntry(int trackIndex, Animation animation, bool loop) {
			if (animation == null) throw new ArgumentNullException("animation");
			// MixDuration is always DefaultMix here. Spine takes it from AnimationStateData.GetMix
			// for the previous entry's animation and this one, so mixes set with SetMix do not
			// affect entries in this stub.
			return new TrackEntry { TrackIndex = trackIndex, Animation = animation, Loop = loop, MixDuration = Data.DefaultMix };
		}

		void setCurrent(int index, TrackEntry entry) {
			if (index >= Tracks.Count) { Tracks.EnsureCapacity(index + 1); Tracks.Count = index + 1; }
			TrackEntry from = Tracks.Items[index];
			Tracks.Items[index] = entry;
			// The replaced entry is interrupted, ended and disposed at once. In Spine it keeps
			// playing as the mix source, and its End and Dispose come once the mix is done.
			if (from != null) end(from, true);
			entry.OnStart();
			if (Start != null) Start(entry);
		}

		void end(TrackEntry entry, bool interrupt) {
			if (interrupt) { entry.OnInterrupt(); if (Interrupt != null) Interrupt(entry); }
			entry.OnEnd(); if (End != null) End(entry);
			for (TrackEntry n = entry.Next; n != null; n = n.Next) { n.OnDispose(); if (Dispose != null) Dispose(n); }
			entry.Next = null;
			entry.OnDispose(); if (Dispose != null) Dispose(entry);
		}

		// Raises the events keyed between the last update's track time and now, then Complete
		// for an end of the animation passed.
		void raise(TrackEntry e) {
			float from = e.trackLast, to = e.TrackTime, dur = e.Animation.Duration;
			e.trackLast = to;
			if (to <= from) return;
			bool complete;
			if (e.Loop && dur > 0) {
				complete = false;
				for (float start = (float)Math.Floor(Math.Max(from, 0) / dur) * dur; start <= to; start += dur) {
					events(e, from - start, to - start);
					if (start + dur > from && start + dur <= to) complete = true;
				}
			} else {
				events(e, from, Math.Min(to, dur));
				complete = e.Loop || (from < dur && to >= dur);
			}
			if (complete) { e.OnComplete(); if (Complete != null) Complete(e); }
		}

		void events(TrackEntry e, float from, float to) {
			foreach (Timeline t in e.Animation.Timelines) {
				EventTimeline et = t as EventTimeline;
				if (et == null) continue;
				foreach (Event ev in et.Events)
					if (ev != null && ev.Time > from && ev.Time <= to) { e.OnEvent(ev); if (Event != null) Event(e, ev); }
			}
		}
	}
}
