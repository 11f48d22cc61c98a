// Stand-in for Unity: legacy Animation (states in layers, speed and time, clip events sent to the object's scripts,
// float curves on component fields). A state plays once: at its end it stops and rewinds.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public sealed class AnimationCurve
	{
		float t0, v0, t1, v1;
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			AnimationCurve c = new AnimationCurve();
			c.t0 = timeStart; c.v0 = valueStart; c.t1 = timeEnd; c.v1 = valueEnd;
			return c;
		}
		internal float Evaluate(float time)
		{
			return t1 <= t0 ? v0 : v0 + (v1 - v0) * Mathf.Clamp01((time - t0) / (t1 - t0));
		}
	}

	public sealed class AnimationClip : Object
	{
		/// <summary>
		/// length is a plain field here, fixed by the constructor; in Unity it is read-only and
		/// follows the clip's curves and events.
		/// </summary>
		public float length;
		internal List<AnimationEvent> events = new List<AnimationEvent>();
		internal class Binding { public string path; public Type type; public string property; public AnimationCurve curve; }
		internal List<Binding> curves = new List<Binding>();
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
		public void AddEvent(AnimationEvent e) { events.Add(e); }
		/// <summary>relativePath "" is the animated object itself, else a child path; propertyName a float field.</summary>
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
		public float time, speed = 1f;
		public bool enabled;
		public int layer;
		public float normalizedTime
		{
			get { return clip.length > 0 ? time / clip.length : 0; }
			set { time = value * clip.length; }
		}

		internal void step(float dt)
		{
			float from = time, to = time + dt * speed, len = clip.length;
			bool end = speed > 0 && to >= len || speed < 0 && to <= 0;
			if (end) to = speed > 0 ? len : 0;
			time = to;
			bool first = fresh;
			fresh = false;
			sample();
			// The events passed on the way, the starting point included on the first step.
			foreach (AnimationEvent e in clip.events.ToArray())
			{
				bool hit = to >= from ? (e.time > from || first && e.time == from) && e.time <= to
					: (e.time < from || first && e.time == from) && e.time >= to;
				if (hit && enabled && !animation.destroyed)
					foreach (Component c in animation.gameObject.comps.ToArray())
						if (c is MonoBehaviour) Player.Call((MonoBehaviour)c, e.functionName);
			}
			if (end && enabled && time == to) { enabled = false; time = 0; }
		}

		void sample()
		{
			// Each enabled state writes its value straight into the field, so when two states
			// drive the same field the one stepped last wins; Unity blends them by weight and
			// layer.
			foreach (AnimationClip.Binding b in clip.curves)
			{
				Transform t = b.path == "" ? animation.transform : animation.transform.Find(b.path);
				Component c = t == null ? null : t.gameObject.GetComponent(b.type);
				// The name must match one float field of that type exactly, so dotted names such
				// as Unity's "localPosition.x" for a Transform find no field here.
				if (c != null) b.type.GetField(b.property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, b.curve.Evaluate(time));
			}
		}

		internal AnimationState copy(Animation owner) { AnimationState s = (AnimationState)MemberwiseClone(); s.animation = owner; return s; }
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
			return true;
		}

		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0; } }

		internal void step(float dt)
		{
			foreach (AnimationState s in states.ToArray())
				if (s.enabled) s.step(dt);
		}

		internal override void CopyFixup() { states = states.ConvertAll(s => s.copy(this)); }
	}
}
