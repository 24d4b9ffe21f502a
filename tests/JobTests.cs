using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

// The scene, PlayerPrefs and the input axes are static, as in Unity.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each thing the scripts do, started as the game starts it, and the rules it rests on.
/// </summary>
public class JobTests {
	/// <summary>
	/// Throws KeyNotFoundException for a name not made since the last scene load, because every
	/// load clears Scenes.Made.
	/// </summary>
	static GameObject Made (string name) => Scenes.Made [name];
	static float Axis (string name) => CrossPlatformInputManager.GetAxis (name);
	/// <summary>
	/// The controls count as shown while the Canvas behaviour is enabled, whatever the Canvas
	/// object's own active flag is.
	/// </summary>
	static bool ControlsOn => Made ("Canvas").GetComponent<Canvas> ().enabled;
	/// <summary>
	/// The counters only ever grow across tests, so asserts compare them with this snapshot plus
	/// the expected increase rather than with fixed values.
	/// </summary>
	static (int, int, string) Shown () => (AdMediator.interstitialsShown, LoadingScreen46.shown, Application.loadedLevelName);

	[Fact]
	public void MainMenuPlay_FirstShowsTheAds_LaterAnInterstitial () {
		PlayerPrefs.SetInt ("ACU", 0);
		// Both flags are set first, so the assert after the menu's first frame shows that its
		// start cleared them.
		GameConstants.GameIsOver = GameConstants.GameFail = true;
		MainMenuScript menu = Scenes.MainMenu ();
		Assert.False (GameConstants.GameIsOver || GameConstants.GameFail);
		var (ads, loading, _) = Shown ();
		menu.Play ();
		Assert.True (menu.ads.activeSelf);
		Assert.Equal ((1, ads, loading, "ColorSelection"), (PlayerPrefs.GetInt ("ACU"), AdMediator.interstitialsShown, LoadingScreen46.shown, Application.loadedLevelName));
		// PlayerPrefs survive the reload, so this menu sees ACU at 1 and takes the other branch:
		// the ads object stays off, and one interstitial and one loading screen are shown.
		menu = Scenes.MainMenu ();
		menu.Play ();
		Assert.False (menu.ads.activeSelf);
		Assert.Equal ((ads + 1, loading + 1, "ColorSelection"), Shown ());
	}

	[Fact]
	public void MoreGames () {
		Scenes.MainMenu ().More ();
		Assert.Equal ("https://play.google.com/store/apps/developer?id=Sample+Games", Application.openedURL);
	}

	[Fact]
	public void MainMenuToBusSelection () {
		var (ads, loading, _) = Shown ();
		Scenes.MainMenu ().BusSelection ();
		// Going to bus selection shows a loading screen but no interstitial.
		Assert.Equal ((ads, loading + 1, "BusSelection"), Shown ());
	}

	[Fact]
	public void LevelSelectionScreen () {
		PlayerPrefs.SetInt ("UnlockedLevels", 0);
		Transform panel = Scenes.LevelSelection (3).transform;
		Assert.False (Made ("Lock").activeSelf);
		for (int i = 0; i < 3; i++) {
			Transform button = panel.GetChild (i);
			// With UnlockedLevels 0, button i is renamed to its index. Only button 0 gets its own
			// LevelSelectionScript and no child, while buttons 1 and 2 each get one child, a copy
			// of the lock.
			Assert.Equal ((i.ToString (), i == 0, i == 0 ? 0 : 1), (button.gameObject.name, button.GetComponent<LevelSelectionScript> () != null, button.childCount));
		}
		// The copy is active although the template is inactive, and it sits at local x 3, the
		// template's own x.
		Transform copy = panel.GetChild (2).GetChild (0);
		Assert.True (copy.gameObject.activeSelf);
		Assert.Equal (3f, copy.localPosition.x);
	}

	[Fact]
	public void ChooseLevel_UpToUnlockedLevelsOpen_LockedDoesNothing () {
		PlayerPrefs.SetInt ("UnlockedLevels", 2);
		PlayerPrefs.SetInt ("Selected_Level", 0);
		Transform panel = Scenes.LevelSelection (4).transform;
		var (ads, loading, _) = Shown ();
		// With UnlockedLevels 2, buttons 0 to 2 open levels. Button 3 is locked, so its click
		// changes neither the level nor the counters.
		panel.GetChild (3).GetComponent<Button> ().onClick.Invoke ();
		Assert.Equal ((ads, loading, "LevelSelection"), Shown ());
		panel.GetChild (2).GetComponent<Button> ().onClick.Invoke ();
		Assert.Equal ((ads, loading + 1, "Scene1"), Shown ());
		// The clicked button's index is what is stored as Selected_Level.
		Assert.Equal (2, PlayerPrefs.GetInt ("Selected_Level"));
	}

