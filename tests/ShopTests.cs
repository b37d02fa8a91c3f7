/*
 * Drives the item, weapon, gem and meat shops as a player would. Each test opens its own Session
 * and reaches a scene. It then calls handlers by name through Host.Tap and runs frames until the
 * expected state appears. Finally it checks labels, UserData and the requests the game server
 * recorded. Tests that need a poorer or maxed-out player first edit the server's record for
 * fb-1001, so that the sign-in loads those values. The figures assume the account starts with
 * 8,000 meat and 100 gems.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// Runs 35 frames after the tap so the shown meat, which counts down to its new total, has
	/// settled before a check reads level.Meat.
	/// </summary>
	static void Tap(BoosterButton _button)
	{
		Host.Tap(_button, "OnClick");
		Host.Frames(35);
	}

	/// <summary>
	/// The buttons are indexed by the enum's integer value, so boosterBtns must be ordered as
	/// Booster.eTYPE is.
	/// </summary>
	static BoosterButton Booster(ItemShopManager _shop, Booster.eTYPE _type)
	{
		return _shop.boosterBtns[(int)_type];
	}

	[Fact]
	public void ItemShopChecksABoosterUpgradesTheFruitAndStartsARound()
	{
		using (Session game = new Session())
		{
			ItemShopManager shop = game.OpenItemShop();
			LevelDisplay level = shop.levelDisplay;
			// Costs are shown with thousands separators. TIME_BOOST shows FREE because one is
			// held, as its mNumL label counts, and the bundle of all boosters costs 5,000.
			Assert.Equal("1,500", Booster(shop, global::Booster.eTYPE.FINAL_ATTACK).lCost.text);
			Assert.Equal("FREE", Booster(shop, global::Booster.eTYPE.TIME_BOOST).lCost.text);
			Assert.Equal("1", Host.Field<UILabel>(Booster(shop, global::Booster.eTYPE.TIME_BOOST), "mNumL").text);
			Assert.Equal("5,000", shop.boosterAllBtn.lCost.text);

			// Checking one takes its cost off the meat shown.
			Host.Tap(Booster(shop, global::Booster.eTYPE.FINAL_ATTACK), "OnClick");
			// Polled rather than read at once because the label counts down: 8,000 less
			// FINAL_ATTACK's 1,500 settles at 6,500.
			Assert.True(Host.RunUntil(() => level.Meat == 8000 - 1500, 120));

			// The upgrade: confirm, then the server's level and meat, and the new power.
			shop.UpgradeFruit();
			Assert.Equal("Upgrade the ATTACK BLOCK.", Host.PopupText());
			game.ClickPopup();
			Assert.Equal("Upgrade successful! The power has increased from 130 to 145 (+15)", game.WaitPopup("Upgrade the ATTACK BLOCK."));
			game.ClickPopup();
			// The fruit goes from level 3 to 4 of a maximum of 50, and the server's record agrees.
			// The upgrade's 600 adds to the booster's 1,500, so meat is 8,000 - 600 - 1,500 =
			// 5,900.
			Assert.Equal(new[] { "4", "145", "(4/50)" }, new[] { shop.lFruitLevel.text, shop.lFruitDamage.text, shop.lFruitState.text });
			Assert.Equal(4, (int)game.Server.User("fb-1001")["fruits"]);
			Assert.Equal(8000 - 600 - 1500, level.Meat);

			// Start: play is posted with the checked booster, and the round begins.
			Host.Tap(shop, "StartGame");
			Assert.True(game.RunTo("Game"));
			Assert.Equal("play", game.Server.Requests.Last());
			Assert.Equal(8000 - 600 - 1500, UserData.meat);
			Assert.True(((Booster)UserData.GetData("BOOSTER")).GetOption(global::Booster.eTYPE.FINAL_ATTACK));
		}
	}

	[Fact]
	public void BoosterCostsAddUpAndAllCostsTheBundlePrice()
	{
		using (Session game = new Session())
		{
			ItemShopManager shop = game.OpenItemShop();
			LevelDisplay level = shop.levelDisplay;
			// The meat shown counts down to each new total over a second.
			Tap(Booster(shop, global::Booster.eTYPE.DOUBLE_BOMBS));
			Tap(Booster(shop, global::Booster.eTYPE.EASY_COMBO));
			Assert.Equal(8000 - 1000 - 600, level.Meat);

			// Checking every booster by hand checks ALL instead, at its own price.
			foreach (BoosterButton b in shop.boosterBtns.Where(b => !b.Check).ToList()) Tap(b);
			Assert.True(shop.boosterAllBtn.Check);
			Assert.All(shop.boosterBtns, b => Assert.False(b.Check));
			Assert.Equal(8000 - 5000, level.Meat);
			Assert.Equal(5000, shop.boosterAllBtn.ComputeCost());
		}
	}

	[Fact]
	public void TooLittleMeatUndoesTheCheckAndStartNeedsAnAxeAndTheBoostersMeat()
	{
		using (Session game = new Session())
		{
			// Set before sign-in. With 1,000 coin, FINAL_ATTACK's 1,500 is out of reach. Zero
			// life, with its update time equal to the clock the Session fixes for the server,
			// leaves no axe to start with.
			game.Server.User("fb-1001")["coin"] = 1000;
			game.Server.User("fb-1001")["life"] = 0;
			game.Server.User("fb-1001")["life_update_at"] = 1000000;
			ItemShopManager shop = game.OpenItemShop();

			BoosterButton attack = Booster(shop, global::Booster.eTYPE.FINAL_ATTACK);
			// Too little meat leaves the button unchecked and offers the meat shop. ClickX closes
			// the popup without going there.
			Host.Tap(attack, "OnClick");
			Assert.False(attack.Check);
			Assert.Equal("You don't have enough MEAT. Tap OK to go to the MEAT SHOP.", Host.PopupText());
			game.ClickPopup("ClickX");

			// With no axes the start stops at the axe popup, before any booster cost is weighed.
			Host.Tap(shop, "StartGame");
			Assert.Equal("You don't have enough AXES. Tap OK to go to the AXE SHOP.", Host.PopupText());
			game.ClickPopup("ClickX");

			// EASY_COMBO is checked while 1,000 meat covers it. Life is then set to 1 and
			// AxeTimer.Init run again, after which the axe check passes. Meat is cut to 500, below
			// the checked booster's cost, so the start fails on meat instead. Its OK leads to the
			// meat shop, and play is never posted.
			Host.Tap(Booster(shop, global::Booster.eTYPE.EASY_COMBO), "OnClick");
			AppGameData.mInfoUser.life = 1;
			AxeTimer.Init();
			UserData.meat = 500;
			Host.Tap(shop, "StartGame");
			Assert.Equal("You don't have enough MEAT. Tap OK to go to the MEAT SHOP.", Host.PopupText());
			game.ClickPopup();
			Assert.True(game.RunTo("MeatShop"));
			Assert.DoesNotContain("play", game.Server.Requests);
		}
	}

	[Fact]
	public void FruitAtLevelFiftyIsNotUpgraded()
	{
		using (Session game = new Session())
		{
			// At 50, the maximum shown as (50/50), UpgradeFruit shows the MAX popup and no
			// upgrade_fruits request is sent.
			game.Server.User("fb-1001")["fruits"] = 50;
			ItemShopManager shop = game.OpenItemShop();
			Assert.Equal("(50/50)", shop.lFruitState.text);
			shop.UpgradeFruit();
			Assert.Equal("This level is MAX!", Host.PopupText());
			game.ClickPopup();
			Assert.DoesNotContain("upgrade_fruits", game.Server.Requests);
		}
	}

	[Fact]
	public void WeaponShopEquipsOpensASlotAndDrawsWeapons()
	{
		using (Session game = new Session())
		{
			Assert.True(game.Start());
			Assert.True(game.Open("WeaponShop"));
			WeaponPanel panel = Host.Find<WeaponPanel>();
			// Sorted by the numeric WeaponNumber so indexes match weapon numbers minus one:
			// items[4] is weapon 5, owned twice (x2), and the check mark on items[1] marks weapon
			// 2 as equipped.
			WeaponItem[] items = Engine.FindAll<WeaponItem>().OrderBy(i => int.Parse(i.WeaponNumber)).ToArray();
			Assert.Equal(20, items.Length);
			Assert.Equal(new[] { "wp_1s", "wp_2", "wp_5", "x2" }, new[] { items[0].WeaponSprite, items[1].WeaponSprite, items[4].WeaponSprite, items[4].weaponCurL.text });
			Assert.True(items[1].sprite_check.activeSelf);
			UISprite[] slots = Host.Field<UISprite[]>(panel, "mEquipWeaponSprite");
			// The equipped weapon's medal is named as in the item shop: bronze is 03.
			Assert.Equal(new[] { "wp_2", "itemshop_medal03" }, new[] { slots[0].spriteName, Host.Field<UISprite[]>(panel, "mEquipGradeSprite")[0].spriteName });

			// An owned weapon's details.
			Host.Tap(items[4], "OnClick");
			WeaponInfoPop info = Host.Field<WeaponInfoPop>(panel, "mWeaponInfoPop");
			// The power shown is what InfoWeaponData.GetPow gives for this weapon.
			Assert.Equal(new[] { "STONE AXE", "POWER " + InfoWeaponData.GetPow(4, 2) }, new[] { info.weaponName.text, info.weaponPower.text });

			// Equip: the first slot lists the owned weapons, and a row's tap equips it.
			Host.Tap(panel, "ClickEquip1");
			// The first slot's list shows the owned weapons, 5 before 2. Tapping the first row
			// equips weapon 5, which the slot sprite and the server's first weapons entry then
			// show.
			WeaponSelectItem[] rows = Engine.FindAll<WeaponSelectItem>().ToArray();
			Assert.Equal(new[] { "5", "2" }, rows.Select(r => r.WeaponNumber));
			Host.Tap(rows[0], "OnClick");
			Assert.True(Host.RunUntil(() => slots[0].spriteName == "wp_5", 30));
			Assert.Equal("5", (string)game.Server.User("fb-1001")["weapons"][0]["weapon_id"]);

			// A locked slot offers to open it for gems.
			Host.Tap(panel, "ClickEquip2");
			Assert.Equal("Open the slot and equip a WEAPON BLOCK!", Host.PopupText());
			game.ClickPopup();
			Assert.True(Host.RunUntil(() => AppGameData.mInfoUser.slot == 2, 30));
			Assert.Equal(100 - 30, UserData.gem);
			Assert.True(panel.enabled);

			// Draws: normal for meat, premium for gems; each shows the weapon drawn.
			WeaponRandomPop draw = Host.Field<WeaponRandomPop>(panel, "mRandomPop");
			// A normal draw costs 1,000 meat. WeaponRsprite minus one is a 0-based id from 0 to 9,
			// and the drawn weapon is then owned.
			Host.Tap(panel, "RandomButton");
			Assert.True(Host.RunUntil(() => draw.gameObject.activeSelf && Host.Field<GameObject>(draw, "mResult").activeSelf, 200));
			int id = int.Parse(draw.WeaponRsprite) - 1;
			Assert.InRange(id, 0, 9);
			Assert.True(UserData.IsHaveWeapon(id));
			Assert.Equal(8000 - 1000, UserData.meat);
			Host.Tap(draw, "closeButton");

			// A premium draw asks first, gives a weapon numbered 11 to 20, and costs another 30
			// gems: 70 to 40.
			Host.Tap(panel, "RandomGemButton");
			Assert.Equal("Summon a Gold or Silver Weapon at random.", Host.PopupText());
			game.ClickPopup();
			Assert.True(Host.RunUntil(() => draw.gameObject.activeSelf && Host.Field<GameObject>(draw, "mResult").activeSelf, 200));
			Assert.InRange(int.Parse(draw.WeaponRsprite), 11, 20);
			Assert.Equal(100 - 30 - 30, UserData.gem);
			Host.Tap(draw, "closeButton");

			// Too few gems for another.
			UserData.gem = 10;
			Host.Tap(panel, "RandomGemButton");
			Assert.Equal("You don't have enough GEMS. Tap OK to go to the GEM SHOP.", Host.PopupText());
		}
	}

	[Fact]
	public void GemPurchaseEndsUnpaidAndAPaidOneIsVerifiedForItsGems()
	{
		using (Session game = new Session())
		{
			Assert.True(game.Start());
			Assert.True(game.Open("GemShop"));
			GemShopManager shop = Host.Find<GemShopManager>();
			// An unpaid purchase ends quietly: no popup, the shop still enabled, gems still 100,
			// and nothing sent for verification.
			Host.Tap(shop, "Buy20");
			Host.Frame();
			Assert.False(Popup.IsLive);
			Assert.True(shop.enabled);
			Assert.Equal("100", LevelDisplay.mInst.lGem.text);
			Assert.DoesNotContain("iap_google", game.Server.Requests);

			// Paid is static, so the finally resets it and no later test inherits a paid purchase.
			GoogleIAB.Paid = true;
			try
			{
				Host.Tap(shop, "Buy65");
				// Only a paid purchase is sent as iap_google, and its 65 gems bring 100 to 165.
				Assert.True(Host.RunUntil(() => UserData.gem == 165, 30));
				Assert.Equal("iap_google", game.Server.Requests.Last());
				Assert.Equal("165", LevelDisplay.mInst.lGem.text);
			}
			finally
			{
				GoogleIAB.Paid = false;
			}
		}
	}

	[Fact]
	public void MeatShopBuysMeatAndAxesWithGemsOrSendsToTheGemShop()
	{
		using (Session game = new Session())
		{
			Assert.True(game.Start());
			Assert.True(game.Open("MeatShop"));
			MeatShopManager shop = Host.Find<MeatShopManager>();

			// Ten gems become 1,000 meat once confirmed: gems 100 to 90, meat 8,000 to 9,000.
			Host.Tap(shop, "Gem10");
			Assert.Equal("Use GEMS to buy MEAT.", Host.PopupText());
			game.ClickPopup();
			Assert.True(Host.RunUntil(() => UserData.meat == 9000, 30));
			Assert.Equal(new[] { "90", "9,000" }, new[] { LevelDisplay.mInst.lGem.text, LevelDisplay.mInst.lMeat.text });

			// Axes cost another 10 gems, 90 to 80, for 10 axes.
			Host.Tap(shop, "AxeBuy");
			Assert.Equal("Use GEMS to buy AXES.", Host.PopupText());
			game.ClickPopup();
			Assert.True(Host.RunUntil(() => UserData.axe == 10, 30));
			Assert.Equal(80, UserData.gem);

			// 120 gems are more than the 80 left, so the popup offers the gem shop and its OK
			// opens it.
			Host.Tap(shop, "Gem120");
			Assert.Equal("You don't have enough GEMS. Tap OK to go to the GEM SHOP.", Host.PopupText());
			game.ClickPopup();
			Assert.True(game.RunTo("GemShop"));
		}
	}
}
