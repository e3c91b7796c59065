/*
 * Plays the primary quest chain from world 1 through worlds 2 and 3 to the game end, and checks
 * that the trial stops at the world-1 pickup. Three helpers each play a quest shape that recurs:
 * DefendTheShip for the ship waves, Fetch for magnet, object and delivery, and PickUp for the
 * helicopter. NextStage wraps one action and waits for PrimaryStage to rise by one. The two
 * full-game tests switch Guide.IsTrialMode off and set it back to true in finally, because the
 * trial test expects trial mode to be on.
 */
using System;
using System.Linq;
using BattleSub.Classes;
using BattleSub.Sections;
using LorbeRio;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace BattleSub.Tests
{
    /// <summary>
    /// The primary quests of the three worlds, the trial's end and the game's end. Long waits (the
    /// ship sailing in, kill counts in the tens) are shortened through the game's own members; the
    /// step that finishes each quest is played.
    /// </summary>
    public class QuestTests
    {
        static void NextStage(Play p, Action Step)
        {
            // Stage read before the step runs, so the wait passes only on a single step up, within
            // a bound of 60.
            int Stage = p.Running._Quests.PrimaryStage;
            Step();
            p.Until(() => p.Running._Quests.PrimaryStage == Stage + 1, 60);
        }

        /// <summary>
        /// Four waves: each ends on a torpedo kill of its kind, then the ship sails home.
        /// </summary>
        static void DefendTheShip(Play p)
        {
            GameRunning g = p.Running;
            Battleship bs = g._Battleship;
            p.Frames(2);
            // Moves the ship close to where it starts its attack, so the sail-in is short.
            bs.SpriteBattleship.RelativeX = 3790;
            p.Until(() => bs.BattleshipState == Battleship.ShipState.WaveAttack);
            for (int Wave = 1; Wave <= 4; Wave++)
            {
                // Odd waves are kind 4 and even waves are kind 3: waves 1 to 4 give 4, 3, 4, 3.
                int Kind = (Wave % 2 == 1) ? 4 : 3;
                if (Wave == 3)
                {
                    // Wave 2 ends in Pause rather than moving straight to the next wave.
                    Assert.Equal(Battleship.ShipState.Pause, bs.BattleshipState);
                    // Wave 2 used up its attack time; wave 3 gets its own, and its attackers rise.
                    bs._DelayWaveAttack = 0;
                    // Zeroing the delay and moving the ship again resumes the attack for wave 3.
                    bs.SpriteBattleship.RelativeX = 2990;
                    p.Until(() => bs.WaveAttack == 3 && bs.BattleshipState == Battleship.ShipState.WaveAttack);
                    p.Frames(15);
                    // A live kind-4 attacker still above 2300, so its rise can be measured before
                    // it reaches the surface.
                    SpriteEntity Attacker = g._SeaEnemies.Fish.First(f => f.Animation.IsVisible && !f.IsRemoving && f.EntityType == 1 && f.TagInfo == Kind && f.RelativeY < 2300);
                    int Y = Attacker.RelativeY;
                    p.Frames(5);
                    Assert.True(Attacker.RelativeY > Y);
                }
                // The ship spawns the wave, and zeroes its count, on its next move.
                p.Frames(15);
                // A kind-1 secondary quest is set only in wave 1, to check that finishing it does
                // not touch the wave's count.
                if (Wave == 1)
                    g._Quests.UpdateSecondaryQuest(1, 1, 1);
                // Sets the count one short of TotalPerWave, so the single torpedo kill below
                // finishes the wave.
                g._Quests.MobCountChange(Kind, bs.TotalPerWave - 1);
                if (Wave == 1)
                {
                    // A secondary kill quest finished during the wave keeps the wave's count.
                    p.Until(() => p.Live(1, 1) != null);
                    p.Kill(p.Live(1, 1));
                }
                p.Kill(p.Live(1, Kind));
                // Only waves 1 and 3 step straight to the next wave; wave 2 leads to the Pause
                // checked above, and wave 4 leads to Leaving.
                if (Wave == 1 || Wave == 3)
                    p.Until(() => bs.WaveAttack == Wave + 1, 10);
            }
            Assert.Equal(Battleship.ShipState.Leaving, bs.BattleshipState);
            // Sailing the ship to -390 finishes it leaving, and that finishes the stage.
            NextStage(p, () => bs.SpriteBattleship.RelativeX = -390);
        }

        /// <summary>
        /// Magnet, then the object it brings, then towing it to the base.
        /// </summary>
        static void Fetch(Play p)
        {
            // Away from the base, or the object would count as delivered on pick-up.
            p.Running._X = 2000;
            // The kind-2/3 magnet, then the kind-2/34 object, then delivery at the base, each a
            // stage of its own.
            NextStage(p, () => p.Touch(2, 3));
            NextStage(p, () => p.Touch(2, 34));
            NextStage(p, () => p.ToBase());
            // A delivered object leaves no pod sprite behind.
            Assert.Null(p.Running._SeaEnemies.PodSprite);
        }

        /// <summary>
        /// Surfaced, the helicopter's claw comes down and carries the sub to the next world.
        /// </summary>
        static void PickUp(Play p)
        {
            // Fish are hidden so that no hit interrupts the surfaced wait, which is bounded at
            // 1500.
            p.HideNearbyFish();
            p.Surface();
            p.Until(() => p.View == Main.GameView.LoadNextWorld, 1500);
        }

        [Fact]
        public void WorldOnesQuestsLeadToThePickup()
        {
            // Trial mode off, so the pickup at stage 8 carries on to world 2.
            Guide.IsTrialMode = false;
            try
            {
                Play.Run(p =>
                {
                    p.NewGame(Play.B);
                    Quests q = p.Running._Quests;
                    // The horn is SeaEnemiesTests'. The all-clear needs the surface: under water
                    // B steps back to the horn.
                    q.PrimaryStage = 2;
                    // Under water, B steps the stage back from 2 to 1.
                    p.Press(Play.B, () => q.PrimaryStage == 1);
                    q.PrimaryStage = 2;
                    p.Surface();
                    // Surfaced, B moves it from 2 to 3.
                    p.Press(Play.B, () => q.PrimaryStage == 3);
                    p.Running._Y = 2200;

                    DefendTheShip(p);
                    // Five kind-2/4 pickups move the stage from 4 to 5.
                    for (int i = 0; i < 5; i++)
                        p.Touch(2, 4);
                    Assert.Equal(5, q.PrimaryStage);
                    for (int i = 0; i < 5; i++)
                    {
                        // Each kind-5 kill drops a kind-2/5 pickup; five kill-and-collect rounds
                        // move the stage to 6.
                        p.Until(() => p.Live(1, 5) != null);
                        p.Kill(p.Live(1, 5));
                        p.Touch(2, 5);
                    }
                    Assert.Equal(6, q.PrimaryStage);
                    for (int i = 0; i < 5; i++)
                        p.Touch(2, 6);
                    Assert.Equal(7, q.PrimaryStage);
                    // At stage 7 the kind-30 boss appears; killing it gives stage 8.
                    p.Until(() => p.Live(1, 30) != null, 10);
                    NextStage(p, () => p.Kill(p.Live(1, 30)));

                    PickUp(p);
                    p.Until(() => p.View == Main.GameView.RunGame);
                    Assert.Equal(2, p.Running._WorldNumber);
                    // World 2 starts at stage 10.
                    Assert.Equal(10, p.Running._Quests.PrimaryStage);
                });
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }

        [Fact]
        public void TheTrialEndsAtThePickupAndTheStoreTakesNoPayment()
        {
            Play.Run(p =>
            {
                p.NewGame(Play.A);
                GameRunning g = p.Running;
                // Stage 8 is the pickup stage; in trial mode surfacing there only shows the
                // end-of-trial message.
                g._Quests.PrimaryStage = 8;
                p.HideNearbyFish();
                p.Surface();
                p.Frames(400);
                Assert.Equal(8, g._Quests.PrimaryStage);
                Assert.Equal("End of trial mode! Press start to buy", g._Level.Message);

                // Start opens the pause menu; pressing B there goes back to play with trial mode
                // still on and the stage unchanged.
                p.Press(Play.Start, () => p.View == Main.GameView.PauseAndMenu);
                p.Press(Play.B, () => p.Game.IsPaused);
                p.Until(() => p.View == Main.GameView.RunGame, 200);
                Assert.True(p.Game.IsCurrentlyTrialMode());
                p.Frames(100);
                Assert.Equal(8, g._Quests.PrimaryStage);
            });
        }

        [Fact]
        public void WorldsTwoAndThreeEndTheGameWithTheHighScoreKept()
        {
            Guide.IsTrialMode = false;
            try
            {
                Play.Run(p =>
                {
                    p.NewGame(Play.B);
                    // Stage 9 makes the game load world 2 straight away.
                    p.Running._Quests.PrimaryStage = 9;
                    p.Until(() => p.View == Main.GameView.LoadNextWorld);
                    p.Until(() => p.View == Main.GameView.RunGame);
                    p.Frames(1);
                    Assert.Equal(2, p.Running._WorldNumber);

                    Fetch(p);
                    Fetch(p);
                    Fetch(p);
                    // Away from the base before the boss kill, so the delivery that follows
                    // happens only at ToBase.
                    p.Running._X = 2000;
                    NextStage(p, () => p.Kill(p.Live(1, 25)));
                    NextStage(p, () => p.Touch(2, 10));
                    NextStage(p, () => p.ToBase());
                    Assert.Equal(22, p.Running._Quests.PrimaryStage);
                    // Sets the kind-25 count so that the next kill finishes the stage.
                    p.Running._Quests.MobCountChange(25, 9);
                    NextStage(p, () => p.Kill(p.Live(1, 25)));
                    PickUp(p);

                    p.Until(() => p.View == Main.GameView.RunGame);
                    p.Frames(1);
                    Assert.Equal(3, p.Running._WorldNumber);
                    // World 3 starts at stage 25.
                    Assert.Equal(25, p.Running._Quests.PrimaryStage);
                    p.Until(() => p.Live(1, 27) != null);
                    // As with kind 25, the count is set so that one kill of kind 27 finishes the
                    // stage.
                    p.Running._Quests.MobCountChange(27, 29);
                    NextStage(p, () => p.Kill(p.Live(1, 27)));
                    DefendTheShip(p);
                    Fetch(p);
                    Fetch(p);
                    Fetch(p);
                    Assert.Equal(36, p.Running._Quests.PrimaryStage);
                    p.Until(() => p.Live(1, 30) != null, 10);
                    p.Kill(p.Live(1, 30));
                    // After the first kind-30 kill a second kind-30 boss appears; killing it
                    // finishes the stage.
                    p.Until(() => p.Live(1, 30) != null);
                    NextStage(p, () => p.Kill(p.Live(1, 30)));
                    PickUp(p);
                    p.Until(() => p.View == Main.GameView.GameEnd);
                    // The game ends on difficulty 2, and the high score keeps the final score.
                    Assert.Equal(2, p.Game.GameState.Difficulty);
                    Assert.Equal(p.Game.GameState.Score, p.Game.GlobalState.HighScore);
                    // Y leaves the end screen for the splash screen, and ToMenu goes on to the
                    // menu.
                    p.Press(Play.Y, () => p.View == Main.GameView.SplashScreen);
                    p.ToMenu();
                });
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }
    }
}
