// The host: the scene of level 2 built in code (a stand-in for the Unity scene file), blank placeholder art.
using UnityEngine;

/// <summary>
/// The scene of level 2, built in code: the objects the game's scripts look up or bind, blank
/// placeholder art. Every MyButton has its own cell of an 80x40 grid on the 800x480 screen, so a
/// tap on one hits no other; the top row and the bottom middle are left to the debug OnGUI buttons.
/// </summary>
static class Scene
{
	/// <summary>
	/// Layer numbers for the car templates and the traffic templates; build registers them under
	/// the names "Car" and "AI" on every load.
	/// </summary>
	const int layerCar = 8, layerAI = 9;
	/// <summary>
	/// There are seven cars, and index i is the same car in the stat arrays below and in the
	/// store's mesh, material and name-texture arrays. The object name drops the spaces, so "Tiny
	/// Bee" becomes "Car_TinyBee".
	/// </summary>
	static readonly string[] carNames = { "Tiny Bee", "Blue Bird", "Snow White", "Rose Flame", "Silver Star", "Hot Sand", "Dark Knight" };
	// The store's stats of each car (UIStore): lives, acceleration, deceleration, steering.
	static readonly int[] lifes = { 1, 1, 1, 2, 2, 3, 3 }, accelerations = { 1, 2, 2, 2, 3, 2, 2 },
		decelerations = { 1, 1, 2, 3, 2, 2, 3 }, steerings = { 1, 1, 2, 2, 3, 2, 2 };

	/// <summary>
	/// cell is the next grid cell that button(parent, name) hands out, counted row by row with col
	/// = cell % 10 and row = cell / 10. textCount is the next slot for text(). Both are reset in
	/// build, so every reload lays things out the same way.
	/// </summary>
	static int cell, textCount;
	/// <summary>
	/// The four font sizes shared by every FontSelect made by text() and by the achievement rows.
	/// They are made again on every build.
	/// </summary>
	static Font[] fonts;

	/// <summary>
	/// Order matters here. The cars and the traffic are built before the road, because the speed
	/// zones and the road block hold carCtrl and aiCtrl. The UI comes after the game objects, then
	/// the two tutorial templates, and the debug overlay comes last.
	/// </summary>
	public static void build(int level)
	{
		Player.RegisterLayer(layerCar, "Car");
		Player.RegisterLayer(layerAI, "AI");
		// Counting starts again at cell 0 and text slot 0. Without this, a reload would go on from
		// where the last layout stopped and push buttons into other cells.
		cell = 0;
		textCount = 0;
		fonts = new Font[] { new Font("Font_Mini"), new Font("Font_Small"), new Font("Font_Middle"), new Font("Font_Large") };

		// Created first, so its Awake (GameData.init) runs before the others read the saved data.
		GameController game = obj("GameController", null).AddComponent<GameController>();
		obj("GameProp", null).AddComponent<GameProp>();

		// The camera sits 3 up and 12 behind the world origin.
		GameObject mainCamera = obj("Main Camera", null, 0, 3, -12);
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<BW_Info_Screen_Path>();

		// Each builder returns its controller so the next one can wire it in. The road needs both
		// controllers.
		CarController carCtrl = buildCars(game);
		AiController aiCtrl = buildTraffic(game);
		buildRoad(game, carCtrl, aiCtrl);
		buildUI(game);
		// One tutorial template for each hand setting. tutorialStep gives their images different
		// texture names.
		game.tutorialPrefab = tutorial("Tutorial");
		game.tutorialPrefab_LeftHand = tutorial("Tutorial_LeftHand");
		buildDebug();
	}

	// ---- helpers ----

