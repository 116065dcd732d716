/*
 * Handles selecting one building in the scene and focusing the camera on it. A touch on this
 * building's collider while the camera is up marks the building as selected, shows its panel,
 * moves the camera to the stored pose and fades the listed objects' opacity down. Camera events
 * then drive the rest of the visit: arriving down slides out the building UI, going up hides the
 * panel, restores opacity and may send the car back from Paint or Dyno, and arriving up clears the
 * selection. The clickedThisBuilding flag gates every handler, so that only the selected building
 * reacts to these events.
 */
using System.Collections;
using UnityEngine;

public class ClickHandle : MonoBehaviour
{
    /// <summary>
    /// Target camera pose handed to SetCameraPosition when this building is selected.
    /// </summary>
    public Vector3 cameraPosition;
    public Vector3 cameraRotation;
    public Buildings building = Buildings.Teams;
    /// <summary>
    /// Each entry must carry a MeshRenderer; the materials are cached in Awake.
    /// </summary>
    public GameObject[] objectsToFade;
    /// <summary>
    /// Acts as a speed factor, not a time: each frame closes deltaTime * fadeDuration * 8 of the
    /// remaining opacity gap. With 0.8 at 60 fps that is about 0.107 of the gap per frame, so
    /// larger values fade faster.
    /// </summary>
    public float fadeDuration = 0.8f;


    /// <summary>
    /// Direction of the last fade that started; Fade does nothing when asked for this same
    /// direction again.
    /// </summary>
    bool fadingOut = false;
    /// <summary>
    /// Set by a touch on this building and cleared in OnCameraUp; while it is false every handler
    /// below ignores the shared camera, touch and tutorial events.
    /// </summary>
    bool clickedThisBuilding = false;
    /// <summary>
    /// True once the camera has come down here with no part being shown; only then does a touch
    /// elsewhere send the camera back up.
    /// </summary>
    bool cameraFocus = false;
    /// <summary>
    /// Opacity used as the faded-out target; 1 is fully restored.
    /// </summary>
    private float alpha = 0.1f;
    Material[] objectsMaterialToFade;
    BoxCollider thisBoxCollider;
    bool showingPart = false;

    //Awake
    void Awake()
    {
        // The singletons used here must already exist when this Awake runs, because it subscribes
        // through their Instance properties.
        TutorialController.Instance.OnNewStep += OnNewStep;

        TouchControl.Instance.OnTouch += OnTouch;

        CameraMoveController.Instance.OnCameraDown += OnCameraDown;
        CameraMoveController.Instance.OnCameraUp += OnCameraUp;
        CameraMoveController.Instance.OnCameraGoingUp += OnCameraGoingUp;

        thisBoxCollider = GetComponent<BoxCollider>();

        //no need to null check
        if (objectsToFade.Length > 0)
        {
            // Renderer.material gives each renderer its own material instance, so changing
            // _Opacity affects only these objects.
            objectsMaterialToFade = new Material[objectsToFade.Length];
            for (int i = 0; i < objectsToFade.Length; i++)
            {
                objectsMaterialToFade[i] = objectsToFade[i].GetComponent<MeshRenderer>().material;
            }
        }
    }

    /// <summary>
    /// Any tutorial step change while this building is selected closes its panel and sends the
    /// camera back up.
    /// </summary>
    void OnNewStep()
    {
        if (clickedThisBuilding)
        {
            AnimationController.Instance.HideBuildingPanel(building);
            CameraMoveController.Instance.GoUp();
        }
    }

    void Start()
    {
        BuildingModelController.Instance.OnBuildingChangeStart += OnBuildingChangeStart;
        BuildingModelController.Instance.OnBuildingShown += OnBuildingShown;

        CarModelController.Instance.OnPartChangeStart += OnPartChangeStart;
        CarModelController.Instance.OnPartShown += OnPartShown;

        TouchControl.Instance.OnTouchStart += OnTouchStart;

        TouchControl.Instance.OnBackButtonPressed += OnBackButtonPressed;
    }

