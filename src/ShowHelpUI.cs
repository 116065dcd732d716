/*
 * Opens a help dialog for the topic set in helpUI. It pairs a localized title with the matching
 * help text from LanguageController and passes both to the modal panel's Choice. Nothing is
 * remembered between calls, so ShowUI can run any number of times.
 */
using UnityEngine;

public class ShowHelpUI : MonoBehaviour {

    /// <summary>
    /// Set per instance in the Inspector; it decides which title and text ShowUI passes to the
    /// modal panel.
    /// </summary>
    public HelpUIs helpUI;

    public void ShowUI () {
		// Every case passes the title, the body, null as the third argument and two empty
		// delegates, so choosing either option runs no code here.
		switch (helpUI)
		{
			case HelpUIs.RP:
                ModalPanelController.Instance.Choice(LanguageController.Instance.INGAME_RESEARCH_POINTS, LanguageController.Instance.HELPUI_RESEARCH_POINTS, null, delegate { }, delegate { });
				break;
            case HelpUIs.Money:
                ModalPanelController.Instance.Choice(LanguageController.Instance.INGAME_MONEY, LanguageController.Instance.HELPUI_MONEY, null, delegate { }, delegate { });
                break;
            case HelpUIs.Garage:
                ModalPanelController.Instance.Choice(LanguageController.Instance.BUILDING_UPGRADES_GARAGE, LanguageController.Instance.HELPUI_GARAGE, null, delegate { }, delegate { });
                break;
            case HelpUIs.WindTunnel:
                ModalPanelController.Instance.Choice(LanguageController.Instance.BUILDING_UPGRADES_WIND_TUNNEL, LanguageController.Instance.HELPUI_WIND_TUNNEL, null, delegate { }, delegate { });
                break;
            case HelpUIs.Office:
                ModalPanelController.Instance.Choice(LanguageController.Instance.BUILDING_UPGRADES_OFFICE, LanguageController.Instance.HELPUI_OFFICE, null, delegate { }, delegate { });
                break;
            case HelpUIs.Drive:
                ModalPanelController.Instance.Choice(LanguageController.Instance.INGAME_DRIVE, LanguageController.Instance.HELPUI_DRIVE, null, delegate { }, delegate { });
                break;
            case HelpUIs.FTires:
                ModalPanelController.Instance.Choice(LanguageController.Instance.CAR_UPGRADE_PANEL_FTIRES, LanguageController.Instance.HELPUI_FTIRES, null, delegate { }, delegate { });
                break;
            case HelpUIs.FSus:
                ModalPanelController.Instance.Choice(LanguageController.Instance.CAR_UPGRADE_PANEL_FSUS, LanguageController.Instance.HELPUI_FSUS, null, delegate { }, delegate { });
                break;
            case HelpUIs.RSus:
                ModalPanelController.Instance.Choice(LanguageController.Instance.CAR_UPGRADE_PANEL_RSUS, LanguageController.Instance.HELPUI_RSUS, null, delegate { }, delegate { });
                break;
            // The RTies value uses the rear-tire title and help text.
            case HelpUIs.RTies:
                ModalPanelController.Instance.Choice(LanguageController.Instance.CAR_UPGRADE_PANEL_RTIRES, LanguageController.Instance.HELPUI_RTIRES, null, delegate { }, delegate { });
                break;
            case HelpUIs.FWing:
                ModalPanelController.Instance.Choice(LanguageController.Instance.CAR_UPGRADE_PANEL_FWING, LanguageController.Instance.HELPUI_FWING, null, delegate { }, delegate { });
                break;
            case HelpUIs.RWing:
                ModalPanelController.Instance.Choice(LanguageController.Instance.CAR_UPGRADE_PANEL_RWING, LanguageController.Instance.HELPUI_RWING, null, delegate { }, delegate { });
                break;
            case HelpUIs.Aerodynamics:
                ModalPanelController.Instance.Choice(LanguageController.Instance.CAR_UPGRADE_PANEL_AERODYNAMICS, LanguageController.Instance.HELPUI_AERODYNAMICS, null, delegate { }, delegate { });
                break;
            // Enum values with no case here open no dialog.
            default:
                break;
		}
    }
			
}
