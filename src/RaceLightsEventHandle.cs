/*
 * LightsEnded puts the game into the Race state and hides this object.
 */
using UnityEngine;

public class RaceLightsEventHandle : MonoBehaviour
{
    public void LightsEnded()
    {
        GameController.Instance.gameState = GameState.Race;

        gameObject.SetActive(false);
    }
}
