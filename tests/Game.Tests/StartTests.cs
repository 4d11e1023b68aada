/*
 * Follows the first start. The login popup appears, and a guest name is filled in or typed before
 * the main menu. On a later start, the server's profile replaces the local prefs. Also checked: a
 * reloaded profile resaved without adding entries, and level coordinates parsed under a
 * comma-decimal culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartAsksForSignInAndSavedPlayerGetsServerProfileBack()
        {
            var run = new GameRun();
            // A fresh data folder starts on the login popup alone.
            Assert.Contains("menus: LoginPopup", run.Screen);

            // Guest login fills the name field with a default that begins with "Archer".
            Assert.Contains("emptyDisplayLabel: Archer", run.Do("tap LoginPopupController.OnClickGuestLogin"));
            var screen = run.Do("tap LoginPopupController.OnClickOk");
            string name = run.Model.PlayerInfo.Name;
            Assert.StartsWith("Archer", name);
            Assert.Contains("menus: MainMenu, HUD", screen);
            Assert.Contains("_playerName/_text: " + name, screen);

            // The profile on the server wins over the local copy at the next start.
            run.Model.PlayerInfo.AddMoney((dynamic)run.Enum("MoneyType", "Gold"), 70);
            // The local gold is zeroed, so showing 70 on the next start proves that the server
            // copy was used.
            run.Call("PlayerPrefs", "SetInt", "gold", 0);
            var again = new GameRun(run.Data);
            Assert.Contains("menus: MainMenu, HUD", again.Screen);
            Assert.Contains("PlayerStats/_gold: 70", again.Screen);
            Assert.Equal(name, (string)again.Model.PlayerInfo.Name);
            Assert.Equal("Toy bow", (string)again.Model.PlayerInfo.Bow.Name);

            // A saved profile loaded and saved again keeps its items and gains no blank id.
            again.Model.PlayerInfo.AddToInventory("101");
            // Load, save, then load again must leave exactly the single added id.
            again.Call("CharacterInfo", "Load").Save();
            Assert.Equal(new[] { "101" }, ((List<string>)again.Call("CharacterInfo", "Load").InventoryItemsIds).ToArray());

            // Level coordinates read under a comma-decimal locale keep their decimals.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // The culture is restored in finally, so a failed assert cannot leave later code
            // parsing under German rules.
            try { Assert.Equal(0.6f, (float)again.Call("LevelsXmlParser", "GetLevelsInfos", new object[] { null })[0].LevelObjects[0].Position.y); }
            finally { CultureInfo.CurrentCulture = culture; }
            Assert.Empty(again.Exceptions);

            var typed = new GameRun();
            typed.Do("tap LoginPopupController.OnClickGuestLogin");
            // Text typed into the name input replaces the generated guest name.
            typed.Call("Object", "FindObjectOfType", typed.Type("tk2dUITextInput")).Text = "Robin";
            Assert.Contains("_playerName/_text: Robin", typed.Do("tap LoginPopupController.OnClickOk"));
            Assert.Equal("Robin", (string)typed.Model.PlayerInfo.Name);
        }
    }
}
