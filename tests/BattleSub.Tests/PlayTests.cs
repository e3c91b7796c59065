/*
 * Drives a world-1 game through Play.Run and checks movement, the oxygen and health clocks, the
 * torpedo volley rate, hostile contact, pickup rewards, a special-mob quest reward and the path
 * from death to the menu. Each play test starts a game with NewGame, holds the GameRunning and
 * CurrentGameState objects it exposes, then steps frames or waits on a condition before asserting.
 * Nearby fish are hidden before timed checks so that a stray hit cannot shift health or start the
 * hit block. The difficulty test calls CurrentGameState.AdjustHealth alone, with no running game.
 */
using System;
using BattleSub.Classes;
using BattleSub.Sections;
using LorbeRio;
using Xunit;

namespace BattleSub.Tests
{
    /// <summary>
    /// Moving, breathing, firing, hits, pickups and death in world 1.
    /// </summary>
    public class PlayTests
    {
        [Fact]
        public void TheSubMovesAndBreathes()
        {
            Play.Run(p =>
            {
                p.NewGame(Play.B);
                GameRunning g = p.Running;
                CurrentGameState s = p.Game.GameState;
                p.HideNearbyFish();
                // Start position, taken after the fish are hidden so that no hit bounce moves the
                // sub during the check; holding DPadLeft is expected to raise _X.
                float X = g._X, Y = g._Y;
                p.Set(Play.DPadLeft, true);
                p.Frames(10);
                p.Set(Play.DPadLeft, false);
                Assert.True(g._X > X);
                // Axis 1 at its lowest value, -32768, is full deflection; the assertion expects it
                // to raise _Y.
                p.Axis(1, -32768);
                p.Frames(10);
                p.Axis(1, 0);
                Assert.True(g._Y > Y);

                // Under water: one oxygen a second, one point a second.
                s.Oxygen = 50;
                int Score = s.Score;
                // Waiting from 50 down to 48 spans exactly two oxygen ticks, so the score must
                // rise by exactly two.
                p.Until(() => s.Oxygen == 48, 200);
                Assert.Equal(Score + 2, s.Score);

                // No oxygen: ten health a second (on normal).
                p.HideNearbyFish();
                s.Oxygen = 0;
                s.Health = 100;
                // Health starts at 100, so the first drop must land on 90, one ten-point step.
                p.Until(() => s.Health < 100, 120);
                Assert.Equal(90, s.Health);

                // Surfaced: ten oxygen at a time.
                p.Surface();
                // Oxygen starts at 0, so the first surfaced refill must land on exactly 10.
                p.Until(() => s.Oxygen > 0, 200);
                Assert.Equal(10, s.Oxygen);
            });
        }

        [Fact]
        public void ATorpedoVolleyFiresOnePerShotAtMostEveryHalfSecond()
        {
            Play.Run(p =>
            {
                p.NewGame(Play.A);
                GameRunning g = p.Running;
                // Three shots per volley, so each volley adds three visible torpedoes.
                p.Game.GameState.Shots = 3;
                // Below 2180 all three leave the sub.
                g._Y = 1500;
                // The first volley waits for half a second of play.
                p.Frames(40);
                // No fish in the way: each frame clears the torpedoes' range.
                Func<int> Flying = () =>
                {
                    p.HideNearbyFish();
                    // Re-hiding fish on every count means no torpedo is spent on a hit, so the
                    // visible count grows only by volleys.
                    return g._Torpedo._MyTorpedos.FindAll(t => t.Animation.IsVisible).Count;
                };
                p.Set(Play.A, true);
                p.Until(() => Flying() > 0, 5);
                // The whole volley leaves in the same frame, not one torpedo per frame.
                Assert.Equal(3, Flying());
                p.Frames(10);
                // Ten more frames with A held add nothing, so no second volley comes inside the
                // gap.
                Assert.Equal(3, Flying());
                p.Until(() => Flying() > 3, 60);
                p.Set(Play.A, false);
                // Exactly six: the first three are still flying, and one more volley has fired.
                Assert.Equal(6, Flying());
            });
        }

