/*
 * Persists and restores the whole game state through PlayerPrefs. Save copies values from the
 * game's singleton controllers into one SaveClass object and serializes it to JSON with
 * JsonUtility. It then writes the JSON, passed through EncryptDecrypt together with its key, into
 * a manual slot or into one of two automatic slots that the AutoSave coroutine alternates between;
 * a separate key holds ghost-car positions serialized with the GameDevWare Json class. Load reads
 * the slots, keeps the one with the latest DateString and hands it to FillValues. FillValues
 * rebuilds the Person, building, car part and sponsor objects with fixed costs and thresholds,
 * pushes saved levels and settings back into the controllers, and then credits offline income.
 * Save writes nothing until FillValues has set loadedEverything, so Load must run first.
 */
using GameDevWare.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Other code reaches this component through the static Instance property. If the scene holds more
/// than one copy, Instance returns whichever one FindObjectOfType finds.
/// </summary>
public class SaveController : MonoBehaviour
{
    /// <summary>
    /// Seconds waited before each automatic save. One pass of the AutoSave loop waits twice, so
    /// each automatic slot is rewritten every 2 × autoSaveTime seconds. With 90, scAuto is written
    /// at 90, 270 and 450 s after Start, and scAuto2 at 180, 360 and 540 s.
    /// </summary>
    public int autoSaveTime = 90;
    /// <summary>
    /// Paint job number given to a brand-new game; loaded games take PaintJobNumber from the save
    /// instead.
    /// </summary>
    public int defaultPaint;
    private static SaveController _instance;
    /// <summary>
    /// When false, Load ignores every stored slot and starts a new game. The old slots stay in
    /// PlayerPrefs until a later Save overwrites the slot it targets.
    /// </summary>
    public bool loadFromPrefs = true;
    /// <summary>
    /// Gate for Save. In this class it is set only near the end of FillValues, so every Save call
    /// before Load has finished does nothing, autosave ticks included. Once it is true, sc is
    /// non-null, because FillValues has assigned it.
    /// </summary>
    public bool loadedEverything = false;
    /// <summary>
    /// The single SaveClass object for the session. FillValues sets it to the chosen save or to a
    /// fresh SaveClass, and each Save overwrites its fields in place and serializes it again. Any
    /// field Save does not refresh therefore keeps the value it had when the save was loaded or
    /// created.
    /// </summary>
    private SaveClass sc;

    public static SaveController Instance
    {
        get
        {
            // Uses Unity's overloaded boolean test, so both a never-assigned field and a destroyed
            // object trigger a new FindObjectOfType search. If no SaveController exists in the
            // scene, the getter returns null.
            if (!_instance)
            {
                _instance = FindObjectOfType<SaveController>();
            }
            return _instance;
        }
    }


    /// <summary>
    /// Starts the autosave loop once. The coroutine runs for the life of this component and stops
    /// when the GameObject is deactivated or destroyed, as Unity coroutines do.
    /// </summary>
    private void Start()
    {
        StartCoroutine(AutoSave());
    }

    /// <summary>
    /// Endless loop that alternates between the two automatic slots, so the previous automatic save
    /// remains in one slot while the other is being rewritten.
    /// </summary>
    IEnumerator AutoSave()
    {
        while (true)
        {
            // WaitForSeconds takes a float, and the int field converts implicitly. The wait counts
            // scaled game time, so a Time.timeScale of 0 pauses autosaving.
            yield return new WaitForSeconds(autoSaveTime);
            // auto = true and first = true: writes the scAuto slot and skips the plugin
            // registration that only manual saves perform.
            Save(true,true);
            yield return new WaitForSeconds(autoSaveTime);
            // first = false selects the scAuto2 slot.
            Save(true,false);
        }
    }




