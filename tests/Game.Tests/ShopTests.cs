/*
 * Covers the shop for a saved guest past the tutorial. It checks the prices and stats shown in
 * screen text, buying with gems and gold, packs that add several items, refusals when money is
 * short, an unpaid real-money purchase, and that an equipped bow and the balance carry over to a
 * new run on the same data. Helpers give the player a starting balance and read item ids and
 * inventory counts by name.
 */
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        /// <summary>A saved guest past the tutorial, with the given money.</summary>
        private static GameRun Player(int gold, int gems)
        {
            var run = GameRun.Guest(pastTutorial: true);
            // Replaces both balances, so each test starts from known amounts.
            run.Model.PlayerInfo.SetMoney(gold, gems);
            return run;
        }

        /// <summary>
        /// Turns a display name into the id stored in InventoryItemsIds.
        /// </summary>
        private static string Id(GameRun run, string name) => run.Static("ItemManager", "Instance").GetItemByName(name).Id;

        /// <summary>
        /// The dynamic cast lets the counting overload be chosen at run time for an arrow or a
        /// power-up enum.
        /// </summary>
        private static int Count(GameRun run, string type, string name) => run.Model.PlayerInfo.GetInventoryItemsCount((dynamic)run.Enum(type, name));

        [Fact]
        public void BuyingABowWithGemsAndEquippingItShowsInParamsAndIsKept()
        {
            var run = Player(0, 100);
            Assert.Contains("_name/_text: Gems 60", run.Do("tap StatsMenuController.OnClickShop"));
            var bows = run.Do("tap EquipmentController.OnClickTab Bow");
            Assert.Contains("_name/_text: Hunting bow", bows);
            Assert.Contains("damage: ^CFF0000FF13-19 / ^CFFFFFFFFcritical: ^C00FF00FF7%", bows);
            Assert.Contains("_priceGem/_text: 5", bows);
            Assert.Contains("_unlockLvl/_text: 2", bows);

            // The bow at index 1 costs 5 gems, so 100 becomes 95.
            var bought = run.Do("tap ShopItemInfoController.OnBuyUsingGems 1");
            Assert.Equal(95, (int)run.Model.PlayerInfo.Gems);
            Assert.Contains("_moneyUiController/_gems: 95", bought);
            Assert.Contains(Id(run, "Hunting bow"), run.Model.PlayerInfo.InventoryItemsIds);
            Assert.Contains("_name/_text: Hunting bow", bought);
            // Once the bow is owned, its gem price is no longer shown.
            Assert.DoesNotContain("_priceGem/_text: 5", bought);

            run.Do("tap ShopItemInfoController.OnEquipedItemChanged 1", "tap EquipmentController.OnClickTab Armour");
            Assert.Contains("hd:^C00FF00FF2  ^CFFFFFFFFch:^C00FF00FF3  ^CFFFFFFFFlg:^C00FF00FF2", run.Screen);
            // Closing the shop opened from the stats menu returns to the main menu.
            Assert.Contains("menus: MainMenu, HUD", run.Do("tap EquipmentController.OnClickClose"));
            Assert.Contains("_damage: Damage 13 - 19", run.Do("tap StatsMenuController.OnClickPlayer"));
            Assert.Empty(run.Exceptions);

            // A new run on the same data folder reads back the equipped bow and the spent gems.
            var again = new GameRun(run.Data);
            Assert.Equal("Hunting bow", (string)again.Model.PlayerInfo.Bow.Name);
            Assert.Equal(95, (int)again.Model.PlayerInfo.Gems);
        }

        [Fact]
        public void PacksAddFiveArrowsOrThreePotionsAndShortMoneyTakesNothing()
        {
            var run = Player(100, 2);
            run.Do("tap MainMenuController.OnClickMultiplayer", "tap StatsMenuController.OnClickShop", "tap EquipmentController.OnClickTab Arrow");
            // The arrow pack costs all 100 gold and adds 5 triple arrows.
            Assert.Contains("owned: ^C00FF00FF5", run.Do("tap ShopItemInfoController.OnBuyUsingGold 0"));
            Assert.Equal(5, Count(run, "ArrowType", "TripleArrow"));
            run.Do("tap EquipmentController.OnClickTab Potion", "tap ShopItemInfoController.OnBuyUsingGems 0");
            // The potion pack takes both gems and adds 3 heal potions, leaving 0 gold and 0 gems.
            Assert.Equal(3, Count(run, "PowerUp", "Heal_40"));
            Assert.Equal(0, (int)run.Model.PlayerInfo.Gold);
            Assert.Equal(0, (int)run.Model.PlayerInfo.Gems);

            // Broke: neither the bow nor another potion pack is given.
            run.Do("tap EquipmentController.OnClickTab Bow", "tap ShopItemInfoController.OnBuyUsingGold 1", "tap ShopItemInfoController.OnBuyUsingGems 1");
            // At 0 gold and 0 gems, neither the gold nor the gem purchase of the bow goes through.
            Assert.DoesNotContain(Id(run, "Hunting bow"), run.Model.PlayerInfo.InventoryItemsIds);
            run.Do("tap EquipmentController.OnClickTab Potion", "tap ShopItemInfoController.OnBuyUsingGold 0");
            Assert.Equal(3, Count(run, "PowerUp", "Heal_40"));

            // A money pack for real money: billing answers unpaid, nothing is credited.
            run.Do("tap EquipmentController.OnClickTab Money", "tap ShopItemInfoController.OnBuyUsingReal 3");
            Assert.Equal(0, (int)run.Model.PlayerInfo.Gems);
            Assert.Equal(0, (int)run.Model.PlayerInfo.Gold);
            // The shop was opened from the multiplayer path, so closing it returns to HUD and
            // Categories instead of the main menu.
            Assert.Contains("menus: HUD, Categories", run.Do("tap EquipmentController.OnClickClose"));
            Assert.Empty(run.Exceptions);
        }
    }
}
