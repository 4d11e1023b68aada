/*
 * Checks what the HUD and the player-params popup show for a guest past the tutorial, what the
 * popup's cheat changes, and that music and sound switched off stay off when the game restarts on
 * the same data folder. Private fields are read through GameRun.Field.
 */
using Xunit;

namespace Game.Tests
{
    public class HudSettingsTests
    {
        private static dynamic Field(object target, string name) => GameRun.Field(target, name);

        [Fact]
        public void HudShowsShortNameLevelExperienceMoneyAndParamsShowCheat()
        {
            var run = GameRun.Guest(pastTutorial: true);
            run.Model.PlayerInfo.SetNewName("Robin of Locksley");
            run.Model.PlayerInfo.SetMoney(250, 7);
            run.Model.PlayerInfo.AddExperience(5);
            var hud = run.Do("tap StatsMenuController.OnClickShop", "tap EquipmentController.OnClickClose");
            // The name is cut to its first 14 characters, Robin of Locks, and then followed by an
            // ellipsis.
            Assert.Contains("HUD/PlayerStats/_playerName/_text: Robin of Locks...", hud);
            Assert.Contains("HUD/PlayerStats/_lvlLabel: 1", hud);
            Assert.Contains("HUD/PlayerStats/_gold: 250", hud);
            Assert.Contains("HUD/Gems/_value: 7", hud);
            // The 5 experience points are half of the 10 that the popup shows for level 1, so the
            // bar is at 0.5.
            Assert.Equal(0.5f, (float)Field(run.Model.GameController.MenuManager.StaticMenu.HUDPlayerStats, "_experience").Value);

            var popup = run.Do("tap StatsMenuController.OnClickPlayer");
            foreach (var line in new[] { "HitPoint 100", "Expirience 5 / 10", "Level 1", "Damage 10 - 15", "Critical chance 5", "Gold 250", "Defence 1/2/1" })
            {
                Assert.Contains(line, popup);
            }
            // The cheat is traced through its numbers: level 1 to 11, gems 7 to 107 and gold 250
            // to 350.
            run.Do("tap PlayerParamsController.OnClickCheat");
            Assert.Equal(11, (int)run.Model.PlayerInfo.Lvl);
            Assert.Equal(107, (int)run.Model.PlayerInfo.Gems);
            // The popup opened above is tapped twice, and the resulting screen must show the new
            // level and gold.
            var reopened = run.Do("tap StatsMenuController.OnClickPlayer", "tap StatsMenuController.OnClickPlayer");
            Assert.Contains("_lvl: Level 11", reopened);
            Assert.Contains("_gold: Gold 350", reopened);
            Assert.Empty(run.Exceptions);
        }

        [Fact]
        public void MusicAndSoundSwitchedOffStayOffAfterRestart()
        {
            var run = GameRun.Guest(pastTutorial: true);
            Assert.Contains("Settings", run.Do("tap MainMenuController.OnClickSettings"));
            var settings = Field(run.Model.GameController.MenuManager.MainMenu, "_settings");
            Assert.True((bool)Field(settings, "_music").IsOn);
            run.Do("tap MenuGameSettingsController.OnMusicClick", "tap MenuGameSettingsController.OnSoundClick");
            Assert.False((bool)run.Model.ControllersManager.MusicController.IsMusicEnabled);

            // A second run on the same data folder acts as a restart and must read back the
            // switched-off state. Its own settings toggle shows music off, and one tap turns music
            // on again.
            var again = new GameRun(run.Data);
            Assert.False((bool)again.Model.ControllersManager.MusicController.IsMusicEnabled);
            Assert.False((bool)again.Model.ControllersManager.SoundController.IsSoundEnabled);
            again.Do("tap MainMenuController.OnClickSettings");
            Assert.False((bool)Field(Field(again.Model.GameController.MenuManager.MainMenu, "_settings"), "_music").IsOn);
            again.Do("tap MenuGameSettingsController.OnMusicClick");
            Assert.True((bool)again.Model.ControllersManager.MusicController.IsMusicEnabled);
            Assert.Empty(again.Exceptions);
        }
    }
}
