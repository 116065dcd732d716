/*
 * Applies inspector graphics settings at startup. Awake optionally caps the frame rate, and Start
 * makes the shadow toggle match the stored flag and applies it through ShowShadows, which can also
 * be called later.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicsController : MonoBehaviour
{

    public bool limitFPS;
    public int FPSlimit;
    public bool showShadows;
    public Toggle ShadowsOption;

    #region Singleton

    private static GraphicsController _instance;
    public static GraphicsController Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<GraphicsController>();
            }
            return GraphicsController._instance;
        }
    }

    #endregion

    void Awake()
    {
        if (limitFPS)
        {
            // Unity ignores targetFrameRate while vSync is on, so vSync is turned off before the
            // cap is set.
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = FPSlimit;
        }
    }
    // Use this for initialization
    void Start()
    {
        ShadowsOption.isOn = showShadows;
        ShowShadows(showShadows);
    }

    /// <summary>
    /// Shadows are turned off by setting the shadow distance to zero rather than by changing
    /// lights, and the flag is kept in step.
    /// </summary>
    public void ShowShadows(bool show)
    {
        QualitySettings.shadowDistance = show ? 2000 : 0;
        showShadows = show;
    }
}
