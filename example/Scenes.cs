using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part, which a Unity scene and its physics would play: builds in code the few objects
/// each scene holds, with the real scripts on them, and delivers the physics events.
/// </summary>
public static class Scenes {
	// A power of two, so that timers count whole frames exactly.
	public const float Frame = 0.125f;
	// The objects made for the scene loaded last, by name (the last one made of a name).
	public static readonly Dictionary<string, GameObject> Made = new Dictionary<string, GameObject> ();

	public static GameObject Make (string name, GameObject parent = null, string tag = "Untagged", float x = 0, float z = 0) {
		var g = new GameObject (name) { tag = tag };
		if (parent != null)
			g.transform.SetParent (parent.transform);
		g.transform.localPosition = new Vector3 (x, 0, z);
		return Made [name] = g;
	}

	public static void Steps (int frames) {
		for (int i = 0; i < frames; i++)
			Host.Step (Frame);
	}

	static void Load (string level) {
		Application.LoadLevel (level);
		Made.Clear ();
	}

	public static MainMenuScript MainMenu () {
		Load ("MainMenu");
		var menu = Make ("Menu").AddComponent<MainMenuScript> ();
		menu.ads = Make ("Ads");
		menu.ads.SetActive (false);
		Steps (1);
		return menu;
	}

	// The screens whose buttons only navigate: the colour and bus canvases, each with its Animator.
	public static LevelSelectionScript Customization (string level) {
		Load (level);
		var screen = Make ("Screen").AddComponent<LevelSelectionScript> ();
		(screen.ColorSelectionCanvas = Make ("ColorSelectionCanvas")).AddComponent<Animator> ();
		(screen.BusSelectionCanvas = Make ("BusSelectionCanvas")).AddComponent<Animator> ();
		screen.BusSelectionCanvas.SetActive (false);
		Steps (1);
		return screen;
	}

	// A "Panel" of level buttons, level i at x = 10 i, and beside it the lock image template.
	public static GameObject LevelSelection (int levels) {
		Load ("LevelSelection");
		var lockImage = Make ("Lock", x: 3);
		var panel = Make ("Panel");
		for (int i = 0; i < levels; i++)
			Make ("Level " + (i + 1), panel, x: 10 * i).AddComponent<Button> ();
		panel.AddComponent<LevelSelectionScript> ().lockImage = lockImage;
		// The panel's Start, then the Start of the scripts it added.
		Steps (2);
		return panel;
	}

	/// <summary>
	/// The level: the bus, a spawn point for each of 3 levels, the controls canvas, and Stand with
	/// the stops 20 apart, each with its parking path and 2 passengers, then the Destination.
	/// </summary>
	public static GamePlay Scene1 (int stops = 2) {
		Load ("Scene1");
		var bus = Make ("Bus");
		bus.AddComponent<Rigidbody> ();
		Make ("PassengerParent", bus);
		Make ("Bus Door", bus);
		Make ("BackLights-White", bus);
		var spawn = Make ("SpawnPoint");
		for (int i = 0; i < 3; i++)
			Make ("Spawn " + i, spawn, x: 5 * i, z: -10).transform.eulerAngles = new Vector3 (0, 30 * i, 0);
		var canvas = Make ("Canvas");
		canvas.AddComponent<Canvas> ();
		var controls = Make ("Controls", canvas).AddComponent<ButtonControlScript> ();
		controls.Hup = Make ("HUp", canvas);
		controls.HDown = Make ("HDown", canvas);
		foreach (string name in new[] { "ParkingImage", "HBar", "Reset", "AnimatedCamera", "Main Camera" })
			Make (name, canvas);
		var stand = Make ("Stand");
		for (int s = 0; s < stops; s++) {
			var stop = Make ("Stop " + s, stand, z: 20 * (s + 1));
			Make ("Neon Parking Path", stop, "Parking").AddComponent<Collider> ();
			var group = Make ("Passengers", stop, x: 2);
			for (int p = 0; p < 2; p++) {
				var passenger = Make ("Passenger " + s + p, group, "Passengers", z: p);
				passenger.AddComponent<Animation> ();
				passenger.AddComponent<Collider> ();
			}
			Make ("Passek " + s + 0, canvas, "Passek");
			Make ("Passek " + s + 1, canvas, "Passek");
		}
		var destination = Make ("Destination", z: 20 * (stops + 1));
		Make ("Neon Parking Path", destination, "DestinationParking").AddComponent<Collider> ();
		Make ("Target", destination, x: -5);
		bus.AddComponent<GamePlay> ();
		bus.AddComponent<HealthBar> ();
		Steps (1);
		return bus.GetComponent<GamePlay> ();
	}

	public static void Enter (GamePlay game, GameObject other) {
		game.gameObject.SendMessage ("OnTriggerEnter", other.GetComponent<Collider> ());
	}

	/// <summary>
	/// The physics while the bus stays on a spot: a frame, then OnTriggerStay, for the given frames
	/// or until the spot is turned off.
	/// </summary>
	public static void Stay (GamePlay game, GameObject spot, int frames) {
		for (int i = 0; i < frames && spot.activeSelf; i++) {
			Host.Step (Frame);
			game.gameObject.SendMessage ("OnTriggerStay", spot.GetComponent<Collider> ());
		}
	}

	// The bus stops on a parking spot and stays until the script takes the spot.
	public static void Park (GamePlay game, GameObject spot) {
		game.GetComponent<Rigidbody> ().velocity = Vector3.zero;
		Enter (game, spot);
		Stay (game, spot, 100);
	}

	/// <summary>
	/// Steps while a stop's passengers walk, and delivers each one's OnTriggerEnter as it reaches
	/// the bus.
	/// </summary>
	public static void Board (GamePlay game, GameObject group) {
		var walking = Enumerable.Range (0, group.transform.childCount).Select (i => group.transform.GetChild (i).gameObject).ToList ();
		for (int i = 0; i < 100 && walking.Count > 0; i++) {
			Host.Step (Frame);
			foreach (var p in walking.Where (p => (p.transform.position - game.PassengerParent.position).magnitude < 0.5f).ToList ()) {
				walking.Remove (p);
				Enter (game, p);
			}
		}
	}

	// Drives the bus with the accelerator to a spot, 10 units a second, and releases it there.
	public static void Drive (GamePlay game, GameObject spot) {
		var controls = Made ["Controls"].GetComponent<ButtonControlScript> ();
		controls.AccelDown ();
		for (Vector3 d; (d = spot.transform.position - game.transform.position).magnitude > 0; Host.Step (Frame)) {
			game.GetComponent<Rigidbody> ().velocity = d * (10 / d.magnitude);
			game.transform.position = Vector3.MoveTowards (game.transform.position, spot.transform.position, 10 * Frame);
		}
		controls.AccedUp ();
	}

	/// <summary>
	/// What the player does at the stop that GameConstants.Target shows: drive there, park, and
	/// board its passengers.
	/// </summary>
	public static void ServeStop (GamePlay game) {
		var path = GameConstants.Target.gameObject;
		Drive (game, path);
		Park (game, path);
		Board (game, path.transform.parent.GetChild (1).gameObject);
	}
}