	static GameObject obj(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
	{
		// The parent is set before the position. Because of that, x, y and z are local to the
		// parent; with no parent they are world coordinates.
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// The box is w wide, h high and l long. The material takes the object's name.
	/// </summary>
	static MeshRenderer mesh(GameObject go, float w, float h, float l)
	{
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.size = new Vector3(w, h, l);
		r.sharedMaterial = new Material(go.name);
		return r;
	}

	/// <summary>
	/// The collider has the same dimensions as mesh() uses. The tag is set only when one is given;
	/// null keeps the object's default tag.
	/// </summary>
	static BoxCollider box(GameObject go, float w, float h, float l, string tag)
	{
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.size = new Vector3(w, h, l);
		if (tag != null)
			go.tag = tag;
		return c;
	}

	/// <summary>A GUITexture placed by its pixelInset alone, centred on (x, y) in screen pixels.</summary>
	static GUITexture image(GameObject parent, string name, float x, float y, float w = 64, float h = 32)
	{
		GameObject go = obj(name, parent);
		// The position is the centre in viewport units. On the 800x480 screen, (400, 240) becomes
		// (0.5, 0.5).
		go.transform.position = new Vector3(x / Screen.width, y / Screen.height, 0);
		// With a zero scale, the GUITexture's size comes only from its pixelInset.
		go.transform.localScale = new Vector3(0, 0, 1);
		GUITexture g = go.AddComponent<GUITexture>();
		g.texture = new Texture(name, (int)w, (int)h);
		// The inset is centred on the position. A 70x30 button spans -35..35 by -15..15 pixels
		// around its centre.
		g.pixelInset = new Rect(-w / 2, -h / 2, w, h);
		go.AddComponent<GUITextureScaler>();
		return g;
	}

	/// <summary>
	/// &amp;&amp; binds tighter than ||, so there are three separate reserved areas. For example,
	/// cell 14 is col 4, row 1 and is reserved; cell 30 is col 0, row 3 and is reserved; cell 36 is
	/// col 6, row 3 and is free. The grid has 10 columns and 12 rows.
	/// </summary>
	static bool reserved(int col, int row)
	{
		// Row 11: the debug panels' buttons; the bottom middle: BW_GUI_Controler's button; columns
		// 0..2 of rows 3..5: where UIGameOver moves its retry, menu and store buttons.
		return row >= 11 || row <= 1 && (col == 4 || col == 5) || row >= 3 && row <= 5 && col <= 2;
	}

	static MyButton button(GameObject parent, string name)
	{
		// This skips reserved cells before taking one. The main menu shows the effect: btPlay
		// through btScores take cells 0..3, and btAchievements jumps to cell 6.
		while (reserved(cell % 10, cell / 10))
			cell++;
		int c = cell++;
		// Cell c maps to a centre of (40 + 80 * col, 20 + 40 * row). For example, c = 23 gives col
		// 3, row 2, centred at (280, 100).
		return button(parent, name, c % 10, c / 10);
	}

	/// <summary>
	/// This places a button in an explicit cell and does not advance cell. A 70x30 button in an
	/// 80x40 cell leaves 5 pixels free on every side, so taps on neighbouring buttons never
	/// overlap.
	/// </summary>
	static MyButton button(GameObject parent, string name, int col, int row)
	{
		return image(parent, name, 40 + 80 * col, 20 + 40 * row, 70, 30).gameObject.AddComponent<MyButton>();
	}

	static MyButton[] buttons(GameObject parent, string name, int count)
	{
		// The buttons are named name plus index, for example btPurchase0..btPurchase5. Each one
		// takes its own grid cell.
		MyButton[] l = new MyButton[count];
		for (int i = 0; i < count; i++)
			l[i] = button(parent, name + i);
		return l;
	}

	static GUIText text(GameObject parent, string name, string s = "")
	{
		// Texts fill three columns at x 0.04, 0.36 and 0.68, with rows stepping 0.045 down from
		// 0.92. For example, k = 7 lands at column 1, row 2, which is (0.36, 0.83). Because of k /
		// 3 % 20, slot 60 goes back to the top-left position.
		int k = textCount++;
		GameObject go = obj(name, parent);
		go.transform.position = new Vector3(0.04f + 0.32f * (k % 3), 0.92f - 0.045f * (k / 3 % 20), 0);
		GUIText t = go.AddComponent<GUIText>();
		t.text = s;
		// Every text gets the same four fonts through its own FontSelect.
		go.AddComponent<FontSelect>().fonts = fonts;
		return t;
	}

	static GUIText[] texts(GameObject parent, string name, int count)
	{
		GUIText[] l = new GUIText[count];
		for (int i = 0; i < count; i++)
			l[i] = text(parent, name + i);
		return l;
	}

	static AnimationClip clip(string name, float length, string endEvent = null)
	{
		// The end event fires at the clip's last moment and calls the method named endEvent.
		AnimationClip c = new AnimationClip(name, length);
		if (endEvent != null)
			c.AddEvent(new AnimationEvent { time = length, functionName = endEvent });
		return c;
	}

	/// <summary>An Animation with these clips, the first the default one (Play()).</summary>
	static Animation anim(GameObject go, params AnimationClip[] clips)
	{
		// Clips are registered under their own names, so they can be played by name. clips[0] must
		// exist, so at least one clip is required.
		Animation a = go.AddComponent<Animation>();
		foreach (AnimationClip c in clips)
			a.AddClip(c, c.name);
		a.clip = clips[0];
		return a;
	}

	static Texture[] textures(string name, int count)
	{
		Texture[] l = new Texture[count];
		// The textures are named name0..name(count - 1), each 64x64. For example,
		// Protect0..Protect3 for the shield.
		for (int i = 0; i < count; i++)
			l[i] = new Texture(name + i, 64, 64);
		return l;
	}

	// ---- car ----

	static CarController buildCars(GameController game)
	{
		GameObject root = obj("CarController", null);
		CarController carCtrl = root.AddComponent<CarController>();
		carCtrl.gameCtrl = game;
		// There is one template per entry of carNames, in the same order.
		carCtrl.carTemplateList = new GameObject[carNames.Length];
		for (int i = 0; i < carNames.Length; i++)
		{
			GameObject go = obj("Car_" + carNames[i].Replace(" ", ""), null);
			go.layer = layerCar;
			// The mesh and the collider share 1.8 wide, 1.2 high and 4 long.
			mesh(go, 1.8f, 1.2f, 4f);
			box(go, 1.8f, 1.2f, 4f, null);
			go.AddComponent<Rigidbody>();
			Car car = go.AddComponent<Car>();
			// The stats are derived from the store's pip counts. Tiny Bee gets acceleration 0.25 +
			// 0.25 * 1 = 0.5 and sensitivity 15 + 5 * 1 = 20. Silver Star gets acceleration 1.0
			// and sensitivity 30.
			car.blood = lifes[i];
			car.acceleration = 0.25f + 0.25f * accelerations[i];
			car.deceleration = 0.25f + 0.25f * decelerations[i];
			car.sensitivity = 15f + 5f * steerings[i];

			// The Blow object sits 0.3 up and 2.2 behind the centre, so 0.2 past the rear of the
			// 4-long body. Its Flame child carries the MuzzleFlash.
			GameObject blow = obj("Blow", go, 0, 0.3f, -2.2f);
			car.blow = blow.AddComponent<Blow>();
			obj("Flame", blow).AddComponent<MuzzleFlash>();
			// The shield mesh is 2.4x1.8x4.6, so it wraps the 1.8x1.2x4 body.
			car.protect = obj("Protect", go);
			mesh(car.protect, 2.4f, 1.8f, 4.6f);
			car.protect.AddComponent<CarFire>().textures = textures("Protect", 4);

			AnimationClip recover = clip("carRecover", 1f);
			// carRecoverOffset moves linearly from -11 to 0 over the one-second clip. At 0.5 s it
			// is -5.5.
			recover.SetCurve("", typeof(Car), "carRecoverOffset", AnimationCurve.Linear(0, -11, 1, 0));
			// carRush is the default clip. carAppear ends by calling onAppearEnd, and the
			// three-second carGodTime ends with onGodTimeExit.
			anim(go, clip("carRush", 0.5f), recover, clip("carHide", 0.5f), clip("carAppear", 0.5f, "onAppearEnd"),
				clip("carGodTime", 3f, "onGodTimeExit"));
			// The controller keeps what Player.Template returns, not go.
			carCtrl.carTemplateList[i] = Player.Template(go);
		}
		return carCtrl;
	}

	// ---- traffic ----

	static AiController buildTraffic(GameController game)
	{
		GameObject root = obj("AiController", null);
		AiController aiCtrl = root.AddComponent<AiController>();
		aiCtrl.gameCtrl = game;
		// Not children of the controller: it treats every child as a car or a pass effect.
		aiCtrl.aiStorage = obj("AiStorage", null).AddComponent<AiStorage>();
		aiCtrl.passCarBonusStorageOject = obj("PassCarBonusStorage", null);

		// i / 2 gives the types 0, 0, 1, 1, 2, 2: three types with two styles each, and aiStyle is
		// the index itself. The size grows with the type, so type 2 is 2.4 wide, 2.6 high and 8
		// long.
		aiCtrl.templateAis = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			Ai.Ai_Type type = (Ai.Ai_Type)(i / 2);
			float w = 1.8f + 0.3f * (i / 2), h = 1.4f + 0.6f * (i / 2), l = 4f + 2f * (i / 2);
			// Every traffic template starts 50 ahead on z.
			GameObject go = obj("AiCar" + i, null, 0, 0, 50);
			go.layer = layerAI;
			mesh(go, w, h, l);
			// The collider is tagged "AI".
			box(go, w, h, l, "AI");
			go.AddComponent<Rigidbody>();
			Ai ai = go.AddComponent<Ai>();
			ai.type = type;
			ai.aiStyle = i;
			go.AddComponent<JudgeObjectInCamera>();
			// The tail lights sit at the rear face (-l / 2), a third of the width out on each
			// side. Their meshes start disabled.
			mesh(obj("tailLight_L", go, -w / 3, 0.3f, -l / 2), 0.3f, 0.2f, 0.1f).enabled = false;
			mesh(obj("tailLight_R", go, w / 3, 0.3f, -l / 2), 0.3f, 0.2f, 0.1f).enabled = false;
			// The lane-change offsets of ±4.2 match the outer lanes' centres.
			anim(go, steer("aiMoveLeft", -4.2f), steer("aiMoveRight", 4.2f));
			aiCtrl.templateAis[i] = Player.Template(go);
		}

		// The "+10" of a passed car, at the screen x of its lane (AiController pools them by x).
		float[] xs = { 0.15f, 0.33f, 0.6f };
		aiCtrl.passCarBonusTemplate = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// text() uses up a text slot here, but the position it sets is replaced on the next
			// line.
			GUIText t = text(null, "PassCarBonus" + i, "+10");
			t.transform.position = new Vector3(xs[i], 0.45f, 0);
			anim(t.gameObject, clip("PassCarBonus", 1f));
			aiCtrl.passCarBonusTemplate[i] = Player.Template(t.gameObject);
		}
		return aiCtrl;
	}

