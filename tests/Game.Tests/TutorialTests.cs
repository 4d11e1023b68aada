/*
 * Plays the guest tutorial from login to its end. It moves through the hinted duel, where the
 * computer's first shot lands, the heal stops at the maximum, and the triple arrow finishes the
 * fight. It then goes through the shop with only one tab open, and the tutorial ends on the
 * add-money tap. The end state survives a restart. A second test shows that only the tutorial duel
 * skips the energy check, and that later duels get no forced items or weakened opponent. Private
 * fields are read by name to check which hint effects are showing.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests
    {
        private static dynamic Field(object o, string name) => GameRun.Field(o, name);

        /// <summary>
        /// Checks the GameObject's own active flag, not whether it shows in the hierarchy.
        /// </summary>
        private static bool Active(object component) => ((dynamic)component).gameObject.activeSelf;

        /// <summary>
        /// Reads the shop's private toggle group and reports, in toggle order, whether each tab's
        /// BoxCollider is enabled.
        /// </summary>
        private static bool[] TabsEnabled(GameRun run)
        {
            var collider = run.Type("BoxCollider");
            return ((System.Collections.IEnumerable)Field((object)run.Model.GameController.MenuManager.Shop, "_buttonsGroup").ToggleBtns)
                .Cast<dynamic>().Select(tab => (bool)((dynamic)tab.GetComponent(collider)).enabled).ToArray();
        }

        [Fact]
        public void GuestTutorialRunsDuelHintsShopAndEndsOnAddGems()
        {
            var run = new GameRun();
            var screen = run.Do("tap LoginPopupController.OnClickGuestLogin", "tap LoginPopupController.OnClickOk");
            Assert.True((bool)run.Model.GameController.IsTutor);
            // A new guest starts in the tutorial with the dark overlay over the menus.
            Assert.Contains("menus: MainMenu, HUD, BlackBackground", screen);

            screen = run.Do("tap MainMenuController.OnStartAiGame", "wait 3");
            var game = run.Model.GameController;
            object attack = run.Model.ControllersManager.AttackController;
            Assert.Contains("Tutor/Text3/", screen);
            Assert.Contains("Turn/Timer: 15", screen);          // no turn timer for the player
            Assert.Equal(11f, System.Math.Abs((float)game.PlayerStartPosition.x)); // arena 3, "Plain"
            // Both sides are truncated to int, so a player with 100 maximum hit points faces an
            // opponent with 60.
            Assert.Equal((int)(game.Player.MaxHitPoints * 0.6), (int)game.Opponent.MaxHitPoints);
            Assert.Equal("Heal_40", run.Model.PlayerInfo.PowerUp.ToString());
            Assert.True(Active(Field(attack, "_fingerEffectFirst")));

            Assert.Contains("Tutor/Text4/", run.Do("tap ArrowsTypeController.OnClickArrow SimpleArrow"));
            Assert.False(Active(Field(attack, "_fingerEffectFirst")));
            Assert.True(Active(Field(attack, "_battleTutorEffect")));

            // The 12 s wait covers the player's shot and the computer's turn that follows.
            screen = run.Do("wait 1", "aim -150 -40", "wait 12");
            Assert.True((int)game.Player.HitPoints < 100);      // the computer's first shot hits
            Assert.Contains("Tutor/Text5/", screen);
            Assert.True(Active(Field(attack, "_fingerEffectSecond")));

            screen = run.Do("tap BattleItemsController.OnClickItem", "wait 1");
            Assert.Equal((int)game.Player.MaxHitPoints, (int)game.Player.HitPoints); // a heal stops at the maximum
            Assert.DoesNotContain("Tutor/Text5/", screen);
            Assert.False(Active(Field(attack, "_fingerEffectSecond")));
            Assert.True(Active(Field(attack, "_fingerEffectThird")));
            // The second arrow block is hidden at this step of the tutorial.
            Assert.False(Active(((System.Collections.IList)Field(Field(attack, "_arrowsTypeController"), "_blocks"))[1]));

            // With 1 hit point left, the next hit ends the duel.
            game.Opponent.HitPoints = 1;
            screen = run.Do("tap ArrowsTypeController.OnClickArrow TripleArrow", "wait 1", "aim -150 -40", "wait 12");
            Assert.Contains("menus: MainMenu, HUD, BlackBackground", screen);
            Assert.Contains("Tutor/Text0/", screen);

            Assert.Contains("Tutor/Text1/", run.Do("tap StatsMenuController.OnClickShop"));
            // Only the second tab can be tapped, and it is the one the next tap opens.
            Assert.Equal(new[] { false, true, false, false, false }, TabsEnabled(run));
            Assert.Contains("Tutor/Text2/", run.Do("tap EquipmentController.OnClickTab Bow"));
            Assert.Contains("Tutor/Text6/", run.Do("tap ShopItemInfoController.OnEquipedItemChanged 0"));
            // Equipping the bow unlocks every tab.
            Assert.All(TabsEnabled(run), Assert.True);
            // The triple arrow granted for the tutorial duel was used up.
            Assert.Equal(0, (int)run.Model.PlayerInfo.GetInventoryItemsCount((dynamic)run.Enum("ArrowType", "TripleArrow")));
            Assert.Equal(-16f, (float)Field((object)run.Model.GameController.MenuManager.Shop, "_btnBack").transform.localPosition.z);

            Assert.Contains("Tutor/Text7/", run.Do("tap EquipmentController.OnClickClose"));
            screen = run.Do("tap PlayerStatsController.OnClickAddMoney");
            // Adding money is the step that ends the tutorial.
            Assert.False((bool)run.Model.GameController.IsTutor);
            Assert.DoesNotContain("Tutor/", screen);
            Assert.DoesNotContain("BlackBackground", screen);
            Assert.Empty(run.Exceptions);

            // The finished tutorial is read back from the saved data on the next start.
            var again = new GameRun(run.Data);
            Assert.False((bool)again.Model.GameController.IsTutor);
            Assert.DoesNotContain("BlackBackground", again.Screen);
        }
        [Fact]
        public void TutorialSkipsEnergyCheckButLaterDuelsNeedEnergyAndGetNoForcedItems()
        {
            var run = GameRun.Guest();
            run.Call("PlayerEnergyManager", "RemoveEnergy", 10);
            // With the tutorial on, the duel starts even after 10 energy is removed.
            Assert.Contains("menus: Game", run.Do("tap MainMenuController.OnStartAiGame"));

            var other = GameRun.Guest();
            other.Model.GameController.IsTutor = false;
            other.Call("PlayerEnergyManager", "RemoveEnergy", 10);
            var screen = other.Do("tap MainMenuController.OnStartAiGame");
            // Without the tutorial, the same energy loss blocks the duel and opens the energy
            // popup.
            Assert.DoesNotContain("menus: Game", screen);
            Assert.True((bool)other.Model.GameController.MenuManager.StaticMenu.EnergyPopup.activeSelf);

            other.Call("PlayerEnergyManager", "AddEnergy", 10);
            screen = other.Do("tap MainMenuController.OnStartAiGame", "tap StatisticMenu.OnClickFightButton", "wait 1");
            Assert.DoesNotContain("Tutor/", screen);
            Assert.Equal("None", other.Model.PlayerInfo.PowerUp.ToString());
            // A normal duel gives no power-up and matches the opponent's maximum hit points to the
            // player's.
            Assert.Equal((int)other.Model.GameController.Player.MaxHitPoints, (int)other.Model.GameController.Opponent.MaxHitPoints);
        }
    }
}
