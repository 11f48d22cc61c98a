// Stand-in for Unity: legacy Animation (states in layers, speed/time/wrap, clip events by SendMessage, float curves on component fields).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public float floatParameter;
		public int intParameter;
		public string stringParameter;
		public Object objectReferenceParameter;
	}

	public sealed class AnimationCurve
	{
		internal float t0, v0, t1, v1;
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			AnimationCurve c = new AnimationCurve();
			c.t0 = timeStart; c.v0 = valueStart; c.t1 = timeEnd; c.v1 = valueEnd;
			return c;
		}
		public float Evaluate(float time)
		{
			return t1 <= t0 ? v0 : v0 + (v1 - v0) * Mathf.Clamp01((time - t0) / (t1 - t0));
		}
	}

	public sealed class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		internal List<AnimationEvent> events = new List<AnimationEvent>();
		internal class Binding { public string path; public Type type; public string property; public AnimationCurve curve; }
		internal List<Binding> curves = new List<Binding>();
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
		public void AddEvent(AnimationEvent e) { events.Add(e); }
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			Binding b = new Binding();
			b.path = relativePath; b.type = type; b.property = propertyName; b.curve = curve;
			curves.Add(b);
		}
	}

	public sealed class AnimationState
	{
		internal Animation animation;
		internal bool fresh;
		public string name;
		public AnimationClip clip;
		public float time, speed = 1f, weight;
		public bool enabled;
		public int layer;
		public WrapMode wrapMode;
		public float length { get { return clip.length; } }
		public float normalizedTime
		{
			get { return clip.length > 0 ? time / clip.length : 0; }
			set { time = value * clip.length; }
		}

		internal void step(float dt)
		{
			float from = time, raw = time + dt * speed, len = clip.length, to = raw;
			WrapMode w = wrapMode != WrapMode.Default ? wrapMode : clip.wrapMode;
			bool loop = w == WrapMode.Loop && len > 0, end = false, first = fresh;
			if (loop) { to = raw % len; if (to < 0) to += len; }
			else if (speed > 0 && raw >= len || speed < 0 && raw <= 0) { to = speed > 0 ? len : 0; end = w != WrapMode.ClampForever; }
			time = to;
			fresh = false;
			sample();
			if (!loop) fire(from, to, first);
			else if (raw >= len) { fire(from, len, first); fire(0, to, true); }
			else if (raw < 0) { fire(from, 0, first); fire(len, to, true); }
			else fire(from, to, first);
			if (end && enabled && time == to) { enabled = false; time = 0; }
		}

		internal AnimationState copy(Animation owner) { AnimationState s = (AnimationState)MemberwiseClone(); s.animation = owner; return s; }

		// Events between from and to (moving either way), the starting point included on the first step.
		void fire(float from, float to, bool withStart)
		{
			foreach (AnimationEvent e in clip.events.ToArray())
			{
				bool hit = to >= from ? (e.time > from || withStart && e.time == from) && e.time <= to
					: (e.time < from || withStart && e.time == from) && e.time >= to;
				if (hit && enabled && !animation.destroyed) animation.fireEvent(e);
			}
		}

		internal void sample()
		{
			foreach (AnimationClip.Binding b in clip.curves)
			{
				Transform t = b.path == "" ? animation.transform : animation.transform.Find(b.path);
				Component c = t == null ? null : t.gameObject.GetComponent(b.type);
				if (c == null) continue;
				float v = b.curve.Evaluate(time);
				FieldInfo f = b.type.GetField(b.property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) f.SetValue(c, v);
				else b.type.GetProperty(b.property).SetValue(c, v, null);
			}
		}
	}

	public sealed class Animation : Behaviour
	{
		internal List<AnimationState> states = new List<AnimationState>();
		AnimationClip _clip;
		/// <summary>The default clip; setting it also adds a state named after it.</summary>
		public AnimationClip clip
		{
			get { return _clip; }
			set { _clip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); }
		}

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null) { s = new AnimationState(); s.animation = this; s.name = newName; states.Add(s); }
			s.clip = clip;
		}

		public bool isPlaying { get { return states.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public bool Play() { return _clip != null && Play(_clip.name); }
		/// <summary>Stops the other states of the same layer; the state keeps its time (Stop and the end rewind it).</summary>
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) { Debug.LogError("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState o in states)
				if (o != s && o.layer == s.layer) o.enabled = false;
			if (!s.enabled) s.fresh = true;
			s.enabled = true;
			s.weight = 1f;
			return true;
		}

		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }

		internal void step(float dt)
		{
			foreach (AnimationState s in states.ToArray())
				if (s.enabled) s.step(dt);
		}

		internal void fireEvent(AnimationEvent e)
		{
			foreach (Component c in gameObject.comps.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				MethodInfo m = b == null ? null : Player.Method(b.GetType(), e.functionName);
				if (m == null) continue;
				ParameterInfo[] ps = m.GetParameters();
				Type pt = ps.Length == 0 ? null : ps[0].ParameterType;
				object arg = pt == null ? null : pt == typeof(AnimationEvent) ? e : pt == typeof(float) ? e.floatParameter
					: pt == typeof(int) ? e.intParameter : pt == typeof(string) ? (object)e.stringParameter : e.objectReferenceParameter;
				Player.Invoke(b, m, arg);
			}
		}

		internal override void CopyFixup(Func<Object, Object> map) { states = states.ConvertAll(s => s.copy(this)); }
	}
}
