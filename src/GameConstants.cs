using UnityEngine;

/// <summary>
/// The state that the scripts share: whether the level is over and failed, and the parking path that
/// the player heads for.
/// </summary>
public static class GameConstants {
	public static bool GameIsOver;
	public static bool GameFail;
	public static bool targetEmpty;
	public static Transform Target;
}
