/*
 * Main-menu buttons that clear the game-state flags, load the next scene and show either the
 * one-time ads object or an interstitial.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour
{
	public GameObject ads;
	// Use this for initialization
	void Start ()
	{
		GameConstants.GameIsOver = false;
		GameConstants.GameFail = false;
	}

	public void Play ()
    {
		// On the first play, "ACU" is 0, so the ads object is shown and the flag is set; later
		// plays show an interstitial and the loading screen instead.
		if (PlayerPrefs.GetInt ("ACU") == 0) {
			ads.SetActive (true);
			PlayerPrefs.SetInt ("ACU", 1);
		} else {
			AdMediator.showInterstitial ();
			LoadingScreen46.show ();
		}
		Application.LoadLevel ("ColorSelection");

    }

	public void More(){
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Sample+Games");
	}

	public void BusSelection(){
		LoadingScreen46.show ();
		Application.LoadLevel ("BusSelection");
	}

}
