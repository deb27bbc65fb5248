// Stand-in for UnityEngine.Animation, AnimationState and AnimationClip: clips by name whose time advances each frame; playAutomatically plays the clip on Start.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer, StopAll }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	/// <summary>A clip asset: a length and wrap mode, with no curves.</summary>
	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	[Serializable]
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public bool enabled;
		public WrapMode wrapMode;
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	public sealed class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public List<AnimationState> m_states = new List<AnimationState>();

		public AnimationState this[string name] { get { return m_states.Find(s => s.name == name); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState state = this[newName];
			if (state == null) m_states.Add(state = new AnimationState());
			state.name = newName;
			state.clip = clip;
			state.wrapMode = clip.wrapMode;
		}

		public bool isPlaying { get { return m_states.Exists(s => s.enabled); } }

		public bool Play() { return clip != null && Play(m_states.Find(s => s.clip == clip).name, PlayMode.StopSameLayer); }
		public bool Play(string name, PlayMode mode)
		{
			AnimationState state = this[name];
			if (state == null) return false;
			// The others stop and rewind; this one plays on from its time, as one set before Play.
			foreach (AnimationState s in m_states) if (s != state) { s.enabled = false; s.time = 0f; }
			state.enabled = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in m_states) { s.enabled = false; s.time = 0f; }
		}

		/// <summary>An enabled Animation that plays automatically starts its clip (the engine calls it before the first frame).</summary>
		void Start()
		{
			if (playAutomatically && clip != null) Play();
		}

		internal override void EngineFrame(float dt)
		{
			if (!m_enabled) return;
			foreach (AnimationState s in m_states)
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				if (s.length <= 0f) continue;
				if (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong) s.time = Mathf.Repeat(s.time, s.length);
				else if (s.wrapMode != WrapMode.ClampForever && (s.time >= s.length || s.time < 0f)) { s.enabled = false; s.time = 0f; }
			}
		}
	}
}
