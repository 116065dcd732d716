/*
 * Polls the left mouse button and Escape each frame and raises an event for each. For a press or a
 * release, it first raycasts from the main camera to find the object under the pointer.
 */
using UnityEngine;

/// <summary>
/// Reports presses (OnTouchStart) and releases (OnTouch) with the object under the pointer, null
/// over empty space, and the back key.
/// </summary>
public class TouchControl : MonoBehaviour {

	public delegate void OnTouchEvent (GameObject g, Vector2 coordinates);
	public event OnTouchEvent OnTouchStart;
	public event OnTouchEvent OnTouch;
	public delegate void OnBackButtonEvent ();
	public event OnBackButtonEvent OnBackButtonPressed;

	private static TouchControl _instance;
	public static TouchControl Instance {
		get {
			if (!_instance) {
				_instance = FindObjectOfType <TouchControl> ();
			}
			return _instance;
		}
	}

	void Update () {
		// On touch devices Unity reports the first touch as mouse button 0. The raycast runs only
		// when a handler is attached.
		if (Input.GetMouseButtonDown (0) && OnTouchStart != null) {
			OnTouchStart (GetTouchedObject (), Input.mousePosition);
		}
		if (Input.GetMouseButtonUp (0) && OnTouch != null) {
			OnTouch (GetTouchedObject (), Input.mousePosition);
		}
		// On Android, Unity reports the back button as Escape.
		if (Input.GetKeyDown (KeyCode.Escape) && OnBackButtonPressed != null) {
			OnBackButtonPressed ();
		}
	}

	GameObject GetTouchedObject () {
		RaycastHit hit;
		if (Physics.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit)) {
			return hit.collider.gameObject;
		}
		return null;
	}
}
