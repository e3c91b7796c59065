/*
 * Runs the in-play part of the submarine game as an XNA drawable component. Initialize creates the
 * helper objects. LoadGraphics(world) must then run before NewGame, ContinueGame, Update or Draw,
 * because it creates the sprite batch, the sub sprite, the textures, the sounds and the world
 * bounds. Each Update reads the gamepad and moves the world position _X/_Y. It then drives the
 * sub's oxygen, turning and surfacing animations and advances enemies, torpedoes, floating text,
 * quests, the battleship and level messages, all through fields handed over by ref.
 * Quests.PrimaryStage gates slow movement, battleship updates, part following and the switch to
 * the next world. Draw renders everything from the same position.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using BattleSub.Classes;

namespace BattleSub.Sections
{
    /// <summary>
    /// Holds all per-run state as fields, so one instance serves every world and every new or
    /// continued game; LoadGraphics and the game-start methods overwrite that state rather than
    /// creating a new component.
    /// </summary>
    public class GameRunning : DrawableGameComponent
    {
        #region " Fields and Props "

        #region " Graphics "

        private SpriteBatch spriteBatch;
        /// <summary>
        /// The game passed to the constructor, cast once; it supplies content loading, the current
        /// and global state, the player index, and the level and menu switches.
        /// </summary>
        private Main _RemGame;
        /// <summary>
        /// Built per world in LoadGraphics; draws the background and the sea floor.
        /// </summary>
        private CurrentTextures _CurTxt = null;
        internal SeaEnemies _SeaEnemies = null;
        internal Torpedo _Torpedo = null;
        private MotionCheck _Motion = null;
        private FloatingNumbers _Floating = null;
        internal Quests _Quests = null;
        internal LevelChange _Level = null;
        internal Battleship _Battleship = null;
        private Waves _Waves = null;

        /// <summary>
        /// Cached reference to Main.GameState; NewGame and ContinueGame re-read it because Main's
        /// state object can be replaced, and several helpers receive this field by ref.
        /// </summary>
        private CurrentGameState _State = null;

        private SpriteFont _Normal = null;

        /// <summary>
        /// World position of the sub: stick up gives positive YMotion, which raises _Y, and _Y at
        /// or above 2380 is the surfaced zone; each draw helper receives these values.
        /// </summary>
        internal float _X = 0f;
        internal float _Y = 0f;

        /// <summary>
        /// Wraps to zero after 0.45 s and is passed to the enemy spawner and updater as their
        /// animation clock.
        /// </summary>
        private double _TimeAnimation = 0;
        private double _TimeAnimationLonger = 0;

        /// <summary>
        /// Sub sprite with up to four sequences: Normal (cruising), Two (turning), Three (surfaced
        /// for air) and Four (lightning, world 3 only).
        /// </summary>
        internal LorbeRio.SpriteEntity _Sub = null;
        /// <summary>
        /// Seconds left in the current turn; set to 0.3 when a turn starts, and any value above
        /// zero means a turn is in progress and also mirrors the torpedo offset.
        /// </summary>
        private double _Turning = 0;
        /// <summary>
        /// Clock fed to _Sub.Animation.Update each frame; while surfaced it also times each breath,
        /// one every 1.55 s.
        /// </summary>
        private double _BoatTimeElapsed = 0;

        private Texture2D _Boat1 = null;
        private Texture2D _Boat2 = null;
        private Texture2D _Boat3 = null;
        private Texture2D _Boat4 = null;
        private Texture2D _Turning1 = null;
        private Texture2D _Turning2 = null;
        private Texture2D _Turning3 = null;
        private Texture2D _Air1 = null;
        private Texture2D _Air2 = null;
        private Texture2D _Air3 = null;

        private Texture2D _OutOf1 = null;
        private Texture2D _OutOf2 = null;
        private Texture2D _OutOf3 = null;
        private Texture2D _OutOf4 = null;
        private Texture2D _Dead1 = null;
        private Texture2D _Dead2 = null;

        /// <summary>
        /// Accumulates seconds for the once-per-second oxygen drain.
        /// </summary>
        private double _TimeOxygen = 0;
        /// <summary>
        /// 0 means no out-of-breath overlay; 1 to 4 select which of _OutOf1.._OutOf4 is overlaid,
        /// cycling while oxygen is low.
        /// </summary>
        private int _OxygenState = 0;
        /// <summary>
        /// Time since the overlay last advanced; the overlay steps every 0.5 s.
        /// </summary>
        private double _OxygenTimeBetween = 0;

        #endregion

        #region " Music "

        private LorbeRio.PlayMusic _OutOf = null;
        private LorbeRio.PlayMusic _Breathing = null;
        private LorbeRio.PlayMusic _Prop = null;
        private LorbeRio.PlayMusic _BubbleSound = null;
        private LorbeRio.PlayMusic _LightningSound = null;

        #endregion

        #region " Status Bar "

        /// <summary>
        /// Empty-bar background; Draw uses it behind both the oxygen and the health bar.
        /// </summary>
        private Texture2D _BlankOxygen = null;
        private Texture2D _FullOxygen = null;
        private Texture2D _TextOxygen = null;

        private Texture2D _TextHealth = null;
        private Texture2D _FullHealth = null;

        private Texture2D _TextScore = null;
        private Texture2D _TextScore0 = null;
        private Texture2D _TextScore1 = null;
        private Texture2D _TextScore2 = null;
        private Texture2D _TextScore3 = null;
        private Texture2D _TextScore4 = null;
        private Texture2D _TextScore5 = null;
        private Texture2D _TextScore6 = null;
        private Texture2D _TextScore7 = null;
        private Texture2D _TextScore8 = null;
        private Texture2D _TextScore9 = null;

        /// <summary>
        /// Yellow digit glyphs used by DrawGold; the white _TextScore0-9 set above is used by
        /// DrawScore.
        /// </summary>
        private Texture2D _Y_TextScore0 = null;
        private Texture2D _Y_TextScore1 = null;
        private Texture2D _Y_TextScore2 = null;
        private Texture2D _Y_TextScore3 = null;
        private Texture2D _Y_TextScore4 = null;
        private Texture2D _Y_TextScore5 = null;
        private Texture2D _Y_TextScore6 = null;
        private Texture2D _Y_TextScore7 = null;
        private Texture2D _Y_TextScore8 = null;
        private Texture2D _Y_TextScore9 = null;

        private Texture2D _JoystickBackground = null;
        private Texture2D _JoystickNib = null;

        #endregion

        #region " Joystick "

        /// <summary>
        /// Zeroed at the start of every Update and again by NewGame and ContinueGame.
        /// </summary>
        private int _JoystickX = 0;
        private int _JoystickY = 0;
        private bool _IsJoystickPressed = false;

        #endregion

        private LorbeRio.PlayMusic _Explode = null;
        private LorbeRio.GlobalState _GlobalState;

        /// <summary>
        /// Movement accumulated since the last facing or tilt decision; Update compares them with
        /// small thresholds (±1 or ±2 for X, ±10 for Y) and zeroes them once a decision is made.
        /// </summary>
        private double _CurrentXChange = 0;
        private double _CurrentYChange = 0;

        /// <summary>
        /// Recomputed at each Update; UpdateMenu reuses whatever value the last Update left.
        /// </summary>
        private int _NumberOfBadies = 25;

        /// <summary>
        /// Set when health reaches zero; _TimeDead then counts down from 4 s to the return to the
        /// main menu.
        /// </summary>
        internal bool _IsDead = false;
        private double _TimeDead = 0;

        /// <summary>
        /// Seconds since the last torpedo; firing needs more than 0.5 s.
        /// </summary>
        private double _BetweenTorpedos = 0;

        /// <summary>
        /// Passed by ref to MotionCheck, which owns their meaning.
        /// </summary>
        private int _BounceY = 0;
        private int _BounceX = 0;

        /// <summary>
        /// Bounds passed to the motion, enemy, torpedo, quest and battleship helpers; only the
        /// world-3 branch of LoadGraphics changes them from these defaults.
        /// </summary>
        internal int _WorldNumber = 1;
        private int _WorldLeft = 20;
        private int _WorldTop = 30;
        private int _WorldWidth = 3875;
        private int _WorldHeight = 2350;
        #endregion

        #region " Constructor "

        /// <summary>
        /// The cast throws InvalidCastException if the game is not a Main, so this component works
        /// only inside that game class.
        /// </summary>
        public GameRunning(Game game)
            : base(game)
        {
            _RemGame = (Main)game;
        }

        #endregion

        #region " Initiailize "

        /// <summary>
        /// Sets a starting position and creates the helpers once; the textures are loaded later by
        /// LoadGraphics, which needs the world number.
        /// </summary>
        public override void Initialize()
        {
            _X = 300;
            _Y = 2100;

            _State = _RemGame.GameState;

            _SeaEnemies = new SeaEnemies(_RemGame);
            _Torpedo = new Torpedo(_RemGame);
            _Motion = new MotionCheck(_RemGame);
            _Floating = new FloatingNumbers(_RemGame);
            _Quests = new Quests(_RemGame);
            _Level = new LevelChange(_RemGame);
            _Battleship = new Battleship(_RemGame);

            // Keeps the shared cross-game state (high score, gold) that death handling and the HUD
            // read.
            _GlobalState = _RemGame.GlobalState;

            base.Initialize();
        }

        #endregion

        #region " Load Graphics "

        /// <summary>
        /// Loads everything for one world; it also sets the starting quest stage for the world and,
        /// for world 3, the narrower bounds, so it must run before the game-start methods that rely
        /// on those values.
        /// </summary>
        public void LoadGraphics(int WorldNumber)
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            _CurTxt = new CurrentTextures(_RemGame, WorldNumber);
            _SeaEnemies.WorldNumber = WorldNumber;
            _WorldNumber = WorldNumber;

            _Waves = new Waves(_RemGame, WorldNumber);

            _Normal = _RemGame.Content.Load<SpriteFont>("Normal");

            _Boat1 = _RemGame.Content.Load<Texture2D>(@"Boat\sub_normal_1");
            _Boat2 = _RemGame.Content.Load<Texture2D>(@"Boat\sub_normal_2");
            _Boat3 = _RemGame.Content.Load<Texture2D>(@"Boat\sub_normal_3");
            _Boat4 = _RemGame.Content.Load<Texture2D>(@"Boat\sub_normal_4");
            _Turning1 = _RemGame.Content.Load<Texture2D>(@"Boat\sub_turning_1");
            _Turning2 = _RemGame.Content.Load<Texture2D>(@"Boat\sub_turning_2");
            _Turning3 = _RemGame.Content.Load<Texture2D>(@"Boat\sub_turning_3");
            _Air1 = _RemGame.Content.Load<Texture2D>(@"Boat\sub_up_for_air_1");
            _Air2 = _RemGame.Content.Load<Texture2D>(@"Boat\sub_up_for_air_2");
            _Air3 = _RemGame.Content.Load<Texture2D>(@"Boat\sub_up_for_air_3");

            // A new sprite is built on each load, discarding any sequence state from the previous
            // world.
            _Sub = new LorbeRio.SpriteEntity();
            // The Normal loop lasts 0.8 s and repeats _Boat1 at the end to close it; Update wraps
            // _BoatTimeElapsed at 0.85 s, just after that last frame.
            _Sub.Animation.Add(_Boat1, 0, false);
            _Sub.Animation.Add(_Boat2, 0.2, false);
            _Sub.Animation.Add(_Boat3, 0.4, false);
            _Sub.Animation.Add(_Boat4, 0.6, false);
            _Sub.Animation.Add(_Boat1, 0.8, false);

            // The turning sequence spans 0.3 s, the same length as the _Turning countdown, so the
            // turn finishes as its last frame (_Boat1) shows.
            _Sub.Animation.AddTo2(_Turning1, 0, false);
            _Sub.Animation.AddTo2(_Turning2, 0.1, false);
            _Sub.Animation.AddTo2(_Turning3, 0.2, false);
            _Sub.Animation.AddTo2(_Boat1, 0.3, false);

            // The surfacing sequence ends at 1.5 s; Update grants a breath when the clock passes
            // 1.55 s and resets it, restarting this sequence.
            _Sub.Animation.AddTo3(_Air1, 0, false);
            _Sub.Animation.AddTo3(_Air2, 0.5, false);
            _Sub.Animation.AddTo3(_Air3, 1, false);
            _Sub.Animation.AddTo3(_Air1, 1.5, false);

            _Sub.Animation.IsRepeat = true;

            _Breathing = new LorbeRio.PlayMusic(_RemGame, @"Boat\Breathing7");
            _Prop = new LorbeRio.PlayMusic(_RemGame, @"Boat\PROP");

            _BlankOxygen = _RemGame.Content.Load<Texture2D>(@"StatusBar\EmptyOxygen");
            _FullOxygen = _RemGame.Content.Load<Texture2D>(@"StatusBar\FullOxygen");
            _TextOxygen = _RemGame.Content.Load<Texture2D>(@"StatusBar\TextOxygen");
            _TextScore = _RemGame.Content.Load<Texture2D>(@"StatusBar\TextScore");
            _TextHealth = _RemGame.Content.Load<Texture2D>(@"StatusBar\TextHealth");
            _FullHealth = _RemGame.Content.Load<Texture2D>(@"StatusBar\FullHealth");

            _TextScore0 = _RemGame.Content.Load<Texture2D>(@"StatusBar\TextScore0");
            _TextScore1 = _RemGame.Content.Load<Texture2D>(@"StatusBar\TextScore1");
            _TextScore2 = _RemGame.Content.Load<Texture2D>(@"StatusBar\TextScore2");
            _TextScore3 = _RemGame.Content.Load<Texture2D>(@"StatusBar\TextScore3");
            _TextScore4 = _RemGame.Content.Load<Texture2D>(@"StatusBar\TextScore4");
            _TextScore5 = _RemGame.Content.Load<Texture2D>(@"StatusBar\TextScore5");
            _TextScore6 = _RemGame.Content.Load<Texture2D>(@"StatusBar\TextScore6");
            _TextScore7 = _RemGame.Content.Load<Texture2D>(@"StatusBar\TextScore7");
            _TextScore8 = _RemGame.Content.Load<Texture2D>(@"StatusBar\TextScore8");
            _TextScore9 = _RemGame.Content.Load<Texture2D>(@"StatusBar\TextScore9");

            _Y_TextScore0 = _RemGame.Content.Load<Texture2D>(@"StatusBar\YellowTextScore0");
            _Y_TextScore1 = _RemGame.Content.Load<Texture2D>(@"StatusBar\YellowTextScore1");
            _Y_TextScore2 = _RemGame.Content.Load<Texture2D>(@"StatusBar\YellowTextScore2");
            _Y_TextScore3 = _RemGame.Content.Load<Texture2D>(@"StatusBar\YellowTextScore3");
            _Y_TextScore4 = _RemGame.Content.Load<Texture2D>(@"StatusBar\YellowTextScore4");
            _Y_TextScore5 = _RemGame.Content.Load<Texture2D>(@"StatusBar\YellowTextScore5");
            _Y_TextScore6 = _RemGame.Content.Load<Texture2D>(@"StatusBar\YellowTextScore6");
            _Y_TextScore7 = _RemGame.Content.Load<Texture2D>(@"StatusBar\YellowTextScore7");
            _Y_TextScore8 = _RemGame.Content.Load<Texture2D>(@"StatusBar\YellowTextScore8");
            _Y_TextScore9 = _RemGame.Content.Load<Texture2D>(@"StatusBar\YellowTextScore9");


            _OutOf1 = _RemGame.Content.Load<Texture2D>(@"Boat\sub_air1");
            _OutOf2 = _RemGame.Content.Load<Texture2D>(@"Boat\sub_air2");
            _OutOf3 = _RemGame.Content.Load<Texture2D>(@"Boat\sub_air3");
            _OutOf4 = _RemGame.Content.Load<Texture2D>(@"Boat\sub_air4");

            _OutOf = new LorbeRio.PlayMusic(_RemGame, @"Boat\OutofBreath4");

            // Runs before the world-3 block, which takes the lightning texture from _SeaEnemies.
            _SeaEnemies.LoadEnemies();

            // The lightning sequence and sound exist only in world 3, and Update calls
            // PlayLightning only when _WorldNumber is 3.
            if (_WorldNumber == 3)
            {
                _Sub.Animation.AddTo4(_SeaEnemies.SubLightning, 0, false);
                _LightningSound = new LorbeRio.PlayMusic(_RemGame, @"Boat\ElectricBlast");
            }

            _Dead1 = _RemGame.Content.Load<Texture2D>(@"Boat\sub_damage");
            _Dead2 = _RemGame.Content.Load<Texture2D>(@"Boat\sub_destroyed");

            _Explode = new LorbeRio.PlayMusic(_RemGame, @"Boat\Explosion");

            _Quests.LoadQuests(WorldNumber);


            _Battleship.LoadGraphics(WorldNumber);

            _JoystickBackground = _RemGame.Content.Load<Texture2D>(@"Joystick\Joystick");
            _JoystickNib = _RemGame.Content.Load<Texture2D>(@"Joystick\JoystickNib");

            _BubbleSound = new LorbeRio.PlayMusic(_RemGame, @"Quests\Bubbles");

            // Starting stages per world are 1, 10 and 25; Update ends a world at stages 9, 24 and
            // 38, so world 1 covers 1–8, world 2 10–23 and world 3 25–37.
            if (WorldNumber == 1)
                _Quests.PrimaryStage = 1;

            if (WorldNumber == 2)
                _Quests.PrimaryStage = 10;

            if (WorldNumber == 3)
            {
                _Quests.PrimaryStage = 25;

                // World 3 has its own bounds, with top 1441 and height 930; Update also pushes the
                // sub back up whenever _Y drops below 1490 there.
                _WorldHeight = 930;
                _WorldLeft = 1;
                _WorldWidth = 3899;
                _WorldTop = 1441;

                // The base starts switched off in world 3; Update turns it back on once the stage
                // reaches 27.
                _Battleship.IsBaseOn = false;

            }
        }

        #endregion

        /// <summary>
        /// Starts the bubble sound only if it is not already playing, so calling this on
        /// consecutive frames does not restart it.
        /// </summary>
        public void PlayBubbles()
        {
            if (!_BubbleSound.IsPlaying()) _BubbleSound.Play();
        }

        /// <summary>
        /// Sets the level banner text and its left offset for the current world; ContinueGame may
        /// overwrite it afterwards.
        /// </summary>
        private void ShowStartingMessage()
        {
            if (_WorldNumber == 1)
            {
                _Level.Message = "First colony of Oceania";
                _Level.MessageLeft = 270;
            }

            if (_WorldNumber == 2)
            {
                _Level.Message = "Polluted ocean of sadness.";
                _Level.MessageLeft = 270;
            }

            if (_WorldNumber == 3)
            {
                _Level.Message = "Ancient pool of the oasis.";
                _Level.MessageLeft = 260;
            }
        }

        #region " New Game "

        /// <summary>
        /// Starts a fresh run: a new GameState with one torpedo, level 1, every helper cleared, and
        /// the sub reset to its spawn and screen position.
        /// </summary>
        public void NewGame()
        {
            _RemGame.GameState = new CurrentGameState();
            _RemGame.GameState.Shots = 1;
            // Re-read because the object was just replaced; without this, _State and the helpers
            // given it by ref would still point at the old run's state.
            _State = _RemGame.GameState;

            _Level.Level = 1;

            _SeaEnemies.Clear();
            _Torpedo.Clear();
            _Floating.Clear();
            _Quests.Clear();
            _Battleship.Clear();
            _Level.Clear();

            _X = 200.2f;
            _Y = 2200.2f;

            _IsDead = false;

            // Fixed screen spot for the sub sprite; the death sequence moves it and resets it to
            // this same point.
            _Sub.Animation.AnimationLocation = new Vector2(340, 200);
            _Sub.Animation.IsVisible = true;

            _JoystickX = 0;
            _JoystickY = 0;
            _IsJoystickPressed = false;
            _Sub.UserControl = true;

            ShowStartingMessage();

            GC.Collect();
        }

        #endregion

        #region " Continue Game "

        /// <summary>
        /// Like NewGame but keeps the existing GameState, so score, shots, health and oxygen carry
        /// over, and the level is set to 2.
        /// </summary>
        public void ContinueGame()
        {
            _State = _RemGame.GameState;

            _Level.Level = 2;

            _SeaEnemies.Clear();
            _Torpedo.Clear();
            _Floating.Clear();
            _Quests.Clear();
            _Battleship.Clear();
            _Level.Clear();

            _X = 200.2f;
            _Y = 2200.2f;

            _IsDead = false;

            _Sub.Animation.AnimationLocation = new Vector2(340, 200);
            _Sub.Animation.IsVisible = true;

            _JoystickX = 0;
            _JoystickY = 0;
            _IsJoystickPressed = false;
            _Sub.UserControl = true;

            ShowStartingMessage();

            // In world 1 a raised difficulty replaces the world banner; Difficulty 1 and 2 get
            // their own text, and any other value keeps the world message but still moves it to
            // offset 260.
            if (_WorldNumber == 1 && _State.Difficulty > 0)
            {
                if (_State.Difficulty == 1)
                    _Level.Message = "Difficulty increased to Normal";
                if (_State.Difficulty == 2)
                    _Level.Message = "Difficulty increased to Hard";

                _Level.MessageLeft = 260;
            }

            GC.Collect();
        }

        #endregion

        /// <summary>
        /// Exposes the quest stage so Main can see progress without reaching into Quests.
        /// </summary>
        public int QuestPrimaryStage
        {
            get
            {
                return _Quests.PrimaryStage;
            }
        }

        /// <summary>
        /// Pickup handlers: each plays the pickup sound, changes GameState and shows floating text
        /// at the sub's world position.
        /// </summary>
        public void AddHealth()
        {
            _Motion.PlayPickup();
            _RemGame.GameState.AdjustHealth(100);
            _Floating.Add("+100 Health", _Sub.RelativeX, _Sub.RelativeY,
                1, Color.Red);
        }

        public void AddOxygen()
        {
            _Motion.PlayPickup();
            _RemGame.GameState.AddOxygen(100);
            _Floating.Add("+100 Oxygen", _Sub.RelativeX, _Sub.RelativeY,
                1, Color.White);
        }

        /// <summary>
        /// Torpedo count is capped at 3: with 3 shots a pickup gives 4, which is clamped back to 3,
        /// though the "+1 Torpedo" text still shows.
        /// </summary>
        public void AddTorpedo()
        {
            _Motion.PlayPickup();
            _RemGame.GameState.Shots += 1;

            if (_RemGame.GameState.Shots > 3) _RemGame.GameState.Shots = 3;

            _Floating.Add("+1 Torpedo", _Sub.RelativeX, _Sub.RelativeY,
                1, Color.Yellow);
        }

        #region " Update "

        /// <summary>
        /// One game frame. Its steps run in this order: oxygen overlay, player input and movement,
        /// tilt, enemy spawning, surface and turn detection, animation clocks, oxygen drain, helper
        /// updates, then stage-driven events and death handling. A world change returns early after
        /// LoadNextLevel.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (!_IsDead)
            {
                // The overlay runs only while alive, with oxygen below 33 and the Normal sequence
                // showing. Entering sets state 1 at once; then every 0.5 s the state steps 2, 3, 4
                // and wraps to 1, playing the out-of-breath sound at each step and showing
                // "Surface!" at state 4. Any other case clears the overlay.
                if (_RemGame.GameState.Oxygen < 33 && _Sub.Animation.WhichAnimation == LorbeRio.AnimationSequence.WhichAnimationToShow.Normal)
                {
                    if (_OxygenState == 0)
                    {
                        _OxygenState = 1;
                        _Sub.Animation.OverlayTexture = _OutOf1;
                    }
                    else
                    {
                        _OxygenTimeBetween += gameTime.ElapsedGameTime.TotalSeconds;

                        if (_OxygenTimeBetween > 0.5)
                        {
                            _OxygenTimeBetween = 0;
                            _OxygenState += 1;

                            PlayOutOfBreath();

                            if (_OxygenState > 4) _OxygenState = 1;

                            if (_OxygenState == 1) _Sub.Animation.OverlayTexture = _OutOf1;
                            if (_OxygenState == 2) _Sub.Animation.OverlayTexture = _OutOf2;
                            if (_OxygenState == 3) _Sub.Animation.OverlayTexture = _OutOf3;
                            if (_OxygenState == 4)
                            {
                                _Sub.Animation.OverlayTexture = _OutOf4;
                                _Floating.Add("Surface!", _Sub.RelativeX, _Sub.RelativeY, 1, Color.White);
                            }
                        }
                    }
                }
                else
                {
                    _OxygenState = 0;
                    _Sub.Animation.OverlayTexture = null;
                }
            }

            // These clocks advance even when dead or without user control, so enemy animation
            // keeps running.
            _TimeAnimation += gameTime.ElapsedGameTime.TotalSeconds;
            _TimeAnimationLonger += gameTime.ElapsedGameTime.TotalSeconds;

            if (_TimeAnimation > 0.45) _TimeAnimation = 0;

            if (_TimeAnimationLonger > 1) _TimeAnimationLonger = 0;

            float XMotion = 0;
            float YMotion = 0;

            _JoystickX = 0;
            _JoystickY = 0;

            // Input and movement are skipped while dead or when user control is off, so the sub
            // stays where it is.
            if (!_IsDead && _Sub.UserControl)
            {
                // The A button is checked every frame while held, and _BetweenTorpedos alone
                // limits the rate to one shot per 0.5 s.
                if (GamePad.GetState(_RemGame.ThePlayerIndex).IsButtonDown(Buttons.A) && _BetweenTorpedos > 0.5)
                {
                    // The launch offset is ±15 by facing: -15 when flipped, +15 unflipped, and
                    // mirrored while a turn is in progress.
                    int XOff = 0;
                    if (_Sub.Animation.CurrentEffect == SpriteEffects.FlipHorizontally)
                    {
                        XOff = -15;
                    }
                    if (_Sub.Animation.CurrentEffect == SpriteEffects.None)
                    {
                        XOff = 15;
                    }

                    if (_Turning > 0) XOff = -XOff;
                    _Torpedo.FireTorpedo(_Sub.Animation.AnimationLocation.X, _Sub.Animation.AnimationLocation.Y, XOff, (int)_X, (int)_Y, _RemGame.GameState.Shots);
                    _BetweenTorpedos = 0;
                }

                // B during stage 2 checks the surfaced sequence: surfaced gives +100 score and
                // moves to stage 3; otherwise the stage drops back to 1 and bubbles play. Either
                // way the stage leaves 2, so holding B does not repeat this.
                if (GamePad.GetState(_RemGame.ThePlayerIndex).IsButtonDown(Buttons.B) && _Quests.PrimaryStage == 2)
                {
                    if (_Sub.Animation.WhichAnimation == LorbeRio.AnimationSequence.WhichAnimationToShow.Three)
                    {
                        _Floating.Add("Primary complete", _Sub.RelativeX, _Sub.RelativeY, 1, Color.White);
                        _RemGame.GameState.AdjustScore(100);
                        _Battleship.PlayBoatPip();
                        _Quests.PrimaryStage += 1;
                    }
                    else
                    {
                        _Floating.Add("Requires surface", _Sub.RelativeX, _Sub.RelativeY, 1, Color.White);
                        _Quests.PrimaryStage -= 1;
                        PlayBubbles();
                    }
                }

                // During stages 12, 15 and 18 the stick is scaled by 3 instead of 60, giving at
                // most 3 per frame. For example, a stick at 0.5 gives 30 (clamped to 12 below)
                // normally, but only 1.5 in these stages.
                if (_Quests.PrimaryStage == 12 || _Quests.PrimaryStage == 15 || _Quests.PrimaryStage == 18)
                {
                    YMotion += GamePad.GetState(_RemGame.ThePlayerIndex).ThumbSticks.Left.Y * 3;
                    XMotion += -GamePad.GetState(_RemGame.ThePlayerIndex).ThumbSticks.Left.X * 3;
                }
                else
                {
                    YMotion += GamePad.GetState(_RemGame.ThePlayerIndex).ThumbSticks.Left.Y * 60;
                    XMotion += -GamePad.GetState(_RemGame.ThePlayerIndex).ThumbSticks.Left.X * 60;
                }

                // D-pad presses replace the stick value instead of adding to it; checked in order,
                // Right wins over Left and Down over Up when both are held.
                if (GamePad.GetState(_RemGame.ThePlayerIndex).DPad.Left == ButtonState.Pressed)
                {
                    XMotion = 12;
                }
                if (GamePad.GetState(_RemGame.ThePlayerIndex).DPad.Right == ButtonState.Pressed)
                {
                    XMotion = -12;
                }
                if (GamePad.GetState(_RemGame.ThePlayerIndex).DPad.Up == ButtonState.Pressed)
                {
                    YMotion = 12;
                }
                if (GamePad.GetState(_RemGame.ThePlayerIndex).DPad.Down == ButtonState.Pressed)
                {
                    YMotion = -12;
                }

                // The clamp caps motion at 12 per frame on each axis, whatever the source.
                if (XMotion > 12) XMotion = 12;
                if (XMotion < -12) XMotion = -12;
                if (YMotion > 12) YMotion = 12;
                if (YMotion < -12) YMotion = -12;

                // Motion and position are passed by ref, so the values applied below are whatever
                // MotionCheck leaves after its own checks against enemies, bounds and quests.
                _Motion.CheckMotionDirection(gameTime.ElapsedGameTime.TotalSeconds,
                                            ref _X, ref _Y, ref YMotion, ref XMotion,
                                            ref _SeaEnemies, ref _Sub,
                                            ref _BounceX, ref _BounceY,
                                            ref _State, ref _Floating, ref _Quests, ref _GlobalState,
                                            _WorldLeft, _WorldTop, _WorldWidth, _WorldHeight);

                _Y += YMotion;
                _X += XMotion;

                // These accumulators feed the tilt and turn decisions below; they keep growing
                // until a threshold is crossed.
                _CurrentXChange += XMotion;
                _CurrentYChange += YMotion;


                // In world 3 the lightning sound plays for as long as the Four sequence shows.
                if (_WorldNumber == 3)
                {
                    if (_Sub.Animation.WhichAnimation == LorbeRio.AnimationSequence.WhichAnimationToShow.Four)
                    {
                        PlayLightning();
                    }

                    // These are per-frame nudges of 12, not hard clamps, so _Y can sit past the
                    // limit for a frame; X, by contrast, is hard-clamped to 100–3900.
                    if (_Y < 1490) _Y += 12;
                }
                else
                {
                    if (_Y < 30) _Y += 12;
                }

                if (_Y > 2400) _Y -= 12;

                if (_X < 100) _X = 100;
                if (_X > 3900) _X = 3900;

                // Tilt applies only in the Normal sequence. Accumulated vertical change beyond ±10
                // tilts the sprite 0.01 per step, up to ±0.2, with a direction that depends on
                // facing. For example, at 12 per frame each frame crosses the threshold, so full
                // tilt takes 20 frames. When this frame's vertical motion is within ±2, the tilt
                // eases back toward 0 by 0.01 per frame.
                if (_Sub.Animation.WhichAnimation == LorbeRio.AnimationSequence.WhichAnimationToShow.Normal)
                {
                    bool bMoveLeft = false;
                    bool bMoveRight = false;

                    if (_CurrentYChange < -10)
                    {
                        if (_Sub.Animation.CurrentEffect == SpriteEffects.None) bMoveRight = true;
                        else bMoveLeft = true;
                    }

                    if (_CurrentYChange > 10)
                    {
                        if (_Sub.Animation.CurrentEffect == SpriteEffects.None) bMoveLeft = true;
                        else bMoveRight = true;
                    }

                    if (bMoveRight)
                    {
                        _Sub.Animation.CurrentRotate -= 0.01f;
                        _CurrentYChange = 0;

                        if (_Sub.Animation.CurrentRotate < -0.2f) _Sub.Animation.CurrentRotate = -0.2f;
                    }

                    if (bMoveLeft)
                    {
                        _Sub.Animation.CurrentRotate += 0.01f;
                        _CurrentYChange = 0;

                        if (_Sub.Animation.CurrentRotate > 0.2f) _Sub.Animation.CurrentRotate = 0.2f;
                    }

                    if (YMotion >= -2 && YMotion <= 2)
                    {
                        if (_Sub.Animation.CurrentRotate < 0) _Sub.Animation.CurrentRotate += 0.01f;
                        if (_Sub.Animation.CurrentRotate > 0) _Sub.Animation.CurrentRotate -= 0.01f;
                    }
                }
                else
                {
                    // While turning the tilt eases back to level; while surfaced or in lightning
                    // it snaps to 0 and pending vertical change is dropped.
                    if (_Sub.Animation.WhichAnimation == LorbeRio.AnimationSequence.WhichAnimationToShow.Two)
                    {
                        if (_Sub.Animation.CurrentRotate < 0) _Sub.Animation.CurrentRotate += 0.01f;
                        if (_Sub.Animation.CurrentRotate > 0) _Sub.Animation.CurrentRotate -= 0.01f;
                    }
                    else
                    {
                        _Sub.Animation.CurrentRotate = 0;
                        _CurrentYChange = 0;
                    }
                }

                // The sprite keeps integer copies of the world position; enemies, floating text
                // and the part-following methods read these.
                _Sub.RelativeX = (int)_X;
                _Sub.RelativeY = (int)_Y;
            }

            // Enemy target count: 25, plus 20 after stage 4, plus 20 in world 2, plus 20 on Hard
            // or 10 on Normal. For example, world 2 at stage 12 on Hard gives 25+20+20+20 = 85.
            _NumberOfBadies = 25;
            if (_Quests.PrimaryStage > 4)
                _NumberOfBadies += 20;

            if (_WorldNumber == 2)
                _NumberOfBadies += 20;

            if (_State.Difficulty == 2)
                _NumberOfBadies += 20;

            if (_State.Difficulty == 1)
                _NumberOfBadies += 10;

            _SeaEnemies.AddEnemies(_NumberOfBadies, _TimeAnimation, _WorldLeft, _WorldTop, _WorldWidth, _WorldHeight, _X, _Y, _Sub, ref _Quests);

            // Surfaced zone. Facing follows accumulated X with a threshold of 1. The surfacing
            // sequence starts once, on the first frame in the zone with user control, resetting
            // the clock, turn, overlay and tilt and playing a breath.
            if (_Y >= 2380)
            {
                if (_CurrentXChange >= 1)
                {
                    _Sub.Animation.CurrentEffect = SpriteEffects.None;
                    _CurrentXChange = 0;
                }
                else
                {
                    if (_CurrentXChange <= -1)
                    {
                        _Sub.Animation.CurrentEffect = SpriteEffects.FlipHorizontally;
                        _CurrentXChange = 0;
                    }
                }

                if (_Sub.Animation.WhichAnimation != LorbeRio.AnimationSequence.WhichAnimationToShow.Three && _Sub.UserControl)
                {
                    _Sub.Animation.WhichAnimation = LorbeRio.AnimationSequence.WhichAnimationToShow.Three;
                    _Sub.Animation.CurrentTexture = _Boat1;
                    _Turning = 0;

                    _BoatTimeElapsed = 0;

                    _OxygenState = 0;
                    _Sub.Animation.OverlayTexture = null;
                    _Sub.Animation.ResetShown3();
                    PlayBreathing();

                    _Sub.Animation.CurrentRotate = 0;
                }
            }
            else
            {
                PlayProp();

                if (_Sub.Animation.WhichAnimation == LorbeRio.AnimationSequence.WhichAnimationToShow.Three)
                    _Sub.Animation.WhichAnimation = LorbeRio.AnimationSequence.WhichAnimationToShow.Normal;

                // Turn detection needs accumulated X of at least 2 either way. A turn starts if
                // not already turning and facing the other way; if a turn is already running,
                // pushing back the other way restarts the 0.3 s timer and flips the facing. In
                // this branch the accumulator is cleared in every case.
                if (_CurrentXChange >= 2)
                {
                    if (_Sub.Animation.CurrentEffect == SpriteEffects.FlipHorizontally && _Turning == 0)
                    {
                        _Turning = 0.3;
                        _BoatTimeElapsed = 0;
                        _Sub.Animation.WhichAnimation = LorbeRio.AnimationSequence.WhichAnimationToShow.Two;

                        _OxygenState = 0;
                        _Sub.Animation.OverlayTexture = null;

                        _Sub.Animation.CurrentRotate = 0;
                    }
                    else
                    {
                        if (_Sub.Animation.CurrentEffect == SpriteEffects.None && _Turning > 0)
                        {
                            _Turning = 0.3;
                            _BoatTimeElapsed = 0;
                            _Sub.Animation.WhichAnimation = LorbeRio.AnimationSequence.WhichAnimationToShow.Two;

                            _OxygenState = 0;
                            _Sub.Animation.OverlayTexture = null;

                            _Sub.Animation.CurrentRotate = 0;

                            _Sub.Animation.CurrentEffect = SpriteEffects.FlipHorizontally;
                        }
                    }

                    _CurrentXChange = 0;
                }
                else
                {
                    // Values between -2 and 2 keep accumulating across frames, so slow input still
                    // triggers a turn; for example, 0.5 per frame reaches -2 after four frames.
                    if (_CurrentXChange <= -2)
                    {
                        if (_Sub.Animation.CurrentEffect == SpriteEffects.None && _Turning == 0)
                        {
                            _Turning = 0.3;
                            _BoatTimeElapsed = 0;
                            _Sub.Animation.WhichAnimation = LorbeRio.AnimationSequence.WhichAnimationToShow.Two;

                            _OxygenState = 0;
                            _Sub.Animation.OverlayTexture = null;

                            _Sub.Animation.CurrentRotate = 0;
                        }
                        else
                        {
                            if (_Sub.Animation.CurrentEffect == SpriteEffects.FlipHorizontally && _Turning > 0)
                            {
                                _Turning = 0.3;
                                _BoatTimeElapsed = 0;
                                _Sub.Animation.WhichAnimation = LorbeRio.AnimationSequence.WhichAnimationToShow.Two;

                                _OxygenState = 0;
                                _Sub.Animation.OverlayTexture = null;

                                _Sub.Animation.CurrentRotate = 0;

                                _Sub.Animation.CurrentEffect = SpriteEffects.None;
                            }
                        }

                        _CurrentXChange = 0;
                    }
                }
            }


            _BoatTimeElapsed += gameTime.ElapsedGameTime.TotalSeconds;

            _TimeOxygen += gameTime.ElapsedGameTime.TotalSeconds;

            // When the turn timer runs out, facing comes from this frame's XMotion: positive
            // unflips, negative flips, and zero toggles the current facing. The sprite then
            // returns to Normal with a fresh clock and turning sequence.
            if (_Turning > 0)
            {
                _Turning -= gameTime.ElapsedGameTime.TotalSeconds;

                if (_Turning <= 0)
                {
                    if (XMotion > 0)
                    {
                        _Sub.Animation.CurrentEffect = SpriteEffects.None;
                    }
                    if (XMotion < 0)
                    {
                        _Sub.Animation.CurrentEffect = SpriteEffects.FlipHorizontally;
                    }
                    if (XMotion == 0)
                    {
                        if (_Sub.Animation.CurrentEffect == SpriteEffects.None)
                            _Sub.Animation.CurrentEffect = SpriteEffects.FlipHorizontally;
                        else _Sub.Animation.CurrentEffect = SpriteEffects.None;
                    }

                    _Sub.Animation.WhichAnimation = LorbeRio.AnimationSequence.WhichAnimationToShow.Normal;
                    _Sub.Animation.CurrentTexture = _Boat1;
                    _Turning = 0;

                    _BoatTimeElapsed = 0;

                    _Sub.Animation.ResetShown2();

                    _OxygenState = 0;
                    _Sub.Animation.OverlayTexture = null;
                }
            }
            else
            {
                // While surfaced and not turning, every 1.55 s grants +10 oxygen and a breath, but
                // only while oxygen is below 100; the clock resets either way.
                if (_Sub.Animation.WhichAnimation == LorbeRio.AnimationSequence.WhichAnimationToShow.Three)
                {
                    if (_BoatTimeElapsed > 1.55)
                    {
                        _BoatTimeElapsed = 0;

                        if (_RemGame.GameState.Oxygen < 100)
                        {
                            _RemGame.GameState.AddOxygen(10);
                            _Floating.Add("+10", _Sub.RelativeX, _Sub.RelativeY, 1, Color.Blue);

                            PlayBreathing();
                        }
                    }
                }
                else
                {
                    // Wraps the Normal loop's clock just after its last frame at 0.8 s.
                    if (_BoatTimeElapsed > 0.85)
                        _BoatTimeElapsed = 0;
                }
            }

            // Oxygen drains only when not surfaced and under user control. Once per second, oxygen
            // above zero loses 1 and adds 1 to the score; at zero oxygen health drops by 10
            // instead. For example, 100 oxygen lasts 100 s, then health falls 10 per second, and
            // the red "-10" appears only while health is still above zero.
            if (_Sub.Animation.WhichAnimation != LorbeRio.AnimationSequence.WhichAnimationToShow.Three && _Sub.UserControl)
            {
                if (_TimeOxygen > 1)
                {
                    _TimeOxygen = 0;

                    if (_RemGame.GameState.Oxygen == 0)
                    {
                        if (_RemGame.GameState.Health > 0)
                            _Floating.Add("-10", _Sub.RelativeX, _Sub.RelativeY, 1, Color.Red);

                        _RemGame.GameState.AdjustHealth(-10);
                    }
                    else
                    {
                        _RemGame.GameState.AddOxygen(-1);
                        _RemGame.GameState.AdjustScore(1);
                    }
                }
            }

            // The animation picks its frame from _BoatTimeElapsed. Every reset of that clock
            // elsewhere in this method therefore restarts the current sequence at its first frame.
            _Sub.Animation.Update(_BoatTimeElapsed);

            // The helpers update in this order: enemies, floating text, torpedoes, then quests, so
            // quests see this frame's enemy and torpedo results.
            _SeaEnemies.Update(_Sub, _TimeAnimation, gameTime.ElapsedGameTime.TotalSeconds, _WorldLeft, _WorldTop, _WorldWidth, _WorldHeight, _RemGame.GameState, ref _Quests, ref _Torpedo, gameTime.ElapsedGameTime.TotalSeconds);

            _Floating.Update(gameTime);

            _Torpedo.Update(gameTime.ElapsedGameTime.TotalSeconds, _WorldLeft, _WorldTop, _WorldWidth, _WorldHeight, _SeaEnemies, _Sub, ref _State, (int)_X, (int)_Y, ref _Floating, ref _Quests, ref _Battleship, ref _Level);

            _Quests.Update(gameTime.ElapsedGameTime.TotalSeconds, ref _Floating, ref _State, ref _Sub, ref _SeaEnemies, _Torpedo, ref _Battleship, _WorldLeft, _WorldTop, _WorldWidth, _WorldHeight, ref _Level);

            // Stages 9, 24 and 38 end a world. The stage is bumped before LoadNextLevel so the
            // check cannot fire again, and the rest of this frame is skipped, including the level
            // banner, torpedo timer, death check and base.Update.
            if (_Quests.PrimaryStage == 9 || _Quests.PrimaryStage == 24 || _Quests.PrimaryStage == 38)
            {
                _Quests.PrimaryStage += 1;
                _RemGame.LoadNextLevel();
            }
            else
            {

                _Level.Update(gameTime.ElapsedGameTime.TotalSeconds);

                // The battleship is updated only during stages 3 and 26, though Draw renders it
                // every frame.
                if (_Quests.PrimaryStage == 3 || _Quests.PrimaryStage == 26)
                {
                    _Battleship.Update(gameTime.ElapsedGameTime.TotalSeconds, _WorldLeft, _WorldTop, _WorldWidth, _WorldHeight, _Sub, ref _SeaEnemies, ref _Quests, ref _Torpedo, (int)_X, (int)_Y, ref _Level, ref _State, ref _Floating);
                }

                // During these stages one of the Check methods pulls PodSprite to a fixed offset
                // from the sub each frame, while movement above is slowed to 3 per frame.
                if (_Quests.PrimaryStage == 12 || _Quests.PrimaryStage == 29)
                {
                    CheckPodPosition();
                }

                if (_Quests.PrimaryStage == 15 || _Quests.PrimaryStage == 32)
                {
                    CheckArmPosition();
                }

                if (_Quests.PrimaryStage == 18 || _Quests.PrimaryStage == 35)
                {
                    CheckDishPosition();
                }

                if (_Quests.PrimaryStage >= 27 && !_Battleship.IsBaseOn)
                {
                    _Battleship.IsBaseOn = true;
                }

                // Advances only on frames that do not switch worlds.
                _BetweenTorpedos += gameTime.ElapsedGameTime.TotalSeconds;

                // Death triggers once: the first frame with health at or below zero sets a 4 s
                // timer and plays the explosion. After 1 s (timer below 3) the sprite sinks 1
                // pixel per frame. At zero the high score is updated if beaten, the sprite
                // location reset and the main menu shown.
                if (!_IsDead && _RemGame.GameState.Health <= 0)
                {
                    _IsDead = true;
                    _TimeDead = 4;

                    _Explode.Play();
                }

                if (_IsDead)
                {
                    _TimeDead -= gameTime.ElapsedGameTime.TotalSeconds;

                    if (_TimeDead < 3)
                    {
                        _Sub.Animation.AnimationLocation = new Vector2(_Sub.Animation.AnimationLocation.X, _Sub.Animation.AnimationLocation.Y + 1);
                    }

                    if (_TimeDead <= 0)
                    {
                        if (_RemGame.GameState.Score > _RemGame.GlobalState.HighScore)
                            _RemGame.GlobalState.HighScore = _RemGame.GameState.Score;

                        _Sub.Animation.AnimationLocation = new Vector2(340, 200);

                        _RemGame.ShowMainMenu();
                    }
                }

                base.Update(gameTime);
            }
        }

        /// <summary>
        /// Moves PodSprite toward the point 35 left of and 100 above the sub's world position, 10
        /// per frame on each axis, or 20 when that axis is within 10. It never overshoots. For
        /// example, X from 150 toward 100 goes 140, 130, 120, 110, then the 20-step to 90 is
        /// clamped to 100.
        /// </summary>
        private void CheckPodPosition()
        {
            int X = _Sub.RelativeX - 35;
            int Y = _Sub.RelativeY - 100;

            int XRate = 10;
            int YRate = 10;

            if (Math.Abs(X - _SeaEnemies.PodSprite.RelativeX) <= 10) XRate = 20;
            if (Math.Abs(Y - _SeaEnemies.PodSprite.RelativeY) <= 10) YRate = 20;

            if (_SeaEnemies.PodSprite.RelativeX > X)
            {
                _SeaEnemies.PodSprite.RelativeX -= XRate;
                if (_SeaEnemies.PodSprite.RelativeX < X) _SeaEnemies.PodSprite.RelativeX = X;
            }

            if (_SeaEnemies.PodSprite.RelativeX < X)
            {
                _SeaEnemies.PodSprite.RelativeX += XRate;
                if (_SeaEnemies.PodSprite.RelativeX > X) _SeaEnemies.PodSprite.RelativeX = X;
            }

            if (_SeaEnemies.PodSprite.RelativeY > Y)
            {
                _SeaEnemies.PodSprite.RelativeY -= YRate;
                if (_SeaEnemies.PodSprite.RelativeY < Y) _SeaEnemies.PodSprite.RelativeY = Y;
            }

            if (_SeaEnemies.PodSprite.RelativeY < Y)
            {
                _SeaEnemies.PodSprite.RelativeY += YRate;
                if (_SeaEnemies.PodSprite.RelativeY > Y) _SeaEnemies.PodSprite.RelativeY = Y;
            }
        }

        /// <summary>
        /// Same approach as CheckPodPosition, also moving PodSprite, but toward an offset of 10
        /// left and 88 above the sub.
        /// </summary>
        private void CheckArmPosition()
        {
            int X = _Sub.RelativeX - 10;
            int Y = _Sub.RelativeY - 88;

            int XRate = 10;
            int YRate = 10;

            if (Math.Abs(X - _SeaEnemies.PodSprite.RelativeX) <= 10) XRate = 20;
            if (Math.Abs(Y - _SeaEnemies.PodSprite.RelativeY) <= 10) YRate = 20;

            if (_SeaEnemies.PodSprite.RelativeX > X)
            {
                _SeaEnemies.PodSprite.RelativeX -= XRate;
                if (_SeaEnemies.PodSprite.RelativeX < X) _SeaEnemies.PodSprite.RelativeX = X;
            }

            if (_SeaEnemies.PodSprite.RelativeX < X)
            {
                _SeaEnemies.PodSprite.RelativeX += XRate;
                if (_SeaEnemies.PodSprite.RelativeX > X) _SeaEnemies.PodSprite.RelativeX = X;
            }

            if (_SeaEnemies.PodSprite.RelativeY > Y)
            {
                _SeaEnemies.PodSprite.RelativeY -= YRate;
                if (_SeaEnemies.PodSprite.RelativeY < Y) _SeaEnemies.PodSprite.RelativeY = Y;
            }

            if (_SeaEnemies.PodSprite.RelativeY < Y)
            {
                _SeaEnemies.PodSprite.RelativeY += YRate;
                if (_SeaEnemies.PodSprite.RelativeY > Y) _SeaEnemies.PodSprite.RelativeY = Y;
            }
        }

        /// <summary>
        /// Same approach again on PodSprite, with an offset of 13 left and 95 above the sub.
        /// </summary>
        private void CheckDishPosition()
        {
            int X = _Sub.RelativeX - 13;
            int Y = _Sub.RelativeY - 95;

            int XRate = 10;
            int YRate = 10;

            if (Math.Abs(X - _SeaEnemies.PodSprite.RelativeX) <= 10) XRate = 20;
            if (Math.Abs(Y - _SeaEnemies.PodSprite.RelativeY) <= 10) YRate = 20;

            if (_SeaEnemies.PodSprite.RelativeX > X)
            {
                _SeaEnemies.PodSprite.RelativeX -= XRate;
                if (_SeaEnemies.PodSprite.RelativeX < X) _SeaEnemies.PodSprite.RelativeX = X;
            }

            if (_SeaEnemies.PodSprite.RelativeX < X)
            {
                _SeaEnemies.PodSprite.RelativeX += XRate;
                if (_SeaEnemies.PodSprite.RelativeX > X) _SeaEnemies.PodSprite.RelativeX = X;
            }

            if (_SeaEnemies.PodSprite.RelativeY > Y)
            {
                _SeaEnemies.PodSprite.RelativeY -= YRate;
                if (_SeaEnemies.PodSprite.RelativeY < Y) _SeaEnemies.PodSprite.RelativeY = Y;
            }

            if (_SeaEnemies.PodSprite.RelativeY < Y)
            {
                _SeaEnemies.PodSprite.RelativeY += YRate;
                if (_SeaEnemies.PodSprite.RelativeY > Y) _SeaEnemies.PodSprite.RelativeY = Y;
            }
        }

        /// <summary>
        /// A reduced frame with no input, oxygen, quests or torpedo updates. Enemies spawn and move
        /// within fixed bounds of 100, 30, 3700 and 2370 rather than the world fields, the sub is
        /// hidden, and _IsDead is cleared. _Y is hard-clamped here, unlike the nudges in Update.
        /// </summary>
        public void UpdateMenu(GameTime gameTime)
        {
            _TimeAnimation += gameTime.ElapsedGameTime.TotalSeconds;

            if (_TimeAnimation > 0.45) _TimeAnimation = 0;

            _SeaEnemies.AddEnemies(_NumberOfBadies, _TimeAnimation, 100, 30, 3700, 2370, _X, _Y, _Sub, ref _Quests);

            if (_Y < 30) _Y = 30;
            if (_Y > 2400) _Y = 2400;

            if (_X < 100) _X = 100;
            if (_X > 3900) _X = 3900;

            _Sub.RelativeX = (int)_X;
            _Sub.RelativeY = (int)_Y;

            _SeaEnemies.Update(_Sub, _TimeAnimation, gameTime.ElapsedGameTime.TotalSeconds, 100, 30, 3700, 2370, _RemGame.GameState, ref _Quests, ref _Torpedo, gameTime.ElapsedGameTime.TotalSeconds);


            _Sub.Animation.IsVisible = false;

            _IsDead = false;

            base.Update(gameTime);
        }

        /// <summary>
        /// Stops the breathing sound, then starts the out-of-breath sound at half volume only if it
        /// is not already playing, so calls every 0.5 s do not cut it off.
        /// </summary>
        private void PlayOutOfBreath()
        {
            if (_Breathing.IsPlaying()) _Breathing.Stop();

            if (!_OutOf.IsPlaying())
            {
                _OutOf.ChangeVolume(0.5f);
                _OutOf.Play();
            }
        }

        /// <summary>
        /// Stops all three sub sounds, including breathing itself, so each breath restarts from the
        /// beginning at full volume; the next underwater frame restarts the propeller through
        /// PlayProp.
        /// </summary>
        private void PlayBreathing()
        {
            if (_Breathing.IsPlaying()) _Breathing.Stop();
            if (_Prop.IsPlaying()) _Prop.Stop();
            if (_OutOf.IsPlaying()) _OutOf.Stop();

            _Breathing.ChangeVolume(1f);
            _Breathing.Play();
        }

        /// <summary>
        /// Called every frame during the lightning sequence; it silences the other sub sounds and
        /// starts the blast only if it is not already playing. _LightningSound is created only for
        /// world 3.
        /// </summary>
        private void PlayLightning()
        {
            if (_Breathing.IsPlaying()) _Breathing.Stop();
            if (_Prop.IsPlaying()) _Prop.Stop();
            if (_OutOf.IsPlaying()) _OutOf.Stop();
            if (!_LightningSound.IsPlaying())
            {
                _LightningSound.ChangeVolume(1f);
                _LightningSound.Play();
            }
        }

        /// <summary>
        /// Called on every underwater frame, it starts the propeller at low volume (0.15) only when
        /// it is not already playing.
        /// </summary>
        private void PlayProp()
        {
            if (!_Prop.IsPlaying())
            {
                _Prop.ChangeVolume(0.15f);
                _Prop.Play();
            }
        }
        #endregion

        #region " Draw "

        /// <summary>
        /// Begin() uses deferred sorting, so call order is layer order: background, battleship,
        /// torpedoes, enemies and the sub, then sea floor and waves over them, then floating text,
        /// quests, the level banner and the HUD on top.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();

            _CurTxt.Draw(ref spriteBatch, _X, _Y, _WorldNumber);

            _Battleship.Draw(ref spriteBatch, (int)_X, (int)_Y, _Sub, _RemGame.GameState, _Quests);

            _Torpedo.Draw(ref spriteBatch, (int)_X, (int)_Y, _Sub);

            _SeaEnemies.Draw(ref spriteBatch, (int)_X, (int)_Y, _Sub, _RemGame.GameState);

            if (!_IsDead)
            {
                if (_Sub.Animation.IsVisible)
                {
                    // In the listed quest stages, or while surfaced, enemy image 10 is drawn at
                    // 57,57 from the sub's screen location, before the sub so it sits underneath
                    // it.
                    if (_Quests.PrimaryStage == 11 ||
                        _Quests.PrimaryStage == 12 ||
                        _Quests.PrimaryStage == 14 ||
                        _Quests.PrimaryStage == 15 ||
                        _Quests.PrimaryStage == 17 ||
                        _Quests.PrimaryStage == 18 ||
                        _Quests.PrimaryStage == 28 ||
                        _Quests.PrimaryStage == 29 ||
                        _Quests.PrimaryStage == 31 ||
                        _Quests.PrimaryStage == 32 ||
                        _Quests.PrimaryStage == 34 ||
                        _Quests.PrimaryStage == 35 ||
                        _Sub.Animation.WhichAnimation == LorbeRio.AnimationSequence.WhichAnimationToShow.Three)
                    {
                        float X = _Sub.Animation.AnimationLocation.X + 57;
                        float Y = _Sub.Animation.AnimationLocation.Y + 57;

                        spriteBatch.Draw(_SeaEnemies.GetEnemyImage(10), new Vector2(X, Y), Color.White);
                    }

                    // The animation draws at its own AnimationLocation on screen, so no extra
                    // offset is passed.
                    _Sub.Animation.Draw(ref spriteBatch, Vector2.Zero, 1f);
                }
            }
            else
            {
                // For the first second of death (timer above 3) the damaged sprite shows; after
                // that the destroyed sprite is drawn 25 pixels higher, matching the moment the
                // sprite starts sinking in Update.
                if (_TimeDead <= 3)
                {
                    Vector2 p = new Vector2(_Sub.Animation.AnimationLocation.X, _Sub.Animation.AnimationLocation.Y - 25);

                    spriteBatch.Draw(_Dead2, p, null, Color.White, 0, Vector2.Zero, 1, _Sub.Animation.CurrentEffect, 0);
                }
                else
                {
                    spriteBatch.Draw(_Dead1, _Sub.Animation.AnimationLocation, null, Color.White, 0, Vector2.Zero, 1, _Sub.Animation.CurrentEffect, 0);
                }

                // The text is drawn twice, black at a 1-pixel offset and then white, to give it a
                // drop shadow.
                spriteBatch.DrawString(_Normal, "Game over", new Vector2(341, 231), Color.Black);
                spriteBatch.DrawString(_Normal, "Game over", new Vector2(340, 230), Color.White);
            }


            // World 3 passes its own pair of values to the sea floor drawing.
            if (_WorldNumber == 3)
                _CurTxt.DrawSeaFloor(ref spriteBatch, _X, _Y, 1440, 1440);
            else
                _CurTxt.DrawSeaFloor(ref spriteBatch, _X, _Y, 480, 0);
            _Waves.Draw(ref spriteBatch, (int)_X, (int)_Y, _Sub);

            _Floating.Draw(ref spriteBatch, gameTime, (int)_X, (int)_Y, _Sub);

            _Quests.Draw(ref spriteBatch, _SeaEnemies, _Battleship, (int)_X, (int)_Y, _Sub);

            _Torpedo.DrawTorpedoIcon(ref spriteBatch, 680, 350);

            _Level.Draw(ref spriteBatch);

            spriteBatch.Draw(_TextOxygen, new Vector2(600, 13), Color.White);
            // The status bar drawer takes the current value and fills the full texture over the
            // blank one; health below reuses the same blank background.
            _RemGame.GameState.DrawStatusBar(ref spriteBatch, new Vector2(700, 10), ref _BlankOxygen, ref _FullOxygen, _RemGame.GameState.Oxygen);

            spriteBatch.Draw(_TextScore, new Vector2(15, 13), Color.White);
            DrawScore(ref spriteBatch, 75, 12, _RemGame.GameState.Score);

            // The chest icon is drawn at 0.4 scale and the gold amount next to it in yellow
            // digits.
            spriteBatch.Draw(_SeaEnemies.TreasureChest, new Vector2(15, 33), null, Color.White, 0, Vector2.Zero, 0.4f, SpriteEffects.None, 1);
            DrawGold(ref spriteBatch, 61, 39, _GlobalState.Gold);
            
            spriteBatch.Draw(_TextHealth, new Vector2(310, 13), Color.White);
            _RemGame.GameState.DrawStatusBar(ref spriteBatch, new Vector2(400, 10), ref _BlankOxygen, ref _FullHealth, _RemGame.GameState.Health);

            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Pads the score to at least nine digits and draws one glyph per character, 14 pixels
        /// apart, starting at X+14. For example, 1234 becomes "000001234", drawn from X+14 to
        /// X+126. A character with no glyph, such as a minus sign, leaves a blank slot.
        /// </summary>
        private void DrawScore(ref SpriteBatch sb, int X, int Y, int Score)
        {
            string s = Score.ToString("000000000");

            for (int i = 0; i <= s.Length - 1; i++)
            {
                X += 14;

                if (s.Substring(i, 1) == "0") sb.Draw(_TextScore0, new Vector2(X, Y), Color.White);

                if (s.Substring(i, 1) == "1") sb.Draw(_TextScore1, new Vector2(X, Y), Color.White);

                if (s.Substring(i, 1) == "2") sb.Draw(_TextScore2, new Vector2(X, Y), Color.White);

                if (s.Substring(i, 1) == "3") sb.Draw(_TextScore3, new Vector2(X, Y), Color.White);

                if (s.Substring(i, 1) == "4") sb.Draw(_TextScore4, new Vector2(X, Y), Color.White);

                if (s.Substring(i, 1) == "5") sb.Draw(_TextScore5, new Vector2(X, Y), Color.White);

                if (s.Substring(i, 1) == "6") sb.Draw(_TextScore6, new Vector2(X, Y), Color.White);

                if (s.Substring(i, 1) == "7") sb.Draw(_TextScore7, new Vector2(X, Y), Color.White);

                if (s.Substring(i, 1) == "8") sb.Draw(_TextScore8, new Vector2(X, Y), Color.White);

                if (s.Substring(i, 1) == "9") sb.Draw(_TextScore9, new Vector2(X, Y), Color.White);
            }
        }

        /// <summary>
        /// Draws gold without padding, each digit 14 pixels apart from X+14; for example, 57 draws
        /// glyphs at X+14 and X+28, and 0 draws a single zero.
        /// </summary>
        public void DrawGold(ref SpriteBatch sb, int X, int Y, int Gold)
        {
            string s = Gold.ToString("0");

            for (int i = 0; i <= s.Length - 1; i++)
            {
                X += 14;

                if (s.Substring(i, 1) == "0") sb.Draw(_Y_TextScore0, new Vector2(X, Y), Color.White);

                if (s.Substring(i, 1) == "1") sb.Draw(_Y_TextScore1, new Vector2(X, Y), Color.White);

                if (s.Substring(i, 1) == "2") sb.Draw(_Y_TextScore2, new Vector2(X, Y), Color.White);

                if (s.Substring(i, 1) == "3") sb.Draw(_Y_TextScore3, new Vector2(X, Y), Color.White);

                if (s.Substring(i, 1) == "4") sb.Draw(_Y_TextScore4, new Vector2(X, Y), Color.White);

                if (s.Substring(i, 1) == "5") sb.Draw(_Y_TextScore5, new Vector2(X, Y), Color.White);

                if (s.Substring(i, 1) == "6") sb.Draw(_Y_TextScore6, new Vector2(X, Y), Color.White);

                if (s.Substring(i, 1) == "7") sb.Draw(_Y_TextScore7, new Vector2(X, Y), Color.White);

                if (s.Substring(i, 1) == "8") sb.Draw(_Y_TextScore8, new Vector2(X, Y), Color.White);

                if (s.Substring(i, 1) == "9") sb.Draw(_Y_TextScore9, new Vector2(X, Y), Color.White);
            }
        }

        #endregion

    }
}
