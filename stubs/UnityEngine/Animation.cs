// Stands in for the Unity engine API: legacy Animation, AnimationClip, AnimationState, AnimationEvent.
// Nothing is animated; clip time runs with the frame loop and clip events fire by name on the object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationEvent
	{
		public float time;
		public string functionName = "";
		public string stringParameter = "";
		public float floatParameter;
		public int intParameter;
	}

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		public AnimationEvent[] events = new AnimationEvent[0];

		public void AddEvent(AnimationEvent evt)
		{
			List<AnimationEvent> list = new List<AnimationEvent>(events);
			list.Add(evt);
			events = list.ToArray();
		}
	}

	public class AnimationState
	{
		internal bool playing;
		internal bool fresh;

		public AnimationClip clip;
		public string name;
		public float time;
		public float speed = 1f;
		public WrapMode wrapMode;

		public float length { get { return clip.length; } }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public AnimationClip[] clips = new AnimationClip[0];
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		Dictionary<string, AnimationState> states;
		AnimationClip[] builtFrom;
		AnimationState current;
		Queue<AnimationState> queued = new Queue<AnimationState>();

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (states == null || builtFrom != clips)
				{
					builtFrom = clips;
					states = new Dictionary<string, AnimationState>();
					foreach (AnimationClip c in clips)
						if (c != null) AddState(c, c.name);
					if (clip != null && !states.ContainsKey(clip.name)) AddState(clip, clip.name);
				}
				return states;
			}
		}

		void AddState(AnimationClip c, string stateName)
		{
			states[stateName] = new AnimationState { clip = c, name = stateName };
		}

		internal override void EngineEnable()
		{
			if (playAutomatically && clip != null && current == null) Play();
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				return States.TryGetValue(name, out s) ? s : null;
			}
		}

		public bool isPlaying { get { return current != null; } }

		public bool IsPlaying(string name) { return current != null && current.name == name; }

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s != null ? s.clip : null;
		}

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			queued.Clear();
			// Start always sets the state's time to 0, so playing a clip that is already playing
			// rewinds it here. Unity's Play does not rewind a clip that is already playing; it
			// only stops the others.
			Start(s);
			return true;
		}

		// Plays after the current clip ends (at once when nothing plays).
		public AnimationState PlayQueued(string animation)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return null;
			}
			if (current == null) Start(s);
			else queued.Enqueue(s);
			return s;
		}

		public void Stop()
		{
			queued.Clear();
			if (current != null) { current.playing = false; current.time = 0f; }
			current = null;
		}

		void Start(AnimationState s)
		{
			if (current != null && current != s) current.playing = false;
			current = s;
			s.time = 0f;
			s.playing = true;
			s.fresh = true;
		}

		WrapMode ModeOf(AnimationState s)
		{
			if (s.wrapMode != WrapMode.Default) return s.wrapMode;
			if (s.clip.wrapMode != WrapMode.Default) return s.clip.wrapMode;
			return wrapMode;
		}

		// Advances the playing clip by one frame and fires the events it passes.
		internal void Tick(float dt)
		{
			AnimationState s = current;
			if (s == null) return;
			float len = s.clip.length;
			if (s.fresh)
			{
				s.fresh = false;
				Fire(s, -1f, 0f);
				if (current != s) return;
			}
			float prev = s.time;
			s.time += dt * s.speed;
			WrapMode mode = ModeOf(s);
			// PingPong is wrapped here exactly like Loop, so time jumps back to 0 at the clip's
			// end and events fire forwards on every pass. Unity plays a PingPong clip backwards on
			// every other pass.
			if ((mode == WrapMode.Loop || mode == WrapMode.PingPong) && len > 0f)
			{
				while (s.time >= len && current == s)
				{
					Fire(s, prev, len);
					s.time -= len;
					prev = -1f;
				}
				if (current == s) Fire(s, prev, s.time);
				return;
			}
			Fire(s, prev, Mathf.Min(s.time, len));
			if (current != s || s.time < len) return;
			if (mode == WrapMode.ClampForever) { s.time = len; return; }
			s.playing = false;
			s.time = 0f;
			current = null;
			if (queued.Count > 0) Start(queued.Dequeue());
		}

		void Fire(AnimationState s, float from, float to)
		{
			foreach (AnimationEvent e in s.clip.events)
			{
				if (e.time <= from || e.time > to || current != s) continue;
				SendEvent(e);
			}
		}

		void SendEvent(AnimationEvent e)
		{
			if (string.IsNullOrEmpty(e.functionName) || !gameObject.activeInHierarchy) return;
			foreach (Component c in gameObject.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				foreach (MethodInfo m in Engine.Methods(mb.GetType(), e.functionName))
				{
					ParameterInfo[] ps = m.GetParameters();
					object[] args;
					if (ps.Length == 0) args = new object[0];
					else
					{
						Type pt = ps[0].ParameterType;
						if (pt == typeof(string)) args = new object[] { e.stringParameter };
						else if (pt == typeof(float)) args = new object[] { e.floatParameter };
						else if (pt == typeof(int) || pt.IsEnum) args = new object[] { pt.IsEnum ? Enum.ToObject(pt, e.intParameter) : (object)e.intParameter };
						else if (pt == typeof(AnimationEvent)) args = new object[] { e };
						else continue;
					}
					object r = Engine.Invoke(mb, m, args);
					if (r is IEnumerator) Engine.StartCoroutine(mb, (IEnumerator)r, e.functionName);
					break;
				}
			}
		}
	}
}
