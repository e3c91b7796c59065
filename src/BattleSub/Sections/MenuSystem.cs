/*
 * Runs the title and pause menu as a drawable component. It loads the menu art, slowly scrolls a
 * four-tile seabed behind the menu, and reads gamepad buttons to start or continue play, abandon a
 * game, spend gold, buy the game, exit, or page through three help screens. _PercentFade is shared
 * by input and drawing: each screen change resets it to 255, and buttons are ignored until it
 * falls to 75 while a black cover fades out. LoadGraphics must run before Draw, because the sprite
 * batch and every texture are created there. Buying pauses the menu and the game until Update sees
 * the marketplace guide closed.
 */
using System;
using LorbeRio;

using Microsoft.Xna;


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
    class MenuSystem : Microsoft.Xna.Framework.DrawableGameComponent
    {
        #region SpriteBatch
        SpriteBatch spriteBatch;
        #endregion

        #region Game
        /// <summary>
        /// Owning game, used for screen size and offsets, content, player index and every menu
        /// action.
        /// </summary>
        Main _RemGame = null;
        #endregion

        #region Graphics Textures
        Texture2D _BackgroundBlackTransparency = null;
        Texture2D _BackgroundMenu = null;
        Texture2D _TextExitGame = null;
        Texture2D _TextContinue = null;
        Texture2D _TextJoystick = null;
        Texture2D _TextNewGame = null;
        Texture2D _TextRestart = null;
        Texture2D _TextRestartDisabled = null;
        Texture2D _TextTiltPhone = null;
        Texture2D _TextBuyGame = null;
        Texture2D _TextBuyGameDisabled = null;
        Texture2D _TextSpendGold = null;
        Texture2D _TextSpendGoldDisabled = null;
        /// <summary>
        /// Menu sound; PlayClick only starts it when it is not already playing, so a held button
        /// does not restart it every frame.
        /// </summary>
        PlayMusic _Click = null;
        Texture2D _TextBox = null;
        Texture2D _TextHelp = null;
        Texture2D _HelpScreen1 = null;
        Texture2D _HelpScreen2 = null;
        Texture2D _HelpScreen3 = null;
        #endregion

        #region Graphics Backgrounds
        Texture2D _Background1 = null;
        Texture2D _Background2 = null;
        Texture2D _Background3 = null;
        Texture2D _Background4 = null;

        /// <summary>
        /// Scroll offset of the seabed tiles, kept between 0 and the screen size by the bounce
        /// checks in Update; LoadGraphics replaces both starting values with random ones.
        /// </summary>
        double _BackgroundX = 0;
        double _BackgroundY = 200;
        #endregion

        #region Utils
        SpriteFont _Normal = null;
        #endregion

        #region Randomize
        Random _Rand = null;
        #endregion

        #region Background Objects
        /// <summary>
        /// Seconds gathered toward the next drift step, which happens once at least 0.03 seconds
        /// have built up.
        /// </summary>
        double _DriftBackground = 0;
        /// <summary>
        /// Pixels moved per drift step on each axis; Update re-rolls it to 1 through 5.
        /// </summary>
        double _DriftFactor = 2;
        /// <summary>
        /// When true, _BackgroundX grows, and Draw places the tiles at LeftAdj minus X, so the
        /// seabed moves left; _IsDriftingUp likewise makes Y grow.
        /// </summary>
        bool _IsDriftingLeft = true;
        bool _IsDriftingUp = true;
        /// <summary>
        /// Switches the menu between title mode (New Game, Help) and in-game mode (Continue,
        /// Abandon, Spend Gold), in both Update and Draw.
        /// </summary>
        bool _IsPlaying = false;
        double _ChangeDelay = 0;
        #endregion

        #region Start Button Enabled
        bool _StartButtonEnabled = true;
        bool _ShowBackground = true;
        #endregion

        #region Purchase
        /// <summary>
        /// Set while the marketplace is open; Update then polls Guide.IsVisible every
        /// _PurchaseDelay seconds, even while paused.
        /// </summary>
        bool _IsPurchasing = false;
        double _PurchaseDelay = 0;
        #endregion

        #region Top fadeout
        Texture2D _FadeBackgroundBlackTransparency = null;
        /// <summary>
        /// Alpha of the black cover and input lock; 255 means fully black. It falls by 4 per
        /// unpaused update, so input opens after 45 updates (255 - 4*45 = 75) and the cover is gone
        /// after 64.
        /// </summary>
        float _PercentFade = 255;
        #endregion

        #region Public Accessors
        public bool IsPaused
        {
            get { return _IsPaused; }
            set { _IsPaused = false; }
        }

        public bool ShowBackground { get { return _ShowBackground; } set { _ShowBackground = value; } }
        public bool IsPlaying { get { return _IsPlaying; } set { _IsPlaying = value; } }
        /// <summary>
        /// True on any of the three help pages.
        /// </summary>
        public bool IsHelp { get { if (_HelpView == MenuHelpView.Menu) return false; else return true; } }
        #endregion

        #region Help
        public enum MenuHelpView
        {
            Menu = 0,
            Help1 = 1,
            Help2 = 2,
            Help3 = 3
        }
        /// <summary>
        /// Selects what Update listens for and what Draw shows: the menu, or one help page.
        /// </summary>
        internal MenuHelpView _HelpView = MenuHelpView.Menu;

        /// <summary>
        /// Returns to the menu and restarts the fade, so buttons are ignored again until the fade
        /// falls to 75.
        /// </summary>
        public void GoBack()
        {
            _HelpView = MenuHelpView.Menu;
            _PercentFade = 255;
        }
        #endregion

        #region Blink Items
        /// <summary>
        /// Seconds left before the help prompt toggles; with _IsOn it makes "Press Y to continue"
        /// blink at half-second steps.
        /// </summary>
        double _Blink = 0;
        Boolean _IsOn = true;
        #endregion

        public MenuSystem(Game game)
            : base(game)
        {
            // The cast throws if the component is given any game other than Main.
            _RemGame = (Main)game;

            // The seed is the current tick count cut to an int, so each run starts with a
            // different drift.
            _Rand = new Random((int)DateTime.Now.Ticks);
        }

        /// <summary>
        /// Allows the game component to perform any initialization it needs to before starting
        /// to run.  This is where it can query for any required services and load content.
        /// </summary>
        public override void Initialize()
        {
            // Loads no content; the game has to call LoadGraphics separately.
            base.Initialize();
        }

        public void LoadGraphics()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            _TextExitGame = _RemGame.Content.Load<Texture2D>("Menu\\TextExitGame");

            _TextRestart = _RemGame.Content.Load<Texture2D>("Menu\\TextAbandon");
            _TextRestartDisabled = _RemGame.Content.Load<Texture2D>("Menu\\TextAbandon_Disabled");

            _TextContinue = _RemGame.Content.Load<Texture2D>("Menu\\TextContinue");
            _TextJoystick = _RemGame.Content.Load<Texture2D>("Menu\\TextJoystick");
            _TextNewGame = _RemGame.Content.Load<Texture2D>("Menu\\TextNewGame");
            _TextTiltPhone = _RemGame.Content.Load<Texture2D>("Menu\\TextTiltPhone");
            _TextBuyGame = _RemGame.Content.Load<Texture2D>("Menu\\TextBuyGame");
            _TextBuyGameDisabled = _RemGame.Content.Load<Texture2D>("Menu\\TextBuyGame_Disabled");
            _TextSpendGold = _RemGame.Content.Load<Texture2D>("Menu\\TextSpendGold");
            _TextSpendGoldDisabled = _RemGame.Content.Load<Texture2D>("Menu\\TextSpendGoldDisabled");

            _BackgroundBlackTransparency = _RemGame.Content.Load<Texture2D>("Menu\\BlackPage");
            _BackgroundMenu = _RemGame.Content.Load<Texture2D>("Menu\\MenuPage");
            _Background1 = _RemGame.Content.Load<Texture2D>("World1\\Sand1_5");
            _Background2 = _RemGame.Content.Load<Texture2D>("World1\\Sand1_6");
            _Background3 = _RemGame.Content.Load<Texture2D>("World1\\Deep1_5");
            _Background4 = _RemGame.Content.Load<Texture2D>("World1\\Deep1_6");
            _Click = new PlayMusic(_RemGame, "Menu\\MenuWater");

            _Normal = _RemGame.Content.Load<SpriteFont>("Normal");

            // Next(2000) gives 0..1999, so each axis flips its starting direction for 999 of the
            // 2000 values, just under half the time.
            if (_Rand.Next(2000) > 1000)
            {
                if (_IsDriftingLeft == false)
                    _IsDriftingLeft = true;
                else
                    _IsDriftingLeft = false;
            }

            if (_Rand.Next(2000) > 1000)
            {
                if (_IsDriftingUp == false)
                    _IsDriftingUp = true;
                else
                    _IsDriftingUp = false;
            }

            _TextBox = _RemGame.Content.Load<Texture2D>("Menu\\TextBox2");

            // Starts the scroll at a random point, from 0 up to one less than the screen width and
            // height.
            _BackgroundX = _Rand.Next(_RemGame.GameWidth);
            _BackgroundY = _Rand.Next(_RemGame.GameHeight);

            _TextHelp = _RemGame.Content.Load<Texture2D>("Menu\\TextHelp!");
            // Help1 shows the HelpScreen3 asset, Help2 HelpScreen1, and Help3 HelpScreen2.
            _HelpScreen1 = _RemGame.Content.Load<Texture2D>("Menu\\HelpScreen3");
            _HelpScreen2 = _RemGame.Content.Load<Texture2D>("Menu\\HelpScreen1");
            _HelpScreen3 = _RemGame.Content.Load<Texture2D>("Menu\\HelpScreen2");
            _FadeBackgroundBlackTransparency = _RemGame.Content.Load<Texture2D>("Menu\\PureBlackPage");
        }

        private void PlayClick()
        {
            if (!_Click.IsPlaying())
                _Click.Play();
        }

        public bool StartButtonEnabled { get { return _StartButtonEnabled; } set { _StartButtonEnabled = value; } }

        bool _IsPaused = false;

        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            // Same as "paused and not purchasing": once a purchase has ended, this clears the
            // pause on both the menu and the game at the next update.
            if (!(_IsPurchasing || !_IsPaused))
            {
                _IsPaused = false;
                _RemGame.IsPaused = false;
            }

            // While paused, the fade, drift, input and blink all freeze; only the purchase poll
            // below keeps running.
            if (!_IsPaused)
            {
                if (_PercentFade > 0)
                    _PercentFade -= 4;

                _DriftBackground += gameTime.ElapsedGameTime.TotalSeconds;

                // Steps at a fixed interval rather than every frame, so drift speed depends little
                // on frame rate. With a factor of 2, each step moves 2 pixels on both axes.
                if (_DriftBackground >= .03)
                {
                    _DriftBackground = 0;

                    if (_IsDriftingLeft == true)
                        _BackgroundX += _DriftFactor;
                    else
                        _BackgroundX -= _DriftFactor;

                    if (_IsDriftingUp == true)
                        _BackgroundY += _DriftFactor;
                    else
                        _BackgroundY -= _DriftFactor;

                    // Values 1991..1999 pass, so about 9 steps in 2000 flip the horizontal
                    // direction.
                    if (_Rand.Next(2000) > 1990)
                    {
                        if (_IsDriftingLeft == false)
                            _IsDriftingLeft = true;
                        else
                            _IsDriftingLeft = false;
                    }

                    // A vertical flip also picks a new speed, because Next(5) + 1 gives 1 to 5
                    // pixels per step.
                    if (_Rand.Next(2000) > 1990)
                    {
                        if (_IsDriftingUp == false)
                            _IsDriftingUp = true;
                        else
                            _IsDriftingUp = false;
                        _DriftFactor = _Rand.Next(5) + 1;
                    }

                    // The checks run after the move, so the offset can pass 0 or the screen edge
                    // by up to one step before it turns back. Draw's tile layout still covers the
                    // screen, because the offset stays within about a step of that range.
                    if (_BackgroundX >= _RemGame.GameWidth)
                    {
                        _IsDriftingLeft = false;
                    }
                    if (_BackgroundX <= 0)
                    {
                        _IsDriftingLeft = true;
                    }
                    if (_BackgroundY >= _RemGame.GameHeight)
                    {
                        _IsDriftingUp = false;
                    }
                    if (_BackgroundY <= 0)
                    {
                        _IsDriftingUp = true;
                    }
                }

                if (_ChangeDelay > 0)
                {
                    _ChangeDelay -= gameTime.ElapsedGameTime.TotalSeconds;
                }

                // Buttons are read as held states, not presses, so an action repeats on every
                // update the button is down. The fade reset on each help page change acts as the
                // debounce that keeps one held Y from skipping every page.
                if (_PercentFade <= 75)
                {
                    if (_HelpView == MenuHelpView.Menu)
                    {
                        // Start works only while StartButtonEnabled is true; A reaches this branch
                        // only in title mode. In title mode this leads to difficulty selection;
                        // while playing, Start resumes the current game.
                        if ((GamePad.GetState(_RemGame.ThePlayerIndex).Buttons.Start == ButtonState.Pressed && _StartButtonEnabled) ||
                            (GamePad.GetState(_RemGame.ThePlayerIndex).IsButtonDown(Buttons.A) && !_IsPlaying))
                        {
                            PlayClick();
                            if (_IsPlaying == false)
                            {
                                _RemGame.SelectDifficulty();
                            }
                            else
                            {
                                _RemGame.StartGame(true);
                            }
                        }

                        // In game mode A means abandon: go back to the main menu and switch this
                        // menu to title mode.
                        if (GamePad.GetState(_RemGame.ThePlayerIndex).IsButtonDown(Buttons.A) && _IsPlaying)
                        {
                            PlayClick();
                            _RemGame.ShowMainMenu();
                            _IsPlaying = false;

                        }

                        if (GamePad.GetState(_RemGame.ThePlayerIndex).IsButtonDown(Buttons.Y) && _IsPlaying)
                        {
                            PlayClick();
                            _RemGame.ShowSpendGold();

                        }

                        // In title mode Y opens the first help page and restarts the fade, so the
                        // same held Y is not read as a page turn.
                        if (GamePad.GetState(_RemGame.ThePlayerIndex).IsButtonDown(Buttons.Y) && !_IsPlaying)
                        {
                            _HelpView = MenuHelpView.Help1;
                            _PercentFade = 255;
                        }

                        // B acts only in trial mode and while no purchase is under way. It pauses
                        // the menu and the game, opens the marketplace, and waits one second
                        // before the first visibility check.
                        if (GamePad.GetState(_RemGame.ThePlayerIndex).IsButtonDown(Buttons.B)
                            && !_IsPurchasing)
                        {
                            if (_RemGame.IsTrialMode())
                            {
                                _IsPaused = true;
                                _RemGame.IsPaused = true;
                                PlayClick();
                                _IsPurchasing = true;
                                _RemGame.ShowMarketplace();
                                _PurchaseDelay = 1;
                            }
                        }

                        // X exits from the menu in both modes, without any confirmation.
                        if (GamePad.GetState(_RemGame.ThePlayerIndex).IsButtonDown(Buttons.X))
                        {
                            _RemGame.ExitGame();
                        }
                    }
                    else
                    {
                        // Y, Start or A moves Help1 to Help2 to Help3 and back to the menu,
                        // restarting the fade on each move.
                        if ((GamePad.GetState(_RemGame.ThePlayerIndex).IsButtonDown(Buttons.Y)) ||
                            (GamePad.GetState(_RemGame.ThePlayerIndex).Buttons.Start == ButtonState.Pressed) ||
                            (GamePad.GetState(_RemGame.ThePlayerIndex).IsButtonDown(Buttons.A)))
                        {
                            if (_HelpView == MenuHelpView.Help1)
                            {
                                _HelpView = MenuHelpView.Help2;
                                _PercentFade = 255;
                            }
                            else if (_HelpView == MenuHelpView.Help2)
                            {
                                _HelpView = MenuHelpView.Help3;
                                _PercentFade = 255;
                            }
                            else if (_HelpView == MenuHelpView.Help3)
                            {
                                _HelpView = MenuHelpView.Menu;
                                _PercentFade = 255;
                            }
                        }
                    }
                }

                _Blink -= gameTime.ElapsedGameTime.TotalSeconds;

                if (_Blink <= 0)
                {
                    if (_IsOn == true)
                        _IsOn = false;
                    else
                        _IsOn = true;

                    _Blink = .5;
                }
            }

            // Runs outside the pause block, so it keeps checking while the menu is frozen for the
            // purchase.
            if (_IsPurchasing)
            {
                _PurchaseDelay -= gameTime.ElapsedGameTime.TotalSeconds;

                if (_PurchaseDelay < 0)
                {
                    // The delay is reset before the guide is checked, so when the check throws, it
                    // is tried again one second later.
                    _PurchaseDelay = 1;
                    try
                    {
                        if (!Guide.IsVisible)
                        {
                            // After buying during a game, trial mode is refreshed and the game is
                            // resumed. In title mode the flag is cleared and the pause is lifted
                            // at the next update.
                            if (_IsPlaying)
                            {
                                _IsPurchasing = false;
                                _RemGame.SetCurrentTrialMode();
                                _RemGame.StartGame(true);
                            }
                            else
                                _IsPurchasing = false;
                        }
                    }
                    catch { }
                }
            }
        }


        /// <summary>
        /// Allows the game component to draw
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The first batch draws the seabed, the menu or help page, and the prompt; the fade is
            // drawn in a second batch so it lies on top of all of them.
            spriteBatch.Begin();

            // Four screen-sized tiles form a 2x2 grid shifted by the offset. With X=100, Y=50 and
            // a 800x480 screen, tile 1 covers x -100..700 and y 50..530, tile 2 starts at x 700,
            // and tiles 3 and 4 sit above them from y -430 to 50.
            if (_ShowBackground)
            {
                int tempX = (int)_BackgroundX;
                int tempY = (int)_BackgroundY;
                Rectangle destinationRectangle = new Rectangle(_RemGame.LeftAdj - tempX,
                    _RemGame.TopAdj + tempY,
                    _RemGame.GameWidth,
                    _RemGame.GameHeight);
                Rectangle sourcerectangle = new Rectangle(_RemGame.LeftAdj,
                    _RemGame.TopAdj,
                    _Background1.Width,
                    _Background1.Height);
                spriteBatch.Draw(_Background1, destinationRectangle, sourcerectangle, Color.White);

                destinationRectangle = new Rectangle(_RemGame.LeftAdj + (_RemGame.GameWidth - tempX),
                    _RemGame.TopAdj + tempY,
                    _RemGame.GameWidth,
                    _RemGame.GameHeight);
                sourcerectangle = new Rectangle(_RemGame.LeftAdj,
                    _RemGame.TopAdj,
                    _Background2.Width,
                    _Background2.Height);
                spriteBatch.Draw(_Background2, destinationRectangle, sourcerectangle, Color.White);

                destinationRectangle = new Rectangle(_RemGame.LeftAdj + (-tempX),
                    _RemGame.TopAdj + (-_RemGame.GameHeight + tempY),
                    _RemGame.GameWidth,
                    _RemGame.GameHeight);
                sourcerectangle = new Rectangle(_RemGame.LeftAdj,
                    _RemGame.TopAdj,
                    _Background3.Width,
                    _Background3.Height);
                spriteBatch.Draw(_Background3, destinationRectangle, sourcerectangle, Color.White);

                destinationRectangle = new Rectangle(_RemGame.LeftAdj + (_RemGame.GameWidth - tempX),
                    _RemGame.TopAdj + (-_RemGame.GameHeight + tempY),
                    _RemGame.GameWidth,
                    _RemGame.GameHeight);
                sourcerectangle = new Rectangle(_RemGame.LeftAdj,
                    _RemGame.TopAdj,
                    _Background4.Width,
                    _Background4.Height);
                spriteBatch.Draw(_Background4, destinationRectangle, sourcerectangle, Color.White);
            }

            if (_HelpView == MenuHelpView.Menu)
            {
                // The semi-transparent black page dims the seabed, and the menu frame is drawn
                // over it with the same rectangles.
                Rectangle destinationRectangle = new Rectangle(_RemGame.LeftAdj, _RemGame.TopAdj, _RemGame.GameWidth, _RemGame.GameHeight);
                Rectangle sourcerectangle = new Rectangle(_RemGame.LeftAdj, _RemGame.TopAdj, _BackgroundBlackTransparency.Width, _BackgroundBlackTransparency.Height);
                spriteBatch.Draw(_BackgroundBlackTransparency, destinationRectangle, sourcerectangle, Color.White);
                spriteBatch.Draw(_BackgroundMenu, destinationRectangle, sourcerectangle, Color.White);

                // Labels sit at fixed pixel positions, without the LeftAdj/TopAdj offsets, and
                // swap text or disabled art according to _IsPlaying.
                if (_IsPlaying == false)
                    spriteBatch.Draw(_TextNewGame, new Vector2(165, 120), Color.White);
                else
                    spriteBatch.Draw(_TextContinue, new Vector2(165, 120), Color.White);

                if (_IsPlaying == true)
                    spriteBatch.Draw(_TextRestart, new Vector2(435, 170), Color.White);
                else
                    spriteBatch.Draw(_TextRestartDisabled, new Vector2(435, 170), Color.White);

                if (_IsPlaying == true)
                    spriteBatch.Draw(_TextSpendGold, new Vector2(435, 270), Color.White);
                else
                    spriteBatch.Draw(_TextHelp, new Vector2(435, 270), Color.White);

                // Outside trial mode the Buy label is drawn at alpha 50 so it looks greyed out.
                if (_RemGame.IsTrialMode() == true)
                {
                    spriteBatch.Draw(_TextBuyGame, new Vector2(165, 220), Color.White);
                }
                else
                    spriteBatch.Draw(_TextBuyGameDisabled, new Vector2(165, 220), new Color(255, 255, 255, 50));

                spriteBatch.Draw(_TextExitGame, new Vector2(165, 320), Color.White);

                // Shown only when there is a score; the "0" format rounds it to a whole number.
                if (_RemGame.GlobalState.HighScore > 0)
                    spriteBatch.DrawString(_Normal, "Highscore: " + _RemGame.GlobalState.HighScore.ToString("0"), new Vector2(_RemGame.LeftAdj + 300, _RemGame.TopAdj), Color.White);
            }

            if (_HelpView == MenuHelpView.Help1)
            {
                // Help pages fill the screen from 0,0 and cover the seabed.
                Rectangle destinationRectangle = new Rectangle(0, 0, _RemGame.GameWidth, _RemGame.GameHeight);
                Rectangle sourcerectangle = new Rectangle(0, 0, _HelpScreen1.Width, _HelpScreen1.Height);
                spriteBatch.Draw(_HelpScreen1, destinationRectangle, sourcerectangle, Color.White);
            }

            if (_HelpView == MenuHelpView.Help2)
            {
                Rectangle destinationRectangle = new Rectangle(0, 0, _RemGame.GameWidth, _RemGame.GameHeight);
                Rectangle sourcerectangle = new Rectangle(0, 0, _HelpScreen2.Width, _HelpScreen2.Height);
                spriteBatch.Draw(_HelpScreen2, destinationRectangle, sourcerectangle, Color.White);
            }

            if (_HelpView == MenuHelpView.Help3)
            {
                Rectangle destinationRectangle = new Rectangle(0, 0, _RemGame.GameWidth, _RemGame.GameHeight);
                Rectangle sourcerectangle = new Rectangle(0, 0, _HelpScreen3.Width, _HelpScreen3.Height);
                spriteBatch.Draw(_HelpScreen3, destinationRectangle, sourcerectangle, Color.White);
            }

            // The prompt appears only after the fade has fully cleared, which is later than input
            // opens at 75. The black copy one pixel down and right is a drop shadow.
            if (_PercentFade <= 0 && _HelpView != MenuHelpView.Menu)
            {
                if (_IsOn)
                {
                    spriteBatch.DrawString(_Normal, "Press Y to continue", new Vector2(290 + 1, 450 + 1), Color.Black);
                    spriteBatch.DrawString(_Normal, "Press Y to continue", new Vector2(290, 450), Color.White);
                }

            }

            spriteBatch.End();

            // Skipped once the fade reaches zero or below. Until then a pure black page is drawn
            // over everything, with its alpha set to _PercentFade clamped to 0..255.
            if (_PercentFade > 0)
            {
                spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);

                Color tempcolor = new Color(255, 255, 255, (int)MathHelper.Clamp(_PercentFade, 0, 255));
                Rectangle destinationRectangle = new Rectangle(0, 0, _RemGame.GameWidth, _RemGame.GameHeight);
                Rectangle sourcerectangle = new Rectangle(0, 0, _FadeBackgroundBlackTransparency.Width, _FadeBackgroundBlackTransparency.Height);
                spriteBatch.Draw(_FadeBackgroundBlackTransparency, destinationRectangle, sourcerectangle, tempcolor);

                spriteBatch.End();
            }
        }
    }
}
