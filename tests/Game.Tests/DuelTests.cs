/*
 * Drives one whole duel against the computer through the run's command strings, checking the
 * returned screen text and the live player model at each stage. The stages go in order: the
 * pre-battle menu, the fight with a player shot and a computer turn, a forced win, the result
 * screen, closing it to collect the gold and level, and finally a start refused for lack of
 * energy. Each stage depends on the state the previous stages left behind.
 */
using Xunit;

namespace Game.Tests
{
    public class DuelTests
    {
        [Fact]
        public void DuelAgainstComputerEatsMeatEndsWithRatingGoldAndLevelUp()
        {
            var run = GameRun.SavedPlayer();
            // Equipping fire arrows with none in stock is what the later arrow-type check relies
            // on.
            run.Model.PlayerInfo.SwitchArrow(1, (dynamic)run.Enum("ArrowType", "FireArrow")); // equipped, none in the inventory
            var screen = run.Do("tap MainMenuController.OnStartAiGame");
            Assert.Contains("menus: PreBattle", screen);
            Assert.Contains("_opponentName/_text: Comp", screen);
            Assert.Contains("_prizeLabel: 50", screen);
            Assert.Contains("_timer/_timerLabel: 9", screen);

            screen = run.Do("tap StatisticMenu.OnClickFightButton");
            Assert.Contains("Your turn!", screen);
            Assert.Contains("Turn/Timer: 15", screen);
            // Entering the fight has already spent energy. The count is read from a static on the
            // manager type, not from the model.
            Assert.Equal(9, (int)run.Static("PlayerEnergyManager", "EnergyCount"));
            Assert.True((float)run.Model.ControllersManager.LevelGeneratorController.MaxY >= 0.5f); // the ground tiles' tops

            // A shot, then the computer's turn: its arrow hurts the player.
            run.Do("wait 3", "tap ArrowsTypeController.OnClickArrow SimpleArrow", "tap ArrowsTypeController.OnClickArrow FireArrow");
            // The test expects that tapping FireArrow after SimpleArrow leaves SimpleArrow
            // selected, since no fire arrows are held.
            Assert.Equal("SimpleArrow", GameRun.Field(run.Model.ControllersManager.AttackController, "_arrowsTypeController").ArrowType.ToString());
            run.Do("wait 1", "aim -150 -40");
            // Each five-second wait crosses one turn boundary: first to the computer's turn, then
            // back to the player's.
            Assert.Contains("Opponent turn", run.Do("wait 5"));
            Assert.Contains("Your turn!", run.Do("wait 5"));
            Assert.True(run.Model.GameController.Player.HitPoints < 100);

            // With the opponent at 1 HP, the next hit that lands must end the duel as a win.
            run.Model.GameController.Opponent.SetHp(1);
            run.Do("tap ArrowsTypeController.OnClickArrow SimpleArrow", "wait 1", "aim -150 -20");
            Assert.Contains("You win!", run.Do("wait 2"));
            Assert.Equal(10, (int)run.Model.PlayerInfo.TotalRating);
            Assert.Equal(10, (int)run.Model.PlayerInfo.PeriodRate);

            screen = run.Do("wait 3");
            Assert.Contains("AiResult/_prizeText: Collect Win / 50", screen);
            Assert.Contains("AiResult/Player/_win: Winner", screen);
            Assert.Contains("AiResult/Opponent/_shots: 1", screen);

            // Gold, then the next match credits the experience: level 2, 5 more HP.
            screen = run.Do("tap ResultAiBattleMenu.OnClickClose");
            Assert.Contains("PreBattle/_playerLvl: 2", screen);
            Assert.Equal(50, (int)run.Model.PlayerInfo.Gold);
            Assert.Equal(105, (int)run.Model.PlayerInfo.HitPoints);
            Assert.Contains("Congratulation! / New level 2", run.Do("tap StatisticMenu.OnClickBack"));

            // No meat left: the energy popup over the menu.
            run.Call("PlayerEnergyManager", "RemoveEnergy", 10);
            screen = run.Do("tap MainMenuController.OnStartAiGame");
            Assert.Contains("EnergyPopup", screen);
            Assert.Contains("MainMenu", screen);
            // Any exception the run collected during the whole scenario fails the test.
            Assert.Empty(run.Exceptions);
        }
    }
}
