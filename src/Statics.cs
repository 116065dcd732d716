using UnityEngine;

public class Statics
{

    /// <summary>
    /// Quintic ease-in: c + d * (t/b)^5. At t = b/2 only 1/32 of d has been applied.
    /// </summary>
    public static Vector3 Ease_In_Quintic(float t, float b, Vector3 c, Vector3 d)
    {
        return d * (t /= b) * t * t * t * t + c;
    }
}
