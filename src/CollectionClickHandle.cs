/*
 * A touch on this object starts an endless per-frame pull toward the camera position plus
 * offsetPosition.
 */
using UnityEngine;

public class CollectionClickHandle : MonoBehaviour
{
    public bool moveToCamera = false;
    public float moveSpeed = 5f;
    public Vector3 offsetPosition = new Vector3(-50, -20, -50);

    void Start()
    {
        TouchControl.Instance.OnTouch += Instance_OnTouch;   
    }

    private void Instance_OnTouch(GameObject g, Vector2 coordinates)
    {
        if(g == gameObject)
        {
            // Nothing clears this flag, so the object keeps following the camera from then on.
            moveToCamera = true;
        }
    }

    void Update ()
    {
	    if(moveToCamera)
        {
            var target = CameraMoveController.Instance.transform.position + offsetPosition;
            // Change the actual position of the object to the lerped position
            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, target, moveSpeed * Time.deltaTime);
        }
    }
}
