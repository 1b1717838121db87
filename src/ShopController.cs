/*
 * Runs the shop screen. It reacts to menu buttons and shows unit weapons and skills, world
 * upgrades and treasury point packs, and it applies every purchase to the shared UserProfile.
 * ButtonPressed changes the selection state (unit, weapon index, upgrade index, treasury ids),
 * then calls the Switch/Update display methods that read that state. In-game items go from TryBuy
 * to a confirmation popup, then to ConfirmPurchase and BuyItem, which takes the VP or XP, changes
 * the profile, redraws and autosaves. Store packs go through Purchase to BillingWrapper, whose
 * PurchaseCompleted event is handled by HandlePurchaseCompleted. Tapjoy points become VP whenever
 * the points display is refreshed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class ShopController : AXMenuActionListener
{
    /// <summary>
    /// Start replaces this with GameDataManager's profile when that instance exists, so the
    /// Inspector value is used only when there is no GameDataManager; every purchase path writes
    /// into it.
    /// </summary>
    public UserProfile profile;
    public GameObject purchasedPopup;
    public GameObject confirmPopup;
    public GameObject getVPPopup;
    public GameObject noInternetPopup;
    public GameObject waitPopup;
    
    /// <summary>
    /// SetDeltaLabel picks positiveMaterial for values of zero or more and negativeMaterial for
    /// negative ones.
    /// </summary>
    public Material positiveMaterial, negativeMaterial;
    
    /// <summary>
    /// When true, Purchase shows the no-internet popup even when the network is reachable.
    /// </summary>
    public bool simulateNoConnection = false;
    
    /// <summary>
    /// Set only by a ButtonSelectUnit press; the skill, weapon and picture methods index by it, so
    /// they expect a unit to have been chosen first.
    /// </summary>
    private GuardType selectedUnit;
    private GuardValues unitValues;
    /// <summary>
    /// Indexes the selected unit's weapon array in GetSelectedWeapon.
    /// </summary>
    private int selectedWeaponLevel;
    
    private int numUnitItems = 0;
    /// <summary>
    /// Computed on unit selection as the selected unit's weapon count plus its unit-upgrade item
    /// count.
    /// </summary>
    private int maxWeaponIndex;
    private int maxWeaponLevel = 10;
    private int weaponIndex = 0;
    /// <summary>
    /// The left and right buttons may push this to -1 or to count; SwitchDisplayedUpgrade wraps it
    /// back into range before use.
    /// </summary>
    private int upgradeIndex = 0;
    /// <summary>
    /// The item a confirmed purchase buys. ShowPurchaseConfirmation sets it, and so does
    /// SwitchDisplayedUpgrade, which takes the middle slot of the upgrade belt.
    /// </summary>
    private ShopItem selectedItem;
    private TreasuryItem selectedItemXP;
    private TreasuryItem selectedItemVP;
    /// <summary>
    /// Position in the XP belt, kept in 0..Count-1 by the xpLeft and xpRight branches.
    /// </summary>
    private int selectedItemIdXP = 0;
    /// <summary>
    /// Position in the VP belt. That belt cycles through VPBonus packs, exchange offers and the
    /// VPDelete and NoAd items (see SwitchDisplayedTreasuryItem).
    /// </summary>
    private int selectedItemIdVP;
    /// <summary>
    /// Found lazily on the first treasury redraw and reused afterwards.
    /// </summary>
    private XMenuButton vpSelectButton;
    
    /// <summary>
    /// Names passed to GameObject.Find. XP_VP is the parent of the VP and XP total labels.
    /// </summary>
    private readonly string OBJECT_XP_VP = "XP_VP";
    private readonly string OBJECT_UNIT_UPGRADES_MENU = "UnitUpgradesMenu";
    private readonly string OBJECT_TREASURY_MENU = "TreasuryMenu";
    private readonly string OBJECT_UPGRADES_MENU = "UpgradesMenu";
    private readonly string OBJECT_UNIT_SELECTION_MENU = "UnitSelectionMenu";
    
    /// <summary>
    /// The menu last opened. ConfirmPurchase and BuyItem branch on its name to choose the purchase
    /// path and the redraw.
    /// </summary>
    private GameObject currentMenu;
    /// <summary>
    /// Raised by the Tapjoy event handler and cleared in Update, so the points refresh runs in the
    /// frame loop and not in the callback.
    /// </summary>
    private bool needsPointsUpdate;
    
    /// <summary>
    /// Static, so once BackButton has shown the featured app it stays false for later visits to the
    /// shop in the same run.
    /// </summary>
    public static bool showFeaturedApp = true;
    
    /// <summary>
    /// Subscribes to billing completion first, takes the shared profile if one exists, then opens
    /// the unit selection menu with equipped weapon icons and point totals. Ads are hidden only
    /// outside the editor.
    /// </summary>
    void Start()
    {
        GetComponent<BillingWrapper>().PurchaseCompleted += HandlePurchaseCompleted;
        
        if (GameDataManager.Instance != null)
        {
            profile = GameDataManager.Instance.userProfile;
        }
        
        currentMenu = GameObject.Find(OBJECT_UNIT_SELECTION_MENU);
        SetupWeapons(currentMenu);
        UpdatePointsDisplay(currentMenu);
        
        if (!Application.isEditor)
        {
            GetComponent<TapjoyWrapper>().HideAds();
        }
    }

    /// <summary>
    /// The wait popup opened by Purchase is hidden for every result. Only a PURCHASED state changes
    /// the profile.
    /// </summary>
    void HandlePurchaseCompleted (object sender, PurchaseStateInfo e)
    {
        waitPopup.SetActiveRecursively(false);
        if (e.purchaseState != BillingWrapper.PurchaseState.PURCHASED)
        {
            Debug.LogWarning("Purchase failed!");
        }
        else
        {
            // populate final points totals from TreasuryItems
            TreasuryItem treasureItem = ShopItemDatabase.FindTreasuryItem(e.productId);
            // Points are the pack's VP amount for VPBonus and NoAd, and its XP amount for every
            // other type. An XPBonus pack with xp 500 gives points = 500.
            int points = (treasureItem.treasuryType == TreasuryType.VPBonus || treasureItem.treasuryType == TreasuryType.NoAd) ? treasureItem.vp : treasureItem.xp;
            // enter points totals in to profile
            switch (treasureItem.treasuryType)
            {
                case TreasuryType.XPBonus:
                {
                    profile.xp += points;
                    profile.totalXP += points;
                    break;
                }
                case TreasuryType.VPBonus:
                {
                    profile.vp += points;
                    profile.totalVP += points;
                    break;
                }
                case TreasuryType.VPToXP:
                {
                    profile.xp += points;
                    profile.totalXP += points;
                    break;
                }
                // Removes VP costs for good and converts the whole current VP balance to XP. For
                // example, with vp 30 and factorVPToXP 10, xp and totalXP rise by 300 and vp
                // becomes 0.
                case TreasuryType.VPDelete:
                {
                    profile.noVPCosts = true;
                    profile.xp += profile.vp * GlobalSettings.factorVPToXP;
                    profile.totalXP += profile.vp * GlobalSettings.factorVPToXP;
                    profile.vp = 0;
                    break;
                }
                // Marks the user premium and also credits the pack's VP.
                case TreasuryType.NoAd:
                {
                    profile.isPremiumUser = true;
                    profile.vp += treasureItem.vp;
                    profile.totalVP += treasureItem.vp;
                    break;
                }
            }
            // save
            if (GameDataManager.Instance != null)
            {
                // Saves as soon as the points change, before the UI work below.
                SaveGameMaster.instance.Save(profile.name, SaveGameMaster.instance.autoSaveSlot, "Autosave");
            }
            // update display of current menu!
            GameObject menu = GameObject.Find(OBJECT_TREASURY_MENU);
            if (menu == null)
            {
                menu = GameObject.Find(OBJECT_UPGRADES_MENU);
            }
            UpdatePointsDisplay(menu);
            // Redraws the treasury belt so that one-time items bought just now, such as NoAd, show
            // as "Purchased".
            SwitchDisplayedTreasuryItem();
            
            // show popup
            purchasedPopup.SetActiveRecursively(true);
            // Fills the <numPoints> and <typeOfPoints> placeholders in the label. The unit word is
            // VP for VPBonus and NoAd packs and XP for all others, matching how points was chosen.
            XMenuLabel textLabel = purchasedPopup.transform.Find("Label").GetComponent<XMenuLabel>();
            string typeOfPoints = "VP";
            if (treasureItem.treasuryType != TreasuryType.VPBonus && treasureItem.treasuryType != TreasuryType.NoAd)
            {
                typeOfPoints = "XP";
            }
            textLabel.Text = textLabel.Text.Replace("<numPoints>", points.ToString()).Replace("<typeOfPoints>", typeOfPoints);
            // update achievements
            profile.achievements[1] = profile.totalXP > GlobalSettings.startCapitalLimit;
            profile.achievements[2] = profile.totalXP > GlobalSettings.bloodMoneyLimit;
            profile.achievements[3] = profile.totalVP > GlobalSettings.treasurerLimit;
            // save
            if (GameDataManager.Instance != null)
            {
                // Saves a second time so the updated achievement flags are stored.
                SaveGameMaster.instance.Save(profile.name, SaveGameMaster.instance.autoSaveSlot, "Autosave");
            }
        }
    }
    
    /// <summary>
    /// Dispatches on the button. Only the first branch tests the object name; all the others
    /// compare button.action, and the first match wins.
    /// </summary>
    public override void ButtonPressed (XMenuButton button)
    {
        if (button.name.Contains("ButtonSelectUnit"))
        {
            currentMenu = GameObject.Find(OBJECT_UNIT_UPGRADES_MENU);
            // The unit comes from the button name: "ButtonSelectUnit" followed by a GuardType
            // member name. Enum.Parse throws if the rest of the name is not a GuardType member.
            string guardString = button.name.Replace("ButtonSelectUnit", string.Empty);
            selectedUnit = (GuardType)System.Enum.Parse(typeof(GuardType), guardString);
            // Weapon browsing starts at the weapon level the unit has equipped.
            weaponIndex = profile.currentWeapons[(int)selectedUnit];
            maxWeaponLevel = ShopItemDatabase.Weapons[selectedUnit].Length;
            numUnitItems = ShopItemDatabase.UnitUpgrades[selectedUnit].Count;
            maxWeaponLevel = ShopItemDatabase.Weapons[selectedUnit].Length;
            maxWeaponIndex = maxWeaponLevel + numUnitItems;
            // Level-0 guard values; UpdateSkillDisplay reads their attackType to decide between
            // the Range and Survivability panels.
            unitValues = UnitFactory.GetUnitValues(UnitType.Guard, (int)selectedUnit, 0) as GuardValues;
            
            // unitValues and selectedUnit must be set before these display calls, because each one
            // reads them.
            SwitchUnitPicture();
            SwitchDisplayedWeapon();
            UpdateSkillDisplay();
            UpdatePointsDisplay(currentMenu);
        }
        else if (button.action == "WeaponLeftButton")
        {
            weaponIndex--;
            SwitchDisplayedWeapon();
        }
        else if (button.action == "WeaponRightButton")
        {
            weaponIndex++;
            SwitchDisplayedWeapon();
        }
        else if (button.action == "BuyWeapon")
        {
            TryBuy(selectedItem);
        }
        else if (button.action == "Equip")
        {
            // Equips the level of the item being viewed.
            profile.currentWeapons[(int)selectedItem.guardType] = selectedItem.level;
            SwitchDisplayedWeapon();
        }
        else if (button.action == "+DPS")
        {
            // Skill levels are stored as the highest bought index, with -1 meaning none (ResetXP
            // writes -1). So +1 gives the next level to offer, for example -1 → 0. Nothing happens
            // once that index reaches the array length.
            int level = profile.skills[(int)selectedUnit, (int)SkillType.Damage] + 1;
            if (level < ShopItemDatabase.Skills[selectedUnit][SkillType.Damage].Length)
            {
                SkillValues skill = ShopItemDatabase.Skills[selectedUnit][SkillType.Damage][level];
                TryBuy(skill);
            }
        }
        else if (button.action == "+Survivability")
        {
            // Ranged guards use the Range skill in this slot instead of Survivability, the same
            // choice UpdateSkillDisplay makes for the panel.
            SkillType type = SkillType.Survivability;
            if (UnitFactory.GetUnitValues(UnitType.Guard,(int)selectedUnit,0).attackType == AttackType.Ranged)
            {
                type = SkillType.Range;
            }
            int level = profile.skills[(int)selectedUnit, (int)type] + 1;
            if (level < ShopItemDatabase.Skills[selectedUnit][type].Length)
            {
                SkillValues skill = ShopItemDatabase.Skills[selectedUnit][type][level];
                TryBuy(skill);
            }
        }
        else if (button.action == "ButtonTreasury" || button.action == "OpenTreasury")
        {
            // OpenTreasury is pressed inside the get-VP popup, so that popup is closed first.
            if (button.action == "OpenTreasury")
            {
                getVPPopup.SetActiveRecursively(false);
            }
            GameObject menu = GameObject.Find(OBJECT_TREASURY_MENU);
            currentMenu = menu;
            UpdatePointsDisplay(menu);
            SwitchDisplayedTreasuryItem();
        }
        else if (button.action == "vpLeft")
        {
            // The VP belt has four more slots than there are VPBonus packs. Moving left from 0
            // wraps to the last slot; with 3 packs that is 7 slots and index 6.
            int count = ShopItemDatabase.TreasuryItems[TreasuryType.VPBonus].Count + 4;
            selectedItemIdVP--;
            if (selectedItemIdVP < 0)
            {
                selectedItemIdVP = count - 1;
            }
            SwitchDisplayedTreasuryItem();
        }
        else if (button.action == "xpLeft")
        {
            // Here count is the last index, so moving left from 0 wraps to Count-1.
            int count = ShopItemDatabase.TreasuryItems[TreasuryType.XPBonus].Count - 1;
            selectedItemIdXP--;
            if (selectedItemIdXP < 0)
            {
                selectedItemIdXP = count;
            }
            SwitchDisplayedTreasuryItem();
        }
        else if (button.action == "vpRight")
        {
            int count = ShopItemDatabase.TreasuryItems[TreasuryType.VPBonus].Count + 4;
            selectedItemIdVP++;
            selectedItemIdVP %= count;
            SwitchDisplayedTreasuryItem();
        }
        else if (button.action == "xpRight")
        {
            // Moving right wraps with modulo: with 4 packs, index 3 becomes 0.
            int count = ShopItemDatabase.TreasuryItems[TreasuryType.XPBonus].Count;
            selectedItemIdXP++;
            selectedItemIdXP %= count;
            SwitchDisplayedTreasuryItem();
        }
        else if (button.action == "purchasePopupContinue") 
        {
        }
        else if (button.action == "TapJoyOfferWall")
        {
            // Removing the handler before adding it keeps it attached only once, however often the
            // button is pressed.
            GetComponent<TapjoyWrapper>().TapPointsReceived -= HandleTapPointsReceived;
            GetComponent<TapjoyWrapper>().TapPointsReceived += HandleTapPointsReceived;
            GetComponent<TapjoyWrapper>().ShowOfferWall();
        }
        else if (button.action == "UpperSelectButton")
        {
            // Exchange, no-ads and VP-delete items first ask for confirmation. Plain VP packs go
            // straight to the store.
            if (this.selectedItemVP.treasuryType == TreasuryType.VPToXP)
            {
                ShowChangeConfirmation();
            }
            else if (this.selectedItemVP.treasuryType == TreasuryType.NoAd)
            {
                ShowNoAdConfirmation();
            }
            else if (this.selectedItemVP.treasuryType == TreasuryType.VPDelete)
            {
                ShowVPDeleteConfirmation();
            }
            else
            {
                Purchase(selectedItemVP.productId, string.Empty);
            }
            UpdatePointsDisplay(currentMenu);
        }
        else if (button.action == "LowerSelectButton")
        {
            // XP packs are always store purchases, with no confirmation step.
            Purchase(selectedItemXP.productId, string.Empty);
        }
        else if (button.action == "RatingBonus")
        {
            // The bonus is granted only once, tracked by ratedGame. Changing the action to
            // "deactivated" makes later presses match no branch. The refresh is delayed two
            // seconds.
            if (!profile.ratedGame)
            {
                GetComponent<BillingWrapper>().RateGame(GlobalSettings.appId);
                profile.ratedGame = true;
                profile.vp += GlobalSettings.rateGameBonus;
                profile.achievements[(int)Achievements.TheJudge] = true;
            }
            button.action = "deactivated";
            StartCoroutine(DelayedUpdatePointsDisplay(currentMenu,2));
        }
        else if (button.action == "FacebookBonus")
        {
            // Like the rating bonus: a one-time VP bonus tracked by likedUs, after which the
            // button is deactivated.
            if (!profile.likedUs)
            {
                profile.likedUs = true;
                profile.vp += GlobalSettings.fbLikeBonus;
                GetComponent<BillingWrapper>().OpenURL("http://www.facebook.com/ExampleGameStudio");
            }
            button.action = "deactivated";
            StartCoroutine(DelayedUpdatePointsDisplay(currentMenu,2));
        }
        else if (button.action == "ConfirmWifi")
        {
            noInternetPopup.SetActiveRecursively(false);
        }
        else if (button.action == "ButtonUpgrades")
        {
            GameObject menu = GameObject.Find(OBJECT_UPGRADES_MENU);
            currentMenu = menu;
            UpdatePointsDisplay(menu);
            SwitchDisplayedUpgrade();
            // Refreshes weapon icons; SetupWeapons does nothing for the upgrades menu name.
            SetupWeapons(currentMenu);
        }
        else if (button.action == "upgradeLeft")
        {
            upgradeIndex--;
            SwitchDisplayedUpgrade();
        }
        else if (button.action == "upgradeRight")
        {
            upgradeIndex++;
            SwitchDisplayedUpgrade();
        }
        else if (button.action == "ItemSelectButton")
        {
            // TryBuy only opens the confirmation popup or the get-VP popup; the purchase itself
            // happens on ConfirmPurchase.
            TryBuy(selectedItem);
            
            SwitchDisplayedUpgrade();
        }
        else if (button.action == "ConfirmPurchase")
        {
            confirmPopup.SetActiveRecursively(false);
            if (currentMenu.name == OBJECT_TREASURY_MENU)
            {
                // Exchanges run locally, without the store. For example, an offer of 50 VP for 500
                // XP with profile.vp = 60 leaves vp at 10 and adds 500 xp. If VP is short, the
                // get-VP popup opens instead.
                if (this.selectedItemVP.treasuryType == TreasuryType.VPToXP)
                {
                    if (selectedItemVP.vp > profile.vp)
                    {
                        this.getVPPopup.SetActiveRecursively(true);
                    }
                    else 
                    {
                        profile.xp += selectedItemVP.xp;
                        profile.vp -= selectedItemVP.vp;
                    }
                    
                }
                else
                {
                    // Other confirmed treasury items (NoAd, VPDelete) are real store purchases,
                    // sent with a null payload.
                    Purchase(selectedItemVP.productId, null);
                }
                UpdatePointsDisplay(currentMenu);
                
                SwitchDisplayedTreasuryItem();
            }
            else
            {
                // Outside the treasury the confirmed item is selectedItem. BuyItem checks the
                // balance again and does nothing if it cannot be paid.
                BuyItem(selectedItem);
            }
        }
        else if (button.action == "CancelPurchase")
        {
            confirmPopup.SetActiveRecursively(false);
        }
        else if (button.action == "ButtonUnits")
        {
            currentMenu = GameObject.Find(OBJECT_UNIT_SELECTION_MENU);
            SetupWeapons(currentMenu);
            UpdatePointsDisplay(currentMenu);
        }
        else if (button.action == "BackButton")
        {
            Debug.Log("EXIT SHOP");
            // The first exit in a run with a featured app available shows that app, pushes the
            // profile to WinLoseController.UpdateGameCenter and opens the achievements view, and
            // the shop stays loaded. Every later exit loads the main menu.
            if (showFeaturedApp && TapjoyWrapper.hasFeaturedApp)
            {
                GetComponent<TapjoyWrapper>().TapPointsReceived -= HandleTapPointsReceived;
                GetComponent<TapjoyWrapper>().TapPointsReceived += HandleTapPointsReceived;
                GetComponent<TapjoyWrapper>().ShowPreloadedFeaturedApp();
                showFeaturedApp = false;
                WinLoseController.UpdateGameCenter(profile);
                GameCenterWrapper.ShowAchievements();
            }
            else 
            {
                LoadLevel.Load("XMainGameMenu", false);
            }
        }
    }
    
    /// <summary>
    /// Sets weapon icon UVs to each guard's equipped weapon. Menus with other names are left
    /// unchanged.
    /// </summary>
    private void SetupWeapons(GameObject menu)
    {
        if (menu.name == OBJECT_UNIT_SELECTION_MENU) 
        {
            // weapons
            XMenuSwitchableTexture[] texs = menu.GetComponentsInChildren<XMenuSwitchableTexture>();
            
            foreach (XMenuSwitchableTexture tex in texs)
            {
                // Each switchable texture in the unit selection menu must be named "Weapon" plus a
                // GuardType name. Replace removes every "Weapon" in the name before parsing.
                string guardString = tex.name.Replace("Weapon", string.Empty);
                GuardType type = (GuardType)System.Enum.Parse(typeof(GuardType),guardString);
                tex.SwitchUVS(GlobalSettings.GetWeaponUvs(type,profile.currentWeapons[(int)type]));
            }
        }
        else if (menu.name == OBJECT_UNIT_UPGRADES_MENU)
        {
            GameObject go = menu.transform.FindChild("UnitPictures").gameObject;
            // Path under UnitPictures: UnitPicture<unit>/<unit>Weapon.
            string plannedName = "UnitPicture" + selectedUnit.ToString() + "/" + selectedUnit.ToString() + "Weapon";
            go = go.transform.FindChild(plannedName).gameObject;
            go.GetComponent<XMenuSwitchableTexture>().SwitchUVS(GlobalSettings.GetWeaponUvs(selectedUnit,profile.currentWeapons[(int)selectedUnit]));
        }
    }
    
    /// <summary>
    /// With no network, or when simulating none, only the notice popup opens. Otherwise billing
    /// starts and the wait popup stays up until HandlePurchaseCompleted hides it.
    /// </summary>
    private void Purchase(string productId, string payload)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable || simulateNoConnection)
        {
            noInternetPopup.SetActiveRecursively(true);
        }
        else
        {
            GetComponent<BillingWrapper>().Purchase(productId, payload);
            waitPopup.SetActiveRecursively(true);
        }
    }
    
    private void ShowChangeConfirmation()
    {
        confirmPopup.SetActiveRecursively(true);
        // Fills <amountVP> and <amountXP> in the localized question with the exchange offer's
        // amounts.
        string text = GameDictionary.GetKey(DictKey.ShopChangeConfirmatinQuestion);
        text = text.Replace("<amountVP>", selectedItemVP.vp.ToString())
                    .Replace("<amountXP>", selectedItemVP.xp.ToString());
        confirmPopup.GetComponentInChildren<XMenuLabel>().Text = text;
    }
    
    private void ShowNoAdConfirmation()
    {
        confirmPopup.SetActiveRecursively(true);
        string text = GameDictionary.GetKey(DictKey.PremiumUserPopUp);
        confirmPopup.GetComponentInChildren<XMenuLabel>().Text = text;
    }
    
    private void ShowVPDeleteConfirmation()
    {
        confirmPopup.SetActiveRecursively(true);
        string text = GameDictionary.GetKey(DictKey.ShopDeleteVPText);
        confirmPopup.GetComponentInChildren<XMenuLabel>().Text = text;
    }
    
    /// <summary>
    /// Stores the item as selectedItem so the later ConfirmPurchase press buys this item. The item
    /// name is put in quotes in the question text.
    /// </summary>
    private void ShowPurchaseConfirmation(ShopItem item)
    {
        selectedItem = item;
        confirmPopup.SetActiveRecursively(true);
        string text = GameDictionary.GetKey(DictKey.ShopPurchaseConfirmationQuestion);
        text = text.Replace("<itemname>", "\"" +item.name + "\"").Replace("<price>",item.Price.PriceTag);
        confirmPopup.GetComponentInChildren<XMenuLabel>().Text = text;
    }
    
    private void ShowGetVPPopup()
    {
        getVPPopup.SetActiveRecursively(true);
    }
    
    /// <summary>
    /// Gatekeeper for in-game items: a confirmation popup if the profile can afford the price,
    /// otherwise the prompt to get more VP.
    /// </summary>
    private void TryBuy(ShopItem item)
    {
        if (profile.CanAfford(item.Price))
        {
            ShowPurchaseConfirmation(item);
        }
        else 
        {
            ShowGetVPPopup();
        }
    }
    
    /// <summary>
    /// Only sets a flag; Update refreshes the totals on the next frame.
    /// </summary>
    private void HandleTapPointsReceived (object sender, EventArgs e)
    {
        needsPointsUpdate = true;
    }
    
    /// <summary>
    /// Waits delay seconds, then redraws the totals and the treasury belt, so the rating and like
    /// checkmarks show the new flags.
    /// </summary>
    IEnumerator DelayedUpdatePointsDisplay(GameObject menu,float delay)
    {
        yield return new WaitForSeconds(delay);
        UpdatePointsDisplay(menu);
        SwitchDisplayedTreasuryItem();
    }
    
    /// <summary>
    /// Every refresh moves the whole Tapjoy point balance into the profile: the points are spent on
    /// Tapjoy and added to vp and totalVP. For example, a balance of 25 adds 25 VP once. The totals
    /// labels are then found globally under XP_VP.
    /// </summary>
    private void UpdatePointsDisplay(GameObject menu)
    {
        int points = GetComponent<TapjoyWrapper>().TapPointsTotal;
        if (points > 0)
        {
            Debug.Log("updating tappoints... " + points);
            GetComponent<TapjoyWrapper>().SpendPoints(points);
            
            profile.vp += points;
            profile.totalVP += points;
        }
        GameObject.Find(OBJECT_XP_VP + "/VP").GetComponent<XMenuLabel>().Text =  profile.vp.ToString();
        GameObject.Find(OBJECT_XP_VP + "/XP").GetComponent<XMenuLabel>().Text =  profile.xp.ToString();
    }
    
    /// <summary>
    /// Returns false without changes when the price is above the matching balance. Otherwise it
    /// takes the price, applies the item by type, redraws the current menu, autosaves and returns
    /// true.
    /// </summary>
    private bool BuyItem(ShopItem item)
    {
        Price price = item.Price;
        if (price.currency == Currency.VP && price.amount > profile.vp
            || price.currency == Currency.XP && price.amount > profile.xp)
        {
            return false;
        }
        
        Debug.Log("buy item " + item.type + " " + selectedItem.guardType);
        if (price.currency == Currency.VP)
        {
            profile.vp -= price.amount;
        }
        else 
        {
            profile.xp -= price.amount;
        }
        
        // Weapons are marked owned and equipped at once. WeaponMaster is always granted;
        // TheCollector comes from the profile's own check.
        if (item.type == ShopItemType.Weapon)
        {
            profile.availableWeapons[(int)item.guardType,item.level] = true;
            profile.currentWeapons[(int)item.guardType] = item.level;
            SwitchDisplayedWeapon();
            UpdateSkillDisplay();
            profile.achievements[(int)Achievements.WeaponMaster] = true;
            profile.achievements[(int)Achievements.TheCollector] = profile.TheCollectorAchievement;
        }
        else if (item.type == ShopItemType.Skill)
        {
            SkillValues skill = item as SkillValues;
            // Raises the skill by one level, capped at the last index. With 5 levels, maxLevel is
            // 4, so a skill already at 4 stays at 4.
            int currentLevel = profile.skills[(int)item.guardType,(int)skill.skillType];
            int maxLevel = ShopItemDatabase.Skills[item.guardType][skill.skillType].Length - 1;
            
            if (currentLevel < maxLevel)
            {
                currentLevel++;
            }
            profile.skills[(int)item.guardType,(int)skill.skillType] = currentLevel;
            UpdateSkillDisplay();
            SwitchDisplayedWeapon();
        }
        else if (item.type == ShopItemType.WorldUpgrade)
        {
            WorldUpgradeValues values = item as WorldUpgradeValues;
            // SecondChance and HPBase are consumables counted up by each purchase. Every other
            // world upgrade stores the bought level.
            if (values.worldUpgradeType == WorldUpgradeType.SecondChance)
            {
                profile.secondChances++;
                profile.secondChancesBought++;
            }
            else if (values.worldUpgradeType == WorldUpgradeType.HPBase)
            {
                profile.extraLifes++;
                profile.extraLifesBought++;
            }
            else 
            {
                profile.worldUpgrades[(int)values.worldUpgradeType] = values.level;
            }
        }
        else if (item.type == ShopItemType.Item)
        {
            UnitItem unitItem = item as UnitItem;
            // ResetXP refunds the skills and is not kept as a flag. Every other item type sets its
            // unit-upgrade flag.
            if (unitItem.itemType == UnitItemType.ResetXP)
            {
                // add back spent xp
                ResetXP(unitItem.guardType);
            }
            if (unitItem.itemType != UnitItemType.ResetXP)
            {
                profile.unitUpgrades[(int)unitItem.guardType,(int)unitItem.itemType] = true;
            }
        }
        
        // Redraws the points and whichever belt matches the current menu before saving.
        UpdatePointsDisplay(currentMenu);
        if (currentMenu.name == OBJECT_UNIT_UPGRADES_MENU)
        {
            SwitchDisplayedWeapon();
        }
        else if (currentMenu.name == OBJECT_UPGRADES_MENU)
        {
            SwitchDisplayedUpgrade();
        }
        
        // AUTO SAVE!
        if (GameDataManager.Instance != null)
        {
            SaveGameMaster.instance.Save(profile.name,SaveGameMaster.instance.autoSaveSlot,"Autosave");
        }
        return true;
    }
    
    /// <summary>
    /// Refunds every bought skill level of one guard. For each skill column it adds the prices of
    /// all levels from the current one down to 0, then sets the skill to -1. A skill at level 2
    /// refunds levels 2, 1 and 0; a skill at -1 refunds nothing. Types missing from the guard's
    /// dictionary are not priced but are still reset.
    /// </summary>
    void ResetXP(GuardType guardType)
    {
        int guardIndex = (int)guardType;
        
        for (int i = 0; i < profile.skills.GetLength(1);++i)
        {
            for(int value = profile.skills[guardIndex,i];value > -1; value--)
            {
                if (ShopItemDatabase.Skills[guardType].ContainsKey((SkillType)i))
                {
                    profile.xp += ShopItemDatabase.Skills[guardType][(SkillType)i][value].Price.amount;
                }
            }
            profile.skills[guardIndex,i] = -1;
        }
        UpdateSkillDisplay();
    }
    
    private void SwitchUnitPicture()
    {
        // Found while active, because GameObject.Find skips inactive objects. Everything is then
        // hidden, and the root and the chosen unit's picture are switched back on.
        GameObject pictures = GameObject.Find("UnitPictures");
        string plannedName = "UnitPicture" + selectedUnit.ToString();
        pictures.SetActiveRecursively(false);
        pictures.active = true;
        pictures.transform.Find(plannedName).gameObject.SetActiveRecursively(true);
    }
    
    /// <summary>
    /// Fills the two skill panels for the selected unit. The second panel shows Range for ranged
    /// units and Survivability otherwise.
    /// </summary>
    private void UpdateSkillDisplay()
    {
        GameObject menu = GameObject.Find(OBJECT_UNIT_UPGRADES_MENU);
        
        UpdateSingleSkillDisplay(menu.transform.Find("+DPS"),SkillType.Damage);
        if (unitValues.attackType != AttackType.Ranged)
        {
            UpdateSingleSkillDisplay(menu.transform.Find("+Survivability"),SkillType.Survivability);
        }
        else 
        {
            UpdateSingleSkillDisplay(menu.transform.Find("+Survivability"),SkillType.Range);
        }
    }
    
    /// <summary>
    /// Shows the gain from buying the next level and its price. Level 0 is compared with a new
    /// SkillValues. For example, attack 12 after 10 shows "+2 DPS". At the top level the panel
    /// shows "Max. reached!" and an empty cost.
    /// </summary>
    private void UpdateSingleSkillDisplay(Transform go, SkillType type)
    {
        int level = profile.skills[(int)selectedUnit,(int)type] + 1;
        
        if (level < ShopItemDatabase.Skills[selectedUnit][type].Length)
        {
            SkillValues value = ShopItemDatabase.Skills[selectedUnit][type][level];
            SkillValues prevValue = new SkillValues();
            if (level > 0)
            {
                prevValue = ShopItemDatabase.Skills[selectedUnit][type][level-1];
            }
            
            string text = "+";
            switch (type)
            {
                case SkillType.Damage:
                    int diff = value.attack - prevValue.attack;
                    text += diff + " DPS";
                    break;
                case SkillType.Range:
                    float diffRange = value.radius - prevValue.radius;
                    // The radius gain is rounded to two decimals so float error does not show in
                    // the label.
                    diffRange = (float)Math.Round(diffRange,2);
                    text += diffRange + " Range";
                    break;
                case SkillType.Survivability:
                    int diffDefense = value.defense - prevValue.defense;
                    int diffHitpoints = value.hitpoints - prevValue.hitpoints;
                    text += diffHitpoints + " HP\n" + diffDefense + " Armor";
                    break;
            }
            
            // The background material index is the numeric SkillType value.
            go.Find("Background").GetComponent<XMenuSwitchableTexture>().SwitchMaterial((int)type);
            go.Find("Effect").GetComponent<XMenuLabel>().Text = text;
            
            go.Find("Cost").GetComponent<XMenuLabel>().Text = value.Price.PriceTag;
        }
        else
        {
            go.Find("Effect").GetComponent<XMenuLabel>().Text = "Max. reached!";
            go.Find("Cost").GetComponent<XMenuLabel>().Text = String.Empty;
        }
    }
    
    private void SwitchDisplayedUpgrade()
    {
        GameObject menu = GameObject.Find(OBJECT_UPGRADES_MENU);
        int count = ShopItemDatabase.WorldUpgrades.Count;
        // Wraps upgradeIndex into 0..count-1. With count 5, -1 becomes 4 and 5 becomes 0.
        upgradeIndex = (upgradeIndex + count) % count;
        
        // The three slots show the left neighbour, the selected upgrade and the right neighbour,
        // all wrapped around the list.
        int startIndex = ((upgradeIndex - 1) + count) % count;
        for (int i = 0; i < 3; i++)
        {
            int indexInArray = ((startIndex + i) + count) % count;
            // Entry indexes in worldUpgrades match WorldUpgradeType values. Each slot offers the
            // next level; once all levels are bought it shows the last one. With 3 levels and
            // owned level 2, nextLevel is 3, so item [2] is shown.
            int nextLevel = profile.worldUpgrades[indexInArray] + 1;
            ShopItem item;
            if (nextLevel >= ShopItemDatabase.WorldUpgrades[(WorldUpgradeType)indexInArray].Count)
            {
                item = ShopItemDatabase.WorldUpgrades[(WorldUpgradeType)indexInArray][nextLevel-1];
            }
            else 
            {
                item = ShopItemDatabase.WorldUpgrades[(WorldUpgradeType)indexInArray][nextLevel];
            }
            
            if (i == 1)
            {
                selectedItem = item;
            }            
            
            Transform go = menu.transform.Find("ItemBelt/ItemDisplay" + (i+1));
            go.GetComponentInChildren<XMenuSwitchableTexture>().SwitchUVS(item.uvs);
        }       
        
        Transform tr = menu.transform.Find("ItemBelt/ItemSelectButton");
        // When the selected item's level is already owned, the upgrade is maxed. The button then
        // reads "Purchased" and its action no longer matches the ItemSelectButton branch.
        if (selectedItem.level == profile.worldUpgrades[(int)(selectedItem as WorldUpgradeValues).worldUpgradeType])
        {
            tr.GetComponent<XMenuButton>().Text = "Purchased";
            tr.GetComponent<XMenuButton>().action = "Purchased";
        }
        else 
        {
            tr.GetComponent<XMenuButton>().Text = selectedItem.Price.PriceTag;
            tr.GetComponent<XMenuButton>().action = "ItemSelectButton";
        }
        
        tr = menu.transform.Find("UpgradesInfoBar/InfoItemDescription");
        tr.GetComponent<XMenuLabel>().Text = selectedItem.description;
        
        tr = menu.transform.Find("UpgradesInfoBar/InfoItemEffect");
        WorldUpgradeValues values = selectedItem as WorldUpgradeValues;
        
        tr = currentMenu.transform.Find("MultipleLabel");
        // Only the consumable upgrades show a count label, with the number still held.
        if (values.worldUpgradeType == WorldUpgradeType.HPBase || values.worldUpgradeType == WorldUpgradeType.SecondChance)
        {
            tr.gameObject.SetActiveRecursively(true);
            if (values.worldUpgradeType == WorldUpgradeType.HPBase)
            {
                tr.GetComponent<XMenuLabel>().Text = profile.extraLifes.ToString();
            }
            else 
            {
                tr.GetComponent<XMenuLabel>().Text = profile.secondChances.ToString();
            }
        }
        else 
        {
            tr.gameObject.SetActiveRecursively(false);
        }
    }
    
    /// <summary>
    /// Builds a 2×3 grid: row 0 is the XP belt and row 1 the VP belt, and each row shows the left,
    /// selected and right item. The middle column becomes the selection, and the buttons are
    /// relabelled.
    /// </summary>
    private void SwitchDisplayedTreasuryItem()
    {
        TreasuryItem[,] items = new TreasuryItem[2,3];
        GameObject vpBelt = GameObject.Find("/TreasuryMenu/ItemBeltVP");
        GameObject xpBelt = GameObject.Find("/TreasuryMenu/ItemBeltXP");
        
        selectedItemXP = ShopItemDatabase.TreasuryItems[TreasuryType.XPBonus][selectedItemIdXP];
        items[0,1] = selectedItemXP;
        // Starts one before the selection and wraps by NumXPItems. With 4 packs and selection 0,
        // the row shows ids 3, 0, 1.
        int currentId = selectedItemIdXP - 1;
        for (int i = 0; i < items.GetLength(1); ++i)
        {
            currentId = (currentId + ShopItemDatabase.NumXPItems) % ShopItemDatabase.NumXPItems;
            items[0,i] = ShopItemDatabase.TreasuryItems[TreasuryType.XPBonus][currentId];
            currentId++;
        }
        
        int numVPItems = ShopItemDatabase.NumVPItems;
        // VP belt layout: ids 0..numVP-1 are VPBonus packs, then the exchange offers up to
        // listLength, then listLength is VPDelete and listLength+1 is NoAd. With 3 packs and 2
        // offers, the cycle is 7 long: 0–2 packs, 3–4 offers, 5 delete, 6 NoAd.
        int listLengthVPItems = ShopItemDatabase.TreasuryItems[TreasuryType.VPToXP].Count + numVPItems;
        currentId = selectedItemIdVP - 1;
        for (int i = 0; i < items.GetLength(1); ++i)
        {
            currentId = (currentId + listLengthVPItems + 2) % (listLengthVPItems + 2);
            if (currentId >= numVPItems)
            {
                if (currentId >= listLengthVPItems)
                {
                    int noAdId = currentId - listLengthVPItems;
                    if (noAdId == 0)
                    {
                        items[1,i] = ShopItemDatabase.TreasuryItems[TreasuryType.VPDelete][currentId-listLengthVPItems];
                    }
                    else 
                    {
                        items[1,i] = ShopItemDatabase.TreasuryItems[TreasuryType.NoAd][0];
                    }
                }
                else if (currentId - numVPItems < 2)
                {
                    items[1,i] = ShopItemDatabase.TreasuryItems[TreasuryType.VPToXP][currentId-numVPItems];
                }
            }
            else 
            {
                items[1,i] = ShopItemDatabase.TreasuryItems[TreasuryType.VPBonus][currentId];
            }
            currentId++;
        }
        
        // The middle column sets the selections that the select buttons buy.
        selectedItemVP = items[1,1];
        selectedItemXP = items[0,1];
        
        // set names of currently selected items
        XMenuButton selectButton = xpBelt.transform.Find("LowerSelectButton").GetComponent<XMenuButton>();
        selectButton.Text = "+"+selectedItemXP.xp + "XP";
        if (vpSelectButton == null)
        {
            // The VP select button is looked up under the XP belt object and cached in
            // vpSelectButton.
            vpSelectButton = xpBelt.transform.Find("UpperSelectButton").GetComponent<XMenuButton>();
        }
        if (selectedItemVP.treasuryType != TreasuryType.VPToXP)
        {
            vpSelectButton.gameObject.SetActiveRecursively(true);   
        }
        // One-time items the profile already has show "Purchased" and are deactivated. Exchange
        // offers are labelled with the XP gained, and VP packs with the VP gained.
        if (selectedItemVP.treasuryType == TreasuryType.VPDelete && profile.noVPCosts
            || selectedItemVP.treasuryType == TreasuryType.NoAd && profile.isPremiumUser)
        {
            vpSelectButton.Text = "Purchased";
            vpSelectButton.action = "deactivated";
        }
        else if (selectedItemVP.treasuryType == TreasuryType.VPToXP)
        {
            vpSelectButton.Text = "+" + selectedItemVP.xp+"XP";
            vpSelectButton.action = "UpperSelectButton";
        }
        else 
        {
            vpSelectButton.Text = "+" + selectedItemVP.vp+"VP";
            vpSelectButton.action = "UpperSelectButton";
        }
        
        // The outer loop covers the XP belt and then the VP belt; the inner loop fills
        // ItemDisplay1 to ItemDisplay3 from the grid.
        for (int zeile = 0; zeile < items.GetLength(0); ++zeile)
        {
            GameObject selectedMenu = zeile == 0 ? xpBelt : vpBelt;
            for(int spalte = 0; spalte < items.GetLength(1); ++spalte)
            {
                selectedMenu.transform.Find("ItemDisplay" + (spalte+1)).GetComponentInChildren<XMenuSwitchableTexture>().SwitchUVS(items[zeile,spalte].uvs);
            }
        }
        
        // achievements
        GameObject go = GameObject.Find("ItemBeltXP").transform.Find("FacebookHaken").gameObject;
        if (go != null)
        {
            go.SetActiveRecursively(profile.likedUs);
        }
        go = GameObject.Find("ItemBeltXP").transform.Find("RatingHaken").gameObject;
        if (go != null)
        {
            go.SetActiveRecursively(profile.ratedGame);
        }
    }
    
    /// <summary>
    /// The weapon the selected unit has equipped.
    /// </summary>
    private WeaponValues GetCurrentWeapon()
    {
        return ShopItemDatabase.Weapons[selectedUnit][profile.currentWeapons[(int)selectedUnit]];
    }
    
    private WeaponValues GetSelectedWeapon()
    {
        return ShopItemDatabase.Weapons[selectedUnit][selectedWeaponLevel];
    }
    
    private void SetDeltaLabel(GameObject label, float val) 
    {
        XMenuTextComponent delta = label.GetComponent<XMenuTextComponent>();

        // The custom format has separate positive, negative and zero sections: 1.5 gives "(+
        // 1.5)", -2 gives "(- 2)" and 0 gives "(0)".
        delta.Text = "(" + val.ToString("+ 0.#;- 0.#;0") + ")";
        delta.TextFont = (val >= 0) ? positiveMaterial : negativeMaterial;
    }
    
    /// <summary>
    /// Uses the flag set by HandleTapPointsReceived, clearing it first so the refresh runs once for
    /// each batch of events.
    /// </summary>
    void Update()
    {
        if (needsPointsUpdate)
        {
            needsPointsUpdate = false;
            UpdatePointsDisplay(currentMenu);
        }
    }
}
