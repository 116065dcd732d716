using UnityEngine;

public class Statics
{

    /// <summary>
    /// Quintic ease-in: start + change * (time/duration)^5. At time = duration/2 only 1/32 of change
    /// has been applied.
    /// </summary>
    public static Vector3 Ease_In_Quintic(float time, float duration, Vector3 start, Vector3 change)
    {
        return change * (time /= duration) * time * time * time * time + start;
    }
}
