using UnityEngine;
using Xunit;

// The scene, PlayerPrefs and the input axes are static, as in Unity.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// The jobs of shared/JOBS.md, each started as the game starts it, through the real scripts.
/// </summary>
public class JobTests {
	[Fact]
	public void HealthBar_EachCollisionTakesAShare_TheTwentiethEndsTheGame () {
		string[] keys = { "LevelCB", "CBGameOver", "ACGameOver", "AdColony", "NewCB" };
		foreach (string key in keys)
			PlayerPrefs.SetInt (key, 1);
		Screen.sleepTimeout = 0;
		Application.LoadLevel ("Scene1");
		Transform bar = new GameObject ("HBar").transform;
		GameObject reset = new GameObject ("Reset"), bus = new GameObject ("Bus");
		bus.AddComponent<HealthBar> ();
		GameConstants.GameIsOver = GameConstants.GameFail = false;
		Host.Step (0.125f);
		Assert.All (keys, key => Assert.Equal (0, PlayerPrefs.GetInt (key)));
		Assert.Equal (SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Assert.False (reset.activeSelf);
		for (int i = 0; i < 19; i++)
			bus.SendMessage ("OnCollisionEnter", new Collision ());
		Assert.Equal (0.05f, bar.localScale.x, 3);
		Assert.False (GameConstants.GameIsOver);
		bus.SendMessage ("OnCollisionEnter", new Collision ());
		Assert.Equal (0f, bar.localScale.x);
		Assert.True (GameConstants.GameIsOver && GameConstants.GameFail);
	}
}
