/*
 * Shows short-lived text labels, such as the "+50" and "-10" score changes, that drift upward from
 * where they were added and disappear after a set time. Add reuses a hidden entry before growing
 * the list. Update counts every entry's time down and moves it each frame. Draw turns each visible
 * entry's relative position into a screen position with the same sub-based offset the torpedo hit
 * tests use, and skips entries outside the screen bounds.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorbeRio;

namespace BattleSub.Classes
{
    class FloatingNumbers
    {
        #region Fields
        private Main _RemGame;
        private Random _Rand;
        private List<EachFloatingNumber> _Floating;
        private SpriteFont _Normal;
        #endregion // Fields

        #region Methods
        public FloatingNumbers(Main G)
        {
            _RemGame = G;
            _Rand = new Random((int)DateTime.Now.Ticks);
            _Floating = new List<EachFloatingNumber>();
            _Normal = _RemGame.Content.Load<SpriteFont>("Normal");
        }

        public void Clear()
        {
            _Floating.Clear();
        }

        /// <summary>
        /// Reuses the first hidden entry, so the list only grows when every existing label is still
        /// showing. X and Y are in the same relative space as the sprites' RelativeX and RelativeY.
        /// </summary>
        public void Add(string Txt, int X, int Y, double Left, Color c)
        {
            // Find one that is not visible
            foreach (EachFloatingNumber e in _Floating)
            {
                if (!e.IsVisible) {
                    e.Text = Txt;
                    e.RelativeX = X;
                    e.RelativeY = Y;
                    e.TimeLeft = Left;
                    e.TextColor = c;
                    e.IsVisible = true;
                    return;
                }
            }
            // if not create one
            _Floating.Add(new EachFloatingNumber(Txt, X, Y, Left, c));
        }

        public void Update(GameTime gameTime)
        {
            foreach (EachFloatingNumber e in _Floating)
            {
                // Hidden entries keep counting down and moving too, which is harmless because Add
                // resets every field when it reuses one.
                e.TimeLeft -= gameTime.ElapsedGameTime.TotalSeconds;
                e.RelativeY += 1;
                if (e.TimeLeft <= 0)
                {
                    e.IsVisible = false;
                }
            }
        }

        public void Draw(ref SpriteBatch sp, GameTime gameTime, int SubX, int SubY, SpriteEntity _Sub)
        {
            foreach (EachFloatingNumber e in _Floating)
            {
                if (e.IsVisible)
                {
                    // Top is SubY minus RelativeY plus the sub's screen Y, so the +1 per frame
                    // above lifts the text one pixel per frame. For example, with SubY 500,
                    // RelativeY 450 and the sub at screen Y 200, Top is 250, and 30 frames later
                    // it is 220.
                    int Top = SubY - e.RelativeY + (int)_Sub.Animation.AnimationLocation.Y;
                    int Left = SubX - e.RelativeX + (int)_Sub.Animation.AnimationLocation.X;
                    // Only labels with Left in (-100, 900] and Top in (-100, 580] are drawn.
                    if ((Left > -100) && (Left <= 900))
                        if ((Top > -100) && (Top <= 580))
                            sp.DrawString(_Normal, e.Text, new Vector2(Left, Top), e.TextColor);
                
                }
            }
        }
        #endregion // Methods
    }
}