	[Fact]
	public void ScreenNavigation () {
		var (ads, loading, _) = Shown ();
		Scenes.LevelSelection (1).GetComponent<LevelSelectionScript> ().LevelSelectionBack ();
		Assert.Equal ((ads, loading + 1, "ColorSelection"), Shown ());
		Scenes.Customization ("ColorSelection").CustomizationBack ();
		Assert.Equal ("BusSelection", Application.loadedLevelName);
		Scenes.Customization ("ColorSelection").CostomizationLevelDone ();
		Assert.Equal ("LevelSelection", Application.loadedLevelName);
	}

	[Fact]
	public void BackToBusSelection_OnlyAfterTheFadeAndHalfASecond () {
		LevelSelectionScript screen = Scenes.Customization ("ColorSelection");
		GameObject colour = screen.ColorSelectionCanvas, bus = screen.BusSelectionCanvas;
		// Reverse is set on the bus animator beforehand, so the final assert can show that it was
		// cleared.
		bus.GetComponent<Animator> ().SetBool ("Reverse", true);
		screen.Back ();
		Assert.True (colour.GetComponent<Animator> ().GetBool ("Reverse"));
		// 23 frames are 2.875 s and the canvases are still unchanged. They swap on the 24th frame,
		// at 3 s.
		Scenes.Steps (23);
		Assert.True (colour.activeSelf && !bus.activeSelf);
		Scenes.Steps (1);
		Assert.True (bus.activeSelf && !colour.activeSelf);
		Assert.False (bus.GetComponent<Animator> ().GetBool ("Reverse"));
	}

	[Fact]
	public void DrivingButtons () {
		Scenes.Scene1 ();
		var controls = Made ("Controls").GetComponent<ButtonControlScript> ();
		CrossPlatformInputManager.SetAxis ("Vertical", 1);
		CrossPlatformInputManager.SetAxis ("Jump", 1);
		// Turning the object off and on sends OnEnable again, which the next assert shows resets
		// both axes to 0.
		controls.gameObject.SetActive (false);
		controls.gameObject.SetActive (true);
		Assert.Equal ((0f, 0f), (Axis ("Vertical"), Axis ("Jump")));
		controls.AccelDown ();
		Assert.Equal (1f, Axis ("Vertical"));
		controls.AccedUp ();
		Assert.Equal (0f, Axis ("Vertical"));
		controls.BrakeDown ();
		Assert.Equal (-1f, Axis ("Vertical"));
		// Until the next frame swaps the images, a press on the image that is not shown changes nothing.
		controls.HandBrakeUp ();
		controls.HandBrakeDown ();
		Assert.Equal (1f, Axis ("Jump"));
		Scenes.Steps (1);
		Assert.True (controls.HDown.activeSelf && !controls.Hup.activeSelf);
		// Now HDown is the image shown, so the press on it is the one ignored and the release sets
		// Jump back to 0.
		controls.HandBrakeDown ();
		controls.HandBrakeUp ();
		Assert.Equal (0f, Axis ("Jump"));
		Scenes.Steps (1);
		Assert.True (controls.Hup.activeSelf && !controls.HDown.activeSelf);
	}

	[Fact]
	public void LevelStart () {
		PlayerPrefs.SetInt ("Selected_Level", 2);
		GameConstants.GameIsOver = GameConstants.GameFail = true;
		GamePlay game = Scenes.Scene1 (3);
		Transform spawn = Made ("Spawn 2").transform, stand = Made ("Stand").transform;
		// Selected_Level 2 picks Spawn 2, made at x 10, z -10 with yaw 60 (5 i, -10 and 30 i for i
		// = 2). The bus takes that position and heading.
		Assert.Equal ((spawn.position.x, spawn.position.z, spawn.eulerAngles.y), (game.transform.position.x, game.transform.position.z, game.transform.eulerAngles.y));
		// Only the first stop starts active. Each later one is turned on as the one before it is
		// served.
		Assert.Equal (new[] { true, false, false }, Enumerable.Range (0, 3).Select (i => stand.GetChild (i).gameObject.activeSelf));
		foreach (string name in new[] { "Destination", "ParkingImage", "AnimatedCamera", "Bus Door", "Passek 00", "Passek 21" })
			Assert.False (Made (name).activeSelf, name);
		// Target starts as the first stop's parking path, child 0 of that stop.
		Assert.Same (stand.GetChild (0).GetChild (0), GameConstants.Target);
		Assert.False (GameConstants.GameIsOver || GameConstants.GameFail);
	}

