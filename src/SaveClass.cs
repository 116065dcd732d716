/*
 * Holds the player's saved progress as public fields on a [Serializable] class, the form Unity's
 * serializers read. It covers currencies and rates, part and building levels, team purchases,
 * settings, tutorial progress and nested Stats. Field initializers give the values a fresh
 * instance has before anything is loaded.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveClass
{
    /// <summary>
    /// Current RP and money balances and their per-second rates.
    /// </summary>
    public double RP;
    public double Money;
    public double RPps;
    public double Moneyps;
    public int noOfSuccessfulDrives;
    public int noOfResets;
    public float resetBonus;
    /// <summary>
    /// Upgrade levels for the 18 car parts, from front tires to turbo.
    /// </summary>
    public int FTiresLvl;
    public int FSusLvl;
    public int SteeringLvl;
    public int ExhaustLvl;
    public int RSusLvl;
    public int ElectronicsLvl;
    public int RTiresLvl;
    public int CoolingLvl;
    public int ChasisLvl;
    public int FWingLvl;
    public int FluidsLvl;
    public int BrakesLvl;
    public int GearboxLvl;
    public int RWingLvl;
    public int ERSLvl;
    public int AerodynamicsLvl;
    public int EngineLvl;
    public int TurboLvl;
    /// <summary>
    /// Levels for the five buildings.
    /// </summary>
    public int GarageLvl;
    public int PaintGarageLvl;
    public int DynoLvl;
    public int WindTunnelLvl;
    public int OfficeLvl;
    public float trackRecord = 9999.999f;

    // 1 Man Teams
    public bool FTires1ManBought;
    public bool FSus1ManBought;
    public bool Steering1ManBought;
    public bool Exhaust1ManBought;
    public bool RSus1ManBought;
    public bool Electronics1ManBought;
    public bool RTires1ManBought;
    public bool Cooling1ManBought;
    public bool Chasis1ManBought;
    public bool FWing1ManBought;
    public bool Fluids1ManBought;
    public bool Brakes1ManBought;
    public bool Gearbox1ManBought;
    public bool RWing1ManBought;
    public bool ERS1ManBought;
    public bool Aerodynamics1ManBought;
    public bool Engine1ManBought;
    public bool Turbo1ManBought;

    // 2 Man Teams
    public bool FTires2ManBought;
    public bool FSus2ManBought;
    public bool Steering2ManBought;
    public bool Exhaust2ManBought;
    public bool RSus2ManBought;
    public bool Electronics2ManBought;
    public bool RTires2ManBought;
    public bool Cooling2ManBought;
    public bool Chasis2ManBought;
    public bool FWing2ManBought;
    public bool Fluids2ManBought;
    public bool Brakes2ManBought;
    public bool Gearbox2ManBought;
    public bool RWing2ManBought;
    public bool ERS2ManBought;
    public bool Aerodynamics2ManBought;
    public bool Engine2ManBought;
    public bool Turbo2ManBought;

    /// <summary>
    /// Twenty numbered levels, S1 to S20.
    /// </summary>
    public int S1Lvl;
    public int S2Lvl;
    public int S3Lvl;
    public int S4Lvl;
    public int S5Lvl;
    public int S6Lvl;
    public int S7Lvl;
    public int S8Lvl;
    public int S9Lvl;
    public int S10Lvl;
    public int S11Lvl;
    public int S12Lvl;
    public int S13Lvl;
    public int S14Lvl;
    public int S15Lvl;
    public int S16Lvl;
    public int S17Lvl;
    public int S18Lvl;
    public int S19Lvl;
    public int S20Lvl;

    public int PaintJobNumber;

    /// <summary>
    /// Audio volumes default to 1 for a fresh save.
    /// </summary>
    public float music = 1f;
    public float sounds = 1f;

    /// <summary>
    /// The tutorial step is kept as an int, cast from the TutorialSteps enum; a fresh save starts
    /// at Greetings.
    /// </summary>
    public int tutorialStep = (Int32)TutorialSteps.Greetings;

    public bool FoundSteam;

    public string DateString;

    /// <summary>
    /// Lifetime statistics, nested so they are written and read with the rest of the save.
    /// </summary>
    public Stats Stats;

    public bool bp;
    public bool bd;
    public bool bdf;
    public bool bb;
    public bool bm;
    public bool bpd;
    public bool be;

    public int noOfDaysInARow;

    /// <summary>
    /// The saved camera pose.
    /// </summary>
    public Vector3 cameraPos;
    public Vector3 cameraRot;

    public bool ratedGame;
    public bool showTutorial;

    public bool tutorialUsedGarageReward;
    public bool tutorialUsedOfficeReward;
    public bool tutorialUsedTwoCarsReward;

    public bool shadows;

    public string currCulture;

    public bool StartedWithVer2811Up;
    public bool StartedWithVer2017011Up;
}
