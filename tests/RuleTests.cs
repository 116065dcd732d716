/*
 * Checks the game's rules against fixed numbers: costs and rates per level, model thresholds,
 * multipliers, drive economics, offline income, number formatting, save-slot choice, ghost replay
 * and lap counting. Each test first calls Open from GameTest so the controllers exist, then sets
 * levels or fields on their singletons directly and reads back derived values. Tests that run the
 * scene advance time through Run and Until rather than by calling controller methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
	/// <summary>
	/// Sets each level in turn and reads the value, so the part is left at the last level given;
	/// later asserts in the same test build on that leftover level.
	/// </summary>
	static double[] At(Action<int> setLevel, Func<double> value, params int[] levels) =>
		levels.Select(l => { setLevel(l); return value(); }).ToArray();

	[Fact]
	public void CostsAndRatesPerLevel()
	{
		Open();
		Part tires = State.FTires, exhaust = State.Exhaust;
		// The expected tire costs follow 450 × 1.25^level, rounded: 562.5 gives 562 and 1098.6
		// gives 1099.
		Assert.Equal(new double[] { 450, 562, 703, 879, 1099 }, At(l => tires.Level = l, () => tires.CurrentCost, 0, 1, 2, 3, 4));
		Assert.Equal(new double[] { 0, 691, 1396 }, At(l => exhaust.Level = l, () => exhaust.CurrentRPPS, 0, 1, 2));
		Assert.Equal(719, exhaust.SingleRPPS);
		// Exhaust is still at level 2 from the At call above, so the expected 2792 is double the
		// 1396 rate at that level.
		State.Exhaust1Guy.bought = true;
		Assert.Equal(2792, exhaust.CurrentRPPS);

		Sponsor s3 = State.S3;
		// Sponsor costs are expected to grow by a factor of 1.25 per level, like the part costs.
		Assert.Equal(new double[] { 2.8e6, 3.5e6, 4.375e6 }, At(l => s3.Level = l, () => s3.CurrentCost, 0, 1, 2));
		Assert.Equal(85, s3.CurrentMPS);
		Assert.Equal(45, s3.SingleMPS);

		// Garage costs are expected to grow by 1.15 per level, so level 10 gives 900 × 1.15^10 ≈
		// 3641. The values are rounded before they are compared.
		Assert.Equal(new double[] { 900, 1035, 3641 }, At(l => State.Garage.Level = l, () => State.Garage.CurrentCost, 0, 1, 10).Select(c => Math.Round(c)));
		// Office costs are expected to triple per level, while its bonus below is expected to rise
		// by one per level from 5.
		Assert.Equal(new double[] { 25000, 75000, 225000 }, At(l => State.Office.Level = l, () => State.Office.CurrentCost, 0, 1, 2));
		Assert.Equal(new double[] { 5e7, 6e5 }, At(l => State.PaintGarage.Level = l, () => Math.Round(State.PaintGarage.CurrentCost), 0, 1));
		Assert.Equal(new double[] { 2e7, 288000 }, At(l => State.Dyno.Level = l, () => Math.Round(State.Dyno.CurrentCost), 0, 2));
		Assert.Equal(new double[] { 1e6, 1.2e6 }, At(l => State.WindTunnel.Level = l, () => Math.Round(State.WindTunnel.CurrentCost), 0, 1));
		Assert.Equal(new double[] { 5, 6, 8 }, At(l => State.Office.Level = l, () => State.Office.CurrentBonus, 0, 1, 3));
	}

	[Fact]
	public void ThresholdsAndModelNumbers()
	{
		Open();
		Part tires = State.FTires;
		// The tire model number is expected to step up at levels 5, 10, 30, 75 and 150 and then
		// stay at 6. IsThreshold is expected to hold exactly at those steps, such as 5 and 10, and
		// not at 6.
		Assert.Equal(new[] { 1, 1, 2, 2, 3, 4, 5, 6, 6 }, new[] { 1, 4, 5, 9, 10, 30, 75, 150, 400 }.Select(l => tires.GetModelNumber(l)));
		Assert.Equal(new[] { true, false, true, true }, new[] { 5, 6, 10, 150 }.Select(l => tires.IsThreshold(l)));
		Assert.True(tires.IsThreshold());
		Assert.Equal(1, State.Steering.GetModelNumber(200));
		Assert.False(State.Steering.IsThreshold(5));

		GarageBuilding garage = State.Garage;
		// A new garage model is expected every 50 levels, and level 50 is where the second car is
		// expected to appear.
		Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { 49, 50, 100, 150 }.Select(l => garage.GetModelNumber(l)));
		garage.Level = 49;
		Assert.False(State.HaveTwoCars);
		garage.Level = 50;
		Assert.True(State.HaveTwoCars);
		Assert.False(State.CanDriveToPaint);
		State.PaintGarage.Level = 1;
		Assert.True(State.CanDriveToPaint);
		Assert.Equal(2, State.PaintGarage.GetModelNumber());
	}

	[Fact]
	public void MultipliersOfTapsResetsDrivesAndBuildings()
	{
		Open();
		GarageBuilding garage = State.Garage;
		Assert.Equal(new double[] { 5, 6, 7, 4402, 2548725, 1657329653 }, new[] { 0, 1, 2, 50, 100, 150 }.Select(l => garage.CalculateCurrencyEarnings(l)));
		State.PaintGarage.Level = 10;
		Assert.Equal(1.219f, State.PaintGarage.multiplier, 3);
		Assert.Equal(7, garage.CalculateCurrencyEarnings(0));
		State.WindTunnel.Level = 3;
		State.Dyno.Level = 3;
		Assert.Equal(1.0612f, State.WindTunnel.multiplier, 4);
		Assert.Equal(1.0612f, State.FTires.Multiplier, 4);
		Assert.Equal(1.0612f, State.S1.Multiplier, 4);

		// With Chasis, FWing and Engine each at level 1, the reset bonus is expected to shrink as
		// noOfResets grows: 4 at none, 2.5 after one and 2 after two.
		Assert.Equal(1f, Game.CurrentSingleResetBonus);
		State.Chasis.Level = 1;
		Assert.Equal(1.1f, Game.CurrentSingleResetBonus, 5);
		State.FWing.Level = 1;
		Assert.Equal(1.2f, Game.CurrentSingleResetBonus, 5);
		State.Engine.Level = 1;
		Assert.Equal(new[] { 4f, 2.5f, 2f }, At(n => Game.noOfResets = n, () => Game.CurrentSingleResetBonus, 0, 1, 2).Select(b => (float)b));

		Assert.Equal(new double[] { 700000, 40000, 2.3e6 }, new[] { Game.DriveGoal, Game.DriveCost, Game.DrivePrize });
		Game.noOfSuccessfulDrives = 2;
		Game.resetBonus = 2;
		IAPController.Instance.EarningsBonus = 2;
		// After two successful drives, the expected prize is written as 4 times a base. This
		// matches resetBonus 2 multiplied by EarningsBonus 2.
		Assert.Equal(new double[] { 2474080, 139876, 4 * 8042870 }, new[] { Game.DriveGoal, Game.DriveCost, Game.DrivePrize }.Select(v => Math.Round(v)));
	}

	[Fact]
	public void IncomeWhileAwayIsCappedAtADayAndAtTheFullRate()
	{
		Open();
		// Two hours at a rate of 10 and a third argument of 50 are expected to give 7200 × 10 ×
		// 0.5 = 36000, so the 50 acts as a percentage. The range allows for the clock moving
		// between the two DateTime.Now reads.
		Assert.InRange(Money.CalculateIncome(DateTime.Now.AddHours(-2), 10, 50), 36000, 36001);
		// Three days away is expected to count as only 86400 seconds.
		Assert.Equal(86400 * 10 * 0.5, Money.CalculateIncome(DateTime.Now.AddDays(-3), 10, 50));
		// A percentage of 150 is expected to pay the same as 100: one hour × 10 = 36000.
		Assert.InRange(Money.CalculateIncome(DateTime.Now.AddHours(-1), 10, 150), 36000, 36001);
	}

	[Fact]
	public void NumberFormatting()
	{
		// Values are expected to be cut rather than rounded, so 1239.9 shows as 1.23K; passing
		// true below is expected to round instead. Negative numbers are expected to show as 0,
		// while very large numbers and NaN are expected to show as INFINITE.
		Assert.Equal(new[] { "0", "0", "999", "1.23K", "1.23M", "2.50B", "1.00T", "1.00AA", "1.50AO", "INFINITE", "INFINITE" },
			new[] { -5, 0.5, 999.4, 1239.9, 1.2399e6, 2.5e9, 1e12, 1e15, 1.5e57, 1e60, double.NaN }.Select(v => v.ToGoodString()));
		Assert.Equal("1.24K", 1239.9.ToGoodString(true));
		Assert.Equal("1H 02:05.500", 3725.5f.ToTimeString(true, true, true, true));
		Assert.Equal("01:02.050", 62.05f.ToTimeString(false, true, true, true));
		Assert.Equal("62:05", 3725f.ToTimeString(false, true, true, false));
		// With false, the expected string is (value − 1) × 100; with true it is value × 100.
		Assert.Equal("2.00", 1.02f.BonusToPercentString(false));
		Assert.Equal("2.00", 0.02f.BonusToPercentString(true));
		Assert.Equal("50.00", 1.5f.BonusToPercentString(false));
	}

	[Fact]
	public void TheNewestOfTheThreeSaveSlotsLoads()
	{
		Open();
		Run("quit");
		void Slots(params (string slot, double rp, int hoursAgo)[] slots)
		{
			foreach (var s in slots)
				EditSave(s.slot, sc => { sc.RP = s.rp; sc.DateString = DateTime.Now.AddHours(-s.hoursAgo).ToString(); }, "sc");
			Open("");
			// The slot with the smallest hoursAgo, meaning the newest save, is expected to decide
			// the research points.
			Assert.Equal(slots.OrderBy(s => s.hoursAgo).First().rp, Money.researchPoints);
			Run("quit");
		}
		Slots(("sc", 1, 3), ("scAuto", 2, 1), ("scAuto2", 3, 2));
		Slots(("sc", 1, 3), ("scAuto", 2, 4), ("scAuto2", 3, 2));
		Slots(("sc", 1, 1), ("scAuto", 2, 4), ("scAuto2", 3, 2));
		// Once two of the three slots are deleted, the last one remaining, scAuto2 with RP 3, is
		// expected to load.
		PlayerPrefs.DeleteKey("sc".EncryptDecrypt());
		PlayerPrefs.DeleteKey("scAuto".EncryptDecrypt());
		PlayerPrefs.Save();
		Open("");
		Assert.Equal(3, Money.researchPoints);
	}

	[Fact]
	public void TheGhostFollowsTheRecordedLapByInterpolation()
	{
		Open();
		var car = CarMoveController.Instance;
		var samples = new Dictionary<float, float> { { 0, 0 }, { 1, 10 }, { 1.1f, 12 }, { 2, 20 }, { 5, 500 } };
		float Interpolate(float t)
		{
			var prev = samples.Last(kv => kv.Key <= t);
			var next = samples.First(kv => kv.Key > t);
			// Straight-line interpolation between the two samples that surround t. For example, t
			// = 1.05 lies halfway between 10 and 12, giving 11.
			return prev.Value + (next.Value - prev.Value) * ((t - prev.Key) / (next.Key - prev.Key));
		}
		Game.ghostCarPositions = samples;
		Game.gameState = GameState.CountdownToRace;
		Until(() => Game.gameState == GameState.Race, 4);
		Run("wait 1.5");
		Assert.True(Game.ghostCar.activeSelf);
		Vector3 early = Game.ghostCar.transform.position;
		// The ghost is expected to sit where the recording puts it one Session.Step before
		// driveElapsed.
		Assert.Equal(car.GetRacePosition(Interpolate(Game.driveElapsed - Session.Step)), early);
		Run("wait 2");
		Assert.Equal(car.GetRacePosition(Interpolate(Game.driveElapsed - Session.Step)), Game.ghostCar.transform.position);
		Assert.NotEqual(early, Game.ghostCar.transform.position);
		Run("wait 2");
		// After 5.5 seconds of race the ghost is expected to be hidden, which is past the last
		// sample at 5 seconds.
		Assert.False(Game.ghostCar.activeSelf);
		Assert.True(Game.recordedCarPositions.Count > 40);
	}

	[Fact]
	public void LapsAreCountedOnTheClosedPathAndTheLastOneEndsTheRace()
	{
		Open();
		var car = CarMoveController.Instance;
		var race = new CarPath(car.curvePointCount, car.resolution, car.racePoints);
		float lap = race.waypoints.Last().distance;
		Assert.Equal(3 * lap, car.TotalRaceDistance);
		// Half a lap along the closed race path, a waypoint is expected.
		Assert.NotNull(race.GetNextPointAtDistance(lap / 2, true));
		Assert.Equal(0, car.Lap);
		// Reaching a full lap is expected to wrap the path back to its first waypoint, raise
		// car.Lap and reset the distance to 0.
		Assert.Same(race.waypoints[0], race.GetNextPointAtDistance(lap, true));
		Assert.Equal(1, car.Lap);
		Assert.Equal(0, race.currentDistance);
		var open = new CarPath(car.curvePointCount, car.resolution, car.driveToRacetrackPoints);
		// Past the end of the open path, the result is expected to be null, with the lap count
		// left unchanged.
		Assert.Null(open.GetNextPointAtDistance(1e6f));
		Assert.Equal(1, car.Lap);

		Game.gameState = GameState.CountdownToRace;
		Until(() => Game.gameState == GameState.Race, 4);
		Run("wait 1");
		race.GetNextPointAtDistance(lap + 1, true);
		Assert.Equal(GameState.Race, Game.gameState);
		// The second of these crossings is expected to end the race. Lap is expected to return to
		// 0 and the state to move to DriveFromRace. The elapsed time is expected to become the
		// track record, and this drive's recording the next ghost.
		race.GetNextPointAtDistance(lap + 1, true);
		Assert.Equal(0, car.Lap);
		Assert.Equal(GameState.DriveFromRace, Game.gameState);
		Assert.Equal(Game.driveElapsed, Game.trackRecord);
		Assert.Same(Game.recordedCarPositions, Game.ghostCarPositions);
	}
}