	[Fact]
	public void ParkAtAStopAndBoard () {
		GamePlay game = Scenes.Scene1 ();
		Transform stop = GameConstants.Target.parent, group = stop.GetChild (1);
		GameObject first = group.GetChild (0).gameObject;
		Scenes.Drive (game, stop.GetChild (0).gameObject);
		Scenes.Park (game, stop.GetChild (0).gameObject);
		// While parked, the animated camera replaces the main one and the controls are hidden.
		Assert.True (Made ("AnimatedCamera").activeSelf && !Made ("Main Camera").activeSelf && !ControlsOn);
		Scenes.Steps (1);
		Assert.True (first.GetComponent<Animation> () ["walk"].enabled);
		Scenes.Enter (game, first);
		Assert.False (first.activeSelf);
		Assert.Same (game.PassengerParent, first.transform.parent);
		// The Passek icons start inactive and FindGameObjectsWithTag counts only active objects,
		// so this counts one icon turned on for the one passenger who has boarded.
		Assert.Single (GameObject.FindGameObjectsWithTag ("Passek"));
		Scenes.Board (game, group.gameObject);
		Assert.Equal (2, GameObject.FindGameObjectsWithTag ("Passek").Length);
		Assert.True (Made ("Main Camera").activeSelf && !Made ("AnimatedCamera").activeSelf && ControlsOn);
		Transform next = Made ("Stand").transform.GetChild (1);
		Assert.True (next.gameObject.activeSelf);
		Assert.Same (next.GetChild (0), GameConstants.Target);
		// The served stop leaves Stand only at the end of the next frame, not at once.
		Scenes.Steps (1);
		Assert.Equal (1, Made ("Stand").transform.childCount);
	}

	[Fact]
	public void ParkingWait_FasterResetsIt_NotBeforeThreeSeconds () {
		GamePlay game = Scenes.Scene1 ();
		GameObject path = GameConstants.Target.gameObject;
		Rigidbody body = game.GetComponent<Rigidbody> ();
		Scenes.Drive (game, path);
		body.velocity = Vector3.zero;
		Scenes.Enter (game, path);
		// 20 stationary frames, 2.5 s, are enough to show the parking image but not to take the
		// spot.
		Scenes.Stay (game, path, 20);
		Assert.True (Made ("ParkingImage").activeSelf);
		// A speed of 2 counts as moving: a single frame at it hides the image and restarts the
		// wait.
		body.velocity = new Vector3 (0, 0, 2);
		Scenes.Stay (game, path, 1);
		Assert.False (Made ("ParkingImage").activeSelf);
		body.velocity = Vector3.zero;
		// After the restart, 24 stationary frames (3 s) leave the spot in place, and the 25th
		// (3.125 s) takes it.
		Scenes.Stay (game, path, 24);
		Assert.True (path.activeSelf && !Made ("AnimatedCamera").activeSelf);
		Scenes.Stay (game, path, 1);
		Assert.False (path.activeSelf);
	}

	[Fact]
	public void Stops_InChildOrder_ThenTheDestination () {
		GamePlay game = Scenes.Scene1 (3);
		Transform stand = Made ("Stand").transform;
		GameObject[] stops = Enumerable.Range (0, 3).Select (i => stand.GetChild (i).gameObject).ToArray ();
		for (int s = 0; s < 3; s++) {
			Assert.Same (stops [s].transform.GetChild (0), GameConstants.Target);
			// From stop s onwards, only stop s is active. Served stops are already gone from
			// Stand, which is why the check skips them.
			Assert.Equal (stops.Skip (s).Select ((stop, i) => i == 0), stops.Skip (s).Select (stop => stop.activeSelf));
			Assert.False (Made ("Destination").activeSelf);
			Scenes.ServeStop (game);
		}
		Assert.True (Made ("Destination").activeSelf);
		Assert.Same (Made ("Destination").transform.GetChild (0), GameConstants.Target);
	}

