/*
 * Plays online matches against Bob, a remote player that the run creates through
 * PhotonRemotePlayer. Bob's calls reach the player through bob.RPC, and whatever the player sends
 * him is read back from bob.Received. The tests cover waiting for an opponent and the bot that
 * replaces one, the energy and category rules, a duel with Bob, rematches, and his power-ups,
 * wind, shots and resync. DuelWithBob builds the shared start of a duel, and ShootAndLose plays
 * one lost match.
 */
using System;
using System.Globalization;
using Xunit;

namespace Game.Tests
{
    public class OnlineTests
    {
        /// <summary>
        /// Flattens each received call into a name, its arguments joined by commas, and a
        /// semicolon. A test can then look for one call with its arguments in a single string.
        /// </summary>
        private static string Sent(dynamic bob)
        {
            var text = "";
            foreach (var call in bob.Received) text += call.Item1 + " " + string.Join(",", (object[])call.Item2) + ";";
            return text;
        }

        [Fact]
        public void CategoryRoomWaitingThenBotAfter20s()
        {
            var run = GameRun.SavedPlayer();
            Assert.Contains("menus: HUD, Categories", run.Do("tap MainMenuController.OnClickMultiplayer"));
            run.Do("tap MultiplayerMenuController.OnClickCategory Low");
            Assert.Contains("Waiting/_prizeLabel: 50", run.Do("wait 1"));
            Assert.Contains("Waiting/_playerName: Archer", run.Screen);
            // The player who opens the room stands on the left, and the room carries a map
            // property.
            Assert.Equal("Left", run.Model.GameController.PlayerPosition.ToString());
            Assert.True(run.Static("PhotonNetwork", "room").customProperties.ContainsKey("map"));

            // After 20 more seconds without an opponent, a bot battle replaces the wait.
            Assert.Contains("menus: PreBattle", run.Do("wait 20"));
            Assert.DoesNotContain("Waiting", run.Screen);
            Assert.Equal("Bot", run.Model.GameController.CurrentBattleType.ToString());
            Assert.Empty(run.Exceptions);
        }

        [Fact]
        public void NoEnergyBackAndNoBotInHigh()
        {
            var run = GameRun.SavedPlayer();
            run.Model.PlayerInfo.CheatLvl();
            run.Model.PlayerInfo.CheatLvl(); // level 21: High is open
            // With 10 energy taken away, even Low answers with the energy popup. The energy is
            // given back before High is tried.
            run.Call("PlayerEnergyManager", "RemoveEnergy", 10);
            run.Do("tap MainMenuController.OnClickMultiplayer");
            Assert.Contains("EnergyPopup", run.Do("tap MultiplayerMenuController.OnClickCategory Low"));

            run.Do("tap FoodPopupUiController.OnClickClose");
            run.Call("PlayerEnergyManager", "AddEnergy", 10);
            run.Do("tap MultiplayerMenuController.OnClickCategory High", "wait 1");
            Assert.Contains("menus: HUD, Categories", run.Do("tap PlayersMultiplayerInfoController.OnClickBack", "wait 1"));
            // Backing out of the High info screen must also leave the network room.
            Assert.Null(run.Static("PhotonNetwork", "room"));

            run.Do("tap MultiplayerMenuController.OnClickCategory High", "wait 1");
            // High brings no bot: 21 seconds later the player is still waiting.
            Assert.Contains("menus: Waiting", run.Do("wait 21"));
            Assert.Empty(run.Exceptions);
        }

