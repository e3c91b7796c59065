using System.Linq;
using BattleSub.Sections;
using LorbeRio;
using Xunit;

namespace BattleSub.Tests
{
    /// <summary>
    /// SeaEnemies as GameRunning joins it to MotionCheck, Torpedo, Quests and Battleship, in a
    /// running game.
    /// </summary>
    public class SeaEnemiesTests
    {
        static SpriteEntity Live(GameRunning g, int EntityType, int TagInfo)
        {
            return g._SeaEnemies.Fish.FirstOrDefault(f => f.Animation.IsVisible && !f.IsRemoving && f.EntityType == EntityType && f.TagInfo == TagInfo);
        }

        /// <summary>
        /// Puts a hostile still, level with the sub's top torpedo and ahead of the unturned sub.
        /// </summary>
        static void InFront(GameRunning g, SpriteEntity Fish, int Distance)
        {
            Fish.SpeedX = 0;
            Fish.SpeedY = 0;
            Fish.RelativeX = (int)g._X + Distance;
            Fish.RelativeY = (int)g._Y - 30;
        }

        [Fact]
        public void TouchingTheHornMovesTheQuestToStageTwo()
        {
            Play.Run(p =>
            {
                p.NewGame(Play.A);
                GameRunning g = p.Running;
                Assert.Equal(1, g._Quests.PrimaryStage);
                p.Until(() => Live(g, 2, 3) != null);
                SpriteEntity Horn = Live(g, 2, 3);
                Horn.RelativeX = (int)g._X;
                Horn.RelativeY = (int)g._Y;
                p.Until(() => g._Quests.PrimaryStage == 2, 10);
                Assert.Equal(1, p.Game.GameState.Horn);
                Assert.False(Horn.Animation.IsVisible);
            });
        }

        [Fact]
        public void ATorpedoKillCountsForAKillQuestAndTheFishGoes()
        {
            Play.Run(p =>
            {
                p.NewGame(Play.A);
                GameRunning g = p.Running;
                g._Quests.UpdateSecondaryQuest(1, 1, 1);
                p.Until(() => Live(g, 1, 1) != null);
                SpriteEntity Fish = Live(g, 1, 1);
                InFront(g, Fish, 150);
                int Score = p.Game.GameState.Score;
                p.Press(Play.A, () => Fish.IsRemoving);
                // +50 for the kill, +100 for the quest, whose power-up drops where the fish was.
                p.Until(() => Live(g, 0, 0) != null, 10);
                Assert.True(p.Game.GameState.Score >= Score + 150);
                // Shown for its removal time, then hidden (and free to be reused).
                p.Frames(60);
                Assert.True(Fish.IsRemoving && Fish.Animation.IsVisible);
                p.Until(() => !Fish.IsRemoving || !Fish.Animation.IsVisible, 300);
            });
        }

        [Fact]
        public void AShipWaveSpawnsItsAttackersInTheirQuarter()
        {
            Play.Run(p =>
            {
                p.NewGame(Play.A);
                GameRunning g = p.Running;
                g._Quests.PrimaryStage = 3;
                g._Battleship.WaveAttack = 2;
                p.Frames(3);
                int Q1 = 0, Q2 = 0, Q3 = 0, Q4 = 0, Mines = 0, Octos = 0, Therms = 0, Piranha = 0, Pingers = 0, Small = 0, Big = 0;
                g._SeaEnemies.CountFish(ref Q1, ref Q2, ref Q3, ref Q4, ref Mines, ref Octos, ref Therms, ref Piranha, ref Pingers, ref Small, ref Big);
                Assert.True(Q4 >= g._Battleship.TotalPerWave + 1);
                Assert.Contains(g._SeaEnemies.Fish, f => f.Animation.IsVisible && f.EntityType == 1 && f.TagInfo == 3
                    && f.RelativeX >= 20 + 3875 * 3 / 4);
            });
        }

        [Fact]
        public void KillingTheStageSevenBossMovesToStageEight()
        {
            Play.Run(p =>
            {
                p.NewGame(Play.A);
                GameRunning g = p.Running;
                g._Quests.PrimaryStage = 7;
                p.Until(() => Live(g, 1, 30) != null, 10);
                SpriteEntity Boss = Live(g, 1, 30);
                Boss.Health = 1;
                InFront(g, Boss, 300);
                p.Press(Play.A, () => Boss.IsRemoving);
                p.Until(() => g._Quests.PrimaryStage == 8, 10);
                // No second boss comes.
                p.Frames(30);
                Assert.Null(Live(g, 1, 30));
            });
        }
    }
}
