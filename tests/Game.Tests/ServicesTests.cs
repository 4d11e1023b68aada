/*
 * Drives the online services of a game run: Facebook login and its failure, profile upload and
 * restore after a reinstall, Graph calls and their callbacks, cloud saves linked and removed
 * through CloudService, a failed PlayFab read, ads, and quitting. Start opens a run and replays
 * taps in order. Until polls in real time while advancing game time, for work that ends in task
 * continuations.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Xunit;

namespace Game.Tests
{
    public class ServicesTests
    {
        /// <summary>
        /// Each name becomes a "tap" command, applied in the order given.
        /// </summary>
        private static GameRun Start(params string[] taps) { var run = new GameRun(); foreach (var t in taps) run.Do("tap " + t); return run; }

        /// <summary>
        /// Login popup handler names, spelled as the tap command expects.
        /// </summary>
        private const string L = "LoginPopupController.", Fb = L + "OnClickFbLogin", Guest = L + "OnClickGuestLogin", Ok = L + "OnClickOk";

        [Fact]
        public void FacebookLoginStoresUserAndHidesButton()
        {
            var run = Start(Fb);
            dynamic fb = run.Static("FBManager", "Instance");
            // Read after login, then matched against the shown name and the FB_ID kept in
            // PlayerPrefs.
            string name = fb.UserName, id = fb.UserId;
            Assert.Contains("_playerName/_text: " + name, run.Do("wait 0.1"));
            Assert.Equal(id, run.Call("PlayerPrefs", "GetString", "FB_ID"));
            Assert.NotNull(run.Static("PlayfabManager", "I").PlayFabId);
            Assert.False(run.Call("GameObject", "Find", "MainMenu").transform.Find("_btnFb").gameObject.activeSelf);

            // A separate run, so the forced failure hits only its own next login. A failed login
            // leaves the login choice popup on screen.
            var failed = new GameRun();
            failed.Call("FacebookManager", "FailNextLogin");
            Assert.Contains("_choiseLoginPopup/Choice", failed.Do("tap " + Fb));

            // Signing in as guest and then linking Facebook from the main menu ends with the same
            // user name as a direct Facebook login.
            Assert.Contains("_playerName/_text: " + name, Start(Guest, Ok, "MainMenuController.OnClickFb").Do("wait 0.1"));
        }

        [Fact]
        public void FacebookSignInUploadsTheProfileAndGetsItBackAfterANewInstall()
        {
            var run = Start(Fb);
            // The server store file in the run's data folder holds the uploaded profile after
            // sign-in.
            Assert.Contains("DataInfo", System.IO.File.ReadAllText(System.IO.Path.Combine(run.Data, "playfab.json")));
            run.Model.GameController.IsTutor = false;
            run.Model.PlayerInfo.AddMoney((dynamic)run.Enum("MoneyType", "Gold"), 777);

            // Deleting only the local prefs simulates a new install while the server file stays.
            System.IO.File.Delete(System.IO.Path.Combine(run.Data, "PlayerPrefs.json"));
            var screen = new GameRun(run.Data).Do("tap " + Fb);
            // The new run's screen shows gold and tutorial state that were changed after sign-in,
            // so they came back from the server.
            Assert.Contains("PlayerStats/_gold: 777", screen);
            Assert.DoesNotContain("BlackBackground", screen);
        }

        [Fact]
        public void FacebookSocialCallsReachTheirCallbacks()
        {
            var run = Start(Fb);
            dynamic fb = run.Static("FBManager", "Instance");
            int done = 0, valid = 0;
            Action complete = () => done++, ok = () => valid++;
            string friendId = null;
            // The POST response carries the id of the new friend, captured for the later checks.
            Action<string, object> created = (e, r) => friendId = ((dynamic)r)["id"];
            fb.SetGraphRequest("me/friends", new Dictionary<string, object> { { "name", "Ann" } }, (dynamic)run.Enum("HTTPVerb", "POST"), created);
            // A local function, so every call rereads the private list.
            List<string> Friends() => (List<string>)GameRun.Field(fb, "_listAllFriendsFacebook");
            fb.GetAllFriends(complete);
            Assert.Equal(new[] { friendId }, Friends());
            fb.PostMessage("Hi", complete, ok);
            fb.PostScore(120, complete);
            fb.ReadRequest(complete, ok);
            // GetAllFriends and PostScore each complete once. PostMessage and ReadRequest each
            // complete and validate, giving 4 completions and 2 validations.
            Assert.Equal((4, 2), (done, valid));

            fb.Logout();
            fb.GetAllFriends(complete); // an error still calls back; the list stays
            Assert.Single(Friends());
            fb.Login(null, null);
            fb.DeleteRequest(friendId, ok);
            fb.GetAllFriends(complete);
            Assert.Empty(Friends());
            // After logout there is one failed GetAllFriends completion, then the delete's
            // validation, then the final GetAllFriends: 6 and 3.
            Assert.Equal((6, 3), (done, valid));
            fb.Login(null, null);
            fb.Login(null, complete); // one session handler, however often Login ran
            // The single completion shows that the repeated login did not register a second
            // handler.
            Assert.Equal(7, done);
        }

        /// <summary>
        /// Polls up to 100 times, sleeping 10 ms and advancing 0.05 s of game time on each round.
        /// The final assert fails the test if the condition never holds.
        /// </summary>
        private static void Until(GameRun run, Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++) { Thread.Sleep(10); run.Do("wait 0.05"); }
            Assert.True(done());
        }

        /// <summary>
        /// Builds a PlayerInfo cloud object from name=value pairs; scoreId is "s" followed by the
        /// name. It returns the ObjectId read right after SaveAsync is called.
        /// </summary>
        private static string Save(GameRun run, string name)
        {
            dynamic save = Activator.CreateInstance(run.Type("ParseObject"), "PlayerInfo");
            foreach (var kv in ("gameName=" + name + ";playerHp=1;playerExp=1;playerLvl=3;bow=Toy bow;armour=Peasant suit;gold=5;gems=7;countGames=1;scoreId=s" + name).Split(';'))
                save[kv.Split('=')[0]] = kv.Split('=')[1];
            save.SaveAsync();
            return save.ObjectId;
        }

        [Fact]
        public void CloudSaveLinksThenRestoresAndRemoves()
        {
            var run = Start(Fb);
            dynamic parse = run.Static("ParseController", "Instance"), game = run.Model.GameController;
            string first = Save(run, "Legolas"), second = Save(run, "Other");
            parse.ID = first;
            game.IsTutor = false;
            int logins = 0;
            Action done = () => logins++; // the restore and removal then run in task continuations
            game.StartCoroutine(run.Static("CloudService", "Instance").Login(done));
            Until(run, () => logins == 1);
            // The first login links the save and turns the tutorial flag back on, even though it
            // was cleared before.
            Assert.True((bool)game.IsTutor);
            Assert.Equal(first, (string)run.Static("ParseUser", "CurrentUser")["gameObjId"]);

            parse.ID = second;
            game.StartCoroutine(run.Static("CloudService", "Instance").Login(done));
            Until(run, () => logins == 2);
            // Logging in with the second id loads the Legolas data into the player and deletes the
            // first save, so fetching it faults.
            Until(run, () => run.Call("ParseObject", "GetQuery", "PlayerInfo").GetAsync(first).IsFaulted);
            Until(run, () => (string)run.Call("PlayerPrefs", "GetString", "ScoreId") == "sLegolas");
            Assert.Equal("Legolas", (string)run.Model.PlayerInfo.Name);
            Assert.Equal(second, (string)run.Static("ParseUser", "CurrentUser")["gameObjId"]);
            // The account and the service both now point at the second save.
            Assert.Equal(second, (string)run.Static("CloudService", "Instance").savedGameId);

            game.StartCoroutine(run.Static("CloudService", "Instance").Login(done)); // the account already holds the live save
            Until(run, () => logins == 3);
            // A third login with the same id leaves the second save in place.
            Assert.False(run.Call("ParseObject", "GetQuery", "PlayerInfo").GetAsync(second).IsFaulted);
        }

        [Fact]
        public void FailedUserDataReadIsReported()
        {
            dynamic playfab = new GameRun().Static("PlayfabManager", "I"); // not signed in: requests fail
            var errors = new List<string>();
            playfab.onCatchException = (Action<string>)errors.Add;
            playfab.GetUserData();
            // Exactly one error reaches the handler for the single failed request.
            Assert.Single(errors);
        }

        [Fact]
        public void AdsGiveNoRewardAndCloseInterstitials()
        {
            var run = Start(Guest, Ok);
            // The reward ad grants nothing: gems stay at 0 even after waiting.
            Assert.Contains("PlayerStats/_gems: 0", run.Do("tap PlayerStatsController.OnClickAddMoney", "wait 0.5"));
            int closed = 0;
            run.Static("AppodealManager", "I").ShowInterstitial((Action)(() => closed++));
            // The close callback runs once, at once, after the call.
            Assert.Equal(1, closed);
        }

        [Fact]
        public void DeleteSavesAndEscapeQuit()
        {
            // Deleting saves requests quit and removes the stored Facebook id.
            var run = Start(Fb, "MainMenuController.OnClickDeleteSaves");
            Assert.True((bool)run.Static("UnityHost", "QuitRequested"));
            Assert.False((bool)run.Call("PlayerPrefs", "HasKey", "FB_ID"));

            var tutor = Start(Guest, Ok, "MainMenuController.OnClickHitTheApple");
            dynamic info = tutor.Model.PlayerInfo, arrow = tutor.Enum("ArrowType", "TripleArrow"), heal = tutor.Enum("PowerUp", "Heal_40");
            // Entering the tutorial's apple level grants one triple arrow.
            Assert.Equal(1, (int)info.GetInventoryItemsCount(arrow));
            tutor.Do("key Escape");
            Assert.True((bool)tutor.Static("UnityHost", "QuitRequested"));
            // Quitting with Escape takes back the triple arrow and leaves no heal potions.
            Assert.Equal((0, 0), ((int)info.GetInventoryItemsCount(arrow), (int)info.GetInventoryItemsCount(heal)));
        }
    }
}
