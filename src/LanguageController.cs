/*
 * Keeps the game's current UI language and a cached copy of every localized UI string that the
 * rest of the game reads from the scene's single instance. During Awake it picks a language code,
 * either the device culture or a configured default, and asks SmartLocalization's LanguageManager
 * to load it, falling back to English if that throws. Every language change goes through
 * LanguageManager.ChangeLanguage, which raises OnChangeLanguage into OnLanguageChange. That
 * handler re-reads each text key into the public string fields and then tells UIController to
 * redraw. ChangeLanguage and SetLanguage let the player step through or pick from the fixed
 * availableLanguages list, and they keep currentPair and the on-screen language name in step with
 * the loaded language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A scene component that acts as a lookup point: other scripts reach it through Instance and read
/// the string fields after OnLanguageChange has filled them.
/// </summary>
public class LanguageController : MonoBehaviour {
    /// <summary>
    /// Cached result of the scene search in Instance, so FindObjectOfType runs only while no live
    /// instance is cached.
    /// </summary>
    private static LanguageController _instance;

    /// <summary>
    /// Lazy accessor. It returns null if the scene holds no LanguageController, and it returns
    /// whichever one FindObjectOfType finds first if there are several.
    /// </summary>
    public static LanguageController Instance
    {
        get
        {
            // Unity's bool conversion on UnityEngine.Object is false both for null and for a
            // destroyed object, so a destroyed instance triggers a fresh search.
            if (!_instance)
            {
                _instance = FindObjectOfType<LanguageController>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Language code (Key) and display name (Value) of the active language. ChangeLanguage finds
    /// its position with Array.IndexOf, which compares both Key and Value, so cycling only
    /// continues from the right place when this pair equals an element of availableLanguages
    /// exactly.
    /// </summary>
    public KeyValuePair<string, string> currentPair;

    /// <summary>
    /// Language code loaded when startWithDefaultLanguage is set or the device culture is
    /// unsupported. If it matches no Key in availableLanguages, Awake still loads it but stores a
    /// null display name in currentPair.
    /// </summary>
    public string defaultLanguage;
    /// <summary>
    /// When true, Awake ignores the device culture and always starts with defaultLanguage.
    /// </summary>
    public bool startWithDefaultLanguage;

    //UI
    public Text currentLanguage;

    //TextsFromLanguageFile

    [HideInInspector] public string BUILDING_UPGRADES_PAINT_GARAGE;
    /// <summary>
    /// Each of these fields holds the localized text for one key of the current language. They stay
    /// null until OnLanguageChange runs, and each language change overwrites all of them at once.
    /// </summary>
    [HideInInspector] public string BUILDING_UPGRADES_DYNO;
    [HideInInspector] public string BUILDING_UPGRADES_GARAGE;
    [HideInInspector] public string BUILDING_UPGRADES_WIND_TUNNEL;
    [HideInInspector] public string BUILDING_UPGRADES_OFFICE;

    /// <summary>
    /// Upgrade panel labels. UPGRADEPANELS_PER_TAP and UPGRADEPANELS_PER_SEC are filled in
    /// OnLanguageChange together with the office upgrade strings, not with this block.
    /// </summary>
    [HideInInspector] public string UPGRADEPANELS_CURRENT_PS;
    [HideInInspector] public string UPGRADEPANELS_CURRENT_PT;
    [HideInInspector] public string UPGRADEPANELS_NEXT_BONUS_PER_SEC;
    [HideInInspector] public string UPGRADEPANELS_NEXT_BONUS_PER_TAP;
    [HideInInspector] public string UPGRADEPANELS_CURRENT_BONUS;
    [HideInInspector] public string UPGRADEPANELS_LVL;
    [HideInInspector] public string UPGRADEPANELS_ADD;
    [HideInInspector] public string UPGRADEPANELS_BUY;
    [HideInInspector] public string UPGRADEPANELS_PER_TAP;
    [HideInInspector] public string UPGRADEPANELS_PER_SEC;


    [HideInInspector] public string OFFICE_UPGRADE_CURRENT_BONUS;
    [HideInInspector] public string OFFICE_UPGRADE_ADD_BONUS;


    [HideInInspector] public string CAR_UPGRADE_PANEL_FTIRES;
    [HideInInspector] public string CAR_UPGRADE_PANEL_FSUS;
    [HideInInspector] public string CAR_UPGRADE_PANEL_RSUS;
    [HideInInspector] public string CAR_UPGRADE_PANEL_RTIRES;
    [HideInInspector] public string CAR_UPGRADE_PANEL_FWING;
    [HideInInspector] public string CAR_UPGRADE_PANEL_RWING;
    [HideInInspector] public string CAR_UPGRADE_PANEL_AERODYNAMICS;


    [HideInInspector] public string INGAME_NO;
    [HideInInspector] public string INGAME_BUILDING_UNLOCK_TEXT_PAINT;
    [HideInInspector] public string INGAME_BUILDING_UNLOCK_TEXT_DYNO;
    [HideInInspector] public string INGAME_WELCOME_AGAIN;
    [HideInInspector] public string INGAME_THANKS;
    [HideInInspector] public string INGAME_SORRY;
    [HideInInspector] public string INGAME_NEED_TWO_CARS_PAINT;
    [HideInInspector] public string INGAME_NEED_TWO_CARS_DYNO;
    [HideInInspector] public string INGAME_BUYBUILDING;
    [HideInInspector] public string INGAME_COST;
    [HideInInspector] public string INGAME_NOTHING;
    [HideInInspector] public string INGAME_STEAM;
    [HideInInspector] public string INGAME_OH_OK;
    [HideInInspector] public string INGAME_WELCOME_BACK;
    [HideInInspector] public string INGAME_YOU_EARNED_WHILE_GONE;
    [HideInInspector] public string INGAME_HERES_YOUR_REWARD;
    [HideInInspector] public string INGAME_AD_REWARD;
    [HideInInspector] public string INGAME_ITS_ANOHTER_DAY;
    [HideInInspector] public string INGAME_BUY_OFFER_1;
    [HideInInspector] public string INGAME_BUY_OFFER_2;
    [HideInInspector] public string INGAME_BUY_OFFER_3;
    [HideInInspector] public string INGAME_BUY_OFFER_4;
    [HideInInspector] public string INGAME_OFFER_FOR_YOU;
    [HideInInspector] public string INGAME_GREAT_TO_HAVE_YOU;
    [HideInInspector] public string INGAME_YOU_SCORED;
    [HideInInspector] public string INGAME_YEAH_SURE;
    [HideInInspector] public string INGAME_SURE;
    [HideInInspector] public string INGAME_RESET_BONUS;
    [HideInInspector] public string INGAME_NO_BONUS;
    [HideInInspector] public string INGAME_ARE_YOU_SURE;
    [HideInInspector] public string INGAME_ARE_YOU_SURE_TO_RESET;
    [HideInInspector] public string INGAME_ARE_YOU_SURE_TO_RESET_NO_BONUS;
    [HideInInspector] public string INGAME_GIVE_ME_BONS;
    [HideInInspector] public string INGAME_RESEARCH_POINTS;
    [HideInInspector] public string INGAME_MONEY;
    [HideInInspector] public string INGAME_DRIVE;

    [HideInInspector] public string HELPUI_RESEARCH_POINTS;
    [HideInInspector] public string HELPUI_MONEY;
    [HideInInspector] public string HELPUI_GARAGE;
    [HideInInspector] public string HELPUI_WIND_TUNNEL;
    [HideInInspector] public string HELPUI_OFFICE;
    [HideInInspector] public string HELPUI_DRIVE;
    [HideInInspector] public string HELPUI_FTIRES;
    [HideInInspector] public string HELPUI_FSUS;
    [HideInInspector] public string HELPUI_RSUS;
    [HideInInspector] public string HELPUI_RTIRES;
    [HideInInspector] public string HELPUI_FWING;
    [HideInInspector] public string HELPUI_RWING;
    [HideInInspector] public string HELPUI_AERODYNAMICS;

    [HideInInspector] public string MODAL_PANEL_YES;
    [HideInInspector] public string MODAL_PANEL_OK;

    [HideInInspector] public string SHOP_PANEL_BUY;
    [HideInInspector] public string SHOP_PANEL_GET_MONEY;
    [HideInInspector] public string MONEY_OFFER_PANEL_AMMOUNT;

    /// <summary>
    /// Notification pieces (titles, middle, front and back texts) are stored as separate strings,
    /// so any combining of them happens in the code that reads these fields.
    /// </summary>
    [HideInInspector] public string NOTIFY_TITLE1;
    [HideInInspector] public string NOTIFY_TITLE2;
    [HideInInspector] public string NOTIFY_TITLE3;
    [HideInInspector] public string NOTIFY_TITLE4;
    [HideInInspector] public string NOTIFY_MIDDLERP;
    [HideInInspector] public string NOTIFY_MIDDLEMONEY;
    [HideInInspector] public string NOTIFY_MIDDLERPMONEY;
    [HideInInspector] public string NOTIFY_MIDDLENONE;
    [HideInInspector] public string NOTIFY_BACK;
    [HideInInspector] public string NOTIFY_FRONT1;
    [HideInInspector] public string NOTIFY_FRONT2;
    [HideInInspector] public string NOTIFY_FRONT3;
    [HideInInspector] public string NOTIFY_FRONT4;


    /// <summary>
    /// Tutorial step texts, one field per step key in the localization file.
    /// </summary>
    [HideInInspector] public string TUTORIAL_TITLE;
    [HideInInspector] public string TUTORIAL_GREETINGS;
    [HideInInspector] public string TUTORIAL_CLICK_GARAGE;
    [HideInInspector] public string TUTORIAL_CLICK_CAR;
    [HideInInspector] public string TUTORIAL_YOU_EARNED;
    [HideInInspector] public string TUTORIAL_CLICK_TILL_450;
    [HideInInspector] public string TUTORIAL_BUY_PART;
    [HideInInspector] public string TUTORIAL_SCROLL_TO_SEE_PARTS;
    [HideInInspector] public string TUTORIAL_CLICK_GARAGE_BUTTON;
    [HideInInspector] public string TUTORIAL_GARAGE_DESCRIPTION;
    [HideInInspector] public string TUTORIAL_LETS_SEE_YOUR_OFFICE;
    [HideInInspector] public string TUTORIAL_OFFICE_DESCRIPTION;
    [HideInInspector] public string TUTORIAL_SPONSORS_DESCRIPTION;
    [HideInInspector] public string TUTORIAL_HIRE_DESCRIPTION;
    [HideInInspector] public string TUTORIAL_EXITED_OFFICE;
    [HideInInspector] public string TUTORIAL_LETS_SEE_AERO;
    [HideInInspector] public string TUTORIAL_AERO_DESCRIPTION;
    [HideInInspector] public string TUTORIAL_EXITED_AERO;
    [HideInInspector] public string TUTORIAL_LETS_SEE_PAINT_AND_DYNO;
    [HideInInspector] public string TUTORIAL_PAINT_DESCRIPTION;
    [HideInInspector] public string TUTORIAL_DYNO_DESCRIPTION;
    [HideInInspector] public string TUTORIAL_LETS_SEE_SHOP;
    [HideInInspector] public string TUTORIAL_SHOP_DESCRIPTION;
    [HideInInspector] public string TUTORIAL_EXITED_SHOP;
    [HideInInspector] public string TUTORIAL_UPGRADE_GARAGE;
    [HideInInspector] public string TUTORIAL_UPGRADE_GARAGE_2;
    [HideInInspector] public string TUTORIAL_UPGRADED_GARAGE;
    [HideInInspector] public string TUTORIAL_OFFERED_DRIVE;
    [HideInInspector] public string TUTORIAL_CLICKED_DRIVE;
    [HideInInspector] public string TUTORIAL_DRIVE_TUTORIAL_1;
    [HideInInspector] public string TUTORIAL_DRIVE_TUTORIAL_2;
    [HideInInspector] public string TUTORIAL_DRIVE_ENDED_SUCCESS;
    [HideInInspector] public string TUTORIAL_DRIVE_ENDED_NO_SUCCESS;
    [HideInInspector] public string TUTORIAL_TUTORIAL_ENDED;
    [HideInInspector] public string TUTORIAL_LETS_PICK_UP;

    /// <summary>
    /// Array order sets the order that ChangeLanguage steps through, and index 0 ("en") is the
    /// fallback for SetLanguage and for Awake's error path. Keys are the language codes passed to
    /// LanguageManager, and Values are the names shown in currentLanguage.
    /// </summary>
    public KeyValuePair<string, string> [] availableLanguages = new KeyValuePair<string, string> []
    {
        new KeyValuePair<string, string>("en", "English"),
        new KeyValuePair<string, string>("pl", "Polski"),
        new KeyValuePair<string, string>("de", "Deutsch"),
        new KeyValuePair<string, string>("nl", "Nederlands"),
        new KeyValuePair<string, string>("it", "Italiano"),
        new KeyValuePair<string, string>("pt", "Português"),
        new KeyValuePair<string, string>("es", "Español"),
        new KeyValuePair<string, string>("ru", "Pусский"),
        new KeyValuePair<string, string>("tr", "Türk")  
    };


    // Use this for initialization
    void Awake ()
    {
        // The whole startup selection is wrapped so that any exception from SmartLocalization or
        // the lookup falls through to the English attempt in the catch block.
        try
        {
            // LanguageManager is SmartLocalization's own singleton, separate from this class's
            // Instance.
            LanguageManager LM = SmartLocalization.LanguageManager.Instance;
            // The handler is attached before ChangeLanguage is called, so loading the first
            // language also fills the string fields and triggers the UI update.
            LM.OnChangeLanguage += OnLanguageChange;
            string key = string.Empty;
            // The device culture is used only when SmartLocalization reports a supported one (an
            // unsupported one comes back null) and startWithDefaultLanguage is off; otherwise
            // defaultLanguage is loaded.
            if (LM.GetDeviceCultureIfSupported() != null && !startWithDefaultLanguage)
            {
                // GetDeviceCultureIfSupported is called a second time here rather than stored, and
                // only its languageCode is used as the key.
                key = LM.GetDeviceCultureIfSupported().languageCode;
            }
            else
            {
                key = defaultLanguage;
            }
            // Loads the chosen language into SmartLocalization, which raises OnChangeLanguage and
            // in turn OnLanguageChange.
            LM.ChangeLanguage(key);
            // The display name is looked up from availableLanguages rather than typed in, so the
            // stored pair equals an array element and ChangeLanguage can find it. For key "de"
            // this gives ("de", "Deutsch"). For a key not in the list, FirstOrDefault returns a
            // default pair, so the Value becomes null.
            currentPair = new KeyValuePair<string, string>(key, availableLanguages.Where((al) => al.Key == key).FirstOrDefault().Value);
        }
        catch
        {
            // Second attempt after any failure above. It subscribes the handler again and forces
            // English.
            try
            {
                LanguageManager LM = SmartLocalization.LanguageManager.Instance;
                LM.OnChangeLanguage += OnLanguageChange;
                // Hard-coded "en" matches the Key of availableLanguages[0], which the next line
                // stores as currentPair.
                LM.ChangeLanguage("en");
                // If this attempt also throws, the empty catch below leaves currentPair at its
                // default, with null Key and Value.
                currentPair = availableLanguages[0]; 
            }
            catch{
            }
        }
        

    }

    void Start()
    {
        // Start runs after every Awake in the scene, so currentPair has already been chosen. It
        // shows the active language's display name, which is null if Awake's key was not in the
        // list.
        currentLanguage.text = currentPair.Value;
    }

    /// <summary>
    /// Steps one entry forward (next true) or back (next false) through availableLanguages with
    /// wrap-around. It updates the shown name first and then asks LanguageManager to load the new
    /// language, which refreshes the strings through OnLanguageChange.
    /// </summary>
    public void ChangeLanguage(bool next)
    {
        // Returns -1 if currentPair is not an element, for example after Awake loaded a key
        // outside the list. Then next moves to 0, and previous moves to -2, which wraps to the
        // last entry.
        int index = Array.IndexOf(availableLanguages, currentPair);
        index += (next) ? 1 : -1;
        // Wrap-around with the 9 entries: stepping forward from index 8 gives 9, which becomes 0
        // ("en"), and stepping back from 0 gives -1, which becomes 8 ("tr").
        if (index >= availableLanguages.Length)
            index = 0;
        else if (index < 0)
            index = (availableLanguages.Length - 1);
        // Taking the pair from the array keeps currentPair an exact element, so the next IndexOf
        // call finds it.
        currentPair = availableLanguages[index];
        currentLanguage.text = currentPair.Value;
        // Changing the language last means the UI update triggered by OnLanguageChange runs after
        // currentPair and the label are already set.
        LanguageManager.Instance.ChangeLanguage(currentPair.Key);
    }

    /// <summary>
    /// Selects a language by code, for example a stored preference. Null, empty or unknown codes
    /// all resolve to availableLanguages[0]. It then shows the name and loads the language.
    /// </summary>
    public void SetLanguage(string languageCode) {
        // The comparison with string.Empty uses string equality, so the order of the two checks
        // does not matter and neither one can throw.
        if(languageCode == string.Empty || languageCode == null)
        {
            currentPair = availableLanguages[0];
        }
        else
        {
            // Matching is exact and case-sensitive on the Key: "pl" finds ("pl", "Polski"), but
            // "PL" or "fr" find nothing, and FirstOrDefault then returns a pair whose Key is null.
            currentPair = availableLanguages.Where((al) => al.Key == languageCode).FirstOrDefault();
            // Catches the no-match result of the lookup above, so an unknown code such as "fr"
            // ends up as ("en", "English").
            if(currentPair.Key == string.Empty || currentPair.Key == null)
            {
                currentPair = availableLanguages[0];
            }
        }
        currentLanguage.text = currentPair.Value;
        // Always called, even when the code equals the current language, so OnLanguageChange
        // reruns and the UI refreshes.
        LanguageManager.Instance.ChangeLanguage(currentPair.Key);
    }

    /// <summary>
    /// Handler for LanguageManager.OnChangeLanguage. It copies each localized value from the
    /// manager passed in into its matching field, so readers can use plain fields instead of
    /// lookups. Keys are grouped by prefix, for example "UpgradePanels.", "Ingame." and
    /// "Tutorial.".
    /// </summary>
    void OnLanguageChange(LanguageManager thisLanguageManager)
    {
        // GetTextValue is keyed by the exact string given, so renaming a key in the localization
        // file means updating the literal here as well.
        BUILDING_UPGRADES_PAINT_GARAGE = thisLanguageManager.GetTextValue("BuildingUpgrades.PaintGarage");
        BUILDING_UPGRADES_DYNO = thisLanguageManager.GetTextValue("BuildingUpgrades.Dyno");
        BUILDING_UPGRADES_GARAGE = thisLanguageManager.GetTextValue("BuildingUpgrades.Garage");
        BUILDING_UPGRADES_WIND_TUNNEL = thisLanguageManager.GetTextValue("BuildingUpgrades.WindTunnel");
        BUILDING_UPGRADES_OFFICE = thisLanguageManager.GetTextValue("BuildingUpgrades.Office");

        UPGRADEPANELS_CURRENT_PS = thisLanguageManager.GetTextValue("UpgradePanels.CurrentPS");
        UPGRADEPANELS_CURRENT_PT = thisLanguageManager.GetTextValue("UpgradePanels.CurrentPT");
        UPGRADEPANELS_NEXT_BONUS_PER_SEC = thisLanguageManager.GetTextValue("UpgradePanels.NextBonusPerSec");
        UPGRADEPANELS_NEXT_BONUS_PER_TAP = thisLanguageManager.GetTextValue("UpgradePanels.NextBonusPerTap");
        UPGRADEPANELS_CURRENT_BONUS = thisLanguageManager.GetTextValue("UpgradePanels.CurrentBonus");
        UPGRADEPANELS_LVL = thisLanguageManager.GetTextValue("UpgradePanels.Lvl");
        UPGRADEPANELS_ADD = thisLanguageManager.GetTextValue("UpgradePanels.Add");
        UPGRADEPANELS_BUY = thisLanguageManager.GetTextValue("UpgradePanels.Buy");

        OFFICE_UPGRADE_CURRENT_BONUS = thisLanguageManager.GetTextValue("OfficeUpgradePanel.CurrentBonus");
        OFFICE_UPGRADE_ADD_BONUS = thisLanguageManager.GetTextValue("OfficeUpgradePanel.AddBonus");
        // These two UpgradePanels fields are assigned here, after the office strings, unlike their
        // declaration order. Only the key each one uses matters, not where it sits.
        UPGRADEPANELS_PER_TAP = thisLanguageManager.GetTextValue("UpgradePanels.PerTap");
        UPGRADEPANELS_PER_SEC = thisLanguageManager.GetTextValue("UpgradePanels.PerSec");

        CAR_UPGRADE_PANEL_FTIRES = thisLanguageManager.GetTextValue("CarUpgradePanel.FrontTires");
        CAR_UPGRADE_PANEL_FSUS = thisLanguageManager.GetTextValue("CarUpgradePanel.FrontSus");
        CAR_UPGRADE_PANEL_RSUS = thisLanguageManager.GetTextValue("CarUpgradePanel.RearSus");
        CAR_UPGRADE_PANEL_RTIRES = thisLanguageManager.GetTextValue("CarUpgradePanel.RearTires");
        CAR_UPGRADE_PANEL_FWING = thisLanguageManager.GetTextValue("CarUpgradePanel.FrontWing");
        CAR_UPGRADE_PANEL_RWING = thisLanguageManager.GetTextValue("CarUpgradePanel.RearWing");
        CAR_UPGRADE_PANEL_AERODYNAMICS = thisLanguageManager.GetTextValue("CarUpgradePanel.Aerodynamics");


        INGAME_NO = thisLanguageManager.GetTextValue("Ingame.No");
        INGAME_BUILDING_UNLOCK_TEXT_PAINT = thisLanguageManager.GetTextValue("Ingame.BuildingUnlockTextPaint");
        INGAME_BUILDING_UNLOCK_TEXT_DYNO = thisLanguageManager.GetTextValue("Ingame.BuildingUnlockTextDyno");
        INGAME_WELCOME_AGAIN = thisLanguageManager.GetTextValue("Ingame.WelcomeAgain");
        INGAME_THANKS = thisLanguageManager.GetTextValue("Ingame.Thanks");
        INGAME_BUYBUILDING = thisLanguageManager.GetTextValue("Ingame.BuyBuilding");
        INGAME_SORRY = thisLanguageManager.GetTextValue("Ingame.Sorry");
        INGAME_NEED_TWO_CARS_PAINT = thisLanguageManager.GetTextValue("Ingame.NeedTwoCarsPaint");
        INGAME_NEED_TWO_CARS_DYNO = thisLanguageManager.GetTextValue("Ingame.NeedTwoCarsDyno");
        INGAME_COST = thisLanguageManager.GetTextValue("Ingame.Cost");
        INGAME_NOTHING = thisLanguageManager.GetTextValue("Ingame.Nothing");
        INGAME_STEAM = thisLanguageManager.GetTextValue("Ingame.Steam");
        INGAME_OH_OK = thisLanguageManager.GetTextValue("Ingame.OhOk");
        INGAME_WELCOME_BACK = thisLanguageManager.GetTextValue("Ingame.WelcomeBack");
        INGAME_YOU_EARNED_WHILE_GONE = thisLanguageManager.GetTextValue("Ingame.YouEarnedWhileGone");
        INGAME_HERES_YOUR_REWARD = thisLanguageManager.GetTextValue("Ingame.HeresYourReward");
        INGAME_AD_REWARD = thisLanguageManager.GetTextValue("Ingame.AdReward");
        INGAME_ITS_ANOHTER_DAY = thisLanguageManager.GetTextValue("Ingame.ItsAnotherDay");
        INGAME_BUY_OFFER_1 = thisLanguageManager.GetTextValue("Ingame.BuyOffer1");
        INGAME_BUY_OFFER_2 = thisLanguageManager.GetTextValue("Ingame.BuyOffer2");
        INGAME_BUY_OFFER_3 = thisLanguageManager.GetTextValue("Ingame.BuyOffer3");
        INGAME_BUY_OFFER_4 = thisLanguageManager.GetTextValue("Ingame.BuyOffer4");
        INGAME_OFFER_FOR_YOU = thisLanguageManager.GetTextValue("Ingame.OfferForYou");
        INGAME_GREAT_TO_HAVE_YOU = thisLanguageManager.GetTextValue("Ingame.GreatToHaveYou");
        INGAME_YEAH_SURE = thisLanguageManager.GetTextValue("Ingame.YeahSure");
        INGAME_YOU_SCORED = thisLanguageManager.GetTextValue("Ingame.YouScored");
        INGAME_SURE = thisLanguageManager.GetTextValue("Ingame.Sure");
        INGAME_RESET_BONUS = thisLanguageManager.GetTextValue("Ingame.ResetBonus");
        INGAME_NO_BONUS = thisLanguageManager.GetTextValue("Ingame.NoBonus");
        INGAME_ARE_YOU_SURE = thisLanguageManager.GetTextValue("Ingame.AreYouSure");
        INGAME_ARE_YOU_SURE_TO_RESET = thisLanguageManager.GetTextValue("Ingame.AreYouSureToReset");
        INGAME_ARE_YOU_SURE_TO_RESET_NO_BONUS = thisLanguageManager.GetTextValue("Ingame.AreYouSureToResetNoBonus");
        INGAME_GIVE_ME_BONS = thisLanguageManager.GetTextValue("Ingame.GiveMeBonus");
        INGAME_RESEARCH_POINTS = thisLanguageManager.GetTextValue("Ingame.ResearchPoints");
        INGAME_MONEY = thisLanguageManager.GetTextValue("Ingame.Money");
        INGAME_DRIVE = thisLanguageManager.GetTextValue("Ingame.Drive");

        HELPUI_RESEARCH_POINTS = thisLanguageManager.GetTextValue("HelpUI.ResearchPoints");
        HELPUI_MONEY = thisLanguageManager.GetTextValue("HelpUI.Money");
        HELPUI_GARAGE = thisLanguageManager.GetTextValue("HelpUI.Garage");
        HELPUI_WIND_TUNNEL = thisLanguageManager.GetTextValue("HelpUI.WindTunnel");
        HELPUI_OFFICE = thisLanguageManager.GetTextValue("HelpUI.Office");
        HELPUI_DRIVE = thisLanguageManager.GetTextValue("HelpUI.Drive");
        HELPUI_FTIRES = thisLanguageManager.GetTextValue("HelpUI.FTires");
        HELPUI_FSUS = thisLanguageManager.GetTextValue("HelpUI.FSus");
        HELPUI_RSUS = thisLanguageManager.GetTextValue("HelpUI.RSus");
        HELPUI_RTIRES = thisLanguageManager.GetTextValue("HelpUI.RTires");
        HELPUI_FWING = thisLanguageManager.GetTextValue("HelpUI.FWing");
        HELPUI_RWING = thisLanguageManager.GetTextValue("HelpUI.RWing");
        HELPUI_AERODYNAMICS = thisLanguageManager.GetTextValue("HelpUI.Aerodynamics");

        // The OK and Yes assignments are in the reverse order of their declarations, and they do
        // not depend on each other.
        MODAL_PANEL_OK = thisLanguageManager.GetTextValue("ModalPanel.OK");
        MODAL_PANEL_YES = thisLanguageManager.GetTextValue("ModalPanel.Yes");

        SHOP_PANEL_BUY = thisLanguageManager.GetTextValue("ShopPanel.Buy");
        SHOP_PANEL_GET_MONEY = thisLanguageManager.GetTextValue("ShopPanel.GetMoney");
        // The literal key "MoneyOfferPanel.Ammount" must match the localization file's spelling
        // exactly for the lookup to find it.
        MONEY_OFFER_PANEL_AMMOUNT = thisLanguageManager.GetTextValue("MoneyOfferPanel.Ammount");

        NOTIFY_TITLE1 = thisLanguageManager.GetTextValue("Notify.Title1");
        NOTIFY_TITLE2 = thisLanguageManager.GetTextValue("Notify.Title2");
        NOTIFY_TITLE3 = thisLanguageManager.GetTextValue("Notify.Title3");
        NOTIFY_TITLE4 = thisLanguageManager.GetTextValue("Notify.Title4");
        NOTIFY_MIDDLERP = thisLanguageManager.GetTextValue("Notify.MiddleRP");
        NOTIFY_MIDDLEMONEY = thisLanguageManager.GetTextValue("Notify.MiddleMoney");
        NOTIFY_MIDDLERPMONEY = thisLanguageManager.GetTextValue("Notify.MiddleRPMoney");
        NOTIFY_BACK = thisLanguageManager.GetTextValue("Notify.Back");
        NOTIFY_FRONT1 = thisLanguageManager.GetTextValue("Notify.Front1");
        NOTIFY_FRONT2 = thisLanguageManager.GetTextValue("Notify.Front2");
        NOTIFY_FRONT3 = thisLanguageManager.GetTextValue("Notify.Front3");
        NOTIFY_FRONT4 = thisLanguageManager.GetTextValue("Notify.Front4");
        // Notify.MiddleNone is read last in this group, but it fills its own field just like the
        // other notify keys.
        NOTIFY_MIDDLENONE = thisLanguageManager.GetTextValue("Notify.MiddleNone");

        TUTORIAL_TITLE = thisLanguageManager.GetTextValue("Tutorial.Title");
        TUTORIAL_GREETINGS = thisLanguageManager.GetTextValue("Tutorial.Greetings");
        TUTORIAL_CLICK_GARAGE = thisLanguageManager.GetTextValue("Tutorial.ClickGarage");
        TUTORIAL_CLICK_CAR = thisLanguageManager.GetTextValue("Tutorial.ClickCar");
        TUTORIAL_YOU_EARNED = thisLanguageManager.GetTextValue("Tutorial.YouEarned");
        // The field name and the key "Tutorial.ClickTill450" both contain 450. Any number that
        // appears in the text itself comes from the localization file, not from this code.
        TUTORIAL_CLICK_TILL_450 = thisLanguageManager.GetTextValue("Tutorial.ClickTill450");
        TUTORIAL_BUY_PART = thisLanguageManager.GetTextValue("Tutorial.BuyPart");
        TUTORIAL_SCROLL_TO_SEE_PARTS = thisLanguageManager.GetTextValue("Tutorial.ScrollToSeeParts");
        TUTORIAL_CLICK_GARAGE_BUTTON = thisLanguageManager.GetTextValue("Tutorial.ClickGarageButton");
        TUTORIAL_GARAGE_DESCRIPTION = thisLanguageManager.GetTextValue("Tutorial.GarageDescription");
        TUTORIAL_LETS_SEE_YOUR_OFFICE = thisLanguageManager.GetTextValue("Tutorial.LetsSeeYourOffice");
        TUTORIAL_OFFICE_DESCRIPTION = thisLanguageManager.GetTextValue("Tutorial.OfficeDescription");
        TUTORIAL_SPONSORS_DESCRIPTION = thisLanguageManager.GetTextValue("Tutorial.SponsorsDescription");
        TUTORIAL_HIRE_DESCRIPTION = thisLanguageManager.GetTextValue("Tutorial.HireDescription");
        TUTORIAL_EXITED_OFFICE = thisLanguageManager.GetTextValue("Tutorial.ExitedOffice");
        TUTORIAL_LETS_SEE_AERO = thisLanguageManager.GetTextValue("Tutorial.LetsSeeAero");
        TUTORIAL_AERO_DESCRIPTION = thisLanguageManager.GetTextValue("Tutorial.AeroDescription");
        TUTORIAL_EXITED_AERO = thisLanguageManager.GetTextValue("Tutorial.ExitedAero");
        TUTORIAL_LETS_SEE_PAINT_AND_DYNO = thisLanguageManager.GetTextValue("Tutorial.LetsSeePaintAndDyno");
        TUTORIAL_PAINT_DESCRIPTION = thisLanguageManager.GetTextValue("Tutorial.PaintDescription");
        TUTORIAL_DYNO_DESCRIPTION = thisLanguageManager.GetTextValue("Tutorial.DynoDescription");
        TUTORIAL_LETS_SEE_SHOP = thisLanguageManager.GetTextValue("Tutorial.LetsSeeShop");
        TUTORIAL_SHOP_DESCRIPTION = thisLanguageManager.GetTextValue("Tutorial.ShopDescription");
        TUTORIAL_EXITED_SHOP = thisLanguageManager.GetTextValue("Tutorial.ExitedShop");
        TUTORIAL_UPGRADE_GARAGE = thisLanguageManager.GetTextValue("Tutorial.UpgradeGarage");
        TUTORIAL_UPGRADE_GARAGE_2 = thisLanguageManager.GetTextValue("Tutorial.UpgradeGarage2");
        TUTORIAL_UPGRADED_GARAGE = thisLanguageManager.GetTextValue("Tutorial.UpgradedGarage");
        TUTORIAL_OFFERED_DRIVE = thisLanguageManager.GetTextValue("Tutorial.OfferedDrive");
        TUTORIAL_CLICKED_DRIVE = thisLanguageManager.GetTextValue("Tutorial.ClickedDrive");
        TUTORIAL_DRIVE_TUTORIAL_1 = thisLanguageManager.GetTextValue("Tutorial.DriveTutorial1");
        TUTORIAL_DRIVE_TUTORIAL_2 = thisLanguageManager.GetTextValue("Tutorial.DriveTutorial2");
        TUTORIAL_DRIVE_ENDED_SUCCESS = thisLanguageManager.GetTextValue("Tutorial.DriveEndedSuccess");
        TUTORIAL_DRIVE_ENDED_NO_SUCCESS = thisLanguageManager.GetTextValue("Tutorial.DriveEndedNoSuccess");
        TUTORIAL_TUTORIAL_ENDED = thisLanguageManager.GetTextValue("Tutorial.TutorialEnded");
        TUTORIAL_LETS_PICK_UP = thisLanguageManager.GetTextValue("Tutorial.LetsPickUp");


        // Runs only after every field has been reassigned, so UpdateEverything reads a complete
        // set of strings in the new language and never a mix of old and new.
        UIController.Instance.UpdateEverything();
    }
}
