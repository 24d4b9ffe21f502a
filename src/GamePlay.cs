/*
 * Runs one bus-route level. The bus starts at the spawn point picked by the saved level index,
 * stops at each child of "Stand" in turn to pick up passengers, and then unloads them at the
 * destination. Trigger callbacks drive the flow. OnTriggerEnter builds passenger lists and handles
 * boarding, water and hits. OnTriggerStay times how long the bus waits in a parking zone, then
 * parks it and sets passengers walking, which FixedUpdate animates. Shared fields and static
 * GameConstants values link these steps, and two coroutines unload passengers one by one and end
 * the level as a win.
 */
using System.Collections;
using System.Collections.Generic;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine;
using UnityEngine.UI;

public class GamePlay : MonoBehaviour {
	/// <summary>
	/// Set once a parking completes; while true, FixedUpdate pins the bus over currentParking and
	/// walks every active passenger toward MoveTo.
	/// </summary>
	bool passengersMoving;
	/// <summary>
	/// Seconds the bus has stayed at or below speed 1 inside a parking trigger; any trigger entry
	/// or exit, or speeding up, resets it.
	/// </summary>
	float parkingTime;
	/// <summary>
	/// Index into BusStops of the stop being served.
	/// </summary>
	int StopNum;
	bool Parked;
	Transform MoveTo;
	/// <summary>
	/// Count of boarded passengers; it also picks which passek icon to show, and SpawnPassengers
	/// counts it back down.
	/// </summary>
	public int TotalPassengers;
	public GameObject Stand, Destination, BusStop, Controls, Passenger, ParkingImage, Target, MainCam, AnimCam;
	public Transform SpawnPoint;
	GameObject[] TotalPass;
	public GameObject BusDoor;
	public GameObject[] BusStops;
	public GameObject[] passengers;
	/// <summary>
	/// Objects tagged "Passek", hidden at start and shown one per boarded passenger.
	/// </summary>
	public GameObject[] passek;
	public int BusStopsNum;
	public Transform PassengerParent;
	Animation anim;
	public Canvas cont;
	float step;
	Transform currentParking;
	public GameObject white,Red;
	int children;
	// Use this for initialization
	void Start () {
		// Statics outlive scene loads, so the end-of-game flags are cleared here.
		GameConstants.GameIsOver = false;
		GameConstants.GameFail = false;

		white = GameObject.Find ("BackLights-White");
		white.SetActive (false);
		cont = GameObject.Find ("Canvas").GetComponent<Canvas>();

		passek = GameObject.FindGameObjectsWithTag ("Passek");
		for (int a = 0; a < passek.Length; a++) {
			passek [a].SetActive (false);
		}
		BusDoor = GameObject.Find ("Bus Door");
		BusDoor.SetActive (false);

		SpawnPoint=GameObject.Find("SpawnPoint").transform;
		// The saved "Selected_Level" must be below SpawnPoint's child count; for example, level 2
		// uses the third child's position and rotation.
		gameObject.transform.position=SpawnPoint.GetChild(PlayerPrefs.GetInt("Selected_Level")).position;
		gameObject.transform.eulerAngles=SpawnPoint.GetChild(PlayerPrefs.GetInt("Selected_Level")).eulerAngles;

		Stand = GameObject.Find("Stand");
		BusStopsNum=Stand.transform.childCount;

		AnimCam = GameObject.Find ("AnimatedCamera");
		AnimCam.SetActive (false);

		MainCam = GameObject.Find("Main Camera");

		Target = GameObject.Find ("Target");

		Destination=GameObject.Find("Destination");
		Destination.SetActive (false);

		GameConstants.targetEmpty = false;
		GameConstants.Target = GameObject.Find ("Neon Parking Path").transform;

		PassengerParent = GameObject.Find ("PassengerParent").transform;

		ParkingImage = GameObject.Find ("ParkingImage");
		ParkingImage.SetActive (false);

		// Every stop is cached and hidden, and only child 0 is shown, so stops are visited in
		// child order.
		BusStops=new GameObject[BusStopsNum];
		for (int i = 0; i < BusStopsNum; i++) {
			BusStops [i] = Stand.transform.GetChild (i).gameObject;
			BusStops [i].SetActive (false);
		}
		StopNum = 0;
		BusStop=Stand.transform.GetChild (StopNum).gameObject;
		BusStop.SetActive (true);
			
	}
	
