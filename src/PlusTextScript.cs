/*
 * A pooled plus-text that flies from its spawn point to the RP or money counter while shrinking.
 * When the flight ends, the text returns to the pool, flashes the counter and credits pointsToAdd.
 */
using UnityEngine;

public class PlusTextScript : MonoBehaviour
{
    public GameObject wrench, dollar;
    public bool rp = true;

    float current = 0;
    private Vector3 startPosition;
    private Vector3 deltaPosition;
    /// <summary>
    /// Added to a scale of one, this shrinks the text to 0.2 by the end.
    /// </summary>
    private Vector3 deltaScale = new Vector3(-0.8f, -0.8f, -0.8f);
    public double pointsToAdd = 0;

    /// <summary>
    /// Flight duration in seconds; the quintic ease has covered only 1/32 of the path at its
    /// midpoint.
    /// </summary>
    float total = 0.75f;

    void OnEnable()
    {
        wrench.SetActive(rp);
        dollar.SetActive(!rp);

        startPosition = transform.position;
        // The offset to the target counter is captured at enable time, so the counter moving later
        // does not change the path.
        deltaPosition = (rp ? UIController.Instance.ResearchPointsText.transform.position : UIController.Instance.MoneyPerSecondText.transform.position) - transform.position;

        transform.localScale = Vector3.one;
    }

    void Update()
    {
        transform.localScale = Statics.Ease_In_Quintic(current, total, Vector3.one, deltaScale);
        transform.position = Statics.Ease_In_Quintic(current, total, startPosition, deltaPosition);

        current += Time.deltaTime;

        if (current >= total)
        {
            // current is reset here rather than in OnEnable, so the next use from the pool starts
            // from zero.
            current = 0;

            // Deactivation does not stop this Update, so the flash and the credit below still run
            // in this same frame.
            UIController.Instance.PlusTexts.DestroyObject(gameObject);

            if (rp)
            {
                UIController.Instance.FlashResearchPointsText();
            }
            else
            {
                UIController.Instance.FlashMoneyText();
            }

            MoneyController.Instance.AddTapPoints(pointsToAdd, rp);
        }
    }
}
