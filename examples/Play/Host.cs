// The host's part, which Unity's editor and player do for the game: it lays out each level's objects
// with the public fields wired, plays frames of 1/30 s from typed commands and prints what the screen
// and speakers show. The art and sounds are blank placeholders that only have a name.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// One frame of play; every Step the host runs advances Time.time by this much.
	/// </summary>
	const float FRAME = 1 / 30f;

	/// <summary>
	/// Loads the splash and prints it, then runs one command per input line and prints again, until
	/// input ends or the game has asked to quit.
	/// </summary>
	public static void Main()
	{
		Load("_splash");
		Print();
		string line;
		while (!PlayerLoop.quit && (line = Console.ReadLine()) != null) {
			Command(line);
			Print();
		}
	}

	// Starts the program anew at this level.
	public static void Load(string level)
	{
		PlayerLoop.Reset();
		// Reset leaves this table alone, so filling it again here only points each level name at
		// its builder below.
		PlayerLoop.levels["_splash"] = Splash;
		PlayerLoop.levels["_menu"] = Menu;
		PlayerLoop.levels["_about"] = About;
		PlayerLoop.levels["_gameplay"] = Gameplay;
		// LoadLevel only queues the name; this Step drops any old objects, runs the builder, then
		// calls Start and one Update on the new scripts.
		Application.LoadLevel(level);
		PlayerLoop.Step(FRAME);
	}

	/// <summary>
	/// Words are split on spaces: "wait S" plays S seconds, "key K" presses K for one frame, "hold
	/// K S" holds it for S seconds, and anything else is "Object Message [number]". A blank line
	/// does nothing; the words a command needs must be present.
	/// </summary>
	public static void Command(string line)
	{
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return;
		if (w[0] == "wait")
			Play(Number(w[1]));
		else if (w[0] == "key" || w[0] == "hold") {
			// K must be a KeyCode name such as Space or Escape; Press marks it newly down as well
			// as held, and it counts as newly down only in the first frame played.
			var key = Enum.Parse<KeyCode>(w[1]);
			PlayerLoop.Press(key);
			Play(w[0] == "key" ? FRAME : Number(w[2]));
			PlayerLoop.Release(key);
		}
		else {
			// Every component of the first active object with that name gets the message, with the
			// number as a boxed float or null; the object must exist.
			GameObject.Find(w[0]).SendMessage(w[1], w.Length > 2 ? Number(w[2]) : null);
			// One frame lets a level load or a Start that the message caused take effect before
			// the next print.
			PlayerLoop.Step(FRAME);
		}
	}

	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static void Play(float seconds)
	{
		// Seconds round to whole frames: wait 0.1 plays 3 frames and wait 0.9 plays 27; play stops
		// early once the game quits.
		for (int i = 0; i < Math.Round(seconds / FRAME) && !PlayerLoop.quit; i++)
			PlayerLoop.Step(FRAME);
	}

	static string Show(Color c) => FormattableString.Invariant($"colour ({c.r:F2}, {c.g:F2}, {c.b:F2}, {c.a:F2})");

	/// <summary>
	/// Lists active objects in the order they were made, with their text, sprite, and, for any
	/// Renderer, position, size and material colour. An object that adds nothing is skipped, but
	/// its playing sounds are still listed.
	/// </summary>
	static void Print()
	{
		Console.WriteLine("== " + Application.loadedLevelName + (PlayerLoop.quit ? " (quit)" : ""));
		foreach (var obj in UnityEngine.Object.FindObjectsOfType<GameObject>()) {
			var s = obj.name;
			var text = obj.GetComponent<Text>();
			if (text != null)
				s += $" \"{text.text}\" " + Show(text.color);
			var sprite = obj.GetComponent<SpriteRenderer>();
			if (sprite != null)
				s += " sprite " + sprite.sprite?.name + " " + Show(sprite.color);
			var r = obj.GetComponent<Renderer>();
			var p = obj.transform.position;
			var size = obj.transform.localScale;
			if (r != null)
				s += FormattableString.Invariant($" at ({p.x:F2}, {p.y:F2}) size ({size.x:F2}, {size.y:F2})");
			if (r?.material != null)
				s += " " + Show(r.material.GetColor("_Color"));
			if (s != obj.name)
				Console.WriteLine("  " + s);
			foreach (var a in obj.GetComponents<AudioSource>().Where(a => a.isPlaying))
				Console.WriteLine(FormattableString.Invariant($"  sound {a.clip.name} volume {a.volume:F2}"));
		}
	}

	static GameObject Make(string name, float x = 0, float y = 0, GameObject parent = null)
	{
		var obj = new GameObject(name);
		obj.transform.parent = parent?.transform;
		obj.transform.localPosition = new Vector3(x, y, 0);
		return obj;
	}

	static GameObject WithSprite(string name, string sprite, float x = 0, float y = 0, GameObject parent = null)
	{
		var obj = Make(name, x, y, parent);
		// Resources.Load gives a blank sprite named by the path, so Print shows that path as the
		// sprite.
		obj.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(sprite);
		return obj;
	}

	static void MainCamera()
	{
		// A half-height of 10 and a 16:9 aspect give a view of about 35.6 by 20 units, centred on
		// the camera.
		var cam = Make("Main Camera").AddComponent<Camera>();
		cam.transform.localPosition = new Vector3(0, 0, -10);
		cam.orthographicSize = 10;
		cam.aspect = 16 / 9f;
	}

	static void Splash()
	{
		MainCamera();
		WithSprite("Splash", "splash").AddComponent<SplashController>();
	}

	/// <summary>
	/// Sprite names come from the lowercased object name: "Music" gives music_on and music_off.
	/// Buttons sit at y -8 and start with the on sprite.
	/// </summary>
	static DiveButton Button(string name, float x)
	{
		var button = WithSprite(name, name.ToLower() + "_on", x, -8).AddComponent<DiveButton>();
		button.sprite_on = Resources.Load<Sprite>(name.ToLower() + "_on");
		button.sprite_off = Resources.Load<Sprite>(name.ToLower() + "_off");
		return button;
	}

	static void Menu()
	{
		MainCamera();
		var menu = Make("Menu").AddComponent<MenuController>();
		menu.button_panel = WithSprite("Buttons", "buttons");
		menu.button_panel_dev = Make("DevButtons");
		menu.button_music = Button("Music", 10);
		menu.button_sounds = Button("Sounds", 13);
		menu.button_info = Button("Info", 0);
		menu.button_info.gameObject.AddComponent<ButtonInfoScript>();
		var bubbles = Make("Bubbles");
		for (int i = 0; i < 6; i++)
			WithSprite("Bubble" + i, "bubble", 0, -20, bubbles).AddComponent<SplashBubble>();
	}

	static void About()
	{
		MainCamera();
		Make("Settings").AddComponent<SettingsController>();
		Make("MusicVolume_slider", 0, 2).AddComponent<Slider>();
		Make("BreathVolume_slider", 0, -2).AddComponent<Slider>();
		var music = Make("MusicVolume", 0, 3);
		music.AddComponent<Text>();
		music.AddComponent<SettingMusicVolumeLabelScript>();
		var breath = Make("BreathVolume", 0, -1);
		breath.AddComponent<Text>();
		breath.AddComponent<SettingBreathVolumeLabelScript>();
	}

	static void Gameplay()
	{
		MainCamera();
		var player = WithSprite("Player", "diver");
		player.AddComponent<CircleCollider2D>();
		// The Rigidbody2D makes the player the only object whose colliders PlayerLoop tests for
		// trigger contacts.
		player.AddComponent<Rigidbody2D>();
		player.AddComponent<PlayerMovement>();

		var walls = Make("Walls").AddComponent<WallController>();
		walls.player = player;
		walls.wall_material = new Material { name = "wall" };
		for (int i = 0; i < 6; i++) {
			// Six walls, 14 wide and 20 high, at x 0, 14 … 70. The "Wall" tag is what
			// PlayerMovement checks on contact, and all walls share one material, so a colour set
			// on it shows on every wall.
			var wall = Make("Wall" + i, i * 14);
			wall.tag = "Wall";
			wall.transform.localScale = new Vector3(14, 20, 1);
			wall.AddComponent<MeshFilter>();
			wall.AddComponent<MeshRenderer>().material = walls.wall_material;
			wall.AddComponent<EdgeCollider2D>().isTrigger = true;
			wall.AddComponent<EdgeCollider2D>().isTrigger = true;
			wall.AddComponent<Wall>();
		}

		var treasure = WithSprite("Treasure", "oxygen", 4, 0);
		treasure.AddComponent<CircleCollider2D>().isTrigger = true;
		walls.treasure = treasure.AddComponent<TreasureScript>();
		walls.treasure.sprite_oxygen = Resources.Load<Sprite>("oxygen");

		walls.fish_school = WithSprite("FishSchool", "fish").AddComponent<SchoolController>();

		var shapes = Make("Shapes");
		walls.shape_controller = shapes.AddComponent<ShapeController>();
		walls.shape_controller.wrecks = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			var wreck = Make("Wreck" + i, 0, -7, shapes);
			wreck.transform.localScale = new Vector3(6, 3, 1);
			wreck.AddComponent<MeshRenderer>();
			walls.shape_controller.wrecks[i] = wreck;
		}

		var whale = WithSprite("Whale", "whale");
		whale.transform.localScale = new Vector3(8, 3, 1);
		whale.AddComponent<Whale>().player = player;

		var score = Make("Score", -14, 8);
		score.AddComponent<Text>();
		var panel = score.AddComponent<TextScorePanel>();
		panel.color_normal = new Color(1, 1, 1, 1);
		panel.color_bump = new Color(1, 1, 0, 1);
		panel.high_score_text = Make("HighScore", -14, 7).AddComponent<Text>();
	}
}
