using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays the game as a player would, with nothing saved, from the main menu to the end of
/// the first level. Every step is the real scripts' own; this only builds the scenes and delivers the
/// clicks and the physics.
/// </summary>
public static class Program {
	static void Loaded (string scene) {
		Console.WriteLine (scene + " done, level loaded: " + Application.loadedLevelName);
	}

	public static void Main () {
		Scenes.MainMenu ().Play ();
		Loaded ("MainMenu");
		Scenes.Customization ("ColorSelection").CostomizationLevelDone ();
		Loaded ("ColorSelection");
		Scenes.LevelSelection (3).transform.GetChild (0).GetComponent<Button> ().onClick.Invoke ();
		Loaded ("LevelSelection");

		GamePlay game = Scenes.Scene1 ();
		while (GameConstants.Target.gameObject.tag == "Parking")
			Scenes.ServeStop (game);
		Scenes.Drive (game, GameConstants.Target.gameObject);
		Scenes.Park (game, GameConstants.Target.gameObject);
		for (int i = 0; i < 100 && !GameConstants.GameIsOver; i++)
			Scenes.Steps (1);
		Loaded ("Scene1");
		Console.WriteLine ("Game over: " + (!GameConstants.GameIsOver ? "no" : GameConstants.GameFail ? "failure" : "success"));
	}
}