    /// <summary>
    /// The first back press while the panel is open hides it. A second press, with the panel
    /// hidden, the camera down and the tutorial allowing camera moves, goes up, so leaving takes
    /// two presses.
    /// </summary>
    void OnBackButtonPressed()
    {
        if (clickedThisBuilding)
        {
            //Click back twice if panel is hidden
            if (AnimationController.Instance.ArePanelsHidden(building) && CameraMoveController.Instance.IsCameraDown &&
                TutorialController.Instance.canMoveCamera)
            {
                CameraMoveController.Instance.GoUp();
            }
            else
            {
                AnimationController.Instance.HideBuildingPanel(building);
            }
        }
    }

    /// <summary>
    /// A touch that starts on any object closes this building's panel if it is selected.
    /// </summary>
    void OnTouchStart(GameObject g, Vector2 coordinates)
    {
        if (g != null)
        {
            if (clickedThisBuilding)
            {
                AnimationController.Instance.HideBuildingPanel(building);
            }
        }
    }

    /// <summary>
    /// showingPart stays true between the start of a part change and its display, and it blocks
    /// OnCameraDown from sliding out the building UI.
    /// </summary>
    void OnPartChangeStart()
    {
        showingPart = true;
    }

    void OnPartShown()
    {
        showingPart = false;
    }

    /// <summary>
    /// The collider is off while a building model changes, so the building cannot be selected
    /// mid-change.
    /// </summary>
    void OnBuildingChangeStart()
    {
        if (thisBoxCollider != null)
        {
            thisBoxCollider.enabled = false;
        }
    }

    void OnBuildingShown()
    {
        if (thisBoxCollider != null)
        {
            thisBoxCollider.enabled = true;
        }
    }

    //Ovdje ulazimo kad kamera ide nazad
    void OnCameraUp()
    {
        // The camera is back up: the panel is hidden, the collider disabled at selection is
        // re-enabled, and both flags are reset so that the next touch starts a new visit.
        if (clickedThisBuilding)
        {
            UIController.Instance.ShowHidePanel(building, false);

            thisBoxCollider.enabled = true;

            clickedThisBuilding = false;
            cameraFocus = false;

        }
    }

    void OnCameraDown()
    {
        if (clickedThisBuilding)
        {
            // When a car part is being shown, the building UI is not slid out and cameraFocus
            // stays false.
            if (!showingPart)
            {
                UIController.Instance.SlideOutUIForBuilding(building);
                cameraFocus = true;
            }
        }
    }

    void OnCameraGoingUp()
    {
        if (clickedThisBuilding)
        {
            // Only Paint and Dyno move the car, and that return is skipped while a building model
            // is changing.
            if (building == Buildings.Paint || building == Buildings.Dyno)
            {
                if (!BuildingModelController.Instance.modelChanging)
                {
                    StartCoroutine(GetCarBack());
                }
            }

            AnimationController.Instance.HideBuildingPanel(building);

            // Fade is started by name so that StopCoroutine("Fade") in OnTouch can interrupt it.
            StartCoroutine("Fade", false);
        }
    }

    IEnumerator GetCarBack()
    {
        // For Paint, the car returns only when a paint drive is possible and no in-app purchase is
        // running. The paint is cancelled and the car stops rotating before the state change.
        if (clickedThisBuilding && building == Buildings.Paint && StateController.Instance.CanDriveToPaint && !IAPController.Instance.buying)
        {
            StateController.Instance.CancelPaint();

            CarMoveController.Instance.StopRotating();

            // The duration of the first paint particle system sets both the rotate-back time and
            // the wait before DriveFromPaint is set.
            float wait = ParticlesController.Instance.carPaintParticles1[0].duration;

            // Outside the Menu state there is no rotate-back or wait, and the state switches at
            // once.
            if (GameController.Instance.gameState == GameState.Menu)
            {
                CarMoveController.Instance.RotateBack(wait);

                yield return new WaitForSeconds(wait);
            }

            GameController.Instance.gameState = GameState.DriveFromPaint;
        }

        else if (clickedThisBuilding && building == Buildings.Dyno && StateController.Instance.CanDriveToDyno && !IAPController.Instance.buying)
        {
            // Dyno has no rotate-back; the drive back starts immediately.
            GameController.Instance.gameState = GameState.DriveFromDyno;
        }

    }

