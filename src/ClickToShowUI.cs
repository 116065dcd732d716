/*
 * Shows the every-day bonus dialog when this object is touched. The reward is logged to analytics
 * as an RP source, and a modal shows the welcome text with the days-in-a-row count. The object
 * then deactivates itself, so it responds once until it is re-enabled.
 */
using UnityEngine;
using GameAnalyticsSDK;
using UnityEngine.Events;

public class ClickToShowUI : MonoBehaviour
{
    void Start()
    {
        TouchControl.Instance.OnTouch += OnTouch;
    }

    void OnTouch(GameObject g, Vector2 coordinates)
    {
        if (g == gameObject)
        {
            // The reward is a double, so values above float.MaxValue are capped before the float
            // analytics call.
            float analyticsReward = GameController.Instance.everyDayBonusReward > float.MaxValue ? float.MaxValue : (float)GameController.Instance.everyDayBonusReward;
            PluginsController.Instance.RegisterCurrencyEvent(GAResourceFlowType.Source, "RP", analyticsReward, "ingame", "everyDayReward");
            // The same action serves both modal callbacks, so either choice spawns a plus-text
            // with the reward at the centre of the screen.
            UnityAction action = () => UIController.Instance.PlusTexts.GetObject(new Vector2(Camera.main.pixelWidth / 2, Camera.main.pixelHeight / 2), GameController.Instance.everyDayBonusReward);

            //Every day reward
            ModalPanelController.Instance.Choice(LanguageController.Instance.INGAME_WELCOME_AGAIN, string.Format(LanguageController.Instance.INGAME_ITS_ANOHTER_DAY , GameController.Instance.noOfDaysInARow), null,
               action, action, GameController.Instance.everyDayBonusReward, 0, LanguageController.Instance.INGAME_THANKS);

            gameObject.SetActive(false);
        }
    }

    void Update()
    {

    }
}
