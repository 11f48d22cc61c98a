// Stand-in for Unity: the object model (Object with Unity's null rule, GameObject, Component, Transform, Behaviour, MonoBehaviour).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name = "";
		public virtual string name { get { return _name; } set { _name = value; } }
		public HideFlags hideFlags;

		static bool dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return dead(a) ? dead(b) : !dead(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !dead(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && this == null; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		/// <summary>
		/// Gives the name alone in this stub, unlike Unity, whose ToString adds the object's type
		/// in parentheses after the name.
		/// </summary>
		public override string ToString() { return name; }

		public static Object Instantiate(Object original) { return Player.Instantiate(original); }
		/// <summary>At the end of the frame, as Unity does.</summary>
		public static void Destroy(Object obj) { if (obj) Player.Destroy(obj); }

		internal Object MemberwiseCopy() { return (Object)MemberwiseClone(); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool _activeSelf = true;
		internal bool inScene;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool register)
		{
			this.name = name;
			if (register)
			{
				Player.Register(this);
				AddComponent<Transform>();
			}
		}

		public Transform transform { get { return (Transform)comps[0]; } }
		public bool activeInHierarchy { get { return _activeSelf && (transform._parent == null || transform._parent.gameObject.activeInHierarchy); } }
		/// <summary>Unity 4: reads activeInHierarchy, writes SetActive.</summary>
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			Player.ChangeActivation(this, delegate { _activeSelf = value; });
		}

		public void SetActiveRecursively(bool value)
		{
			Player.ChangeActivation(this, delegate { foreach (GameObject g in Player.Tree(this)) g._activeSelf = value; });
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : Component { return comps.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)c).ToArray(); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			comps.Add(c);
			Player.Added(c);
			return c;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Animation animation { get { return gameObject.animation; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }
		public Camera camera { get { return gameObject.camera; } }
		public GUIText guiText { get { return gameObject.guiText; } }
		public GUITexture guiTexture { get { return gameObject.guiTexture; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		/// <summary>After MemberwiseClone in Instantiate: deep-copy the state a copy must not share.</summary>
		internal virtual void CopyFixup() { }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				Player.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnableCalled;
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator e = Player.CallReturn(this, methodName, value) as IEnumerator;
			return e == null ? null : Player.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { Player.StopCoroutines(this, methodName); }
		public void Invoke(string methodName, float time) { Player.Invoke(this, methodName, time); }
		public bool IsInvoking(string methodName) { return Player.IsInvoking(this, methodName); }
	}

	public sealed class Transform : Component
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform _parent;
		internal List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (value == _parent) return;
				Vector3 p = position; Quaternion r = rotation; Vector3 s = lossyScale;
				Player.ChangeActivation(gameObject, delegate
				{
					if (_parent != null) _parent.children.Remove(this);
					_parent = value;
					if (value != null) value.children.Add(this);
				});
				position = p; rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				ls = new Vector3(div(s.x, ps.x), div(s.y, ps.y), div(s.z, ps.z));
			}
		}
		static float div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 lossyScale { get { return _parent == null ? ls : Vector3.Scale(_parent.lossyScale, ls); } }
		public Vector3 position
		{
			get { return _parent == null ? lp : _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, lp); }
			set
			{
				if (_parent == null) { lp = value; return; }
				Vector3 v = Quaternion.Inverse(_parent.rotation) * (value - _parent.position), s = _parent.lossyScale;
				lp = new Vector3(div(v.x, s.x), div(v.y, s.y), div(v.z, s.z));
			}
		}
		public Quaternion rotation
		{
			get { return _parent == null ? lr : _parent.rotation * lr; }
			set { lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		/// <summary>Unity 4: turns the transform about its own axis by an angle in radians.</summary>
		public void RotateAroundLocal(Vector3 axis, float angle) { lr = lr * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis); }

		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string n in name.Split('/'))
			{
				t = t.children.Find(c => c.name == n);
				if (t == null) return null;
			}
			return t;
		}
	}

	/// <summary>
	/// Only two members exist in this stub, unlike Unity's HideFlags, which also has single flags
	/// such as HideInHierarchy, HideInInspector, DontSave and NotEditable.
	/// </summary>
	public enum HideFlags { None = 0, HideAndDontSave = 13 }

	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	/// <summary>
	/// The type argument is ignored in this stub, so AddComponent adds no required component,
	/// unlike Unity, which also adds any missing required component to the object.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
