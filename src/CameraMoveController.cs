using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// Moves the main camera: down onto a building, up back to the overview, along the overview to a
/// building, to the race view and back. IsCameraUp and IsCameraDown are true only at rest.
/// </summary>
public class CameraMoveController : MonoBehaviour {

	// Overview positions, each showing one building from the overview height.
	public Vector3 garageCameraPosition;
	public Vector3 officeCameraPosition;
	public Vector3 aeroCameraPosition;
	public Vector3 paintCameraPosition;
	public Vector3 dynoCameraPosition;
	public Vector3 shopCameraPosition;
	public float moveDuration = 1f;
	public float panDuration = 0.5f;
	public RotateScript twirlComponent;
	public float twirlDuration = 1f;

	private static CameraMoveController _instance;
	public static CameraMoveController Instance {
		get {
			if (!_instance) {
				_instance = FindObjectOfType <CameraMoveController> ();
			}
			return _instance;
		}
	}

	public delegate void OnCameraEvent ();
	public event OnCameraEvent OnCameraUp;
	public event OnCameraEvent OnCameraDown;
	public event OnCameraEvent OnCameraGoingUp;

	public bool goingUp = false;
	public bool playingTween = false;
	public bool canMove = true;
	public Vector3 sourcePosition;

	bool goingDown = false;
	// Where the camera is or is heading: on a building, in the race view, else over the map.
	bool onBuilding = false;
	bool driving = false;
	Vector3 sourceRotation;
	Vector3 startPosition;
	Vector3 startRotation;
	Tweener moveTween;
	Tweener rotateTween;

	public bool IsCameraUp {
		get {
			return !onBuilding && !driving && !playingTween;
		}
	}
	public bool IsCameraDown {
		get {
			return onBuilding && !playingTween;
		}
	}
	public Vector3 cameraPosition {
		get {
			return sourcePosition;
		}
	}
	public Vector3 cameraRotation {
		get {
			return sourceRotation;
		}
	}

	void Awake () {
		startPosition = transform.position;
		startRotation = transform.eulerAngles;
		ResetPosition ();
		if (twirlComponent != null) {
			twirlComponent.enabled = false;
		}
	}

	public void GoUp () {
		if (goingUp && playingTween) {
			return;
		}
		SetCameraPosition (sourcePosition, sourceRotation, false, true, false, -1);
	}

	/// <summary>
	/// goingDown ends on a building with OnCameraDown, goingUp ends over the map with OnCameraUp;
	/// with neither the camera keeps its place (a close-up) and no event is raised.
	/// </summary>
	public void SetCameraPosition (Vector3 position, Vector3 rotation, bool goingDown, bool goingUp, bool customDuration, float duration) {
		// A close-up asked for while the camera is not on a building (on its way up or over the
		// map) is dropped, so the camera stays over the map.
		if (!goingDown && !goingUp && !onBuilding) {
			return;
		}
		this.goingDown = goingDown;
		this.goingUp = goingUp;
		if (goingDown) {
			onBuilding = true;
		}
		if (goingUp) {
			onBuilding = false;
			driving = false;
		}
		Move (position, rotation, customDuration ? duration : moveDuration);
		if (goingUp && OnCameraGoingUp != null) {
			OnCameraGoingUp ();
		}
	}

	public void SetGarageCameraPosition () {
		Pan (garageCameraPosition);
	}
	public void SetOfficeCameraPosition () {
		Pan (officeCameraPosition);
	}
	public void SetAeroCameraPosition () {
		Pan (aeroCameraPosition);
	}
	public void SetPaintCameraPosition () {
		Pan (paintCameraPosition);
	}
	public void SetDynoCameraPosition () {
		Pan (dynoCameraPosition);
	}
	public void SetShopCameraPosition () {
		Pan (shopCameraPosition);
	}

	/// <summary>
	/// Makes position the overview. Away from the map only the next GoUp goes there; a GoUp under
	/// way is redirected and still ends with OnCameraUp.
	/// </summary>
	void Pan (Vector3 position) {
		sourcePosition = position;
		if (!onBuilding && !driving) {
			Move (position, sourceRotation, panDuration);
		}
	}

	public void SetDriveCamera (bool drive) {
		driving = drive;
		if (drive) {
			Move (GameController.Instance.raceCameraPosition, GameController.Instance.raceCameraRotation, moveDuration);
		} else {
			Move (sourcePosition, sourceRotation, moveDuration);
		}
	}

	/// <summary>
	/// The scene's start pose becomes the overview again.
	/// </summary>
	public void ResetPosition () {
		sourcePosition = startPosition;
		sourceRotation = startRotation;
	}

	public void GoToStartPosition () {
		ResetPosition ();
		Move (sourcePosition, sourceRotation, moveDuration);
	}

	public void StartTwirl () {
		StartCoroutine (Twirl ());
	}

	IEnumerator Twirl () {
		Vector3 rotation = twirlComponent.transform.eulerAngles;
		twirlComponent.enabled = true;
		yield return new WaitForSeconds (twirlDuration);
		twirlComponent.enabled = false;
		twirlComponent.transform.DORotate (rotation, panDuration).SetEase (Ease.InOutQuad);
	}

	void Move (Vector3 position, Vector3 rotation, float duration) {
		if (moveTween != null) {
			moveTween.Kill ();
			rotateTween.Kill ();
		}
		playingTween = true;
		canMove = false;
		// Both tweens last as long; the rotation is made first so it has arrived when the move
		// completes.
		rotateTween = transform.DORotate (rotation, duration).SetEase (Ease.InOutQuad);
		moveTween = transform.DOMove (position, duration).SetEase (Ease.InOutQuad).OnComplete (Arrived);
	}

	void Arrived () {
		moveTween = null;
		rotateTween = null;
		playingTween = false;
		canMove = true;
		if (goingUp) {
			goingUp = false;
			if (OnCameraUp != null) {
				OnCameraUp ();
			}
		} else if (goingDown) {
			goingDown = false;
			if (OnCameraDown != null) {
				OnCameraDown ();
			}
		}
	}
}