	/// <summary>A lane change: steeringVariable from 0 to the next lane, with its start and end events.</summary>
	static AnimationClip steer(string name, float offset)
	{
		// This is a one-second clip. onSteeringStart fires at time 0, and onSteeringEnd fires at
		// its end. Halfway through, steeringVariable is offset / 2, for example 2.1 on
		// aiMoveRight.
		AnimationClip c = clip(name, 1f, "onSteeringEnd");
		c.AddEvent(new AnimationEvent { time = 0, functionName = "onSteeringStart" });
		c.SetCurve("", typeof(Ai), "steeringVariable", AnimationCurve.Linear(0, 0, 1, offset));
		return c;
	}

	// ---- road ----

	static void buildRoad(GameController game, CarController carCtrl, AiController aiCtrl)
	{
		GameObject root = obj("RoadController", null);
		RoadController roadCtrl = root.AddComponent<RoadController>();
		roadCtrl.gameCtrl = game;

		// The tunnel is laid out like a road with four parts. It also has a TunnelBack door and a
		// TunnelFronts holder.
		GameObject tunnelObject = obj("Tunnel", root);
		Tunnel tunnel = tunnelObject.AddComponent<Tunnel>();
		road(tunnel, tunnelObject);
		tunnel.tunnelDoor = obj("TunnelBack", tunnelObject);
		tunnel.tunneFrontlObjects = obj("TunnelFronts", tunnelObject);
		roadCtrl.tunnelObject = tunnelObject;

		roadCtrl.roadObjects = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject go = obj("Road" + i, root);
			// The second road is the bridge over the sea.
			Road r = i == 1 ? go.AddComponent<Bridge>() : go.AddComponent<Road>();
			road(r, go);
			// Each road's front door is parented under the tunnel's TunnelFronts, not under the
			// road, as TunnelFront0..TunnelFront2.
			r.tunnelDoor = obj("TunnelFront" + i, tunnel.tunneFrontlObjects);
			if (i == 1)
			{
				Bridge bridge = (Bridge)r;
				bridge.seaPlanes = new GameObject[4];
				for (int k = 0; k < 4; k++)
				{
					// There are four sea planes, each 28 long, placed 3 below the road at z 0, 28,
					// 56 and 84, matching the road parts. Each is 200 wide with zero height.
					bridge.seaPlanes[k] = obj("Sea" + k, go, 0, -3, 28 * k);
					mesh(bridge.seaPlanes[k], 200, 0, 28).gameObject.AddComponent<TextureAnimation>().offsetSpeed_Y = 0.1f;
				}
			}
			roadCtrl.roadObjects[i] = go;
		}

