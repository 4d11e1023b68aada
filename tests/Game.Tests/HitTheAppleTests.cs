/*
 * Plays the Hit the Apple mode as a guest past the tutorial, with shot drags that hold for the
 * run's seed of 1. An apple hit scores and opens a round one ground tile longer. A head hit ends
 * the game. A restart resets the round and the total, while the best score stays in PlayerPrefs.
 * The tests check the screen text, the level generator's ground count and the objects found in the
 * scene.
 */
using Xunit;

namespace Game.Tests
{
    public class HitTheAppleTests
    {
        // With --seed 1: a drag of 100 px left and 26 down puts the arrow in the apple, 22 down in the head.
        private const string AppleShot = "aim -100 -26", HeadShot = "aim -100 -22";

        /// <summary>
        /// Opens the mode and checks the start: round 1, five ground tiles, and neither turn text
        /// nor tutorial elements. The closing wait of 3 seconds comes before the caller's first
        /// shot.
        /// </summary>
        private static GameRun StartApple()
        {
            var run = GameRun.Guest(pastTutorial: true);
            Assert.False((bool)run.Model.GameController.IsTutor);
            var screen = run.Do("tap MainMenuController.OnClickHitTheApple");
            Assert.Contains("_roundLabel: Round 1", screen);
            Assert.DoesNotContain("turn", screen);
            Assert.DoesNotContain("Tutor/", screen);
            Assert.Equal(5, (int)run.Model.ControllersManager.LevelGeneratorController.GroundCount);
            run.Do("wait 3");
            return run;
        }

        /// <summary>
        /// The best score is read from PlayerPrefs instead of the screen, so it is checked even
        /// where no score label is shown.
        /// </summary>
        private static int BestScore(GameRun run) => (int)run.Call("PlayerPrefs", "GetInt", "BestScoreHitApple");

        [Fact]
        public void AppleHitScoresTimeLeftAndNextRoundIsOneTileLonger()
        {
            var run = StartApple();
            var screen = run.Do(AppleShot);
            // The timer and power shown right after the apple shot are part of the seeded result.
            Assert.Contains("Turn/Timer: 14:79", screen);
            Assert.Contains("_powerLabel: 60", screen);

            screen = run.Do("wait 3");
            Assert.Contains("_resultLabel: Perfect shot", screen);
            Assert.Contains("_roundScore/_text: 1426", screen);
            Assert.Contains("_totalScore/_text: 1426", screen);
            Assert.Equal(1426, BestScore(run));

            // Releasing moves to round 2, whose level is one ground tile longer: 5 becomes 6.
            Assert.Contains("_roundLabel: Round 2", run.Do("release"));
            Assert.Equal(6, (int)run.Model.ControllersManager.LevelGeneratorController.GroundCount);
            screen = run.Do("wait 4", "aim -120 -26", "wait 3");
            Assert.Contains("_roundScore/_text: 1416", screen);
            // Total and best add both rounds: 1426 + 1416 = 2842.
            Assert.Contains("_totalScore/_text: 2842", screen);
            Assert.Contains("_bestScore/_text: 2842", screen);
            Assert.Empty(run.Exceptions);
        }

        [Fact]
        public void HeadShotEndsGameAndTapGoesToMenu()
        {
            var run = StartApple();
            var screen = run.Do(HeadShot, "wait 3");
            Assert.Contains("_resultLabel: Game Over", screen);
            Assert.Contains("Man/_damageLabel: -100", screen);
            Assert.Contains("_hpController: 0%", screen);
            // After the game over, a release returns to the main menu.
            Assert.Contains("menus: MainMenu, HUD", run.Do("release"));
            Assert.Empty(run.Exceptions);
        }

        [Fact]
        public void RestartResetsScoresKeepsBestAndSixthArrowIsOutOfArrows()
        {
            var run = StartApple();
            run.Do(AppleShot, "wait 3", "release", "wait 4");
            run.Do("tap GameMenuController.OnClickMenu");
            var menu = run.Call("Object", "FindObjectOfType", run.Type("GameMenuController"));
            // GameRun.Field reads the private menu fields of the controller found in the scene.
            // The restart button must be active once a second round is under way.
            Assert.True((bool)GameRun.Field(menu, "_restartButton").activeSelf);
            run.Do("tap GameMenuController.OnClickResume");
            Assert.False((bool)GameRun.Field(menu, "_menu").activeSelf);

            // The restart must bring back round 1 and its five-tile level.
            var screen = run.Do("tap GameMenuController.OnClickMenu", "tap GameMenuController.OnClickRestart", "wait 3");
            Assert.Contains("_roundLabel: Round 1", screen);
            Assert.Equal(5, (int)run.Model.ControllersManager.LevelGeneratorController.GroundCount);

            // An arrow out of the level passes the turn back; short ones land on the ground; five in all.
            run.Do("aim -200 -60", "wait 3");
            Assert.Empty(run.Call("Object", "FindObjectsOfType", run.Type("ArrowController"))); // destroyed; the next waits inactive in the bow
            // The first shot after the restart and these three short ones make four, and none of
            // them shows a result. The next shot is the fifth.
            for (int i = 0; i < 3; i++)
            {
                screen = run.Do("aim -20 0", "wait 1");
                Assert.DoesNotContain("_resultLabel", screen);
            }
            screen = run.Do("aim -20 0", "wait 1");
            Assert.Contains("_resultLabel: Out of arrows", screen);
            // The restart cleared the total. The best still holds the 1426 of the apple hit made
            // before it.
            Assert.Contains("_totalScore/_text: 0", screen);
            Assert.Contains("_bestScore/_text: 1426", screen);

            Assert.Contains("menus: MainMenu, HUD", run.Do("tap GameMenuController.OnClickMenu", "tap GameMenuController.OnClickBack"));
            Assert.Empty(run.Exceptions);
        }
    }
}
