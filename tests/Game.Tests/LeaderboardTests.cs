/*
 * Fills the PlayFab store that the run reaches through PlayfabManager with other players and their
 * ratings. It then opens the leaderboard and checks the row order, name truncation, levels,
 * portraits and the player's own place. A second test opens the board with no entries and closes
 * it.
 */
using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class LeaderboardTests
    {
        [Fact]
        public void LeaderboardShowsTheBestPlayersWithTheirPublicData()
        {
            var run = GameRun.Guest();
            string icon = Path.Combine(run.Data, "icon.png");
            // The file gives one player a portrait address that can be loaded.
            File.WriteAllBytes(icon, new byte[] { 1, 2, 3 });
            // Other players on this store: each signs in (Facebook token), publishes its data and its rating.
            dynamic playfab = run.Static("PlayfabManager", "I");
            var players = new[] { ("Robin", 900, ""), ("Maximilian Longbowman", 700, "file://" + icon), ("Tell", 500, ""), ("Hood", 300, ""), ("Arrow", 50, "") };
            for (int i = 0; i < players.Length; i++)
            {
                // Player i signs in with its own token and publishes level i + 2. Maximilian is
                // second, at i = 1, so his row shows level 3.
                playfab.LoginWithFacebook("TITLE", "token" + i, null);
                playfab.SetPublicData(players[i].Item1, (i + 2).ToString(), players[i].Item3);
                playfab.UpdateStatistics("PeriodRate", players[i].Item2);
            }
            // Login switches back to the run's own player, whose 600 falls between 700 and 500, so
            // the player's row shows rank 3.
            playfab.Login("TITLE", "", null);
            playfab.UpdateStatistics("PeriodRate", 600);

            var screen = run.Do("tap MainMenuController.OnClickShowLeaderboard", "wait 0.5");
            Assert.Contains("Leaderboard/Row1/_txtName: Robin", screen);
            Assert.Contains("Leaderboard/Row1/_txtValue: 900", screen);
            // Long names are cut to 14 characters plus an ellipsis, as on the HUD.
            Assert.Contains("Leaderboard/Row2/_txtName: Maximilian Lon...", screen);
            Assert.Contains("Leaderboard/Row2/_txtLvl: 3", screen);
            Assert.Contains("Leaderboard/Row3/_txtRange: 3", screen);
            Assert.Contains("Leaderboard/Row3/_txtName: " + run.Model.PlayerInfo.Name, screen);
            Assert.Contains("Leaderboard/Row3/_txtLvl: 1", screen);
            // Ratings 900, 700, 600, 500 and 300 fill rows one to five, so Hood, at 300, is fifth.
            Assert.Contains("Leaderboard/Row5/_txtName: Hood", screen);
            Assert.DoesNotContain("Arrow", screen); // a sixth entry has no row
            dynamic row1 = run.Call("GameObject", "Find", "Row1").transform, row2 = run.Call("GameObject", "Find", "Row2").transform;
            // A player without a portrait address shows the default icon. A player with one shows
            // the portrait and hides the icon.
            Assert.True(row1.Find("_iconDefaul").gameObject.activeSelf && !row1.Find("_portraitFB").gameObject.activeSelf);
            Assert.True(row2.Find("_portraitFB").gameObject.activeSelf && !row2.Find("_iconDefaul").gameObject.activeSelf);

            // A player with no public data reaches the list; the player's own empty-save event stays quiet.
            playfab.LoginWithFacebook("TITLE", "token9", null);
            // 990 beats Robin's 900, so the entry that has no public data must come first.
            playfab.UpdateStatistics("PeriodRate", 990);
            playfab.Login("TITLE", "", null);
            int empty = 0;
            // The counter records each time the player's empty-data event fires while the board is
            // reopened.
            playfab.onEmptyUserData = (Action)(() => empty++);
            Assert.Contains("Row1/_txtValue: 990", run.Do("tap LeaderboardPopup.ClickClose", "tap MainMenuController.OnClickShowLeaderboard", "wait 0.5"));
            Assert.Equal(0, empty);

            int loaded = 0; // a portrait that fails to download still answers its caller
            Action<object> count = texture => loaded++;
            // OnTextureLoaded is a delegate type from the run's own assemblies, so the counting
            // lambda is rebound to it through its target and method.
            run.Static("ExternalTextureCache", "Instance").GetTexture("file://" + icon + ".missing", (dynamic)Delegate.CreateDelegate(run.Type("OnTextureLoaded"), count.Target, count.Method));
            run.Do("wait 0.5");
            Assert.Equal(1, loaded);
            Assert.Empty(run.Exceptions);
        }

        [Fact]
        public void EmptyLeaderboardOpensWithoutRowsShowsMonthAndCloses()
        {
            var run = GameRun.Guest();
            var screen = run.Do("tap MainMenuController.OnClickShowLeaderboard");
            Assert.Contains("menus: MainMenu, HUD, Leaderboard", screen);
            Assert.DoesNotContain("/Row", screen);
            // The title uses the full name of the current month.
            Assert.Contains($"Leaderboard/Title/_title: {System.DateTime.Now:MMMM} Leaferboard", screen);
            Assert.Matches(@"_timer: Tourney will close in: \d+ days \d\d:\d\d:\d\d", screen);
            Assert.DoesNotContain("Leaderboard", run.Do("tap LeaderboardPopup.ClickClose"));
        }
    }
}
