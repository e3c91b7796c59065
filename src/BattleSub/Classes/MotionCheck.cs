/*
 * Resolves the submarine's contact with sea entities on each update and turns it into knock-back,
 * damage, quest progress and pickups. CheckMotionDirection walks se.Fish once. Hostile entities
 * (EntityType 1 with a nonzero TagInfo) go to a damage path, and the remaining visible entities go
 * to a pickup path; no entity can match both tests. Position, motion, bounce and the game objects
 * arrive by ref and are changed in place, so the caller sees the results. One private cooldown is
 * shared by all hostile hits and limits health loss, and after the loop any leftover bounce is fed
 * into MovingX and MovingY at up to 10 per call.
 */
using System;
using Microsoft.Xna.Framework;

namespace BattleSub.Classes
{
    class MotionCheck
    {
        /// <summary>
        /// Main game reference, used here only to build the pickup sound.
        /// </summary>
        private Main _RemGame;
        private Random _Rand;
        private LorbeRio.PlayMusic _Pickup;
        /// <summary>
        /// Damage cooldown. A hit sets it to 1 and each call subtracts Elapsed, so health drops
        /// again only after Elapsed adds up to at least 1. It also decides when the hurt animation
        /// ends.
        /// </summary>
        private double _LastHealthReduction = 0;

        public MotionCheck(Main G)
        {
            _RemGame = G;
            // Casting the tick count to Int32 gives a seed that changes between runs.
            _Rand = new Random((Int32)System.DateTime.Now.Ticks);
            _Pickup = new LorbeRio.PlayMusic(_RemGame, "Powerup\\Pickup");
        }

