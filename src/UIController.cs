/*
 * Keeps the game's on-screen HUD and upgrade panels in step with the game state held by
 * StateController, MoneyController and GameController. Start subscribes to the static part,
 * building, person and sponsor events and draws every panel once. After that, each event redraws
 * only the panel entry it names, while a coroutine re-checks button interactability every 0.16
 * seconds for whichever panels are open. Update rewrites the currency, drive and prestige texts
 * every frame. Other methods open and close panels, show offers and modal choices, and spawn
 * floating plus texts from a pool built in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A scene component reached through the static Instance property; nearly every method reads
/// StateController.Instance, so that controller must exist before Start runs.
/// </summary>
public class UIController : MonoBehaviour {

    [Header("Admin mode")]
    public Text AdminFPSText;
    /// <summary>
    /// When true, the polling coroutine writes a frames-per-second reading into AdminFPSText on
    /// each pass; nothing else in this class reads it.
    /// </summary>
    public bool AdminMode;

    [Header("Other")]
    public GameObject PlusPanel;
    /// <summary>
    /// These four currency texts are rewritten every frame in Update, so any value set on them
    /// elsewhere lasts at most one frame.
    /// </summary>
    public Text ResearchPointsText, ResearchPointsPerSecondText, MoneyText, MoneyPerSecondText, bonusText;
    /// <summary>
    /// Offer objects that the Slide* methods simply activate or deactivate; no other state changes
    /// with them.
    /// </summary>
    public GameObject DriveOffer, AdOffer, BuyOffer, RateOffer, ResetBonusOffer;
    public Text AdRewardText;

    [Header("Panel types")]
    public GameObject PlusText, CarAndGaragePanel, PaintPanel, DynoPanel, AeroPanel, OfficePanel, ShopPanel, PrestigePanel;
    /// <summary>
    /// Set only in Update, and only while PrestigePanel is active.
    /// </summary>
    public Text prestigeText;

    [Header("Car And Garage UI")]
    public GameObject FTires;
    /// <summary>
    /// Each car part below has the same group of references: a root object whose active state
    /// follows the part's IsVisible, a buy button polled for CanBeBought, four texts filled by
    /// UpdateCarUI, and an image whose sprite is swapped at model changes.
    /// </summary>
    public Button FTiresButton;
    public Text FTiresLvlText, FTiresCostText, FTiresCurrentRPPSText, FTiresAddRPPSText;
    public Image FTiresImage;

    public GameObject FSuspension;
    public Button FSuspensionButton;
    public Text FSuspensionLvlText, FSuspensionCostText, FSuspensionCurrentRPPSText, FSuspensionAddRPPSText;
    public Image FSuspensionImage;

    public GameObject Steering;
    public Button SteeringButton;
    public Text SteeringLvlText, SteeringCostText, SteeringCurrentRPPSText, SteeringAddRPPSText;
    public Image SteeringImage;

    public GameObject Exhaust;
    public Button ExhaustButton;
    public Text ExhaustLvlText, ExhaustCostText, ExhaustCurrentRPPSText, ExhaustAddRPPSText;
    public Image ExhaustImage;

    public GameObject RSuspension;
    public Button RSuspensionButton;
    public Text RSuspensionLvlText, RSuspensionCostText, RSuspensionCurrentRPPSText, RSuspensionAddRPPSText;
    public Image RSuspensionImage;

    public GameObject Electronics;
    public Button ElectronicsButton;
    public Text ElectronicsLvlText, ElectronicsCostText, ElectronicsCurrentRPPSText, ElectronicsAddRPPSText;
    public Image ElectronicsImage;

    public GameObject RTires;
    public Button RTiresButton;
    public Text RTiresLvlText, RTiresCostText, RTiresCurrentRPPSText, RTiresAddRPPSText;
    public Image RTiresImage;

    public GameObject Cooling;
    public Button CoolingButton;
    public Text CoolingLvlText, CoolingCostText, CoolingCurrentRPPSText, CoolingAddRPPSText;
    public Image CoolingImage;

    public GameObject Chasis;
    public Button ChasisButton;
    public Text ChasisLvlText, ChasisCostText, ChasisCurrentRPPSText, ChasisAddRPPSText;
    public Image ChasisImage;

    public GameObject FWing;
    public Button FWingButton;
    public Text FWingLvlText, FWingCostText, FWingCurrentRPPSText, FWingAddRPPSText;
    public Image FWingImage;

    public GameObject Fluids;
    public Button FluidsButton;
    public Text FluidsLvlText, FluidsCostText, FluidsCurrentRPPSText, FluidsAddRPPSText;
    public Image FluidsImage;

    public GameObject Brakes;
    public Button BrakesButton;
    public Text BrakesLvlText, BrakesCostText, BrakesCurrentRPPSText, BrakesAddRPPSText;
    public Image BrakesImage;

    public GameObject Gearbox;
    public Button GearboxButton;
    public Text GearboxLvlText, GearboxCostText, GearboxCurrentRPPSText, GearboxAddRPPSText;
    public Image GearboxImage;

    public GameObject RWing;
    public Button RWingButton;
    public Text RWingLvlText, RWingCostText, RWingCurrentRPPSText, RWingAddRPPSText;
    public Image RWingImage;

    public GameObject ERS;
    public Button ERSButton;
    public Text ERSLvlText, ERSCostText, ERSCurrentRPPSText, ERSAddRPPSText;
    public Image ERSImage;

    public GameObject Aerodynamics;
    public Button AerodynamicsButton;
    public Text AerodynamicsLvlText, AerodynamicsCostText, AerodynamicsCurrentRPPSText, AerodynamicsAddRPPSText;
    public Image AerodynamicsImage;

    public GameObject Engine;
    public Button EngineButton;
    public Text EngineLvlText, EngineCostText, EngineCurrentRPPSText, EngineAddRPPSText;
    public Image EngineImage;

    public GameObject Turbo;
    public Button TurboButton;
    public Text TurboLvlText, TurboCostText, TurboCurrentRPPSText, TurboAddRPPSText;
    public Image TurboImage;

    /// <summary>
    /// The garage has no root object of its own, and its texts show per-tap values (RPPT) instead
    /// of per-second ones; UpdateGarageUI fills them.
    /// </summary>
    public Button GarageButton;
    public Text GarageLvlText, GarageCostText, GarageCurrentRPPTText, GarageAddRPPTText;
    public Image GarageImage;

    [Header("Facility UI Upgrade Panels")]
    public Button PaintGarageButton;
    /// <summary>
    /// The facility groups below are filled by OnBuildingLevelChanged through UpdateBuildingUI, and
    /// their buttons are polled only while the matching panel is active.
    /// </summary>
    public Text PaintGarageLvlText;
    public Text PaintGarageCostText, PaintGarageCurrentBonusText, PaintGarageNextBonusText;
    public Image PaintGarageImage;

    /// <summary>
    /// Polled against StateController.CheckIfPaintAvaliable, unlike the per-colour buttons in
    /// PaintCarButtons, which are polled against the player's money.
    /// </summary>
    public Button PaintCarButton;
    /// <summary>
    /// Indexed by paint number; FillPaintCosts passes each index straight to GetPaintCost, so the
    /// length of this array sets how many paint prices are shown.
    /// </summary>
    public Text[] PaintCarPriceTexts;
    /// <summary>
    /// Kept parallel to PaintCarPriceTexts: button i is enabled when money is at least
    /// GetPaintCost(i).
    /// </summary>
    public Button[] PaintCarButtons;

    public Button DynoButton;
    public Text DynoLvlText, DynoCostText, DynoCurrentBonusText, DynoNextBonusText;
    public Image DynoImage;

    public Button WindTunnelButton;
    public Text WindTunnelLvlText, WindTunnelCostText, WindTunnelCurrentBonusText, WindTunnelNextBonusText;
    public Image WindTunnelImage;

    public Button OfficeButton;
    public Text OfficeLvlText, OfficeCostText, OfficeCurrentBonusText, OfficeNextBonusText;
    public Image OfficeImage;

    [Header("Office UI Main Objects")]
    public GameObject NoOneToShow;

    [Header("Office UI Temp Guys")]
    public GameObject FTires1Man;
    /// <summary>
    /// Each part has two hireable persons, a "1" entry and a "2" entry, each with a root object, a
    /// buy button and a cost text. Visibility is set in OnPartLevelChanged, costs in
    /// FillPeopleCosts, and interactability in the office block of the polling coroutine.
    /// </summary>
    public Button FTires1ManButton;
    public Text FTires1ManCost;

    public GameObject FSus1Man;
    public Button FSus1ManButton;
    public Text FSus1ManCost;

    public GameObject Steering1Man;
    public Button Steering1ManButton;
    public Text Steering1ManCost;

    public GameObject Exhaust1Man;
    public Button Exhaust1ManButton;
    public Text Exhaust1ManCost;

    public GameObject RSus1Man;
    public Button RSus1ManButton;
    public Text RSus1ManCost;

    public GameObject Electronics1Man;
    public Button Electronics1ManButton;
    public Text Electronics1ManCost;

    public GameObject RTires1Man;
    public Button RTires1ManButton;
    public Text RTires1ManCost;

    public GameObject Cooling1Man;
    public Button Cooling1ManButton;
    public Text Cooling1ManCost;

    public GameObject Chasis1Man;
    public Button Chasis1ManButton;
    public Text Chasis1ManCost;

    public GameObject FWing1Man;
    public Button FWing1ManButton;
    public Text FWing1ManCost;

    public GameObject Fluids1Man;
    public Button Fluids1ManButton;
    public Text Fluids1ManCost;

    public GameObject Brakes1Man;
    public Button Brakes1ManButton;
    public Text Brakes1ManCost;

    public GameObject Gearbox1Man;
    public Button Gearbox1ManButton;
    public Text Gearbox1ManCost;

    public GameObject RWing1Man;
    public Button RWing1ManButton;
    public Text RWing1ManCost;

    public GameObject ERS1Man;
    public Button ERS1ManButton;
    public Text ERS1ManCost;

    public GameObject Aerodynamics1Man;
    public Button Aerodynamics1ManButton;
    public Text Aerodynamics1ManCost;

    public GameObject Engine1Man;
    public Button Engine1ManButton;
    public Text Engine1ManCost;

    public GameObject Turbo1Man;
    public Button Turbo1ManButton;
    public Text Turbo1ManCost;

    [Header("Office UI Root Guys")]
    public GameObject FTires2Man;
    /// <summary>
    /// Same layout as the "1" entries above, backed by the matching *2Guy objects on
    /// StateController.
    /// </summary>
    public Button FTires2ManButton;
    public Text FTires2ManCost;

    public GameObject FSus2Man;
    public Button FSus2ManButton;
    public Text FSus2ManCost;

    public GameObject Steering2Man;
    public Button Steering2ManButton;
    public Text Steering2ManCost;

    public GameObject Exhaust2Man;
    public Button Exhaust2ManButton;
    public Text Exhaust2ManCost;

    public GameObject RSus2Man;
    public Button RSus2ManButton;
    public Text RSus2ManCost;

    public GameObject Electronics2Man;
    public Button Electronics2ManButton;
    public Text Electronics2ManCost;

    public GameObject RTires2Man;
    public Button RTires2ManButton;
    public Text RTires2ManCost;

    public GameObject Cooling2Man;
    public Button Cooling2ManButton;
    public Text Cooling2ManCost;

    public GameObject Chasis2Man;
    public Button Chasis2ManButton;
    public Text Chasis2ManCost;

    public GameObject FWing2Man;
    public Button FWing2ManButton;
    public Text FWing2ManCost;

    public GameObject Fluids2Man;
    public Button Fluids2ManButton;
    public Text Fluids2ManCost;

    public GameObject Brakes2Man;
    public Button Brakes2ManButton;
    public Text Brakes2ManCost;

    public GameObject Gearbox2Man;
    public Button Gearbox2ManButton;
    public Text Gearbox2ManCost;

    public GameObject RWing2Man;
    public Button RWing2ManButton;
    public Text RWing2ManCost;

    public GameObject ERS2Man;
    public Button ERS2ManButton;
    public Text ERS2ManCost;

    public GameObject Aerodynamics2Man;
    public Button Aerodynamics2ManButton;
    public Text Aerodynamics2ManCost;

    public GameObject Engine2Man;
    public Button Engine2ManButton;
    public Text Engine2ManCost;

    public GameObject Turbo2Man;
    public Button Turbo2ManButton;
    public Text Turbo2ManCost;

    [Header("Shop UI")]
    public GameObject[] S;
    /// <summary>
    /// All sponsor arrays are indexed directly by Sponsor.ID, so every sponsor ID must be a valid
    /// index into S, SButton and each text array here.
    /// </summary>
    public Button[] SButton;
    public Text[] SLvlText, SCostText, SCurrentMPSPSText, SAddMPSText;

    [Header("Drive UI")]
    public GameObject DriveOfferPanel;
    /// <summary>
    /// Polled only while DriveOfferPanel is active, and left alone during the tutorial's
    /// offered-drive step.
    /// </summary>
    public Button DriveOfferButton;
    /// <summary>
    /// Both texts are written once per showing by ShowDriveOffer, not per frame.
    /// </summary>
    public Text DriveOfferCostText, DriveRealMoneyText;
    public GameObject DriveRealMoneyOffer;
    /// <summary>
    /// Plain show/hide targets driven by DrivingHandsSetActive and DrivePanelSetActive.
    /// </summary>
    public GameObject DrivingHands, DrivePanel;
    /// <summary>
    /// TimeText is refreshed during the drive-to-race and race states, ScoreText only while driving
    /// back from the race.
    /// </summary>
    public Text TimeText, ScoreText;
    /// <summary>
    /// Both sliders get a 0 to 1 ratio in Update during the race and the drive back.
    /// </summary>
    public Slider GoalProgressBar, CarProgressBar;

    /// <summary>
    /// Target of FlashProgressBar, which leaves its colour at opaque white after each flash.
    /// </summary>
    public Image GoalProgressBarFill;
    /// <summary>
    /// Colour shared by all three flash coroutines; each flash blends from white to this colour and
    /// back to white.
    /// </summary>
    public Color flashColor;

    //______Variables____________________________________________

    private static UIController _instance;

    /// <summary>
    /// Looks the component up with FindObjectOfType on first use and caches it; until a
    /// UIController exists in the scene, each access searches again and returns null.
    /// </summary>
    public static UIController Instance
    {
        get
        {
            if (!_instance)
                _instance = FindObjectOfType<UIController>();
            return _instance;
        }
    }

    /// <summary>
    /// Created in Awake so it is ready before Start or any event handler can ask for a plus text.
    /// </summary>
    public UIPoolSystem PlusTexts;

    /// <summary>
    /// Handle of the running staggered part refresh, kept so UpdateParts can stop a pass still in
    /// progress before starting a new one.
    /// </summary>
    public Coroutine updatePartsCoroutine;

    //______AWAKE________________________________________________

    public void Awake()
    {
        // Builds the floating-text pool from the PlusText template under PlusPanel, passing 20 as
        // the first argument; ShowPlusText and ShowEarnedPoints draw from it.
        PlusTexts = new UIPoolSystem(20, PlusText, PlusPanel);
    }

    //Starting, updating functions--------------------

    public void Start()
    {
        // The handlers are hooked up before the first full redraw below, so a change raised during
        // that redraw still reaches the UI.
        Part.OnPartLevelChanged += OnPartLevelChanged;
        Building.OnBuildingLevelChanged += OnBuildingLevelChanged;
        Person.OnPersonBought += OnPersonBought;
        Sponsor.OnSponsorBought += OnSponsorBought;

        // Draws every part, building and sponsor entry in one frame; person costs and paint prices
        // are filled separately just after.
        UpdatePartBuildingSponsor();
        FillPeopleCosts();
        FillPaintCosts();

        // Starts the endless interactability poll; it runs for as long as this component's
        // coroutines are allowed to run.
        StartCoroutine(UpdateButtonsInteractable());
    }

    /// <summary> Updates all the parts in the next frames to not lag </summary>
    public void UpdateParts()
    {
        // Stopping the old pass first means two staggered refreshes never run side by side; the
        // new one starts again from the first part.
        if (updatePartsCoroutine != null)
        {
            StopCoroutine(updatePartsCoroutine);
        }
        updatePartsCoroutine = StartCoroutine(UpdatePartsInNextFrames());
    }

    /// <summary>
    /// Refreshes one part per frame. Each OnPartLevelChanged call also re-sets the visibility of
    /// every part panel and recalculates RPPS, so doing all parts in one frame would repeat that
    /// work many times at once. With no StateController or no part list, it ends without touching
    /// anything.
    /// </summary>
    private IEnumerator UpdatePartsInNextFrames()
    {
        //  Check if state controller is null
        if (StateController.Instance != null && StateController.Instance.AllCarParts != null)
        {
            foreach (Part carPart in StateController.Instance.AllCarParts)
            {
                // The part's Type value selects which switch case redraws it inside
                // OnPartLevelChanged.
                OnPartLevelChanged(carPart.Type);
                yield return null;
            }
        }
    }

    /// <summary>
    /// Unlike UpdatePartBuildingSponsor, parts here are redrawn over later frames through
    /// UpdateParts, while buildings, sponsors and person costs are redrawn right away in this call.
    /// </summary>
    public void UpdateEverything()
    {
        UpdateParts();

        //  Update all Buildings
        foreach (Building building in StateController.Instance.AllBuildings)
        {
            // Goes through the same handler the building event uses, so the redraw matches what a
            // real level change would produce.
            OnBuildingLevelChanged(building.Type);
        }

        //  Update other - sponsors and people
        foreach (Sponsor sponsor in StateController.Instance.AllSponsors)
        {
            // OnSponsorBought redraws the texts for the given id and re-sets visibility for all
            // sponsors, so the visibility part is repeated once per sponsor.
            OnSponsorBought(sponsor.ID);
        }
        FillPeopleCosts();
    }

    /// <summary>
    /// Synchronous full redraw, all in the current frame; unlike UpdateEverything it does not
    /// refresh the person cost texts.
    /// </summary>
    public void UpdatePartBuildingSponsor()
    {
        //  Update all parts
        foreach (Part part in StateController.Instance.AllCarParts)
        {
            OnPartLevelChanged(part.Type);
        }

        //  Update all Buildings
        foreach (Building building in StateController.Instance.AllBuildings)
        {
            OnBuildingLevelChanged(building.Type);
        }

        //  Update other - sponsors and people
        foreach (Sponsor sponsor in StateController.Instance.AllSponsors)
        {
            OnSponsorBought(sponsor.ID);
        }
    }

    /// <summary>
    /// Writes each hireable person's cost into its text, using the INGAME_COST format with the cost
    /// run through ToGoodString(true). It runs only from Start and UpdateEverything, so a cost
    /// change is shown only after one of those runs again.
    /// </summary>
    private void FillPeopleCosts()
    {
        // The "1" entries use StateController's *1Guy objects. The suspension texts are named FSus
        // and RSus while their state objects are named FSuspension and RSuspension.
        FTires1ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.FTires1Guy.Cost.ToGoodString(true));
        FSus1ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.FSuspension1Guy.Cost.ToGoodString(true));
        Steering1ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Steering1Guy.Cost.ToGoodString(true));
        Exhaust1ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Exhaust1Guy.Cost.ToGoodString(true));
        RSus1ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.RSuspension1Guy.Cost.ToGoodString(true));
        Electronics1ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Electronics1Guy.Cost.ToGoodString(true));
        RTires1ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.RTires1Guy.Cost.ToGoodString(true));
        Cooling1ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Cooling1Guy.Cost.ToGoodString(true));
        Chasis1ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Chasis1Guy.Cost.ToGoodString(true));
        FWing1ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.FWing1Guy.Cost.ToGoodString(true));
        Fluids1ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Fluids1Guy.Cost.ToGoodString(true));
        Brakes1ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Brakes1Guy.Cost.ToGoodString(true));
        Gearbox1ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Gearbox1Guy.Cost.ToGoodString(true));
        RWing1ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.RWing1Guy.Cost.ToGoodString(true));
        ERS1ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.ERS1Guy.Cost.ToGoodString(true));
        Aerodynamics1ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Aerodynamics1Guy.Cost.ToGoodString(true));
        Engine1ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Engine1Guy.Cost.ToGoodString(true));
        Turbo1ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Turbo1Guy.Cost.ToGoodString(true));

        // Same formatting for the "2" entries, read from the *2Guy objects.
        FTires2ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.FTires2Guy.Cost.ToGoodString(true));
        FSus2ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.FSuspension2Guy.Cost.ToGoodString(true));
        Steering2ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Steering2Guy.Cost.ToGoodString(true));
        Exhaust2ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Exhaust2Guy.Cost.ToGoodString(true));
        RSus2ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.RSuspension2Guy.Cost.ToGoodString(true));
        Electronics2ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Electronics2Guy.Cost.ToGoodString(true));
        RTires2ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.RTires2Guy.Cost.ToGoodString(true));
        Cooling2ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Cooling2Guy.Cost.ToGoodString(true));
        Chasis2ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Chasis2Guy.Cost.ToGoodString(true));
        FWing2ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.FWing2Guy.Cost.ToGoodString(true));
        Fluids2ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Fluids2Guy.Cost.ToGoodString(true));
        Brakes2ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Brakes2Guy.Cost.ToGoodString(true));
        Gearbox2ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Gearbox2Guy.Cost.ToGoodString(true));
        RWing2ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.RWing2Guy.Cost.ToGoodString(true));
        ERS2ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.ERS2Guy.Cost.ToGoodString(true));
        Aerodynamics2ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Aerodynamics2Guy.Cost.ToGoodString(true));
        Engine2ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Engine2Guy.Cost.ToGoodString(true));
        Turbo2ManCost.text = string.Format(LanguageController.Instance.INGAME_COST, StateController.Instance.Turbo2Guy.Cost.ToGoodString(true));
    }

    /// <summary>
    /// Fills one price text per entry in PaintCarPriceTexts, using that entry's index as the paint
    /// number; the price is not wrapped in the INGAME_COST format.
    /// </summary>
    public void FillPaintCosts()
    {
        for (int i = 0; i < PaintCarPriceTexts.Length; i++)
        {
            PaintCarPriceTexts[i].text = StateController.Instance.GetPaintCost(i).ToGoodString(true);
        }
    }

    /// <summary>
    /// Spawns a floating text at pos worth the current per-tap research points times force: with
    /// rppt 50 and force 2 it shows 100. The final true matches the flag ShowEarnedPoints uses for
    /// research points; money uses false.
    /// </summary>
    public void ShowPlusText(Vector3 pos, float force = 1f)
    {
        PlusTexts.GetObject(pos, MoneyController.Instance.rppt * force, true);
    }

    public void FlashResearchPointsText()
    {
        // StopCoroutine by name only stops coroutines started by name, so a flash already running
        // is stopped before the new one starts.
        StopCoroutine("FlashRP");
        // The string must match the coroutine's method name exactly; renaming FlashRP without
        // changing both strings here would stop the flash from running.
        StartCoroutine("FlashRP");
    }

    /// <summary>
    /// Restarts the money flash from its first frame, with the same string-based stop and start as
    /// FlashResearchPointsText.
    /// </summary>
    public void FlashMoneyText()
    {
        // Same rule as above: this string must stay equal to the FlashMoney method name.
        StopCoroutine("FlashMoney");
        StartCoroutine("FlashMoney");
    }

    /// <summary>
    /// Restarts the progress bar flash; calling it again mid-flash makes the colour jump back to
    /// white and run the full 21 frames again.
    /// </summary>
    public void FlashProgressBarFill()
    {
        StopCoroutine("FlashProgressBar");
        StartCoroutine("FlashProgressBar");
    }

    /// <summary>
    /// A 21-frame flash. Frames 0 to 9 blend from white toward flashColor, and frames 10 to 20
    /// blend back, ending at pure white.
    /// </summary>
    private IEnumerator FlashProgressBar()
    {
        // Twenty steps, so the loop runs 21 frames, i from 0 to 20 inclusive, with its midpoint at
        // 10.
        float total = 20.0f;

        for (int i = 0; i <= total; i++)
        {
            if (i < total / 2)
            {
                // Blend weight toward flashColor: i 0 gives 0 (white), i 5 gives 0.5, i 9 gives
                // 0.9.
                float m = (float)i * 2 / total;
                GoalProgressBarFill.color = new Color(1.0f - (1.0f - flashColor.r) * m, 1.0f - (1.0f - flashColor.g) * m, 1.0f - (1.0f - flashColor.b) * m);
            }
            else
            {
                // Weight back toward white, counted from the midpoint: i 10 gives 0 (flashColor
                // exactly), i 15 gives 0.5, i 20 gives 1 (white).
                float m = ((float)i - total / 2) * 2 / total;
                GoalProgressBarFill.color = new Color(flashColor.r + (1.0f - flashColor.r) * m, flashColor.g + (1.0f - flashColor.g) * m, flashColor.b + (1.0f - flashColor.b) * m);
            }
            // One step per rendered frame, so the flash takes 21 frames whatever the frame rate.
            yield return null;
        }
    }

    /// <summary>
    /// Same 21-frame white-to-flashColor-to-white blend as FlashProgressBar, applied to MoneyText.
    /// The three-component Color constructor sets alpha to 1, so the text ends fully opaque white
    /// whatever colour it had before.
    /// </summary>
    private IEnumerator FlashMoney()
    {
        float total = 20.0f;

        for (int i = 0; i <= total; i++)
        {
            if (i < total / 2)
            {
                // Rising half: i 4 gives m 0.4, so each channel sits 40% of the way from 1 to
                // flashColor.
                float m = (float)i * 2 / total;
                MoneyText.color = new Color(1.0f - (1.0f - flashColor.r) * m, 1.0f - (1.0f - flashColor.g) * m, 1.0f - (1.0f - flashColor.b) * m);
            }
            else
            {
                // Falling half: i 12 gives m 0.2, so each channel is flashColor plus 20% of the
                // gap back to 1.
                float m = ((float)i - total / 2) * 2 / total;
                MoneyText.color = new Color(flashColor.r + (1.0f - flashColor.r) * m, flashColor.g + (1.0f - flashColor.g) * m, flashColor.b + (1.0f - flashColor.b) * m);
            }
            yield return null;
        }
    }

    /// <summary>
    /// The research points copy of the same flash; it ends with ResearchPointsText opaque white.
    /// </summary>
    private IEnumerator FlashRP()
    {
        float total = 20.0f;

        for (int i = 0; i <= total; i++)
        {
            if (i < total / 2)
            {
                float m = (float)i * 2 / total;
                // Each channel is 1 - (1 - c) * m; for a flashColor red of 0.2 at i 5, red becomes
                // 1 - 0.8 * 0.5 = 0.6.
                ResearchPointsText.color = new Color(1.0f - (1.0f - flashColor.r) * m, 1.0f - (1.0f - flashColor.g) * m, 1.0f - (1.0f - flashColor.b) * m);
            }
            else
            {
                float m = ((float)i - total / 2) * 2 / total;
                // Each channel is c + (1 - c) * m; for the same red of 0.2 at i 15, red becomes
                // 0.2 + 0.8 * 0.5 = 0.6, so the two halves mirror each other.
                ResearchPointsText.color = new Color(flashColor.r + (1.0f - flashColor.r) * m, flashColor.g + (1.0f - flashColor.g) * m, flashColor.b + (1.0f - flashColor.b) * m);
            }
            yield return null;
        }
    }

    //Action functions ------------------

    public void OnPartLevelChanged(Parts part)
    {
        // Whatever part is passed, every part panel's visibility is re-set first, so unlocking one
        // part can show the next one even though only the named part's texts are redrawn below.
        FTires.SetActive(StateController.Instance.FTires.IsVisible);
        FSuspension.SetActive(StateController.Instance.FSuspension.IsVisible);
        Steering.SetActive(StateController.Instance.Steering.IsVisible);
        Exhaust.SetActive(StateController.Instance.Exhaust.IsVisible);
        RSuspension.SetActive(StateController.Instance.RSuspension.IsVisible);
        Electronics.SetActive(StateController.Instance.Electronics.IsVisible);
        RTires.SetActive(StateController.Instance.RTires.IsVisible);
        Cooling.SetActive(StateController.Instance.Cooling.IsVisible);
        Chasis.SetActive(StateController.Instance.Chasis.IsVisible);
        FWing.SetActive(StateController.Instance.FWing.IsVisible);
        Fluids.SetActive(StateController.Instance.Fluids.IsVisible);
        Brakes.SetActive(StateController.Instance.Brakes.IsVisible);
        Gearbox.SetActive(StateController.Instance.Gearbox.IsVisible);
        RWing.SetActive(StateController.Instance.RWing.IsVisible);
        ERS.SetActive(StateController.Instance.ERS.IsVisible);
        Aerodynamics.SetActive(StateController.Instance.Aerodynamics.IsVisible);
        Engine.SetActive(StateController.Instance.Engine.IsVisible);
        Turbo.SetActive(StateController.Instance.Turbo.IsVisible);

        // Lets StatsController re-check its own UI after visibility may have changed.
        StatsController.Instance.SetUIElementsActive();

        // Shows the placeholder only when not a single person in AllPeople is visible; one visible
        // person is enough to hide it.
        if (StateController.Instance.AllPeople.Where(p => p.IsVisible).Count() < 1)
        {
            NoOneToShow.SetActive(true);
        }
        else
        {
            NoOneToShow.SetActive(false);
        }

        // Only the named part's texts, image and its two person entries are redrawn; the person
        // entries live here so that OnPersonBought can reuse this method.
        switch (part)
        {
            //ZESPÓŁ PRZEDNIEGO KOŁA
            case Parts.FrontTires:
                // Each case hands UpdateCarUI the part's state object together with its matching
                // texts and image; a mismatched pair here would show one part's numbers on
                // another's panel.
                UpdateCarUI(StateController.Instance.FTires, FTiresLvlText, FTiresCostText, FTiresCurrentRPPSText, FTiresAddRPPSText, FTiresImage);

                // The person entries follow their own IsVisible flags, read from StateController
                // and not from the part's level.
                FTires1Man.SetActive(StateController.Instance.FTires1Guy.IsVisible);
                FTires2Man.SetActive(StateController.Instance.FTires2Guy.IsVisible);

                break;

            //ZESPÓŁ PRZEDNIEGO ZAWIESZENIA
            case Parts.FrontSuspension:
                UpdateCarUI(StateController.Instance.FSuspension, FSuspensionLvlText, FSuspensionCostText, FSuspensionCurrentRPPSText, FSuspensionAddRPPSText, FSuspensionImage);

                FSus1Man.SetActive(StateController.Instance.FSuspension1Guy.IsVisible);
                FSus2Man.SetActive(StateController.Instance.FSuspension2Guy.IsVisible);

                break;

            // ZESPÓŁ STEROWNICZY

            case Parts.Steering:
                UpdateCarUI(StateController.Instance.Steering, SteeringLvlText, SteeringCostText, SteeringCurrentRPPSText, SteeringAddRPPSText, SteeringImage);

                Steering1Man.SetActive(StateController.Instance.Steering1Guy.IsVisible);
                Steering2Man.SetActive(StateController.Instance.Steering2Guy.IsVisible);

                break;

            // ZESPÓŁ UKŁADU WYDECHOWEGO

            case Parts.Exhaust:
                UpdateCarUI(StateController.Instance.Exhaust, ExhaustLvlText, ExhaustCostText, ExhaustCurrentRPPSText, ExhaustAddRPPSText, ExhaustImage);

                Exhaust1Man.SetActive(StateController.Instance.Exhaust1Guy.IsVisible);
                Exhaust2Man.SetActive(StateController.Instance.Exhaust2Guy.IsVisible);

                break;

            // ZESPÓŁ TYLNEGO ZAWIESZENIA

            case Parts.RearSuspension:
                UpdateCarUI(StateController.Instance.RSuspension, RSuspensionLvlText, RSuspensionCostText, RSuspensionCurrentRPPSText, RSuspensionAddRPPSText, RSuspensionImage);

                RSus1Man.SetActive(StateController.Instance.RSuspension1Guy.IsVisible);
                RSus2Man.SetActive(StateController.Instance.RSuspension2Guy.IsVisible);

                break;

            // SYSTEM ELEKTRONICZNY

            case Parts.Electronics:
                UpdateCarUI(StateController.Instance.Electronics, ElectronicsLvlText, ElectronicsCostText, ElectronicsCurrentRPPSText, ElectronicsAddRPPSText, ElectronicsImage);

                Electronics1Man.SetActive(StateController.Instance.Electronics1Guy.IsVisible);
                Electronics2Man.SetActive(StateController.Instance.Electronics2Guy.IsVisible);

                break;

            // ZESPÓŁ TYLNEGO KOŁA

            case Parts.RearTires:
                UpdateCarUI(StateController.Instance.RTires, RTiresLvlText, RTiresCostText, RTiresCurrentRPPSText, RTiresAddRPPSText, RTiresImage);

                RTires1Man.SetActive(StateController.Instance.RTires1Guy.IsVisible);
                RTires2Man.SetActive(StateController.Instance.RTires2Guy.IsVisible);

                break;

            // ZESPÓŁ CHŁODZENIA

            case Parts.Cooling:
                UpdateCarUI(StateController.Instance.Cooling, CoolingLvlText, CoolingCostText, CoolingCurrentRPPSText, CoolingAddRPPSText, CoolingImage);

                Cooling1Man.SetActive(StateController.Instance.Cooling1Guy.IsVisible);
                Cooling2Man.SetActive(StateController.Instance.Cooling2Guy.IsVisible);

                break;

            // ZESPÓŁ PODWOZIA

            case Parts.Chasis:
                UpdateCarUI(StateController.Instance.Chasis, ChasisLvlText, ChasisCostText, ChasisCurrentRPPSText, ChasisAddRPPSText, ChasisImage);

                Chasis1Man.SetActive(StateController.Instance.Chasis1Guy.IsVisible);
                Chasis2Man.SetActive(StateController.Instance.Chasis2Guy.IsVisible);

                break;

            // ZESPÓŁ PRZEDNIEGO SPOILERA

            case Parts.FrontWing:
                UpdateCarUI(StateController.Instance.FWing, FWingLvlText, FWingCostText, FWingCurrentRPPSText, FWingAddRPPSText, FWingImage);

                FWing1Man.SetActive(StateController.Instance.FWing1Guy.IsVisible);
                FWing2Man.SetActive(StateController.Instance.FWing2Guy.IsVisible);

                break;

            // ZESPÓŁ PŁYNÓW

            case Parts.Fluids:
                UpdateCarUI(StateController.Instance.Fluids, FluidsLvlText, FluidsCostText, FluidsCurrentRPPSText, FluidsAddRPPSText, FluidsImage);

                Fluids1Man.SetActive(StateController.Instance.Fluids1Guy.IsVisible);
                Fluids2Man.SetActive(StateController.Instance.Fluids2Guy.IsVisible);

                break;

            // SYSTEM HAMOWANIA

            case Parts.Brakes:
                UpdateCarUI(StateController.Instance.Brakes, BrakesLvlText, BrakesCostText, BrakesCurrentRPPSText, BrakesAddRPPSText, BrakesImage);

                Brakes1Man.SetActive(StateController.Instance.Brakes1Guy.IsVisible);
                Brakes2Man.SetActive(StateController.Instance.Brakes2Guy.IsVisible);

                break;

            // SKRZYNIA BIEGÓW

            case Parts.Gearbox:
                UpdateCarUI(StateController.Instance.Gearbox, GearboxLvlText, GearboxCostText, GearboxCurrentRPPSText, GearboxAddRPPSText, GearboxImage);

                Gearbox1Man.SetActive(StateController.Instance.Gearbox1Guy.IsVisible);
                Gearbox2Man.SetActive(StateController.Instance.Gearbox2Guy.IsVisible);

                break;

            // ZESPÓŁ TYLNEGO SPOILERA

            case Parts.RearWing:
                UpdateCarUI(StateController.Instance.RWing, RWingLvlText, RWingCostText, RWingCurrentRPPSText, RWingAddRPPSText, RWingImage);

                RWing1Man.SetActive(StateController.Instance.RWing1Guy.IsVisible);
                RWing2Man.SetActive(StateController.Instance.RWing2Guy.IsVisible);

                break;

            // ERS

            case Parts.ERS:
                UpdateCarUI(StateController.Instance.ERS, ERSLvlText, ERSCostText, ERSCurrentRPPSText, ERSAddRPPSText, ERSImage);

                ERS1Man.SetActive(StateController.Instance.ERS1Guy.IsVisible);
                ERS2Man.SetActive(StateController.Instance.ERS2Guy.IsVisible);

                break;

            // AERODYNAMIKA

            case Parts.Aerodynamics:
                UpdateCarUI(StateController.Instance.Aerodynamics, AerodynamicsLvlText, AerodynamicsCostText, AerodynamicsCurrentRPPSText, AerodynamicsAddRPPSText, AerodynamicsImage);

                Aerodynamics1Man.SetActive(StateController.Instance.Aerodynamics1Guy.IsVisible);
                Aerodynamics2Man.SetActive(StateController.Instance.Aerodynamics2Guy.IsVisible);

                break;

            // SILNIK

            case Parts.Engine:
                UpdateCarUI(StateController.Instance.Engine, EngineLvlText, EngineCostText, EngineCurrentRPPSText, EngineAddRPPSText, EngineImage);

                Engine1Man.SetActive(StateController.Instance.Engine1Guy.IsVisible);
                Engine2Man.SetActive(StateController.Instance.Engine2Guy.IsVisible);

                break;

            // TURBO

            case Parts.Turbo:
                UpdateCarUI(StateController.Instance.Turbo, TurboLvlText, TurboCostText, TurboCurrentRPPSText, TurboAddRPPSText, TurboImage);

                Turbo1Man.SetActive(StateController.Instance.Turbo1Guy.IsVisible);
                Turbo2Man.SetActive(StateController.Instance.Turbo2Guy.IsVisible);

                break;

            // A Parts value with no case still gets the visibility pass above and the RPPS
            // recalculation below, but no panel texts change.
            default:
                break;
        }
        // Runs after every call, including each step of the staggered refresh, so the totals shown
        // by Update follow the latest part and person state.
        MoneyController.Instance.RecalculateRPPS();
    }

    /// <summary>
    /// Writes the part's level, cost, current per-second value and added per-second value, then may
    /// swap its image. The sprite shown is the model for the next level, Level + 1, so the picture
    /// previews what the upgrade gives.
    /// </summary>
    private void UpdateCarUI(Part part, Text lvlText, Text costText, Text currentRPPSText, Text addRPPSText, Image image)
    {
        // Each text goes through a format string from LanguageController, so the wording and
        // layout come from there and only the number is supplied here.
        lvlText.text = string.Format(LanguageController.Instance.UPGRADEPANELS_LVL, part.Level.ToString());
        costText.text = string.Format(LanguageController.Instance.INGAME_COST, part.CurrentCost.ToGoodString(true));
        currentRPPSText.text = string.Format(LanguageController.Instance.UPGRADEPANELS_CURRENT_PS, part.CurrentRPPS.ToGoodString(true));
        addRPPSText.text = string.Format(LanguageController.Instance.UPGRADEPANELS_ADD, part.SingleRPPS.ToGoodString(true));

        // Sprite loading is costly, so it happens only while Time.frameCount is below 100
        // (covering the first full redraw), when the next level is a threshold by IsThreshold, or
        // while a paint job is in progress.
        if (Time.frameCount < 100 || part.IsThreshold(part.Level + 1) || StateController.Instance.paintingCar)
        {
            // The empty start value is always overwritten by one of the two branches below.
            string spritePath = string.Empty;

            // These three parts have a sprite per paint job, so their path has an extra folder
            // named by paintJobNumber.
            if (part.Type == Parts.Aerodynamics || part.Type == Parts.FrontWing || part.Type == Parts.RearWing)
            {
                // Builds TEXTURES_PATH + CARPARTS_TEXTURES_PATH + paint job + "/" + ResourcesName
                // + " " + model number; with paint job 2 and model 3 the tail is
                // "2/<ResourcesName> 3".
                spritePath = string.Format("{0}{1}{2}/{3} {4}", Constants.TEXTURES_PATH, Constants.CARPARTS_TEXTURES_PATH, StateController.Instance.paintJobNumber.ToString(), part.ResourcesName, part.GetModelNumber(part.Level + 1).ToString());
            }
            else
            {
                // Paint-independent parts use TEXTURES_PATH + CARPARTS_TEXTURES_PATH +
                // ResourcesName + " " + model number, with no paint folder.
                spritePath = string.Format("{0}{1}{2} {3}", Constants.TEXTURES_PATH, Constants.CARPARTS_TEXTURES_PATH, part.ResourcesName, part.GetModelNumber(part.Level + 1).ToString());
            }
            // Resources.Load returns null when nothing of type Sprite exists at that path.
            Sprite sprite = Resources.Load<Sprite>(spritePath);

            // A failed load keeps the sprite already on the image instead of blanking it.
            if (sprite != null)
            {
                image.sprite = sprite;
            }
        }
    }

    /// <summary>
    /// The garage shows per-tap values (CurrentRPPT and SingleRPPT) instead of per-second ones,
    /// then shares the level, cost and image logic with the other buildings.
    /// </summary>
    private void UpdateGarageUI()
    {
        // Uses the per-tap "current" format UPGRADEPANELS_CURRENT_PT, while parts use the
        // per-second format.
        GarageCurrentRPPTText.text = string.Format(LanguageController.Instance.UPGRADEPANELS_CURRENT_PT, StateController.Instance.Garage.CurrentRPPT.ToGoodString(true));
        GarageAddRPPTText.text = string.Format(LanguageController.Instance.UPGRADEPANELS_ADD, StateController.Instance.Garage.SingleRPPT.ToGoodString(true));

        // The garage image follows the same rule as the other buildings: a reload in the early
        // frames or when the next level is a threshold.
        UpdateBuildingUI(StateController.Instance.Garage, GarageLvlText, GarageCostText, GarageImage);
    }

    /// <summary>
    /// Redraws the panel for one building type. Shop has no panel work here, because sponsor
    /// entries are redrawn by OnSponsorBought.
    /// </summary>
    public void OnBuildingLevelChanged(Buildings building)
    {
        switch (building)
        {
            case Buildings.Garage:

                UpdateGarageUI();

                break;

            case Buildings.Paint:

                // The current bonus text receives the multiplier as a percent string plus a
                // per-tap suffix; the next-level text below uses its own per-tap format.
                PaintGarageCurrentBonusText.text = string.Format(LanguageController.Instance.UPGRADEPANELS_CURRENT_BONUS, StateController.Instance.PaintGarage.multiplier.BonusToPercentString(false), LanguageController.Instance.UPGRADEPANELS_PER_TAP);
                PaintGarageNextBonusText.text = string.Format(LanguageController.Instance.UPGRADEPANELS_NEXT_BONUS_PER_TAP, StateController.Instance.PaintGarage.NextMultiplier.BonusToPercentString(true));

                UpdateBuildingUI(StateController.Instance.PaintGarage, PaintGarageLvlText, PaintGarageCostText, PaintGarageImage);

                // A paint garage change makes the garage recompute its earnings before its panel
                // is redrawn, so the garage's per-tap texts show values worked out after the
                // change.
                StateController.Instance.Garage.RecalculateCurrencyEarnings();
                UpdateGarageUI();

                break;

            case Buildings.Dyno:

                // Dyno and wind tunnel show their bonuses with the per-second suffix and formats,
                // unlike the paint garage's per-tap ones.
                DynoCurrentBonusText.text = string.Format(LanguageController.Instance.UPGRADEPANELS_CURRENT_BONUS, StateController.Instance.Dyno.Multiplier.BonusToPercentString(false), LanguageController.Instance.UPGRADEPANELS_PER_SEC);
                DynoNextBonusText.text = string.Format(LanguageController.Instance.UPGRADEPANELS_NEXT_BONUS_PER_SEC, StateController.Instance.Dyno.NextMultiplier.BonusToPercentString(true));

                UpdateBuildingUI(StateController.Instance.Dyno, DynoLvlText, DynoCostText, DynoImage);

                break;

            case Buildings.Aero:

                WindTunnelCurrentBonusText.text = string.Format(LanguageController.Instance.UPGRADEPANELS_CURRENT_BONUS, StateController.Instance.WindTunnel.multiplier.BonusToPercentString(false), LanguageController.Instance.UPGRADEPANELS_PER_SEC);
                WindTunnelNextBonusText.text = string.Format(LanguageController.Instance.UPGRADEPANELS_NEXT_BONUS_PER_SEC, StateController.Instance.WindTunnel.NextMultiplier.BonusToPercentString(true));

                UpdateBuildingUI(StateController.Instance.WindTunnel, WindTunnelLvlText, WindTunnelCostText, WindTunnelImage);

                break;

            case Buildings.Office:

                // The office shows its CurrentBonus value directly, with no percent conversion.
                OfficeCurrentBonusText.text = string.Format(LanguageController.Instance.OFFICE_UPGRADE_CURRENT_BONUS, StateController.Instance.Office.CurrentBonus);
                // The next-level office bonus is always shown as 1, whatever the current level.
                OfficeNextBonusText.text = string.Format(LanguageController.Instance.OFFICE_UPGRADE_ADD_BONUS, 1);

                UpdateBuildingUI(StateController.Instance.Office, OfficeLvlText, OfficeCostText, OfficeImage);

                break;

            // Nothing to redraw: sponsor texts are handled by OnSponsorBought.
            case Buildings.Shop:

                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Shared by every building: writes level and cost and, under the same frame-count or threshold
    /// rule as parts, loads the sprite for model Level + 1. Unlike parts, painting the car does not
    /// trigger a reload here.
    /// </summary>
    private void UpdateBuildingUI(Building building, Text lvlText, Text costText, Image image)
    {
        lvlText.text = string.Format(LanguageController.Instance.UPGRADEPANELS_LVL, building.Level.ToString());
        costText.text = string.Format(LanguageController.Instance.INGAME_COST, building.CurrentCost.ToGoodString(true));

        // While Time.frameCount is below 100 the sprite is always refreshed, which covers the
        // first full redraw from Start.
        if (Time.frameCount < 100 || building.IsThreshold(building.Level + 1))
        {
            string spritePath = string.Empty;

            // Path is TEXTURES_PATH + BUILDINGS_TEXTURES_PATH + ResourcesName + " " + next model
            // number; buildings have no paint folder.
            spritePath = string.Format("{0}{1}{2} {3}", Constants.TEXTURES_PATH, Constants.BUILDINGS_TEXTURES_PATH, building.ResourcesName, building.GetModelNumber(building.Level + 1).ToString());
            Sprite sprite = Resources.Load<Sprite>(spritePath);

            // A missing sprite keeps the current image.
            if (sprite != null)
            {
                image.sprite = sprite;
            }
        }
    }

    /// <summary>
    /// A person purchase is drawn through the part handler, because person visibility and the
    /// part's per-second text are both refreshed there.
    /// </summary>
    public void OnPersonBought(Parts part)
    {
        OnPartLevelChanged(part);
    }

    /// <summary>
    /// Re-sets every sponsor entry's visibility, then redraws the texts for the sponsor whose ID
    /// equals id. The id is used both to find the sponsor and as the array index, so the two must
    /// agree.
    /// </summary>
    public void OnSponsorBought(int id)
    {
        foreach (Sponsor sponsor in StateController.Instance.AllSponsors)
        {
            // A sponsor's ID is its slot in S; a sponsor whose ID falls outside S would throw
            // here.
            S[sponsor.ID].SetActive(sponsor.IsVisible);
        }
        // Lets StatsController re-check its sponsor-related UI after visibility changes.
        StatsController.Instance.SetSponsorUIActive();

        // FirstOrDefault returns null when no sponsor has this id, and the lines below then read
        // s, so id must belong to an existing sponsor.
        Sponsor s = StateController.Instance.AllSponsors.Where(o => o.ID == id).FirstOrDefault();

        // Sponsors show money per second (CurrentMPS, SingleMPS), not research points.
        SLvlText[id].text = string.Format(LanguageController.Instance.UPGRADEPANELS_LVL, s.Level.ToString());
        SCostText[id].text = string.Format(LanguageController.Instance.INGAME_COST, s.CurrentCost.ToGoodString(true));
        SCurrentMPSPSText[id].text = string.Format(LanguageController.Instance.UPGRADEPANELS_CURRENT_PS, s.CurrentMPS.ToGoodString(true));
        SAddMPSText[id].text = string.Format(LanguageController.Instance.UPGRADEPANELS_ADD, s.SingleMPS.ToGoodString(true));
    }

    //Button functions-------------

    public void AddPartLevel(int partNo)
    {
        // Called from UI buttons with an int; the button's argument must equal the underlying
        // value of the intended Parts member. No UI is touched here.
        StateController.Instance.AddPartLevel((Parts)partNo);
    }

    /// <summary>
    /// Same int-to-enum cast for buildings; the button argument must match the Buildings member's
    /// underlying value.
    /// </summary>
    public void AddBuildingLevel(int buildingNo)
    {
        StateController.Instance.AddBuildingLevel((Buildings)buildingNo);
    }

    /// <summary>
    /// Endless polling loop. Each pass enables or disables the buy buttons of only the panels that
    /// are currently active, then waits 0.16 seconds, so a button can lag a change in money by up
    /// to about that long.
    /// </summary>
    private IEnumerator UpdateButtonsInteractable()
    {
        // The loop never ends on its own; it stops only when this component's coroutines are
        // stopped.
        while (true)
        {
            if (AdminMode)
            {
                // Reads the duration of the frame on which the coroutine resumed: a deltaTime of
                // 0.02 gives "50.00".
                AdminFPSText.text = string.Format("{0:0.00}", 1f / Time.deltaTime);
            }

            // The garage button is checked together with the car parts because both sit on
            // CarAndGaragePanel.
            if (CarAndGaragePanel.activeSelf)
            {
                FTiresButton.interactable = StateController.Instance.FTires.CanBeBought;
                FSuspensionButton.interactable = StateController.Instance.FSuspension.CanBeBought;
                SteeringButton.interactable = StateController.Instance.Steering.CanBeBought;
                ExhaustButton.interactable = StateController.Instance.Exhaust.CanBeBought;
                RSuspensionButton.interactable = StateController.Instance.RSuspension.CanBeBought;
                ElectronicsButton.interactable = StateController.Instance.Electronics.CanBeBought;
                RTiresButton.interactable = StateController.Instance.RTires.CanBeBought;
                CoolingButton.interactable = StateController.Instance.Cooling.CanBeBought;
                ChasisButton.interactable = StateController.Instance.Chasis.CanBeBought;
                FWingButton.interactable = StateController.Instance.FWing.CanBeBought;
                FluidsButton.interactable = StateController.Instance.Fluids.CanBeBought;
                BrakesButton.interactable = StateController.Instance.Brakes.CanBeBought;
                GearboxButton.interactable = StateController.Instance.Gearbox.CanBeBought;
                RWingButton.interactable = StateController.Instance.RWing.CanBeBought;
                ERSButton.interactable = StateController.Instance.ERS.CanBeBought;
                AerodynamicsButton.interactable = StateController.Instance.Aerodynamics.CanBeBought;
                EngineButton.interactable = StateController.Instance.Engine.CanBeBought;
                TurboButton.interactable = StateController.Instance.Turbo.CanBeBought;
                GarageButton.interactable = StateController.Instance.Garage.CanBeBought;
            }

            // The paint garage button and the general paint button are checked here; the
            // per-colour paint buttons are checked in a separate block further down.
            if (PaintPanel.activeSelf)
            {
                PaintGarageButton.interactable = StateController.Instance.PaintGarage.CanBeBought;
                PaintCarButton.interactable = StateController.Instance.CheckIfPaintAvaliable();
            }

            if (DynoPanel.activeSelf)
            {
                DynoButton.interactable = StateController.Instance.Dyno.CanBeBought;
            }

            if (AeroPanel.activeSelf)
            {
                WindTunnelButton.interactable = StateController.Instance.WindTunnel.CanBeBought;
            }

            // Person buttons and sponsor buttons are all checked under OfficePanel, so sponsor
            // buttons are updated only while this panel is active.
            if (OfficePanel.activeSelf)
            {
                OfficeButton.interactable = StateController.Instance.Office.CanBeBought;

                FTires1ManButton.interactable = StateController.Instance.FTires1Guy.CanBeBought;
                FSus1ManButton.interactable = StateController.Instance.FSuspension1Guy.CanBeBought;
                Steering1ManButton.interactable = StateController.Instance.Steering1Guy.CanBeBought;
                Exhaust1ManButton.interactable = StateController.Instance.Exhaust1Guy.CanBeBought;
                RSus1ManButton.interactable = StateController.Instance.RSuspension1Guy.CanBeBought;
                Electronics1ManButton.interactable = StateController.Instance.Electronics1Guy.CanBeBought;
                RTires1ManButton.interactable = StateController.Instance.RTires1Guy.CanBeBought;
                Cooling1ManButton.interactable = StateController.Instance.Cooling1Guy.CanBeBought;
                Chasis1ManButton.interactable = StateController.Instance.Chasis1Guy.CanBeBought;
                FWing1ManButton.interactable = StateController.Instance.FWing1Guy.CanBeBought;
                Fluids1ManButton.interactable = StateController.Instance.Fluids1Guy.CanBeBought;
                Brakes1ManButton.interactable = StateController.Instance.Brakes1Guy.CanBeBought;
                Gearbox1ManButton.interactable = StateController.Instance.Gearbox1Guy.CanBeBought;
                RWing1ManButton.interactable = StateController.Instance.RWing1Guy.CanBeBought;
                ERS1ManButton.interactable = StateController.Instance.ERS1Guy.CanBeBought;
                Aerodynamics1ManButton.interactable = StateController.Instance.Aerodynamics1Guy.CanBeBought;
                Engine1ManButton.interactable = StateController.Instance.Engine1Guy.CanBeBought;
                Turbo1ManButton.interactable = StateController.Instance.Turbo1Guy.CanBeBought;

                FTires2ManButton.interactable = StateController.Instance.FTires2Guy.CanBeBought;
                FSus2ManButton.interactable = StateController.Instance.FSuspension2Guy.CanBeBought;
                Steering2ManButton.interactable = StateController.Instance.Steering2Guy.CanBeBought;
                Exhaust2ManButton.interactable = StateController.Instance.Exhaust2Guy.CanBeBought;
                RSus2ManButton.interactable = StateController.Instance.RSuspension2Guy.CanBeBought;
                Electronics2ManButton.interactable = StateController.Instance.Electronics2Guy.CanBeBought;
                RTires2ManButton.interactable = StateController.Instance.RTires2Guy.CanBeBought;
                Cooling2ManButton.interactable = StateController.Instance.Cooling2Guy.CanBeBought;
                Chasis2ManButton.interactable = StateController.Instance.Chasis2Guy.CanBeBought;
                FWing2ManButton.interactable = StateController.Instance.FWing2Guy.CanBeBought;
                Fluids2ManButton.interactable = StateController.Instance.Fluids2Guy.CanBeBought;
                Brakes2ManButton.interactable = StateController.Instance.Brakes2Guy.CanBeBought;
                Gearbox2ManButton.interactable = StateController.Instance.Gearbox2Guy.CanBeBought;
                RWing2ManButton.interactable = StateController.Instance.RWing2Guy.CanBeBought;
                ERS2ManButton.interactable = StateController.Instance.ERS2Guy.CanBeBought;
                Aerodynamics2ManButton.interactable = StateController.Instance.Aerodynamics2Guy.CanBeBought;
                Engine2ManButton.interactable = StateController.Instance.Engine2Guy.CanBeBought;
                Turbo2ManButton.interactable = StateController.Instance.Turbo2Guy.CanBeBought;

                // The sponsor's ID picks its button, matching the S array layout.
                foreach (Sponsor s in StateController.Instance.AllSponsors)
                {
                    SButton[s.ID].interactable = s.CanBeBought;
                }
            }

            // Second PaintPanel check: each paint button is enabled when money reaches that
            // paint's cost.
            if (PaintPanel.activeSelf)
            {
                for (int i = 0; i < PaintCarButtons.Length; i++)
                {
                    // Compares money to GetPaintCost(i); with 500 money and a cost of 500 the
                    // button is enabled, since the test is inclusive.
                    PaintCarButtons[i].interactable = MoneyController.Instance.money >= StateController.Instance.GetPaintCost(i);
                }
            }

            if (DriveOfferPanel.activeSelf)
            {
                // During the tutorial's offered-drive step this button is left as it is, so the
                // tutorial keeps control of it; otherwise it follows the money check.
                if (!TutorialController.Instance.showTutorial || TutorialController.Instance.currentStep != TutorialSteps.OfferedDrive)
                {
                    // Enabled when money is at least DriveCost, an inclusive test like the paint
                    // buttons.
                    DriveOfferButton.interactable = MoneyController.Instance.money >= GameController.Instance.DriveCost;
                }
            }

            // The pause between passes.
            yield return new WaitForSeconds(0.16f);
        }
    }

    /// <summary>
    /// Runs every frame: rewrites the currency texts, then the drive texts and bars for the current
    /// game state, then the prestige text if its panel is open.
    /// </summary>
    private void Update()
    {
        //Text update
        ResearchPointsText.text = string.Format("{0}", MoneyController.Instance.researchPoints.ToGoodString(false));
        // Totals use ToGoodString(false) and per-second rates use ToGoodString(true), with "/S"
        // appended after the formatted rate.
        ResearchPointsPerSecondText.text = string.Format("{0}/S", MoneyController.Instance.rpps.ToGoodString(true));

        MoneyText.text = string.Format("{0}", MoneyController.Instance.money.ToGoodString(false));
        MoneyPerSecondText.text = string.Format("{0}/S", MoneyController.Instance.mps.ToGoodString(true));

        //Drive UI update

        if (GameController.Instance.gameState == GameState.DriveToRace || GameController.Instance.gameState == GameState.Race)
        {
            // The timer runs on the way to the race and during it; it is left unchanged during the
            // drive back.
            TimeText.text = GameController.Instance.driveElapsed.ToTimeString(false, true, true, true);
        }

        // The bars stay at their last values outside the race and the drive back.
        if (GameController.Instance.gameState == GameState.Race || GameController.Instance.gameState == GameState.DriveFromRace)
        {
            // Goal bar fill is score over goal: a score of 150 against a goal of 300 gives 0.5.
            GoalProgressBar.value = (float)GameController.Instance.currentDriveScore / (float)GameController.Instance.DriveGoal;
            // Car bar fill is distance covered over total race distance; 400 of 1000 gives 0.4.
            CarProgressBar.value = CarMoveController.Instance.CurrentDistance / CarMoveController.Instance.TotalRaceDistance;
        }

        // The prize text is updated only on the drive back, so it shows the prize as it stands
        // then.
        if (GameController.Instance.gameState == GameState.DriveFromRace)
        {
            ScoreText.text = GameController.Instance.currentDrivePrize.ToGoodString(true);
        }

        //Prestige text update
        if (PrestigePanel.activeSelf)
        {
            // A bonus below 1.01 counts as no bonus, so values such as 1.005 show the no-bonus
            // text.
            if (GameController.Instance.CurrentSingleResetBonus < 1.01f)
            {
                prestigeText.text = LanguageController.Instance.INGAME_NO_BONUS;
            }
            else
            {
                // The bonus factor is multiplied by 100 before formatting: 1.25 is passed to
                // INGAME_RESET_BONUS as 125.
                prestigeText.text = string.Format(LanguageController.Instance.INGAME_RESET_BONUS , (GameController.Instance.CurrentSingleResetBonus * 100));
            }
        }
    }

    /// <summary>
    /// Shows or hides the panel for a building. Paint and Dyno panels refuse to open while that
    /// building is still at level 0, but a hide request always goes through, so a closed panel
    /// cannot get stuck open.
    /// </summary>
    public void ShowHidePanel(Buildings building, bool show)
    {
        switch (building)
        {
            case Buildings.Garage:
                CarAndGaragePanel.SetActive(show);
                break;
            case Buildings.Paint:
                // Showing at level 0 exits with the panel left as it was; showing at a higher
                // level, or any hide, sets its state.
                if (show && StateController.Instance.PaintGarage.Level == 0)
                {
                    break;
                }
                else
                {
                    PaintPanel.SetActive(show);
                }
                break;
            case Buildings.Dyno:
                // Same level 0 rule as the paint panel, applied to the dyno.
                if (show && StateController.Instance.Dyno.Level == 0)
                {
                    break;
                }
                else
                {
                    DynoPanel.SetActive(show);
                }
                break;
            case Buildings.Aero:
                // The aero, office and shop panels have no level check and open at any level.
                AeroPanel.SetActive(show);
                break;
            case Buildings.Office:
                OfficePanel.SetActive(show);
                break;
            case Buildings.Shop:
                ShopPanel.SetActive(show);
                break;
        }
    }

    /// <summary>
    /// Reacts to a building being selected: it may open that building's upgrade panel and, for a
    /// locked paint garage or dyno, first offers a modal choice to unlock it.
    /// </summary>
    public void SlideOutUIForBuilding(Buildings building)
    {
        switch (building)
        {
            case Buildings.Garage:
                // The car upgrade panel toggles only once per-second research is at least 30 times
                // the per-tap amount: rpps 300 against rppt 10 gives 30, which opens it, while
                // rpps 290 does not.
                if (MoneyController.Instance.rpps / MoneyController.Instance.rppt >= 30)
                {
                    AnimationController.Instance.ToggleCarUpgradesPanel();
                }
                break;
            case Buildings.Paint:
                // A locked paint garage first gets the unlock choice; the panel toggle below runs
                // whether or not the choice is shown.
                if (StateController.Instance.PaintGarage.Level == 0)
                {
                    // Sets the cart type to ModalPanel while the choice is open; the cancel path
                    // below sets it back to Shop.
                    PluginsController.Instance.CartType = CartType.ModalPanel;
                    // The three callbacks are, in order: buy with in-game currency, cancel
                    // (restore the cart type, hide the panel and move the camera up), and buy
                    // through IAPController with IAPController's PaintCost price.
                    ModalPanelController.Instance.Choice(
                        LanguageController.Instance.BUILDING_UPGRADES_PAINT_GARAGE,
                        LanguageController.Instance.INGAME_BUILDING_UNLOCK_TEXT_PAINT,
                        () => { StateController.Instance.PaintGarage.Buy(); },
                        () =>
                        {
                            // Cancel undoes the selection: it resets the cart type, hides the
                            // building panel for the same building and moves the camera back up.
                            PluginsController.Instance.CartType = CartType.Shop;
                            AnimationController.Instance.HideBuildingPanel(building);
                            CameraMoveController.Instance.GoUp();
                        },
                        null,
                        0, StateController.Instance.PaintGarage.CurrentCost,
                        null,
                        StateController.Instance.PaintGarage.CurrentCost,
                        () => { IAPController.Instance.BuyPaintGarage(); },
                        IAPController.Instance.PaintCost);

                    // Set after Choice, so the yes button reflects whether the paint garage can be
                    // afforded now, whatever state Choice left it in.
                    ModalPanelController.Instance.yesButton.interactable = StateController.Instance.PaintGarage.CanBeBought;
                }

                // Runs after the modal is set up, in both the locked and the unlocked case.
                AnimationController.Instance.TogglePaintGarageUpgradesPanel();
                break;
            case Buildings.Dyno:
                // Same unlock flow as the paint garage, using the dyno's texts, cost and
                // IAPController purchase.
                if (StateController.Instance.Dyno.Level == 0)
                {
                    PluginsController.Instance.CartType = CartType.ModalPanel;
                    ModalPanelController.Instance.Choice(
                        LanguageController.Instance.BUILDING_UPGRADES_DYNO,
                        LanguageController.Instance.INGAME_BUILDING_UNLOCK_TEXT_DYNO,
                        () => { StateController.Instance.Dyno.Buy(); },
                        () =>
                        {
                            PluginsController.Instance.CartType = CartType.Shop;
                            AnimationController.Instance.HideBuildingPanel(building);
                            CameraMoveController.Instance.GoUp();
                        },
                        null,
                        0, StateController.Instance.Dyno.CurrentCost,
                        null,
                        StateController.Instance.Dyno.CurrentCost,
                        () => { IAPController.Instance.BuyDyno(); },
                        IAPController.Instance.DynoCost);

                    // The dyno's yes button follows its CanBeBought, set after the Choice call for
                    // the same reason as the paint garage.
                    ModalPanelController.Instance.yesButton.interactable = StateController.Instance.Dyno.CanBeBought;
                }
                // Toggled whether or not the unlock choice was shown.
                AnimationController.Instance.ToggleDynoGarageUpgradesPanel();
                break;
            case Buildings.Aero:
                AnimationController.Instance.ToggleAeroUpgradesPanel();
                break;
            case Buildings.Office:
                AnimationController.Instance.ToggleOfficeUpgradesPanel();
                break;
            case Buildings.Shop:
                AnimationController.Instance.ToggleShopPanel();
                break;
        }
    }

    /// <summary>
    /// Only activates or deactivates the offer object; no game state changes.
    /// </summary>
    public void SlideAdOffer(bool slideOut)
    {
        AdOffer.SetActive(slideOut);
    }

    public void SlideDriveOffer(bool slideOut)
    {
        DriveOffer.SetActive(slideOut);
    }

    public void SlideBuyOffer(bool slideOut)
    {
        BuyOffer.SetActive(slideOut);
    }

    /// <summary>
    /// Fills the drive offer texts and then shows the panel; the cost is read once, so the cost
    /// text is not refreshed while the panel stays open.
    /// </summary>
    public void ShowDriveOffer()
    {
        // Stored in a double and formatted below through ToGoodString.
        double driveCost = GameController.Instance.DriveCost;
        // The real-money option is hidden once BoughtDriveForFree is true.
        DriveRealMoneyOffer.SetActive(!IAPController.Instance.BoughtDriveForFree);
        // The price is prefixed with a literal "$" and uses the value's ToString, with no currency
        // formatting.
        DriveRealMoneyText.text = string.Format("${0}", IAPController.Instance.DriveForFreeCost.ToString());
        DriveOfferCostText.text = driveCost.ToGoodString(true);

        // Shown last, after every text is filled.
        DriveOfferPanel.SetActive(true);
    }

    public void SlideRateOffer(bool slideOut)
    {
        RateOffer.SetActive(slideOut);
    }

    /// <summary>
    /// Clears the showingRateOffer flag first, then opens a modal with the total research points
    /// earned. Only the rate choice rates the game and marks it rated; the other choice does
    /// nothing.
    /// </summary>
    public void ShowRateOffer()
    {
        // Cleared before the modal opens, whatever the player picks.
        GameController.Instance.showingRateOffer = false;

        // The message shows lifetime research points from StatsController, not the current
        // balance.
        string message = string.Format(LanguageController.Instance.INGAME_YOU_SCORED, StatsController.Instance.Stats.totalRPEarned.ToGoodString(true));

        // Marks ratedGame right after asking PluginsController to rate, without waiting for any
        // result.
        UnityEngine.Events.UnityAction ratePressed = () =>
            {
                PluginsController.Instance.RateGame();
                GameController.Instance.ratedGame = true;
            };

        // The empty lambda is the callback for declining, so declining changes no state.
        ModalPanelController.Instance.Choice(LanguageController.Instance.INGAME_GREAT_TO_HAVE_YOU, message, null, () => { }, ratePressed, 0, 0, LanguageController.Instance.INGAME_YEAH_SURE, -1, null, 0.99f);
    }

    public void SlideResetBonusOfferOut(bool slideOut)
    {
        ResetBonusOffer.SetActive(slideOut);
    }

    /// <summary>
    /// Only sets the GameController flag; no UI object is touched here.
    /// </summary>
    public void ShowResetOffer(bool show)
    {
        GameController.Instance.showingResetBonus = show;
    }

    public void DrivePanelSetActive(bool active)
    {
        DrivePanel.SetActive(active);
    }

    public void DrivingHandsSetActive(bool active)
    {
        DrivingHands.SetActive(active);
    }

    /// <summary>
    /// Shows a modal for research points and money earned, from an ad or while away; the plus texts
    /// appear only after the player closes the modal. Both modal callbacks run the same action, so
    /// the result does not depend on which button is pressed.
    /// </summary>
    public void ShowEarnedPoints(double rpEarned, double moneyEarned, bool fromAd)
    {
        // An ad reward always gets a modal, even when rpEarned is 0, and shows research points
        // only.
        if (fromAd)
        {
            // Camera.main.pixelWidth and pixelHeight are ints, so the halves use integer division:
            // a 1921-pixel width gives 960, and the text starts 100 pixels left of that.
            System.Action earnPoints = new System.Action(
                () => PlusTexts.GetObject(
                    new Vector2(Camera.main.pixelWidth / 2 - 100, Camera.main.pixelHeight / 2), rpEarned, true)
                );

            // Money is passed as 0 to the modal, so an ad reward displays only research points.
            ModalPanelController.Instance.Choice(LanguageController.Instance.INGAME_HERES_YOUR_REWARD, LanguageController.Instance.INGAME_AD_REWARD,
                        null, () => { earnPoints(); }, () => { earnPoints(); }, rpEarned, 0, LanguageController.Instance.INGAME_THANKS, -1, null, 0.99f);
        }
        else
        {
            // With nothing earned while away, no modal is shown at all.
            if (rpEarned != 0 || moneyEarned != 0)
            {
                System.Action earnPoints = new System.Action(
                    () => 
                    {
                        // Each plus text appears only for a positive amount, so a zero or negative
                        // value shows no text even when the modal opens.
                        if (rpEarned > 0)
                        {
                            PlusTexts.GetObject(new Vector2(Camera.main.pixelWidth / 2 - 100, Camera.main.pixelHeight / 2), rpEarned, true);
                        }
                        if (moneyEarned > 0)
                        {
                            // Money appears 100 pixels right of centre with the flag false,
                            // opposite the research points at 100 pixels left with true; on a
                            // 1920x1080 screen these are (1060, 540) and (860, 540).
                            PlusTexts.GetObject(new Vector2(Camera.main.pixelWidth / 2 + 100, Camera.main.pixelHeight / 2), moneyEarned, false);
                        }
                    }
                    );

                // The modal gets both amounts so it can list research points and money together.
                ModalPanelController.Instance.Choice(LanguageController.Instance.INGAME_WELCOME_BACK, LanguageController.Instance.INGAME_YOU_EARNED_WHILE_GONE,
                    null, () => { earnPoints(); }, () => { earnPoints(); }, rpEarned, moneyEarned, LanguageController.Instance.INGAME_THANKS, -1, null, 0.99f);
            }
        }
    }
}
