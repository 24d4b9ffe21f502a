/*
 * One script serves two roles on the level-selection scene. On the object named "Panel" it turns
 * each child into a level slot, locks the slots past the saved unlock index and adds this script
 * to the unlocked ones. In those copies, Start wires the button click to LevelSelect, which stores
 * the chosen index and loads the play scene. The other public methods are back and navigation
 * handlers.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelSelectionScript : MonoBehaviour
{
	public GameObject[] Levels;
	private int levelNum;
	private int Unlockedlevel;
	public GameObject lockImage;
	public GameObject ColorSelectionCanvas,BusSelectionCanvas;
	// Use this for initialization
	void Start ()
	{
		if (Application.loadedLevelName == "LevelSelection") {
			// Copies added to unlocked children are not named "Panel", so their Start takes the
			// else branch below.
			if ((gameObject.name == "Panel")) {

				Unlockedlevel = PlayerPrefs.GetInt ("UnlockedLevels");
				lockImage.SetActive (false);
				levelNum = gameObject.transform.childCount;
				Levels = new GameObject[levelNum];
				for (int i = 0; i < levelNum; i++) {
					Levels [i] = gameObject.transform.GetChild (i).gameObject;
					// Each slot is renamed to its index so LevelSelect can parse it back.
					Levels [i].name = i.ToString ();
					// With "UnlockedLevels" at 2, slots 0 to 2 are playable and slots 3 and up get
					// a lock clone; a missing key reads 0, leaving only the first slot open.
					if (i <= Unlockedlevel) {
						Levels [i].AddComponent<LevelSelectionScript> ();
					}
					if (i > Unlockedlevel) {
						GameObject cloneLockImage = Instantiate (lockImage);
						cloneLockImage.transform.SetParent (Levels [i].transform);
						cloneLockImage.transform.localScale = Vector3.one;
						// The clone is placed at the template's local position, but under the
						// slot.
						cloneLockImage.transform.localPosition = lockImage.transform.localPosition;
						cloneLockImage.SetActive (true);
					}
				}
			} else if (gameObject.GetComponent<LevelSelectionScript> () != null) {
				gameObject.GetComponent<Button> ().onClick.AddListener (() => {
					LevelSelect ();
				});
			}
		}
	}


	public void LevelSelectionBack ()
	{
		LoadingScreen46.show();
		Application.LoadLevel("ColorSelection");
	}

	public void Back ()
	{
		Animator anim = ColorSelectionCanvas.GetComponent<Animator> ();
		anim.SetBool ("Reverse", true);

		// After the fade, the start coroutine swaps the color canvas for the bus canvas.
		CameraFade.StartAlphaFade (Color.black, false, 2f, 0.5f, () => {
			StartCoroutine ("start");
		});
	}
	public void CustomizationBack(){
		Application.LoadLevel ("BusSelection");
	}

	public void LevelSelect ()
	{
		// The name is the index set when the panel built the slots.
		int tempSlotNum=int.Parse(gameObject.name);
		Debug.Log (tempSlotNum);
		LoadingScreen46.show();
		PlayerPrefs.SetInt ("Selected_Level", tempSlotNum);
		Application.LoadLevel ("Scene1");
	}

	public void CostomizationLevelDone(){
		Application.LoadLevel ("LevelSelection");
	}

	IEnumerator start ()
	{
		yield return new WaitForSeconds (0.5f);
		Animator anim = BusSelectionCanvas.GetComponent<Animator> ();
		BusSelectionCanvas.SetActive (true);
		anim.SetBool ("Reverse", false);
		ColorSelectionCanvas.SetActive (false);
	}
}