    /// <summary>
    /// Snapshots the live game state into sc and writes it to PlayerPrefs. auto selects an
    /// automatic slot instead of the manual one, and first chooses between the two automatic slots;
    /// first is ignored when auto is false. Nothing happens, not even the score reports, until
    /// loadedEverything is true.
    /// </summary>
    public void Save(bool auto, bool first)
    {

        if (loadedEverything)
        {
            // Score reports go out on every Save that passes the gate, manual or automatic, before
            // any data is written.
            GameServicesController.Instance.ReportRPScore();
            GameServicesController.Instance.ReportMoneyScore();
            // Only manual saves pass the lifetime RP and money totals to PluginsController. The
            // first argument is false here, whereas the load path at the end of FillValues calls
            // the same method with true.
            if (!auto)
            {
                PluginsController.Instance.RegisterRPValue(false,StatsController.Instance.Stats.totalRPEarned, StatsController.Instance.Stats.totalMoneyEarned);
            }
            //Money and research points
            sc.RP = MoneyController.Instance.researchPoints;
            sc.Money = MoneyController.Instance.money;
            // The per-second rates are stored along with the balances because FillValues uses
            // these saved rates, not freshly computed ones, to credit income for the time the game
            // was closed.
            sc.RPps = MoneyController.Instance.rpps;
            sc.Moneyps = MoneyController.Instance.mps;
            //Drives since last reset
            sc.noOfSuccessfulDrives = GameController.Instance.noOfSuccessfulDrives;
            //Resets
            sc.noOfResets = GameController.Instance.noOfResets;
            sc.resetBonus = GameController.Instance.resetBonus;
            //Car parts
            sc.FWingLvl = StateController.Instance.FWing.Level;
            sc.FTiresLvl = StateController.Instance.FTires.Level;
            sc.FSusLvl = StateController.Instance.FSuspension.Level;
            sc.SteeringLvl = StateController.Instance.Steering.Level;
            sc.ExhaustLvl = StateController.Instance.Exhaust.Level;
            sc.RSusLvl = StateController.Instance.RSuspension.Level;
            sc.ElectronicsLvl = StateController.Instance.Electronics.Level;
            sc.RTiresLvl = StateController.Instance.RTires.Level;
            sc.CoolingLvl = StateController.Instance.Cooling.Level;
            sc.ChasisLvl = StateController.Instance.Chasis.Level;
            sc.FWingLvl = StateController.Instance.FWing.Level;
            sc.FluidsLvl = StateController.Instance.Fluids.Level;
            sc.BrakesLvl = StateController.Instance.Brakes.Level;
            sc.GearboxLvl = StateController.Instance.Gearbox.Level;
            sc.RWingLvl = StateController.Instance.RWing.Level;
            sc.ERSLvl = StateController.Instance.ERS.Level;
            sc.AerodynamicsLvl = StateController.Instance.Aerodynamics.Level;
            sc.EngineLvl = StateController.Instance.Engine.Level;
            sc.TurboLvl = StateController.Instance.Turbo.Level;
            //Buildings
            sc.GarageLvl = StateController.Instance.Garage.Level;
            sc.PaintGarageLvl = StateController.Instance.PaintGarage.Level;
            sc.DynoLvl = StateController.Instance.Dyno.Level;
            sc.WindTunnelLvl = StateController.Instance.WindTunnel.Level;
            sc.OfficeLvl = StateController.Instance.Office.Level;
            //Mens
            sc.FTires1ManBought = StateController.Instance.FTires1Guy.bought;
            sc.FSus1ManBought = StateController.Instance.FSuspension1Guy.bought;
            sc.Steering1ManBought = StateController.Instance.Steering1Guy.bought;
            sc.Exhaust1ManBought = StateController.Instance.Exhaust1Guy.bought;
            sc.RSus1ManBought = StateController.Instance.RSuspension1Guy.bought;
            sc.Electronics1ManBought = StateController.Instance.Electronics1Guy.bought;
            sc.RTires1ManBought = StateController.Instance.RTires1Guy.bought;
            sc.Cooling1ManBought = StateController.Instance.Cooling1Guy.bought;
            sc.Chasis1ManBought = StateController.Instance.Chasis1Guy.bought;
            sc.FWing1ManBought = StateController.Instance.FWing1Guy.bought;
            sc.Fluids1ManBought = StateController.Instance.Fluids1Guy.bought;
            sc.Brakes1ManBought = StateController.Instance.Brakes1Guy.bought;
            sc.Gearbox1ManBought = StateController.Instance.Gearbox1Guy.bought;
            sc.RWing1ManBought = StateController.Instance.RWing1Guy.bought;
            sc.ERS1ManBought = StateController.Instance.ERS1Guy.bought;
            sc.Aerodynamics1ManBought = StateController.Instance.Aerodynamics1Guy.bought;
            sc.Engine1ManBought = StateController.Instance.Engine1Guy.bought;
            sc.Turbo1ManBought = StateController.Instance.Turbo1Guy.bought;


            sc.FTires2ManBought = StateController.Instance.FTires2Guy.bought;
            sc.FSus2ManBought = StateController.Instance.FSuspension2Guy.bought;
            sc.Steering2ManBought = StateController.Instance.Steering2Guy.bought;
            sc.Exhaust2ManBought = StateController.Instance.Exhaust2Guy.bought;
            sc.RSus2ManBought =StateController.Instance.RSuspension2Guy.bought;
            sc.Electronics2ManBought = StateController.Instance.Electronics2Guy.bought;
            sc.RTires2ManBought = StateController.Instance.RTires2Guy.bought;
            sc.Cooling2ManBought = StateController.Instance.Cooling2Guy.bought;
            sc.Chasis2ManBought = StateController.Instance.Chasis2Guy.bought;
            sc.FWing2ManBought = StateController.Instance.FWing2Guy.bought;
            sc.Fluids2ManBought = StateController.Instance.Fluids2Guy.bought;
            sc.Brakes2ManBought = StateController.Instance.Brakes2Guy.bought;
            sc.Gearbox2ManBought = StateController.Instance.Gearbox2Guy.bought;
            sc.RWing2ManBought = StateController.Instance.RWing2Guy.bought;
            sc.ERS2ManBought = StateController.Instance.ERS2Guy.bought;
            sc.Aerodynamics2ManBought = StateController.Instance.Aerodynamics2Guy.bought;
            sc.Engine2ManBought = StateController.Instance.Engine2Guy.bought;
            sc.Turbo2ManBought = StateController.Instance.Turbo2Guy.bought;
            //Sponsors
            sc.S1Lvl = StateController.Instance.S1.Level;
            sc.S2Lvl = StateController.Instance.S2.Level;
            sc.S3Lvl = StateController.Instance.S3.Level;
            sc.S4Lvl = StateController.Instance.S4.Level;
            sc.S5Lvl = StateController.Instance.S5.Level;
            sc.S6Lvl = StateController.Instance.S6.Level;
            sc.S7Lvl = StateController.Instance.S7.Level;
            sc.S8Lvl = StateController.Instance.S8.Level;
            sc.S9Lvl = StateController.Instance.S9.Level;
            sc.S10Lvl = StateController.Instance.S10.Level;
            sc.S11Lvl = StateController.Instance.S11.Level;
            sc.S12Lvl = StateController.Instance.S12.Level;
            sc.S13Lvl = StateController.Instance.S13.Level;
            sc.S14Lvl = StateController.Instance.S14.Level;
            sc.S15Lvl = StateController.Instance.S15.Level;
            sc.S16Lvl = StateController.Instance.S16.Level;
            sc.S17Lvl = StateController.Instance.S17.Level;
            sc.S18Lvl = StateController.Instance.S18.Level;
            sc.S19Lvl = StateController.Instance.S19.Level;
            sc.S20Lvl = StateController.Instance.S20.Level;

            sc.PaintJobNumber = StateController.Instance.paintJobNumber;
            sc.FoundSteam = SteamClickHandle.Instance.foundSteam;
            // DateTime.Now is local time, so a time-zone change between sessions shifts both the
            // newest-save choice in Load and the offline-income period. The invariant format keeps
            // only whole seconds, so two saves made within the same second compare as equal in
            // Load.
            sc.DateString = DateTime.Now.ToString(CultureInfo.InvariantCulture);

            sc.Stats = StatsController.Instance.Stats;

            // In-app purchase flags are stored under short field names; FillValues restores them
            // in the same pairs.
            sc.bp = IAPController.Instance.BoughtPaint;
            sc.bd = IAPController.Instance.BoughtDyno;
            sc.bdf = IAPController.Instance.BoughtDriveForFree;
            sc.bb = IAPController.Instance.BoughtEarningsBonus;
            sc.bm = IAPController.Instance.BoughtMoneyEver;
            sc.bpd = IAPController.Instance.BoughtPaintAndDyno;
            sc.be = IAPController.Instance.BoughtEverythingFlag;
            sc.trackRecord = GameController.Instance.trackRecord;
            // FillValues treats a position of exactly Vector3.zero as "no position saved" and then
            // leaves the camera where the scene placed it.
            sc.cameraPos = CameraMoveController.Instance.cameraPosition;
            sc.cameraRot = CameraMoveController.Instance.cameraRotation;
            sc.ratedGame = GameController.Instance.ratedGame;
            sc.noOfDaysInARow = GameController.Instance.noOfDaysInARow;
            // Saved as shown even while the tutorial is only waiting for the camera, so a tutorial
            // paused at that point is visible again after the next load.
            sc.showTutorial = TutorialController.Instance.showTutorial || TutorialController.Instance.waitingForCameraUp;
            // The enum is stored as its integer value and cast back in FillValues. Reordering or
            // inserting TutorialSteps members therefore changes which step an existing save
            // resumes at.
            sc.tutorialStep = (int)TutorialController.Instance.currentStep;
            sc.tutorialUsedGarageReward = TutorialController.Instance.garageRewardUsed;
            sc.tutorialUsedOfficeReward = TutorialController.Instance.officeRewardUsed;
            sc.tutorialUsedTwoCarsReward = TutorialController.Instance.twoCarsRewardUsed;
            sc.music = SoundsController.Instance.musicVolume;
            sc.sounds = SoundsController.Instance.soundsVolume;
            sc.shadows = GraphicsController.Instance.showShadows;
            // Only the culture key of the current language pair is stored. FillValues passes it to
            // SetLanguage for loaded games only.
            sc.currCulture = LanguageController.Instance.currentPair.Key;
            // JsonUtility serializes the public and [SerializeField] fields of SaveClass. Those
            // fields are the only part of sc that reaches PlayerPrefs.
            string serializedClass = JsonUtility.ToJson(sc);
            if (auto)
            {
                // Both the key name and the JSON go through EncryptDecrypt before storing. Reading
                // must apply the same call to the key, as Load does, or HasKey will not find the
                // slot.
                PlayerPrefs.SetString((first?"scAuto":"scAuto2").EncryptDecrypt(), serializedClass.EncryptDecrypt());
            }
            else
            {
                
                // The manual slot becomes the first element of the array Load builds, which
                // decides ties between saves with equal dates.
                PlayerPrefs.SetString("sc".EncryptDecrypt(), serializedClass.EncryptDecrypt());
            }

            // Ghost-car positions are kept under their own key, outside SaveClass, and use the
            // GameDevWare Json serializer because JsonUtility does not serialize a Dictionary. Any
            // exception here is swallowed, so the main save written above still reaches
            // PlayerPrefs.Save.
            try
            {
                // A null or empty collection writes nothing, so the previously stored record stays
                // in PlayerPrefs.
                if (GameController.Instance.ghostCarPositions != null && GameController.Instance.ghostCarPositions.Count > 0)
                {
                    // The serialized text is stored through EncryptDecrypt, like the main save,
                    // and FillValues reverses it the same way.
                    string serializedGhost = Json.SerializeToString(GameController.Instance.ghostCarPositions);
                    PlayerPrefs.SetString("record".EncryptDecrypt(), serializedGhost.EncryptDecrypt());
                }
            }
            catch
            {
                //catching to avoid non serializable object
            }
            

            // Writes all PlayerPrefs changes to disk in one step. It runs whether or not the
            // ghost-record write succeeded.
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Chooses which saved state to restore and always ends in FillValues. newGame is true when
    /// loading from prefs is turned off, when no slot key exists, or when every present slot parsed
    /// to null.
    /// </summary>
    public void Load()
    {
        bool newGame = false;
        // All three key names are passed through EncryptDecrypt, matching how Save stored them.
        if (!loadFromPrefs || 
            (!PlayerPrefs.HasKey("sc".EncryptDecrypt())
            && !PlayerPrefs.HasKey("scAuto".EncryptDecrypt())
            && !PlayerPrefs.HasKey("scAuto2".EncryptDecrypt()))
            )
        {
            newGame = true;
            
        }
        else
        {
            // Each present slot is read, its stored text is passed through EncryptDecrypt again,
            // and the result is parsed by JsonUtility; a missing key gives null for that slot.
            // Malformed JSON makes FromJson throw, and the exception leaves Load before FillValues
            // runs.
            SaveClass manualSave = PlayerPrefs.HasKey("sc".EncryptDecrypt()) ? JsonUtility.FromJson<SaveClass>(PlayerPrefs.GetString("sc".EncryptDecrypt()).EncryptDecrypt()) : null;
            SaveClass autoSave = PlayerPrefs.HasKey("scAuto".EncryptDecrypt()) ? JsonUtility.FromJson<SaveClass>(PlayerPrefs.GetString("scAuto".EncryptDecrypt()).EncryptDecrypt()) : null;
            SaveClass autoSave2 = PlayerPrefs.HasKey("scAuto2".EncryptDecrypt()) ? JsonUtility.FromJson<SaveClass>(PlayerPrefs.GetString("scAuto2".EncryptDecrypt()).EncryptDecrypt()) : null;
            // Array order matters only for ties. OrderByDescending is a stable sort, so saves with
            // identical DateString keep this order: the manual slot beats scAuto, which beats
            // scAuto2.
            SaveClass[] saves = {manualSave, autoSave, autoSave2};
            // The count of slots that exist and parsed to an object decides the path: 0 starts a
            // new game, 1 is taken directly, and more than 1 are compared by date.
            var savesFound = saves.Count(s => s != null);
            // With a single save no date is parsed here, so that save is used even if its
            // DateString is odd. The parse in FillValues still runs on it later.
            if (savesFound == 1)
            {
                sc = saves.FirstOrDefault(s => s != null);
            } else if (savesFound > 1)
            {
                // When more than one slot holds a save, the one with the latest DateString wins,
                // whether it is manual or automatic. DateString is written and read back in the
                // invariant culture's date format, so a change of device culture keeps it readable.
                sc = saves.Where(s => s != null).OrderByDescending(s => DateTime.Parse(s.DateString, CultureInfo.InvariantCulture)).FirstOrDefault();
            } else if (savesFound < 1)
            {
                // Reached only when at least one key exists yet every read slot came back null,
                // because the outer test already covered the case of all keys missing.
                newGame = true;
            }
        }

        


        // FillValues reads sc only when newGame is false; on the new-game path it replaces sc
        // before any read.
        FillValues(newGame);

    }

    /// <summary>
    /// Rebuilds the game model from sc or from defaults, and its order is significant. All Person,
    /// building, part and sponsor objects exist before the StateController Create calls. The Office
    /// is built before its CurrentBonus feeds offline income. Stats is replaced before
    /// noOfGameStarts is counted, and loadedEverything is set before the daily check and income
    /// credit.
    /// </summary>
    private void FillValues(bool newGame)
    {
        // A fresh SaveClass keeps every later read of sc valid on the new-game path. The flags set
        // on it below are then carried into each later save.
        if (newGame)
        {
            sc = new SaveClass();
        }

        // A new game also starts with zero research points, zero money and zero successful drives.
        StateController.Instance.paintJobNumber = newGame ? defaultPaint : sc.PaintJobNumber;
        MoneyController.Instance.researchPoints = newGame ? 0 : sc.RP;
        MoneyController.Instance.money = newGame ? 0 : sc.Money;
        GameController.Instance.noOfSuccessfulDrives = newGame ? 0 : sc.noOfSuccessfulDrives;
        // These two flags are set only for new games. Because sc is the same object Save
        // serializes, they persist in every later save, while loaded saves keep whatever value
        // they were written with. The second flag selects the car-part cost table further down.
        if (newGame)
        {
            sc.StartedWithVer2811Up = true;
        }
        if (newGame)
        {
            sc.StartedWithVer2017011Up = true;
        }
        // The 36 Person objects are recreated on every load with fixed Cost, BonusToGet and
        // LvlThreshold; only bought comes from the save. The first tier has IDs 0–17 with
        // BonusToGet 2 and LvlThreshold 5, except Engine1Guy and Turbo1Guy, whose LvlThreshold is
        // 2. Costs climb along the list, from 6300 for this entry to 7.95e22 for Turbo1Guy.
        StateController.Instance.FTires1Guy = new Person()
        {
            ID = 0,
            Cost = 6300,
            PartToUpgrade = Parts.FrontTires,
            BonusToGet = 2,
            LvlThreshold = 5,
            bought =newGame? false: sc.FTires1ManBought
        };

        StateController.Instance.FSuspension1Guy = new Person()
        {
            ID = 1,
            Cost = 44100,
            PartToUpgrade = Parts.FrontSuspension,
            BonusToGet = 2,
            LvlThreshold = 5,
            bought = newGame ? false : sc.FSus1ManBought
        };

        StateController.Instance.Steering1Guy = new Person()
        {
            ID = 2,
            Cost = 346500,
            PartToUpgrade = Parts.Steering,
            BonusToGet = 2,
            LvlThreshold = 5,
            bought = newGame ? false : sc.Steering1ManBought
        };

        StateController.Instance.Exhaust1Guy = new Person()
        {
            ID = 3,
            Cost = 3.06e6,
            PartToUpgrade = Parts.Exhaust,
            BonusToGet = 2,
            LvlThreshold = 5,
            bought = newGame ? false : sc.Exhaust1ManBought
        };

        StateController.Instance.RSuspension1Guy = new Person()
        {
            ID = 4,
            Cost = 3.028e7,
            PartToUpgrade = Parts.RearSuspension,
            BonusToGet = 2,
            LvlThreshold = 5,
            bought = newGame ? false : sc.RSus1ManBought
        };

        StateController.Instance.Electronics1Guy = new Person()
        {
            ID = 5,
            Cost = 3.296e8,
            PartToUpgrade = Parts.Electronics,
            BonusToGet = 2,
            LvlThreshold = 5,
            bought = newGame ? false : sc.Electronics1ManBought
        };
        StateController.Instance.RTires1Guy = new Person()
        {
            ID = 6,
            Cost = 3.9e9,
            PartToUpgrade = Parts.RearTires,
            BonusToGet = 2,
            LvlThreshold = 5,
            bought = newGame ? false : sc.RTires1ManBought
        };
        StateController.Instance.Cooling1Guy = new Person()
        {
            ID = 7,
            Cost = 5.062e10,
            PartToUpgrade = Parts.Cooling,
            BonusToGet = 2,
            LvlThreshold = 5,
            bought = newGame ? false : sc.Cooling1ManBought
        };

        StateController.Instance.Chasis1Guy = new Person()
        {
            ID = 8,
            Cost = 7.05e11,
            PartToUpgrade = Parts.Chasis,
            BonusToGet = 2,
            LvlThreshold = 5,
            bought = newGame ? false : sc.Chasis1ManBought
        };

        StateController.Instance.FWing1Guy = new Person()
        {
            ID = 9,
            Cost = 9.85e12,
            PartToUpgrade = Parts.FrontWing,
            BonusToGet = 2,
            LvlThreshold = 5,
            bought = newGame ? false : sc.FWing1ManBought
        };
        StateController.Instance.Fluids1Guy = new Person()
        {
            ID = 10,
            Cost = 1.47e14,
            PartToUpgrade = Parts.Fluids,
            BonusToGet = 2,
            LvlThreshold = 5,
            bought = newGame ? false : sc.Fluids1ManBought
        };

        StateController.Instance.Brakes1Guy = new Person()
        {
            ID = 11,
            Cost = 2.2e15,
            PartToUpgrade = Parts.Brakes,
            BonusToGet = 2,
            LvlThreshold = 5,
            bought = newGame ? false : sc.Brakes1ManBought
        };
        StateController.Instance.Gearbox1Guy = new Person()
        {
            ID = 12,
            Cost = 3.516e16,
            PartToUpgrade = Parts.Gearbox,
            BonusToGet = 2,
            LvlThreshold = 5,
            bought = newGame ? false : sc.Gearbox1ManBought
        };

        StateController.Instance.RWing1Guy = new Person()
        {
            ID = 13,
            Cost = 5.953e17,
            PartToUpgrade = Parts.RearWing,
            BonusToGet = 2,
            LvlThreshold = 5,
            bought = newGame ? false : sc.RWing1ManBought
        };
        StateController.Instance.ERS1Guy = new Person()
        {
            ID = 14,
            Cost = 1.07e19,
            PartToUpgrade = Parts.ERS,
            BonusToGet = 2,
            LvlThreshold = 5,
            bought = newGame ? false : sc.ERS1ManBought
        };

        StateController.Instance.Aerodynamics1Guy = new Person()
        {
            ID = 15,
            Cost = 2.022e20,
            PartToUpgrade = Parts.Aerodynamics,
            BonusToGet = 2,
            LvlThreshold = 5,
            bought = newGame ? false : sc.Aerodynamics1ManBought
        };
        StateController.Instance.Engine1Guy = new Person()
        {
            ID = 16,
            Cost = 4.03e21,
            PartToUpgrade = Parts.Engine,
            BonusToGet = 2,
            LvlThreshold = 2,
            bought = newGame ? false : sc.Engine1ManBought
        };
        StateController.Instance.Turbo1Guy = new Person()
        {
            ID = 17,
            Cost = 7.95e22,
            PartToUpgrade = Parts.Turbo,
            BonusToGet = 2,
            LvlThreshold = 2,
            bought = newGame ? false : sc.Turbo1ManBought

        };

        //2

        StateController.Instance.FTires2Guy = new Person()
        {
            ID = 18,
            Cost = 50400,
            PartToUpgrade = Parts.FrontTires,
            BonusToGet = 10,
            LvlThreshold = 10,
            bought = newGame ? false : sc.FTires2ManBought
        };

        // The second tier starts with FTires2Guy above. IDs 18–35 cover the same parts in the same
        // order as IDs 0–17, offset by 18, with BonusToGet 10 and LvlThreshold 10, except
        // Turbo2Guy at 5. Costs are about eight times their first-tier counterparts, for example
        // 50400 against 6300 for the front tires and 353000 against 44100 here.
        StateController.Instance.FSuspension2Guy = new Person()
        {
            ID = 19,
            Cost = 353000,
            PartToUpgrade = Parts.FrontSuspension,
            BonusToGet = 10,
            LvlThreshold = 10,
            bought = newGame ? false : sc.FSus2ManBought
        };

        StateController.Instance.Steering2Guy = new Person()
        {
            ID = 20,
            Cost = 2.77e6,
            PartToUpgrade = Parts.Steering,
            BonusToGet = 10,
            LvlThreshold = 10,
            bought = newGame ? false : sc.Steering2ManBought
        };

        StateController.Instance.Exhaust2Guy = new Person()
        {
            ID = 21,
            Cost = 2.5e7,
            PartToUpgrade = Parts.Exhaust,
            BonusToGet = 10,
            LvlThreshold = 10,
            bought = newGame ? false : sc.Exhaust2ManBought
        };

        StateController.Instance.RSuspension2Guy = new Person()
        {
            ID = 22,
            Cost = 2.42e8,
            PartToUpgrade = Parts.RearSuspension,
            BonusToGet = 10,
            LvlThreshold = 10,
            bought = newGame ? false : sc.RSus2ManBought
        };

        StateController.Instance.Electronics2Guy = new Person()
        {
            ID = 23,
            Cost = 2.63e9,
            PartToUpgrade = Parts.Electronics,
            BonusToGet = 10,
            LvlThreshold = 10,
            bought = newGame ? false : sc.Electronics2ManBought
        };
        StateController.Instance.RTires2Guy = new Person()
        {
            ID = 24,
            Cost = 3.1e10,
            PartToUpgrade = Parts.RearTires,
            BonusToGet = 10,
            LvlThreshold = 10,
            bought = newGame ? false : sc.RTires2ManBought
        };
        StateController.Instance.Cooling2Guy = new Person()
        {
            ID = 25,
            Cost = 4.05e11,
            PartToUpgrade = Parts.Cooling,
            BonusToGet = 10,
            LvlThreshold = 10,
            bought = newGame ? false : sc.Cooling2ManBought
        };
        StateController.Instance.Chasis2Guy = new Person()
        {
            ID = 26,
            Cost = 5.6e12,
            PartToUpgrade = Parts.Chasis,
            BonusToGet = 10,
            LvlThreshold = 10,
            bought = newGame ? false : sc.Chasis2ManBought
        };

        StateController.Instance.FWing2Guy = new Person()
        {
            ID = 27,
            Cost = 7.88e13,
            PartToUpgrade = Parts.FrontWing,
            BonusToGet = 10,
            LvlThreshold = 10,
            bought = newGame ? false : sc.FWing2ManBought
        };
        StateController.Instance.Fluids2Guy = new Person()
        {
            ID = 28,
            Cost = 1.1e15,
            PartToUpgrade = Parts.Fluids,
            BonusToGet = 10,
            LvlThreshold = 10,
            bought = newGame ? false : sc.Fluids2ManBought
        };

        StateController.Instance.Brakes2Guy = new Person()
        {
            ID = 29,
            Cost = 1.765e16,
            PartToUpgrade = Parts.Brakes,
            BonusToGet = 10,
            LvlThreshold = 10,
            bought = newGame ? false : sc.Brakes2ManBought
        };
        StateController.Instance.Gearbox2Guy = new Person()
        {
            ID = 30,
            Cost = 2.8128e17,
            PartToUpgrade = Parts.Gearbox,
            BonusToGet = 10,
            LvlThreshold = 10,
            bought = newGame ? false : sc.Gearbox2ManBought
        };

        StateController.Instance.RWing2Guy = new Person()
        {
            ID = 31,
            Cost = 4.76e18,
            PartToUpgrade = Parts.RearWing,
            BonusToGet = 10,
            LvlThreshold = 10,
            bought = newGame ? false : sc.RWing2ManBought
        };
        StateController.Instance.ERS2Guy = new Person()
        {
            ID = 32,
            Cost = 8.543e19,
            PartToUpgrade = Parts.ERS,
            BonusToGet = 10,
            LvlThreshold = 10,
            bought = newGame ? false : sc.ERS2ManBought
        };

        StateController.Instance.Aerodynamics2Guy = new Person()
        {
            ID = 33,
            Cost = 1.6e21,
            PartToUpgrade = Parts.Aerodynamics,
            BonusToGet = 10,
            LvlThreshold = 10,
            bought = newGame ? false : sc.Aerodynamics2ManBought
        };
        StateController.Instance.Engine2Guy = new Person()
        {
            ID = 34,
            Cost = 3.22e22,
            PartToUpgrade = Parts.Engine,
            BonusToGet = 10,
            LvlThreshold = 10,
            bought = newGame ? false : sc.Engine2ManBought
        };
        StateController.Instance.Turbo2Guy = new Person()
        {
            ID = 35,
            Cost = 6.79e23,
            PartToUpgrade = Parts.Turbo,
            BonusToGet = 10,
            LvlThreshold = 5,
            bought = newGame ? false : sc.Turbo2ManBought
        };
        // Called only after all 36 Person fields hold newly built objects, so nothing from an
        // earlier load remains in them.
        StateController.Instance.CreateAllPeople();

        // Each building is created, given its threshold levels with SetThresholds, and then given
        // its saved level, or 0 for a new game. CostInRP is set true only for the Office and the
        // Garage, and only the Garage sets BaseRPPT.
        StateController.Instance.PaintGarage = new PaintGarageBonusBuilding()
        {
            Type = Buildings.Paint,
            ResourcesName = Constants.PAINT_GARAGE_NAME,
            BaseCost = 500000,
            CostInRP = false


        };

        // The Paint Garage and the Dyno get a single threshold of 1. The Wind Tunnel, Office and
        // Garage each get three thresholds.
        StateController.Instance.PaintGarage.SetThresholds(new int[] { 1 });
        StateController.Instance.PaintGarage.Level = newGame ? 0 : sc.PaintGarageLvl;

        StateController.Instance.WindTunnel = new WindTunnelBonusBuilding()
        {
            Type = Buildings.Aero,
            ResourcesName = Constants.WIND_TUNNEL_NAME,
            BaseCost = 1000000,
            CostInRP = false


        };

        StateController.Instance.WindTunnel.SetThresholds(new int[] { 30, 60, 100 });
        StateController.Instance.WindTunnel.Level = newGame ? 0 : sc.WindTunnelLvl;

        StateController.Instance.Dyno = new DynoBuilding()
        {
            Type = Buildings.Dyno,
            ResourcesName = Constants.DYNO_GARAGE_NAME,
            BaseCost = 200000,
            CostInRP = false


        };

        StateController.Instance.Dyno.SetThresholds(new int[] { 1 });
        StateController.Instance.Dyno.Level = newGame ? 0 : sc.DynoLvl;

        StateController.Instance.Office = new OfficeBuilding()
        {
            Type = Buildings.Office,
            ResourcesName = Constants.OFFICE_NAME,
            BaseCost = 25000,
            CostInRP = true


        };
        StateController.Instance.Office.SetThresholds(new int[] { 10, 15, 25 });
        StateController.Instance.Office.Level = newGame ? 0 : sc.OfficeLvl;

        StateController.Instance.Garage = new GarageBuilding()
        {
            Type = Buildings.Garage,
            ResourcesName = Constants.GARAGE_NAME,
            BaseRPPT = 5,
            BaseCost = 900,
            CostInRP = true

        };

        StateController.Instance.Garage.SetThresholds(new int[] { 50, 100, 150 });
        StateController.Instance.Garage.Level = newGame ? 0 : sc.GarageLvl;
        // Picks one of two cost tables for the car parts. New games always take the else branch,
        // since the flag was set true above; loaded saves take this branch only if the flag was
        // false when written. Both tables share every BaseRPPS, every threshold and the first
        // eight parts' costs. From Chasis onward the else branch charges more, for example
        // 6.4093e11 instead of 6.1422e11 for Chasis and 9.999e27 instead of 9.999e26 for Turbo.
        if (!sc.StartedWithVer2017011Up)
        {
            // Each part follows the same steps: construct it with type, resource name, base cost
            // and base RP per second, set thresholds where given, then restore Level from the save
            // or use 0 for a new game.
            StateController.Instance.FTires = new Part
            {
                Type = Parts.FrontTires,
                ResourcesName = Constants.TIRE_NAME,
                BaseCost = 450,
                BaseRPPS = 1
            };
            StateController.Instance.FTires.SetThresholds(new int[] { 5, 10, 30, 75, 150 });
            StateController.Instance.FTires.Level = newGame ? 0 : sc.FTiresLvl;

            StateController.Instance.FSuspension = new Part
            {

                Type = Parts.FrontSuspension,
                ResourcesName = Constants.FRONT_SUSPENSION_NAME,
                BaseCost = 3780,
                BaseRPPS = 8
            };
            StateController.Instance.FSuspension.SetThresholds(new int[] { 5, 10, 30, 75, 150 });
            StateController.Instance.FSuspension.Level = newGame ? 0 : sc.FSusLvl;

            StateController.Instance.Steering = new Part
            {

                Type = Parts.Steering,
                ResourcesName = Constants.STEERING_NAME,
                BaseCost = 36280,
                BaseRPPS = 75
            };



            StateController.Instance.Steering.Level = newGame ? 0 : sc.SteeringLvl;

            StateController.Instance.Exhaust = new Part
            {

                Type = Parts.Exhaust,
                ResourcesName = Constants.EXHAUST_NAME,
                BaseCost = 402790,
                BaseRPPS = 691
            };

            StateController.Instance.Exhaust.SetThresholds(new int[] { 15, 50, 130 });
            StateController.Instance.Exhaust.Level = newGame ? 0 : sc.ExhaustLvl;

            StateController.Instance.RSuspension = new Part
            {

                Type = Parts.RearSuspension,
                ResourcesName = Constants.REAR_SUSPENSION_NAME,
                BaseCost = 5.23e6,
                BaseRPPS = 7600
            };

            StateController.Instance.RSuspension.SetThresholds(new int[] { 5, 15, 30, 75, 120 });
            StateController.Instance.RSuspension.Level = newGame ? 0 : sc.RSusLvl;

            StateController.Instance.Electronics = new Part
            {

                Type = Parts.Electronics,
                ResourcesName = Constants.ELECTRONICS_NAME,
                BaseCost = 78540000,
                BaseRPPS = 91240
            };

            StateController.Instance.Electronics.SetThresholds(new int[] { 10, 30, 75, 110 });
            StateController.Instance.Electronics.Level = newGame ? 0 : sc.ElectronicsLvl;

            StateController.Instance.RTires = new Part
            {

                Type = Parts.RearTires,
                ResourcesName = Constants.TIRE_NAME,
                BaseCost = 1.33e9,
                BaseRPPS = 1.18e6
            };

            StateController.Instance.RTires.SetThresholds(new int[] { 5, 15, 30, 65, 100 });
            StateController.Instance.RTires.Level = newGame ? 0 : sc.RTiresLvl;

            StateController.Instance.Cooling = new Part
            {

                Type = Parts.Cooling,
                ResourcesName = Constants.COOLING_NAME,
                BaseCost = 2.67e10,
                BaseRPPS = 1.66e7
            };

            StateController.Instance.Cooling.SetThresholds(new int[] { 25, 75 });
            StateController.Instance.Cooling.Level = newGame ? 0 : sc.CoolingLvl;

            StateController.Instance.Chasis = new Part
            {

                Type = Parts.Chasis,
                ResourcesName = Constants.CHASIS_NAME,
                BaseCost = 6.1422e11,
                BaseRPPS = 2.4908e8
            };

            StateController.Instance.Chasis.SetThresholds(new int[] { 10, 50, 100 });
            StateController.Instance.Chasis.Level = newGame ? 0 : sc.ChasisLvl;

            StateController.Instance.FWing = new Part
            {

                Type = Parts.FrontWing,
                ResourcesName = Constants.FRONT_WING_NAME,
                BaseCost = 1.6e13,
                BaseRPPS = 4e9
            };

            StateController.Instance.FWing.SetThresholds(new int[] { 5, 15, 30, 50, 75 });
            StateController.Instance.FWing.Level = newGame ? 0 : sc.FWingLvl;

            StateController.Instance.Fluids = new Part
            {

                Type = Parts.Fluids,
                ResourcesName = Constants.FLUIDS_NAME,
                BaseCost = 4.7909e14,
                BaseRPPS = 6.775e10
            };

            StateController.Instance.Fluids.SetThresholds(new int[] { 10, 30, 75 });
            StateController.Instance.Fluids.Level = newGame ? 0 : sc.FluidsLvl;

            StateController.Instance.Brakes = new Part
            {

                Type = Parts.Brakes,
                ResourcesName = Constants.BRAKES_NAME,
                BaseCost = 1.629e16,
                BaseRPPS = 1.22e12
            };

            StateController.Instance.Brakes.SetThresholds(new int[] { 10, 30, 75 });
            StateController.Instance.Brakes.Level = newGame ? 0 : sc.BrakesLvl;

            StateController.Instance.Gearbox = new Part
            {

                Type = Parts.Gearbox,
                ResourcesName = Constants.GEARBOX_NAME,
                BaseCost = 6.19e17,
                BaseRPPS = 2.317e13
            };



            StateController.Instance.Gearbox.Level = newGame ? 0 : sc.GearboxLvl;

            StateController.Instance.RWing = new Part
            {

                Type = Parts.RearWing,
                ResourcesName = Constants.REAR_WING_NAME,
                BaseCost = 2.662e19,
                BaseRPPS = 4.634e14
            };

            StateController.Instance.RWing.SetThresholds(new int[] { 5, 15, 30, 45, 60 });
            StateController.Instance.RWing.Level = newGame ? 0 : sc.RWingLvl;

            StateController.Instance.ERS = new Part
            {

                Type = Parts.ERS,
                ResourcesName = Constants.ERS_NAME,
                BaseCost = 1.28e21,
                BaseRPPS = 9.73e15
            };

            StateController.Instance.ERS.SetThresholds(new int[] { 5, 10, 25, 45 });
            StateController.Instance.ERS.Level = newGame ? 0 : sc.ERSLvl;

            StateController.Instance.Aerodynamics = new Part
            {

                Type = Parts.Aerodynamics,
                ResourcesName = Constants.BODY_NAME,
                BaseCost = 6.771e22,
                BaseRPPS = 2.14e17
            };

            StateController.Instance.Aerodynamics.SetThresholds(new int[] { 3, 7, 10, 15, 25 });
            StateController.Instance.Aerodynamics.Level = newGame ? 0 : sc.AerodynamicsLvl;

            StateController.Instance.Engine = new Part
            {

                Type = Parts.Engine,
                ResourcesName = Constants.ENGINE_NAME,
                BaseCost = 4e24,
                BaseRPPS = 5e18
            };

            StateController.Instance.Engine.SetThresholds(new int[] { 5, 20 });
            StateController.Instance.Engine.Level = newGame ? 0 : sc.EngineLvl;

            StateController.Instance.Turbo = new Part
            {

                Type = Parts.Turbo,
                ResourcesName = Constants.TURBO_NAME,
                BaseCost = 9.999e26,
                BaseRPPS = 9.999e20
            };

            StateController.Instance.Turbo.Level = newGame ? 0 : sc.TurboLvl;
        }
        else
        {
            // Cost table used by every new game and by saves whose flag is set.
            StateController.Instance.FTires = new Part
            {
                Type = Parts.FrontTires,
                ResourcesName = Constants.TIRE_NAME,
                BaseCost = 450,
                BaseRPPS = 1
            };
            StateController.Instance.FTires.SetThresholds(new int[] { 5, 10, 30, 75, 150 });
            StateController.Instance.FTires.Level = newGame ? 0 : sc.FTiresLvl;

            StateController.Instance.FSuspension = new Part
            {

                Type = Parts.FrontSuspension,
                ResourcesName = Constants.FRONT_SUSPENSION_NAME,
                BaseCost = 3780,
                BaseRPPS = 8
            };
            StateController.Instance.FSuspension.SetThresholds(new int[] { 5, 10, 30, 75, 150 });
            StateController.Instance.FSuspension.Level = newGame ? 0 : sc.FSusLvl;

            StateController.Instance.Steering = new Part
            {

                Type = Parts.Steering,
                ResourcesName = Constants.STEERING_NAME,
                BaseCost = 36280,
                BaseRPPS = 75
            };



            StateController.Instance.Steering.Level = newGame ? 0 : sc.SteeringLvl;

            StateController.Instance.Exhaust = new Part
            {

                Type = Parts.Exhaust,
                ResourcesName = Constants.EXHAUST_NAME,
                BaseCost = 402790,
                BaseRPPS = 691
            };

            StateController.Instance.Exhaust.SetThresholds(new int[] { 15, 50, 130 });
            StateController.Instance.Exhaust.Level = newGame ? 0 : sc.ExhaustLvl;

            StateController.Instance.RSuspension = new Part
            {

                Type = Parts.RearSuspension,
                ResourcesName = Constants.REAR_SUSPENSION_NAME,
                BaseCost = 5.23e6,
                BaseRPPS = 7600
            };

            StateController.Instance.RSuspension.SetThresholds(new int[] { 5, 15, 30, 75, 120 });
            StateController.Instance.RSuspension.Level = newGame ? 0 : sc.RSusLvl;

            StateController.Instance.Electronics = new Part
            {

                Type = Parts.Electronics,
                ResourcesName = Constants.ELECTRONICS_NAME,
                BaseCost = 78540000,
                BaseRPPS = 91240
            };

            StateController.Instance.Electronics.SetThresholds(new int[] { 10, 30, 75, 110 });
            StateController.Instance.Electronics.Level = newGame ? 0 : sc.ElectronicsLvl;

            StateController.Instance.RTires = new Part
            {

                Type = Parts.RearTires,
                ResourcesName = Constants.TIRE_NAME,
                BaseCost = 1.33e9,
                BaseRPPS = 1.18e6
            };

            StateController.Instance.RTires.SetThresholds(new int[] { 5, 15, 30, 65, 100 });
            StateController.Instance.RTires.Level = newGame ? 0 : sc.RTiresLvl;

            StateController.Instance.Cooling = new Part
            {

                Type = Parts.Cooling,
                ResourcesName = Constants.COOLING_NAME,
                BaseCost = 2.67e10,
                BaseRPPS = 1.66e7
            };

            StateController.Instance.Cooling.SetThresholds(new int[] { 25, 75 });
            StateController.Instance.Cooling.Level = newGame ? 0 : sc.CoolingLvl;

            // This table's Chasis cost is 6.4093e11, against 6.1422e11 in the other branch; the
            // Cooling entry above it is identical in both tables.
            StateController.Instance.Chasis = new Part
            {

                Type = Parts.Chasis,
                ResourcesName = Constants.CHASIS_NAME,
                BaseCost = 6.4093e11,
                BaseRPPS = 2.4908e8
            };

            StateController.Instance.Chasis.SetThresholds(new int[] { 10, 50, 100 });
            StateController.Instance.Chasis.Level = newGame ? 0 : sc.ChasisLvl;

            StateController.Instance.FWing = new Part
            {

                Type = Parts.FrontWing,
                ResourcesName = Constants.FRONT_WING_NAME,
                BaseCost = 1.85e13,
                BaseRPPS = 4e9
            };

            StateController.Instance.FWing.SetThresholds(new int[] { 5, 15, 30, 50, 75 });
            StateController.Instance.FWing.Level = newGame ? 0 : sc.FWingLvl;

            StateController.Instance.Fluids = new Part
            {

                Type = Parts.Fluids,
                ResourcesName = Constants.FLUIDS_NAME,
                BaseCost = 6.32e14,
                BaseRPPS = 6.775e10
            };

            StateController.Instance.Fluids.SetThresholds(new int[] { 10, 30, 75 });
            StateController.Instance.Fluids.Level = newGame ? 0 : sc.FluidsLvl;

            StateController.Instance.Brakes = new Part
            {

                Type = Parts.Brakes,
                ResourcesName = Constants.BRAKES_NAME,
                BaseCost = 2.462e16,
                BaseRPPS = 1.22e12
            };

            StateController.Instance.Brakes.SetThresholds(new int[] { 10, 30, 75 });
            StateController.Instance.Brakes.Level = newGame ? 0 : sc.BrakesLvl;

            StateController.Instance.Gearbox = new Part
            {

                Type = Parts.Gearbox,
                ResourcesName = Constants.GEARBOX_NAME,
                BaseCost = 1.109e18,
                BaseRPPS = 2.317e13
            };



            StateController.Instance.Gearbox.Level = newGame ? 0 : sc.GearboxLvl;

            StateController.Instance.RWing = new Part
            {

                Type = Parts.RearWing,
                ResourcesName = Constants.REAR_WING_NAME,
                BaseCost = 5.767e19,
                BaseRPPS = 4.634e14
            };

            StateController.Instance.RWing.SetThresholds(new int[] { 5, 15, 30, 45, 60 });
            StateController.Instance.RWing.Level = newGame ? 0 : sc.RWingLvl;

            StateController.Instance.ERS = new Part
            {

                Type = Parts.ERS,
                ResourcesName = Constants.ERS_NAME,
                BaseCost = 3.46e21,
                BaseRPPS = 9.73e15
            };

            StateController.Instance.ERS.SetThresholds(new int[] { 5, 10, 25, 45 });
            StateController.Instance.ERS.Level = newGame ? 0 : sc.ERSLvl;

            StateController.Instance.Aerodynamics = new Part
            {

                Type = Parts.Aerodynamics,
                ResourcesName = Constants.BODY_NAME,
                BaseCost = 2.4222e23,
                BaseRPPS = 2.14e17
            };

            StateController.Instance.Aerodynamics.SetThresholds(new int[] { 3, 7, 10, 15, 25 });
            StateController.Instance.Aerodynamics.Level = newGame ? 0 : sc.AerodynamicsLvl;

            StateController.Instance.Engine = new Part
            {

                Type = Parts.Engine,
                ResourcesName = Constants.ENGINE_NAME,
                BaseCost = 1.986e25,
                BaseRPPS = 5e18
            };

            StateController.Instance.Engine.SetThresholds(new int[] { 5, 20 });
            StateController.Instance.Engine.Level = newGame ? 0 : sc.EngineLvl;

            StateController.Instance.Turbo = new Part
            {

                Type = Parts.Turbo,
                ResourcesName = Constants.TURBO_NAME,
                BaseCost = 9.999e27,
                BaseRPPS = 9.999e20
            };

            StateController.Instance.Turbo.Level = newGame ? 0 : sc.TurboLvl;
        }



        // Sponsors are rebuilt with fixed IDs 0–19, names, costs and base money per second; only
        // Level comes from the save. BaseMPS rises from 1 for this first sponsor to 2e21 for the
        // twentieth, and BaseCost from 50000 to 1e27.
        StateController.Instance.S1 = new Sponsor()
        {
            ID = 0,
            Name = "SCHEL",
            BaseCost = 50000,
            BaseMPS = 1,
            Level = newGame ? 0 : sc.S1Lvl
        };


        StateController.Instance.S2 = new Sponsor()
        {
            ID = 1,
            Name = "PDS",
            BaseCost = 350000,
            BaseMPS = 6,
            Level = newGame ? 0 : sc.S2Lvl
        };

        StateController.Instance.S3 = new Sponsor()
        {
            ID = 2,
            Name = "CHEF",
            BaseCost = 2.8e6,
            BaseMPS = 42,
            Level = newGame ? 0 : sc.S3Lvl
        };

        StateController.Instance.S4 = new Sponsor()
        {
            ID = 3,
            Name = "DOORS",
            BaseCost = 2.49e7,
            BaseMPS = 336,
            Level = newGame ? 0 : sc.S4Lvl
        };

        StateController.Instance.S5 = new Sponsor()
        {
            ID = 4,
            Name = "PURELLO",
            BaseCost = 2.52e8,
            BaseMPS = 3020,
            Level = newGame ? 0 : sc.S5Lvl
        };

        StateController.Instance.S6 = new Sponsor()
        {
            ID = 5,
            Name = "ROBIL 2",
            BaseCost = 2.77e9,
            BaseMPS = 31000,
            Level = newGame ? 0 : sc.S6Lvl
        };

        StateController.Instance.S7 = new Sponsor()
        {
            ID = 6,
            Name = "CONNECTED OUT",
            BaseCost = 3.326e10,
            BaseMPS = 332640,
            Level = newGame ? 0 : sc.S7Lvl
        };

        StateController.Instance.S8 = new Sponsor()
        {
            ID = 7,
            Name = "DOMO MINO",
            BaseCost = 4.3243e11,
            BaseMPS = 4e6,
            Level = newGame ? 0 : sc.S8Lvl
        };

        StateController.Instance.S9 = new Sponsor()
        {
            ID = 8,
            Name = "BOSF",
            BaseCost = 6.05e12,
            BaseMPS = 5.19e7,
            Level = newGame ? 0 : sc.S9Lvl
        };

        StateController.Instance.S10 = new Sponsor()
        {
            ID = 9,
            Name = "HEART INC.",
            BaseCost = 9.081e13,
            BaseMPS = 7.25e8,
            Level = newGame ? 0 : sc.S10Lvl
        };

        StateController.Instance.S11 = new Sponsor()
        {
            ID = 10,
            Name = "BEAST",
            BaseCost = 1.45e15,
            BaseMPS = 1.017e10,
            Level = newGame ? 0 : sc.S11Lvl
        };

        StateController.Instance.S12 = new Sponsor()
        {
            ID = 11,
            Name = "SAIL",
            BaseCost = 2.47e16,
            BaseMPS = 1.525e11,
            Level = newGame ? 0 : sc.S12Lvl
        };

        StateController.Instance.S13 = new Sponsor()
        {
            ID = 12,
            Name = "DEUTCHE FLUGZEUG",
            BaseCost = 4.446e17,
            BaseMPS = 2.29e12,
            Level = newGame ? 0 : sc.S13Lvl
        };

        StateController.Instance.S14 = new Sponsor()
        {
            ID = 13,
            Name = "PETROWAS",
            BaseCost = 8.44e18,
            BaseMPS = 3.66e13,
            Level = newGame ? 0 : sc.S14Lvl
        };

        StateController.Instance.S15 = new Sponsor()
        {
            ID = 14,
            Name = "CCB TV",
            BaseCost = 1.6895e20,
            BaseMPS = 6.2245e14,
            Level = newGame ? 0 : sc.S15Lvl
        };

        StateController.Instance.S16 = new Sponsor()
        {
            ID = 15,
            Name = "STAR CLOTHES",
            BaseCost = 3.55e21,
            BaseMPS = 1.12e16,
            Level = newGame ? 0 : sc.S16Lvl
        };

        StateController.Instance.S17 = new Sponsor()
        {
            ID = 16,
            Name = "PICTUREBOOK",
            BaseCost = 7.805e22,
            BaseMPS = 2.128e17,
            Level = newGame ? 0 : sc.S17Lvl
        };

        StateController.Instance.S18 = new Sponsor()
        {
            ID = 17,
            Name = "ADD DAS",
            BaseCost = 1.8e24,
            BaseMPS = 4.2e18,
            Level = newGame ? 0 : sc.S18Lvl
        };

        StateController.Instance.S19 = new Sponsor()
        {
            ID = 18,
            Name = "TOY PLEASE",
            BaseCost = 4.3e25,
            BaseMPS = 9e19,
            Level = newGame ? 0 : sc.S19Lvl
        };

        StateController.Instance.S20 = new Sponsor()
        {
            ID = 19,
            Name = "PEAR",
            BaseCost = 1e27,
            BaseMPS = 2e21,
            Level = newGame ? 0 : sc.S20Lvl
        };
        // These calls run once per load, after every Person, Part, Sponsor and building field has
        // been replaced. The speed bonus is recalculated between the car-part and building calls.
        StateController.Instance.CreateAllSponsors();
        StateController.Instance.CreateAllCarParts();
        Part.RecalculateTotalSpeedBonus();
        StateController.Instance.CreateAllBuildigns();


        SteamClickHandle.Instance.foundSteam = newGame ? false : sc.FoundSteam;

        // Replaced before noOfGameStarts is incremented below, so the increment lands on the
        // loaded or newly created stats.
        StatsController.Instance.Stats = newGame ? new Stats() : sc.Stats;

        // Purchase flags are restored in the same pairs Save wrote them, BoughtPaint from bp,
        // BoughtDyno from bd and so on; a new game clears every one.
        IAPController.Instance.BoughtPaint = newGame ? false : sc.bp;
        IAPController.Instance.BoughtDyno = newGame ? false : sc.bd;
        IAPController.Instance.BoughtDriveForFree = newGame ? false : sc.bdf;
        IAPController.Instance.BoughtEarningsBonus = newGame ? false : sc.bb;
        IAPController.Instance.BoughtMoneyEver = newGame ? false : sc.bm;
        IAPController.Instance.BoughtPaintAndDyno = newGame ? false : sc.bpd;
        IAPController.Instance.BoughtEverythingFlag = newGame ? false : sc.be;

        GameController.Instance.trackRecord = newGame ? 999f : sc.trackRecord;
        // noOfDaysInARow may be set back to 1 further down when the last save is more than a
        // calendar day old.
        GameController.Instance.noOfDaysInARow = newGame ? 1 : sc.noOfDaysInARow;
        GameController.Instance.noOfResets = newGame ? 0 : sc.noOfResets;
        //0 should never be real, they were added in 2.8.0
        if (sc.resetBonus == 0)
        {
            // This check also applies to the fresh SaveClass of a new game, so the next Save
            // writes 1 rather than 0.
            sc.resetBonus = 1;
        }
        GameController.Instance.resetBonus = newGame ? 1 : sc.resetBonus;
        // Vector3.zero counts as no saved position. A new game, or a save without a stored camera
        // position, keeps the camera where the scene placed it, and the default captured next then
        // reflects that.
        if (!newGame && sc.cameraPos != Vector3.zero)
        {
            CameraMoveController.Instance.transform.position = sc.cameraPos;
        }
        //remember default
        CameraMoveController.Instance.sourcePosition = CameraMoveController.Instance.transform.position;
        //saving default
        Constants.START_CAMERA_HEIGHT = CameraMoveController.Instance.transform.position.y;
        // Read from sc even for a new game, where the fresh SaveClass supplies its default.
        GameController.Instance.ratedGame = sc.ratedGame;
        // Restores ghost-car positions from their own key. A missing key, an empty dictionary or
        // any exception leaves ghostCarPositions as it was.
        try
        {
            Dictionary<float, float> record = null;
            if (PlayerPrefs.HasKey("record".EncryptDecrypt()))
            {
                var json = PlayerPrefs.GetString("record".EncryptDecrypt());
                json = json.EncryptDecrypt();
                // The text is passed through EncryptDecrypt and parsed as a float-to-float
                // dictionary with the same GameDevWare serializer Save used.
                record = Json.Deserialize<Dictionary<float, float>>(json);
            }
            if (record != null && record.Count > 0)
            {
                GameController.Instance.ghostCarPositions = record;
            }
        }
        catch
        {
            //catching to avoid non serializable object
        }
        // Counted on every load, new game included, after Stats has been replaced above.
        StatsController.Instance.Stats.noOfGameStarts++;
        //tutorial
        TutorialController.Instance.currentStep = newGame ? TutorialSteps.Greetings : (TutorialSteps)sc.tutorialStep;
        // New games start the tutorial visible at Greetings with every reward unused. fromSave is
        // true exactly when the tutorial state came from a save.
        TutorialController.Instance.showTutorial = newGame ? true : sc.showTutorial;
        TutorialController.Instance.fromSave = newGame ? false: true;
        TutorialController.Instance.garageRewardUsed = newGame ? false : sc.tutorialUsedGarageReward;
        TutorialController.Instance.officeRewardUsed = newGame ? false : sc.tutorialUsedOfficeReward;
        TutorialController.Instance.twoCarsRewardUsed = newGame ? false : sc.tutorialUsedTwoCarsReward;

        //sounds
        SoundsController.Instance.SetSounds(newGame ? 1f : sc.music, newGame ? 1f : sc.sounds);
        //language
        if (!newGame)
        {
            // A new game keeps whatever language LanguageController already holds.
            LanguageController.Instance.SetLanguage(sc.currCulture);
        }
        GraphicsController.Instance.showShadows = newGame ? false : sc.shadows;

        // From here on, Save is active. Everything Save copies from the controllers has been
        // restored by this point, so no save can capture a half-restored state; the streak update
        // and offline credit below already run with saving enabled.
        loadedEverything = true;
        if (!newGame)
        {
            // Parsed in the invariant culture to match how Save wrote it. A DateString that does
            // not parse throws here, after loadedEverything is already true.
            DateTime lastSave = DateTime.Parse(sc.DateString, CultureInfo.InvariantCulture);            
            // Compares calendar days in local time, not 24-hour spans, so a save at 23:59 followed
            // by a start at 00:01 counts as the next day. Adding one day before comparing also
            // handles year ends: a save on the last day of a year and a start on the first day of
            // the next still reaches the daily-reward branch. Any other gap, including a clock set
            // back to an earlier day, resets the streak to 1.
            if (lastSave.Year == DateTime.Now.Year && lastSave.DayOfYear == DateTime.Now.DayOfYear)
            {
                //Same day, don't do anything
            } else
                if (lastSave.AddDays(1).Year == DateTime.Now.Year && lastSave.AddDays(1).DayOfYear == DateTime.Now.DayOfYear)
            {
                //1 day after last, award everyday reward
                GameController.Instance.showEveryDayReward = true;
            } else
            {
                //more than one day ago, reset
                GameController.Instance.noOfDaysInARow = 1;
            }
            // Offline income is computed from the saved per-second rates and the Office's
            // CurrentBonus, which already reflects the Office level restored above.
            UIController.Instance.ShowEarnedPoints(
                MoneyController.Instance.CalculateIncome(lastSave, sc.RPps, StateController.Instance.Office.CurrentBonus),
                MoneyController.Instance.CalculateIncome(lastSave, sc.Moneyps, StateController.Instance.Office.CurrentBonus),
                false);
            // The load path passes true as the first argument, unlike the manual-save call in
            // Save, which passes false.
            PluginsController.Instance.RegisterRPValue(true,StatsController.Instance.Stats.totalRPEarned, StatsController.Instance.Stats.totalMoneyEarned);
            // Uses the same lastSave time as the amounts shown just above, so the stats and the
            // popup cover the same absence.
            StatsController.Instance.AddIncomeWhileGone(lastSave);
        }

    }

    
}
