/*
 * Checks, in a running game, how SeaEnemies' sprites act on the rest of the game: a horn pickup
 * advances the primary quest, a torpedo kill counts for a kill quest and then fades out, a ship
 * wave spawns its attackers in the last quarter, a surfaced sub can torpedo a waiting attacker,
 * and the stage-7 boss advances the quest once. Sprites are found by EntityType and TagInfo,
 * through Play's Live and Touch helpers or by scanning SeaEnemies.Fish.
 */
using System.Linq;
using BattleSub.Classes;
using BattleSub.Sections;
using LorbeRio;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace BattleSub.Tests
{
    /// <summary>
    /// SeaEnemies as GameRunning joins it to MotionCheck, Torpedo, Quests and Battleship, in a
    /// running game.
    /// </summary>
    public class SeaEnemiesTests
    {
        [Fact]
        public void TouchingTheHornMovesTheQuestToStageTwo()
        {
            Play.Run(p =>
            {
                p.NewGame(Play.A);
                GameRunning g = p.Running;
                Assert.Equal(1, g._Quests.PrimaryStage);
                // Touch returns the sprite it touched, so its visibility can be checked
                // afterwards.
                SpriteEntity Horn = p.Touch(2, 3);
                Assert.Equal(2, g._Quests.PrimaryStage);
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
                p.Until(() => p.Live(1, 1) != null);
                SpriteEntity Fish = p.Live(1, 1);
                int Score = p.Game.GameState.Score;
                p.Kill(Fish);
                // +50 for the kill, +100 for the quest, whose power-up drops where the fish was.
                p.Until(() => p.Live(0, 0) != null, 10);
                Assert.True(p.Game.GameState.Score >= Score + 150);
                // Shown for its removal time, then hidden (and free to be reused).
                p.Frames(60);
                // Sixty frames after the kill it is still shown, marked as removing.
                Assert.True(Fish.IsRemoving && Fish.Animation.IsVisible);
                // Then it stops removing or is hidden, within a bound of 300.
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
                // Stage 3 with wave 2 preset makes the ship spawn wave 2 on its next move, without
                // sailing in.
                g._Battleship.WaveAttack = 2;
                p.Frames(3);
                int Q1 = 0, Q2 = 0, Q3 = 0, Q4 = 0, Mines = 0, Octos = 0, Therms = 0, Piranha = 0, Pingers = 0, Small = 0, Big = 0;
                // CountFish fills the quarter and kind totals through its ref arguments.
                g._SeaEnemies.CountFish(ref Q1, ref Q2, ref Q3, ref Q4, ref Mines, ref Octos, ref Therms, ref Piranha, ref Pingers, ref Small, ref Big);
                // The fourth quarter holds at least TotalPerWave + 1 sprites.
                Assert.True(Q4 >= g._Battleship.TotalPerWave + 1);
                // Wave 2 is kind 3; 20 + 3875 * 3 / 4 = 20 + 2906 = 2926, the start of the last
                // quarter.
                Assert.Contains(g._SeaEnemies.Fish, f => f.Animation.IsVisible && f.EntityType == 1 && f.TagInfo == 3
                    && f.RelativeX >= 20 + 3875 * 3 / 4);
            });
        }

        [Fact]
        public void AWaveAttackerWaitingAtTheSurfaceIsTorpedoedFromTheSurface()
        {
            Play.Run(p =>
            {
                p.NewGame(Play.A);
                GameRunning g = p.Running;
                Battleship bs = g._Battleship;
                g._Quests.PrimaryStage = 3;
                p.Frames(2);
                bs.SpriteBattleship.RelativeX = 3790;
                p.Until(() => bs.BattleshipState == Battleship.ShipState.WaveAttack);
                // Wave 1's attackers dive to 2400, the surface, and wait there.
                SpriteEntity Attacker = null;
                // Waits, within a bound of 1800, for a kind-4 wave-1 attacker to reach 2400.
                p.Until(() => (Attacker = g._SeaEnemies.Fish.FirstOrDefault(f => f.Animation.IsVisible && !f.IsRemoving
                    && f.EntityType == 1 && f.TagInfo == 4 && f.RelativeY >= 2400)) != null, 1800);
                // One kill short of the wave's total, so this one kill ends the wave.
                g._Quests.MobCountChange(4, bs.TotalPerWave - 1);
                // Surfaced, level with it, 300 away and facing it; only the top torpedo fires here.
                p.Press(Play.A, () =>
                {
                    // Set again on every check: with no sprite effect the sub goes 300 left of the
                    // attacker, otherwise 300 right.
                    g._X = Attacker.RelativeX + (g._Sub.Animation.CurrentEffect == SpriteEffects.None ? -300 : 300);
                    g._Y = 2400;
                    return Attacker.IsRemoving;
                });
                // The wave's last kill moves the ship on to wave 2.
                p.Until(() => bs.WaveAttack == 2, 10);
            });
        }

        [Fact]
        public void KillingTheStageSevenBossMovesToStageEight()
        {
            Play.Run(p =>
            {
                p.NewGame(Play.A);
                GameRunning g = p.Running;
                // Stage 7 spawns the kind-30 boss within a bound of 10.
                g._Quests.PrimaryStage = 7;
                p.Until(() => p.Live(1, 30) != null, 10);
                p.Kill(p.Live(1, 30));
                p.Until(() => g._Quests.PrimaryStage == 8, 10);
                // No second boss comes.
                p.Frames(30);
                Assert.Null(p.Live(1, 30));
            });
        }
    }
}
