/*
 * Runs the game as a state machine keyed on _GameView: each Update and Draw branches on that
 * value, and the public methods called by the screen classes move the game between views. Content
 * for the menu, a game world and the spend-gold screen loads on background threads. Each load
 * reports progress through an integer flag (0 not started, 1 loading, 2 finished), which Update
 * polls before it enters or updates the view that needs that content. During RunGame the game
 * logic advances in fixed steps of dt ticks through a time accumulator, while every other view
 * only keeps the time base current. All drawing goes through an 800x480 viewport centred in a
 * 1067x600 back buffer, and GlobalState is loaded in LoadContent and saved on deactivation and
 * exit.
 */
using System;
using LorbeRio;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

using BattleSub.Classes;
using BattleSub.Sections;

namespace BattleSub
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public class Main : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Each value selects one branch in Update and Draw, and the view changes as loads finish,
        /// buttons are pressed or the public methods below are called.
        /// </summary>
        public enum GameView
        {
            SplashScreen,
            Menu,
            GameLoading,
            RunGame,
            PauseAndMenu,
            SpendGold,
            SelectDifficulty, 
            LoadNextWorld,
            GameEnd
        }
        /// <summary>
        /// Length of one fixed game step in ticks, so the game runs at 45 steps per second:
        /// 10000000 / 45 = 222222 ticks, about 22.2 ms per step.
        /// </summary>
        private const long dt = TimeSpan.TicksPerSecond / 45;
        
        /// <summary>
        /// Starting at SplashScreen makes the first Update start the background menu load.
        /// </summary>
        internal GameView _GameView = GameView.SplashScreen;

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        /// <summary>
        /// Set to NextWorldNumber once a world load ends, so it holds the world that was last
        /// loaded.
        /// </summary>
        int WorldNumber = 1;
        /// <summary>
        /// World handed to GameRunning.LoadGraphics; it runs 1 to 3 and wraps back to 1 after world
        /// 3, raising the difficulty by one.
        /// </summary>
        int NextWorldNumber = 1;
        /// <summary>
        /// Chosen through SetDifficulty and copied into _State.Difficulty only when a new game has
        /// finished loading.
        /// </summary>
        int _StartDifficulty = 1;
        /// <summary>
        /// Runs from 0 to just over 1 second and is then reset, which drives the cycling
        /// "Loading..." dots in Draw.
        /// </summary>
        double _SplashLoadingTime = 0;
        /// <summary>
        /// Only ever increased; the splash screen switches to the menu only after this passes 2
        /// seconds, so the splash shows for at least that long.
        /// </summary>
        double _TotalLoadingTime = 0;
        /// <summary>
        /// Alpha of the black overlay drawn over the loading screens: 255 is fully black, and each
        /// Update subtracts 4, so the overlay is gone after 64 updates (255 - 4*64 = -1). Draw
        /// clamps the value to 0..255.
        /// </summary>
        float _PercentFade = 255;
        /// <summary>
        /// Edge flag: a held Back button acts once, and acts again only after a frame where it
        /// reads as released.
        /// </summary>
        bool _BackReleased = true;
        /// <summary>
        /// Edge flag for Start, in the same way as _BackReleased.
        /// </summary>
        bool _StartReleased = true;
        /// <summary>
        /// Music is only started when the game had control of the media player at construction.
        /// </summary>
        bool _TurnMusicOn = false;
        bool _IsCurrentlyTrialMode = false;
        bool _IsJoystick = true;
        bool _IsOriginalViewPort = false;
        /// <summary>
        /// Countdown in seconds set to 1 after each Play call, so the next Play is tried only when
        /// the player reports Stopped and at least a second of updates has gone by.
        /// </summary>
        double _MusicPlayDuration = 0;

        private CurrentGameState _State;
        internal MenuSystem _Menu;
        internal SelectDifficulty _SelectDifficulty;
        internal GameRunning _CurrentGame;
        private SpendGold _SpendGold;
        private GameEnd _EndSequence;

        private GlobalState _Global;

        private Texture2D _Splash1;
        private SpriteFont _SplashFont;
        private Texture2D _BackgroundBlackTransparency;

        private Song _NewMusic;

        /// <summary>
        /// Pad whose Back, Start and Guide buttons Update reads; DetectGamePad moves it to
        /// whichever pad was used last.
        /// </summary>
        public PlayerIndex ThePlayerIndex
        {
            get { return _PlayerIndex; }
            set { _PlayerIndex = value; }
        }

        private GamerServicesComponent _gsc;
        private Viewport _OriginalViewPort;
        private PlayerIndex _PlayerIndex;
        private int _GameWidth;
        private int _GameHeight;
        /// <summary>
        /// Offsets added to the splash image and fade overlay positions in Draw; all four start at
        /// zero.
        /// </summary>
        private int _LeftAdj;
        private int _RightAdj;
        private int _TopAdj;
        private int _BottomAdj;
        private bool _IsPurchaseMiddleOfGame;
        private bool _IsPaused;
        /// <summary>
        /// Menu load flag: 0 not started, 1 loading, 2 finished, even if the load threw.
        /// </summary>
        private int IsMenuLoading = 0;
        /// <summary>
        /// World load flag with the same meaning; it is reset to 0 by StartGame(false) and
        /// LoadNextLevel to request a new load.
        /// </summary>
        private int IsGameLoading = 0;
        /// <summary>
        /// Spend-gold load flag with the same meaning; it is reset by ShowSpendGold.
        /// </summary>
        private int IsSpendGoldLoading = 0;

        public int GameWidth
        {
            get { return _GameWidth; }
            set { _GameWidth = value; }
        }

        public int GameHeight
        {
            get { return _GameHeight; }
            set { _GameHeight = value; }
        }

        public int LeftAdj
        {
            get { return _LeftAdj; }
            set { _LeftAdj = value; }
        }

        public int RightAdj
        {
            get { return _RightAdj; }
            set { _RightAdj = value; }
        }

        public int TopAdj
        {
            get { return _TopAdj; }
            set { _TopAdj = value; }
        }

        public int BottomAdj
        {
            get { return _BottomAdj; }
            set { _BottomAdj = value; }
        }

        public bool IsPurchaseMiddleOfGame
        {
            get { return _IsPurchaseMiddleOfGame; }
            set { _IsPurchaseMiddleOfGame = value; }
        }

        /// <summary>
        /// While true, Update only updates the menu in the Menu or PauseAndMenu views and skips
        /// base.Update.
        /// </summary>
        public bool IsPaused
        {
            get { return _IsPaused; }
            set { _IsPaused = value; }
        }

        /// <summary>
        /// Sets a 1067x600 back buffer while the game logic works in an 800x480 area; SetViewPort
        /// later centres that area.
        /// </summary>
        public Main()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            graphics.PreferredBackBufferWidth = 1067;
            graphics.PreferredBackBufferHeight = 600;

            GameWidth = 800;
            GameHeight = 480;

            LeftAdj = 0;
            RightAdj = 0;
            TopAdj = 0;
            BottomAdj = 0;

            // Records whether the game may take over the media player; if not, the user's own
            // music is left alone.
            if (MediaPlayer.GameHasControl)
            {
                _TurnMusicOn = true;
            }
            else
            {
                _TurnMusicOn = false;
            }
            ThePlayerIndex = PlayerIndex.One;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // The viewport is captured before SetViewPort replaces it, so RemoveViewPort can
            // restore the full back buffer.
            _State = new CurrentGameState();

            _OriginalViewPort = graphics.GraphicsDevice.Viewport;
            SetViewPort();

            // The gamer services component backs the Guide and Gamer.SignedInGamers calls below;
            // Update also updates it directly each frame, even while paused.
            _gsc = new GamerServicesComponent(this);
            Components.Add(_gsc);

            IsPaused = false;
            base.Initialize();
        }

        /// <summary>
        /// Saves persistent data and turns running play into the pause menu when the window loses
        /// focus; any exception is swallowed so the base handler still runs.
        /// </summary>
        protected override void OnDeactivated(object sender, EventArgs args)
        {
            try
            {
                if (_Global != null)
                {
                    _Global.Save();
                }
                if (_GameView == GameView.RunGame) _GameView = GameView.PauseAndMenu;
            }
            catch { }

            base.OnDeactivated(sender, args);
        }
        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Global data is loaded before the first Update, so the high score check when the last
            // world ends has a loaded value to compare against.
            _Global = new GlobalState();
            _Global.Load();
            LoadGraphics();
        }

        /// <summary>
        /// Centres the 800x480 game area in the 1067x600 buffer: x = (1067 - 800) / 2 = 133 after
        /// truncation and y = (600 - 480) / 2 = 60.
        /// </summary>
        public void SetViewPort()
        {
            _IsOriginalViewPort = true;
            graphics.GraphicsDevice.Viewport = new Viewport(133, 60, 800, 480);
        }

        public void RemoveViewPort()
        {
            _IsOriginalViewPort = false;
            graphics.GraphicsDevice.Viewport = _OriginalViewPort;
        }

        /// <summary>
        /// Loads the splash image, its font and the black overlay texture; it is called again after
        /// every Content.Unload because Draw needs these in every loading view.
        /// </summary>
        public void LoadGraphics()
        {
            _Splash1 = Content.Load<Texture2D>(@"Splash\Splash1");
            _SplashFont = Content.Load<SpriteFont>(@"Splash\SplashLoading");
            _BackgroundBlackTransparency = Content.Load<Texture2D>(@"Menu\PureBlackPage");
        }

        public GlobalState GlobalState
        {
            get
            {
                return _Global;
            }
            set
            {
                _Global = value;
            }
        }

        public CurrentGameState GameState
        {
            get
            {
                return _State;
            }
            set
            {
                _State = value;
            }
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Runs on the Update thread, not in the background, and switches to GameEnd even if
        /// building the end sequence throws.
        /// </summary>
        private void LoadGameEnd()
        {

            try
            {
                _EndSequence = new GameEnd(this);
                _EndSequence.Initialize();
                _EndSequence.LoadGraphics();
            }
            catch { }
            _GameView = GameView.GameEnd;
        }

        /// <summary>
        /// Run on a background thread started from the splash view; the flag reaches 2 even when
        /// loading fails, so the splash screen never waits forever.
        /// </summary>
        public void LoadMenu()
        {
            IsMenuLoading = 1;
            try
            {
                _NewMusic = Content.Load<Song>(@"Music\Submarine2");
                _Menu = new MenuSystem(this);
                _Menu.Initialize();
                _Menu.LoadGraphics();
                _Menu.ShowBackground = true;
                _SelectDifficulty = new SelectDifficulty(this);
                _SelectDifficulty.Initialize();
                _SelectDifficulty.LoadGraphics();
            }
            catch { }
            IsMenuLoading = 2;
        }

        /// <summary>
        /// Background loader for the world in NextWorldNumber. The menu graphics are reloaded
        /// because the caller unloaded all content first, and the menu is set up as the in-game
        /// pause overlay without its background.
        /// </summary>
        public void LoadGame()
        {
            IsGameLoading = 1;
            try
            {
                // Caches the trial state at each world load, so IsCurrentlyTrialMode stays fixed
                // while a world is played.
                SetCurrentTrialMode();
                _NewMusic = Content.Load<Song>(@"Music\Submarine2");
                _CurrentGame = new GameRunning(this);
                _CurrentGame.Initialize();
                _CurrentGame.LoadGraphics(NextWorldNumber);
                _Menu.LoadGraphics();
                _Menu.ShowBackground = false;
                _Menu.IsPlaying = true;
            }
            catch { }
            WorldNumber = NextWorldNumber;
            IsGameLoading = 2;
        }

        /// <summary>
        /// Background loader for the spend-gold screen; the flag reaches 2 even on failure, and
        /// Update then calls _SpendGold.Update.
        /// </summary>
        public void LoadSpendGold()
        {
            IsSpendGoldLoading = 1;
            try
            {
                _SpendGold = new SpendGold(this);
                _SpendGold.Initialize();
                _SpendGold.LoadGraphics();
            }
            catch { }
            IsSpendGoldLoading = 2;
        }

        /// <summary>
        /// Saves persistent data before asking the framework to close.
        /// </summary>
        public void ExitGame()
        {
            _Global.Save();
            Exit();
        }

        public bool IsJoystick
        {
            get
            {
                return _IsJoystick;
            }
            set
            {
                _IsJoystick = value;
            }
        }

        public void SetCurrentTrialMode()
        {
            _IsCurrentlyTrialMode = IsTrialMode();
        }

        public bool IsCurrentlyTrialMode()
        {
            return _IsCurrentlyTrialMode;
        }

        /// <summary>
        /// Unlike IsCurrentlyTrialMode, this asks the Guide each time it is called.
        /// </summary>
        public bool IsTrialMode()
        {
            return Guide.IsTrialMode;
        }

        /// <summary>
        /// Opens the marketplace only in trial mode, when the active player may buy content and no
        /// Guide screen is showing. A privilege error with a signed-in gamer shows a one-pane,
        /// online-only sign-in, and any other exception is ignored.
        /// </summary>
        public void ShowMarketplace()
        {
            try
            {
                if (Guide.IsTrialMode)
                {
                    if (CanPlayerBuyGame(ThePlayerIndex))
                    {
                        if (!Guide.IsVisible)
                        {
                            try
                            {
                                Guide.ShowMarketplace(ThePlayerIndex);
                            }
                            catch (GamerPrivilegeException)
                            {
                                if (Gamer.SignedInGamers[ThePlayerIndex] == null)
                                {

                                }
                                else
                                {
                                    Guide.ShowSignIn(1, true);
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns false when no gamer is signed in on that pad or when reading the privileges
        /// throws; otherwise it returns the purchase-content privilege.
        /// </summary>
        public static bool CanPlayerBuyGame(PlayerIndex player)
        {
            try
            {
                SignedInGamer iSIG = Gamer.SignedInGamers[player];
                if (iSIG == null)
                    return false;
                return iSIG.Privileges.AllowPurchaseContent;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Forwards to the running game; a world must have been loaded for _CurrentGame to exist.
        /// </summary>
        public void AddHealth()
        {
            _CurrentGame.AddHealth();
        }

        public void AddOxygen()
        {
            _CurrentGame.AddOxygen();
        }

        public void AddTorpedo()
        {
            _CurrentGame.AddTorpedo();
        }

        /// <summary>
        /// Resets the difficulty screen each time it is opened, so earlier choices do not carry
        /// over.
        /// </summary>
        public void SelectDifficulty()
        {
            _SelectDifficulty.ResetEverything();
            _GameView = GameView.SelectDifficulty;

        }

        public void SetDifficulty(int Diff)
        {
            _StartDifficulty = Diff;
        }

        /// <summary>
        /// With IsPlaying false it asks for a fresh game by clearing the load flag, and the
        /// GameLoading branch of Update then starts the loader. With true it resumes play, drops
        /// the spend-gold screen if that was open, and clears both pause flags.
        /// </summary>
        public void StartGame(bool IsPlaying)
        {
            _PercentFade = 255;
            if (!IsPlaying)
            {
                IsGameLoading = 0;
                _GameView = GameView.GameLoading;
            }
            else
            {
                if (_GameView == GameView.SpendGold)
                    _SpendGold = null;

                _GameView = GameView.RunGame;
                IsPaused = false;
                if (_Menu != null)
                    _Menu.IsPaused = false;
            }
        }

        /// <summary>
        /// Update sees the cleared flag in LoadNextWorld and moves NextWorldNumber on by one before
        /// loading.
        /// </summary>
        public void LoadNextLevel()
        {
            _PercentFade = 255;
            IsGameLoading = 0;
            _GameView = GameView.LoadNextWorld;
        }

        /// <summary>
        /// Drops all loaded content, reloads the splash assets and sends the game back through the
        /// splash view, which starts a new menu load. Because _TotalLoadingTime only grows, the
        /// 2-second minimum has normally passed already on later visits.
        /// </summary>
        public void ShowMainMenu()
        {
            Content.Unload();
            LoadGraphics();
            IsMenuLoading = 0;
            _GameView = GameView.SplashScreen;
        }

        /// <summary>
        /// The cleared flag makes the SpendGold branch of Update start a fresh background load.
        /// </summary>
        public void ShowSpendGold()
        {
            IsSpendGoldLoading = 0;
            _GameView = GameView.SpendGold;
        }

        /// <summary>
        /// Checks pads One to Four in order, and any of A, B, X, Y, a D-pad direction or left stick
        /// movement makes that pad active. The empty branches leave the index unchanged, and when
        /// several pads are used in the same frame the highest-numbered one wins.
        /// </summary>
        private void DetectGamePad()
        {
            if (!(GamePad.GetState(PlayerIndex.One).Buttons.A == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.One).Buttons.B == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.One).Buttons.X == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.One).Buttons.Y == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.One).DPad.Down == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.One).DPad.Up == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.One).DPad.Left == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.One).DPad.Right == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.One).ThumbSticks.Left.X != 0 ||
                GamePad.GetState(PlayerIndex.One).ThumbSticks.Left.Y != 0))
            {

            }
            else
            {
                ThePlayerIndex = PlayerIndex.One;
            }

            if (!(GamePad.GetState(PlayerIndex.Two).Buttons.A == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Two).Buttons.B == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Two).Buttons.X == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Two).Buttons.Y == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Two).DPad.Down == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Two).DPad.Up == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Two).DPad.Left == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Two).DPad.Right == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Two).ThumbSticks.Left.X != 0 ||
                GamePad.GetState(PlayerIndex.Two).ThumbSticks.Left.Y != 0))
            {

            }
            else
            {
                ThePlayerIndex = PlayerIndex.Two;
            }

            if (!(GamePad.GetState(PlayerIndex.Three).Buttons.A == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Three).Buttons.B == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Three).Buttons.X == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Three).Buttons.Y == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Three).DPad.Down == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Three).DPad.Up == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Three).DPad.Left == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Three).DPad.Right == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Three).ThumbSticks.Left.X != 0 ||
                GamePad.GetState(PlayerIndex.Three).ThumbSticks.Left.Y != 0))
            {

            }
            else
            {
                ThePlayerIndex = PlayerIndex.Three;
            }

            if (!(GamePad.GetState(PlayerIndex.Four).Buttons.A == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Four).Buttons.B == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Four).Buttons.X == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Four).Buttons.Y == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Four).DPad.Down == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Four).DPad.Up == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Four).DPad.Left == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Four).DPad.Right == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Four).ThumbSticks.Left.X != 0 ||
                GamePad.GetState(PlayerIndex.Four).ThumbSticks.Left.Y != 0))
            {

            }
            else
            {
                ThePlayerIndex = PlayerIndex.Four;
            }
        }

        protected override void Update(GameTime gameTime)
        {
            // Updated directly so gamer services keep running even while IsPaused skips
            // base.Update.
            _gsc.Update(gameTime);
            if (!IsPaused)
            {
                DetectGamePad();

                // Losing focus or pressing the Guide button during play opens the pause menu; in
                // other views it does nothing.
                if (!this.IsActive || GamePad.GetState(ThePlayerIndex).Buttons.BigButton == ButtonState.Pressed)
                {
                    if (_GameView == GameView.RunGame)
                    {
                        _GameView = GameView.PauseAndMenu;
                    }
                }

                // Back acts once per press. It exits from loading and splash, goes back a level or
                // exits from the menu, and toggles between play and the pause menu. The if in the
                // else branch checks its views one after another, so for example Back in SpendGold
                // discards that screen and lands in PauseAndMenu.
                if (GamePad.GetState(ThePlayerIndex).Buttons.Back == ButtonState.Pressed &&
                    _BackReleased)
                {
                    _BackReleased = false;
                    if (_GameView == GameView.GameLoading ||
                        _GameView == GameView.SplashScreen) Exit();

                    if (_GameView == GameView.Menu)
                    {
                        if (_Menu.IsHelp) _Menu.GoBack();
                        else Exit();
                    }
                    if (_GameView == GameView.RunGame)
                    {
                        _GameView = GameView.PauseAndMenu;
                    }
                    else
                    {
                        if (_GameView == GameView.PauseAndMenu)
                        {
                            _GameView = GameView.RunGame;
                        }
                        if (_GameView == GameView.SpendGold)
                        {
                            _SpendGold = null;
                            _GameView = GameView.PauseAndMenu;
                        }
                        if (_GameView == GameView.GameEnd)
                        {
                            _GameView = GameView.Menu;
                        }
                        if (_GameView == GameView.SelectDifficulty)
                        {
                            // TabBack decides whether Back leaves the difficulty screen for the
                            // menu or only steps back within it.
                            if (_SelectDifficulty.TabBack)
                            {
                                _GameView = GameView.Menu;
                            }
                            else
                            {
                                _SelectDifficulty.SelectScreen();
                            }
                        }
                    }
                }

                // Start only pauses. The menu's Start button is disabled so the same press is not
                // also handled inside the pause menu, and it is enabled again once Start reads as
                // released.
                if (GamePad.GetState(ThePlayerIndex).Buttons.Start == ButtonState.Pressed &&
                    _StartReleased)
                {
                    _StartReleased = false;
                    if (_GameView == GameView.RunGame)
                    {
                        _Menu.StartButtonEnabled = false;
                        _GameView = GameView.PauseAndMenu;
                    }
                }

                if (GamePad.GetState(ThePlayerIndex).Buttons.Back == ButtonState.Released)
                {
                    _BackReleased = true;
                }

                if (GamePad.GetState(ThePlayerIndex).Buttons.Start == ButtonState.Released)
                {
                    _StartReleased = true;
                    if (_GameView == GameView.PauseAndMenu)
                    {
                        _Menu.StartButtonEnabled = true;
                    }
                }

                if (_GameView == GameView.RunGame)
                {
                    if (_TurnMusicOn)
                    {
                        // Restarts the song when it has stopped, but at most once per second of
                        // updates, because of the countdown set after each Play.
                        if (MediaPlayer.State == MediaState.Stopped && MediaPlayer.GameHasControl && _MusicPlayDuration <= 0)
                        {
                            MediaPlayer.Volume = 0.5f;
                            MediaPlayer.Play(_NewMusic);
                            _MusicPlayDuration = 1;
                        }
                        else
                        {
                            _MusicPlayDuration = _MusicPlayDuration - gameTime.ElapsedGameTime.TotalSeconds;
                        }
                    }

                    // Fixed-step loop: for example, if 50 ms (500000 ticks) passed since the last
                    // update, the accumulator allows two steps of 222222 ticks each, and the 55556
                    // ticks left over carry into the next frame.
                    var currentTime = gameTime.TotalGameTime.Ticks;
                    // Measures the ticks since the last frame. The other views keep
                    // this.currentTime up to date, so time spent outside play is not caught up.
                    var newTime = currentTime - this.currentTime;
                    this.currentTime = currentTime;

                    this.accumulator += newTime;

                    while (this.accumulator >= dt)
                    {
                        // Each step receives the same gameTime object, so a slow frame runs
                        // several steps with identical timing values.
                        _CurrentGame.Update(gameTime);

                        this.t += dt;
                        this.accumulator -= dt;
                    }
                }
                else
                {
                    // Keeping the time base current here means the first RunGame frame after a
                    // menu or load measures only one frame, so no backlog of steps runs.
                    this.currentTime = gameTime.TotalGameTime.Ticks;
                    if (_GameView == GameView.SplashScreen)
                    {
                        if (_PercentFade > 0)
                            _PercentFade = _PercentFade - 4;

                        // The flag is set before the thread starts, so later frames do not start a
                        // second load while this one runs.
                        if (IsMenuLoading == 0)
                        {
                            _PercentFade = 255;
                            IsMenuLoading = 1;
                            var thread = new System.Threading.Thread(new ThreadStart(LoadMenu));
                            thread.Start();
                        }

                        _SplashLoadingTime = _SplashLoadingTime + gameTime.ElapsedGameTime.TotalSeconds;
                        _TotalLoadingTime = _TotalLoadingTime + gameTime.ElapsedGameTime.TotalSeconds;
                        if (_SplashLoadingTime > 1) { _SplashLoadingTime = 0; }
                        // The menu appears only when loading has finished and the splash has been
                        // shown for more than 2 seconds.
                        if (IsMenuLoading == 2)
                        {
                            if (_TotalLoadingTime > 2)
                            {
                                _Menu.IsPlaying = false;
                                _GameView = GameView.Menu;
                            }
                        }
                    }

                    if (_GameView == GameView.GameEnd)
                    {
                        _EndSequence.Update(gameTime);
                    }

                    if (_GameView == GameView.Menu || _GameView == GameView.PauseAndMenu)
                    {
                        if (_TurnMusicOn)
                        {
                            if (MediaPlayer.State == MediaState.Stopped && MediaPlayer.GameHasControl && _MusicPlayDuration <= 0)
                            {
                                MediaPlayer.Volume = 0.5f;
                                MediaPlayer.Play(_NewMusic);
                                _MusicPlayDuration = 1;
                            }
                            else
                            {
                                _MusicPlayDuration = _MusicPlayDuration - gameTime.ElapsedGameTime.TotalSeconds;
                            }
                        }
                        _Menu.Update(gameTime);
                    }
                    else
                    {
                        if (_GameView == GameView.SelectDifficulty)
                        {
                            _SelectDifficulty.Update(gameTime);
                        }
                    }

                    // The spend-gold screen loads on its first frame in this view, and only its
                    // finished instance is updated; until then Draw shows the menu over the game.
                    if (_GameView == GameView.SpendGold)
                    {
                        if (IsSpendGoldLoading == 0)
                        {
                            IsSpendGoldLoading = 1;
                            var thread = new System.Threading.Thread(new ThreadStart(LoadSpendGold));
                            thread.Start();
                        }
                        if (IsSpendGoldLoading == 2)
                        {
                            _SpendGold.Update(gameTime);
                        }
                    }

                    if (_GameView == GameView.GameLoading)
                    {
                        if (_PercentFade > 0)
                            _PercentFade = _PercentFade - 4;

                        // A new game always starts from world 1. Content is unloaded before the
                        // loader thread starts, and the splash assets are reloaded at once because
                        // Draw keeps showing them during the load.
                        if (IsGameLoading == 0)
                        {
                            _PercentFade = 255;
                            NextWorldNumber = 1; WorldNumber = 1;
                            IsGameLoading = 1;
                            Content.Unload();
                            LoadGraphics();
                            var thread = new System.Threading.Thread(new ThreadStart(LoadGame));
                            thread.Start();
                        }
                        _SplashLoadingTime = _SplashLoadingTime + gameTime.ElapsedGameTime.TotalSeconds;
                        _TotalLoadingTime = _TotalLoadingTime + gameTime.ElapsedGameTime.TotalSeconds;
                        if (_SplashLoadingTime > 1) { _SplashLoadingTime = 0; }
                        // NewGame runs before the starting difficulty is applied to the shared
                        // game state.
                        if (IsGameLoading == 2)
                        {
                            _CurrentGame.NewGame();
                            _State.Difficulty = _StartDifficulty;
                            _GameView = GameView.RunGame;
                        }
                    }
                    if (_GameView == GameView.LoadNextWorld)
                    {
                        if (_PercentFade > 0)
                            _PercentFade = _PercentFade - 4;

                        // For example, with NextWorldNumber 3 the increment gives 4, which is over
                        // 3, so the world wraps to 1, difficulty goes up by one, a better score
                        // becomes the high score, and the end sequence loads on this thread
                        // instead of a world load.
                        if (IsGameLoading == 0)
                        {
                            _PercentFade = 255;
                            NextWorldNumber++;

                            bool IsLoad = true;
                            if (NextWorldNumber > 3)
                            {
                                NextWorldNumber = 1;
                                _State.Difficulty = _State.Difficulty + 1;
                                if (_State.Score > _Global.HighScore) _Global.HighScore = _State.Score;
                                LoadGameEnd();
                                IsLoad = false;
                            }

                            if (IsLoad)
                            {
                                IsGameLoading = 1;
                                Content.Unload();
                                LoadGraphics();
                                var thread = new System.Threading.Thread(new ThreadStart(LoadGame));
                                thread.Start();
                            }
                        }
                        _SplashLoadingTime = _SplashLoadingTime + gameTime.ElapsedGameTime.TotalSeconds;
                        _TotalLoadingTime = _TotalLoadingTime + gameTime.ElapsedGameTime.TotalSeconds;
                        if (_SplashLoadingTime > 1) { _SplashLoadingTime = 0; }
                        // ContinueGame is used here instead of NewGame when the next world's load
                        // finishes.
                        if (IsGameLoading == 2)
                        {
                            _CurrentGame.ContinueGame();
                            _GameView = GameView.RunGame;
                        }
                    }
                }
                // Runs only while not paused, so registered components other than the directly
                // updated gamer services pause along with the game.
                base.Update(gameTime);
            }
            else
            {
                // While paused, only the menu keeps updating and input is not read here.
                if (_GameView == GameView.Menu || _GameView == GameView.PauseAndMenu)
                {
                    _Menu.Update(gameTime);
                }
            }
        }

        /// <summary>
        /// Draws in layers: the game first, then any menu or spend-gold screen on top. Loading
        /// views draw the splash image, a status line with cycling dots and the fading black
        /// overlay.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            if (_GameView == GameView.RunGame)
            {
                _CurrentGame.Draw(gameTime);
            }
            else
            {
                if (_GameView == GameView.PauseAndMenu)
                {
                    _CurrentGame.Draw(gameTime);
                    _Menu.Draw(gameTime);
                }

                // Until the spend-gold content finishes loading, the pause menu is drawn over the
                // game in its place.
                if (_GameView == GameView.SpendGold)
                {
                    _CurrentGame.Draw(gameTime);
                    if (IsSpendGoldLoading == 2)
                        _SpendGold.Draw(gameTime);
                    else
                        _Menu.Draw(gameTime);
                }

                if (_GameView == GameView.GameEnd)
                {
                    _EndSequence.Draw(gameTime);
                }

                if (_GameView ==GameView.SelectDifficulty)
                {
                    _SelectDifficulty.Draw(gameTime);
                }

                if (_GameView == GameView.SplashScreen || _GameView == GameView.GameLoading || _GameView == GameView.LoadNextWorld)
                {
                    spriteBatch.Begin();
                    spriteBatch.Draw(_Splash1, new Vector2(LeftAdj, TopAdj), Color.White);
                    // Dots follow _SplashLoadingTime: one dot above 0 seconds, two above 0.3 and
                    // three above 0.6, then the cycle resets after 1 second.
                    string Dots = "";
                    if (_SplashLoadingTime > 0) Dots = ".";
                    if (_SplashLoadingTime > 0.3) Dots = "..";
                    if (_SplashLoadingTime > 0.6) Dots = "...";
                    if (_GameView == GameView.SplashScreen)
                        spriteBatch.DrawString(_SplashFont, "Loading" + Dots, new Vector2(660, 450), Color.White);
                    if (_GameView == GameView.GameLoading)
                        spriteBatch.DrawString(_SplashFont, "Game loading" + Dots, new Vector2(610, 450), Color.White);
                    if (_GameView == GameView.LoadNextWorld)
                        spriteBatch.DrawString(_SplashFont, "Next world" + Dots, new Vector2(610, 450), Color.White);
                    spriteBatch.End();

                    // Draws the black texture tinted with alpha _PercentFade over the 800x480
                    // area, so the loading screen fades in from black.
                    if (_PercentFade > 0)
                    {
                        spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
                        var CC = new Color(255, 255, 255, (int)MathHelper.Clamp(_PercentFade, 0f, 255f));
                        Rectangle destinationRectangle = new Rectangle(LeftAdj, TopAdj, GameWidth, GameHeight);
                        Rectangle sourceRectangle = new Rectangle(LeftAdj, TopAdj, _BackgroundBlackTransparency.Width, _BackgroundBlackTransparency.Height);
                        spriteBatch.Draw(_BackgroundBlackTransparency, destinationRectangle, sourceRectangle, CC);
                        spriteBatch.End();
                    }
                }
                else
                {
                    if (_GameView == GameView.Menu)
                    {
                        _Menu.Draw(gameTime);
                    }
                }
            }

            base.Draw(gameTime);
        }


        /// <summary>
        /// currentTime holds the TotalGameTime ticks seen on the previous Update; accumulator holds
        /// ticks not yet used by fixed steps; t adds up the ticks of the steps that have run.
        /// </summary>
        private long t = 0, currentTime = 0, accumulator = 0;
    }
}
