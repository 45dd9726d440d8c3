// The start: does the engine's part for src/. It builds the scenes, runs the frames, hands in input,
// touches and contacts, and prints what would be on screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host {
	static GameObject[] boxes;

	/// <summary>
	/// Start builds the first scene before any input is read. Each input line is one command. The
	/// loop ends at end of input or once Application.Quit has set Engine.quit, and it prints only
	/// replies that are not empty.
	/// </summary>
	public static void Main () {
		Start();
		for (string line; !Engine.quit && (line = Console.ReadLine()) != null; ) {
			string output = Do(line);
			if (output != "") Console.WriteLine(output);
		}
	}

	// Registers the scenes in build order and the prefabs, then loads the title.
	public static void Start () {
		// The engine's lists are static and shared across runs, so Start clears them. A second
		// Start then begins with no scenes, held keys or axis values left over.
		Engine.scenes.Clear();
		Engine.keys.Clear();
		Engine.axes.Clear();
		Engine.quit = false;
		// The order here is the build order: title is 0, Level1 to Level3 are 1 to 3 and all built
		// by Level, and menu is 4. LoadLevel by index or name resolves against this list, and
		// MainScript's score target uses the index, so Level2 needs 200.
		Engine.scenes.Add(("title", Title));
		for (int i = 1; i <= 3; i++) Engine.scenes.Add(("Level" + i, Level));
		Engine.scenes.Add(("menu", Menu));
		// Obj puts every new object into the scene, and Resources.Add takes it out again. These
		// templates therefore get no Start or Update until Instantiate copies them.
		Resources.Add("Forklift", Obj("Forklift", null, new Vector3(0, 0.5f, 0)));
		// The icons' art is missing: blank placeholders.
		Resources.Add("BoxIcons/border", Obj("border", null, Vector3.zero));
		// The four box templates are kept in a static field so that every Level build can hand the
		// same array to MainScript.Boxes.
		boxes = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			// The components are added while the object is still in the scene. Any Awake or
			// OnEnable of Box therefore runs once on the template itself, before Resources.Add
			// removes it.
			boxes[i] = Obj("Box" + (i + 1), null, Vector3.zero, typeof(Rigidbody), typeof(Collider), typeof(Box));
			boxes[i].tag = "Box";
			Resources.Add(boxes[i].name, boxes[i]); // a prefab, kept out of the scene
			Resources.Add("BoxIcons/" + boxes[i].name, Obj(boxes[i].name + "Icon", null, Vector3.zero));
		}
		Engine.Load(0);
	}

	/// <summary>
	/// The parent is set before localPosition, so at is taken relative to the parent. Because the
	/// object is already in the scene, each AddComponent wakes its component at once, in the order
	/// given. An earlier component's Awake therefore runs before the later components exist.
	/// </summary>
	static GameObject Obj (string name, GameObject parent, Vector3 at, params Type[] components) {
		GameObject g = new GameObject(name);
		if (parent) g.transform.parent = parent.transform;
		g.transform.localPosition = at;
		foreach (Type t in components) g.AddComponent(t);
		return g;
	}

	/// <summary>
	/// Shorthand for an object with no parent at the origin.
	/// </summary>
	static GameObject Obj (string name, params Type[] components) { return Obj(name, null, Vector3.zero, components); }

	static void Title () {
		Obj("Play", typeof(PlayBtn));
		Obj("Sound", typeof(Buttons), typeof(UIButton));
		Obj("Exit", typeof(Buttons), typeof(UIButton));
		Obj("MenuStuff", typeof(MenuStuff)).GetComponent<MenuStuff>().loadingScreen = new Texture2D();
	}

	static void Menu () {
		for (int i = 1; i <= 3; i++) {
			// Each level gets a button named Level1 to Level3, and a child Label whose text is
			// that level's number.
			GameObject b = Obj("Level" + i, typeof(Buttons), typeof(UIButton), typeof(UISprite));
			Obj("Label", b, Vector3.zero, typeof(UILabel)).GetComponent<UILabel>().text = "" + i;
		}
		Obj("ScoreLabel", typeof(UILabel));
		Obj("MenuStuff", typeof(MenuStuff)).GetComponent<MenuStuff>().loadingScreen = new Texture2D();
	}

	static void Level () {
		// MainScript is created first, so its Awake sets MainScript.THIS before any later
		// component's Awake runs.
		Obj("MainScript", typeof(MainScript)).GetComponent<MainScript>().Boxes = boxes;
		Obj("Terrain", typeof(Collider));

		GameObject forklift = Obj("Forklift", null, new Vector3(0, 0.5f, 0), typeof(Rigidbody), typeof(Collider), typeof(AudioSource));
		forklift.tag = "Player";
		JCar car = forklift.AddComponent<JCar>();
		car.wheelFR = Obj("WheelFR", forklift, new Vector3(0.6f, 0, 1)).transform;
		car.wheelFL = Obj("WheelFL", forklift, new Vector3(-0.6f, 0, 1)).transform;
		car.wheelBR = Obj("WheelBR", forklift, new Vector3(0.6f, 0, -1)).transform;
		car.wheelBL = Obj("WheelBL", forklift, new Vector3(-0.6f, 0, -1)).transform;
		TriggerControl lift = forklift.AddComponent<TriggerControl>();
		lift.LowPosition = new Vector3(0, 0.2f, 1.5f);
		lift.HighPosition = new Vector3(0, 3.2f, 1.5f);
		lift.ArmLowPosition = new Vector3(0, 1, 1.2f);
		lift.ArmHighPosition = new Vector3(0, 2.5f, 1.2f);
		lift.Fork = Obj("Forks", forklift, lift.LowPosition);
		lift.Fork.tag = "Fork";
		lift.Arm = Obj("Arm", forklift, lift.ArmLowPosition);

		// The camera starts at the forklift's start (0, 0.5, 0) plus Offset (0, 5, -8), which is
		// (0, 5.5, -8). It is pitched 30 degrees about x.
		GameObject cam = Obj("Main Camera", null, new Vector3(0, 5.5f, -8), typeof(Camera));
		cam.tag = "MainCamera";
		cam.transform.rotation = Quaternion.Euler(30, 0, 0);
		CamFollow follow = cam.AddComponent<CamFollow>();
		follow.ForkLift = forklift;
		follow.Offset = new Vector3(0, 5, -8);

		foreach (string n in new[] { "Score", "Level", "Time" }) Obj(n, typeof(UILabel), typeof(Counters));
		Obj("LoadBoxes");
		Obj("UnloadBoxes");
		Obj("Arrow", typeof(SpriteRenderer), typeof(Arrow));
		foreach (string n in new[] { "Fork", "Lift" })
			Obj(n, typeof(TriggerGUI)).GetComponent<TriggerGUI>().positions = new float[] { 0, 10, 20, 30, 40, 50 };
		GameObject root = Obj("UI Root");
		// Scale 2/720 at the 720-pixel screen height makes the full height 2 world units. A pad at
		// x 500 and y -250 pixels therefore sits at about (1.39, -0.69) in world units.
		root.transform.localScale = Vector3.one * 2f / Screen.height;
		Pad(root, "LeftPad", "LeftJoystick", OnJoypad.JoystickAxis.Vertical, -500);
		Pad(root, "RightPad", "RightJoystick", OnJoypad.JoystickAxis.Horizontal, 500);
		foreach (string n in new[] { "Up", "Down", "Menu", "Again", "Pause", "Reset", "Next", "Sound", "Camera" })
			Obj(n, typeof(Buttons), typeof(UIButton));

		// Four shelves at x -9, -3, 3 and 9 and z 15, each tagged Shelv.
		for (int i = 0; i < 4; i++) Obj("Shelf" + (i + 1), null, new Vector3(-9 + 6 * i, 0, 15), typeof(Collider), typeof(Shelves)).tag = "Shelv";
		Truck("UnloadTruck", TruckType.Unload, new Vector3(-12, 0, -10));
		Truck("LoadTruck", TruckType.Load, new Vector3(12, 0, -10));
		// A third truck, with no TruckScript, follows the three-node path named Road through
		// Truck_anim.
		GameObject truck = Obj("Truck", null, new Vector3(-30, 0, 30), typeof(Collider));
		truck.tag = "Truck";
		iTweenPath path = truck.AddComponent<iTweenPath>();
		path.pathName = "Road";
		path.nodes.AddRange(new[] { new Vector3(-30, 0, 30), new Vector3(30, 0, 30), new Vector3(30, 0, -30) });
		truck.AddComponent<Truck_anim>();
	}

	// Each pad sits in a bottom corner of the screen, under a root that scales pixels to world units
	// as NGUI's does.
	static void Pad (GameObject root, string pad, string knob, OnJoypad.JoystickAxis axis, float x) {
		GameObject p = Obj(pad, root, new Vector3(x, -250, 0), typeof(UISprite));
		// The pad is a 200-pixel square and its knob a 40-pixel square.
		p.GetComponent<UISprite>().width = p.GetComponent<UISprite>().height = 200;
		GameObject k = Obj(knob, p, Vector3.zero, typeof(UISprite));
		k.GetComponent<UISprite>().width = k.GetComponent<UISprite>().height = 40;
		k.AddComponent<OnJoypad>().axis = axis;
	}

	static void Truck (string name, TruckType type, Vector3 at) {
		GameObject t = Obj(name, null, at, typeof(Collider));
		t.tag = "Truck";
		t.AddComponent<TruckScript>().type = type;
		// The Leave tween's arguments pair position with a point 50 units along -z from the start,
		// and time with 5.
		iTweenEvent leave = t.AddComponent<iTweenEvent>();
		leave.tweenName = "Leave";
		leave.args = iTween.Hash("position", at + new Vector3(0, 0, -50), "time", 5f);
	}

	// One command; returns what it prints.
	public static string Do (string line) {
		// Repeated spaces yield no empty entries, so a blank line gives no words and the reply is
		// empty.
		string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return "";
		// Find throws an ArgumentException whose message, such as no object: Box1, becomes the
		// reply. A missing argument or a number that fails to parse lands in the general catch
		// instead.
		try {
			switch (a[0]) {
			// Each frame advances 0.02 s, so frames 50 is one second of game time at timeScale 1.
			// The loop stops early once the game quits.
			case "frames": for (int i = int.Parse(a[1]); i > 0 && !Engine.quit; i--) Engine.Frame(0.02f); break;
			// A key stays held until unkey removes it. Frame finds newly pressed keys by comparing
			// this set with the previous frame's.
			case "key": Engine.keys.Add(a[1]); break;
			case "unkey": Engine.keys.Remove(a[1]); break;
			case "axis": Engine.axes[a[1]] = F(a[2]); break;
			case "click": Find(a[1]).SendMessage("OnClick"); break;
			// Press sends the down and the up back to back, with no frame in between.
			case "press": Press(a[1], true); Press(a[1], false); break;
			case "hold": Press(a[1], true); break;
			case "release": Press(a[1], false); break;
			case "drag": Find(a[1]).SendMessage("OnDrag", new Vector2(F(a[2]), F(a[3]))); break;
			case "hit": Collide("OnCollisionEnter", Find(a[1]), Find(a[2]), F(a[3])); break;
			case "part": Collide("OnCollisionExit", Find(a[1]), Find(a[2]), 0); break;
			case "enter": Trigger("OnTriggerEnter", Find(a[1]), Find(a[2])); break;
			case "exit": Trigger("OnTriggerExit", Find(a[1]), Find(a[2])); break;
			case "move": Find(a[1]).transform.position = new Vector3(F(a[2]), F(a[3]), F(a[4])); break;
			case "show": return a.Length > 1 ? Show(Find(a[1])) : Show();
			default: return "unknown command: " + a[0];
			}
		}
		catch (ArgumentException e) { return e.Message; }
		catch (Exception) { return "bad arguments: " + line; }
		return "";
	}

	/// <summary>
	/// The invariant culture makes 1.5 parse the same whatever the machine's locale.
	/// </summary>
	static float F (string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static GameObject Find (string name) {
		GameObject g = GameObject.Find(name);
		if (!g) throw new ArgumentException("no object: " + name);
		return g;
	}

	static void Press (string name, bool down) {
		GameObject g = Find(name);
		// The touch id is set only on the down; a release keeps whatever id was last set.
		if (down) UICamera.currentTouchID = 1;
		g.SendMessage("OnPress", down);
	}

	/// <summary>
	/// Each side receives a Collision naming the other. For hit Forklift Box1 3, the Forklift sees
	/// relativeVelocity (3, 0, 0) and Box1 sees (-3, 0, 0).
	/// </summary>
	static void Collide (string method, GameObject a, GameObject b, float speed) {
		a.SendMessage(method, new Collision { gameObject = b, collider = b.GetComponent<Collider>(), relativeVelocity = new Vector3(speed, 0, 0) });
		b.SendMessage(method, new Collision { gameObject = a, collider = a.GetComponent<Collider>(), relativeVelocity = new Vector3(-speed, 0, 0) });
	}

	static void Trigger (string method, GameObject a, GameObject b) {
		// Each side receives the other's Collider, or null if it has none.
		a.SendMessage(method, b.GetComponent<Collider>());
		b.SendMessage(method, a.GetComponent<Collider>());
	}

	static string Show () {
		List<string> lines = new List<string> { "scene: " + Application.loadedLevelName };
		// After a level unloads, THIS still points at the destroyed MainScript and tests false.
		// The status line therefore appears only while a level's MainScript is alive.
		if (MainScript.THIS) lines.Add("status: " + MainScript.THIS.gameStatus + ", score: " + MainScript.THIS.score);
		// Labels are listed in scene order, only from active objects and only when enabled.
		foreach (GameObject g in Engine.Live())
			foreach (UILabel l in g.GetComponents<UILabel>()) if (l.enabled) lines.Add(g.name + ": " + l.text);
		return string.Join("\n", lines);
	}

	static string Show (GameObject g) {
		List<string> lines = new List<string> { g.name + " (" + g.tag + "): position " + g.transform.position
			+ (g.transform.parent ? ", local " + g.transform.localPosition : "") + ", rotation " + g.transform.rotation.eulerAngles
			+ (g.transform.childCount > 0 ? ", children " + Text(g.transform.Cast<Transform>().ToList()) : "") };
		foreach (Component c in g.GetComponents<Component>()) {
			// DeclaredOnly keeps just the members of the component's own class, so inherited ones
			// such as enabled or gameObject are not listed.
			const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
			// Each value is read through a delegate only when the line is formatted, so a property
			// that throws surfaces during the Select below.
			IEnumerable<(string, Func<object>)> members = c.GetType().GetFields(flags).Select(f => (f.Name, (Func<object>)(() => f.GetValue(c))))
				.Concat(c.GetType().GetProperties(flags).Select(p => (p.Name, (Func<object>)(() => p.GetValue(c)))));
			lines.Add("  " + c.GetType().Name + ": " + string.Join(", ", members.Select(m => m.Item1 + " " + Text(m.Item2()))));
		}
		return string.Join("\n", lines);
	}

	static string Text (object v) {
		// A Unity object prints as its name, or as null once destroyed.
		if (v is UnityEngine.Object) return (UnityEngine.Object)v ? ((UnityEngine.Object)v).name : "null";
		// A string is also IEnumerable, so it is excluded to keep it from printing as a list of
		// characters. Other collections print their items recursively in brackets.
		if (v is IEnumerable && !(v is string)) return "[" + string.Join(", ", ((IEnumerable)v).Cast<object>().Select(Text)) + "]";
		return v == null ? "null" : Convert.ToString(v, CultureInfo.InvariantCulture);
	}
}