		GameObject speedUp = obj("SpeedZone_Accelerate", root), slowDown = obj("SpeedZone_Decelerate", root);
		// The list order is accelerate zone, decelerate zone, road block. show prints the active
		// ones in this order.
		roadCtrl.roadexList = new RoadEx[] { speedZone(speedUp, RoadEx.RoadEx_Type.Accelerate, carCtrl),
			speedZone(slowDown, RoadEx.RoadEx_Type.Decelerate, carCtrl), roadBlock(root, carCtrl, aiCtrl) };

		// The Fog image is made with a zero inset. With its scale set to one on the next line, the
		// scale alone sizes it, so it covers the whole screen.
		GameObject fog = image(root, "Fog", Screen.width / 2, Screen.height / 2, 0, 0).gameObject;
		fog.transform.localScale = Vector3.one;
		roadCtrl.fog = fog.AddComponent<Fog>();
		roadCtrl.fog.driveFogHintTemplate = fogHint("UseDriveFogHint");
		roadCtrl.fog.driveFogHintTemplate_LeftHand = fogHint("UseDriveFogHint_LeftHand");
		// The fog and the magnet start inactive. show lists each one only while its object is
		// active.
		fog.SetActiveRecursively(false);

		GameObject magnet = obj("Magnet", root);
		roadCtrl.magnet = magnet.AddComponent<Magnet>();
		magnet.SetActiveRecursively(false);

