/*
 * End-to-end xUnit tests that drive the game through the inherited GameTest helpers. Open and
 * Reopen start or restart a session. Run plays a semicolon-separated script of taps, clicks,
 * waits, pauses and quits, and returns text the tests search for store and social messages. Until
 * waits for a condition, up to a time limit in seconds. Each test seeds Money or State fields
 * directly, runs a script, and then checks UI texts, static game state, saves and reports. Static
 * switches for ads and purchases are restored in finally blocks, so a failing assert cannot carry
 * them into later tests.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its own session through the helpers. The asserted numbers are the exact results
/// of the seeded values, so a change to any cost, rate or reward fails a test.
/// </summary>
public class JobTests : GameTest
{
	[Fact]
	public void NewGameFillsTheUiAndASavedGameLoads()
	{
		// With an empty script the tutorial waits at its greeting, so the fresh-game dialog and UI
		// values are checked before anything is clicked.
		Open("");
		Assert.Equal(TutorialSteps.Greetings, Tutorial.currentStep);
		Assert.Contains("WELCOME TO YOUR NEW RACING TEAM", Dialog);
		Assert.Equal("0", UI.ResearchPointsText.text);
		Assert.Equal("Cost: 450", UI.FTiresCostText.text);
		Assert.Equal("Cost: 900", UI.GarageCostText.text);
		// At the start only the first part is offered. The check after the reopen shows that
		// FSuspension appears once FTires is bought.
		Assert.True(UI.FTires.activeSelf);
		Assert.False(UI.FSuspension.activeSelf);
		Assert.Equal("English", LanguageController.Instance.currentLanguage.text);

		// 2000 RP covers the 450 for FTires and the 900 for the garage.
		Money.researchPoints = 2000;
		Run("click ok; tap Garage; wait 2; click CarUpgradesButtonNormal; click FTires; click GarageUpgradesButtonNormal; click GarageButton");
		// Reopening checks that both purchases and the tutorial choice survive a save and load.
		Reopen("click ok");
		Assert.False(Tutorial.showTutorial);
		Assert.Equal(1, State.FTires.Level);
		Assert.Equal(1, State.Garage.Level);
		// 2000 − 450 − 900 = 650. The upper bound of 660 leaves room for the passive RP the bought
		// tire earns during the script and the reload.
		Assert.InRange(Money.researchPoints, 650, 660);
		Assert.Equal("Lvl 1", UI.FTiresLvlText.text);
		// Garage level 1 raises RP per tap to 6, up from the 5 a tap earns in a fresh game.
		Assert.Equal(6, Money.rppt);
		Assert.True(UI.FSuspension.activeSelf);
	}

	[Fact]
	public void TappingTheCarEarnsRpAndSteadyTappingRaisesTheBonus()
	{
		Open();
		// One tap after the camera move earns exactly 5 RP and is counted in the stats.
		Run("tap Garage; wait 2; tap Car; wait 1");
		Assert.Equal(5, Money.researchPoints);
		Assert.Equal(1, StatsController.Instance.Stats.tapsOnCar);

		// Steady tapping raises the bonus: 45 more taps give x1.2 and another 30 give x1.3.
		Run("tap Car 45");
		Assert.Equal("x1.2", UI.bonusText.text);
		Run("tap Car 30; wait 0.8");
		Assert.Equal("x1.3", UI.bonusText.text);
		// Across 76 taps, a flat 5 per tap would give 5 + 75 × 5. Earning more than that shows the
		// bonus paid.
		Assert.True(Money.researchPoints > 5 + 75 * 5);

		// After a 2-second pause the bonus has lapsed, so a single tap is back to exactly 5 RP.
		Run("wait 2");
		double before = Money.researchPoints;
		Run("tap Car; wait 1");
		Assert.Equal(before + 5, Money.researchPoints);
	}

	[Fact]
	public void PassiveRpAndMoneyAccruePerSecond()
	{
		Open();
		// 1e5 RP covers two parts and the first sponsor, which costs 50000 as the sponsor test
		// shows.
		Money.researchPoints = 1e5;
		Run("tap Garage; wait 2; click CarUpgradesButtonNormal; click FTires; click FSuspension; tap; wait 2; tap Office; wait 2; click SponsorsButtonNormal; click SButton0");
		// FTires and FSuspension together give 9 RP per second, and sponsor 0 gives 1 money per
		// second.
		Assert.Equal("9/S", UI.ResearchPointsPerSecondText.text);
		Assert.Equal("1/S", UI.MoneyPerSecondText.text);
		double rp = Money.researchPoints, money = Money.money;
		Run("wait 10");
		// Ten seconds at 9/S gives 90 and at 1/S gives 10. The narrow ranges allow only
		// frame-timing drift.
		Assert.InRange(Money.researchPoints - rp, 89.9, 90.1);
		Assert.InRange(Money.money - money, 9.99, 10.01);
	}

	[Fact]
	public void PartsBoughtWithRpRaiseTheRateTheCostAndSwapTheModelAtAThreshold()
	{
		Open();
		Money.researchPoints = 1e5;
		// The renderer is captured before buying, so the same tire object's material can be
		// checked across the model swap.
		var tire = CarModelController.Instance.FrontRightTiresModelR.GetComponent<MeshRenderer>();
		Run("tap Garage; wait 2; click CarUpgradesButtonNormal; click FTires");
		// Exactly 450 RP is spent, and FTires level 1 gives 1 RP per second.
		Assert.Equal(1e5 - 450, Money.researchPoints, 1);
		Assert.Equal(1, Money.rpps);
		// 562 is 450 × 1.25 = 562.5 with the fraction dropped.
		Assert.Equal("Cost: 562", UI.FTiresCostText.text);
		Assert.True(UI.FSuspension.activeSelf);
		// Three more clicks bring FTires to level 4 and 4 RP per second, still on the first tire
		// model.
		Run("click FTires 3");
		Assert.Equal(4, Money.rpps);
		Assert.Equal("Tire Model 1", tire.sharedMaterial.name);
		// The fifth level switches to model 2. The 6-second wait lets the part change finish, so
		// changingPart is false again before the office is opened.
		Run("click FTires; tap; wait 6; tap Office; wait 2");
		Assert.Equal(5, State.FTires.Level);
		Assert.Equal("Tire Model 2", tire.sharedMaterial.name);
		Assert.False(CarModelController.Instance.changingPart);
		Assert.True(UI.OfficePanel.activeSelf);
	}

	[Fact]
	public void BuildingUpgradesGiveTheirBonuses()
	{
		Open();
		// Large seeds make every purchase in the script affordable.
		Money.researchPoints = 1e7;
		Money.money = 1e8;
		Run("tap Garage; wait 2; click GarageUpgradesButtonNormal; click GarageButton; click CarUpgradesButtonNormal; click FTires; click FSuspension; click Steering; click Exhaust; tap; wait 2");
		// Garage level 1 gives 6 RP per tap, and the four parts together give 775 RP per second.
		Assert.Equal(6, Money.rppt);
		Assert.Equal(775, Money.rpps);

		Run("tap PaintGarage; wait 2");
		Assert.Contains("PAINT GARAGE", Dialog);
		// Money falls from 1e8 to 5e7, so the paint garage costs 5e7. It also raises RP per tap
		// from 6 to 7.
		Run("click yes; tap; wait 2");
		Assert.Equal(1, State.PaintGarage.Level);
		Assert.Equal(5e7, Money.money, 0);
		Assert.Equal(7, Money.rppt);

		// Three sponsors give 49 money per second, and office level 1 reports a 6 percent
		// offline-earnings bonus.
		Run("tap Office; wait 2; click SponsorsButtonNormal; click SButton0; click SButton1; click SButton2; click OfficeButton; tap; wait 2");
		Assert.Equal(49, Money.mps);
		Assert.Equal(6, State.Office.CurrentBonus);
		Assert.Equal("Offline earnings: 6%", UI.OfficeCurrentBonusText.text);

		Run("tap Dyno; wait 2");
		Assert.Contains("DYNO", Dialog);
		Run("click yes; tap; wait 2");
		Assert.Equal(1, State.Dyno.Level);
		// The dyno adds 1 money per second, taking 49 to 50.
		Assert.Equal(50, Money.mps);

		Run("tap WindTunnel; wait 2; click WindTunnelButton; tap; wait 2");
		Assert.Equal(1, State.WindTunnel.Level);
		// 775 × 1.02 = 790.5, which agrees with the 790 expected and with the +2.00% the text
		// shows.
		Assert.Equal(790, Money.rpps);
		Assert.Equal("Bonus: +2.00% per second", UI.WindTunnelCurrentBonusText.text);
	}

	[Fact]
	public void StaffHiredWithMoneyMultiplyTheirPartsRate()
	{
		Open();
		Money.researchPoints = 1e4;
		Money.money = 1e4;
		// Five FTires levels give 5 RP per second. The hire panel then offers the first FTires
		// hire but not the second.
		Run("tap Garage; wait 2; click CarUpgradesButtonNormal; click FTires 5; wait 5; tap; wait 2; tap Office; wait 2; click HireButtonNormal");
		Assert.Equal(5, Money.rpps);
		Assert.True(UI.FTires1Man.activeInHierarchy);
		Assert.False(UI.FTires2Man.activeInHierarchy);
		// Hiring costs 6300 money, doubles FTires's 5 RP per second to 10, and hides its button.
		Run("click FTires1ManButton");
		Assert.Equal(10, Money.rpps);
		Assert.Equal(1e4 - 6300, Money.money, 1);
		Assert.False(UI.FTires1Man.activeSelf);
	}

	[Fact]
	public void SponsorsBoughtRaiseMoneyPerSecond()
	{
		Open();
		Money.researchPoints = 1e6;
		Run("tap Office; wait 2; click SponsorsButtonNormal");
		// Sponsor 1 stays hidden until sponsor 0 has been bought.
		Assert.False(UI.S[1].activeSelf);
		Run("click SButton0");
		Assert.Equal(1, Money.mps);
		Assert.Equal(1e6 - 50000, Money.researchPoints, 1);
		// The next cost, 62.50K, is 50000 × 1.25.
		Assert.Equal("Cost: 62.50K", UI.SCostText[0].text);
		Assert.True(UI.S[1].activeSelf);
		Run("click SButton0; click SButton1");
		// A second sponsor 0 plus one sponsor 1 bring the total to 8 money per second.
		Assert.Equal(8, Money.mps);
	}

	[Fact]
	public void TheCarIsPaintedAndKeepsItsPaint()
	{
		Open();
		// 1e9 money pays for the paint garage (5e7) and the paint job (5e8).
		Money.money = 1e9;
		// The local function re-reads the material on every call, so each check sees the current
		// material.
		Material Body() => CarModelController.Instance.BodyModelR.GetComponent<MeshRenderer>().sharedMaterial;
		// Choosing paint set 3 already shows its body material, but paintJobNumber stays 0 until
		// PaintCarButton confirms.
		Run("tap PaintGarage; wait 2; click yes; tap; wait 2; tap PaintGarage; wait 2; click PaintCarButtons3");
		Assert.Same(Resources.Load<Material>("Models/F1/3/Materials/Body Model 1"), Body());
		Assert.Equal(0, State.paintJobNumber);
		Run("wait 0.2; click PaintCarButton; wait 2");
		Assert.Equal(3, State.paintJobNumber);
		// Money drops by the paint garage's 5e7 plus the paint job's 5e8.
		Assert.Equal(1e9 - 5e7 - 5e8, Money.money, 0);
		// After reopening, the paint number and the very same loaded material are restored.
		Reopen();
		Assert.Equal(3, State.paintJobNumber);
		Assert.Same(Resources.Load<Material>("Models/F1/3/Materials/Body Model 1"), Body());
	}

	[Fact]
	public void TwoCarsBringTheDriveOfferAndARaceWithTapsWinsThePrizeAndSetsTheGhost()
	{
		Open();
		Money.researchPoints = 1e9;
		Money.money = 1e6;
		var car = CarMoveController.Instance;
		// Forty-nine garage levels do not yet give two cars. The fiftieth click leads to the drive
		// offer within 45 seconds.
		Run("tap Garage; wait 2; click GarageUpgradesButtonNormal; click GarageButton 49");
		Assert.False(State.HaveTwoCars);
		Run("click GarageButton; wait 45");
		Assert.True(UI.DriveOffer.activeSelf);
		Run("click DriveOffer");
		Assert.True(UI.DriveOfferPanel.activeSelf);
		Assert.Equal("40.00K", UI.DriveOfferCostText.text);
		Run("click DriveYesButton; wait 2");
		// Accepting the offer costs 40000 money and starts the drive on the path to the track.
		Assert.Equal(1e6 - 40000, Money.money, 0);
		Assert.Equal(GameState.DriveToRace, Game.gameState);
		Assert.Equal(ActivePath.DriveToRacetrackPath, car.activePath);
		// The state moves from DriveToRace through CountdownToRace, with the race lights on, to
		// Race. Each wait has its own time limit.
		Until(() => Game.gameState == GameState.CountdownToRace, 20);
		Assert.True(Game.raceLights.activeSelf);
		Until(() => Game.gameState == GameState.Race, 5);
		Assert.Equal(ActivePath.RacePath, car.activePath);
		double rp = Money.researchPoints, score = Game.currentDriveScore;
		// Ten taps add at least ten taps' worth of RP per tap to the drive score. Another 190 taps
		// finish the race.
		Run("tap 10");
		Assert.True(Game.currentDriveScore >= score + 10 * Money.rppt);
		Run("tap 190");
		Until(() => Game.gameState == GameState.DriveFromRace, 30);
		// This first finished race sets a new record, and the car takes the return path.
		Assert.True(Game.newRecordText.activeSelf);
		Assert.Equal(ActivePath.DriveFromRacePath, car.activePath);
		Run("wait 10");
		Assert.Equal(GameState.None, Game.gameState);
		// After the return the state is None, and the car is back at (-50, 3, 0).
		Assert.Equal(new Vector3(-50, 3, 0), car.transform.position);
		Assert.Equal(rp + 2.3e6 * 1.87, Money.researchPoints, 0);
		Assert.Equal(1, Game.noOfSuccessfulDrives);
		Assert.InRange(Game.trackRecord, 1, 30);
		// The leaderboard receives the record in milliseconds: the seconds times 1000, cast to
		// long.
		Assert.Equal((long)(Game.trackRecord * 1000), Social.Scores["LEADERBOARD_DRIVE_TIME_ID"]);
		float record = Game.trackRecord;

		// The second race gets no taps. The ghost car is shown and moves during it, is hidden
		// afterward, and the record and drive count stay unchanged.
		Until(() => UI.DriveOffer.activeSelf, 40);
		Run("click DriveOffer; click DriveYesButton");
		Until(() => Game.gameState == GameState.Race, 30);
		Run("wait 1");
		Assert.True(Game.ghostCar.activeSelf);
		Vector3 ghost = Game.ghostCar.transform.position;
		Run("wait 1");
		Assert.NotEqual(ghost, Game.ghostCar.transform.position);
		Until(() => Game.gameState == GameState.None, 40);
		Assert.False(Game.ghostCar.activeSelf);
		Assert.Equal(record, Game.trackRecord);
		Assert.Equal(1, Game.noOfSuccessfulDrives);
	}

	[Fact]
	public void ResetForABonusClearsTheGameAndMultipliesLaterEarnings()
	{
		Open();
		// 1e13 RP buys three garage levels and one level of each of the nine parts before
		// prestige.
		Money.researchPoints = 1e13;
		Money.money = 1e6;
		Run("tap Garage; wait 2; click GarageUpgradesButtonNormal; click GarageButton 3; click CarUpgradesButtonNormal");
		foreach (string part in new[] { "FTires", "FSuspension", "Steering", "Exhaust", "RSuspension", "Electronics", "RTires", "Cooling", "Chasis" })
			Run("click " + part);
		Run("click PrestigeButton; wait 0.1");
		Assert.Contains("110", UI.prestigeText.text);
		// Resetting asks for confirmation. Three seconds after ok, RP, money, rates, parts and the
		// garage are all back to zero.
		Run("click PrestigeResetButton; wait 0.5");
		Assert.Contains("ARE YOU SURE", Dialog);
		Run("click ok; wait 3");
		Assert.Equal(0, Money.researchPoints);
		Assert.Equal(0, Money.money);
		Assert.Equal(0, Money.rpps);
		Assert.All(State.AllCarParts, p => Assert.Equal(0, p.Level));
		Assert.Equal(0, State.Garage.Level);
		Assert.Equal(1, Game.noOfResets);
		// One reset gives a 1.05 bonus, compared to three decimal places.
		Assert.Equal(1.05f, Game.resetBonus, 3);
		Assert.True(CameraMoveController.Instance.IsCameraUp);
		// A tap in the new game yields 6 RP, where a fresh game's first tap yields 5 in the
		// tapping test.
		Run("tap Garage; wait 2; tap Car; wait 1");
		Assert.Equal(6, Money.researchPoints);
	}

	[Fact]
	public void SavesGoToTheirSlotsTheNewestLoadsAndTimeAwayPays()
	{
		Open();
		// Save keys are stored after EncryptDecrypt, so the lookup applies it too.
		bool Slot(string key) => PlayerPrefs.HasKey(key.EncryptDecrypt());
		Money.researchPoints = 1000;
		// After 90 seconds only the scAuto slot exists. Another 90 seconds adds scAuto2, and a
		// pause writes sc.
		Run("tap Garage; wait 2; click CarUpgradesButtonNormal; click FTires; wait 90");
		Assert.True(Slot("scAuto"));
		Assert.False(Slot("scAuto2") || Slot("sc"));
		Run("wait 90");
		Assert.True(Slot("scAuto2"));
		Run("pause; resume");
		Assert.True(Slot("sc"));
		// The 5000 set after the pause-time save comes back within 2 RP of passive income, so the
		// newest state is the one loaded.
		Money.researchPoints = 5000;
		Reopen("click ok");
		Assert.InRange(Money.researchPoints, 5000, 5002);

		// Moving every slot's timestamp back two hours makes the next Open see two hours away.
		foreach (string slot in new[] { "sc", "scAuto", "scAuto2" })
			EditSave(slot, sc => sc.DateString = DateTime.Parse(sc.DateString).AddHours(-2).ToString());
		Open("");
		Assert.Contains("WELCOME BACK", Dialog);
		// 360 is 5% of the 7200 RP that 1 RP per second yields over 7200 seconds.
		Assert.Equal("360", Modal.RPText.text);
		double rp = Money.researchPoints;
		Run("click ok; wait 1");
		// The amount shown is paid on ok, plus at most 2 RP of passive income.
		Assert.InRange(Money.researchPoints - rp, 360, 362);

		// Quitting and then moving every save back one day makes the next Open count a new
		// consecutive day.
		int days = Game.noOfDaysInARow;
		Run("quit");
		foreach (string slot in new[] { "sc", "scAuto", "scAuto2" })
			EditSave(slot, sc => sc.DateString = DateTime.Parse(sc.DateString).AddDays(-1).ToString());
		Open("click ok; wait 1");
		Assert.True(Game.everyDayBonus.activeSelf);
		Run("tap DailyReward");
		Assert.Contains($"DAY {days + 1} IN A ROW", Dialog);
		rp = Money.researchPoints;
		Run("click ok; wait 1");
		// The daily reward here is 1e6 RP. The streak grows by one and the reward icon hides.
		Assert.InRange(Money.researchPoints - rp, 1e6, 1e6 + 2);
		Assert.Equal(days + 1, Game.noOfDaysInARow);
		Assert.False(Game.everyDayBonus.activeSelf);

		// A save made on a German phone loads after the phone is switched to US English.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		// The quit saves under German formatting, and the load runs under en-US. The values must
		// still read back, within 10 RP of passive gain.
		rp = Money.researchPoints;
		Run("quit");
		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		Open("");
		Assert.InRange(Money.researchPoints, rp, rp + 10);
		Assert.Equal(days + 1, Game.noOfDaysInARow);
	}

	[Fact]
	public void TheTutorialRunsFromGreetingsToEndAndPaysEachRewardOnce()
	{
		// Shared by the helpers below, so Paid can measure the RP change across its commands.
		double rp = 0;
		// Paid checks that the RP place is shown exactly when a reward is due. It then checks that
		// the commands add the reward, with 2 RP of slack for passive income.
		void Paid(string commands, double reward)
		{
			Assert.Equal(reward > 0, Modal.RPPlace.activeSelf);
			rp = Money.researchPoints;
			Run(commands);
			Assert.InRange(Money.researchPoints - rp, reward, reward + 2);
		}
		// Step runs the commands and then checks that the tutorial landed on the expected step.
		void Step(TutorialSteps step, string commands)
		{
			Run(commands);
			Assert.Equal(step, Tutorial.currentStep);
		}
		Open("click yes; wait 1");
		Step(TutorialSteps.ClickCar, "click ok; tap Garage; wait 2");
		Step(TutorialSteps.YouEarned, "click ok; tap Car; wait 1");
		Step(TutorialSteps.ClickTill450, "click ok; wait 1");
		// The first tutorial reward is 400 RP.
		Paid("click ok; wait 1", 400);

		// After a reopen mid-tutorial, it resumes at ClickGarage with the pick-up dialog. Reaching
		// ClickTill450 again pays 0, so each reward is paid once.
		Reopen();
		Assert.Equal(TutorialSteps.ClickGarage, Tutorial.currentStep);
		Assert.Contains("PICK UP", Dialog);
		Step(TutorialSteps.ClickCar, "click ok; wait 1; click ok; tap Garage; wait 2");
		Step(TutorialSteps.ClickTill450, "click ok; tap Car; wait 1; click ok; wait 1");
		Paid("click ok; wait 1", 0);
		Step(TutorialSteps.BuyPart, "tap Car 10; wait 1");
		Step(TutorialSteps.ScrollToSeeParts, "click ok; click CarUpgradesButtonNormal; click FTires; wait 1");
		Step(TutorialSteps.ClickGarageButton, "click ok; scroll PartsList; wait 2");
		Step(TutorialSteps.GarageDescription, "click ok; click GarageUpgradesButtonNormal; wait 1");
		Step(TutorialSteps.LetsSeeYourOffice, "click ok; tap; wait 2");
		Step(TutorialSteps.OfficeDescription, "click ok; wait 2; tap Office; wait 2");
		Step(TutorialSteps.SponsorsDescription, "click ok; click SponsorsButtonNormal; wait 1");
		Step(TutorialSteps.HireDescription, "click ok; click HireButtonNormal; wait 1");
		Step(TutorialSteps.ExitedOffice, "click ok; tap; wait 2");
		Paid("click ok; wait 1", 500);
		Step(TutorialSteps.AeroDescription, "tap WindTunnel; wait 2");
		Step(TutorialSteps.ExitedAero, "click ok; tap; wait 2");
		Step(TutorialSteps.PaintDescription, "click ok; wait 2; click ok; wait 1");
		Step(TutorialSteps.LetsSeeShop, "click ok; wait 1; click ok; wait 31");
		Step(TutorialSteps.ShopDescription, "click ok; wait 2; tap Shop; wait 2");
		Step(TutorialSteps.ExitedShop, "click ok; tap; wait 2");
		Step(TutorialSteps.UpgradeGarage, "click ok; wait 2");
		Paid("click ok; wait 1", 1000);

		// 1e9 RP covers the 50 garage levels that lead to the drive offer.
		Money.researchPoints = 1e9;
		Step(TutorialSteps.UpgradedGarage, "tap Garage; wait 2; click GarageUpgradesButtonNormal; click GarageButton 50; wait 3; click ok");
		Until(() => UI.DriveOffer.activeSelf, 40);
		Step(TutorialSteps.OfferedDrive, "click DriveOffer; wait 2");
		Step(TutorialSteps.ClickedDrive, "click ok; click DriveYesButton; wait 10");
		Step(TutorialSteps.Drive, "click ok; wait 1; click ok; wait 1; click ok; wait 1");
		Until(() => Game.gameState == GameState.Race, 10);
		Run("tap 200");
		// The tutorial drive succeeds on 200 taps. It is not counted as a successful drive, and
		// money stays at 0.
		Until(() => Tutorial.currentStep == TutorialSteps.DriveEnded && Modal.modalPanelObject.activeSelf, 40);
		Assert.True(Tutorial.driveSucceeded);
		Assert.Equal(0, Game.noOfSuccessfulDrives);
		Assert.Equal(0, Money.money);
		Run("wait 4");
		Paid("click ok; wait 1", 0);
		// The final reward is one minute of passive RP plus five taps per second. For example,
		// rpps 10 and rppt 6 give (10 + 30) × 60 = 2400.
		double reward = (Money.rpps + Money.rppt * 5) * 60;
		Assert.Equal(reward.ToGoodString(true), Modal.RPText.text);
		Paid("click ok; wait 1", reward);
		Assert.Equal(TutorialSteps.End, Tutorial.currentStep);
		// Once the tutorial reaches End, its toggle in the options can no longer be used.
		Assert.False(Tutorial.TutorialOptionsToggle.interactable);
	}

	[Fact]
	public void NineLanguagesSwitchTheTextsAndTheChosenOneIsKept()
	{
		// The device's language is not among the nine, so a new game starts in the default one.
		session = new Session();
		// A bare session skips Open. The test sets the default language and checks that it is
		// used.
		LanguageController.Instance.defaultLanguage = "de";
		Run("wait 1");
		Assert.Equal("Deutsch", LanguageController.Instance.currentLanguage.text);

		Open();
		var language = LanguageController.Instance;
		var help = new System.Collections.Generic.Dictionary<string, string>();
		// Nine Next clicks walk the full cycle back to English and record the RP help text in each
		// language.
		for (int i = 0; i < 9; i++)
		{
			Run("click OptionsButton; click LanguageNextButton; click OptionsCloseButton; click HelpRP");
			help[language.currentLanguage.text] = Dialog;
			Run("back");
		}
		Assert.Equal(9, help.Count);
		// Nine distinct texts under nine names show that every language has its own text.
		Assert.Equal(9, help.Values.Distinct().Count());
		Assert.Equal("English", language.currentLanguage.text);
		Assert.Equal("RESEARCH POINTS - YOU EARN RESEARCH POINTS (RP) BY TAPPING YOUR CAR AND FROM YOUR CAR PARTS EVERY SECOND. SPEND THEM ON PARTS, THE GARAGE, THE OFFICE AND SPONSORS.", help["English"]);
		// Previous from English wraps to Türk, and seven more steps reach Polski. A reopen keeps
		// Polski and its help text.
		Run("click OptionsButton; click LanguagePreviousButton");
		Assert.Equal("Türk", language.currentLanguage.text);
		Run("click LanguagePreviousButton 7");
		Assert.Equal("Polski", language.currentLanguage.text);
		Reopen("click HelpRP");
		Assert.Equal("Polski", LanguageController.Instance.currentLanguage.text);
		Assert.Equal(help["Polski"], Dialog);
	}

	[Fact]
	public void AWatchedAdPaysItsReward()
	{
		Open();
		// The ad offer appears within 70 seconds. Clicking it hides the offer and shows the same
		// reward the offer displayed.
		Until(() => UI.AdOffer.activeSelf, 70);
		Run("click AdOffer; wait 0.1");
		Assert.False(UI.AdOffer.activeSelf);
		Assert.Contains("HERE'S YOUR REWARD", Dialog);
		Assert.Equal(UI.AdRewardText.text, Modal.RPText.text);
		Run("click ok; wait 1");
		double reward = StatsController.Instance.Stats.RPEarnedFromAds;
		Assert.InRange(reward, 130 * 15 * 5, 160 * 20 * 5);
		// All RP in this session came from the ad, so the balance equals the ad stat to six
		// decimal places.
		Assert.Equal(reward, Money.researchPoints, 6);

		// A skipped video pays nothing, and time away still pays afterwards.
		Run("tap Garage; wait 2; click CarUpgradesButtonNormal; click FTires");
		// A static switch, restored in finally so later tests watch ads to the end.
		Heyzap.HZIncentivizedAd.skip = true;
		try
		{
			Until(() => UI.AdOffer.activeSelf, 70);
			Run("click AdOffer; wait 4");
			// An empty dialog means no reward modal appeared for the skipped video.
			Assert.Equal("", Dialog);
			Run("pause; wait 5; resume");
			Assert.Contains("WELCOME BACK", Dialog);
		}
		finally
		{
			Heyzap.HZIncentivizedAd.skip = false;
		}
	}

	[Fact]
	public void ShopPurchasesAreAnsweredUnpaidAndGrantNothing()
	{
		Open();
		var iap = IAPController.Instance;
		string shop = Run("tap Shop; wait 2; click PaintOffer; click SmallMoneyOffer; click EarningsBonusOffer; click UltimateBundleOffer; tap; wait 2; tap PaintGarage; wait 2; click realMoneyButton; wait 3");
		// Four shop offers plus the paint garage's real-money button make five declined purchases.
		Assert.Equal(5, shop.Split("failed: PaymentDeclined").Length - 1);
		Assert.False(iap.buying);
		Assert.False(iap.BoughtPaint || iap.BoughtMoneyEver || iap.BoughtEarningsBonus || iap.BoughtEverythingFlag);
		// With nothing bought, the earnings bonus stays 1 and no money or buildings are granted.
		Assert.Equal(1, iap.EarningsBonus);
		Assert.Equal(0, Money.money);
		Assert.Equal(0, State.PaintGarage.Level);
		Assert.Equal(0, State.Garage.Level);
		Assert.True(iap.PaintOffer.activeSelf);
	}

	[Fact]
	public void AGrantedPurchaseBuildsThePaintGarageAndAddsMoney()
	{
		Open();
		var iap = IAPController.Instance;
		// A static switch, restored in finally so later tests see purchases declined again.
		UnityEngine.Purchasing.StandardPurchasingModule.approvePurchases = true;
		try
		{
			Run("tap Shop; wait 2; click PaintOffer; wait 3");
			Assert.Equal(1, State.PaintGarage.Level);
			Assert.True(iap.BoughtPaint);
			Assert.False(iap.PaintOffer.activeSelf);
			Assert.False(iap.buying);
			Run("click SmallMoneyOffer; wait 3");
			// The small money offer takes money from 0 to 3.6e6.
			Assert.Equal(3.6e6, Money.money);
			Assert.False(iap.buying);
		}
		finally
		{
			UnityEngine.Purchasing.StandardPurchasingModule.approvePurchases = false;
		}
	}

	[Fact]
	public void AchievementsAndScoresAreReportedAndShown()
	{
		Open();
		Money.researchPoints = 1e6;
		Run("tap Garage; wait 2; tap Car; wait 10");
		// Progress is reported as a percentage, 100 when complete. AMBITIOUS has not been reported
		// at all.
		Assert.Equal(100, Social.Progress["ACHIEVEMENT_BABY_STEPS_ID"]);
		Assert.Equal(100, Social.Progress["ACHIEVEMENT_SPROUT_ID"]);
		Assert.False(Social.Progress.ContainsKey("ACHIEVEMENT_AMBITIOUS_ID"));
		Assert.Equal(100, Social.Scores["LEADERBOARD_RESEARCH_POINTS_ID"]);
		// The returned text lists what the achievement and leaderboard views show.
		string shown = Run("click AchievementsButton; click LeaderboardsButton");
		Assert.Contains("ACHIEVEMENT_SPROUT_ID 100%", shown);
		Assert.Contains("LEADERBOARD_RESEARCH_POINTS_ID 100", shown);

		// Totals beyond a float's range still post their cube root.
		StatsController.Instance.Stats.totalRPEarned = 1e39;
		Run("pause; resume");
		// The cube root of 1e39 is 1e13. The range allows 0.1 percent either way.
		Assert.InRange(Social.Scores["LEADERBOARD_RESEARCH_POINTS_ID"], 9_990_000_000_000, 10_010_000_000_000);
	}

	[Fact]
	public void NotificationsAreScheduledOnPauseAndCancelledOnResume()
	{
		Open();
		Money.researchPoints = 450;
		// 450 RP buys the first FTires. The pause then schedules notifications at 4, 23 and 72
		// hours.
		Run("tap Garage; wait 2; click CarUpgradesButtonNormal; click FTires; pause");
		var scheduled = Assets.SimpleAndroidNotifications.NotificationManager.Scheduled;
		Assert.Equal(new[] { 4.0, 23, 72 }, scheduled.Select(n => n.Delay.TotalHours));
		// 720 is 5% of the 14400 RP that 1 RP per second yields over four hours.
		Assert.Contains(" 720 ", scheduled[0].Message);
		Assert.Contains(" 4.32K ", scheduled[2].Message);
		Run("resume");
		// Resuming cancels all of them, leaving the list empty.
		Assert.Empty(scheduled);
	}

	[Fact]
	public void OptionsHelpAndTheBackButtonWork()
	{
		Open();
		var sounds = SoundsController.Instance;
		// One click on each option turns shadows on with a distance of 2000 and mutes music and
		// sounds. A reopen keeps all three.
		Run("click OptionsButton; click ShadowsOption; click MusicOption; click SoundsOption");
		Assert.Equal(2000, QualitySettings.shadowDistance);
		Assert.True(sounds.music.mute && sounds.clickSound.mute);
		// Turning the tutorial on from the options shows the garage tutorial message once they
		// close. Turning it off again lasts through a reopen.
		Run("click TutorialOptionsToggle; click OptionsCloseButton; wait 1");
		Assert.True(Tutorial.showTutorial);
		Assert.Contains("THIS IS YOUR GARAGE", Dialog);
		Run("click ok; click OptionsButton; click TutorialOptionsToggle; click OptionsCloseButton");
		Assert.False(Tutorial.showTutorial);
		Reopen();
		Assert.True(GraphicsController.Instance.showShadows);
		Assert.Equal(2000, QualitySettings.shadowDistance);
		Assert.Equal(0, SoundsController.Instance.musicVolume);
		Assert.Equal(0, SoundsController.Instance.soundsVolume);
		Assert.False(Tutorial.showTutorial);

		Run("click HelpRP");
		Assert.StartsWith("RESEARCH POINTS", Dialog);
		// Back first closes the help dialog. Then it hides the garage panels with the camera still
		// down, and finally it raises the camera and hides the car panel.
		Run("back");
		Assert.Equal("", Dialog);
		Run("tap Garage; wait 2; click CarUpgradesButtonNormal");
		Assert.False(AnimationController.Instance.ArePanelsHidden(Buildings.Garage));
		Run("back");
		Assert.True(AnimationController.Instance.ArePanelsHidden(Buildings.Garage));
		Assert.True(CameraMoveController.Instance.IsCameraDown);
		Run("back; wait 2");
		Assert.True(CameraMoveController.Instance.IsCameraUp);
		Assert.False(UI.CarAndGaragePanel.activeSelf);
	}

	[Fact]
	public void SlideOutOffersAppearAndAct()
	{
		Open();
		Money.researchPoints = 1e14;
		// 1e14 RP buys ten parts. The test then waits up to 130 seconds until the buy, rate and
		// reset-bonus offers show together with the ad offer.
		Run("tap Garage; wait 2; click CarUpgradesButtonNormal; click FTires; click FSuspension; click Steering; click Exhaust; click RSuspension; click Electronics; click RTires; click Cooling; click Chasis; click FWing; tap; wait 2");
		Until(() => UI.BuyOffer.activeSelf && UI.RateOffer.activeSelf && UI.ResetBonusOffer.activeSelf, 130);
		Assert.True(UI.AdOffer.activeSelf);
		Run("click BuyOffer");
		Assert.False(UI.BuyOffer.activeSelf);
		Assert.Contains("AN OFFER FOR YOU", Dialog);
		// The buy offer's ok starts a purchase that is declined.
		Assert.Contains("failed: PaymentDeclined", Run("click ok"));
		Run("click RateOffer");
		Assert.Contains("GREAT TO HAVE YOU", Dialog);
		// The rate offer's ok opens a market URL and marks the game as rated.
		Assert.Contains("OpenURL market://", Run("click ok"));
		Assert.True(Game.ratedGame);
		// The reset-bonus offer hides itself and opens the prestige panel.
		Run("click ResetBonusOffer");
		Assert.False(UI.ResetBonusOffer.activeSelf);
		Assert.True(UI.PrestigePanel.activeSelf);
	}

	[Fact]
	public void TrafficParticlesAndCollectiblesRun()
	{
		Open();
		Run("wait 10");
		var cars = UnityEngine.Object.FindObjectsOfType<PublicCarMoveScript>();
		Assert.NotEmpty(cars);
		// After 10 seconds of play, the active traffic cars and the pooled ones total six.
		Assert.Equal(6, cars.Length + PublicCarPoolController.Instance.Pool.Count);
		float[] x = cars.Select(c => c.transform.position.x).ToArray();
		Run("wait 0.5");
		// Every active car's x position changes within half a second.
		Assert.All(cars.Select((c, i) => c.transform.position.x - x[i]), d => Assert.NotEqual(0, d));

		Money.researchPoints = 1e12;
		var models = BuildingModelController.Instance;
		// Ten office levels start the office particles. After 1.5 seconds and leaving the office,
		// model 0 is replaced by model 1.
		Run("tap Office; wait 2; click OfficeButton 10");
		Assert.True(ParticlesController.Instance.officeParticles[0].isPlaying);
		Assert.True(models.offices[0].activeSelf);
		Run("wait 1.5; tap; wait 2");
		Assert.False(models.offices[0].activeSelf);
		Assert.True(models.offices[1].activeSelf);

		var collectible = session.Scene.Find("Collectible");
		Vector3 camera = Camera.main.transform.position;
		float far = Vector3.Distance(collectible.transform.position, camera);
		Run("tap Collectible; wait 1");
		// Tapping the collectible moves it toward the camera, to less than half its former
		// distance.
		Assert.True(Vector3.Distance(collectible.transform.position, camera) < far / 2);
	}
}
