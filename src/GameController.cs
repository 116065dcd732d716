/*
 * Runs the drive/race minigame and the timed offers around it. Drive charges DriveCost and raises
 * the camera, then PrepareToRace sets gameState to DriveToRace. The gameState setter is the hub:
 * each new state switches paths, UI slides and CarMoveController's active path, and Race starts
 * the timer, tap hints, position recording and ghost replay. While racing, OnTouch and Update add
 * to currentDriveScore; StopTimer may store a new record and keep that run as the ghost;
 * DriveFromRace runs EndDriving, which compares the score with DriveGoal and pays the prize.
 * Separate coroutines time the drive, rate and reset-bonus offers, and ResetGame stops and
 * restarts them after multiplying resetBonus.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameController : MonoBehaviour {

	/// <summary>
	/// Seconds between position samples taken by RecordRace, so the ghost path has about one point
	/// per tenth of a second of race.
	/// </summary>
	public float ghostCarStep = 0.1f;
	/// <summary>
	/// Bounds in seconds of the random delay OfferRateGame waits before it starts checking whether
	/// to show the rate offer.
	/// </summary>
	public float minRateOfferWait = 180f;
	public float maxRateOfferWait = 360f;
	/// <summary>
	/// Bounds in seconds of each random delay between reset-bonus offers in ShowResetBonusOffer.
	/// </summary>
	public float minResetBonusOfferWait = 180f;
	public float maxResetBonusOfferWait = 240f;

	private static GameController _instance;
	/// <summary>
	/// Looked up lazily and cached; Unity's object truth test also makes it search again once the
	/// cached object is destroyed.
	/// </summary>
	public static GameController Instance {
		get {
			if (!_instance) {
				_instance = FindObjectOfType <GameController> ();
			}
			return _instance;
		}
	}
	/// <summary>
	/// Map from elapsed race seconds to distance along the race path for the record run, replayed
	/// by DriveGhost; StopTimer fills it.
	/// </summary>
	public Dictionary <float, float> ghostCarPositions;
	/// <summary>
	/// Samples of the current run, rebuilt by RecordRace on every race, so the dictionary kept as
	/// the ghost is not overwritten later.
	/// </summary>
	public Dictionary <float, float> recordedCarPositions;
	public GameObject ghostCar;
	public GameObject racePath;
	public GameObject driveToRacetrackPath;
	public GameObject driveFromRacetrackPath;
	public GameObject driveToPaintPath;
	public GameObject driveFromPaintPath;
	public GameObject driveToDynoPath;
	public GameObject driveFromDynoPath;
	public GameObject raceLights;
	public Vector3 raceCameraPosition;
	public Vector3 raceCameraRotation;
	public GameObject[] rollers;
	public GameObject newRecordText;
	public GameObject everyDayBonus;

	public bool showEveryDayReward = false;
	public double everyDayBonusReward = 0;

	public bool showingResetBonus = false;
	public bool showingRateOffer = false;

	public int noOfSuccessfulDrives = 0;
	public int noOfDaysInARow = 0;
	public int noOfResets =0 ;
	bool OfferingDrive;
	public bool ratedGame;

	/// <summary>
	/// Cumulative prize multiplier used by DrivePrize; ResetGame multiplies it by
	/// CurrentSingleResetBonus on each reset.
	/// </summary>
	public float resetBonus = 1f;

	public double currentDriveScore = 0;
	public double currentDrivePrize = 0;


	public float minDriveOfferWait = 120;
	public float maxDriveOfferWait = 240;
	public float driveElapsed = 0;
	/// <summary>
	/// Best race time in seconds; StopTimer counts a run as a record only if it finishes under
	/// this, so the first record must beat 120 s.
	/// </summary>
	public float trackRecord = 120f;
	Coroutine timerCoroutine;
	Coroutine driveCoroutine;
	bool driving = false;
	bool tapping = false;

	bool showedFirstOffer = false;

	DateTime prevDate;

	/// <summary>
	/// The base value comes from the first upgraded part in this order, Engine first, so one
	/// upgraded Engine outweighs every lower part. The part above 1 is then divided by noOfResets +
	/// 1, so each later reset earns a smaller multiplier.
	/// </summary>
	public float CurrentSingleResetBonus {
		get {
			float singleBonus = 1f;
			if (StateController.Instance.Engine.Level > 0) {
				singleBonus = 4f;
			} else if (StateController.Instance.Aerodynamics.Level > 0) {
				singleBonus = 3.5f;
			} else if (StateController.Instance.ERS.Level > 0) {
				singleBonus = 3f;
			} else if (StateController.Instance.RWing.Level > 0) {
				singleBonus = 2.5f;
			} else if (StateController.Instance.Gearbox.Level > 0) {
				singleBonus = 2f;
			}else if (StateController.Instance.Brakes.Level > 0) {
				singleBonus = 1.6f;
			} else if (StateController.Instance.Fluids.Level > 0) {
				singleBonus = 1.4f;
			} else if (StateController.Instance.FWing.Level > 0) {
				singleBonus = 1.2f;
			} else if (StateController.Instance.Chasis.Level > 0){
				singleBonus = 1.1f;
			}

			// Example: Engine upgraded and noOfResets 1 gives (4 - 1) / 2 + 1 = 2.5; with no part
			// upgraded the result stays exactly 1.
			singleBonus = (singleBonus - 1) / (noOfResets + 1) + 1;

			return singleBonus;
		}
	}

	public double DriveGoal {
		get {
			// Grows geometrically: after n successful drives the goal is FIRST_DRIVE_GOAL times
			// DRIVE_GOAL_MULTIPLIER to the power n.
			return Constants.FIRST_DRIVE_GOAL * Math.Pow (Constants.DRIVE_GOAL_MULTIPLIER, noOfSuccessfulDrives);
		}
	}
	public double DriveCost {
		get {
			if (IAPController.Instance.BoughtDriveForFree) {
				return 0;
			}
			// Scales with successful drives in the same geometric way as DriveGoal, using its own
			// first value and multiplier.
			double driveCost = Constants.FIRST_DRIVE_COST * Math.Pow (Constants.DRIVE_COST_MILTIPLIER, noOfSuccessfulDrives);
			return driveCost;
		}
	}
	public double TutorialDrivePrize {
		get {
			// Sixty times rpps plus three hundred times rppt, a fixed prize for the tutorial drive
			// that follows current earning rates.
			return MoneyController.Instance.rpps * 60 + (MoneyController.Instance.rppt * 60 * 5);
		}
	}
	public double DrivePrize {
		get {
			// Geometric in successful drives, then scaled by the reset multiplier and the purchase
			// earnings bonus.
			return Math.Pow(Constants.DRIVE_PRIZE_MULTIPLIER , noOfSuccessfulDrives) * Constants.FIRST_DRIVE_PRIZE * Instance.resetBonus* IAPController.Instance.EarningsBonus ;
		}
	}
	public float DriveOfferWait {
		get {
			float driveOfferWait = 1f;
			// The full range is used on the very first game start or once an offer has shown;
			// otherwise a quarter range, 30 to 60 s with the defaults, makes the first offer of a
			// later session come sooner.
			if (StatsController.Instance.Stats.noOfGameStarts == 1 || showedFirstOffer) {
				driveOfferWait = UnityEngine.Random.Range (minDriveOfferWait, maxDriveOfferWait);
			} else {
				driveOfferWait = UnityEngine.Random.Range (minDriveOfferWait/4f, maxDriveOfferWait/4f);
			}
			return driveOfferWait;
		}
	}
	GameState _gameState;
	public GameState gameState {
		get {
			return _gameState;
		}
		// Side effects for the new state run before _gameState is stored, so coroutines started
		// inside the switch still see the old state on their first step, which is why RecordRace
		// and DriveGhost wait for the state to change. Setting the same state again does nothing.
		set {
			if (_gameState != value) {
				switch (value) {
				// Back to idle: offers that were hidden for the drive slide back in, and every
				// side path is turned off.
				case GameState.None:
					if (AdController.Instance.showingAdOffer) {
						UIController.Instance.SlideAdOffer(true);
					}
					if (IAPController.Instance.ShowingBuyOffer) {
						UIController.Instance.SlideBuyOffer (true);
					}
					if (showingRateOffer) {
						UIController.Instance.SlideRateOffer (true);
					}
					if (showingResetBonus) {
						UIController.Instance.SlideResetBonusOfferOut(true);
					}
					driveToPaintPath.SetActive (false);
					driveFromPaintPath.SetActive (false);
					driveToDynoPath.SetActive (false);
					driveFromDynoPath.SetActive (false);
					driveFromRacetrackPath.SetActive (false);
					break;
				// Hides all offers, switches to the drive camera and top panel off, and sends the
				// car along the path to the racetrack.
				case GameState.DriveToRace:
					UIController.Instance.DrivePanelSetActive(true);
					UIController.Instance.SlideAdOffer(false);
					UIController.Instance.SlideBuyOffer (false);
					UIController.Instance.SlideRateOffer (false);
					UIController.Instance.SlideResetBonusOfferOut (false);
					CameraMoveController.Instance.SetDriveCamera (true);
					AnimationController.Instance.SetTimeTextAnimationValues (false, false);
					AnimationController.Instance.SetProgressPanelAnimationValue(false);
					AnimationController.Instance.HideTopPanel (true);
					driveToRacetrackPath.SetActive (true);
					CarMoveController.Instance.activePath = ActivePath.DriveToRacetrackPath;
					break;
				case GameState.CountdownToRace:
					// During the tutorial's OfferedDrive step the countdown is held until the
					// tutorial reaches Drive; otherwise the lights start at once.
					if(TutorialController.Instance.showTutorial && TutorialController.Instance.currentStep == TutorialSteps.OfferedDrive){
						StartCoroutine(WaitForTutorialToEnd());
					}else{
						StartCountdown();
					}
					break;
				case GameState.Race:
					// Starts everything a race needs together: tap hints, sampling of this run,
					// the ghost of the record run and the elapsed-time counter.
					CameraMoveController.Instance.canMove = false;
					AnimationController.Instance.SetBonusAnimationValue(false, false);
					AnimationController.Instance.SetTimeTextAnimationValues (false, true);
					StartCoroutine (CheckTaps ());
					StartCoroutine(RecordRace());
					StartCoroutine(DriveGhost());
					racePath.SetActive (true);
					CarMoveController.Instance.activePath = ActivePath.RacePath;
					StartTimer ();
					break;
				case GameState.DriveFromRace:
					StartCoroutine (EndDriving ());
					break;
				// Each paint or dyno state turns off the other three side paths before activating
				// its own, so only one is active at a time.
				case GameState.DriveToPaint:
					driveFromPaintPath.SetActive (false);
					driveToDynoPath.SetActive (false);
					driveFromDynoPath.SetActive (false);
					driveToPaintPath.SetActive (true);
					CarMoveController.Instance.activePath = ActivePath.DriveToPaintPath;
					break;
				case GameState.DriveFromPaint:
					driveToPaintPath.SetActive (false);
					driveToDynoPath.SetActive (false);
					driveFromDynoPath.SetActive (false);
					driveFromPaintPath.SetActive (true);
					CarMoveController.Instance.activePath = ActivePath.DriveFromPaintPath;
					break;
				case GameState.DriveToDyno:
					driveFromDynoPath.SetActive (false);
					driveToPaintPath.SetActive (false);
					driveFromPaintPath.SetActive (false);
					driveToDynoPath.SetActive (true);
					CarMoveController.Instance.activePath = ActivePath.DriveToDynoPath;
					break;
				case GameState.DriveFromDyno:
					driveToDynoPath.SetActive (false);
					driveToPaintPath.SetActive (false);
					driveFromPaintPath.SetActive (false);
					driveFromDynoPath.SetActive (true);
					CarMoveController.Instance.activePath = ActivePath.DriveFromDynoPath;
					break;
				default:
					break;
				}
				_gameState = value;
			}
		}
	}

	IEnumerator RecordRace () {
		// The seeded zero sample gives DriveGhost a starting point to interpolate from at time
		// zero.
		recordedCarPositions = new Dictionary<float, float> ();
		recordedCarPositions.Add (0f, 0f);
		// Started while the state is still the old one; this loop lets the countdown finish before
		// sampling begins.
		while (gameState == GameState.CountdownToRace) {
			yield return null;
		}
		while (gameState == GameState.Race) {
			yield return new WaitForSeconds (ghostCarStep);
			// Skips a sample whose time key already exists, as when driveElapsed has not advanced
			// between samples.
			if (!recordedCarPositions.ContainsKey (driveElapsed)) {
				recordedCarPositions.Add (driveElapsed, CarMoveController.Instance.GetRaceDistance ());
			}
		}
	}
	IEnumerator DriveGhost () {
		// Does nothing when no record run has been stored, so the first race has no ghost.
		if (ghostCarPositions != null && ghostCarPositions.Count > 0) {
			while (gameState != GameState.Race) {
				yield return null;
			}
			ghostCar.transform.position = CarMoveController.Instance.GetRacePosition (0f);
			ghostCar.SetActive (true);
			float currDist = 0;
			yield return null;
			KeyValuePair<float, float> prevTarget = new KeyValuePair<float, float> (0f, 0f);
			KeyValuePair<float, float> target = ghostCarPositions.FirstOrDefault (kv => kv.Key > driveElapsed);
			while (driveElapsed < ghostCarPositions.Last ().Key) {
				if (target.Key <= driveElapsed) {
					prevTarget = target;
					target = ghostCarPositions.FirstOrDefault (kv => kv.Key > driveElapsed);
				}
				float prevDist = currDist;
				// Linear interpolation between the two samples around driveElapsed; example:
				// samples (1.0 s, 20) and (1.1 s, 24) at 1.05 s give a distance of 22.
				currDist = prevTarget.Value + (target.Value - prevTarget.Value) * ((driveElapsed - prevTarget.Key) / (target.Key - prevTarget.Key));
				// The ghost moves only forward and faces a point one unit beyond the target
				// distance along the race path.
				if (currDist > prevDist) {
					ghostCar.transform.position = CarMoveController.Instance.GetRacePosition (currDist);
					ghostCar.transform.LookAt (CarMoveController.Instance.GetRacePosition (target.Value + 1));
				}
				yield return null;
			}
			// Hidden once driveElapsed passes the last recorded time, which is when the record run
			// finished.
			ghostCar.SetActive (false);
		}
	}

	IEnumerator EndDriving () {
		// Clearing driving ends the CheckTaps loop and stops OnCameraUp from restarting the race.
		driving = false;
		UIController.Instance.DrivingHandsSetActive (false);
		CameraMoveController.Instance.SetDriveCamera (false);
		AnimationController.Instance.SetTimeTextAnimationValues (false, false);
		AnimationController.Instance.SetBonusAnimationValue (true, false);
		racePath.SetActive (false);
		driveFromRacetrackPath.SetActive (true);
		CarMoveController.Instance.activePath = ActivePath.DriveFromRacePath;
		yield return new WaitForSeconds(1f);
		float waitTime = 2f;
		float currTime = 0f;
		bool success = false;
		// Success needs the score to exceed the goal strictly; a score exactly equal to DriveGoal
		// fails.
		if (currentDriveScore > DriveGoal) {
			success = true;
			AnimationController.Instance.SetScoreTextAnimationValues (false, true);
			// In the tutorial's DriveEnded step a win is handed to the tutorial instead of raising
			// noOfSuccessfulDrives, so goal, cost and prize do not grow.
			if (!TutorialController.Instance.showTutorial || TutorialController.Instance.currentStep != TutorialSteps.DriveEnded) {
				noOfSuccessfulDrives++;
			} else {
				TutorialController.Instance.driveSucceeded = success;
			}
			// Clamped to the goal so the draining count below starts from the goal, not from any
			// overshoot.
			currentDriveScore = DriveGoal;
		} else {
			AnimationController.Instance.SetScoreTextAnimationValues (false, false);
		}
		if (TutorialController.Instance.showTutorial && TutorialController.Instance.currentStep == TutorialSteps.Drive) {
			TutorialController.Instance.stepDone = true;
		}
		double startScore = currentDriveScore;
		double prize = TutorialController.Instance.showTutorial && TutorialController.Instance.currentStep == TutorialSteps.DriveEnded ? TutorialDrivePrize : DrivePrize;
		while (waitTime > currTime) {
			// Each frame removes deltaTime / 2 of the start score and, on success, adds the same
			// share of the prize, so both counters animate over about two seconds.
			currentDriveScore -= (Time.deltaTime / waitTime) * startScore;
			if (success) {
				currentDrivePrize += (Time.deltaTime / waitTime) * prize;
			}
			currTime += Time.deltaTime;
			yield return null;
		}

		// Set to exact end values because the summed frame steps rarely land exactly on zero and
		// on the prize.
		currentDriveScore = 0f;
		if (success) {
			currentDrivePrize = prize;
		}

		AnimationController.Instance.SetScoreTextAnimationValues (false, false);
		AnimationController.Instance.SetProgressPanelAnimationValue (true);
		AnimationController.Instance.HideTopPanel(false);
		yield return new WaitForSeconds (2f);
		AnimationController.Instance.SetScoreTextAnimationValues (true, false);
		yield return new WaitForSeconds (0.5f);
		UIController.Instance.FlashResearchPointsText ();
		// On a failed drive currentDrivePrize is still the zero it was reset to, so this adds
		// nothing.
		MoneyController.Instance.researchPoints += currentDrivePrize;
		StatsController.Instance.Stats.RPEarnedFromDriving += currentDrivePrize;
		if (success) {
			// The analytics call takes a float, so a larger double prize is capped at
			// float.MaxValue.
			float gain = currentDrivePrize > float.MaxValue ? float.MaxValue : (float)currentDrivePrize;
			PluginsController.Instance.RegisterCurrencyEvent (GameAnalyticsSDK.GAResourceFlowType.Source, "RP", gain, "ingame", "drive");
		}
		yield return new WaitForSeconds (2.5f);
		AnimationController.Instance.SetTimeTextAnimationValues (true, false);
		yield return new WaitForSeconds (1f);
		newRecordText.SetActive (false);

		// Cleared for the next drive; driveElapsed is only zeroed here, after StopTimer has
		// already compared it with the record.
		currentDrivePrize = 0f;
		driveElapsed = 0f;
		UIController.Instance.DrivePanelSetActive (false);
	}

	/// <summary>
	/// Runs until stopped through timerCoroutine by StopTimer.
	/// </summary>
	IEnumerator Timer () {
		while (true) {
			driveElapsed += Time.deltaTime;
			yield return null;
		}
	}

	IEnumerator WaitForDriveOffer () {
		// Waits a random DriveOfferWait, then until the game is idle and the tutorial allows
		// driving, before sliding the offer in.
		yield return new WaitForSeconds (DriveOfferWait);
		while (gameState != GameState.None || !TutorialController.Instance.canDrive) {
			yield return null;
		}
		showedFirstOffer = true;
		UIController.Instance.SlideDriveOffer (true);
		// Cleared so Start's null check can tell that no offer timer is pending.
		driveCoroutine = null;
	}
	IEnumerator CheckTaps () {
		while (driving) {
			// The hands hint shows when no tap came since the last check and the goal is not yet
			// reached; tapping is set by OnTouch and cleared here, so it means a tap within the
			// last second.
			if (!tapping && currentDriveScore < DriveGoal) {
				UIController.Instance.DrivingHandsSetActive (true);
			}else {
				UIController.Instance.DrivingHandsSetActive (false);
			}
			tapping = false;
			yield return new WaitForSeconds(1f);
		}
	}

	IEnumerator PrepareToRace () {
		Debug.Log (string.Format ("canMove = {0}", CameraMoveController.Instance.canMove));
		// Waits for the camera to be free to move and the car to finish returning before starting
		// the drive to the track.
		while (!CameraMoveController.Instance.canMove ) {
			yield return null;
		}
		Debug.Log (string.Format ("gettingBack = {0}", CarMoveController.Instance.gettingBack));
		while (CarMoveController.Instance.gettingBack ) {
			yield return null;
		}
		gameState = GameState.DriveToRace;
	}


	IEnumerator OfferRateGame(){
		// Already rated: the coroutine ends after one frame and never offers.
		if (ratedGame) {
			yield return null;
			yield break;
		}
		float wait = UnityEngine.Random.Range (minRateOfferWait, maxRateOfferWait);
		yield return new WaitForSeconds (wait);
		// Holds the offer until total RP earned reaches ten million and the game is not in the
		// drive, race or return state.
		while (StatsController.Instance.Stats.totalRPEarned < 10000000 || gameState == GameState.Race ||gameState == GameState.DriveToRace || gameState == GameState.DriveFromRace) {
			yield return null;
		}
		showingRateOffer = true;
		UIController.Instance.SlideRateOffer (true);
	}

	IEnumerator WaitForTutorialToEnd () {
		// Continues the countdown once the tutorial reaches the Drive step or is turned off.
		while (TutorialController.Instance.showTutorial && TutorialController.Instance.currentStep < TutorialSteps.Drive) {
			yield return null;
		}
		StartCountdown ();
	}

	IEnumerator CheckIfPlayedEnoughForReset () {
		// Polls every five seconds until the FWing part is upgraded, then starts the repeating
		// reset-bonus offer once and stops polling.
		while (true) {
			yield return new WaitForSeconds (5f);
			if (StateController.Instance.FWing.Level > 0) {
				StartCoroutine (ShowResetBonusOffer ());
				break;
			}
		}
	}

	IEnumerator ShowResetBonusOffer () {
		// Repeats until stopped by StopAllCoroutines in ResetGame: a random wait, then a wait
		// through all race states, then the offer slides in.
		while (true) {
			yield return new WaitForSeconds (UnityEngine.Random.Range (minResetBonusOfferWait, maxResetBonusOfferWait));
			while (gameState == GameState.DriveToRace || gameState == GameState.CountdownToRace || gameState == GameState.Race || gameState == GameState.DriveFromRace) {
				yield return null;
			}
			UIController.Instance.SlideResetBonusOfferOut(true);
			showingResetBonus = true;
		}
	}

	IEnumerator StartConfirmation () {
		yield return new WaitForSeconds (0.2f);
		UnityEngine.Events.UnityAction action = () => {
			StartCoroutine (BeginResetGame());
		};
		string text = string.Empty;
		// Below 1.01 the no-bonus wording is used; otherwise the bonus is shown as a percentage,
		// for example 2.5 becomes 250.
		if (CurrentSingleResetBonus < 1.01f) {
			text = LanguageController.Instance.INGAME_ARE_YOU_SURE_TO_RESET_NO_BONUS;
		} else {
			text = string.Format (LanguageController.Instance.INGAME_ARE_YOU_SURE_TO_RESET, CurrentSingleResetBonus * 100);
		}
		// The reset only proceeds through action, which starts BeginResetGame; the empty lambda
		// lets the choice be dismissed with no effect.
		ModalPanelController.Instance.Choice (LanguageController.Instance.INGAME_ARE_YOU_SURE, text, null, () => {}, action , 0, 0, LanguageController.Instance.INGAME_GIVE_ME_BONS, -1, null, 0.99f);
	}

	void Awake () {
		// Subscribed in Awake so the handlers exist before any Start sends events.
		CameraMoveController.Instance.OnCameraUp += OnCameraUp;
		TouchControl.Instance.OnTouch += OnTouch;
		Building.OnBuildingLevelChanged += OnBuildingLevelChanged;
	}

	void Start () {
		// Loaded first so HaveTwoCars and the counters reflect saved progress before the drive
		// offer is decided.
		SaveController.Instance.Load ();
		if (StateController.Instance.HaveTwoCars && driveCoroutine == null) {
			OfferingDrive = true;
			driveCoroutine = StartCoroutine (WaitForDriveOffer ());
		}
		StartCoroutine (CheckIfPlayedEnoughForReset());
		StartCoroutine (OfferRateGame());
	}

	void StartCountdown (){
		// Freezes the camera, hides the approach path and turns on the race lights.
		CameraMoveController.Instance.canMove = false;
		driveToRacetrackPath.SetActive(false);
		raceLights.SetActive (true);
	}

	void OnBuildingLevelChanged (Buildings building) {
		// Upgrading the Garage to a second car starts the drive offer timer; OfferingDrive keeps
		// it from being started twice.
		if (!OfferingDrive && building == Buildings.Garage) {
			if (StateController.Instance.HaveTwoCars) {
				OfferingDrive = true;
				driveCoroutine = StartCoroutine (WaitForDriveOffer ());
			}
		}
	}

	void OnTouch (GameObject g, Vector2 coordinates) {
		if (gameState == GameState.Race) {
			// Each tap adds the larger of a quarter of rpps and rppt; example: rpps 40 and rppt 5
			// give 10 per tap.
			double rpStep = MoneyController.Instance.rpps / 4 > MoneyController.Instance.rppt ? MoneyController.Instance.rpps / 4 : MoneyController.Instance.rppt;
			if (TutorialController.Instance.showTutorial && TutorialController.Instance.currentStep == TutorialSteps.Drive) {
				// In the tutorial Drive step each tap adds a two-hundredth of the goal, so 200
				// taps reach it.
				rpStep = DriveGoal / 200;
			}
			UIController.Instance.FlashProgressBarFill();
			currentDriveScore += rpStep;
			tapping = true;
		}
	}

	void Update () {
		if (gameState == GameState.Race) {
			// Passive gain of rpps per second during the race; in the tutorial Drive step an extra
			// DriveGoal / 50 per second reaches the goal within 50 seconds on its own.
			currentDriveScore += MoneyController.Instance.rpps * Time.deltaTime;
			if (TutorialController.Instance.showTutorial && TutorialController.Instance.currentStep == TutorialSteps.Drive) {
				currentDriveScore += (DriveGoal / 50) * Time.deltaTime;
			}
		}
	}

	void OnCameraUp () {
		// Raising the camera from Drive ends here; the race is only prepared when a drive was
		// actually started.
		if (driving) {
			StartCoroutine(PrepareToRace ());
		}
	}
	public void StartNewDriveWait () {
		driveCoroutine = StartCoroutine (WaitForDriveOffer ());
	}

	public void Drive () {
		// Allowed when the player can afford DriveCost, or for free during the tutorial's
		// OfferedDrive step.
		if (MoneyController.Instance.money >= DriveCost || (TutorialController.Instance.showTutorial && TutorialController.Instance.currentStep == TutorialSteps.OfferedDrive)) {
			if (!TutorialController.Instance.showTutorial || TutorialController.Instance.currentStep != TutorialSteps.OfferedDrive) {
				double drivePrice = DriveCost;
				float spend = drivePrice > float.MaxValue ? float.MaxValue : (float)drivePrice;
				PluginsController.Instance.RegisterCurrencyEvent (GameAnalyticsSDK.GAResourceFlowType.Sink, "Money", spend, "ingame", "drive");
				MoneyController.Instance.money -= DriveCost;
				StatsController.Instance.Stats.moneySpentOnDriving += DriveCost;
			}
			driving = true;
			// A lowered camera is raised first and the race continues from OnCameraUp; an already
			// raised camera moves to its start position and prepares at once.
			if (!CameraMoveController.Instance.IsCameraUp) {
				CameraMoveController.Instance.ResetPosition();
				CameraMoveController.Instance.GoUp ();
			} else {
				CameraMoveController.Instance.GoToStartPosition();
				StartCoroutine (PrepareToRace ());
			}
		}
	}

	public void SpinRollers (float s) {
		int gearRatio = 4;
		// Rotation in degrees about X: s times deltaTime divided by the gear ratio of 4, times
		// 180; example: s 8 at 0.02 s per frame gives 0.72 degrees.
		Vector3 spin = new Vector3 (s * Time.deltaTime / gearRatio *180 , 0, 0);
		foreach (GameObject roller in rollers) {
			roller.transform.Rotate (spin);
		}
	}

	void StartTimer () {
		timerCoroutine = StartCoroutine (Timer());
	}

	public void StopTimer () {
		// Lower times are better; trackRecord is set before ReportTimeScore because that call
		// reads it.
		if (driveElapsed < trackRecord) {
			trackRecord = driveElapsed;
			GameServicesController.Instance.ReportTimeScore();
			newRecordText.SetActive (true);
			// Keeps this run's samples as the ghost; RecordRace builds a new dictionary next race,
			// so these stay intact.
			ghostCarPositions = recordedCarPositions;
		}
		if (timerCoroutine != null) {
			StopCoroutine (timerCoroutine);
		}
	}

	public void SetEveryDayReward () {
		noOfDaysInARow ++;
		// Random.Range with integers excludes the upper bound, so the factor is 250 to 299, times
		// the days in a row and rpps, with a floor of one million.
		everyDayBonusReward = UnityEngine.Random.Range (250, 300) * noOfDaysInARow * MoneyController.Instance.rpps;
		if (everyDayBonusReward < 1000000) {
			everyDayBonusReward = 1000000;
		}
		everyDayBonus.SetActive (true);
	}

	public void DoEndStuff(){
		SaveController.Instance.Save (false, false);
		// Stamped after saving so OnApplicationPause can pay income for the time away.
		prevDate = DateTime.Now;
	}

	/// <summary>
	/// Clears per-run state; noOfResets, resetBonus, trackRecord and the ghost survive. Setting the
	/// state to None runs its branch unless the game is already idle.
	/// </summary>
	void Reset(){
		showEveryDayReward = false;
		everyDayBonusReward = 0;
		showingResetBonus = false;
		showingRateOffer = false;
		noOfSuccessfulDrives = 0;
		noOfDaysInARow = 1;
		OfferingDrive = false;
		showedFirstOffer = true;
		gameState = GameState.None;
	}
	#region 
	public void ConfirmReset () {
		StartCoroutine (StartConfirmation ());
	}

	IEnumerator BeginResetGame () {
		// Raises the camera, waits until it is up, plays the twirl if present and waits half a
		// second before resetting.
		if (CameraMoveController.Instance.IsCameraDown) {
			CameraMoveController.Instance.GoUp ();
		}
		while (!CameraMoveController.Instance.IsCameraUp) {
			yield return null;
		}
		if (CameraMoveController.Instance.twirlComponent != null) {
			CameraMoveController.Instance.StartTwirl ();
		}
		yield return new WaitForSeconds (0.5f);
		ResetGame ();
		PluginsController.Instance.RegisterReset();
	}
	void ResetGame () {
		// Incremented before the bonus is read, so the first reset with Engine upgraded takes 2.5,
		// not 4, and resetBonus goes from 1 to 2.5. The bonus must also be read before
		// StateController.Reset clears the part levels.
		noOfResets += 1;
		resetBonus *= CurrentSingleResetBonus;
		// Stops every offer coroutine here and on the ad and purchase controllers; the offer loops
		// are restarted below, while the drive offer waits for OnBuildingLevelChanged because
		// OfferingDrive is now false.
		StopAllCoroutines ();
		AdController.Instance.StopAllCoroutines ();
		IAPController.Instance.StopAllCoroutines ();
		AdController.Instance.ResetGame();
		Reset();
		UIController.Instance.SlideAdOffer(false);
		UIController.Instance.SlideBuyOffer(false);
		UIController.Instance.SlideDriveOffer (false);
		UIController.Instance.SlideRateOffer(false);
		StateController.Instance.Reset();
		MoneyController.Instance.Reset();
		IAPController.Instance.Restore ();
		IAPController.Instance.CalculateMoneyToBuy();

		StartCoroutine (CheckIfPlayedEnoughForReset());
		StartCoroutine (OfferRateGame());
		IAPController.Instance.StartAllCoroutines ();
		AdController.Instance.WaitForNewAd ();
		SaveController.Instance.Save (false, false);
	}
	#endregion
	void OnApplicationPause (bool pause) {
		// On pause it saves and stamps the time. On resume, offline income is shown only when no
		// ad is playing, prevDate has been set (a default DateTime has year 1), the clock moved
		// forward and loading finished.
		if (Instance != null && AdController.Instance != null && SaveController.Instance != null) {
			if (pause) {
				DoEndStuff();
			} else {
				if (!AdController.Instance.showingAd && prevDate.Year >= 2016 && DateTime.Now > prevDate && SaveController.Instance.loadedEverything) {
					UIController.Instance.ShowEarnedPoints(MoneyController.Instance.CalculateIncome(prevDate, MoneyController.Instance.rpps, StateController.Instance.Office.CurrentBonus), MoneyController.Instance.CalculateIncome(prevDate, MoneyController.Instance.mps, StateController.Instance.Office.CurrentBonus), false);
					StatsController.Instance.AddIncomeWhileGone (prevDate);
				}
			}
		}
	}
}