        /// <summary>
        /// Left, Top, Width and Height are not used for collision. They are only passed on to
        /// se.AddPod when a new pod is spawned.
        /// </summary>
        public void CheckMotionDirection(double Elapsed, ref float SubX, ref float SubY, ref float MovingX, ref float MovingY, ref SeaEnemies se, ref LorbeRio.SpriteEntity MainSub, ref int BounceX, ref int BounceY, ref CurrentGameState cs, ref FloatingNumbers fl, ref Quests q, ref LorbeRio.GlobalState g, int Left, int Top, int Width, int Height)
        {
            for (int i = 0; i < se.Fish.Count; i++)
            {
                if (se.Fish[i].Animation.IsVisible && se.Fish[i].TagInfo != 0)
                {
                    //So this is a double check, PLUS I need to reduce the health.
                    if (se.Fish[i].TagInfo != 2 && se.Fish[i].IsRemoving == false && se.Fish[i].EntityType ==1) 
                    {
                        //Collided, go back
                        //New way for TXY and LRX 
                        // Screen position of the entity: sub world offset minus entity offset plus
                        // the sub's draw location. The +4 here and the -8 on the far edges shrink
                        // the entity's box by 4 pixels on each side, so grazing contact does not
                        // count.
                        int TopY = (int)SubY - se.Fish[i].RelativeY + (int)MainSub.Animation.AnimationLocation.Y + 4;
                        int LeftX = (int)SubX - se.Fish[i].RelativeX + (int)MainSub.Animation.AnimationLocation.X + 4;

                        int height = MainSub.Animation.CurrentTexture.Height;
                        // During these stages the sub's hit box is stretched downward, presumably
                        // to cover a grabbing claw hanging below it. Stages 12 and 29 add 120
                        // pixels, and stages 15, 18, 32 and 35 add 68.
                        if (q.PrimaryStage == 12 || q.PrimaryStage == 29)
                            height += 120;


                        if (q.PrimaryStage == 15 || q.PrimaryStage == 32)
                            height += 68;

                        if (q.PrimaryStage == 18 || q.PrimaryStage == 35)
                            height += 68;




                            // The sub's box is in screen space at its draw location. Its height
                            // may be stretched by the stage rules above, while the entity's box is
                            // shrunk.
                            if ( se.Fish[i].Collides(
                            MainSub.Animation.AnimationLocation.X, MainSub.Animation.AnimationLocation.Y,
                            MainSub.Animation.CurrentTexture.Width + MainSub.Animation.AnimationLocation.X,
                            height + MainSub.Animation.AnimationLocation.Y,
                            LeftX, TopY,
                            LeftX + se.Fish[i].Animation.CurrentTexture.Width-8, TopY + se.Fish[i].Animation.CurrentTexture.Height-8)
                            )
                        {
                            // Knock the sub back opposite its motion at five times the speed. For
                            // example, MovingX 3 gives BounceX -15, which the code below spends 10
                            // and then 5.
                            BounceX = (int)(-(MovingX * 5));
                            BounceY = (int)(-(MovingY * 5));
                            // A stationary sub would get no knock-back, so it is pushed by the
                            // entity's own horizontal speed instead, truncated to int.
                            if (BounceX == 0 && BounceY == 0)
                            {
                                BounceX = (int)se.Fish[i].SpeedX;
                                BounceY = 0;
                            }
                            MovingX = 0;
                            // TagInfo 27 hits for 20 and shows animation Four. Every other hostile
                            // hits for 10.
                            if (se.Fish[i].EntityType == 1 && se.Fish[i].TagInfo==27)
                            {
                                MainSub.Animation.WhichAnimation = (LorbeRio.AnimationSequence.WhichAnimationToShow.Four);
                                // While the cooldown is running, the knock-back and the quest
                                // rollback still happen, but health is not lowered again.
                                if (_LastHealthReduction <= 0)
                                {
                                    cs.AdjustHealth(-20);
                                    fl.Add("-20", MainSub.RelativeX, MainSub.RelativeY, 1, Color.Red);
                                    _LastHealthReduction = 1;
                                }
                            }
                            else
                            {
                                if (_LastHealthReduction <= 0)
                                {
                                    cs.AdjustHealth(-10);
                                    fl.Add("-10", MainSub.RelativeX, MainSub.RelativeY, 1, Color.Red);
                                    _LastHealthReduction = 1;
                                }
                            }
                            // Any hostile hit during a claw stage knocks the quest back two
                            // stages, for example 12 to 10.
                            if (q.PrimaryStage == 12)
                            {
                                q.PrimaryStage = 10;
                                fl.Add("Claw Destoyed", MainSub.RelativeX, MainSub.RelativeY, 1, Color.Red);
                            }
                            // None of the lowered stages matches a later test here, so one hit
                            // drops the quest by exactly two stages. After the drop, continued
                            // contact no longer matches any of these tests.
                            if (q.PrimaryStage == 15)
                            {
                                q.PrimaryStage = 13;
                                fl.Add("Claw Destoyed", MainSub.RelativeX, MainSub.RelativeY, 1, Color.Red);
                            }
                            if (q.PrimaryStage == 18)
                            {
                                q.PrimaryStage = 16;
                                fl.Add("Claw Destoyed", MainSub.RelativeX, MainSub.RelativeY, 1, Color.Red);
                            }
                            //The 2's
                            if (q.PrimaryStage == 29)
                            {
                                q.PrimaryStage = 27;
                                fl.Add("Claw Destoyed", MainSub.RelativeX, MainSub.RelativeY, 1, Color.Red);
                            }
                            if (q.PrimaryStage == 32)
                            {
                                q.PrimaryStage = 30;
                                fl.Add("Claw Destoyed", MainSub.RelativeX, MainSub.RelativeY, 1, Color.Red);
                            }
                            if (q.PrimaryStage == 35)
                            {
                                q.PrimaryStage = 33;
                                fl.Add("Claw Destoyed", MainSub.RelativeX, MainSub.RelativeY, 1, Color.Red);
                            }
                            
                            
                            
                        }
                    }
                }
                // True only when TagInfo is 0 or EntityType is 2 or more. That is the exact
                // opposite of the hostile test's TagInfo and EntityType part, so hostiles never
                // reach the pickup code.
                if (se.Fish[i].Animation.IsVisible && !(se.Fish[i].TagInfo !=0 && se.Fish[i].EntityType<2))
                {
                    //Some items are important, and can't be avoided.
                    //New way for TXY and LRX 
                    int TopY = (int)SubY - se.Fish[i].RelativeY + (int)MainSub.Animation.AnimationLocation.Y;
                    int LeftX = (int)SubX - se.Fish[i].RelativeX + (int)MainSub.Animation.AnimationLocation.X;

                    if (se.Fish[i].Collides(
                        MainSub.Animation.AnimationLocation.X, MainSub.Animation.AnimationLocation.Y,
                        MainSub.Animation.CurrentTexture.Width + MainSub.Animation.AnimationLocation.X, MainSub.Animation.CurrentTexture.Height + MainSub.Animation.AnimationLocation.Y,
                        LeftX, TopY,
                        LeftX + se.Fish[i].Animation.CurrentTexture.Width, TopY + se.Fish[i].Animation.CurrentTexture.Height)
                        )
                    {
                        // Next(4) gives 0 to 3, and 3 is folded into 1. The result is health (1)
                        // half the time, oxygen (0) a quarter, and a torpedo (2) a quarter.
                        int Items = _Rand.Next(4);
                        
                        if (Items > 2)
                            Items = 1;
                        


                        // Only advances the quest at the listed stages. The continue skips the
                        // hide and sound below, so the item stays visible and can trigger again.
                        if (se.Fish[i].EntityType == 2 && se.Fish[i].TagInfo==34)
                        {

                            //Try to increment both at same time.
                            if (q.PrimaryStage == 11 || q.PrimaryStage==14 || q.PrimaryStage==17 || q.PrimaryStage==28 || q.PrimaryStage==31 || q.PrimaryStage==34)
                            {
                                // For example, stage 11 becomes 12, one of the stages where the
                                // hit box is stretched and a hostile hit sends the quest back to
                                // 10.
                                fl.Add("Primary complete", MainSub.RelativeX, MainSub.RelativeY, 1, Color.White);
                                cs.AdjustScore(100);
                                q.PrimaryStage += 1;
                            }

                            continue;
                        }

                        // Any EntityType 2 item without a special tag below falls through to +50
                        // oxygen.
                        if(se.Fish[i].EntityType==2)
                            Items=4;

                        //Is it the pod?
                        if (se.Fish[i].EntityType == 2 && se.Fish[i].TagInfo==10)
                        {
                            // Minus one matches none of the reward branches below, so the pod
                            // gives only its quest and score effects.
                            Items = -1;
                            q.PrimaryStage += 1;
                            fl.Add("Primary complete", MainSub.RelativeX, MainSub.RelativeY, 1, Color.White);
                            cs.AdjustScore(100);
                        }

                        if (se.Fish[i].EntityType == 2 && se.Fish[i].TagInfo == 3)
                        {
                            Items = -1;
                            q.PrimaryStage += 1;
                            fl.Add("Primary complete", MainSub.RelativeX, MainSub.RelativeY, 1, Color.White);
                            cs.AdjustScore(100);
                            //Make sure horn shows as true
                            cs.Horn = 1;
                            if (q.PrimaryStage == 11 || q.PrimaryStage == 14 || q.PrimaryStage == 17 ||
                                q.PrimaryStage == 28 || q.PrimaryStage == 31 || q.PrimaryStage == 34)
                                cs.Horn = 0;

                            //Oh ho ho!  I need to start the stirring for the next one's pod.
                            if (q.PrimaryStage == 11 || q.PrimaryStage==28)
                            {
                                // Stages 11 and 28 both spawn pod 11, and 14/31 and 17/34 pair up
                                // the same way, so the second round of stages reuses the first
                                // round's pods.
                                se.AddPod(Left, Top, Width, Height, 11);
                            }
                            if (q.PrimaryStage == 14 || q.PrimaryStage == 31)
                            {
                                se.AddPod(Left, Top, Width, Height, 14);
                            }
                            if (q.PrimaryStage == 17 || q.PrimaryStage ==34)
                            {
                                se.AddPod(Left, Top, Width, Height, 17);
                            }
                        }

                        //Is it the gold Pod?
                        if (se.Fish[i].EntityType == 2 && se.Fish[i].TagInfo == 2)
                        {
                            Items = -1;
                            // Next(15) gives 0 to 14, so the reward is 7 to 21 gold. For example,
                            // a roll of 14 gives 21.
                            int theGold = _Rand.Next(15) + 7;
                            fl.Add(theGold.ToString() + " gold!", MainSub.RelativeX, MainSub.RelativeY, 1, Color.White);
                            cs.AdjustScore(100);
                            g.Gold += theGold;
                        }

                        //Gold bar
                        if (se.Fish[i].EntityType == 2 && se.Fish[i].TagInfo == 4)
                        {
                            Items = -1;
                            fl.Add("Quest item", MainSub.RelativeX, MainSub.RelativeY, 1, Color.Yellow);
                            q.PickedUp(4);
                        }
                        //Cabinet
                        if (se.Fish[i].EntityType == 2 && se.Fish[i].TagInfo == 5)
                        {
                            Items = -1;
                            fl.Add("Quest item", MainSub.RelativeX, MainSub.RelativeY, 1, Color.Yellow);
                            q.PickedUp(5);
                        }
                        //Statue
                        if (se.Fish[i].EntityType == 2 && se.Fish[i].TagInfo == 6)
                        {
                            Items = -1;
                            fl.Add("Quest item", MainSub.RelativeX, MainSub.RelativeY, 1, Color.Yellow);
                            q.PickedUp(6);
                        }

                        if (Items == 1)
                        {
                            cs.AdjustHealth(100);
                            fl.Add("+100 Health", MainSub.RelativeX, MainSub.RelativeY, 1, Color.Red);
                        }
                        if (Items == 0)
                        {
                            cs.AddOxygen(100);
                            fl.Add("+100 Oxygen", MainSub.RelativeX, MainSub.RelativeY, 1, Color.White);
                        }
                        if (Items == 4)
                        {
                            cs.AddOxygen(50);
                            fl.Add("+50 Oxygen", MainSub.RelativeX, MainSub.RelativeY, 1, Color.White);
                        }
                        if (Items == 2)
                        {
                            cs.Shots += 1;
                            // Torpedoes are capped at 3, so picking one up at 3 leaves the count
                            // at 3.
                            if (cs.Shots > 3)
                                cs.Shots = 3;
                            fl.Add("+1 Torpedo", MainSub.RelativeX, MainSub.RelativeY, 1, Color.Yellow);
                        }
                        //Remove the "thing""
                        se.Fish[i].Animation.IsVisible = false;
                        // Hiding the entity keeps it from being collected again, because both
                        // paths require IsVisible.
                        PlayPickup();

                    }
                }
            }
            // Runs once per call, not once per hit, so overlapping several hostiles does not speed
            // up the cooldown.
            if (_LastHealthReduction > 0)
                _LastHealthReduction -= Elapsed;


            //If my Health reduction is done, then let's bring back regular.
            if (_LastHealthReduction <= 0 && MainSub.Animation.WhichAnimation == LorbeRio.AnimationSequence.WhichAnimationToShow.Four)
                MainSub.Animation.WhichAnimation = LorbeRio.AnimationSequence.WhichAnimationToShow.Normal;


            // This runs on every call, even without a new hit, because Bounce persists in the
            // caller. For example, BounceY 25 adds 10, then 10, then 5 to MovingY over three
            // calls.
            if (BounceX < 0)
            {
                MovingX -= Math.Min(10, -BounceX);
                BounceX += 10;
                // Clamping to zero keeps the opposite-sign block below from also running in the
                // same call.
                if (BounceX > 0)
                    BounceX = 0;
            }
            if (BounceX > 0)
            {
                MovingX += Math.Min(10, BounceX);
                BounceX -= 10;
                if (BounceX < 0)
                    BounceX = 0;
            }

            if (BounceY < 0)
            {
                MovingY -= Math.Min(10, -BounceY);
                BounceY += 10;
                if (BounceY > 0)
                    BounceY = 0;
            }
            if (BounceY > 0)
            {
                MovingY += Math.Min(10, BounceY);
                BounceY -= 10;
                if (BounceY < 0)
                    BounceY = 0;
            }
        }

        public void PlayPickup()
        {
            // A pickup made while the sound is still playing does not restart it.
            if (!_Pickup.IsPlaying())
            {
                _Pickup.ChangeVolume(.5f);
                _Pickup.Play();
            }
        }
    }
}
