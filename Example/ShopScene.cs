using System;
using UnityEngine;

// The shop scene "XShopMenu" with the objects ShopController, its Weapons part, BillingWrapper, TapjoyWrapper and
// XMenuController look up by name. Tabs and popup buttons switch the menus through objectsToTurnOn/Off,
// as in the editor. GameDataManager and SaveGameMaster come from the first scene; without them (the scene loaded
// directly) ShopController works on its own profile and does not autosave.
public static class ShopScene {
	static GameObject[] menus;

	public static void Register() {
		Player.RegisterScene("XShopMenu", Kit.Scene(Build));
	}

	static void Build() {
		Kit.Camera();
		Kit.SaveManager();
		ShopController shop = Kit.Controller<ShopController>("ShopController", true);
		shop.gameObject.AddComponent<BillingWrapper>();
		shop.positiveMaterial = new Material { name = "Positive" };
		shop.negativeMaterial = new Material { name = "Negative" };

		GameObject units = Kit.Obj("UnitSelectionMenu", null, true, "SubMenu");
		GameObject unit = Kit.Obj("UnitUpgradesMenu", null, true, "SubMenu");
		GameObject world = Kit.Obj("UpgradesMenu", null, true, "SubMenu");
		GameObject treasury = Kit.Obj("TreasuryMenu", null, true, "SubMenu");
		menus = new GameObject[] { units, unit, world, treasury };

		Transform points = Kit.Obj("XP_VP").transform;
		Kit.Label("VP", points, null);
		Kit.Label("XP", points, null);
		Tab(Kit.Button("ButtonUnits", null, DictKey.ShopUnitsTab), units);
		Tab(Kit.Button("ButtonUpgrades", null, DictKey.ShopUpgradesTab), world);
		Tab(Kit.Button("ButtonTreasury", null, DictKey.ShopTreasuryTab), treasury);
		Kit.Button("BackButton", null, DictKey.buttonsBack);

		// unit selection: a button per guard showing its equipped weapon
		Transform pictures = Kit.Obj("UnitPictures", unit.transform).transform;
		foreach (GuardType g in Enum.GetValues(typeof(GuardType))) {
			if (g == GuardType.None)
				continue;
			XMenuButton select = Kit.Button("ButtonSelectUnit" + g, units.transform, g.ToString());
			Tab(select, unit);
			Texture(g + "Weapon", select.transform);
			Texture(g + "Weapon", Kit.Obj("UnitPicture" + g, pictures).transform);
		}

		// one unit: skills and the belt of its weapons and items
		foreach (string name in new[] { "+DPS", "+Survivability" }) {
			XMenuButton skill = Kit.Button(name, unit.transform, null);
			Kit.Add<XSprite>(skill.transform.Find("Background").gameObject, "materials", new[] { Kit.blank, Kit.blank, Kit.blank });
			skill.transform.Find("Background").gameObject.AddComponent<XMenuSwitchableTexture>();
			Kit.Label("Effect", skill.transform, null);
			Kit.Label("Cost", skill.transform, null);
		}
		Transform belt = Kit.Obj("WeaponBelt", unit.transform).transform;
		Texture("WeaponDisplay", belt);
		Kit.Label("WeaponName", belt, null);
		Kit.Label("WeaponDescription", belt, null);
		Kit.Button("BuyWeapon", belt, null);	// SwitchDisplayedWeapon also gives it the actions Equip, Purchased, deactivated
		Kit.Button("WeaponLeftButton", belt, "<");
		Kit.Button("WeaponRightButton", belt, ">");
		Transform deltas = Kit.Obj("WeaponDeltas", belt).transform;
		foreach (string name in new[] { "DeltaAttack", "DeltaDefense", "DeltaRange" })
			Kit.Label(name, deltas, null);

		// world upgrades
		Transform items = Kit.Obj("ItemBelt", world.transform).transform;
		for (int i = 1; i <= 3; i++)
			Texture("ItemDisplay" + i, items);
		Kit.Button("ItemSelectButton", items, null);
		Transform info = Kit.Obj("UpgradesInfoBar", world.transform).transform;
		Kit.Label("InfoItemDescription", info, null);
		Kit.Label("InfoItemEffect", info, null);
		Kit.Label("MultipleLabel", world.transform, null);
		Kit.Button("upgradeLeft", world.transform, "<");
		Kit.Button("upgradeRight", world.transform, ">");

		// treasury: VP items on ItemBeltVP; XP items, both select buttons and the bonus ticks on ItemBeltXP
		Transform beltVP = Kit.Obj("ItemBeltVP", treasury.transform).transform;
		Transform beltXP = Kit.Obj("ItemBeltXP", treasury.transform).transform;
		for (int i = 1; i <= 3; i++) {
			Texture("ItemDisplay" + i, beltVP);
			Texture("ItemDisplay" + i, beltXP);
		}
		Kit.Button("vpLeft", beltVP, "<");
		Kit.Button("vpRight", beltVP, ">");
		Kit.Button("xpLeft", beltXP, "<");
		Kit.Button("xpRight", beltXP, ">");
		Kit.Button("UpperSelectButton", beltXP, null);
		Kit.Button("LowerSelectButton", beltXP, null);
		Kit.Sprite("FacebookHaken", beltXP);
		Kit.Sprite("RatingHaken", beltXP);
		Kit.Button("RatingBonus", treasury.transform, DictKey.buttonsRateGame);
		Kit.Button("FacebookBonus", treasury.transform, DictKey.facebook);
		Kit.Button("TapJoyOfferWall", treasury.transform, DictKey.FreeVP);

		// popups
		shop.purchasedPopup = Popup("PurchasedPopup", DictKey.ShopPurchasedPopup);
		Kit.Button("purchasePopupContinue", shop.purchasedPopup.transform, DictKey.buttonsContinue).objectsToTurnOff = new[] { shop.purchasedPopup };
		shop.confirmPopup = Popup("ConfirmPopup", null);
		Kit.Button("ConfirmPurchase", shop.confirmPopup.transform, DictKey.Yes);
		Kit.Button("CancelPurchase", shop.confirmPopup.transform, DictKey.No);
		shop.getVPPopup = Popup("GetVPPopup", DictKey.ShopNotEnoughXP);
		Tab(Kit.Button("OpenTreasury", shop.getVPPopup.transform, DictKey.ShopTreasuryTab), treasury);
		Kit.Button("ButtonCancel", shop.getVPPopup.transform, DictKey.buttonsCancel).objectsToTurnOff = new[] { shop.getVPPopup };
		shop.noInternetPopup = Popup("NoInternetPopup", DictKey.NoWifiLabel);
		Kit.Button("ConfirmWifi", shop.noInternetPopup.transform, DictKey.buttonAccept);
		shop.waitPopup = Popup("WaitPopup", DictKey.PleaseWait);

		// only the unit selection starts active
		foreach (GameObject go in new[] { unit, world, treasury, shop.purchasedPopup, shop.confirmPopup, shop.getVPPopup, shop.noInternetPopup, shop.waitPopup })
			Kit.Hide(go.transform);
	}

	// A button that opens the menu `to` (before ShopController reads it) and closes the others after.
	static void Tab(XMenuButton button, GameObject to) {
		button.objectsToTurnOn = new[] { to };
		button.objectsToTurnOff = Array.FindAll(menus, m => m != to);
	}

	// A blank XSprite with XMenuSwitchableTexture (weapon and item pictures).
	static void Texture(string name, Transform parent) {
		Kit.Sprite(name, parent).gameObject.AddComponent<XMenuSwitchableTexture>();
	}

	// A popup with its text in a child XMenuLabel named "Label".
	static GameObject Popup(string name, object text) {
		GameObject popup = Kit.Obj(name);
		Kit.Label("Label", popup.transform, text);
		return popup;
	}
}