    //Kad se klikne bilo gdje na ekranu, ili se ide prema kameri
    void OnTouch(GameObject g, Vector2 coordinates)
    {
        // While focused, a touch on nothing or on the car sends the camera up, but only if it is
        // down, no race is running or starting, and the tutorial allows it. Any touch while
        // focused starts restoring opacity.
        if (cameraFocus)
        {
            if (g == null || g == CarMoveController.Instance.gameObject)
            {
                if (CameraMoveController.Instance.IsCameraDown && GameController.Instance.gameState != GameState.Race && GameController.Instance.gameState != GameState.DriveToRace &&
                    TutorialController.Instance.canMoveCamera)
                {
                    CameraMoveController.Instance.GoUp();
                }
            }

            StopCoroutine("Fade");
            StartCoroutine("Fade", false);
        }

        if (TutorialController.Instance.showTutorial)
        {
            // For tutorial steps from Ready up to but not including FourTabFour, building
            // selection is ignored; the focus handling above has already run.
            if (TutorialController.Instance.currentStep >= TutorialSteps.Ready && TutorialController.Instance.currentStep < TutorialSteps.FourTabFour)
            {
                return;
            }
        }

        // Selection needs a touch on this exact object while the camera is fully up, so touches
        // during a camera move do nothing.
        if (g == gameObject && CameraMoveController.Instance.IsCameraUp)
        {
            // In the tutorial, touching Aero right after ExitedOffice advances the step to
            // ClickAero and marks it done.
            if (TutorialController.Instance.showTutorial && TutorialController.Instance.currentStep == TutorialSteps.ExitedOffice &&
                building == Buildings.Aero)
            {
                TutorialController.Instance.currentStep = TutorialSteps.ClickAero;
                TutorialController.Instance.stepDone = true;
            }

            CameraMoveController.Instance.goingUp = false;
            clickedThisBuilding = true;

            // For Paint and Dyno, the drive state is set only when StateController allows that
            // drive; otherwise the building opens without moving the car.
            if (building == Buildings.Paint && StateController.Instance.CanDriveToPaint)
            {
                GameController.Instance.gameState = GameState.DriveToPaint;
            }
            if (building == Buildings.Dyno && StateController.Instance.CanDriveToDyno)
            {
                GameController.Instance.gameState = GameState.DriveToDyno;
            }

            UIController.Instance.ShowHidePanel(building, true);

            CameraMoveController.Instance.SetCameraPosition(cameraPosition,
                                                             cameraRotation,
                                                             true,
                                                             false,
                                                             false,
                                                             -1);

            // Disabling the collider prevents re-selecting while focused; OnCameraUp turns it back
            // on.
            thisBoxCollider.enabled = false;

            // StopCoroutine by name only stops coroutines started by that name, so every Fade is
            // started by name.
            StopCoroutine("Fade");
            StartCoroutine("Fade", true);
        }
    }

    //from 0.1 (faded) to 1 (no fade)
    IEnumerator Fade(bool fadeOut)
    {
        // Restoring opacity is skipped while the tutorial blocks camera moves; fading out always
        // runs.
        if (!fadeOut && !TutorialController.Instance.canMoveCamera)
        {
            yield break;
        }

        if (objectsMaterialToFade != null)
        {
            if (fadingOut != fadeOut)
            {
                fadingOut = fadeOut;

                float target = fadeOut ? alpha : 1f;

                // The loop stops when the first material is within 0.01 of the target; the other
                // materials are not checked.
                while (Mathf.Abs(target - objectsMaterialToFade[0].GetFloat("_Opacity")) > 0.01f)
                {
                    foreach (var objMat in objectsMaterialToFade)
                    {
                        // Lerp toward the target gives an exponential approach: from 1 toward 0.1
                        // with a 0.107 step, the first frame lands near 0.904.
                        objMat.SetFloat("_Opacity", Mathf.Lerp(objMat.GetFloat("_Opacity"), target, Time.deltaTime * fadeDuration * 8));
                    }

                    yield return null;
                }
            }
        }
    }

    void Update()
    {
        // While Dyno is selected, the car is stopped, the Dyno model number is above 1 and two
        // cars are owned, the wheels and rollers are spun at 100 every frame.
        if (clickedThisBuilding && CarMoveController.Instance.speed == 0 && building == Buildings.Dyno)
        {
            if (StateController.Instance.Dyno.GetModelNumber() > 1)
            {
                if (StateController.Instance.HaveTwoCars)
                {
                    int spinSpeed = 100;

                    CarMoveController.Instance.SpinWheels(spinSpeed);

                    GameController.Instance.SpinRollers(spinSpeed);
                }
            }
        }
    }
}
