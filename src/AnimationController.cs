/*
 * Drives the UI panels and race texts only by setting bools on their Animators, so the shown or
 * hidden state lives in each animator's "isHidden" bool and not in fields here. Building panels
 * are looked up per building, so one call hides or checks all of a building's panels together.
 * Each toggle reads the current bool, flips it, and then refreshes the four tab-button Normal
 * objects from the animators. Awake hides every building panel and both race texts, hides the
 * bonus in its tap-bonus form, hides the progress panel and shows the top panel.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// Slides the building panels and the race texts in and out through their animators' bools. The
/// garage (car / garage upgrades) and the office (sponsors / hire) have two tabs each: showing one
/// hides the other, and a tab's Normal object shows while its panel is hidden.
/// </summary>
public class AnimationController : MonoBehaviour {

	public Animator CarUpgradesPanelAnimator;
	public Animator GarageUpgradesPanelAnimator;
	public Animator PaintGarageUpgradesPanelAnimator;
	public Animator DynoGarageUpgradesPanelAnimator;
	public Animator AeroUpgradesPanelAnimator;
	public Animator OfficeUpgradesPanelAnimator;
	public Animator SponsorUpgradesPanelAnimator;
	public Animator HireUpgradesPanelAnimator;
	public Animator ShopPanelAnimator;

	public Animator TimeTextAnimator;
	public Animator ScoreTextAnimator;
	public Animator BonusAnimator;
	public Animator ProgressPanelAnimator;
	public Animator TopPanelAnimator;

	public GameObject CarUpgradesButtonNormal;
	public GameObject GarageUpgradesButtonNormal;
	public GameObject SponsorsButtonNormal;
	public GameObject HireButtonNormal;

	/// <summary>
	/// The cached instance; FindObjectOfType runs again only while the cache is empty or its object
	/// has been destroyed.
	/// </summary>
	private static AnimationController _instance;
	public static AnimationController Instance {
		get {
			if (!_instance) {
				_instance = FindObjectOfType <AnimationController> ();
			}
			return _instance;
		}
	}

	void Awake () {
		// HideBuildingPanel also syncs the tab buttons, so after this loop every Normal object
		// starts active.
		foreach (Buildings building in System.Enum.GetValues (typeof (Buildings))) {
			HideBuildingPanel (building);
		}
		// The race texts start hidden and small.
		SetTimeTextAnimationValues (true, false);
		SetScoreTextAnimationValues (true, false);
		SetBonusAnimationValue (true, true);
		SetProgressPanelAnimationValue (true);
		HideTopPanel (false);
	}

	/// <summary>
	/// Garage and Office have several panels each; any other value, such as Teams, gets an empty
	/// array.
	/// </summary>
	Animator[] GetBuildingAnimators (Buildings building) {
		switch (building) {
		case Buildings.Garage:
			return new Animator[] { CarUpgradesPanelAnimator, GarageUpgradesPanelAnimator };
		case Buildings.Paint:
			return new Animator[] { PaintGarageUpgradesPanelAnimator };
		case Buildings.Dyno:
			return new Animator[] { DynoGarageUpgradesPanelAnimator };
		case Buildings.Aero:
			return new Animator[] { AeroUpgradesPanelAnimator };
		case Buildings.Office:
			return new Animator[] { OfficeUpgradesPanelAnimator, SponsorUpgradesPanelAnimator, HireUpgradesPanelAnimator };
		case Buildings.Shop:
			return new Animator[] { ShopPanelAnimator };
		default:
			return new Animator[0];
		}
	}

	public void HideBuildingPanel (Buildings building) {
		foreach (Animator animator in GetBuildingAnimators (building)) {
			animator.SetBool ("isHidden", true);
		}
		UpdateTabButtons ();
	}

	/// <summary>
	/// All on an empty array is true, so Teams always counts as hidden.
	/// </summary>
	public bool ArePanelsHidden (Buildings building) {
		return GetBuildingAnimators (building).All (animator => animator.GetBool ("isHidden"));
	}

	/// <summary>
	/// show holds the old isHidden value. A hidden panel is shown and its sibling, if any, is
	/// hidden; a shown panel is only hidden, and the sibling is left as it is. For example, showing
	/// car upgrades hides garage upgrades.
	/// </summary>
	void TogglePanel (Animator panel, Animator siblingPanel = null) {
		bool show = panel.GetBool ("isHidden");
		panel.SetBool ("isHidden", !show);
		if (show && siblingPanel != null) {
			siblingPanel.SetBool ("isHidden", true);
		}
		UpdateTabButtons ();
	}

	/// <summary>
	/// Each Normal object is active exactly while its panel is hidden; only the garage and office
	/// tabs have one.
	/// </summary>
	void UpdateTabButtons () {
		CarUpgradesButtonNormal.SetActive (CarUpgradesPanelAnimator.GetBool ("isHidden"));
		GarageUpgradesButtonNormal.SetActive (GarageUpgradesPanelAnimator.GetBool ("isHidden"));
		SponsorsButtonNormal.SetActive (SponsorUpgradesPanelAnimator.GetBool ("isHidden"));
		HireButtonNormal.SetActive (HireUpgradesPanelAnimator.GetBool ("isHidden"));
	}

	public void ToggleCarUpgradesPanel () {
		TogglePanel (CarUpgradesPanelAnimator, GarageUpgradesPanelAnimator);
	}
	public void ToggleGarageUpgradesPanel () {
		TogglePanel (GarageUpgradesPanelAnimator, CarUpgradesPanelAnimator);
	}
	public void ToggleSponsorUpgradesPanel () {
		TogglePanel (SponsorUpgradesPanelAnimator, HireUpgradesPanelAnimator);
	}
	public void ToggleHireUpgradesPanel () {
		TogglePanel (HireUpgradesPanelAnimator, SponsorUpgradesPanelAnimator);
	}
	public void TogglePaintGarageUpgradesPanel () {
		TogglePanel (PaintGarageUpgradesPanelAnimator);
	}
	public void ToggleDynoGarageUpgradesPanel () {
		TogglePanel (DynoGarageUpgradesPanelAnimator);
	}
	public void ToggleAeroUpgradesPanel () {
		TogglePanel (AeroUpgradesPanelAnimator);
	}
	public void ToggleOfficeUpgradesPanel () {
		TogglePanel (OfficeUpgradesPanelAnimator);
	}
	public void ToggleShopPanel () {
		TogglePanel (ShopPanelAnimator);
	}

	// isBig while the race clock runs.
	public void SetTimeTextAnimationValues (bool isHidden, bool isBig) {
		TimeTextAnimator.SetBool ("isHidden", isHidden);
		TimeTextAnimator.SetBool ("isBig", isBig);
	}

	// isBig when the drive beat its goal.
	public void SetScoreTextAnimationValues (bool isHidden, bool isBig) {
		ScoreTextAnimator.SetBool ("isHidden", isHidden);
		ScoreTextAnimator.SetBool ("isBig", isBig);
	}

	// isTapBonus for the tapping bonus on the car, false for the race.
	public void SetBonusAnimationValue (bool isHidden, bool isTapBonus) {
		BonusAnimator.SetBool ("isHidden", isHidden);
		BonusAnimator.SetBool ("isTapBonus", isTapBonus);
	}

	public void SetProgressPanelAnimationValue (bool isHidden) {
		ProgressPanelAnimator.SetBool ("isHidden", isHidden);
	}

	public void HideTopPanel (bool hide) {
		TopPanelAnimator.SetBool ("isHidden", hide);
	}
}