		// Coins live as children of Golds. show reads that object's children to list them.
		roadCtrl.goldCreater = obj("Golds", root).AddComponent<GoldCreater>();
		roadCtrl.goldCreater.goldPrefab = Player.Template(obj("Coin", null));
	}

	/// <summary>Four parts of 28 (Road's default part length), each with a road-side collider on both sides.</summary>
	static void road(Road r, GameObject go)
	{
		// The parts sit at z 0, 28, 56 and 84, so one road spans 112.
		r.roadParts = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject part = obj("Part" + i, go, 0, 0, 28 * i);
			// The side colliders are at x ±7.5, 1 wide, 3 high and 28 long, and are tagged "Side".
			foreach (float x in new float[] { -7.5f, 7.5f })
			{
				GameObject side = obj(x < 0 ? "Side_L" : "Side_R", part, x);
				box(side, 1, 3, 28, "Side");
				side.AddComponent<WaysideCollider>();
			}
			r.roadParts[i] = part;
		}
	}

	static RoadEx speedZone(GameObject go, RoadEx.RoadEx_Type type, CarController carCtrl)
	{
		SpeedRoad s = go.AddComponent<SpeedRoad>();
		s.roadex_Type = type;
		s.carCtrl = carCtrl;
		return s;
	}

	static RoadEx roadBlock(GameObject parent, CarController carCtrl, AiController aiCtrl)
	{
		GameObject go = obj("RoadBlock", parent);
		RoadBlock b = go.AddComponent<RoadBlock>();
		b.roadex_Type = RoadEx.RoadEx_Type.RoadBlock;
		b.carCtrl = carCtrl;
		b.aiCtrl = aiCtrl;
		// These are parallel arrays where index 0 is the left block and index 1 is the right.
		b.blockList = new GameObject[2];
		b.blockFrontList = new GameObject[2];
		b.blockSidesList = new GameObject[2];
		b.sideColliderList = new GameObject[2];
		b.boxTemlateList = new GameObject[2];
		string[] sides = { "L", "R" };
		for (int i = 0; i < 2; i++)
		{
			// RoadBlock puts the block at x -2.3 / 2.3; its parts sit on the outer lane's centre
			// (±4.2), the front 13 long before the block's origin and the side boxes after it.
			float x = i == 0 ? -1.9f : 1.9f;
			GameObject block = obj("Block_" + sides[i], go);
			GameObject front = obj("Front", block, x, 0, -6.5f);
			// The front is 13 long and centred at -6.5, so it spans z -13..0 of the block.
			box(front, 3.6f, 2, 13, "RoadBlock");
			GameObject sidesObject = obj("Sides", block, x);
			GameObject sideCollider = obj("SideCollider", sidesObject);
			// The side collider is only 1 long and carries the same "RoadBlock" tag as the front.
			box(sideCollider, 3.6f, 2, 1, "RoadBlock");
			GameObject boxTemplate = obj("Box_" + sides[i], null);
			b.blockList[i] = block;
			b.blockFrontList[i] = front;
			b.blockSidesList[i] = sidesObject;
			b.sideColliderList[i] = sideCollider;
			b.boxTemlateList[i] = Player.Template(boxTemplate);
		}
		// The warnings sit at 20% and 80% of the width and 70% of the height. The left one is
		// centred at x 160 on the 800-wide screen.
		b.warningObject_L = warning("Warning_L", 0.2f);
		b.warningObject_R = warning("Warning_R", 0.8f);
		return b;
	}

	static GameObject warning(string name, float x)
	{
		GUITexture g = image(null, name, x * Screen.width, 0.7f * Screen.height, 96, 96);
		anim(g.gameObject, clip(name, 2f));
		return Player.Template(g.gameObject);
	}

	static GameObject fogHint(string name)
	{
		// The hint sits at 80% of the width and 30% of the height. Its default clip is
		// UseDriveFogHint_Show.
		GUITexture g = image(null, name, 0.8f * Screen.width, 0.3f * Screen.height, 128, 128);
		anim(g.gameObject, clip("UseDriveFogHint_Show", 1f), clip("UseDriveFogHint_Light", 1f), clip("UseDriveFogHint_Hide", 0.5f));
		return Player.Template(g.gameObject);
	}

	static GameObject tutorial(string name)
	{
		// There are four steps, each an image with an Enter clip (its default) and an Exit clip.
		GameObject go = obj(name, null);
		Tutorial t = go.AddComponent<Tutorial>();
		t.tutorial_1_steer = tutorialStep(go, "tutorial_1_steer", "Tutorial_1_steer");
		t.tutorial_2_tap = tutorialStep(go, "tutorial_2_tap", "Tutorial_2_Tap");
		t.tutorial_3_score = tutorialStep(go, "tutorial_3_score", "Tutorial_3_Score");
		t.tutorial_4_item = tutorialStep(go, "tutorial_4_item", "Tutorial_4_Item");
		return Player.Template(go);
	}

	static GameObject tutorialStep(GameObject parent, string name, string clipName)
	{
		GUITexture g = image(parent, name, Screen.width / 2, 0.6f * Screen.height, 256, 128);
		// Renaming the texture, for example to "Tutorial_LeftHand:tutorial_2_tap", makes the two
		// tutorials' images differ in show, which prints [texture] when it differs from the object
		// name.
		g.texture.name = parent.name + ":" + name;
		anim(g.gameObject, clip(clipName + "_Enter", 1f), clip(clipName + "_Exit", 1f));
		return g.gameObject;
	}

	// ---- UI ----

	static void buildUI(GameController game)
	{
		GameObject root = obj("UIController", null);
		UIController ui = root.AddComponent<UIController>();
		ui.gameCtrl = game;
		// The hint is a child of root, so it is switched off with the screens at the end of
		// buildUI.
		GUIText hint = text(root, "AchievementHint");
		ui.achievementHintObject = hint.gameObject;
		ui.achievementHintText = hint;

		GameObject menu = obj("UIMainMenu", root);
		UIMainMenu m = menu.AddComponent<UIMainMenu>();
		m.uiCtrl = ui;
		// These are the first buttons made, so they take the first free cells. btPlay is at (40,
		// 20), btStore at (120, 20), btOptions at (200, 20), btScores at (280, 20), and
		// btAchievements at (520, 20) after cells 4 and 5 are skipped.
		m.btPlay = button(menu, "btPlay");
		m.btStore = button(menu, "btStore");
		m.btOptions = button(menu, "btOptions");
		m.btScores = button(menu, "btScores");
		m.btAchievements = button(menu, "btAchievements");
		m.btRate = button(menu, "btRate");
		m.btMoreGames = button(menu, "btMoreGames");
		anim(menu, clip("MianMenu_MoveIn", 1f));
		ui.uiMainMenu = m;

		// One more-coins window, for the store and the save-me screen.
		GameObject moreCoins = obj("UIMoreCoins", root);
		UIMoreCoins mc = moreCoins.AddComponent<UIMoreCoins>();
		// There are six purchase buttons, each matched by index to a gold text and a dollar text.
		mc.btPurchaseList = buttons(moreCoins, "btPurchase", 6);
		mc.btExit = button(moreCoins, "btExitMoreCoins");
		mc.goldNumList = texts(moreCoins, "goldNum", 6);
		mc.dollarNumList = texts(moreCoins, "dollarNum", 6);
		mc.waitHintDescribe = text(moreCoins, "waitHint");
		mc.waitHintObject = mc.waitHintDescribe.gameObject;

		// The store and save-me screens need mc, and mc needs both of them back. So the back links
		// are set only once both exist.
		ui.uiStore = store(root, ui, mc);
		ui.uiGameOver = gameOver(root, ui);
		ui.uiSaveMe = saveMe(root, ui, mc);
		mc.uiStore = ui.uiStore;
		mc.uiSaveMe = ui.uiSaveMe;

		GameObject scores = obj("UIScores", root);
		UIScores s = scores.AddComponent<UIScores>();
		s.uiCtrl = ui;
		s.btBack = button(scores, "btBack");
		// Ten rows, each with a score text and a name text.
		s.scores = new GUIText[10];
		s.names = new GUIText[10];
		for (int i = 0; i < 10; i++)
		{
			s.scores[i] = text(scores, "score" + i);
			s.names[i] = text(scores, "name" + i);
		}
		ui.uiScores = s;

		GameObject options = obj("UIOptions", root);
		UIOptions o = options.AddComponent<UIOptions>();
		o.uiCtrl = ui;
		o.btBack = button(options, "btBack");
		o.btSound = button(options, "btSound");
		o.btMusic = button(options, "btMusic");
		o.btControl = button(options, "btControl");
		o.btHand = button(options, "btHand");
		o.soundText = text(options, "soundText");
		o.musicText = text(options, "musicText");
		o.controlText = text(options, "controlText");
		o.handText = text(options, "handText");
		ui.uiOptions = o;

		ui.uiAchievements = achievements(root, ui);
		ui.uiPlaying = playing(root, ui);
		ui.uiReadyGo = text(root, "UIReadyGo").gameObject.AddComponent<UIReadyGo>();

		// Every screen is off until UIController shows it.
		for (int i = 0; i < root.transform.childCount; i++)
			root.transform.GetChild(i).gameObject.SetActiveRecursively(false);
	}

	static UIStore store(GameObject root, UIController ui, UIMoreCoins mc)
	{
		GameObject go = obj("UIStore", root);
		UIStore st = go.AddComponent<UIStore>();
		st.uiCtrl = ui;
		st.uiMoreCoins = mc;
		// The store reuses the shared window's object and its exit button; it does not make new
		// ones, so no extra grid cell is used.
		st.windowMoreCoinsObject = mc.gameObject;
		st.btExitMoreCoins = mc.btExit;
		st.btBack = button(go, "btBack");
		st.btMoreCoins = button(go, "btMoreCoins");
		st.coinsNum = text(go, "coinsNum");
		anim(st.coinsNum.gameObject, clip("CoinsNum_NotEnough", 0.5f));

		GameObject cars = st.windowCarsObject = obj("WindowCars", go);
		st.btItems = button(cars, "btItems");
		st.btLastCar = button(cars, "btLastCar");
		st.btNextCar = button(cars, "btNextCar");
		st.btPlay_Select_Buy = button(cars, "btPlay_Select_Buy");
		// These are the three faces of btPlay_Select_Buy. Their names show up in show's [texture]
		// part when the store swaps them in.
		st.texturePlay = new Texture("Play", 70, 30);
		st.textureBuy = new Texture("Buy", 70, 30);
		st.textureSelect = new Texture("Select", 70, 30);
		st.carLastFlag = image(cars, "carLastFlag", 140, 330).gameObject;
		anim(st.carLastFlag, clip("CarLastFlag", 0.3f));
		st.carNextFlag = image(cars, "carNextFlag", 660, 330).gameObject;
		anim(st.carNextFlag, clip("CarNextFlag", 0.3f));
		// Unlike the two arrow flags, the select flag is kept as its GUITexture.
		st.carSelectFlag = image(cars, "carSelectFlag", 400, 400);
		anim(st.carSelectFlag.gameObject, clip("CarSelectFlag", 0.5f));
		st.carName = image(cars, "carName", 400, 440, 200, 32);
		// The turning preview car is 10 ahead of the store's origin. The per-car arrays are
		// indexed like carNames.
		st.carObject = obj("CarObject", cars, 0, 0, 10);
		st.carObject.AddComponent<MeshFilter>();
		mesh(st.carObject, 1.8f, 1.2f, 4f);
		st.carObject.AddComponent<CarStoreRotate>();
		st.carMeshes = new Mesh[carNames.Length];
		st.carMaterials = new Material[carNames.Length];
		st.carNameTextures = new Texture[carNames.Length];
		for (int i = 0; i < carNames.Length; i++)
		{
			st.carMeshes[i] = new Mesh(carNames[i]);
			st.carMaterials[i] = new Material(carNames[i]);
			st.carNameTextures[i] = new Texture(carNames[i], 200, 32);
		}
		st.carPriceObject = obj("CarPrice", cars);
		st.carPriceText = text(st.carPriceObject, "carPrice");
		// Three stat rows are made, 30 pixels apart, at y 300, 270 and 240. There is no row for
		// steering.
		st.propertyLife = property(cars, "Life", 300);
		st.propertyAcceleration = property(cars, "Acceleration", 270);
		st.propertyDeceleration = property(cars, "Deceleration", 240);

		// The select variant sells the fog lamp and the shield, the play variant also the life.
		GameObject itemsSelect = st.windowItemsObject_Select = obj("WindowItems_Select", go);
		st.btCars_Select = button(itemsSelect, "btCars_Select");
		// The select variant has two buy buttons; the play variant below has three.
		st.btItemsBuyList_Select = buttons(itemsSelect, "btItemsBuyList_Select", 2);
		st.itemsCount_Select = texts(itemsSelect, "itemsCount_Select", 2);
		st.itemsDescribe_Select = texts(itemsSelect, "itemsDescribe_Select", 3);

		GameObject itemsPlay = st.windowItemsObject_Play = obj("WindowItems_Play", go);
		st.btCars_Play = button(itemsPlay, "btCars_Play");
		st.btItemsPlay = button(itemsPlay, "btItemsPlay");
		st.btItemsBuyList_Play = buttons(itemsPlay, "btItemsBuyList_Play", 3);
		st.itemsCount_Play = texts(itemsPlay, "itemsCount_Play", 3);
		st.itemsDescribe_Play = texts(itemsPlay, "itemsDescribe_Play", 3);

		// The store and the save-me screen each own a dialog with buttons named btYes and btNo. A
		// tap by name hits the first active one that findButton meets.
		st.dialogHintBuy = obj("DialogHintBuy", go);
		st.btYes = button(st.dialogHintBuy, "btYes");
		st.btNo = button(st.dialogHintBuy, "btNo");
		return st;
	}

	static PropertyTexturesStore property(GameObject parent, string name, float y)
	{
		GameObject go = obj("property" + name, parent);
		PropertyTexturesStore p = go.AddComponent<PropertyTexturesStore>();
		// The pips switch between these two textures.
		p.litTexture = new Texture("PipOn", 24, 16);
		p.unlitTexture = new Texture("PipOff", 24, 16);
		p.pips = new GUITexture[3];
		for (int i = 0; i < 3; i++)
			p.pips[i] = image(go, name + (i + 1), 560 + 30 * i, y, 24, 16);
		return p;
	}

	static UIGameOver gameOver(GameObject root, UIController ui)
	{
		GameObject go = obj("UIGameOver", root);
		UIGameOver g = go.AddComponent<UIGameOver>();
		g.uiCtrl = ui;
		// UIGameOver moves these three up or down by the save-me window: columns 0..2 are theirs.
		g.btRetry = button(go, "btRetry", 0, 4);
		g.btMainMenu = button(go, "btMainMenu", 1, 4);
		g.btStore = button(go, "btStore", 2, 4);
		// The remaining two buttons come from the shared counter.
		g.btFacebook = button(go, "btFacebook");
		g.btSaveMe = button(go, "btSaveMe");
		g.numScore = text(go, "numScore");
		g.numBestScore = text(go, "numBestScore");
		g.numDistance = text(go, "numDistance");
		g.numCoins = text(go, "numCoins");
		g.numCanBuyItemsCount = text(go, "numCanBuyItemsCount");
		g.windowObjectSaveMe = obj("WindowSaveMe", go);
		g.windowObjectUnSaveMe = obj("WindowUnSaveMe", go);
		// The new-best image is centred at (600, 400).
		g.newBestObject = image(go, "newBest", 600, 400).gameObject;
		anim(g.newBestObject, clip("NewBest", 1f));
		return g;
	}

	static UISaveMe saveMe(GameObject root, UIController ui, UIMoreCoins mc)
	{
		// No Animation: the outcome goes straight to UIGameOver.onExitSaveMe.
		GameObject go = obj("UISaveMe", root);
		UISaveMe s = go.AddComponent<UISaveMe>();
		s.uiCtrl = ui;
		s.uiMoreCoins = mc;
		s.windowMoreCoinsObject = mc.gameObject;
		s.btExit_MoreCoins = mc.btExit;
		// The yeah window and the buy window each have their own exit button and description text.
		s.windowYeahObject = obj("WindowYeah", go);
		s.btYeah = button(s.windowYeahObject, "btYeah");
		s.btExit_Yeah = button(s.windowYeahObject, "btExit_Yeah");
		s.yeahWindowDescribe = text(s.windowYeahObject, "yeahWindowDescribe");
		s.windowBuyObject = obj("WindowBuy", go);
		s.btBuy = button(s.windowBuyObject, "btBuy");
		s.btExit_Buy = button(s.windowBuyObject, "btExit_Buy");
		s.buyWindowDescribe = text(s.windowBuyObject, "buyWindowDescribe");
		s.dialogHintBuy = obj("DialogHintBuy", go);
		s.btYes = button(s.dialogHintBuy, "btYes");
		s.btNo = button(s.dialogHintBuy, "btNo");
		s.countDownNum = text(go, "countDownHint");
		s.countDownHintObject = s.countDownNum.gameObject;
		return s;
	}

	static UIAchievements achievements(GameObject root, UIController ui)
	{
		GameObject go = obj("UIAchievements", root);
		UIAchievements a = go.AddComponent<UIAchievements>();
		a.uiCtrl = ui;
		a.btBack = button(go, "btBack");
		a.list = obj("List", go).AddComponent<UIList>();
		a.list.listCamera = obj("ListCamera", go).AddComponent<Camera>();
		// The inset set by image() is replaced below. The row is anchored at its bottom-left
		// corner, 640x48, starting at 4% of the width.
		GUITexture row = image(null, "AchievementItem", 0, 0);
		row.transform.position = new Vector3(0.04f, 0, 0);
		row.pixelInset = new Rect(0, 0, 640, 48);
		foreach (string n in new string[] { "Name", "Describe", "Bonus", "Earned" })
		{
			GameObject t = obj(n, row.gameObject);
			// Each row has four GUIText children, all using the shared fonts.
			t.AddComponent<GUIText>();
			t.AddComponent<FontSelect>().fonts = fonts;
		}
		a.itemTemplate = Player.Template(row.gameObject);
		return a;
	}

	static UIPlaying playing(GameObject root, UIController ui)
	{
		GameObject go = obj("UIPlaying", root);
		UIPlaying p = go.AddComponent<UIPlaying>();
		p.uiCtrl = ui;
		p.btPause = button(go, "btPause");
		p.btFogLamp = button(go, "btFogLamp");
		p.btShield = button(go, "btShield");
		p.fogLampCount = text(go, "fogLampCount");
		p.shieldCount = text(go, "shieldCount");
		p.coinsText = text(go, "coinsText");
		p.speedText = text(go, "speedText");
		p.scoreObject = obj("Score", go);
		// The score digits are anchored near the top-right corner.
		p.scoreObject.transform.position = new Vector3(0.97f, 0.97f, 0);
		p.numTextures = new Texture[13];
		for (int i = 0; i < 13; i++)
			p.numTextures[i] = new Texture(i < 10 ? i.ToString() : i == 10 ? "," : i == 11 ? "/" : "+", 24, 32);
		p.pauseScreen = obj("PauseScreen", go);
		p.btResume = button(p.pauseScreen, "btResume");
		p.btRetry = button(p.pauseScreen, "btRetry");
		p.btMainMenu = button(p.pauseScreen, "btMainMenu");
		// The accelerate effect fills the full 800x480 screen, centred.
		p.accelerateEffect = image(go, "accelerateEffect", 400, 240, 800, 480).gameObject;
		p.shiftUpHint = image(go, "shiftUpHint", 400, 300, 200, 48).gameObject;
		SpeedPointerRotate needle = obj("SpeedPointer", go).AddComponent<SpeedPointerRotate>();
		needle.texture = new Texture("SpeedPointer", 48, 8);
		return p;
	}

	// ---- debug overlay ----

	static void buildDebug()
	{
		obj("BW_GUI_Controler", null).AddComponent<BW_GUI_Controler>();
		obj("BW_Info_Controler", null).AddComponent<BW_Info_Controler>();
		// The printer is placed at viewport (0.1, 0.93).
		GameObject printer = obj("BW_Info_Printer", null, 0.1f, 0.93f);
		printer.AddComponent<GUIText>();
		printer.AddComponent<BW_Info_Printer>();
		GameObject infoCamera = obj("BW_Info_Camera", null, 0, 0.8f);
		infoCamera.AddComponent<Camera>();
		BW_Info_Camera c = infoCamera.AddComponent<BW_Info_Camera>();
		// The info camera covers the lower-left fifth of the top band: x 0..0.2 and y 0.8..1.0.
		// Its title text keeps the origin position.
		c.CameraScreenRect = new Rect(0, 0.8f, 0.2f, 0.2f);
		c.title = obj("BW_Info_Camera_Title", null).AddComponent<GUIText>();
		// FPS and FpsTest take the next two text slots.
		text(null, "FPS").gameObject.AddComponent<FPS>();
		text(null, "FpsTest").gameObject.AddComponent<FpsTest>();
	}
}