        // Bob waits in a room of "Your" (buy-in 50); the player joins it, on the right.
        private static (GameRun run, dynamic bob) DuelWithBob()
        {
            var run = GameRun.SavedPlayer();
            run.Model.PlayerInfo.CheatLvl();
            dynamic props = Activator.CreateInstance(run.Type("Hashtable"));
            props["category"] = 2; props["map"] = 2;
            dynamic bob = run.Call("PhotonRemotePlayer", "CreateWaitingRoom", "Bob", props);
            run.Do("tap MainMenuController.OnClickMultiplayer", "tap MultiplayerMenuController.OnClickCategory Your", "wait 1");
            // Joining a room that Bob made puts the player on the right.
            Assert.Equal("Right", run.Model.GameController.PlayerPosition.ToString());
            // Joining alone makes the player send his info to Bob.
            Assert.Contains("SetOpponentInfo ", Sent(bob));

            // Bob answers with a bot character's info, which shows as Comp. The 50 gold left is
            // the 100 of the saved player less the 50 buy-in.
            bob.RPC("SetOpponentInfo", run.Call("CharacterInfo", "CreateBotInfo").ToString());
            Assert.Contains("_opponentName: Comp", run.Do("wait 1"));
            Assert.Contains("_timer/_timerLabel: 8", run.Screen);
            Assert.Equal(50, (int)run.Model.PlayerInfo.Gold);

            run.Do("tap PlayersMultiplayerInfoController.OnClickFightButton");
            // The fight tap tells Bob that the player is ready, and only Bob's own OpponentReady
            // starts the duel.
            Assert.Contains("OpponentReady ", Sent(bob));
            bob.RPC("OpponentReady");
            Assert.Contains("Opponent turn", run.Do("wait 1"));
            var game = run.Model.GameController; // mirrored: the player on the right is drawn left
            Assert.True(game.Player.transform.position.x < game.Opponent.transform.position.x);
            return (run, bob);
        }

        [Fact]
        public void OpponentCallsActAndLeavingOpensCountdown()
        {
            var (run, bob) = DuelWithBob();
            // 30 damage takes the player to 70%, and Bob's time-up passes the turn to the player.
            bob.RPC("RPCSendOpponentDamage", "30", "Corpus");
            bob.RPC("OpponentTimeUp");
            Assert.Contains("PlayerInfo/_hpController: 70%", run.Do("wait 1"));
            Assert.Contains("Your turn!", run.Screen);

            run.Do("tap ArrowsTypeController.OnClickArrow SimpleArrow", "wait 1", "aim -150 -40", "wait 4");
            run.Do("tap ChatController.OnClickChatButton", "tap ChatController.OnClickPhrase Hello");
            // The player's shot reaches Bob as an OpponentAction carrying its data, and the chat
            // phrase reaches him as ChatSay.
            Assert.Contains("OpponentAction {", Sent(bob));
            Assert.Contains("ChatSay Hello;", Sent(bob));

            bob.Leave();
            // Bob's leaving opens a reconnect countdown, which reads 14 after the wait.
            Assert.Contains("Opponent lost connection, please wait... / 14", run.Do("wait 1"));
            Assert.Empty(run.Exceptions);
        }

        // The player's shot, then Bob's killing hit: the online result menu with the prize of a loss.
        private static string ShootAndLose(GameRun run, dynamic bob)
        {
            // Bob's time-up gives the player the turn for the shot.
            bob.RPC("OpponentTimeUp");
            run.Do("wait 1", "tap ArrowsTypeController.OnClickArrow SimpleArrow", "wait 1", "aim -150 -40", "wait 4");
            bob.RPC("RPCSendOpponentDamage", "100", "Head");
            // Bob's hit of 100 on the head ends the match, and the two waits reach the result
            // menu.
            return run.Do("wait 1", "wait 4");
        }

