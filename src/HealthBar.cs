/*
 * Tracks bus health: each collision shrinks HBar along x, and health reaching 0 fails the level.
 * On start it resets a set of saved integer flags to 0, keeps the screen from sleeping and hides
 * the "Reset" object.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour {
	public GameObject HBar;
	public float CurHP = 1f;

	void Start () 
	{
		
		PlayerPrefs.SetInt ("LevelCB", 0);
		PlayerPrefs.SetInt ("CBGameOver", 0);
		PlayerPrefs.SetInt ("ACGameOver", 0);
		PlayerPrefs.SetInt ("AdColony", 0);
		PlayerPrefs.SetInt ("NewCB", 0);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;		
		PlayerPrefs.SetInt ("LevelCB", 0);
		PlayerPrefs.SetInt ("CBGameOver", 0);
		PlayerPrefs.SetInt ("ACGameOver", 0);
		PlayerPrefs.SetInt ("AdColony", 0);
		PlayerPrefs.SetInt ("NewCB", 0);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;	
  HBar = GameObject.Find("HBar");

  GameObject.Find ("Reset").SetActive(false);
	}
 void Update () {
        // Clears the color and depth buffers to black every frame.
        GL.Clear (true, true, Color.black);
       }
 
 void OnCollisionEnter (Collision col){
    // Health starts at 1, so failure comes after roughly twenty collisions; it is clamped at 0.
    CurHP -= 0.05f;
     if(CurHP <= 0)
     {
         CurHP = 0;
            GameConstants.GameIsOver = true;
            GameConstants.GameFail = true;
     }
 
     // HBar's x scale equals CurHP, so the bar shrinks from full width to nothing.
     HBar.transform.localScale = new Vector3(CurHP, HBar.transform.localScale.y,
   HBar.transform.localScale.z);
 }
}