        [Fact]
        public void AHostileHurtsAndBouncesTheSubAndPickupsReward()
        {
            Play.Run(p =>
            {
                p.NewGame(Play.B);
                GameRunning g = p.Running;
                CurrentGameState s = p.Game.GameState;
                // A hit before the nearby fish are hidden blocks hits for a second: let it pass.
                p.HideNearbyFish();
                // Waits out the hit block that an early hit may have started, so that the next
                // contact counts.
                p.Frames(90);
                s.Health = 100;
                p.Until(() => p.Live(1, 1) != null);
                SpriteEntity Fish = p.Live(1, 1);
                // The fish starts 20 left of and 10 above the sub's position and moves right at 4,
                // so it overlaps the sub within the three frames below.
                Fish.SpeedX = 4;
                Fish.RelativeX = (int)g._X - 20;
                Fish.RelativeY = (int)g._Y - 10;
                float Y = g._Y;
                p.Frames(3);
                // One contact costs 10 on this game's difficulty; a second contact inside the
                // block would cost nothing more.
                Assert.Equal(90, s.Health);
                Assert.NotEqual(Y, g._Y);
                // Hidden so that it does not touch the sub again in later steps.
                Fish.Animation.IsVisible = false;

                int Gold = p.Game.GlobalState.Gold;
                p.Touch(2, 2);
                // A kind-2/2 pickup gives a random amount of gold, from 7 to 21.
                Assert.InRange(p.Game.GlobalState.Gold, Gold + 7, Gold + 21);

                // Each pickup right after an oxygen tick, so that no tick falls in between.
                p.Until(() => p.Live(2, 1) != null);
                s.Oxygen = 20;
                p.Until(() => s.Oxygen == 19, 100);
                p.Touch(2, 1);
                // 19 + 50 = 69: the kind-2/1 pickup adds 50 oxygen.
                Assert.Equal(69, s.Oxygen);

                s.Health = 50;
                // Health and oxygen start below full, so a power-up that fills either one, or that
                // sets two shots, can each be seen.
                s.Oxygen = 50;
                p.Until(() => s.Oxygen == 49, 100);
                g._SeaEnemies.AddPowerup((int)g._X, (int)g._Y);
                p.Frames(3);
                // AddPowerup at the sub's own position is picked up at once; any one of the three
                // rewards passes.
                Assert.True(s.Health == 100 || s.Oxygen == 100 || s.Shots == 2);
            });
        }

        [Fact]
        public void HitsCostLessOnEasyAndMoreOnHardAndNothingUnderAShield()
        {
            // A new state with full health: a 10-point hit costs 5 on difficulty 0 (100 to 95) and
            // 15 on difficulty 2 (95 to 80).
            var s = new CurrentGameState();
            s.Difficulty = 0;
            s.AdjustHealth(-10);
            Assert.Equal(95, s.Health);
            s.Difficulty = 2;
            s.AdjustHealth(-10);
            Assert.Equal(80, s.Health);
            // With ShieldOn set, the same hit leaves health at 80.
            s.ShieldOn = true;
            s.AdjustHealth(-10);
            Assert.Equal(80, s.Health);
        }

        [Fact]
        public void ASpecialMobQuestCompletesAndDropsAPowerUp()
        {
            Play.Run(p =>
            {
                p.NewGame(Play.A);
                GameRunning g = p.Running;
                // Makes kind 21 the secondary quest target before the special mob is spawned at
                // 3875, 2350.
                g._Quests.UpdateSecondaryQuest(0, 21, 0);
                g._SeaEnemies.AddSpecial(21, 20, 30, 3875, 2350);
                int Score = p.Game.GameState.Score;
                p.Kill(p.Live(1, 21));
                // The quest's power-up appears as a kind-0/0 sprite; the kill and the quest
                // together add at least 150 points.
                p.Until(() => p.Live(0, 0) != null, 10);
                Assert.True(p.Game.GameState.Score >= Score + 150);
            });
        }

        [Fact]
        public void DeathShowsGameOverThenTheMenuWithTheNewHighScore()
        {
            Play.Run(p =>
            {
                p.NewGame(Play.A);
                GameRunning g = p.Running;
                // 1000 above the stored high score, so the run has to set a new record.
                int Score = p.Game.GlobalState.HighScore + 1000;
                p.Game.GameState.Score = Score;
                p.Game.GameState.Health = 0;
                p.Until(() => g._IsDead, 5);
                p.Frames(60);
                // Sixty frames after death the view is still RunGame, where game over is shown.
                Assert.Equal(Main.GameView.RunGame, p.View);
                p.Until(() => p.View == Main.GameView.SplashScreen, 400);
                // On reaching the splash screen the stored high score equals the final score.
                Assert.Equal(p.Game.GameState.Score, p.Game.GlobalState.HighScore);
                Assert.True(p.Game.GlobalState.HighScore >= Score);
                p.ToMenu();
            });
        }
    }
}
