// Stand-in for Unity's engine (UnityEngine): Animation plays placeholder clips: nothing moves, but time runs and the clips' events fire.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Animation : Behaviour {
		// The default clip.
		public AnimationClip clip;
		List<AnimationState> states = new List<AnimationState>();
		AnimationState playing;
		float time;

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

		public void AddClip(AnimationClip clip, string newName) {
			states.Add(new AnimationState { clip = clip, name = newName });
		}
		public bool Play(string animation) {
			playing = this[animation];
			time = 0;
			return playing != null;
		}
		public void Stop() {
			playing = null;
		}
		public bool IsPlaying(string name) {
			return playing != null && playing.name == name;
		}

		// One frame: fires the events passed in it as messages to this object; the clip ends after its length.
		internal void Step() {
			AnimationState s = playing;
			if (s == null)
				return;
			float from = time;
			time += Time.deltaTime;
			bool ends = time >= s.length;
			foreach (AnimationEvent e in s.clip.events.OrderBy(e => e.time).ToList())
				if (e.time >= from && (e.time < time || ends) && playing == s)
					gameObject.SendMessage(e.functionName, e);
			if (ends && playing == s)
				playing = null;
		}
	}

	public class AnimationState {
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public float length { get { return clip.length; } }
	}

	public class AnimationClip : Object {
		// Set by the host (the clips are placeholders).
		public float length;
		internal List<AnimationEvent> events = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent evt) {
			events.Add(evt);
		}
	}

	public class AnimationEvent {
		public string functionName;
		public string stringParameter;
		public float time;
	}
}
