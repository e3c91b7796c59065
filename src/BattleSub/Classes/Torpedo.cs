/*
 * Manages player and enemy torpedoes: pooling their sprites, firing, moving them each frame,
 * resolving hits and drawing them. The fire methods take a hidden sprite from a pool and set its
 * start in relative world coordinates, and TagInfo keeps the launch X so Update can retire a
 * torpedo after 1000 units of travel. Update first moves player torpedoes and tests them against
 * sea enemies, applying damage, score, floating labels, quest kills and item drops. It then moves
 * enemy torpedoes and tests them against the sub and the battleship. Draw converts relative
 * positions to screen positions and writes them into each sprite's AnimationLocation before
 * drawing it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorbeRio;

namespace BattleSub.Classes
{
    class Torpedo
    {
        private Main _RemGame;
        private Random _Rand;

        private Texture2D _Torpedo;
        private Texture2D _FireTorpedo;
        /// <summary>
        /// Pool of player torpedo sprites: entries are hidden rather than removed, and GetNewSprite
        /// hands them out again.
        /// </summary>
        internal List<LorbeRio.SpriteEntity> _MyTorpedos;
        private List<LorbeRio.SpriteEntity> _EnemyTorpedos;
        private PlayMusic _TorpedoSound;
        private PlayMusic _ExplosionSound;
        private PlayMusic _SquirtingSound;
        private Texture2D _Explosion;
        /// <summary>
        /// Set when a player torpedo kills a fish, to the fish's relative position less half its
        /// texture size. Update also uses this value as the spot for item drops.
        /// </summary>
        public int LastKillRelativeX { get; set; }
        public int LastKillRelativeY { get; set; }

        public Torpedo(Main G)
        {
            _RemGame = G;
            _Rand = new Random((int)DateTime.Now.Ticks);
            _MyTorpedos = new List<SpriteEntity>();
            _EnemyTorpedos = new List<SpriteEntity>();
            _Torpedo = _RemGame.Content.Load<Texture2D>("Weapons\\Torpedo");
            _FireTorpedo = _RemGame.Content.Load<Texture2D>("Weapons\\FireTorpedo");
            _TorpedoSound = new PlayMusic(_RemGame, "Weapons\\TorpedoSnd6");
            _ExplosionSound = new PlayMusic(_RemGame, "Weapons\\Explosion");
            _SquirtingSound = new PlayMusic(_RemGame, "Weapons\\Squirting1");
            _Explosion = _RemGame.Content.Load<Texture2D>("Weapons\\Explode"); 
        }

        public void Clear()
        {
            // Builds new lists instead of clearing the old ones, so a list obtained earlier
            // through EnemyTorpedo still holds its old sprites.
            _MyTorpedos = new List<SpriteEntity>();
            _EnemyTorpedos = new List<SpriteEntity>();
        }

        /// <summary>
        /// Returns the first hidden sprite, or appends and returns a new one. The caller must set
        /// IsVisible to true before the next call, or that call returns the same sprite again.
        /// </summary>
        public SpriteEntity GetNewSprite(List<SpriteEntity> _These)
        {
            // Just finds an old one that is not being used
            for (int b = 0; b < _These.Count; b++)
            {
                if (!_These[b].Animation.IsVisible) return _These[b];
            }
            // ... if none found then create a new one
            SpriteEntity s = new SpriteEntity();
            _These.Add(s);
            return s;
        }

        /// <summary>
        /// Linear search that returns the first sprite with a matching ID, or null if none matches.
        /// </summary>
        public SpriteEntity FindTorpedo(string ID, List<SpriteEntity> _These)
        {
            // Finds the torpedo with the given ID
            foreach (SpriteEntity ss in _These)
            {
                if (ss.ID == ID) return ss;
            }
            return null;
        }

        public Texture2D TorpedoTexture
        {
            get { return _Torpedo; }
        }

        public List<SpriteEntity> EnemyTorpedo { get { return _EnemyTorpedos; } set { _EnemyTorpedos = value; } }

        /// <summary>
        /// Shots picks how many of three torpedoes to launch: top, middle and bottom. The bubble
        /// sound plays even when Shots is 0 and nothing is fired.
        /// </summary>
        public void FireTorpedo(float x, float y, float Speed, int relX, int relY, int Shots)
        {
            PlaySmallBubble();
            SpriteEntity sprite;

            if (Shots >= 1)
            {
                // Top of Sub
                sprite = GetNewSprite(_MyTorpedos);
                sprite.Animation.IsVisible = true;
                sprite.Animation.BackTexture = _Torpedo;
                sprite.SpeedX = Speed;
                if (sprite.SpeedX < 0)
                {
                    sprite.Animation.CurrentEffect = SpriteEffects.FlipHorizontally;
                    // relX itself is changed here, so when the speed is negative the second and
                    // third torpedoes below also start 50 units over.
                    relX = relX - 50;
                }
                else
                {
                    sprite.Animation.CurrentEffect = SpriteEffects.None;
                }
                sprite.Animation.AnimationLocation = new Vector2(x, y);
                sprite.RelativeX = relX;
                sprite.RelativeY = relY - 40; // Top of Sub
                // TagInfo keeps the launch X, and Update hides the torpedo once |RelativeX -
                // TagInfo| exceeds 1000.
                sprite.TagInfo = relX;
                sprite.EntityType = 3; // Type 3 is the player wepaon. 
            }

            // The middle and bottom torpedoes fire only while relY is below 2180. For example,
            // relY 2000 with Shots 3 launches three torpedoes, while relY 2200 launches only the
            // top one.
            if (relY < (3130 - 750) - 200)
            {
                if (Shots >= 2)
                {
                    sprite = GetNewSprite(_MyTorpedos);
                    sprite.Animation.IsVisible = true;
                    sprite.Animation.BackTexture = _Torpedo;
                    sprite.SpeedX = Speed;
                    if (sprite.SpeedX < 0)
                    {
                        sprite.Animation.CurrentEffect = SpriteEffects.FlipHorizontally;
                    }
                    else
                    {
                        sprite.Animation.CurrentEffect = SpriteEffects.None;
                    }
                    sprite.Animation.AnimationLocation = new Vector2(x, y);
                    sprite.RelativeX = relX;
                    // Offsets of 40, 20 and 0 below relY stack the three torpedoes. A smaller
                    // RelativeY draws lower on screen, because Top is SubY minus RelativeY.
                    sprite.RelativeY = relY - 20; // Middle of Sub
                    sprite.TagInfo = relX;
                    sprite.EntityType = 3; // Type 3 is the player wepaon. 
                }

                if (Shots >= 3)
                {
                    // Bottom of Sub
                    sprite = GetNewSprite(_MyTorpedos);
                    sprite.Animation.IsVisible = true;
                    sprite.Animation.BackTexture = _Torpedo;
                    sprite.SpeedX = Speed;
                    if (sprite.SpeedX < 0)
                    {
                        sprite.Animation.CurrentEffect = SpriteEffects.FlipHorizontally;
                    }
                    else
                    {
                        sprite.Animation.CurrentEffect = SpriteEffects.None;
                    }
                    sprite.Animation.AnimationLocation = new Vector2(x, y);
                    sprite.RelativeX = relX;
                    sprite.RelativeY = relY; // Bottom of Sub
                    sprite.TagInfo = relX;
                    sprite.EntityType = 3; // Type 3 is the player wepaon.
                }

            }
        }

        /// <summary>
        /// Fires one torpedo from the enemy pool, starting 50 below relY. EntityType 3 matters
        /// because Update counts a hit on the sub only for that type.
        /// </summary>
        public void FireEnemyTorpedo(float x, float y, float Speed, int relX, int relY)
        {
            PlaySmallBubble();
            SpriteEntity sprite = GetNewSprite(_EnemyTorpedos);
            sprite.Animation.IsVisible = true;
            sprite.Animation.BackTexture = _Torpedo;
            sprite.SpeedX = Speed;
            if (sprite.SpeedX < 0)
            {
                sprite.Animation.CurrentEffect = SpriteEffects.FlipHorizontally;
                relX = relX - 50;
            }
            else
            {
                sprite.Animation.CurrentEffect = SpriteEffects.None;
            }
            sprite.Animation.AnimationLocation = new Vector2(x, y);
            sprite.RelativeX = relX;
            sprite.RelativeY = relY - 50;
            sprite.TagInfo = relX;
            sprite.EntityType = 3;
        }

        /// <summary>
        /// Movement is SpeedX units per call, not scaled by elapsed time, so torpedo speed depends
        /// on frame rate.
        /// </summary>
        public void Update(double ElapsedTime, int Left, int Top, int Width, int Height, SeaEnemies se, 
            SpriteEntity _Sub, ref CurrentGameState gs, int SubX, int SubY, ref FloatingNumbers fl, ref Quests q, ref Battleship bs,
            ref LevelChange lvl)
        {
            for (int b = 0; b < _MyTorpedos.Count; b++)
            {
                if (_MyTorpedos[b].Animation.IsVisible)
                {
                    // The cast truncates toward zero: 7.8 moves 7 and -7.8 moves -7, and a speed
                    // under 1 never moves.
                    int move = (int)_MyTorpedos[b].SpeedX;
                    _MyTorpedos[b].AdjustRelativeX(move);

                    if (Math.Abs(_MyTorpedos[b].RelativeX - _MyTorpedos[b].TagInfo) > 1000)
                        _MyTorpedos[b].Animation.IsVisible = false;
                    else
                    {
                        // See if it hits an enemy
                        for (int c = 0; c < se.Fish.Count; c++)
                        {
                            // Only visible fish of EntityType 1 can be hit, and fish with TagInfo
                            // 2 or already being removed are skipped.
                            if ((se.Fish[c].Animation.IsVisible) && (se.Fish[c].EntityType == 1))
                            {

                                if ((se.Fish[c].TagInfo != 2) && (!se.Fish[c].IsRemoving) && (_MyTorpedos[b].Animation.IsVisible))
                                {
                                    // Test collision for each fish
                                    // Both boxes go through the same world-to-screen shift (SubX
                                    // minus RelativeX plus the sub's screen X), so the overlap
                                    // test is consistent whatever that offset is.
                                    int y1 = SubY - se.Fish[c].RelativeY + (int)_Sub.Animation.AnimationLocation.Y;
                                    int x1 = SubX - se.Fish[c].RelativeX + (int)_Sub.Animation.AnimationLocation.X;

                                    int y = SubY - _MyTorpedos[b].RelativeY + (int)_Sub.Animation.AnimationLocation.Y;
                                    int x = SubX - _MyTorpedos[b].RelativeX + (int)_Sub.Animation.AnimationLocation.X;
                                    if (se.Fish[c].Collides(x1, y1, x1 + se.Fish[c].Animation.CurrentTexture.Width, y1 + se.Fish[c].Animation.CurrentTexture.Height,
                                        x, y, x + _MyTorpedos[b].Animation.CurrentTexture.Width, y + _MyTorpedos[b].Animation.CurrentTexture.Height))
                                    {
                                        // Each hit takes one health point.
                                        se.Fish[c].Health -= 1;
                                        if (se.Fish[c].Health <= 0)
                                        {
                                            se.Fish[c].IsRemoving = true;
                                            se.Fish[c].LastChanged = 3;
                                            // On a kill the fish is marked for removal, the score
                                            // rises by 50, a yellow "+50" label appears at the
                                            // torpedo, and the quest is credited with the fish's
                                            // TagInfo.
                                            gs.AdjustScore(50);
                                            fl.Add("+50", _MyTorpedos[b].RelativeX, _MyTorpedos[b].RelativeY, 1, Color.Yellow);
                                            q.AddKill(se.Fish[c].TagInfo);
                                            // Fish with TagInfo 3, 4, 21, 22 or 30 get the
                                            // explosion overlay and sound, and every other kill
                                            // plays the squirting sound.
                                            if ((se.Fish[c].TagInfo == 3) || (se.Fish[c].TagInfo == 4) || (se.Fish[c].TagInfo == 21) || (se.Fish[c].TagInfo == 22) || (se.Fish[c].TagInfo == 30))
                                            {
                                                se.Fish[c].Animation.OverlayTexture = _Explosion;
                                                PlayExplosion();
                                            }
                                            else
                                                PlaySquirting();
                                            // For example, a fish at RelativeX 1200 with a
                                            // 64-pixel-wide texture gives 1168.
                                            LastKillRelativeX = se.Fish[c].RelativeX - (se.Fish[c].Animation.CurrentTexture.Width /2);
                                            LastKillRelativeY = se.Fish[c].RelativeY - (se.Fish[c].Animation.CurrentTexture.Height /2);
                                            // Shrapnel Drop
                                            if ((q.PrimaryStage == 5) && (se.Fish[c].TagInfo == 5))
                                            {
                                                se.AddShrapnelDrop(LastKillRelativeX, LastKillRelativeY);
                                            }
                                                
                                            // Check if the quest is on an item that should drop after its been killed
                                            if ((q.PrimaryStage == 19) && (se.Fish[c].TagInfo == 25) && (se.Fish[c].EntityType == 1))
                                            {
                                                // Add the black box
                                                se.AddBlackBox(LastKillRelativeX, LastKillRelativeY);
                                                // Advancing the stage means a later kill of the same
                                                // kind fails the stage 19 test, so the black box
                                                // drops only once.
                                                q.PrimaryStage = q.PrimaryStage + 1;
                                            }
                                        }
                                        else
                                        {
                                            // Increase the speed
                                            if ((se.Fish[c].Health <= 3) && ((se.Fish[c].TagInfo == 23) || (se.Fish[c].TagInfo == 24)))
                                            {
                                                // Turn the enemy shark around unless he is showing his second animation
                                                if (se.Fish[c].Animation.WhichAnimation != AnimationSequence.WhichAnimationToShow.Two)
                                                    se.Fish[c].SpeedX = -se.Fish[c].SpeedX;
                                            }

                                            // Turn towards the torpedo
                                            if (se.Fish[c].TagInfo == 30)
                                            {
                                                // Compares the screen left edges of the fish and the
                                                // torpedo, and reverses a TagInfo 30 fish that faces
                                                // away from the torpedo so it heads toward it.
                                                if ((se.Fish[c].Animation.CurrentEffect == SpriteEffects.None) && (x1 < x))
                                                    se.Fish[c].SpeedX = -se.Fish[c].SpeedX;
                                                if ((se.Fish[c].Animation.CurrentEffect == SpriteEffects.FlipHorizontally) && (x1 > x))
                                                    se.Fish[c].SpeedX = -se.Fish[c].SpeedX;
                                            }

                                        }

                                        // The torpedo is spent on any hit, lethal or not, and the
                                        // break stops it from damaging a second fish.
                                        _MyTorpedos[b].Animation.IsVisible = false;

                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            for (int b = 0; b < _EnemyTorpedos.Count; b++)
            {
                if (_EnemyTorpedos[b].Animation.IsVisible)
                {
                    int move = (int)_EnemyTorpedos[b].SpeedX;
                    _EnemyTorpedos[b].AdjustRelativeX(move);

                    if (Math.Abs(_EnemyTorpedos[b].RelativeX - _EnemyTorpedos[b].TagInfo) > 1000)
                        _EnemyTorpedos[b].Animation.IsVisible = false;
                    else
                    {
                        // Test for a hit against the sub
                        int y1 = SubY - _Sub.RelativeY + (int)_Sub.Animation.AnimationLocation.Y;
                        int x1 = SubX - _Sub.RelativeX + (int)_Sub.Animation.AnimationLocation.X;

                        int y = SubY - _EnemyTorpedos[b].RelativeY + (int)_Sub.Animation.AnimationLocation.Y;
                        int x = SubX - _EnemyTorpedos[b].RelativeX + (int)_Sub.Animation.AnimationLocation.X;
                        // The sub's own relative position goes through the same shift as the
                        // torpedo's, so the overlap test does not depend on the screen offset.
                        if (_Sub.Collides(x1, y1, x1 + _Sub.Animation.CurrentTexture.Width, y1 + _Sub.Animation.CurrentTexture.Height,
                            x, y, x + _EnemyTorpedos[b].Animation.CurrentTexture.Width, y + _EnemyTorpedos[b].Animation.CurrentTexture.Height)
                            && _EnemyTorpedos[b].EntityType == 3)
                        {
                            // Hit the sub!
                            gs.AdjustHealth(-10);
                            fl.Add("-10", _EnemyTorpedos[b].RelativeX, _EnemyTorpedos[b].RelativeY, 1, Color.Red);
                            _EnemyTorpedos[b].Animation.IsVisible = false;
                            // Returning ends the whole call, so torpedoes after this one in the
                            // list are not moved or tested until the next Update.
                            return;
                        }

                        // Test for a hit against the Battleship
                        y1 = SubY - bs.SpriteBattleship.RelativeY + (int)_Sub.Animation.AnimationLocation.Y;
                        x1 = SubX - bs.SpriteBattleship.RelativeX + (int)_Sub.Animation.AnimationLocation.X;
                        // Reuses the torpedo's x and y from above; only the target box changes to
                        // the battleship.
                        if (_Sub.Collides(x1, y1, x1 + bs.SpriteBattleship.Animation.CurrentTexture.Width, y1 + bs.SpriteBattleship.Animation.CurrentTexture.Height,
                            x, y, x + _EnemyTorpedos[b].Animation.CurrentTexture.Width, y + _EnemyTorpedos[b].Animation.CurrentTexture.Height))
                        {
                            // Hit the battleship!
                            bs.DecreaseBattleshipHealth();
                            // Damage always applies, but the message, its position and the buzzer
                            // are set only when lvl.MessageTimer is zero or below.
                            if (lvl.MessageTimer <= 0)
                            {
                                lvl.Message = "Ship has been hit!";
                                lvl.MessageLeft = 310;
                                bs.PlayBuzzer();
                            }
                            _EnemyTorpedos[b].Animation.IsVisible = false;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Puts the explosion overlay on the given sprite and plays the explosion sound, without
        /// changing the sprite's visibility.
        /// </summary>
        public void AddExplosion(ref SpriteEntity _Mob)
        {
            _Mob.Animation.OverlayTexture = _Explosion;
            PlayExplosion();
        }

        /// <summary>
        /// Stops the sound first because PlayMusic.Play only starts a stopped sound. Each launch
        /// therefore restarts the bubble sound from the start.
        /// </summary>
        public void PlaySmallBubble() 
        {
            if (_TorpedoSound.IsPlaying())
                _TorpedoSound.Stop();

            _TorpedoSound.Play();

        }
        /// <summary>
        /// These two do not restart: a second kill while the sound still plays adds no new sound.
        /// </summary>
        public void PlayExplosion() { if (!_ExplosionSound.IsPlaying()) _ExplosionSound.Play(); }
        public void PlaySquirting() { if (!_SquirtingSound.IsPlaying()) _SquirtingSound.Play(); }

        public void DrawTorpedoIcon(ref SpriteBatch sb, int X, int Y)
        {
            // White tint with alpha 150 of 255, so the icon draws partly see-through.
            Color c = new Color(255, 255, 255, 150);
            sb.Draw(_FireTorpedo, new Vector2(X, Y), c);
        }

        public void Draw(ref SpriteBatch sb, int SubX, int SubY, SpriteEntity _Sub)
        {
            foreach (SpriteEntity s in _MyTorpedos)
            {
                if (s.Animation.IsVisible)
                {
                    // Player torpedoes use fixed offsets of 340 and 200. Enemy torpedoes and all
                    // hit tests use the sub's screen location instead.
                    int Top = SubY - s.RelativeY + 200;
                    int Left = SubX - s.RelativeX + 340;
                    if ((Left > -100) && (Left <= 900))
                        if ((Top > -100) && (Top <= 580))
                        {
                            // Overwrites the launch location with the screen position; Update
                            // ignores AnimationLocation and works from RelativeX and RelativeY.
                            s.Animation.AnimationLocation = new Vector2(Left, Top);
                            s.Animation.Draw(ref sb, Vector2.Zero, 1f);
                        }
                }
            }
        
            foreach (SpriteEntity s in _EnemyTorpedos)
            {
                if (s.Animation.IsVisible)
                {
                    int Top = SubY - s.RelativeY + (int)_Sub.Animation.AnimationLocation.Y;
                    int Left = SubX - s.RelativeX + (int)_Sub.Animation.AnimationLocation.X;
                    if ((Left > -100) && (Left <= 900))
                        if ((Top > -100) && (Top <= 580))
                        {
                            s.Animation.AnimationLocation = new Vector2(Left, Top);
                            s.Animation.Draw(ref sb, Vector2.Zero, 1f);
                        }
                }
            }

        }
    }
}
