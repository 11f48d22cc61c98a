// Stand-in for Unity: GUITexture/GUIText, the immediate-mode GUI (OnGUI calls, recorded in Player.guiDrawn) and GL (draws nothing).
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public class GUIElement : Behaviour { }

	public sealed class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		/// <summary>Screen pixels from the bottom-left: the viewport position and scaled part of the transform plus pixelInset.</summary>
		public Rect GetScreenRect()
		{
			Vector3 p = transform.position, s = transform.localScale;
			float w = Screen.width, h = Screen.height;
			return new Rect(p.x * w - s.x * w / 2 + pixelInset.x, p.y * h - s.y * h / 2 + pixelInset.y, s.x * w + pixelInset.width, s.y * h + pixelInset.height);
		}
		public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(screenPosition); }
	}

	public sealed class GUIText : GUIElement
	{
		public string text = "";
		public Font font;
		Material _material;
		public Material material
		{
			get { if (_material == null) _material = font != null ? font.material : new Material("Font Material"); return _material; }
			set { _material = value; }
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public sealed class GUIStyle
	{
		public TextAnchor alignment;
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
	}

	public static class GUI
	{
		static List<Vector2> taps = new List<Vector2>();
		// Fingers that began or moved this frame, for the sliders.
		static List<Vector2> fingers = new List<Vector2>();
		// The text field with the keyboard (the last one tapped) and the text typed into it.
		static Rect? focused;
		static string typed;

		// This frame's new touches, in GUI coordinates (from the top-left). A tap takes the
		// keyboard from its field; the field tapped takes it back.
		internal static void BeginFrame()
		{
			taps.Clear();
			fingers.Clear();
			foreach (Touch t in Input.touches)
			{
				Vector2 p = new Vector2(t.position.x, Screen.height - t.position.y);
				if (t.phase == TouchPhase.Began) taps.Add(p);
				if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved) fingers.Add(p);
			}
			if (taps.Count > 0) focused = null;
		}

		/// <summary>Stand-in: the text field with the keyboard returns this text on the next frame.</summary>
		public static void TypeText(string text) { typed = focused.HasValue ? text : null; }

		static string f(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }
		static string r(Rect p) { return "(" + f(p.x) + "," + f(p.y) + "," + f(p.width) + "," + f(p.height) + ")"; }

		public static bool Button(Rect position, string text)
		{
			Player.guiDrawn.Add("Button '" + text + "' " + r(position));
			return taps.Exists(p => position.Contains(p));
		}
		public static void Label(Rect position, string text) { Player.guiDrawn.Add("Label '" + text + "'"); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, text); }
		public static string TextField(Rect position, string text)
		{
			if (taps.Exists(p => position.Contains(p))) focused = position;
			if (typed != null && focused.Equals(position)) { text = typed; typed = null; }
			Player.guiDrawn.Add("TextField '" + text + "' " + r(position));
			return text;
		}
		// A finger on the track sets the value from where it is along it.
		static float slide(string kind, Rect position, float value, float start, float end, bool vertical)
		{
			foreach (Vector2 p in fingers)
				if (position.Contains(p))
					value = start + (end - start) * (vertical ? (p.y - position.y) / position.height : (p.x - position.x) / position.width);
			Player.guiDrawn.Add(kind + " " + f(value) + " " + r(position));
			return value;
		}
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return slide("HorizontalSlider", position, value, leftValue, rightValue, false); }
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return slide("VerticalSlider", position, value, topValue, bottomValue, true); }
		public static void DrawTexture(Rect position, Texture image) { Player.guiDrawn.Add("DrawTexture '" + (image == null ? "" : image.name) + "' " + r(position)); }
	}

	public static class GL
	{
		public const int LINES = 1;
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex(Vector3 v) { }
	}
}
