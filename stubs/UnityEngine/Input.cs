// Stand-in for Unity: Input (the phone's touches, tilt and keys, as the host sets them; no mouse).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Escape = 27, A = 97, S = 115, W = 119 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
		public Touch(int fingerId, Vector2 position, TouchPhase phase) { this.fingerId = fingerId; this.position = position; this.phase = phase; }
	}

	public static class Input
	{
		static Touch[] current = new Touch[0], pending;
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), pendingKeys = new HashSet<KeyCode>();

		public static Vector3 acceleration { get; private set; }
		/// <summary>
		/// Always zero here, and the mouse buttons are always up; by default Unity on a phone
		/// reports the first touch as the mouse.
		/// </summary>
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static int touchCount { get { return current.Length; } }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static Touch GetTouch(int index) { return current[index]; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		/// <summary>
		/// Unlike Unity, a key counts as held only in the frame it was pressed.
		/// </summary>
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }

		/// <summary>Stand-in: the touches seen from the next frame on.</summary>
		public static void SetTouches(params Touch[] touches) { pending = touches; }
		public static void SetAcceleration(Vector3 a) { acceleration = a; }
		/// <summary>Stand-in: GetKeyDown/GetKey answer true during the next frame only.</summary>
		public static void PressKey(KeyCode k) { pendingKeys.Add(k); }

		internal static void NextFrame()
		{
			if (pending != null) { current = (Touch[])pending.Clone(); pending = null; }
			else
			{
				List<Touch> l = new List<Touch>();
				foreach (Touch t in current)
					if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
					{
						Touch n = t;
						n.phase = TouchPhase.Stationary;
						l.Add(n);
					}
				current = l.ToArray();
			}
			HashSet<KeyCode> k = keys;
			keys = pendingKeys;
			pendingKeys = k;
			pendingKeys.Clear();
		}
	}
}
