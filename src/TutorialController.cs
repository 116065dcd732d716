/*
 * Runs a step-by-step tutorial as one coroutine. GoThroughTutorial shows a modal for the current
 * TutorialSteps value and then waits until the step is marked done. _stepDone only becomes true
 * inside IncreaseStepNow, which also moves currentStep to the next enum value, so finishing a step
 * and advancing are one action. Steps finish from modal callbacks, per-frame polling in Update,
 * camera and touch events, a part level change, or a timer in Wait. While a step runs, the can*
 * properties gate camera, UI and car input, and three hand objects point at the target.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialController : MonoBehaviour
{
	/// <summary>
	/// Raised by the LetsSeeAero and LetsSeeShop callbacks while _canMoveCamera is briefly true, so
	/// anything a subscriber does in response passes the canMoveCamera check.
	/// </summary>
	public delegate void OnNewStepEvent();
	public event OnNewStepEvent OnNewStep;

	private static TutorialController _instance;
	/// <summary>
	/// Lazily finds the scene instance on first use. Unity's bool conversion treats a destroyed
	/// object as false, so a destroyed cached instance is looked up again; if none exists,
	/// FindObjectOfType returns null.
	/// </summary>
	public static TutorialController Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType<TutorialController>();
			}
			return _instance;
		}
	}

	public GameObject ClickHand;
	public GameObject ShowHand;
	public GameObject ScrollHand;
	/// <summary>
	/// Drive offer buttons, switched by SetDriveButtons during the OfferedDrive and ClickedDrive
	/// steps.
	/// </summary>
	public Button DriveNoButton, DriveCancelButton, DriveYesButton;
	public GameObject optionsPanel;
	public GameObject Shop;

	public bool showTutorial;
	/// <summary>
	/// Compared with &lt; and &gt;= throughout, and advanced with ++, so the order of the enum
	/// values is the order of the tutorial.
	/// </summary>
	public TutorialSteps currentStep;

	/// <summary>
	/// Each flag is set right after its reward is offered. A step that is replayed after a rewind
	/// by SetCurrentStep or ToggleShowTutorial therefore shows the same text with no second payout.
	/// </summary>
	public bool garageRewardUsed, officeRewardUsed, twoCarsRewardUsed;

	/// <summary>
	/// When true and the step is not Greetings, GoThroughTutorial shows a one-time "pick up where
	/// you left off" modal before the first step and then clears it.
	/// </summary>
	public bool fromSave;
	public bool driveSucceeded;

	private bool _stepDone = false;
	/// <summary>
	/// Assigning false clears the flag at once. Assigning true does not set it; it starts
	/// IncreaseStep, which advances the step 0.5 s later. Each true assignment starts its own
	/// delay, and assigning true at End does nothing.
	/// </summary>
	public bool stepDone
	{
		get { return _stepDone; }
		set
		{
			if (!value)
			{
				_stepDone = value;
			}
			
			if (value && currentStep != TutorialSteps.End)
			{
				StartCoroutine(IncreaseStep());
			}
		}
	}
	private bool _canMoveCamera;
	/// <summary>
	/// Outside an active tutorial this always returns true. The stored value set by SetCans only
	/// matters while tutorialInProgress holds. The same pattern is used by canClickUI and
	/// canClickCar.
	/// </summary>
	public bool canMoveCamera
	{
		get
		{
			if (!tutorialInProgress)
			{
				return true;
			}
			return _canMoveCamera;
		}
	}
	private bool _canClickUI;
	public bool canClickUI
	{
		get
		{
			if (!tutorialInProgress)
			{
				return true;
			}
			return _canClickUI;
		}
	}
	private bool _canClickCar;
	public bool canClickCar
	{
		get
		{
			if (!tutorialInProgress)
			{
				return true;
			}
			return _canClickCar;
		}
	}
	/// <summary>
	/// Driving unlocks once the tutorial reaches UpgradedGarage. canShowAd and canOfferBuy use the
	/// same rule with the thresholds ExitedOffice and LetsSeeYourOffice.
	/// </summary>
	public bool canDrive
	{
		get
		{
			return !tutorialInProgress || (tutorialInProgress && currentStep >= TutorialSteps.UpgradedGarage);
		}
	}

	public bool canShowAd
	{
		get
		{
			return !tutorialInProgress || (tutorialInProgress && currentStep >= TutorialSteps.ExitedOffice);
		}
	}

	public bool canOfferBuy
	{
		get
		{
			return !tutorialInProgress || (tutorialInProgress && currentStep >= TutorialSteps.LetsSeeYourOffice);
		}
	}

	/// <summary>
	/// False when the player has turned the tutorial off or it has reached End. Every gate above
	/// reads this property, so turning it off frees all input.
	/// </summary>
	private bool tutorialInProgress
	{
		get
		{
			return showTutorial && currentStep != TutorialSteps.End;
		}
	}


	void Start()
	{
		// Starts with all input allowed; each step narrows it with its own SetCans call.
		SetCans(true, true, true);
		// Subscribes to the other singletons here, so they must already exist in the scene when
		// Start runs.
		TouchControl.Instance.OnTouchStart += OnTouchStart;
		CameraMoveController.Instance.OnCameraDown += OnCameraDown;
		CameraMoveController.Instance.OnCameraUp += OnCameraUp;
		Part.OnPartLevelChanged += OnPartLevelChanged;
		// A saved step other than Greetings means the tutorial is being resumed, so it is rewound
		// to the start of its section before the coroutine begins.
		if (currentStep != TutorialSteps.Greetings)
		{
			SetCurrentStep();
		}
		UpdateUI();
		StartCoroutine(GoThroughTutorial());
	}

	/// <summary>
	/// Maps any step to the first step of the section that contains it, so a resumed tutorial
	/// replays a whole section. For example, any step above BuyPart and below ExitedOffice goes to
	/// LetsSeeYourOffice, and anything at or past DriveEnded goes to End.
	/// </summary>
	void SetCurrentStep()
	{
		TutorialSteps newTutorialStep = currentStep;
		if (currentStep <= TutorialSteps.BuyPart)
		{
			newTutorialStep = TutorialSteps.ClickGarage;
		}
		else if (currentStep < TutorialSteps.LetsSeeYourOffice)
		{
			newTutorialStep = TutorialSteps.LetsSeeYourOffice;
		}
		else if (currentStep < TutorialSteps.ExitedOffice)
		{
			newTutorialStep = TutorialSteps.LetsSeeYourOffice;
		}
		else if (currentStep < TutorialSteps.ExitedAero)
		{
			newTutorialStep = TutorialSteps.ClickAero;
		}
		else if (currentStep < TutorialSteps.DynoDescription)
		{
			newTutorialStep = TutorialSteps.LetsSeePaintAndDyno;
		}
		else if (currentStep < TutorialSteps.ExitedShop)
		{
			newTutorialStep = TutorialSteps.LetsSeeShop;
		}
		else if (currentStep < TutorialSteps.UpgradedGarage)
		{
			newTutorialStep = TutorialSteps.UpgradeGarage;
		}
		else if (currentStep < TutorialSteps.DriveEnded)
		{
			newTutorialStep = TutorialSteps.UpgradedGarage;
		}
		else
		{
			newTutorialStep = TutorialSteps.End;
		}
		currentStep = newTutorialStep;
	}

	/// <summary>
	/// Ends BuyPart only when the front tires are the part whose level changed. Other parts, or the
	/// same part at other steps, are ignored.
	/// </summary>
	void OnPartLevelChanged(Parts part)
	{
		if (currentStep == TutorialSteps.BuyPart)
		{
			if (part == Parts.FrontTires)
			{
				stepDone = true;
			}
		}
	}

	/// <summary>
	/// waitingForCamera is set by the step that expects the player to move the camera. It is
	/// cleared before advancing, so a second camera event cannot skip an extra step. Camera events
	/// during a part change do not count.
	/// </summary>
	void CameraAction()
	{
		if (tutorialInProgress && waitingForCamera && !CarModelController.Instance.changingPart)
		{
			waitingForCamera = false;
			IncreaseStepNow();
		}
	}

	void OnCameraUp()
	{
		// waitingForCameraUp is set by ToggleShowTutorial when the tutorial is turned back on
		// while the camera is down. The tutorial resumes only on the next camera-up event.
		if (waitingForCameraUp)
		{
			showTutorial = true;
			waitingForCameraUp = false;
		}
		CameraAction();
	}
	void OnCameraDown()
	{
		CameraAction();
	}

	/// <summary>
	/// Any touch hides the click and show hands, except during ClickTill450, where the hand must
	/// stay on the car while the player taps repeatedly. Touching the right-hand car ends ClickCar.
	/// </summary>
	void OnTouchStart(GameObject g, Vector2 coordinates)
	{
		if (tutorialInProgress)
		{
			if (currentStep != TutorialSteps.ClickTill450)
			{
				ClickHand.SetActive(false);
				ShowHand.SetActive(false);
			}
			if (g == StatsController.Instance.carRight && currentStep == TutorialSteps.ClickCar)
			{
				IncreaseStepNow();
			}
		}
	}

	/// <summary>
	/// straight wins over scrolling. straight shows ShowHand; otherwise scrolling picks ScrollHand
	/// over ClickHand. Callers pass either WorldToScreenPoint results or the positions of UI
	/// elements.
	/// </summary>
	void SetHandPosition(Vector3 position, bool straight = false, bool scrolling = false)
	{
		if (straight)
		{

			ShowHand.transform.position = position;
			ShowHand.SetActive(true);
		}
		else if (!scrolling)
		{
			ClickHand.transform.position = position;
			ClickHand.SetActive(true);
		}
		else
		{
			ScrollHand.transform.position = position;
			ScrollHand.SetActive(true);
		}
	}

	/// <summary>
	/// Only stores the values. They take effect through the can* getters and only while the
	/// tutorial is in progress.
	/// </summary>
	void SetCans(bool camera, bool ui, bool car)
	{
		_canMoveCamera = camera;
		_canClickUI = ui;
		_canClickCar = car;
	}

	/// <summary>
	/// Sets the backing field directly rather than going through the stepDone setter. This makes
	/// the advance immediate, and it is what releases the wait at the end of the GoThroughTutorial
	/// loop.
	/// </summary>
	public void IncreaseStepNow()
	{
		_stepDone = true;
		currentStep++;
	}

	IEnumerator IncreaseStep()
	{
		yield return new WaitForSeconds(0.5f);
		IncreaseStepNow();
	}

	bool waitingForCamera = false;

	public bool waitingForCameraUp = false;

	/// <summary>
	/// Times a step out. The step is captured first, so if the player finishes it another way
	/// before howLong seconds pass, the timer does nothing. For example, Wait(60) at ExitedOffice
	/// advances only if the step is still ExitedOffice after 60 s, plus the 0.5 s delay from the
	/// stepDone setter.
	/// </summary>
	IEnumerator Wait(float howLong)
	{
		TutorialSteps step = currentStep;
		yield return new WaitForSeconds(howLong);
		if (step == currentStep)
		{
			stepDone = true;
		}
	}

	/// <summary>
	/// Each pass handles one step. It waits until the tutorial is shown and no modal or options
	/// panel is open, then runs the step's setup. Finally it yields until _stepDone is true, which
	/// only IncreaseStepNow sets, so the next pass sees the next step.
	/// </summary>
	IEnumerator GoThroughTutorial()
	{
		while (currentStep != TutorialSteps.End)
		{
			if (currentStep == TutorialSteps.End)
			{
				break;
			}

			while (!showTutorial)
			{
				yield return null;
			}

			// Holds the step until other dialogs close, so the step's own modal never opens on top
			// of them.
			while (ModalPanelController.Instance.modalPanelObject.activeSelf || optionsPanel.activeSelf)
			{
				yield return null;
			}

			// Defaults to a no-op so that steps which show a modal without their own callback
			// still have something to pass.
			UnityEngine.Events.UnityAction action = delegate { };

			if (fromSave && currentStep != TutorialSteps.Greetings)
			{
				fromSave = false;
				SetCans(false, false, false);
				ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_LETS_PICK_UP, null, action, action, 0, 0, null, -1, null, 0.99f);
				while (ModalPanelController.Instance.modalPanelObject.activeSelf)
				{
					yield return null;
				}
			}

			// Clears any true left over from the previous advance; otherwise the final wait would
			// end the new step at once.
			stepDone = false;
			switch (currentStep)
			{
				// The decline handler turns the tutorial off. Its stepDone = true still advances
				// past Greetings after 0.5 s, and the loop then idles at the showTutorial wait
				// until the player turns the tutorial back on. action goes in the slot that other
				// steps leave null, and actionNo fills both slots that other steps give to action.
				case TutorialSteps.Greetings:
					SetCans(false, false, false);
					action = delegate {
						stepDone = true;
					};
					UnityEngine.Events.UnityAction actionNo = delegate {
						ToggleShowTutorial(false);
						stepDone = true;
						UpdateUI();
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_GREETINGS, action, actionNo, actionNo, 0, 0, LanguageController.Instance.INGAME_NO, -1, null, 0.99f);
					break;
				case TutorialSteps.ClickGarage:
					CameraMoveController.Instance.SetGarageCameraPosition();
					SetCans(false, false, false);
					// The hand and the camera wait are only armed after the modal is dismissed.
					// The step ends on the next camera event through CameraAction.
					action = delegate {
						waitingForCamera = true;
						SetHandPosition(Camera.main.WorldToScreenPoint(BuildingModelController.Instance.garages[0].transform.position));
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_CLICK_GARAGE, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.ClickCar:
					SetCans(false, false, true);
					action = delegate {
						SetHandPosition(Camera.main.WorldToScreenPoint(StatsController.Instance.carRight.transform.position));
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_CLICK_CAR, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.YouEarned:
					// Short pause before the modal opens. The hand then points at the research
					// points text while the modal is up.
					yield return new WaitForSeconds(0.75f);
					SetCans(false, false, false);
					action = delegate {
						stepDone = true;
						ShowHand.SetActive(false);
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_YOU_EARNED, null, action, action, 0, 0, null, -1, null, 0.99f);
					SetHandPosition(UIController.Instance.ResearchPointsText.transform.position, true);
					break;
				case TutorialSteps.ClickTill450:
					SetCans(false, false, true);
					// Captured before garageRewardUsed is set below, so the callback still sees
					// whether this is the first visit. Update ends the step once research points
					// reach 450.
					bool giveReward = !garageRewardUsed;
					action = delegate {
						ShowHand.SetActive(false);
						SetHandPosition(Camera.main.WorldToScreenPoint(StatsController.Instance.carRight.transform.position));
						if (giveReward)
						{
							// The floating gain pays the 400 when it lands, so it is paid once.
							UIController.Instance.PlusTexts.GetObject(new Vector2(Camera.main.pixelWidth / 2, Camera.main.pixelHeight / 2), 400, true);
						}
					};
					// The reward figure shown in the modal is 0 on a replay, which matches the
					// callback paying nothing.
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_CLICK_TILL_450, null, action, action, (garageRewardUsed) ? 0: 400, 0, null, -1, null, 0.99f);
					garageRewardUsed = true;
					SetHandPosition(UIController.Instance.MoneyText.transform.position, true);
					break;
				case TutorialSteps.BuyPart:
					// Only UI clicks are allowed, so the player can open the car upgrades panel.
					// Update then keeps the hand on the tires button, and OnPartLevelChanged ends
					// the step.
					SetCans(false, true, false);
					action = delegate {
						SetHandPosition(AnimationController.Instance.CarUpgradesButtonNormal.transform.position);
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_BUY_PART, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.ScrollToSeeParts:
					ClickHand.SetActive(false);
					SetCans(false, false, false);
					action = delegate {
						ShowHand.SetActive(false);
						SetHandPosition(UIController.Instance.FTires.transform.position, false, true);
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_SCROLL_TO_SEE_PARTS, null, action, action, 0, 0, null, -1, null, 0.99f);
					SetHandPosition(UIController.Instance.ResearchPointsPerSecondText.transform.position, true);
					break;
				case TutorialSteps.ClickGarageButton:
					// Waits 1 s before the modal. Update ends the step as soon as the garage
					// upgrades panel is open and not hidden.
					yield return new WaitForSeconds(1f);
					SetCans(false, true, false);
					action = delegate {
						SetHandPosition(AnimationController.Instance.GarageUpgradesButtonNormal.transform.position);
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_CLICK_GARAGE_BUTTON, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.GarageDescription:
					yield return new WaitForSeconds(0.5f);
					ClickHand.SetActive(false);
					SetCans(false, false, false);
					// Unlocks all input after the description and arms the camera wait, so the
					// player leaving by moving the camera ends the step.
					action = delegate {
						SetCans(true, true, true);
						waitingForCamera = true;
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_GARAGE_DESCRIPTION, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.LetsSeeYourOffice:
					ClickHand.SetActive(false);
					SetCans(false, false, false);
					// Advances itself and moves the camera to the office. ClickOffice then arms
					// the camera wait that ends it.
					action = delegate {
						stepDone = true;
						CameraMoveController.Instance.SetOfficeCameraPosition();
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_LETS_SEE_YOUR_OFFICE, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				// No modal for this step; the player is pointed at the first office, and the
				// resulting camera move ends the step.
				case TutorialSteps.ClickOffice:
					yield return new WaitForSeconds(0.5f);
					SetCans(false, true, false);
					SetHandPosition(Camera.main.WorldToScreenPoint(BuildingModelController.Instance.offices[0].transform.position));
					waitingForCamera = true;
					break;
				case TutorialSteps.OfficeDescription:
					SetCans(false, true, false);
					yield return new WaitForSeconds(0.5f);
					// Calls IncreaseStepNow directly, so the advance to ClickSponsors has no 0.5 s
					// delay. The hand then moves to the sponsors button, where Update waits for
					// that panel to open.
					action = delegate {
						IncreaseStepNow();
						SetHandPosition(AnimationController.Instance.SponsorsButtonNormal.transform.position);
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_OFFICE_DESCRIPTION, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				// Nothing to show; only UI clicks are allowed, and Update ends the step when the
				// sponsor upgrades panel is open.
				case TutorialSteps.ClickSponsors:
					SetCans(false, true, false);
					break;
				case TutorialSteps.SponsorsDescription:
					ClickHand.SetActive(false);
					yield return new WaitForSeconds(0.5f);
					action = delegate {
						IncreaseStepNow();
						SetHandPosition(AnimationController.Instance.HireButtonNormal.transform.position);
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_SPONSORS_DESCRIPTION, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.ClickHire:
					SetCans(false, true, false);
					break;
				case TutorialSteps.HireDescription:
					ClickHand.SetActive(false);
					yield return new WaitForSeconds(0.5f);
					// Points at the upper middle of the screen, at three quarters of the pixel
					// height, and arms the camera wait, so moving the camera away from the office
					// ends the step.
					action = delegate {
						SetCans(true, true, true);
						SetHandPosition(new Vector3(Camera.main.pixelWidth / 2, Camera.main.pixelHeight * 3 / 4));
						waitingForCamera = true;
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_HIRE_DESCRIPTION, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.ExitedOffice:
					ClickHand.SetActive(false);
					SetCans(true, true, true);
					// Reuses the local declared in ClickTill450, since all switch sections share
					// one scope. The 500 reward is paid once. Wait(60) ends the step by itself if
					// the player does nothing else for a minute.
					giveReward = !officeRewardUsed;
					action = delegate {
						SetCans(true, true, true);
						if (giveReward)
						{
							UIController.Instance.PlusTexts.GetObject(new Vector2(Camera.main.pixelWidth / 2, Camera.main.pixelHeight / 2), 500, true);
						}
						StartCoroutine(Wait(60));
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_EXITED_OFFICE, null, action, action, (officeRewardUsed) ? 0: 500, 0, null, -1, null, 0.99f);
					officeRewardUsed = true;
					break;
				case TutorialSteps.LetsSeeAero:
					SetCans(false, false, false);
					// If the camera is not up, input is briefly opened for OnNewStep subscribers
					// and then closed, and a camera event ends the step. If it is already up, the
					// step advances on its own.
					action = delegate {
						if (!CameraMoveController.Instance.IsCameraUp)
						{
							_canMoveCamera = true;
							OnNewStep();
							_canMoveCamera = false;
							waitingForCamera = true;
						}
						else
						{
							stepDone = true;
						}
					};
					// Waits again because a modal can still be open at this point; a second Choice
					// would otherwise be shown over it.
					while (ModalPanelController.Instance.modalPanelObject.activeSelf)
					{
						yield return null;
					}
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_LETS_SEE_AERO, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.ClickAero:
					// Moves the camera first and waits 1 s before pointing at the first wind
					// tunnel. The hand position is then computed from where the camera ended up.
					CameraMoveController.Instance.SetAeroCameraPosition();
					yield return new WaitForSeconds(1f);
					SetCans(false, true, false);
					SetHandPosition(Camera.main.WorldToScreenPoint(BuildingModelController.Instance.windTunnels[0].transform.position));
					waitingForCamera = true;
					break;
				case TutorialSteps.AeroDescription:
					yield return new WaitForSeconds(0.5f);
					SetCans(false, false, false);
					// Same exit pattern as HireDescription: input unlocked, hand at three quarters
					// height, and a camera move ends the step.
					action = delegate {
						SetCans(true, true, true);
						SetHandPosition(new Vector3(Camera.main.pixelWidth / 2, Camera.main.pixelHeight * 3 / 4));
						waitingForCamera = true;
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_AERO_DESCRIPTION, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.ExitedAero:
					ClickHand.SetActive(false);
					SetCans(false, false, false);
					action = delegate {
						stepDone = true;
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_EXITED_AERO, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.LetsSeePaintAndDyno:
					SetCans(false, false, false);
					CameraMoveController.Instance.SetPaintCameraPosition();
					yield return new WaitForSeconds(0.5f);
					action = delegate {
						stepDone = true;
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_LETS_SEE_PAINT_AND_DYNO, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.PaintDescription:
					SetCans(false, false, false);
					// Switches the camera to the dyno before advancing, so DynoDescription opens
					// on that view.
					action = delegate {
						CameraMoveController.Instance.SetDynoCameraPosition();
						stepDone = true;
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_PAINT_DESCRIPTION, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.DynoDescription:
					SetCans(false, false, false);
					// Unlocks input and starts a 30 s timer, so the step ends after half a minute
					// unless something else advances it first.
					action = delegate {
						CameraMoveController.Instance.SetDynoCameraPosition();
						SetCans(true, true, true);
						StartCoroutine(Wait(30));
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_DYNO_DESCRIPTION, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.LetsSeeShop:
					SetCans(false, false, false);
					action = delegate {
						if(!CameraMoveController.Instance.IsCameraUp)
						{
							_canMoveCamera = true;
							OnNewStep();
							_canMoveCamera = false;
							waitingForCamera = true;
						}
						else
						{
							stepDone = true;
						}
					};
					while (ModalPanelController.Instance.modalPanelObject.activeSelf)
					{
						yield return null;
					}
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_LETS_SEE_SHOP, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.ClickShop:
					CameraMoveController.Instance.SetShopCameraPosition();
					SetCans(false, true, false);
					yield return new WaitForSeconds(1f);
					SetHandPosition(Camera.main.WorldToScreenPoint(Shop.transform.position));
					waitingForCamera = true;
					break;
				case TutorialSteps.ShopDescription:
					SetCans(false, true, false);
					action = delegate {
						// Unlocks camera and UI but keeps car clicks off while the player is sent
						// out of the shop by moving the camera.
						SetCans(true, true, false);
						SetHandPosition(new Vector3(Camera.main.pixelWidth / 2, Camera.main.pixelHeight * 3 / 4));
						waitingForCamera = true;
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_SHOP_DESCRIPTION, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.ExitedShop:
					ClickHand.SetActive(false);
					SetCans(false, false, false);
					action = delegate {
						stepDone = true;
						CameraMoveController.Instance.SetGarageCameraPosition();
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_EXITED_SHOP, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.UpgradeGarage:
					yield return new WaitForSeconds(0.5f);
					// The 1000 reward is paid once, and a replay uses the _2 text with a zero
					// reward figure. Update ends the step once the garage reaches level 50.
					giveReward = !twoCarsRewardUsed;
					SetCans(false, false, false);
					action = delegate {
						if (giveReward)
						{
							UIController.Instance.PlusTexts.GetObject(new Vector2(Camera.main.pixelWidth / 2, Camera.main.pixelHeight / 2), 1000, true);
						}
						SetCans(true, true, true);
					};
					if (twoCarsRewardUsed)
					{
						ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_UPGRADE_GARAGE_2, null, action, action, 0, 0, null, -1, null, 0.99f);
					}
					else
					{
						ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_UPGRADE_GARAGE, null, action, action, 1000, 0, null, -1, null, 0.99f);
					}
					twoCarsRewardUsed = true;
					break;
				case TutorialSteps.UpgradedGarage:
					SetCans(false, false, false);
					// From this step on, canDrive is true. Update ends the step when the drive
					// offer panel appears.
					yield return new WaitForSeconds(2.5f);
					action = delegate {
						SetCans(true, true, true);
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_UPGRADED_GARAGE, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.OfferedDrive:
					// Locks all drive buttons, then after the modal enables only Yes. The step
					// ends when the game state becomes CountdownToRace.
					SetCans(false, false, false);
					SetDriveButtons(false, false);
					yield return new WaitForSeconds(1f);
					action = delegate {
						SetDriveButtons(false, true);
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_OFFERED_DRIVE, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.ClickedDrive:
					// Reverses the buttons from the previous step: No and Cancel become clickable
					// and Yes is disabled.
					SetDriveButtons(true, false);
					SetHandPosition(UIController.Instance.GoalProgressBar.transform.position, true);
					action = delegate {
						stepDone = true;
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_CLICKED_DRIVE, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.DriveTutorial1:
					SetHandPosition(UIController.Instance.CarProgressBar.transform.position, true);
					action = delegate {
						stepDone = true;
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_DRIVE_TUTORIAL_1, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.DriveTutorial2:
					ShowHand.SetActive(false);
					action = delegate {
						stepDone = true;
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_DRIVE_TUTORIAL_2, null, action, action, 0, 0, null, -1, null, 0.99f);
					break;
				// No setup; Update ends the step when the game state becomes DriveFromRace.
				case TutorialSteps.Drive:
					break;
				case TutorialSteps.DriveEnded:
					yield return new WaitForSeconds(3f);
					SetCans(false, false, false);
					// A failed drive pays 100000 and a successful one pays nothing. The same value
					// is shown in the modal and paid by the callback.
					double reward = (driveSucceeded) ? 0 : 100000;
					action = delegate {
						SetCans(true, true, true);
						stepDone = true;
						if (!driveSucceeded) {
							UIController.Instance.PlusTexts.GetObject(new Vector2(Camera.main.pixelWidth / 2, Camera.main.pixelHeight / 2), reward, true);
						}
					};
					string text = driveSucceeded ? LanguageController.Instance.TUTORIAL_DRIVE_ENDED_SUCCESS : LanguageController.Instance.TUTORIAL_DRIVE_ENDED_NO_SUCCESS;
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, text, null, action, action, reward, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.TutorialEnded:
					SetCans(false, false, false);
					// Pays one minute of income, with the tap rate counted at five per second. For
					// example, rpps 10 and rppt 2 give (10 + 2 * 5) * 60 = 1200.
					reward = (MoneyController.Instance.rpps + MoneyController.Instance.rppt * 5) * 60;
					action = delegate {
						SetCans(true, true, true);
						stepDone = true;
						UIController.Instance.PlusTexts.GetObject(new Vector2(Camera.main.pixelWidth / 2, Camera.main.pixelHeight / 2), reward, true);
					};
					ModalPanelController.Instance.Choice(LanguageController.Instance.TUTORIAL_TITLE, LanguageController.Instance.TUTORIAL_TUTORIAL_ENDED, null, action, action, reward, 0, null, -1, null, 0.99f);
					break;
				case TutorialSteps.End:
					SetCans(true, true, true);
					break;
			}
			while (!stepDone)
			{
				yield return null;
			}
		}
		// Runs once the loop reaches End; the toggle then shows the final state and becomes
		// non-interactive.
		UpdateUI();
	}

	/// <summary>
	/// noButtons drives both No and Cancel together, and yesButton drives Yes on its own.
	/// </summary>
	void SetDriveButtons(bool noButtons, bool yesButton)
	{
		DriveCancelButton.interactable = noButtons;
		DriveNoButton.interactable = noButtons;
		DriveYesButton.interactable = yesButton;
	}

	public Toggle TutorialOptionsToggle;
	/// <summary>
	/// Turning off hides every hand and frees all input. Turning on during the first 100 frames
	/// sets the flag directly. After that, if the camera is down, the step is rewound to its
	/// section start and the tutorial stays hidden until OnCameraUp; otherwise the flag is set at
	/// once.
	/// </summary>
	public void ToggleShowTutorial(bool isOn)
	{
		if (!isOn)
		{
			showTutorial = isOn;
			_stepDone = false;
			ClickHand.SetActive(false);
			ShowHand.SetActive(false);
			ScrollHand.SetActive(false);
			SetCans(true, true, true);
		}
		else if (Time.frameCount > 100)
		{
			if (CameraMoveController.Instance.IsCameraDown)
			{
				SetCurrentStep();
				waitingForCameraUp = true;
			}
			else
			{
				showTutorial = isOn;
			}
		}
		else
		{
			showTutorial = isOn;
		}
	}

	void Update()
	{
		// Polls the steps that end on game state rather than on a modal or event. Each condition
		// calls IncreaseStepNow, so the advance has no delay.
		if (tutorialInProgress)
		{

		    // A separate if rather than part of the chain below: ClickTill450 ends once research
		    // points reach 450.
		    if (currentStep == TutorialSteps.ClickTill450)
		    {
		        if (MoneyController.Instance.researchPoints >= 450)
		        {
		            IncreaseStepNow();
		            ClickHand.SetActive(false);
		        }
		    }
		    if (currentStep == TutorialSteps.BuyPart)
		    {
		        if (UIController.Instance.CarAndGaragePanel.activeSelf && !AnimationController.Instance.CarUpgradesPanelAnimator.GetBool("isHidden"))
		        {
		            // The hand follows the tires button every frame while the car upgrades panel
		            // is open; the step itself ends when the front tires level changes.
		            SetHandPosition(UIController.Instance.FTiresButton.transform.position);
		        }
		    }
		    else if (currentStep == TutorialSteps.ClickGarageButton)
		    {
		        if (UIController.Instance.CarAndGaragePanel.activeSelf &&
		            !AnimationController.Instance.GarageUpgradesPanelAnimator.GetBool("isHidden"))
		        {
		            IncreaseStepNow();
		        }
		    }
		    else if (currentStep == TutorialSteps.ClickSponsors)
		    {
		        if (UIController.Instance.OfficePanel.activeSelf &&
		            !AnimationController.Instance.SponsorUpgradesPanelAnimator.GetBool("isHidden"))
		        {
		            IncreaseStepNow();
		        }
		    }
		    else if (currentStep == TutorialSteps.ClickHire)
		    {
		        if (UIController.Instance.OfficePanel.activeSelf &&
		            !AnimationController.Instance.HireUpgradesPanelAnimator.GetBool("isHidden"))
		        {
		            IncreaseStepNow();
		        }
		    }
		    else if (currentStep == TutorialSteps.UpgradeGarage)
		    {
		        // Level 50 is the target of the UpgradeGarage step.
		        if (StateController.Instance.Garage.Level >= 50)
		        {
		            IncreaseStepNow();
		        }
		    }
		    else if (currentStep == TutorialSteps.UpgradedGarage)
		    {
		        if (UIController.Instance.DriveOfferPanel.activeSelf)
		        {
		            IncreaseStepNow();
		        }
		    }
		    else if (currentStep == TutorialSteps.OfferedDrive)
		    {
		        if (GameController.Instance.gameState == GameState.CountdownToRace)
		        {
		            IncreaseStepNow();
		        }
		    }
		    else if (currentStep == TutorialSteps.Drive)
		    {
		        if (GameController.Instance.gameState == GameState.DriveFromRace)
		        {
		            IncreaseStepNow();
		        }
		    }
		}
	}

	/// <summary>
	/// Mirrors showTutorial onto the options toggle. Once the tutorial has ended, the toggle is
	/// locked so it cannot be restarted.
	/// </summary>
	void UpdateUI()
	{
		TutorialOptionsToggle.isOn = showTutorial;
		if (currentStep == TutorialSteps.End)
		{
			TutorialOptionsToggle.interactable = false;
		}
	}
}
