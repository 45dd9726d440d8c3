/*
 * Drives the game end to end through the host's text commands. Each test seeds PlayerPrefs scores,
 * starts the host, feeds lines such as click, press, key, axis, hit, enter, exit and frames
 * through Run, then reads scene objects, MainScript.THIS and PlayerPrefs. The loaded level,
 * PlayerPrefs, Time.timeScale, AudioListener.volume and MainScript.THIS are shared by every test,
 * so the assembly turns off test parallelization and each test first sets the values it depends
 * on.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job runs through the host's scenes and commands, as the program joins them.
public class Jobs {
	/// <summary>
	/// Select is lazy, so string.Join is what actually runs the commands, in order. Replies are
	/// joined with newlines so several "show" lines can be matched as one block.
	/// </summary>
	static string Run (params string[] lines) { return string.Join("\n", lines.Select(Host.Do)); }
	static GameObject Find (string name) { return GameObject.Find(name); }
	static T Get<T> (string name) where T : Component { return Find(name).GetComponent<T>(); }
	/// <summary>
	/// Keeps only live objects that carry a Box; the Where drops missing components through Unity's
	/// object truth test.
	/// </summary>
	static Box[] Boxes () { return Engine.Live().Select(g => g.GetComponent<Box>()).Where(b => b).ToArray(); }
	/// <summary>
	/// Unloading boxes have a WaitingShelv to be delivered to, and loading boxes have none. First
	/// throws if the level has no such box.
	/// </summary>
	static Box UnloadBox () { return Boxes().First(b => b.WaitingShelv); }
	static Box LoadBox () { return Boxes().First(b => !b.WaitingShelv); }

	// From the title into Level1, as a new player goes.
	static void Level1 () {
		// A Level1 score of 0 makes Play start training in Level1. Any stored score, such as 120
		// or 100 in later tests, sends Play to the menu instead. Time.timeScale is global, so it
		// is reset here.
		PlayerPrefs.SetInt("Level1", 0);
		Time.timeScale = 1;
		Host.Start();
		Run("click Play", "frames 2");
	}

	static void Deliver () {
		// Entering the box's own waiting shelf delivers it. That is worth 100 points, which the
		// training HUD shows as its target.
		Box box = UnloadBox();
		Run("enter " + box.name + " " + box.WaitingShelv.name, "frames 1");
	}

	[Fact]
	public void PlayStartsTrainingThenOpensTheMenu () {
		Level1();
		Assert.Equal("Level1", Application.loadedLevelName);
		PlayerPrefs.SetInt("Level1", 120);
		Host.Start();
		Run("click Play", "frames 1");
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void LevelMenuShowsScoresAndOpensOnlyUnlockedLevels () {
		PlayerPrefs.SetInt("Level1", 150);
		PlayerPrefs.SetInt("Level2", 0);
		PlayerPrefs.SetInt("Level3", 0);
		Host.Start();
		string shown = Run("click Play", "frames 2", "show");
		Assert.Contains("Label: 150\nLabel: 2\nLabel: 3\nScoreLabel: TOTAL SCORE: 150", shown);
		Assert.Equal(1f, Get<UISprite>("Level2").alpha);
		Assert.Equal(0.5f, Get<UISprite>("Level3").alpha);
		Assert.Null(Get<UIButton>("Level3"));
		Run("press Level3", "frames 1");
		Assert.Equal("menu", Application.loadedLevelName);
		Run("press Level2", "frames 1");
		Assert.Equal("Level2", Application.loadedLevelName);
	}

	[Fact]
	public void JoysticksDriveTheForklift () {
		Level1();
		// Wheels are the forklift's direct children in hierarchy order. The checks treat 0 and 1
		// as the driven, steered pair and 2 and 3 as the others. Horizontal 0.5 is expected to
		// give a steer angle of -15.
		WheelCollider[] wheels = Find("Forklift").transform.Cast<Transform>().Select(t => t.GetComponent<WheelCollider>()).Where(w => w).ToArray();
		Run("axis Vertical 1", "axis Horizontal 0.5", "frames 3");
		Assert.True(wheels[0].motorTorque > 0 && wheels[1].motorTorque > 0);
		Assert.Equal(0f, wheels[2].motorTorque);
		Assert.Equal(-15f, wheels[0].steerAngle);
		Assert.Equal(0f, wheels[3].steerAngle);
		// Wheels turning as the car rolls run the engine up until its sound plays.
		foreach (WheelCollider w in wheels) w.rpm = 300;
		Run("frames 1");
		Assert.True(Get<AudioSource>("Forklift").isPlaying);
		// Pulling back in first gear shifts to reverse with the brake on, then drives backward.
		Run("axis Vertical -1", "frames 2");
		// While shifting to reverse, the front wheels hold 2000 brake torque. Three more frames
		// later they drive backward with the brake released.
		Assert.Equal(2000f, wheels[0].brakeTorque);
		Run("frames 3");
		Assert.True(wheels[0].motorTorque < 0);
		Assert.Equal(0f, wheels[0].brakeTorque);
		// The terrain hit ends the game. The next frame zeroes the velocity set just before it.
		Run("hit Forklift Terrain 1");
		Find("Forklift").rigidbody.velocity = Vector3.one;
		Run("frames 1");
		Assert.Equal(Statuses.Over, MainScript.THIS.gameStatus);
		Assert.Equal(Vector3.zero, Find("Forklift").rigidbody.velocity);
	}

	[Fact]
	public void KnobFollowsTouchAndKeysThenSlidesBack () {
		Level1();
		OnJoypad left = Get<OnJoypad>("LeftJoystick");
		// A 200-unit drag saturates dXY at 1 and stops the knob at 90 local units. Releasing
		// zeroes dXY at once, while the knob takes up to 60 frames to slide home.
		Run("hold LeftJoystick", "drag LeftJoystick 0 200", "frames 1");
		Assert.Equal(1f, left.dXY);
		Assert.Equal(new Vector3(0, 90, 0), left.transform.localPosition);
		Run("release LeftJoystick");
		Assert.Equal(0f, left.dXY);
		Run("frames 60");
		Assert.Equal(Vector3.zero, left.transform.localPosition);
		// The keyboard moves only the right knob: axis -1 for five frames leaves it near x -5, and
		// the left knob stays put.
		Run("axis Horizontal -1", "frames 5");
		Assert.Equal(-1f, Get<OnJoypad>("RightJoystick").dXY);
		Assert.Equal(-5f, Find("RightJoystick").transform.localPosition.x, 3);
		Assert.Equal(Vector3.zero, left.transform.localPosition);
	}

	[Fact]
	public void ForkStepsWithKeysAndButtonsWithinItsRange () {
		Level1();
		TriggerControl lift = Get<TriggerControl>("Forklift");
		// Holding E steps the fork once at once. After 8 more frames it has not stepped again, but
		// 5 frames after that it has, so repeats come roughly 13 frames apart.
		Run("key E", "frames 1");
		Assert.Equal(1, lift.CurrentForkPosition);
		Run("frames 8");
		Assert.Equal(1, lift.CurrentForkPosition);
		Run("frames 5");
		Assert.Equal(2, lift.CurrentForkPosition);
		Run("unkey E", "frames 20");
		Assert.InRange(lift.Fork.transform.localPosition.y, 0.25f, 1.2f);
		Run("key Q", "frames 13", "unkey Q");
		Assert.Equal(0, lift.CurrentForkPosition);
		// Positions run from 0 to 5. Down at 0 and a sixth Up at 5 change nothing.
		Run("press Down");
		Assert.Equal(0, lift.CurrentForkPosition);
		for (int i = 0; i < 6; i++) Run("press Up");
		Assert.Equal(5, lift.CurrentForkPosition);
		// With stopUp only the step from an even position up and from an odd one down are allowed.
		lift.stopUp = true;
		Run("press Down", "press Down");
		Assert.Equal(4, lift.CurrentForkPosition);
		Run("press Up", "press Up");
		Assert.Equal(5, lift.CurrentForkPosition);
	}

	[Fact]
	public void LiftIndicatorsFollowTheFork () {
		Level1();
		Run("press Up", "press Up", "frames 1");
		// After two steps up the Lift indicator jumps to y 20 at once. The Fork eases upward over
		// time and is near 25 after 300 frames.
		Assert.Equal(20f, Find("Lift").transform.localPosition.y);
		Assert.InRange(Find("Fork").transform.localPosition.y, 0.1f, 1f);
		Run("frames 300");
		Assert.InRange(Find("Fork").transform.localPosition.y, 24.9f, 25f);
	}

	[Fact]
	public void CameraFollowsAndSwapsView () {
		Level1();
		Transform cam = Find("Main Camera").transform;
		Run("move Forklift 10 0.5 5", "frames 1");
		// The follow view sits 5 above and 8 behind the forklift, pitched 30 degrees. C swaps to a
		// view 1 above the forklift, level with it, and the Camera button swaps back.
		Assert.Equal(new Vector3(10, 5.5f, -3), cam.position);
		Run("key C", "frames 2", "unkey C");
		Assert.Equal(new Vector3(10, 1.5f, 5), cam.position);
		Assert.Equal(Vector3.zero, cam.rotation.eulerAngles);
		Run("press Camera", "frames 1");
		Assert.Equal(new Vector3(10, 5.5f, -3), cam.position);
		Assert.Equal(new Vector3(30, 0, 0), cam.rotation.eulerAngles);
	}

	[Fact]
	public void HudShowsScoreLevelAndTime () {
		Level1();
		Assert.Contains("Score: SCORE: 0/100\nLevel: TRAINING\nTime: TIME: 00:00", Run("show"));
		Assert.Contains("Time: TIME: 00:01", Run("frames 50", "show"));
		PlayerPrefs.SetInt("Level1", 150);
		Host.Start();
		// Level2's score target is 200, where training's is 100.
		Assert.Contains("Score: SCORE: 0/200\nLevel: LEVEL 1", Run("click Play", "frames 2", "press Level2", "frames 2", "show"));
	}

	[Fact]
	public void BoxIsCarriedAndHitsCostScore () {
		Level1();
		Box box = UnloadBox();
		Transform fork = Get<TriggerControl>("Forklift").Fork.transform;
		float far = Vector3.Distance(box.transform.position, fork.position);
		Run("hit " + box.name + " Forklift 1", "frames 1");
		Assert.Same(box.gameObject, MainScript.THIS.CarringBox);
		Assert.True(Vector3.Distance(box.transform.position, fork.position) < far);
		Run("part " + box.name + " Forklift");
		Assert.Null(MainScript.THIS.CarringBox);
		// Two shelf hits and one truck hit, at strengths 3.5, 1 and 5, together cost 7 points.
		Run("hit " + box.name + " Shelf1 3.5", "hit " + box.name + " Shelf1 1", "hit " + box.name + " LoadTruck 5");
		Assert.Equal(-7, MainScript.THIS.score);
		Run("hit " + box.name + " Terrain 1");
		Assert.Equal(Statuses.Over, MainScript.THIS.gameStatus);
	}

	[Fact]
	public void UnloadedBoxGoesToItsShelf () {
		Level1();
		Box box = UnloadBox();
		Assert.Equal("BusyShelv", box.WaitingShelv.tag);
		Assert.Same(Find("UnloadBoxes").transform, box.boxIcon.transform.parent);
		// The box's icon starts 55 units down inside the UnloadBoxes panel.
		Assert.Equal(-55f, box.boxIcon.transform.localPosition.y);
		Assert.False(Get<SpriteRenderer>("Arrow").enabled);
		Run("hit " + box.name + " Forklift 1", "frames 1");
		Assert.True(Get<SpriteRenderer>("Arrow").enabled);
		// Entering a shelf other than the box's own scores nothing and adds a border to its icon.
		string other = Engine.Live().First(g => g.GetComponent<Shelves>() && g != box.WaitingShelv).name;
		Run("enter " + box.name + " " + other, "frames 1");
		Assert.NotNull(box.boxIcon.transform.Find("border(Clone)"));
		GameObject icon = box.boxIcon;
		Deliver();
		Assert.Equal(100, MainScript.THIS.score);
		Assert.False(icon);
		Vector3 parked = Find("UnloadTruck").transform.position;
		// After the box leaves, the unload truck stays parked for 95 frames and has moved by 115.
		// After 615 frames it is gone.
		Run("exit UnloadTruck " + box.name, "frames 95");
		Assert.Equal(parked, Find("UnloadTruck").transform.position);
		Run("frames 20");
		Assert.NotEqual(parked, Find("UnloadTruck").transform.position);
		Run("frames 500");
		Assert.Null(Find("UnloadTruck"));
	}

	[Fact]
	public void LoadTruckLeavesWithItsBox () {
		// Setup repeats until the first two boxes differ in name, because commands find objects by
		// name.
		do Level1(); while (Boxes()[0].name == Boxes()[1].name);
		Box box = LoadBox();
		Assert.Same(Find("LoadBoxes").transform, box.boxIcon.transform.parent);
		Assert.Equal(-55f, box.boxIcon.transform.localPosition.y);
		GameObject icon = box.boxIcon;
		// The forklift coming back within 2 s cancels the departure.
		Run("enter LoadTruck " + box.name, "exit LoadTruck Forklift", "frames 50", "enter LoadTruck Forklift", "frames 100");
		Assert.Equal(0, MainScript.THIS.score);
		// Backing out, in and out again waits for the last exit and leaves once.
		Run("exit LoadTruck Forklift", "frames 25", "enter LoadTruck Forklift", "exit LoadTruck Forklift", "frames 105");
		Assert.Equal(100, MainScript.THIS.score);
		Assert.False(icon);
		// A delivered load box becomes a child of the truck and loses its Rigidbody.
		Assert.Same(Find("LoadTruck").transform, box.transform.parent);
		Assert.Null(box.rigidbody);
	}

	[Fact]
	public void TruckDrivesItsPath () {
		Level1();
		Transform truck = Find("Truck").transform;
		Run("frames 100");
		// Vector3.ToString rounds to one decimal, so this matches the path end within rounding.
		Assert.Equal("(-28.0, 0.0, 30.0)", truck.position.ToString());
		Assert.Equal(90f, truck.rotation.eulerAngles.y, 1);
	}

	[Fact]
	public void ReachingTheTargetWinsAndKeepsTheBestScore () {
		Level1();
		Deliver();
		Assert.Equal(Statuses.Win, MainScript.THIS.gameStatus);
		// The best score is kept: the preset 250 survives a later win of only 100.
		Assert.Equal(100, PlayerPrefs.GetInt("Level1"));
		PlayerPrefs.SetInt("Level1", 250);
		Run("press Again", "frames 2");
		Assert.Equal(Statuses.Play, MainScript.THIS.gameStatus);
		Deliver();
		Assert.Equal(Statuses.Win, MainScript.THIS.gameStatus);
		Assert.Equal(250, PlayerPrefs.GetInt("Level1"));
		Run("press Next", "frames 2", "hit Forklift Terrain 1");
		Assert.Equal("Level2", Application.loadedLevelName);
		Assert.Equal(Statuses.Over, MainScript.THIS.gameStatus);
		Run("press Again", "frames 2");
		Assert.Equal(Statuses.Play, MainScript.THIS.gameStatus);
	}

	[Fact]
	public void HudButtonsPauseResetSoundAndMenu () {
		Level1();
		Run("press Pause", "frames 1");
		float time = MainScript.THIS.time;
		Assert.Equal(Statuses.Pause, MainScript.THIS.gameStatus);
		Run("frames 50");
		Assert.Equal(time, MainScript.THIS.time);
		Run("press Pause", "frames 1");
		Assert.Equal(Statuses.Play, MainScript.THIS.gameStatus);
		Assert.True(MainScript.THIS.time > time);
		TriggerControl lift = Get<TriggerControl>("Forklift");
		// Reset returns the forklift to the origin and the fork to step 0 at LowPosition.
		Run("move Forklift 5 0.5 5", "press Up", "frames 5", "press Reset");
		Assert.Equal(new Vector3(0, 0.5f, 0), Find("Forklift").transform.position);
		Assert.Equal(0, lift.CurrentForkPosition);
		Assert.Equal(lift.LowPosition, lift.Fork.transform.localPosition);
		AudioListener.volume = 1;
		Run("press Sound");
		Assert.Equal(0f, AudioListener.volume);
		Run("press Sound", "press Menu", "frames 1");
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal("menu", Application.loadedLevelName);
		Host.Start();
		Run("press Exit");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void EscapeQuitsFromTitleAndMenu () {
		PlayerPrefs.SetInt("Level1", 100);
		Host.Start();
		// Escape quits from the title screen. From the menu, Escape also sets Engine.quit while
		// the menu stays loaded.
		Run("key Escape", "frames 1");
		Assert.True(Engine.quit);
		Host.Start();
		Run("click Play", "frames 1", "key Escape", "frames 1");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.True(Engine.quit);
	}
}
