/*
 * Moves a pooled traffic car by a fixed vector each frame. When two cars touch, the faster one
 * eases down to the slower one's speed. Cars that leave the x range between the pool's spawn
 * points are deactivated and returned to the pool.
 */
using UnityEngine;

public class PublicCarMoveScript : MonoBehaviour
{
    public Vector3 speed;
    public bool slowDown = false;

    public Vector3 slowDownSpeed;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (slowDown)
        {
            // Each frame covers 2 * deltaTime of the gap to slowDownSpeed; braking ends once x is
            // within 0.1 of it.
            speed = Vector3.Lerp(speed, slowDownSpeed, 2 * Time.deltaTime);

            if (speed.x - slowDownSpeed.x < 0.1f)
            {
                slowDown = false;
            }
        }

        // Translate moves in local space and speed is not scaled by deltaTime, so the distance is
        // per frame.
        transform.Translate(speed);

        if (transform.position.x < PublicCarPoolController.Instance.spawnPositionBottomRight.x ||
            transform.position.x > PublicCarPoolController.Instance.spawnPositionTopRight.x)
        {
            gameObject.SetActive(false);

            PublicCarPoolController.Instance.Pool.Add(this);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        PublicCarMoveScript otherCar = other.GetComponent<PublicCarMoveScript>();

        // Only the x components decide which car slows; with equal speeds this car slows.
        if (otherCar.speed.x > speed.x)
        {
            otherCar.slowDown = true;
            otherCar.slowDownSpeed = speed;
        }
        else
        {
            slowDown = true;
            slowDownSpeed = otherCar.speed;
        }
    }
}