	void FixedUpdate () {
		// The white back lights turn on whenever the bus moves slower than 1 unit per second.
		if(gameObject.GetComponent<Rigidbody>().velocity.magnitude<1) {
			white.SetActive(true);
		}else{
			white.SetActive(false);
		}
		// Walking speed is 1 unit per second, scaled to this physics step.
		step=1f*Time.deltaTime;
		if (passengersMoving) {
			// Each tick the input axes are overridden and the bus keeps its own height but takes
			// currentParking's x and z.
			CrossPlatformInputManager.SetAxis ("Jump", 1f);
			CrossPlatformInputManager.SetAxis ("Vertical", 0);
			gameObject.transform.position = new Vector3 (currentParking.position.x, gameObject.transform.position.y, currentParking.position.z);
			for (int p = 0; p < passengers.Length; p++) {
				if (passengers [p].activeSelf == true) {
					anim = passengers [p].GetComponent<Animation> ();
					// Starts the crossfade only when "walk" is not already playing, so the clip is
					// not restarted every tick.
					if (anim ["walk"].enabled == false) {
						passengers [p].GetComponent<Animation> ().CrossFade ("walk");
					}
					passengers [p].transform.position = Vector3.MoveTowards (passengers [p].transform.position, MoveTo.position, step);
				}
			}

		}
	} 

	void OnTriggerEnter(Collider other) {	
		Debug.Log(other.gameObject.name+ "    "+other.gameObject.tag);
		parkingTime = 0;
		ParkingImage.SetActive (false);
		// At the destination, the list comes from PassengerParent, where boarded passengers were
		// stored, and their seat icons are hidden.
		if (other.gameObject.tag == "DestinationParking") {
			children=PassengerParent.transform.childCount;
			passengers=new GameObject[children];
			for (int i = 0; i < children; i++) {
				passengers [i] = PassengerParent.transform.GetChild (i).gameObject;
				passek [i].SetActive (false);
			}
		}
		// At a stop, the passengers of the "Passengers" object are listed so OnTriggerStay can
		// turn them toward the bus.
		if (other.gameObject.tag == "Parking") {
			Passenger=GameObject.Find("Passengers");
			children=Passenger.transform.childCount;
			passengers=new GameObject[children];
			for (int i = 0; i < children; i++) {
				passengers [i] = Passenger.transform.GetChild (i).gameObject;
			}


		}
		if (other.gameObject.tag == "Water") {
			GameConstants.targetEmpty = true;
			GameConstants.GameIsOver=true;
			GameConstants.GameFail=true;
		}
		// Touching a passenger while not parked fails the level.
		if (other.gameObject.tag == "Passengers"&&!Parked) {
			GameConstants.GameIsOver=true;
			GameConstants.GameFail=true;
		}


		if (other.gameObject.tag == "Passengers"&&Parked){
			// Boarding hides the passenger and moves it under PassengerParent at its origin, so
			// SpawnPassengers can find it by child index later.
			other.gameObject.SetActive (false);
			other.gameObject.transform.SetParent (PassengerParent);
			other.gameObject.transform.localPosition = Vector3.zero;
			if(TotalPassengers<passek.Length)
			passek [TotalPassengers].SetActive (true);
			TotalPassengers++;
			// children starts at the stop's passenger count; with 3 passengers, the third contact
			// brings it to 0 and completes the stop.
			children--;
			if (children < 1) {
				AnimCam.SetActive (false);
					MainCam.SetActive (true);
					Debug.Log ("DoneParking");
					cont.enabled = true;
					CrossPlatformInputManager.SetAxis ("Jump", 0f);
					passengersMoving = false;
					BusDoor.SetActive (false);
					// The same off-then-on toggle of BusDoor runs at every parking and departure.
					BusDoor.SetActive (true);
				GetComponent<Rigidbody>().velocity+=(transform.up*1f);
				CrossPlatformInputManager.SetAxis ("Jump", 0f);
				GameConstants.targetEmpty = true;

				// Destroy takes effect at the end of the frame, so childCount below still counts
				// this stop: a value above 1 means another stop remains.
				Destroy (BusStops [StopNum]);
				BusStopsNum=Stand.transform.childCount;
				Debug.Log ("BusStopsNum "+BusStopsNum+"StopNum "+StopNum);
				if (BusStopsNum > 1) {
				
					StopNum++;
					// Child 0 is still the stop being destroyed, so child 1 is the next stop.
					BusStop = Stand.transform.GetChild (1).gameObject;
					BusStop.SetActive (true);
					BusDoor.SetActive(false);
					BusDoor.SetActive (true);
					Parked = false;
					GameConstants.targetEmpty = true;
					// GameObject.Find returns only active objects, so this finds the path
					// belonging to the stop or destination just activated; targetEmpty is true
					// while Target is swapped.
					GameConstants.Target = GameObject.Find ("Neon Parking Path").transform;
					GameConstants.targetEmpty = false;
				
				} else {
					Destination.SetActive (true);
					GameConstants.targetEmpty = true;
					GameConstants.Target = GameObject.Find ("Neon Parking Path").transform;
					GameConstants.targetEmpty = false;
				}

				}

		}}