	[Fact]
	public void DropOffAtTheDestination () {
		GamePlay game = Scenes.Scene1 (1);
		Scenes.ServeStop (game);
		Scenes.Drive (game, GameConstants.Target.gameObject);
		Scenes.Park (game, GameConstants.Target.gameObject);
		// These checks run right after Park returns, that is, once the destination spot has been
		// turned off.
		Assert.True (game.GetComponent<Rigidbody> ().isKinematic);
		Assert.Empty (GameObject.FindGameObjectsWithTag ("Passek"));
		GameObject first = game.PassengerParent.GetChild (0).gameObject, last = game.PassengerParent.GetChild (1).gameObject;
		Assert.True (last.activeSelf && !first.activeSelf);
		// Counted from Park's return: child 0 of PassengerParent stays hidden for 11 frames and
		// appears on the 12th (1.5 s). By then child 1 is 3.5 units from Target, compared to 4
		// decimal places.
		Scenes.Steps (11);
		Assert.False (first.activeSelf);
		Scenes.Steps (1);
		Assert.True (first.activeSelf);
		Assert.Equal (3.5f, (last.transform.position - Made ("Target").transform.position).magnitude, 4);
		// 12 more frames, 24 in all, leave the game running with the controls hidden. The 25th
		// ends it as a success and shows the controls again.
		Scenes.Steps (12);
		Assert.False (GameConstants.GameIsOver || ControlsOn);
		Scenes.Steps (1);
		Assert.True (GameConstants.GameIsOver && !GameConstants.GameFail && ControlsOn);
	}

	[Fact]
	public void Failing_InWater_OrPassengerWhileNotParked () {
		GamePlay game = Scenes.Scene1 ();
		// A collider tagged Water ends the game as a failure on entry.
		Scenes.Enter (game, Scenes.Make ("Lake", tag: "Water").AddComponent<Collider> ().gameObject);
		Assert.True (GameConstants.GameIsOver && GameConstants.GameFail);
		game = Scenes.Scene1 ();
		GameObject passenger = GameConstants.Target.parent.GetChild (1).GetChild (0).gameObject;
		// A passenger reached before the bus has parked fails the game and stays active instead of
		// boarding.
		Scenes.Enter (game, passenger);
		Assert.True (GameConstants.GameIsOver && GameConstants.GameFail && passenger.activeSelf);
	}

	[Fact]
	public void HealthBar_TwentiethCollisionEndsTheGame () {
		string[] keys = { "LevelCB", "CBGameOver", "ACGameOver", "AdColony", "NewCB" };
		foreach (string key in keys)
			PlayerPrefs.SetInt (key, 1);
		Screen.sleepTimeout = 0;
		GameObject bus = Scenes.Scene1 ().gameObject;
		// Loading the level resets all five keys to 0 and keeps the screen from sleeping.
		Assert.All (keys, key => Assert.Equal (0, PlayerPrefs.GetInt (key)));
		Assert.Equal (SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Assert.False (Made ("Reset").activeSelf);
		for (int i = 0; i < 19; i++)
			bus.SendMessage ("OnCollisionEnter", new Collision ());
		// Each collision takes a twentieth of the bar, so after 19 hits 1 - 19 × 0.05 = 0.05 is
		// left (checked to 3 decimals). The 20th hit empties it and fails the game.
		Assert.Equal (0.05f, Made ("HBar").transform.localScale.x, 3);
		Assert.False (GameConstants.GameIsOver);
		bus.SendMessage ("OnCollisionEnter", new Collision ());
		Assert.Equal (0f, Made ("HBar").transform.localScale.x);
		Assert.True (GameConstants.GameIsOver && GameConstants.GameFail);
	}

	[Fact]
	public void BackLights () {
		Rigidbody body = Scenes.Scene1 ().GetComponent<Rigidbody> ();
		body.velocity = new Vector3 (0, 0, 2);
		// At a speed of 2 the white back lights are off, and at 0.5 they are on.
		Scenes.Steps (1);
		Assert.False (Made ("BackLights-White").activeSelf);
		body.velocity = new Vector3 (0, 0, 0.5f);
		Scenes.Steps (1);
		Assert.True (Made ("BackLights-White").activeSelf);
	}
}