        [Fact]
        public void RematchInEitherOrderThenCloseCreditsAndSearches()
        {
            var (run, bob) = DuelWithBob();
            dynamic online = run.Model.MultiplayerController, game = run.Model.GameController;
            Assert.Contains("OnlineResult/_prizeText: Collect / 20", ShootAndLose(run, bob));
            bob.RPC("RPCSendOpponentDamage", "10", "Legs"); // a late hit after the end is no second loss
            run.Do("wait 1");
            Assert.Equal(1, (int)online.OpponentWin);
            // Here the player asks for the rematch first and Bob follows. Both orders must start a
            // fresh match at full health, with Bob to move.
            Assert.Contains("_playerReadyLabel: Ready!", run.Do("tap ResultMenuController.OnClickRematch"));
            bob.RPC("OnOpponentClickPlayAgain");
            var screen = run.Do("wait 1");
            Assert.Contains("menus: Game", screen);
            Assert.Contains("PlayerInfo/_hpController: 100%", screen);
            Assert.Contains("OpponentInfo/_hpController: 100%", screen);
            Assert.Contains("Opponent turn", screen);
            Assert.False((bool)game.IsLevelCompleted);

            Assert.Contains("OnlineResult/_prizeText: Collect / 20", ShootAndLose(run, bob));
            Assert.Equal(1, (int)online.PlayerStatistic.Shots); // counted anew in each match
            Assert.Equal(2, (int)online.OpponentWin);
            // This time Bob is ready first, so the player's tap alone starts the match.
            bob.RPC("OnOpponentClickPlayAgain");
            Assert.Contains("_opponentReadyLabel: Ready!", run.Do("wait 1"));
            Assert.Contains("menus: Game", run.Do("tap ResultMenuController.OnClickRematch"));

            // Bob is ready again and then leaves: the player's tap starts no duel.
            bob.RPC("RPCSendOpponentDamage", "100", "Head");
            run.Do("wait 1", "wait 4");
            bob.RPC("OnOpponentClickPlayAgain");
            bob.Leave();
            // Bob's ready no longer counts once he has left, so the result menu stays open.
            Assert.Contains("menus: OnlineResult", run.Do("wait 1", "tap ResultMenuController.OnClickRematch", "wait 1"));

            run.Do("tap ResultMenuController.OnClickClose");
            Assert.Equal(70, (int)run.Model.PlayerInfo.Gold); // 100 - 50 buy-in + 20 for a loss
            Assert.Equal(75, (int)run.Model.PlayerInfo.Experience); // 25 for each of the three losses
            // Closing starts a new search: no opponent is named and the waiting menu shows.
            Assert.DoesNotContain("_opponentName", run.Do("wait 1"));
            Assert.Contains("menus: Waiting", run.Screen);
            Assert.Contains("menus: PreBattle", run.Do("wait 21")); // nobody came: the bot again
            Assert.Empty(run.Exceptions);
        }
        [Fact]
        public void OpponentPowerUpsWindShotAndResyncAct()
        {
            var (run, bob) = DuelWithBob();
            var game = run.Model.GameController;
            // The wind is not calm at the start, so the later 0 comes from Bob's ChangeWind.
            Assert.DoesNotContain("Wind/Wind: 0", run.Screen);
            bob.RPC("HealingOpponent", 20);
            bob.RPC("LightningHitPlayer", 25);
            bob.RPC("OpponentShield");
            bob.RPC("OpponentAmplifierDamage");
            bob.RPC("ChangeWind", "0");
            var screen = run.Do("wait 0.1");
            Assert.Equal((int)game.Opponent.MaxHitPoints, (int)game.Opponent.HitPoints); // a heal at full health stops at the maximum
            Assert.Contains("OpponentInfo/_hpController: 100%", screen);
            // Bob's lightning for 25 leaves the player at 75%.
            Assert.Contains("PlayerInfo/_hpController: 75%", screen);
            Assert.True((bool)game.Opponent.ShieldOn);
            Assert.True((bool)game.Opponent.ArrowGetAmplifierDamage);
            Assert.Contains("Wind/Wind: 0", screen); // scenario 0 is calm

            // Bob's shot flies from his side; when it lands the turn comes back to the player.
            var start = Activator.CreateInstance(run.Type("Vector3"), 0f, 2f, 0f);
            var shot = Activator.CreateInstance(run.Type("ArrowInfo"), false, 0.6f, 9f, run.Enum("ArrowType", "SimpleArrow"), 10, 0, false, 0f, start, 1f);
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // Bob's phone writes decimal commas
            string text = shot.ToString();
            // The culture is set back right after the text is written, so later formatting in the
            // test runs as before.
            CultureInfo.CurrentCulture = culture;
            // FromJson must read the text written with decimal commas back to an angle of 0.6.
            Assert.Equal(0.6f, (float)run.Call("ArrowInfo", "FromJson", text).Angle);
            bob.RPC("OpponentAction", text);
            Assert.Contains("Your turn!", run.Do("wait 6"));

            bob.RPC("SyncAfterDisconnect", 50, 50, false);
            run.Do("wait 2");
            // After Bob's resync, the opponent has the turn.
            Assert.True((bool)game.OpponentTurn);
            // The player's own resync is sent to Bob with its arguments unchanged.
            run.Model.MultiplayerController.SyncPlayersAfterDisconnect(30, 70, true);
            Assert.Contains("SyncAfterDisconnect 30,70,True;", Sent(bob)); // Bob's player is our opponent
            Assert.Empty(run.Exceptions);
        }
    }
}
