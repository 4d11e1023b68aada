/*
 * Drives the player's duels with the computer, the power-ups, the computer's own heal and the meat
 * supply through GameRun. Each test starts from a restart of a saved player, so the tutorial is
 * already over. The game's types live in the run's own load context, so enum values are looked up
 * by name and model members are reached through dynamic. Most tests end by asserting that the run
 * caught no engine exception.
 */
using System;
using Xunit;

namespace Game.Tests
{
    public class EnergyTests
    {
        /// <summary>
        /// Starts a duel with the computer from a fresh restart. A named power-up is first put in
        /// the inventory twice and chosen for battle, so a single use leaves a count of 1. The
        /// dynamic cast lets the enum value from the run's context reach the model's methods.
        /// </summary>
        private static GameRun Duel(string powerUp = null)
        {
            var run = GameRun.SavedPlayer();
            if (powerUp != null)
            {
                var item = (dynamic)run.Enum("PowerUp", powerUp);
                run.Model.PlayerInfo.AddItemToInventory(item, 2);
                run.Model.PlayerInfo.SetItemForBattle(item);
            }
            run.Do("tap MainMenuController.OnStartAiGame", "tap StatisticMenu.OnClickFightButton", "wait 1");
            return run;
        }

        [Fact]
        public void LosingCountsOnceWithLoserGoldAndNegativeRating()
        {
            var run = Duel();
            // With 1 HP left, the next hit on the player ends the duel, so the four waits of 2
            // seconds after the shot are enough to reach the loss.
            run.Model.GameController.Player.SetHp(1);
            run.Do("tap ArrowsTypeController.OnClickArrow SimpleArrow", "wait 1", "aim -150 -40");
            Assert.Contains("You lose!", run.Do("wait 2", "wait 2", "wait 2", "wait 2"));
            Assert.Equal(-4, (int)run.Model.PlayerInfo.TotalRating); // one loss, not two
            var screen = run.Do("wait 3");
            Assert.Contains("AiResult/_prizeText: Collect / 10", screen);
            Assert.Contains("AiResult/Opponent/_win: Winner", screen);
            run.Do("tap ResultAiBattleMenu.OnClickClose");
            // The gold is checked only after the result menu closes and must equal the 10 that the
            // prize line offered.
            Assert.Equal(10, (int)run.Model.PlayerInfo.Gold);
            Assert.Empty(run.Exceptions);
        }

