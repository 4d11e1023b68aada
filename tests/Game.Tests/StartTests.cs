using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartAsksForSignInAndGuestGetsProfileKeptAcrossRestart()
        {
            var run = new GameRun();
            Assert.Contains("menus: LoginPopup", run.Screen);

            Assert.Contains("emptyDisplayLabel: Archer", run.Do("tap LoginPopupController.OnClickGuestLogin"));
            var screen = run.Do("tap LoginPopupController.OnClickOk");
            string name = run.Model.PlayerInfo.Name;
            Assert.StartsWith("Archer", name);
            Assert.Contains("menus: MainMenu, HUD", screen);
            Assert.Contains("_playerName/_text: " + name, screen);

            var again = new GameRun(run.Data);
            Assert.Contains("menus: MainMenu, HUD", again.Screen);
            Assert.Equal(name, (string)again.Model.PlayerInfo.Name);
            Assert.Empty(again.Exceptions);
        }
    }
}
