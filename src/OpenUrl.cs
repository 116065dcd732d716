/*
 * OpenCustomURL opens the URL field through Application.OpenURL.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour
{
    public string URL;

    public void OpenCustomURL()
    {
        Application.OpenURL(URL);
    }
}
