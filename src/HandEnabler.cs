/*
 * Each enable shows the four hands one by one, 0.25 s apart, finishing after 0.75 s; disabling
 * hides all four.
 */
using System.Collections;
using UnityEngine;

public class HandEnabler : MonoBehaviour
{
    public GameObject hand1, hand2, hand3, hand4;

    void OnEnable()
    {
        StartCoroutine(EnableHands());
    }

    void OnDisable()
    {
        hand1.SetActive(false);
        hand2.SetActive(false);
        hand3.SetActive(false);
        hand4.SetActive(false);
    }

    IEnumerator EnableHands()
    {
        hand1.SetActive(true);

        yield return new WaitForSeconds(0.25f);

        hand2.SetActive(true);

        yield return new WaitForSeconds(0.25f);

        hand3.SetActive(true);

        yield return new WaitForSeconds(0.25f);

        hand4.SetActive(true);
    }
}