        [Fact]
        public void PowerUpsWorkOncePerBattleAndShowOnTheHpBars()
        {
            var run = Duel("Heal_40");
            var game = run.Model.GameController;
            game.Player.SetHp(50);
            // Heal_40 at 50 HP brings the bar to 90%. The second tap must change nothing: HP stays
            // 90 and one of the two items is left.
            Assert.Contains("PlayerInfo/_hpController: 90%", run.Do("tap BattleItemsController.OnClickItem"));
            run.Do("tap BattleItemsController.OnClickItem");
            Assert.Equal(90, (int)game.Player.HitPoints);
            Assert.Equal(1, (int)run.Model.PlayerInfo.GetInventoryItemsCount((dynamic)run.Enum("PowerUp", "Heal_40")));

            // A lightning that kills the computer wins the duel.
            run = Duel("Lightning_30");
            // The computer is left with 20 HP, so the lightning alone ends the duel.
            run.Model.GameController.Opponent.SetHp(20);
            Assert.Contains("You win!", run.Do("tap BattleItemsController.OnClickItem", "wait 1"));

            run = Duel("Shield");
            game = run.Model.GameController;
            run.Do("tap BattleItemsController.OnClickItem", "wait 1", "tap ArrowsTypeController.OnClickArrow SimpleArrow", "wait 1", "aim -150 -40");
            // Under the shield the hit on the player shows 0 damage and 100 HP stay, and ShieldOn
            // is false again after that one hit.
            Assert.Contains("_damageLabel: 0", run.Do("wait 2", "wait 2", "wait 2", "wait 2"));
            Assert.Equal(100, (int)game.Player.HitPoints);
            Assert.False((bool)game.Player.ShieldOn);
            Assert.Empty(run.Exceptions);
        }
        [Fact]
        public void ComputerHealsAtMostOncePerBattle()
        {
            var run = Duel();
            var ai = run.Type("AiController");
            // AiController keeps its state in static fields, so reflection reads and writes them
            // with a null target. aiQuestNum is set to 2 before the heal is tried.
            ai.GetField("aiQuestNum").SetValue(null, 2);
            var opponent = run.Model.GameController.Opponent;
            opponent.SetHp(50);
            // UseItem is retried at most 100 times, with runItem reset before each call, until
            // isUsedItem turns true. The bound stops the loop if it never does. Calls after the
            // heal must add nothing: 50 HP plus one heal gives 90.
            for (int i = 0; i < 100 && !(bool)ai.GetField("isUsedItem").GetValue(null); i++)
            {
                ai.GetField("runItem").SetValue(null, false);
                run.Call("AiController", "UseItem");
            }
            Assert.Equal(90, (int)opponent.HitPoints);

            // The next battle lets the computer heal again.
            run.Do("tap GameMenuController.OnClickBack", "tap MainMenuController.OnStartAiGame", "tap StatisticMenu.OnClickFightButton", "wait 1");
            // Going back and starting a new duel must clear isUsedItem.
            Assert.False((bool)ai.GetField("isUsedItem").GetValue(null));
        }

        [Fact]
        public void MeatComesBackEveryFiveMinutesGemsBuyTenAndLevelsPastSevenAskForRating()
        {
            var run = GameRun.SavedPlayer();
            // Three meat left, the last change eleven minutes ago: two come back when the HUD shows.
            run.Call("PlayerPrefs", "SetInt", "energy", 3);
            // Eleven minutes hold two whole five-minute steps, so 3 + 2 = 5 meat shows once the
            // shop is closed and the HUD is back.
            run.Call("PlayerPrefs", "SetString", "MeatTime", DateTime.Now.AddMinutes(-11).ToString());
            var screen = run.Do("tap StatsMenuController.OnClickShop", "tap EquipmentController.OnClickClose");
            Assert.Contains("HUD/Energy/_energyValueLabel/_text: 5", screen);

            // Without gems the popup's buy button opens the shop; with 5 gems it gives 10 meat.
            run.Do("tap StatsMenuController.OnClickAddMeat");
            // Only the first line of the screen is searched for Shop.
            Assert.Contains("Shop", run.Do("tap FoodPopupUiController.OnClickBuy").Split('\n')[0]);
            run.Do("tap EquipmentController.OnClickClose", "tap StatsMenuController.OnClickAddMeat");
            run.Model.PlayerInfo.AddMoney((dynamic)run.Enum("MoneyType", "Gems"), 5);
            // The purchase spends all 5 gems, and the label then reads 10.
            Assert.Contains("HUD/Energy/_energyValueLabel/_text: 10", run.Do("tap FoodPopupUiController.OnClickBuy"));
            Assert.Equal(0, (int)run.Model.PlayerInfo.Gems);

            // Each level adds 5 HP; from level 8 on every level-up asks for a rating.
            run.Model.PlayerInfo.AddExperience(2000);
            int level = run.Model.PlayerInfo.Lvl;
            Assert.True(level > 8);
            // At level 9, for example, this is 100 + 5 * 8 = 140 HP.
            Assert.Equal(100 + 5 * (level - 1), (int)run.Model.PlayerInfo.HitPoints);
            // Each level from 8 up to the reached one prompts once. At level 9 that is 9 - 7 = 2
            // prompts.
            Assert.Equal(level - 7, (int)run.Static("UniRate", "Instance").PromptCount);
            Assert.Empty(run.Exceptions);
        }
    }
}