	void OnTriggerStay(Collider other) {
		Debug.Log(other.gameObject.name+ "    "+other.gameObject.tag);
		if (other.gameObject.tag == "Parking") {
			// A kinematic body never qualifies, which keeps a finished destination from parking
			// again.
			if (GetComponent<Rigidbody> ().velocity.magnitude<=1f && !GetComponent<Rigidbody> ().isKinematic) {
				ParkingImage.SetActive (true);

				parkingTime+=Time.deltaTime;
				// OnTriggerStay runs every physics step, so the timer passes 3 only after more
				// than three seconds of continuous slow waiting.
				if (parkingTime > 3f) {
					Parked = true;
					currentParking = other.gameObject.transform;
					passengersMoving = true;
					BusDoor.SetActive(false);
					BusDoor.SetActive (true);
					AnimCam.SetActive (true);
					MainCam.SetActive (false);
					gameObject.transform.position = other.transform.position;
					// The parking trigger is hidden once used, so it cannot fire again.
					other.gameObject.SetActive (false);
					ParkingImage.SetActive (false);
					parkingTime = 0;

					cont.enabled = false;
					// Passengers walk toward PassengerParent and board when they touch the bus's
					// trigger.
					MoveTo=PassengerParent.gameObject.transform;
					for (int c = 0; c < passengers.Length; c++) {
						passengers [c].transform.LookAt (MoveTo);
					}
				}
			}
			else {
				ParkingImage.SetActive (false);
				parkingTime = 0;
			}
		}
		if (other.gameObject.tag == "DestinationParking") {
			parkingTime += Time.deltaTime;
			if (GetComponent<Rigidbody> ().velocity.magnitude <= 1f && !GetComponent<Rigidbody> ().isKinematic) {
				ParkingImage.SetActive (true);
				if (parkingTime > 3f) {
					Parked = true;
					currentParking = other.gameObject.transform;
					BusDoor.SetActive (false);
					BusDoor.SetActive (true);
					passengersMoving = true;
					AnimCam.SetActive (true);
					MainCam.SetActive (false);
					gameObject.transform.position = other.transform.position;
					other.gameObject.SetActive (false);
					ParkingImage.SetActive (false);
					parkingTime = 0;


					CrossPlatformInputManager.SetAxis ("Jump", 1f);
					// Making the body kinematic stops physics on the bus at the destination.
					GetComponent<Rigidbody> ().isKinematic = true;

					cont.enabled = false;
					// Passengers who get off walk to Target.
					MoveTo = Target.transform;
					StartCoroutine ("SpawnPassengers");
				}
			}
			else {
				ParkingImage.SetActive (false);
				parkingTime = 0;
			}
		}
	}

	void OnTriggerExit(Collider other) {
		Debug.Log("Exited");
		ParkingImage.SetActive(false);
		// Leaving any trigger clears Parked and the timer.
		Parked = false;
		parkingTime=0;
	}
	IEnumerator SpawnPassengers(){
		// PassengerParent must hold at least TotalPassengers children.
		TotalPass=new GameObject[TotalPassengers];

		for(int i =0;i<TotalPassengers;i++)
		{
			TotalPass[i]=PassengerParent.transform.GetChild(i).gameObject;

			TotalPass[i].transform.LookAt (MoveTo);
			TotalPass[i].GetComponent<Animation>().CrossFade("walk");
		}
		// Reveals passengers from the last index down, one every 1.5 seconds; with 4 passengers,
		// indices 3, 2, 1 and 0 appear, and then GameEnd starts.
		while(TotalPassengers>0)
		{
			TotalPass[TotalPassengers-1].SetActive(true);

			yield return new WaitForSeconds(1.5f);
			TotalPassengers--;
			if (TotalPassengers < 1) {
				
				GameConstants.targetEmpty = true;
				StartCoroutine ("GameEnd");
			}
		}

	}
	IEnumerator GameEnd(){
		// Waiting zero seconds defers the rest to the next frame.
		yield return new WaitForSeconds(0f);
		CrossPlatformInputManager.SetAxis ("Jump", 0f);
		GameConstants.GameIsOver = true;
		// GameIsOver with GameFail false marks a win.
		GameConstants.GameFail = false;
		cont.enabled = true;
	}



}
