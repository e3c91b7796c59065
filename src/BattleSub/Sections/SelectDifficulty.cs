/*
 * Runs the difficulty-selection screen and its three help pages over a randomly chosen, slowly
 * drifting ocean backdrop made of four stacked layers. LoadGraphics must run before Draw, since it
 * creates the sprite batch and loads every texture; on the first run it also opens the help pages
 * and clears the global first-time flag. Update counts down a fade value, moves the backdrop, and
 * once the fade is low enough reads the gamepad: A or Start, B and X pass difficulty 0, 1 or 2 to
 * the game and start it, and Y opens help. Draw paints the layers, the current view and a blinking
 * prompt, then a full-screen overlay whose alpha is the fade value.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BattleSub.Sections
{
    /// <summary>
    /// This is a game component that implements IUpdateable.
    /// </summary>
    public class SelectDifficulty : Microsoft.Xna.Framework.DrawableGameComponent
    {
        /// <summary>
        /// DifficultyMode shows the menu, and Update steps through the other values in the listed
        /// order, from Help3 back to DifficultyMode.
        /// </summary>
        public enum HelpView { DifficultyMode, Help1, Help2, Help3 } ;
        
        
        // Graphics
        SpriteBatch spriteBatch;
        Texture2D _Background1, _Background2, _Background3, _Background4;
        Texture2D _TextEasy, _TextNormal, _TextDifficult, _TextBox, _TextHelp;
        Texture2D _HelpScreen1, _HelpScreen2, _HelpScreen3;
        Texture2D _BackgroundBlackTransparency;

        /// <summary>
        /// Vertical scroll offset in pixels, held by Update between 0 and three screen heights.
        /// </summary>
        double _BackgroundY = 0;
        /// <summary>
        /// Pixels moved per drift step. It starts at 15 and becomes 10 to 24 after each reversal.
        /// It is forced to 1 while a help page shows, and it stays at 1 after returning to the menu
        /// until the next reversal or boundary hit.
        /// </summary>
        double _DriftSpeed = 15;
        /// <summary>
        /// Seconds gathered toward the next 0.03 s drift step.
        /// </summary>
        double _DriftBackground = 0;
        bool _IsDriftingUp = true;

        private Main _RemGame;

        private double _Delay = 2;
        /// <summary>
        /// Counts down by 4 per Update from 255. It is also the overlay alpha and the input gate.
        /// From 255 it reaches 75 after 45 updates and -1 after 64.
        /// </summary>
        private float _PercentFade = 255;
        private System.Random _Rand;
        private double _Blink = 0;
        private bool _IsOn = true;

        private Microsoft.Xna.Framework.Graphics.SpriteFont _Normal;

        private HelpView _HelpView = HelpView.DifficultyMode;

        public SelectDifficulty(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            _RemGame = (Main)game;
            
            _Rand = new Random((int) System.DateTime.Now.Ticks);
        }

        /// <summary>
        /// Allows the game component to perform any initialization it needs to before starting
        /// to run.  This is where it can query for any required services and load content.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// True only while the menu is shown and false on any help page.
        /// </summary>
        public bool TabBack
        {
            get
            {
                if (_HelpView == HelpView.DifficultyMode)
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// Returns to the menu and restarts the fade, so input is ignored again for 45 updates.
        /// </summary>
        public void SelectScreen()
        {
            _PercentFade = 255f;
            _HelpView = HelpView.DifficultyMode;
        }
        /// <summary>
        /// Restores the fade but leaves the current view as it is.
        /// </summary>
        public void ResetEverything()
        {
            _Delay = 2;
            _PercentFade = 255;
        }
        public void LoadGraphics()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Next(5) yields 0 to 4, so the stage is 1 to 5 and the clamps below never change it.
            int RandomStage = _Rand.Next(5) + 1;

            if (RandomStage < 1)
                RandomStage = 1;
            if (RandomStage > 5)
                RandomStage = 5;

            // Stage 3, for example, loads "World1\\Ocean1_3", and the other three layers use the
            // same suffix, so all four layers come from one set.
            _Background1 = _RemGame.Content.Load<Texture2D>("World1\\Ocean1_" + RandomStage);
            _Background2 = _RemGame.Content.Load<Texture2D>("World1\\Middle1_" + RandomStage);
            _Background3 = _RemGame.Content.Load<Texture2D>("World1\\Deeper1_" + RandomStage);
            _Background4 = _RemGame.Content.Load<Texture2D>("World1\\Deep1_" + RandomStage);

            _TextEasy = _RemGame.Content.Load<Texture2D>("Menu\\TextEasy");
            _TextNormal = _RemGame.Content.Load<Texture2D>("Menu\\TextNormal");
            _TextDifficult = _RemGame.Content.Load<Texture2D>("Menu\\TextDifficult");
            
            _TextBox = _RemGame.Content.Load<Texture2D>("Menu\\TextBox");
            _TextHelp = _RemGame.Content.Load<Texture2D>("Menu\\TextHelp!");
            _BackgroundBlackTransparency = _RemGame.Content.Load<Texture2D>("Menu\\PureBlackPage");

            // Page fields and asset names are rotated: page one shows HelpScreen3, page two
            // HelpScreen1 and page three HelpScreen2.
            _HelpScreen1 = _RemGame.Content.Load<Texture2D>("Menu\\HelpScreen3");
            _HelpScreen2 = _RemGame.Content.Load<Texture2D>("Menu\\HelpScreen1");
            _HelpScreen3 = _RemGame.Content.Load<Texture2D>("Menu\\HelpScreen2");

            // Clearing the flag here means only the first load opens at the help pages, and every
            // later load opens at the menu.
            if (_RemGame.GlobalState.FirstTime)
            {
                _RemGame.GlobalState.FirstTime = false;
                _HelpView = HelpView.Help1;
            }
            
            // Restarts the blink so the prompt begins visible for a full half second.
            _IsOn = true;
            _Blink = 0.5f;

            _Normal = _RemGame.Content.Load<Microsoft.Xna.Framework.Graphics.SpriteFont>("Normal");
        }
        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            // The fade falls per Update call, not per elapsed second, so its speed follows the
            // update rate.
            if (_PercentFade > 0)
                _PercentFade -= 4;
            if (_HelpView != HelpView.DifficultyMode)
            {
                _DriftSpeed = 1;
            }

            _DriftBackground += gameTime.ElapsedGameTime.TotalSeconds;

            // At most one drift step runs per Update, and resetting to 0 drops any time past 0.03
            // s.
            if (_DriftBackground >= 0.03)
            {
                _DriftBackground = 0;

                if (_IsDriftingUp)
                    _BackgroundY += _DriftSpeed;
                else
                    _BackgroundY -= _DriftSpeed;
                // Next(5000) gives 0 to 4999, and only 4996 to 4999 pass, so each step has a 4 in
                // 5000 chance to reverse direction and pick a new speed.
                if (_Rand.Next(5000) > 4995)
                {
                    if (_IsDriftingUp)
                        _IsDriftingUp = false;
                    else
                        _IsDriftingUp = true;
                    _DriftSpeed = _Rand.Next(15) + 10;
                }
                // With a screen height of 480 the limit is 1440, where the fourth layer's top
                // reaches 0 and it fills the screen. Hitting it forces a downward drift and picks
                // a new speed.
                if (_BackgroundY >= (_RemGame.GameHeight * 3))
                {
                    _IsDriftingUp = false;
                    _BackgroundY = (_RemGame.GameHeight * 3);
                    _DriftSpeed = _Rand.Next(15) + 10;
                }
                // At offset 0 the first layer fills the screen, and the drift turns upward again.
                if (_BackgroundY <= 0)
                {
                    _IsDriftingUp = true;
                    _BackgroundY = 0;
                    _DriftSpeed = _Rand.Next(15) + 10;
                }
            }
            // Buttons count only once the fade is 75 or lower. Every page change sets the fade
            // back to 255, so a held button moves at most one page per 45 updates.
            if (_PercentFade <= 75)
            {
                if (_HelpView == HelpView.DifficultyMode)
                {
                    // Start and A both choose difficulty 0. Each button has its own check, so two
                    // buttons pressed in the same update are both handled.
                    if (Microsoft.Xna.Framework.Input.GamePad.GetState(_RemGame.ThePlayerIndex).Buttons.Start == Microsoft.Xna.Framework.Input.ButtonState.Pressed ||
                        Microsoft.Xna.Framework.Input.GamePad.GetState(_RemGame.ThePlayerIndex).IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.A))
                    {
                        _RemGame.SetDifficulty(0);
                        _RemGame.StartGame(false);
                    }
                    if (Microsoft.Xna.Framework.Input.GamePad.GetState(_RemGame.ThePlayerIndex).IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.B))
                    {
                        _RemGame.SetDifficulty(1);
                        _RemGame.StartGame(false);
                    }
                    if (Microsoft.Xna.Framework.Input.GamePad.GetState(_RemGame.ThePlayerIndex).IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.X))
                    {
                        _RemGame.SetDifficulty(2);
                        _RemGame.StartGame(false);
                    }
                    // Y opens the first help page instead of starting a game, and it restarts the
                    // fade.
                    if (Microsoft.Xna.Framework.Input.GamePad.GetState(_RemGame.ThePlayerIndex).IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.Y))
                    {
                        _HelpView = HelpView.Help1;
                        _PercentFade = 255;
                    }
                }
                else if (Microsoft.Xna.Framework.Input.GamePad.GetState(_RemGame.ThePlayerIndex).IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.Y) ||
                        Microsoft.Xna.Framework.Input.GamePad.GetState(_RemGame.ThePlayerIndex).Buttons.Start == Microsoft.Xna.Framework.Input.ButtonState.Pressed ||
                        Microsoft.Xna.Framework.Input.GamePad.GetState(_RemGame.ThePlayerIndex).IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.A))
                {
                    // Any of Y, Start or A moves to the next page, and the third page goes back to
                    // the menu.
                    if (_HelpView == HelpView.Help1)
                    {
                        _HelpView = HelpView.Help2;
                        _PercentFade = 255;
                    }
                    else if (_HelpView == HelpView.Help2)
                    {
                        _HelpView = HelpView.Help3;
                        _PercentFade = 255;
                    }
                    else if (_HelpView == HelpView.Help3)
                    {
                        _HelpView = HelpView.DifficultyMode;
                        _PercentFade = 255;
                    }
                }
            }
            // Toggles the prompt every half second. Overshoot past zero is dropped when the timer
            // resets to 0.5.
            _Blink -= gameTime.ElapsedGameTime.TotalSeconds;
            if (_Blink <= 0)
            {
                if (_IsOn)
                    _IsOn = false;
                else
                    _IsOn = true;
                _Blink = 0.5f;
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Allows the game component to draw.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            Rectangle Destination;
            Rectangle Source;
           
            // Each layer is one screen tall, stacked at 0, H, 2H and 3H, then shifted up by this
            // offset. At offset 2H layer three fills the screen.
            int ActualY = (int)_BackgroundY;

            // The first layer's top sits at minus the offset. Each later layer is placed one
            // screen height lower, so the four form one continuous tall strip.
            Destination = new Rectangle(0, (-1 * ActualY), _RemGame.GameWidth, _RemGame.GameHeight);
            Source = new Rectangle(0, 0, _Background1.Width, _Background1.Height);
            spriteBatch.Draw(_Background1, Destination, Source, Color.White);

            Destination = new Rectangle(0, _RemGame.GameHeight - ActualY, _RemGame.GameWidth, _RemGame.GameHeight);
            Source = new Rectangle(0, 0, _Background2.Width, _Background2.Height);
            spriteBatch.Draw(_Background2, Destination, Source, Color.White);

            Destination = new Rectangle(0, (_RemGame.GameHeight * 2) - ActualY, _RemGame.GameWidth, _RemGame.GameHeight);
            Source = new Rectangle(0, 0, _Background3.Width, _Background3.Height);
            spriteBatch.Draw(_Background3, Destination, Source, Color.White);

            Destination = new Rectangle(0, (_RemGame.GameHeight * 3) - ActualY, _RemGame.GameWidth, _RemGame.GameHeight);
            Source = new Rectangle(0, 0, _Background4.Width, _Background4.Height);
            spriteBatch.Draw(_Background4, Destination, Source, Color.White);

            // Each option draws the box texture and then its label at the same point, so the label
            // lies on top of the box.
            if (_HelpView == HelpView.DifficultyMode)
            {
                spriteBatch.Draw(_TextBox, new Vector2(295, 110), Color.White);
                spriteBatch.Draw(_TextEasy, new Vector2(295, 110), Color.White);

                spriteBatch.Draw(_TextBox, new Vector2(295, 210), Color.White);
                spriteBatch.Draw(_TextNormal, new Vector2(295, 210), Color.White);

                spriteBatch.Draw(_TextBox, new Vector2(295, 310), Color.White);
                spriteBatch.Draw(_TextDifficult, new Vector2(295, 310), Color.White);

                spriteBatch.Draw(_TextBox, new Vector2(550, 440), Color.White);
                spriteBatch.Draw(_TextHelp, new Vector2(550, 440), Color.White);
            }
            // A help page is stretched over the whole screen and covers the backdrop drawn before
            // it.
            if ( _HelpView == HelpView.Help1)
            {
                Destination = new Rectangle(0, 0, _RemGame.GameWidth, _RemGame.GameHeight);
                Source = new Rectangle(0, 0, _HelpScreen1.Width, _HelpScreen1.Height);
                spriteBatch.Draw(_HelpScreen1, Destination, Source, Color.White);
            }
            if (_HelpView == HelpView.Help2)
            {
                Destination = new Rectangle(0, 0, _RemGame.GameWidth, _RemGame.GameHeight);
                Source = new Rectangle(0, 0, _HelpScreen2.Width, _HelpScreen2.Height);
                spriteBatch.Draw(_HelpScreen2, Destination, Source, Color.White);
            }
            if (_HelpView == HelpView.Help3)
            {
                Destination = new Rectangle(0, 0, _RemGame.GameWidth, _RemGame.GameHeight);
                Source = new Rectangle(0, 0, _HelpScreen3.Width, _HelpScreen3.Height);
                spriteBatch.Draw(_HelpScreen3, Destination, Source, Color.White);
            }
            // The prompt appears only on a help page and only once the fade has fully run out, at
            // 64 updates after the last reset.
            if (_PercentFade <= 0F & _HelpView != HelpView.DifficultyMode)
            {
                if (_IsOn)
                {
                    // The black copy is one pixel right and down from the white one, which gives
                    // the text a drop shadow.
                    spriteBatch.DrawString(_Normal, "Press Y to continue", new Vector2(291, 451), Color.Black);
                    spriteBatch.DrawString(_Normal, "Press Y to continue", new Vector2(290, 450), Color.White);
                }
            }
            spriteBatch.End();
            // The overlay needs a second batch with alpha blending, and it is drawn last so it
            // covers everything. With alpha equal to the fade, it clears from opaque to invisible
            // over 64 updates.
            if (_PercentFade > 0)
            {
                spriteBatch.Begin(Microsoft.Xna.Framework.Graphics.SpriteSortMode.BackToFront, Microsoft.Xna.Framework.Graphics.BlendState.AlphaBlend);

                // Clamp keeps the alpha in 0..255, since the fade can end slightly below 0.
                Microsoft.Xna.Framework.Color color = new Microsoft.Xna.Framework.Color(255, 255, 255, (int)Microsoft.Xna.Framework.MathHelper.Clamp(_PercentFade, 0, 255));


                Destination = new Rectangle(0, 0, _RemGame.GameWidth, _RemGame.GameHeight);
                Source = new Rectangle(0, 0, _BackgroundBlackTransparency.Width, _BackgroundBlackTransparency.Height);
                spriteBatch.Draw(_BackgroundBlackTransparency, Destination, Source, color);

                spriteBatch.End();
            }
            
        }
    }
} 
