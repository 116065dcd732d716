/*
 * Mirrors the z rotation and zeroes x and y, so 30 becomes -30.
 */
using UnityEngine;

public class HandRotator : MonoBehaviour
{
    public void Rotate()
    {
        transform.rotation = Quaternion.Euler(new Vector3(0, 0f, transform.rotation.eulerAngles.z * -1));
    }
}
