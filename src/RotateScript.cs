using UnityEngine;

public class RotateScript : MonoBehaviour
{
    public Vector3 speed = new Vector3(0, 100, 0);

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Scaled by deltaTime, so speed is in degrees per second.
        transform.Rotate(speed * Time.deltaTime);
    }
}
