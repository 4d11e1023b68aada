/*
 * Checks game rules through a signed-in guest run: arrow damage by level, arrow type, critical
 * hit, body part and amplifier; the turn-by-turn wind sequence; and a player profile saved and
 * then read back through the server. Game types, enums and statics are reached by name through the
 * run, and values come back dynamic. Each test builds its own run.
 */
using System;
using Xunit;

namespace Game.Tests
{
    public class RulesTests
    {
        /// <summary>
        /// Builds an ArrowInfo and passes it to DamageCalculator.CalculateArrowDamage. Only the
        /// arrow type, base damage, critical flag and amplifier vary. The other constructor
        /// arguments are fixed at false, zero and a default Vector3. The trailing true is the same
        /// in every case.
        /// </summary>
        private static int Damage(GameRun run, string level, string arrow, int baseDamage, bool critical, string part, float amplifier = 1f)
        {
            // The arguments are positional, so their order must match an ArrowInfo constructor. If
            // no constructor matches, Activator.CreateInstance throws MissingMethodException at
            // run time.
            var info = Activator.CreateInstance(run.Type("ArrowInfo"), false, 0f, 0f, run.Enum("ArrowType", arrow), baseDamage, 0,
                critical, 0f, Activator.CreateInstance(run.Type("Vector3")), amplifier);
            return run.Call("DamageCalculator", "CalculateArrowDamage", run.Enum("LevelType", level), info, run.Enum("BodyPart", part), true);
        }

        [Fact]
        public void DamageFollowsBodyPartArrowCriticalAndPeasantSuitWithMinimumAndAppleMode()
        {
            var run = GameRun.Guest();
            // Peasant suit: head 1, body 2, legs 1.
            Assert.Equal(29, Damage(run, "AiOpponent", "SimpleArrow", 20, false, "Head"));
            Assert.Equal(18, Damage(run, "AiOpponent", "SimpleArrow", 20, false, "Corpus"));
            Assert.Equal(9, Damage(run, "AiOpponent", "SimpleArrow", 20, false, "Legs"));
            // A critical fire arrow on the body, with the same base damage as the plain shots
            // above.
            Assert.Equal(46, Damage(run, "AiOpponent", "FireArrow", 20, true, "Corpus"));
            // The 1.5 amplifier reaches the calculator through the last constructor argument.
            Assert.Equal(44, Damage(run, "AiOpponent", "FrostArrow", 10, false, "Head", 1.5f));
            // A base damage of 1 still yields 1, the minimum the test name refers to.
            Assert.Equal(1, Damage(run, "AiOpponent", "SimpleArrow", 1, false, "Legs"));
            // The same arrows in HitTheApple give 100, 65 and 35 instead of 29, 18 and 9, so the
            // level type selects its own rule.
            Assert.Equal(100, Damage(run, "HitTheApple", "SimpleArrow", 20, false, "Head"));
            Assert.Equal(65, Damage(run, "HitTheApple", "SimpleArrow", 20, true, "Corpus"));
            Assert.Equal(35, Damage(run, "HitTheApple", "SimpleArrow", 20, false, "Legs"));
        }

        [Fact]
        public void WindScenarioZeroIsCalmAndOthersAdvanceAndWrapByTurn()
        {
            var run = GameRun.Guest();
            dynamic wind = Activator.CreateInstance(run.Type("WindScenario"));
            // A new WindScenario starts on a scenario between 1 and 6.
            Assert.InRange((int)wind.NumbCurrentScenario, 1, 6);
            wind.NumbCurrentScenario = 0;
            // AddCountTurn runs after each reading, so reading i is taken after i turns.
            for (int i = 0; i < 9; i++, wind.AddCountTurn()) Assert.Equal(0f, (float)wind.GetCurrentWind());
            // A fresh instance starts the turn count again from zero.
            wind = Activator.CreateInstance(run.Type("WindScenario"));
            wind.NumbCurrentScenario = 1;
            var seen = new float[9];
            for (int i = 0; i < 9; i++, wind.AddCountTurn()) seen[i] = wind.GetCurrentWind();
            // The ninth reading repeats the first, as the wrap in the test name expects.
            Assert.Equal(new float[] { 1, 2, 2, 3, 1, 0, -1, -2, 1 }, seen);
        }

        [Fact]
        public void ProfileRoundTripsThroughServerJson()
        {
            var run = GameRun.Guest();
            var player = run.Model.PlayerInfo;
            player.AddMoney((dynamic)run.Enum("MoneyType", "Gold"), 70);
            player.AddRating(12);
            player.Arrows[(dynamic)run.Enum("ArrowType", "FireArrow")] = 4;
            // Cleared before saving so that the data read back reports the tutorial as complete.
            run.Model.GameController.IsTutor = false;
            var reader = run.Static("DataReader", "Instance");
            reader.SavePlayerInfo(player);
            run.Static("PlayfabManager", "I").GetUserData();
            // Lets the asynchronous GetUserData response arrive before the reader's copy is
            // inspected.
            run.Do("wait 0.1");
            var back = reader.PlayerInfo;
            Assert.Equal((string)player.Name, (string)back.Name);
            Assert.Equal(70, (int)back.Gold);
            Assert.Equal(12, (int)back.TotalRating);
            // Hit points are not set here, so the read-back value must equal whatever the profile
            // held.
            Assert.Equal((int)player.HitPoints, (int)back.HitPoints);
            Assert.Equal("Toy bow", (string)back.Bow.Name);
            Assert.Equal("Peasant suit", (string)back.Armour.Name);
            Assert.Equal(4, (int)back.Arrows[(dynamic)run.Enum("ArrowType", "FireArrow")]);
            Assert.True((bool)reader.PlayerData.IsTutorComplete);
            // No exception may have been logged anywhere during the save and the read.
            Assert.Empty(run.Exceptions);
        }
    }
}
