/*
 * Runs the in-app purchase offers and what buying them grants. The Buy* methods set buying and
 * pass a ProductID to PurchaserController. The Give* methods are the reward side: most of them set
 * Bought* flags whose setters change StateController levels, money rates or UI, and then go
 * through Bought, which raises OnProductBought, hides the banner ad, refreshes the shop and clears
 * buying two seconds later. Two coroutines started from Start run for the object's lifetime: one
 * resizes the money packs from the current money per second, and the other slides a random buy
 * offer in until everything is owned. Restore runs the Give path again for flags that are already
 * set.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class IAPController : MonoBehaviour
{
    /// <summary>
    /// Raised by Bought with the product just granted. The null check there covers the case where
    /// nobody has subscribed.
    /// </summary>
    public static event OnProductBoughtEvent OnProductBought;
    public delegate void OnProductBoughtEvent(ProductID product);

    /// <summary>
    /// Prices shown on the buy buttons. Start formats the first group into SHOP_PANEL_BUY and the
    /// money-pack group with a "$" prefix.
    /// </summary>
    public float PaintCost, DynoCost, DynoAndPaintCost, DriveForFreeCost, EarningsBonusOfferCost, MoneyAndBonusOfferCost, UltimateBundleOfferCost;
    public float SmallMoneyToBuyOfferCost = .99f, MediumMoneyToBuyOfferCost = 1.99f, BigMoneyToBuyOfferCost = 3.99f, VeryBigMoneyToBuyOfferCost = 9.99f, ExtremeMoneyToBuyOfferCost = 29.99f;
    /// <summary>
    /// Starts at 1 and becomes 2 once the earnings bonus is granted.
    /// </summary>
    public float EarningsBonus = 1f;
    /// <summary>
    /// RecalculateWait is the period, in seconds, of the money-pack refresh. The slide offer waits
    /// a random number of seconds between the min and max values.
    /// </summary>
    public float RecalculateWait, SlideOfferWaitMin, SlideOfferWaitMax;
    public Text DynoAndPaintBuyText, PaintBuyText, DynoBuyText, DriveForFreeText, EarningsBonusOfferText, MoneyAndBonusOfferText, MoneyAndBonusOfferAmountText, UltimateBundleOfferText, SmallMoneyOfferText, MediumMoneyOfferText, BigMoneyOfferText, VeryBigMoneyOfferText, ExtremeMoneyOfferText, SmallMoneyAmmountText, MediumMoneyAmmountText, BigMoneyAmmountText, VeryBigMoneyAmmountText, ExtremeMoneyAmmountText; //ammount of money got on the offer

    #region Flags

    private bool _boughtPaintAndDyno;

    /// <summary>
    /// Setting true raises the office to at least level 55 and reports the purchase. Setting false
    /// only stores the value.
    /// </summary>
    public bool BoughtPaintAndDyno
    {
        get
        {
            return _boughtPaintAndDyno;
        }
        set
        {
            _boughtPaintAndDyno = value;
            if (value)
            {
                if (StateController.Instance.Office.Level < 55)
                {
                    StateController.Instance.Office.Level = 55;
                }
                Bought(ProductID.paintAndDyno);
            }
        }
    }

    private bool _boughtPaint;

    /// <summary>
    /// Setting true raises the garage to level 50, opens the paint garage at level 1 only if it is
    /// still at 0, and refreshes paint costs. A higher paint garage level is left unchanged.
    /// </summary>
    public bool BoughtPaint
    {
        get
        {
            return _boughtPaint;
        }
        set
        {
            _boughtPaint = value;
            if (value)
            {
                SetGarageLevel50();
                if (StateController.Instance.PaintGarage.Level == 0)
                {
                    StateController.Instance.PaintGarage.Level++;
                }
                UIController.Instance.FillPaintCosts();
                Bought(ProductID.paint);
            }
        }
    }

    private bool _boughtDyno;

    /// <summary>
    /// The dyno follows the same pattern as paint: garage to 50, and the dyno goes from level 0 to
    /// 1.
    /// </summary>
    public bool BoughtDyno
    {
        get
        {
            return _boughtDyno;
        }
        set
        {
            _boughtDyno = value;
            if (value)
            {
                SetGarageLevel50();
                if (StateController.Instance.Dyno.Level == 0)
                {
                    StateController.Instance.Dyno.Level++;
                }
                Bought(ProductID.dyno);
            }
        }
    }

    /// <summary>
    /// True when the player reached the dyno through normal play, meaning dyno level 1 or more with
    /// the garage at 50 or more. Either this flag or BoughtDyno hides the dyno offer.
    /// </summary>
    [HideInInspector]
    public bool BoughtDynoInGame;

    private bool _boughtDriveForFree;

    public bool BoughtDriveForFree
    {
        get
        {
            return _boughtDriveForFree;
        }
        set
        {
            _boughtDriveForFree = value;
            if (value)
            {
                SetGarageLevel50();
                Bought(ProductID.drive);
            }
        }
    }

    private bool _boughtEarningsBonus;

    public bool BoughtEarningsBonus
    {
        get
        {
            return _boughtEarningsBonus;
        }
        set
        {
            _boughtEarningsBonus = value;
            if (value)
            {
                // The bonus is set before RecalculateEverything so that the recalculated rates and
                // the sponsor UI include it.
                EarningsBonus = 2f;
                MoneyController.Instance.RecalculateEverything();
                UIController.Instance.UpdatePartBuildingSponsor();
                Bought(ProductID.bonus);
            }
        }
    }

    private bool _boughtMoneyEver;

    public bool BoughtMoneyEver
    {
        get
        {
            return _boughtMoneyEver;
        }
        set
        {
            _boughtMoneyEver = value;
            if (value)
            {
                // Reports smallMoney whatever pack size was actually bought.
                Bought(ProductID.smallMoney);
            }
        }
    }

    /// <summary>
    /// Restore uses this as its gate.
    /// </summary>
    public bool BoughtAnything
    {
        get
        {
            return BoughtPaint || BoughtDyno || BoughtDriveForFree || BoughtEarningsBonus || BoughtMoneyEver;
        }
    }

    private bool _boughtEverythingFlag;

    public bool BoughtEverythingFlag
    {
        get
        {
            // Owning the four single products counts as owning everything, even if the stored flag
            // was never set.
            if (BoughtPaint && BoughtDyno && BoughtDriveForFree && BoughtEarningsBonus)
                return true;
            return _boughtEverythingFlag;
        }
        set
        {
            _boughtEverythingFlag = value;
        }
    }

    #endregion

    public GameObject PaintOffer, DynoOffer, DynoAndPaintOffer, DriveForFreeOffer, EarningsBonusOffer, MoneyAndBonusOffer, UltimateBundleOffer;
    /// <summary>
    /// Set by every Buy* method and reset two seconds after Bought runs.
    /// </summary>
    public bool buying;
    public bool ShowingBuyOffer;
    /// <summary>
    /// Game-money amounts granted by each pack, kept current by CalculateMoneyToBuy.
    /// </summary>
    public double smallMoneyToBuy, mediumMoneyToBuy, bigMoneyToBuy, veryBigMoneyToBuy, extremeMoneyToBuy;

    #region Singleton

    private static IAPController _instance;

    public static IAPController Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<IAPController>();
            }
            return IAPController._instance;
        }
    }

    #endregion

    void Start()
    {
        // This is worked out before deciding whether to subscribe. The level-change handler is
        // only needed while the dyno is owned neither way.
        BoughtDynoInGame = StateController.Instance.Dyno.Level >= 1 && StateController.Instance.Garage.Level >= 50;
        if (!BoughtDyno && !BoughtDynoInGame)
        {
            Building.OnBuildingLevelChanged += OnBuildingLevelChanged;
        }
        // The amounts are computed before UpdateUI so the first labels show real values instead of
        // zeros.
        CalculateMoneyToBuy();
        DynoAndPaintBuyText.text = string.Format(LanguageController.Instance.SHOP_PANEL_BUY, DynoAndPaintCost);
        PaintBuyText.text = string.Format(LanguageController.Instance.SHOP_PANEL_BUY, PaintCost);
        DynoBuyText.text = string.Format(LanguageController.Instance.SHOP_PANEL_BUY, DynoCost);
        DriveForFreeText.text = string.Format(LanguageController.Instance.SHOP_PANEL_BUY, DriveForFreeCost);
        EarningsBonusOfferText.text = string.Format(LanguageController.Instance.SHOP_PANEL_BUY, EarningsBonusOfferCost);
        MoneyAndBonusOfferText.text = string.Format(LanguageController.Instance.SHOP_PANEL_BUY, MoneyAndBonusOfferCost);
        UltimateBundleOfferText.text = string.Format(LanguageController.Instance.SHOP_PANEL_BUY, UltimateBundleOfferCost);
        SmallMoneyOfferText.text = String.Format("${0}", SmallMoneyToBuyOfferCost);
        MediumMoneyOfferText.text = String.Format("${0}", MediumMoneyToBuyOfferCost);
        BigMoneyOfferText.text = String.Format("${0}", BigMoneyToBuyOfferCost);
        VeryBigMoneyOfferText.text = String.Format("${0}", VeryBigMoneyToBuyOfferCost);
        ExtremeMoneyOfferText.text = String.Format("${0}", ExtremeMoneyToBuyOfferCost);
        UpdateUI();
        StartAllCoroutines();
    }

    public void StartAllCoroutines()
    {
        StartCoroutine(RecalculateMoneyToBuy());
        // The offer loop is never started once everything is owned.
        if (!BoughtEverythingFlag)
        {
            StartCoroutine(WaitToSlideOffer());
        }
    }

    void OnBuildingLevelChanged(Buildings building)
    {
        // Only dyno and garage levels can change the in-game dyno condition.
        if (building == Buildings.Dyno || building == Buildings.Garage)
        {
            BoughtDynoInGame = StateController.Instance.Dyno.Level >= 1 && StateController.Instance.Garage.Level >= 50;
            UpdateUI();
        }
    }

    IEnumerator WaitToSlideOffer()
    {
        while (true)
        {
            // The float overload of Random.Range can return any value between min and max, so
            // offers come at irregular times.
            yield return new WaitForSeconds(UnityEngine.Random.Range(SlideOfferWaitMin, SlideOfferWaitMax));
            // The check is repeated after the wait because a purchase may have completed during
            // it.
            if (BoughtEverythingFlag) break;
            // The offer is held back frame by frame while a race is being approached, counted down
            // or run, or while the tutorial blocks offers.
            while (GameController.Instance.gameState == GameState.DriveToRace || GameController.Instance.gameState == GameState.CountdownToRace || GameController.Instance.gameState == GameState.Race || !TutorialController.Instance.canOfferBuy)
            {
                yield return null;
            }
            UIController.Instance.SlideBuyOffer(true);
            // The loop then repeats, so a new offer slides in after each random wait until
            // everything is owned.
            ShowingBuyOffer = true;
        }
    }

    IEnumerator RecalculateMoneyToBuy()
    {
        while (true)
        {
            yield return new WaitForSeconds(RecalculateWait);
            CalculateMoneyToBuy();
            UpdateUI();
        }
    }

    IEnumerator ClearBuyingAfterDelay()
    {
        yield return new WaitForSeconds(2f);
        buying = false;
    }

    public void ShowBuyOffer()
    {
        // The int overload excludes its maximum, so lot is 1 to 4. These map to the ultimate
        // bundle, money and bonus, drive for free, and dyno and paint.
        int lot = UnityEngine.Random.Range(1, 5);
        string text = string.Empty;
        float cost = 1.99f;
        UnityAction onBuyClicked = () =>
        {
        };
        //no dupes
        if (lot == 4 && BoughtPaintAndDyno)
        {
            lot = UnityEngine.Random.Range(1, 4);
        }
        if (lot == 2 && BoughtEarningsBonus)
        {
            lot = 3;
        }
        else if (lot == 3 && BoughtDriveForFree)
        {
            lot = 1;
        }
        if (lot == 1)
        {
            text = string.Format(LanguageController.Instance.INGAME_BUY_OFFER_1, mediumMoneyToBuy.ToGoodString());
            cost = UltimateBundleOfferCost;
            onBuyClicked = () =>
            {
                BuyEverything();
            };
        }
        else if (lot == 2)
        {
            text = string.Format(LanguageController.Instance.INGAME_BUY_OFFER_2, mediumMoneyToBuy.ToGoodString());
            cost = MoneyAndBonusOfferCost;
            onBuyClicked = () =>
            {
                BuyMoneyAndBonus();
            };
        }
        else if (lot == 3)
        {
            text = LanguageController.Instance.INGAME_BUY_OFFER_3;
            cost = DriveForFreeCost;
            onBuyClicked = () =>
            {
                BuyDriveForFree();
            };
        }
        else if (lot == 4)
        {
            text = LanguageController.Instance.INGAME_BUY_OFFER_4;
            cost = DynoAndPaintCost;
            onBuyClicked = () =>
            {
                BuyDynoAndPaint();
            };
        }
        // The cart type is marked as a slide-out offer while the modal is open. The callback
        // placed before onBuyClicked sets it back to Shop.
        PluginsController.Instance.CartType = CartType.SlideOutOffer;
        ModalPanelController.Instance.Choice(LanguageController.Instance.INGAME_OFFER_FOR_YOU, text, null, () =>
        {
            PluginsController.Instance.CartType = CartType.Shop;
        }, onBuyClicked, 0d, 0d, string.Format(LanguageController.Instance.SHOP_PANEL_BUY, cost));
        // The flag set by WaitToSlideOffer is cleared once the offer has turned into a modal.
        ShowingBuyOffer = false;
    }

    public void CalculateMoneyToBuy()
    {
        // Money per second is floored at 1000 and scaled to one hour. For example, mps 250 gives
        // 1000 × 3600 = 3,600,000 for small, then 28.8M, 86.4M, 345.6M and 3,686.4M for medium
        // through extreme.
        double moneyToBuy = MoneyController.Instance.mps < 1000 ? 1000 : MoneyController.Instance.mps;
        moneyToBuy *= 3600; //mps 1 hour worth of collect
        smallMoneyToBuy = moneyToBuy;
        mediumMoneyToBuy = moneyToBuy * 8;
        bigMoneyToBuy = moneyToBuy * 24;
        veryBigMoneyToBuy = moneyToBuy * 96;
        extremeMoneyToBuy = moneyToBuy * (1024);
    }

    public void UpdateUI()
    {
        PaintOffer.SetActive(!BoughtPaint);
        // The dyno offer is hidden if the dyno was bought or reached in play.
        DynoOffer.SetActive(!BoughtDyno && !BoughtDynoInGame);
        DynoAndPaintOffer.SetActive(!BoughtPaintAndDyno);
        DriveForFreeOffer.SetActive(!BoughtDriveForFree);
        EarningsBonusOffer.SetActive(!BoughtEarningsBonus);
        // Money-and-bonus is hidden once the bonus is owned, even though the money half could
        // still be bought.
        MoneyAndBonusOffer.SetActive(!BoughtEarningsBonus);
        UltimateBundleOffer.SetActive(!BoughtEverythingFlag);
        MoneyAndBonusOfferAmountText.text = string.Format(LanguageController.Instance.SHOP_PANEL_GET_MONEY, mediumMoneyToBuy.ToGoodString());
        SmallMoneyAmmountText.text = string.Format(LanguageController.Instance.MONEY_OFFER_PANEL_AMMOUNT, smallMoneyToBuy.ToGoodString());
        MediumMoneyAmmountText.text = string.Format(LanguageController.Instance.MONEY_OFFER_PANEL_AMMOUNT, mediumMoneyToBuy.ToGoodString());
        BigMoneyAmmountText.text = string.Format(LanguageController.Instance.MONEY_OFFER_PANEL_AMMOUNT, bigMoneyToBuy.ToGoodString());
        VeryBigMoneyAmmountText.text = string.Format(LanguageController.Instance.MONEY_OFFER_PANEL_AMMOUNT, veryBigMoneyToBuy.ToGoodString());
        ExtremeMoneyAmmountText.text = string.Format(LanguageController.Instance.MONEY_OFFER_PANEL_AMMOUNT, extremeMoneyToBuy.ToGoodString());
    }

    /// <summary>
    /// Every granted product ends here, so subscribers, the banner ad, the shop UI and the buying
    /// flag stay in step.
    /// </summary>
    void Bought(ProductID product)
    {
        if (OnProductBought != null)
        {
            OnProductBought(product);
        }
        AdController.Instance.HideBannerAd();
        UpdateUI();
        StartCoroutine(ClearBuyingAfterDelay());
    }

    #region PaintGarage

    public void BuyPaintGarage()
    {
        buying = true;
        // The Buy* methods only start the store purchase. Rewards come from the matching Give*
        // method.
        PurchaserController.Instance.Buy(ProductID.paint);
    }

    public void GivePaintGarage()
    {
        BoughtPaint = true;
    }

    #endregion

    #region DynoGarage

    public void BuyDyno()
    {
        buying = true;
        PurchaserController.Instance.Buy(ProductID.dyno);
    }

    public void GiveDynoGarage()
    {
        BoughtDyno = true;
    }

    #endregion

    #region PaintAndDyno

    public void BuyDynoAndPaint()
    {
        buying = true;
        PurchaserController.Instance.Buy(ProductID.paintAndDyno);
    }

    /// <summary>
    /// Paint and dyno are granted first, each raising the garage to 50 and its own level from 0 to
    /// 1, and then the combined flag raises the office to 55. Models are swapped only when a level
    /// equals the value just granted, so buildings the player had already upgraded keep their
    /// model.
    /// </summary>
    public void GivePaintAndDynoGarage()
    {
        GivePaintGarage();
        GiveDynoGarage();
        BoughtPaintAndDyno = true;

        if (StateController.Instance.PaintGarage.Level == 1)
        {
            BuildingModelController.Instance.ChangeModel(StateController.Instance.PaintGarage, true);
        }

        if (StateController.Instance.Dyno.Level == 1)
        {
            BuildingModelController.Instance.ChangeModel(StateController.Instance.Dyno, true);
        }

        if (StateController.Instance.Office.Level == 55)
        {
            BuildingModelController.Instance.ChangeModel(StateController.Instance.Office, true);
        }

        Bought(ProductID.paintAndDyno);
    }

    #endregion

    #region DriveForFree

    public void BuyDriveForFree()
    {
        buying = true;
        PurchaserController.Instance.Buy(ProductID.drive);
    }

    /// <summary>
    /// If the drive offer panel is open when this is granted, the panel is closed and the drive
    /// starts at once.
    /// </summary>
    public void GiveDrive()
    {
        BoughtDriveForFree = true;
        if (UIController.Instance.DriveOfferPanel.activeSelf)
        {
            UIController.Instance.DriveOfferPanel.SetActive(false);
            GameController.Instance.Drive();
        }
    }

    #endregion

    #region Earnings Bonus

    public void BuyEarningsBonus()
    {
        buying = true;
        PurchaserController.Instance.Buy(ProductID.bonus);
    }

    public void GiveBonus()
    {
        BoughtEarningsBonus = true;
    }

    #endregion

    #region MonetyOffer

    public void BuyMoney(int size)
    {
        buying = true;
        // The int is cast straight to ProductID, so callers must pass the numeric ProductID of a
        // money pack.
        PurchaserController.Instance.Buy((ProductID)size);
    }

    public void GiveMoney(Money size)
    {
        // Small is the fallback when size matches no case.
        double money = smallMoneyToBuy;
        switch (size)
        {
            case Money.small:
                money = smallMoneyToBuy;
                break;
            case Money.medium:
                money = mediumMoneyToBuy;
                break;
            case Money.big:
                money = bigMoneyToBuy;
                break;
            case Money.veryBig:
                money = veryBigMoneyToBuy;
                break;
            case Money.extreme:
                money = extremeMoneyToBuy;
                break;
        }
        // The amount comes from the latest CalculateMoneyToBuy run, so it follows the money per
        // second at the last refresh, not at purchase time.
        MoneyController.Instance.money += money;
        BoughtMoneyEver = true;
        // The analytics call takes a float, and a double above float.MaxValue would cast to
        // infinity, so it is clamped first.
        float verifiedMoney = money > float.MaxValue ? float.MaxValue : (float)money;
        PluginsController.Instance.RegisterCurrencyEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Money", verifiedMoney, "purchase", "boughtMoney");
    }

    #endregion

    #region MoneyAndBonus

    public void BuyMoneyAndBonus()
    {
        buying = true;
        PurchaserController.Instance.Buy(ProductID.moneyAndBonus);
    }

    public void GiveMoneyAndBonus()
    {
        // The bonus is applied first, so RecalculateEverything runs before the medium pack is
        // added.
        GiveBonus();
        GiveMoney(Money.medium);
    }

    #endregion

    #region Everything

    public void BuyEverything()
    {
        buying = true;
        PurchaserController.Instance.Buy(ProductID.ultimate);
    }

    /// <summary>
    /// Grants every product through its own Give method. The stored flag keeps the ultimate bundle
    /// counted as owned even if one of the four individual flags is later cleared.
    /// </summary>
    public void GiveEverything()
    {
        GivePaintAndDynoGarage();
        GiveDrive();
        GiveMoneyAndBonus();
        EarningsBonus = 2;
        MoneyController.Instance.RecalculateEverything();
        BoughtEverythingFlag = true;
    }

    #endregion

    #region Helper methods

    /// <summary>
    /// The garage is raised to at least 50, but its model is swapped only when the level is exactly
    /// 50. A garage already above 50 keeps its level and model.
    /// </summary>
    void SetGarageLevel50()
    {
        if (StateController.Instance.Garage.Level < 50)
        {
            StateController.Instance.Garage.Level = 50;
        }
        if (StateController.Instance.Garage.Level == 50)
        {
            BuildingModelController.Instance.ChangeModel(StateController.Instance.Garage, true);
        }
    }

    #endregion

    /// <summary>
    /// Each branch sets its flag to true again, so the setters and Bought run once more. The level
    /// checks in those setters keep already-applied levels from rising further.
    /// GivePaintAndDynoGarage also re-grants paint and dyno, so those steps may run twice.
    /// </summary>
    public void Restore()
    {
        if (BoughtAnything)
        {
            if (BoughtPaintAndDyno)
            {
                GivePaintAndDynoGarage();
            }
            if (BoughtPaint)
            {
                GivePaintGarage();
            }
            if (BoughtDyno)
            {
                GiveDynoGarage();
            }
            if (BoughtDriveForFree)
            {
                GiveDrive();
            }
            if (BoughtEarningsBonus)
            {
                GiveBonus();
            }
        }
    }
}
