// The host: plays Unity's part for the game (a stand-in for the Unity player): the command loop on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Plays Unity's part: builds the scene of level 2 (Scene.build, again on every Application.LoadLevel)
/// and runs frames from the commands on standard input, one a line (README: "Play").
/// </summary>
static class Program
{
	// A point no button covers (between grid cells): where "hold" puts its finger.
	static readonly Vector2 holdPoint = new Vector2(400, 240);
	static Vector2 finger = holdPoint;

	static void Main()
	{
		Player.sceneLoader = Scene.build;
		Player.LoadLevel(2);
		string line;
		while (!Player.quit && (line = Console.ReadLine()) != null)
		{
			string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0)
				continue;
			try
			{
				if (!run(a))
					break;
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				Console.WriteLine("error: bad command '" + line.Trim() + "'");
			}
		}
	}

	static float num(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static bool run(string[] a)
	{
		switch (a[0])
		{
			case "wait":
				Player.Run(num(a[1]));
				break;
			case "tap":
				if (a.Length >= 3)
					tap(new Vector2(num(a[1]), num(a[2])));
				else
				{
					GUITexture b = findButton(a[1]);
					if (b == null)
						Console.WriteLine("error: no active button " + a[1]);
					else
					{
						Rect r = b.GetScreenRect();
						tap(new Vector2(r.x + r.width / 2, r.y + r.height / 2));
					}
				}
				break;
			case "hold":
				finger = holdPoint;
				touch(TouchPhase.Began);
				break;
			case "release":
				touch(TouchPhase.Ended);
				Player.Frame();
				break;
			case "tilt":
				Vector3 acc = Input.acceleration;
				Input.SetAcceleration(new Vector3(acc.x, num(a[1]), acc.z));
				break;
			case "drag":
				Vector2 from = new Vector2(num(a[1]), num(a[2])), to = new Vector2(num(a[3]), num(a[4]));
				finger = from;
				touch(TouchPhase.Began);
				for (int i = 1; i <= 10; i++)
				{
					finger = from + (to - from) * (i / 10f);
					touch(TouchPhase.Moved);
				}
				touch(TouchPhase.Ended);
				Player.Frame();
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
				Player.Frame();
				break;
			case "type":
				GUI.TypeText(a[1]);
				break;
			case "background":
				Player.Background();
				break;
			case "seed":
				UnityEngine.Random.seed = (int)num(a[1]);
				break;
			case "show":
				show();
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("error: unknown command " + a[0]);
				break;
		}
		return true;
	}

	/// <summary>One frame with the finger in this phase; a Began finger stays (Stationary) until Ended,
	/// an Ended one is gone the frame after.</summary>
	static void touch(TouchPhase phase)
	{
		Input.SetTouches(new Touch(0, finger, phase));
		Player.Frame();
	}

	static void tap(Vector2 p)
	{
		finger = p;
		touch(TouchPhase.Began);
		touch(TouchPhase.Ended);
		// The touch is gone: the screens read the click on this frame.
		Player.Frame();
	}

	static GUITexture findButton(string name)
	{
		foreach (GameObject g in Player.SceneObjects())
			if (g.name == name && g.activeInHierarchy && g.guiTexture != null && g.guiTexture.enabled && g.GetComponent<MyButton>() != null)
				return g.guiTexture;
		return null;
	}

	static string name(GameObject g)
	{
		return g.name.Replace("(Clone)", "");
	}

	static int round(float v)
	{
		return (int)Math.Round(v);
	}

	static bool onScreen(Vector3 p)
	{
		return p.x >= 0 && p.x <= 1 && p.y >= 0 && p.y <= 1;
	}

	static bool isDigit(GameObject g)
	{
		return g.name.Length == 4 && g.name.StartsWith("num") && g.transform.parent != null;
	}

	/// <summary>
	/// The screen as text: the state; the GUI (texts, buttons, images, UIUtil digit rows, OnGUI
	/// controls); the run (car, road, traffic, coins, magnet, road extras, fog); the sounds playing.
	/// </summary>
	static void show()
	{
		List<string> o = new List<string>();
		o.Add("state: " + GameState.state);
		List<Transform> digitRows = new List<Transform>();
		List<GameObject> scene = Player.SceneObjects();
		foreach (GameObject g in scene)
		{
			if (!g.activeInHierarchy)
				continue;
			GUIText t = g.guiText;
			if (t != null && t.enabled && onScreen(g.transform.position))
				o.Add("text: " + name(g) + " " + t.text.Replace("\n", " / "));
			GUITexture x = g.guiTexture;
			if (x == null || !x.enabled)
				continue;
			MyButton b = g.GetComponent<MyButton>();
			string tex = x.texture == null ? "" : x.texture.name;
			if (b != null)
				o.Add("button: " + name(g) + (tex != name(g) ? " [" + tex + "]" : "") + (b.state == ButtonState.Disable ? " (disabled)" : ""));
			else if (isDigit(g))
			{
				Transform row = g.transform.parent;
				if (digitRows.Contains(row))
					continue;
				digitRows.Add(row);
				string digits = "";
				for (int i = 0; i < row.childCount; i++)
					if (isDigit(row.GetChild(i).gameObject))
						digits += row.GetChild(i).name.Substring(3);
				o.Add("digits: " + name(row.gameObject) + " " + digits);
			}
			else if (x.texture != null && onScreen(g.transform.position))
				o.Add("image: " + name(g) + (tex != name(g) ? " [" + tex + "]" : ""));
		}
		foreach (string s in Player.guiDrawn)
			o.Add("gui: " + s);

		// The run: only outside the menus (what is left of a run stands still behind them).
		if (GameState.state != GameState.State.UI && GameState.state != GameState.State.Null && CarController.instance)
			showRun(o);
		foreach (GameObject g in scene)
			foreach (AudioSource a in g.GetComponents<AudioSource>())
				if (a.isPlaying)
					o.Add("sound: " + a.clip.name);

		Console.WriteLine("--- show");
		foreach (string s in o)
			Console.WriteLine(s);
		Console.WriteLine("---");
	}

	static void showRun(List<string> o)
	{
		Car car = CarController.instance.currentCar;
		Vector3 p = car.transform.position;
		o.Add("car: lane " + Lane.inLane(p.x) + " speed " + round(CarController.carSpeed) + " lives " + car.blood
			+ " x " + p.x.ToString("0.0", CultureInfo.InvariantCulture) + " z " + round(p.z));
		string props = "";
		foreach (GameProp.Type type in Enum.GetValues(typeof(GameProp.Type)))
			if (GameProp.instance.isPropUsing(type))
				props += " " + type;
		if (props != "")
			o.Add("props:" + props);
		o.Add("road: level " + RoadController.countLevel + " distance " + round(RoadController.distance) + (RoadController.isInTunnel ? " tunnel" : ""));
		foreach (Ai ai in AiController.instance.createdAis)
			o.Add("traffic: " + name(ai.gameObject) + " lane " + ai.laneType + " z " + round(ai.transform.position.z));
		RoadController road = RoadController.instance;
		Transform golds = road.goldCreater.transform;
		for (int i = 0; i < golds.childCount; i++)
			o.Add("coin: z " + round(golds.GetChild(i).position.z) + " lane " + Lane.inLane(golds.GetChild(i).position.x));
		if (road.magnet.gameObject.active)
			o.Add("magnet: lane " + Lane.inLane(road.magnet.transform.position.x) + " z " + round(road.magnet.transform.position.z));
		foreach (RoadEx ex in road.roadexList)
			if (ex.gameObject.active)
				o.Add("roadex: " + ex.roadex_Type + " lane " + ex.laneType + " z " + round(ex.transform.position.z) + " length " + round(ex.length));
		if (road.fog.gameObject.active)
			o.Add("fog: alpha " + road.fog.guiTexture.color.a.ToString("0.00", CultureInfo.InvariantCulture));
	}
}
