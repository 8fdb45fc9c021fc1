// Stand-in for the game engine (UnityEngine, 3.x era): placeholder audio and animation. Nothing is
// heard or moved; sources and animation states keep their clip, time, speed and playing state, which
// advance with the frames. Not the engine: a plain replacement written from the scripts' calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float time;
		[System.NonSerialized] bool playing;
		public bool isPlaying => playing;
		public void Play() { playing = clip != null; }
		public void Stop() { playing = false; time = 0; }
		internal void Advance(float dt)
		{
			if (!playing || !enabled) return;
			time += dt;
			if (time < clip.length) return;
			if (loop) time %= clip.length;
			else Stop();
		}
	}

	public class AnimationClip : Object
	{
		public float length { get; }
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AnimationState
	{
		internal readonly AnimationClip clip;
		internal bool playing;
		public float speed = 1f;
		public float time;
		internal AnimationState(AnimationClip clip) { this.clip = clip; }
		public float length => clip.length;
		public string name => clip.name;
	}

	public class Animation : Behaviour
	{
		public AnimationClip[] clips = new AnimationClip[0];
		[System.NonSerialized] Dictionary<string, AnimationState> states;

		Dictionary<string, AnimationState> States => states ?? (states = clips.ToDictionary(c => c.name, c => new AnimationState(c)));
		public AnimationState this[string name] => States.TryGetValue(name, out var s) ? s : null;
		public bool isPlaying => States.Values.Any(s => s.playing);

		public void Play() { if (clips.Length > 0) Play(clips[0].name); }
		public bool Play(string animation)
		{
			var state = this[animation];
			if (state == null) return false;
			foreach (var s in States.Values) s.playing = false;
			state.playing = true;
			return true;
		}
		public void CrossFade(string animation) => Play(animation);

		// A playing state's time moves by speed within 0..length; at either end it stops there.
		internal void Advance(float dt)
		{
			if (!enabled) return;
			foreach (var s in States.Values.Where(s => s.playing))
			{
				s.time += s.speed * dt;
				if (s.time > s.length || s.time < 0)
				{
					s.time = Mathf.Clamp(s.time, 0, s.length);
					s.playing = false;
				}
			}
		}
	}
}
