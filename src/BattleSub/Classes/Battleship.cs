/*
 * Runs an escort mission around one ship sprite. Once the start delay has run out, Update spawns
 * the ship at a fixed world position and walks it through the ShipState values. Along the way it
 * moves the ship, posts messages to LevelChange, spawns enemy waves through SeaEnemies and steers
 * those enemies to fire torpedoes at it. Other code drives the later stages by setting WaveAttack
 * and calling WaveComplete and DecreaseBattleshipHealth, and Update reacts on its next call.
 * Quests.PrimaryStage is read to pick the refugee or supply wording and is written when the ship
 * leaves or retreats. LoadGraphics must run before Update or Draw, because it creates the sprite
 * both use.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using LorbeRio;

namespace BattleSub.Classes
{
    class Battleship
    {
        /// <summary>
        /// Stages of the ship's run. Update moves from Arriving to Arrived to WaveAttack by
        /// position, WaveComplete sets Pause or Leaving, and Update sets Retreating whenever health
        /// is at or below 0.
        /// </summary>
        public enum ShipState
        {
            Arriving=1,
            Arrived=2,
            WaveAttack=3,
            Pause=4,
            Leaving=5,
            Retreating=6
        };
        ShipState _BattleshipState;

        public ShipState BattleshipState
        {
            get { return _BattleshipState; }
            set { _BattleshipState = value; }
        }

        Main _RemGame;
        Random _Rand;
        Texture2D _BattleShip;

        Texture2D _MapLeftSide;
        Texture2D _MapRightSide;
        Texture2D _MapRightSide_NoPeople;

        Texture2D _MiniEmpty;
        Texture2D _MiniFull;

        SpriteFont _Normal;

        SpriteEntity _SpriteBattleShip;

        PlayMusic _Buzzer;
        PlayMusic _Horn;

        /// <summary>
        /// True while the ship is in the world; Update and Draw only process the ship while this is
        /// set.
        /// </summary>
        bool _IsShipOn = false;
        /// <summary>
        /// Controls whether Draw renders the docks piece; Update never reads it.
        /// </summary>
        bool _IsBaseOn = true;
        /// <summary>
        /// Countdown that throttles the ship's 2-unit step in Update. Each step sets it to 0.1, and
        /// every call while the ship is on subtracts the elapsed time.
        /// </summary>
        double _ShipLastMoved = 0;
        /// <summary>
        /// Current wave number; odd and even values select which enemy kind is spawned and steered.
        /// </summary>
        int _WaveAttack = 1;
        /// <summary>
        /// Time left in the current attack phase. Fish are steered and fire only while it is above
        /// 0, and it is reset to 180 whenever a wave starts.
        /// </summary>
        internal double _DelayWaveAttack = 180;
        /// <summary>
        /// Set when a wave begins; the next throttled step in Update spawns the wave and clears the
        /// flag.
        /// </summary>
        bool _IsNewWaveAttack = false;
        /// <summary>
        /// Spawn target for a wave: Update adds enemies until the count reaches this value plus
        /// one, so the default 3 gives 4.
        /// </summary>
        int _TotalPerWave = 3;
        /// <summary>
        /// Wait before the ship spawns again, counted down by Update; it is set to 10 after the
        /// ship leaves or retreats.
        /// </summary>
        double _DelayBeforeStart = 0;
        public Battleship(Main G)
        {
            _RemGame = G;
            _Rand = new Random((int)DateTime.Now.Ticks);
        }
        /// <summary>
        /// Takes the ship out of the world without touching _DelayBeforeStart, so the next Update
        /// respawns it at the start position as soon as that delay is 0 or less.
        /// </summary>
        public void Clear()
        {
            _IsShipOn = false;
            _BattleshipState = ShipState.Arriving;
        }
        /// <summary>
        /// Loads the textures, font and sounds and builds the ship sprite with 10 health. World 3
        /// gets a different left map piece, and the docks variant without people is loaded only for
        /// world 1.
        /// </summary>
        public void LoadGraphics(int WorldNumber)
        {
            _BattleShip = _RemGame.Content.Load<Texture2D>("Battleship\\battleship");
            if (WorldNumber != 3)
            {
                _MapLeftSide = _RemGame.Content.Load<Texture2D>("Battleship\\MapLeftSide");
            }
            else
            {
                _MapLeftSide = _RemGame.Content.Load<Texture2D>("Battleship\\MapLeftSide3");
            }
            _MapRightSide = _RemGame.Content.Load<Texture2D>("Battleship\\the_docks");
            if (WorldNumber == 1)
                _MapRightSide_NoPeople = _RemGame.Content.Load<Texture2D>("Battleship\\the_docks_nopeople");
            _MiniEmpty = _RemGame.Content.Load<Texture2D>("StatusBar\\MiniEmptyBar");
            _MiniFull = _RemGame.Content.Load<Texture2D>("StatusBar\\MiniFullHealth");
            _Normal = _RemGame.Content.Load<SpriteFont>("Normal");
            _SpriteBattleShip = new SpriteEntity();
            _SpriteBattleShip.Animation.Add(_BattleShip, 0, false);
            _SpriteBattleShip.RelativeX = 0;
            _SpriteBattleShip.Health = 10;
            _Buzzer = new PlayMusic(_RemGame, "Battleship\\AlertBuzzer");
            _Horn = new PlayMusic(_RemGame, "Battleship\\Horn2");
        }
        public bool IsBaseOn
        {
            get
            {
                return _IsBaseOn;
            }
            set
            {
                _IsBaseOn = value;
            }
        }
        public int TotalPerWave
        {
            get
            {
                return _TotalPerWave;
            }
            set
            {
                _TotalPerWave = value;
            }
        }
        /// <summary>
        /// Setting the wave also flags a new wave and restarts the 180 attack timer, so the spawn
        /// happens on Update's next throttled step; reading it has no side effects.
        /// </summary>
        public int WaveAttack
        {
            get
            {
                return _WaveAttack;
            }
            set
            {
                _WaveAttack = value;
                _IsNewWaveAttack = true;
                _DelayWaveAttack = 180;
            }
        }
        public Texture2D BattleshipTexture
        {
            get
            {
                return _BattleShip;
            }
        }
        /// <summary>
        /// Advances the ship by one frame. The health check runs before the movement blocks, so a
        /// ship at 0 health switches to Retreating in the same call. The throttled block runs
        /// before the attack block, so a newly started wave is spawned before its fish are steered.
        /// Left, Top, Width and Height are only passed on to SeaEnemies.AddSpecial.
        /// </summary>
        public void Update(double TimeSinceLastCall, int Left, int Top, int Width, int Height, SpriteEntity MainSub, ref SeaEnemies se, ref Quests q,
            ref Torpedo tor, int SubX, int SubY, ref LevelChange lvl, ref CurrentGameState state, ref FloatingNumbers fl)
        {

            // The ship spawns at world (4500, 2575) with full health, unflipped, in the Arriving
            // state. With a delay of 10, this runs on the first call after the summed
            // TimeSinceLastCall has reached 10.
            if (!_IsShipOn && _DelayBeforeStart <= 0)
            {
                _IsShipOn = true;
                _SpriteBattleShip.RelativeX = 4500;
                _SpriteBattleShip.RelativeY = 2575;
                _BattleshipState = ShipState.Arriving;
                _SpriteBattleShip.Health = 10;
                _SpriteBattleShip.EntityType = 5;
                _SpriteBattleShip.TagInfo = 30;
                _SpriteBattleShip.Animation.CurrentEffect = Microsoft.Xna.Framework.Graphics.SpriteEffects.None;
            }
            else
                if (_DelayBeforeStart > 0)
                    _DelayBeforeStart -= TimeSinceLastCall;
            if (_IsShipOn)
            {
                // This is checked on every call, so while health stays at 0 the state, message and
                // flipped sprite are set again each frame. PlayBuzzer does not restart a buzzer
                // that is still playing.
                if (_SpriteBattleShip.Health <= 0)
                {
                    _BattleshipState = ShipState.Retreating;
                    // Stage 3 selects the refugee wording here and in the other messages; any
                    // other stage uses the supply ship wording.
                    if (q.PrimaryStage == 3)
                    {
                        lvl.Message = "Refugees are leaving!";
                        lvl.MessageLeft = 288;
                    }
                    else
                    {
                        lvl.Message = "Supply ship is leaving!";
                        lvl.MessageLeft = 286;
                    }
                    _SpriteBattleShip.Animation.CurrentEffect = Microsoft.Xna.Framework.Graphics.SpriteEffects.FlipHorizontally;
                    PlayBuzzer();
                }
                // Leaving moves the ship 4 units per call, unthrottled, and the throttled block
                // below skips this state. Once past X -400 the ship is removed, the primary stage
                // advances and the next spawn waits 10.
                if(_BattleshipState == ShipState.Leaving)
                {
                    _SpriteBattleShip.RelativeX-=4;
                    if (_SpriteBattleShip.RelativeX < -400)
                    {
                        _IsShipOn = false;
                        _DelayBeforeStart = 10;
                        q.PrimaryStage++;
                        fl.Add("Primary complete", SubX, SubY, 1, Microsoft.Xna.Framework.Color.White);
                        // The stage has just been incremented, so 4 here means the ship left while
                        // the stage was 3, matching the refugee wording used elsewhere.
                        if (q.PrimaryStage == 4)
                        {
                            lvl.Message = "Refugee ship has been saved!";
                        }
                        else
                        {
                            lvl.Message = "Supply ship has been saved!";
                        }
                        lvl.MessageLeft = 253;
                    }
                }
                // Retreating adds 4 per call while the throttled block still subtracts 2 per step,
                // so the ship drifts toward higher X until it passes 4500, the spawn X. The stage
                // is then reset: 3 goes back to 1, and anything else becomes 25.
                if(_BattleshipState == ShipState.Retreating)
                {
                    _SpriteBattleShip.RelativeX += 4;
                    if(_SpriteBattleShip.RelativeX > 4500)
                    {
                        _IsShipOn = false;
                        _DelayBeforeStart = 10;
                        if (q.PrimaryStage == 3)
                            q.PrimaryStage = 1;
                        else
                            q.PrimaryStage = 25;
                    }
                }
                // The throttled step runs when the countdown has run out, moves the ship 2 units
                // toward lower X and checks the position-based transitions. From the spawn at
                // 4500, the ship is Arrived after 251 steps (X 3998) and reaches WaveAttack after
                // 351 steps (X 3798).
                if (_ShipLastMoved <= 0 && _BattleshipState != ShipState.Leaving)
                {
                    _ShipLastMoved = 0.1;
                    _SpriteBattleShip.RelativeX -= 2;
                    _SpriteBattleShip.Animation.Update(TimeSinceLastCall);
                    if (_SpriteBattleShip.RelativeX < 4000 && _BattleshipState == ShipState.Arriving)
                    {
                        _BattleshipState = ShipState.Arrived;
                        if (q.PrimaryStage == 3)
                        {
                            lvl.Message = "Refugees have arrived!";
                            lvl.MessageLeft = 258;
                        }
                        else
                        {
                            lvl.Message = "Supply ship have arrived!";
                            lvl.MessageLeft = 255;
                        }
                        PlayBuzzer();
                    }
                    // The first wave resets the wave number, target size and timer directly rather
                    // than through the setter, then raises the new-wave flag by hand.
                    if (_SpriteBattleShip.RelativeX < 3800 && _BattleshipState == ShipState.Arrived)
                    {
                        _BattleshipState = ShipState.WaveAttack;
                        _WaveAttack = 1;
                        _DelayWaveAttack = 180;
                        _IsNewWaveAttack = true;
                        _TotalPerWave = 3;
                        if (q.PrimaryStage == 3)
                        {
                            lvl.Message = "Defend the Refugees!";
                            lvl.MessageLeft = 282;
                        }
                        else
                        {
                            lvl.Message = "Defend the Supply ship!";
                            lvl.MessageLeft = 275;
                        }
                        PlayBuzzer();
                    }
                    // Resuming from a pause happens only when the wave number is 2 and the ship
                    // has passed X 3000. The target then grows by one before the spawn below runs
                    // in this same step, so with TotalPerWave at 3 the loop runs until the count
                    // reaches 5.
                    if(_SpriteBattleShip.RelativeX < 3000 && _BattleshipState == ShipState.Pause && _WaveAttack == 2)
                    {
                        // The WaveAttack setter also queues the spawn and restarts the attack timer.
                        WaveAttack++;
                        if (q.PrimaryStage == 3)
                        {
                            lvl.Message = "Defend the Refugees!";
                            lvl.MessageLeft = 282;
                        }
                        else
                        {
                            lvl.Message = "Defend the Supply ship!";
                            lvl.MessageLeft = 275;
                        }
                        PlayBuzzer();
                        _TotalPerWave++;
                        _BattleshipState = ShipState.WaveAttack;

                    }
                    // Odd waves add kind 4 and even waves add kind 3 through AddSpecial,
                    // recounting after each add. The loop ends only when CountFish reports Q3 or
                    // Q4 at TotalPerWave + 1 or more. Waves above 6 fall into neither branch and
                    // spawn nothing.
                    if(_IsNewWaveAttack)
                    {
                        _IsNewWaveAttack = false;
                        int Q1 = 0;
                        int Q2 = 0;
                        int Q3 = 0;
                        int Q4 = 0;
                        int NumberOfMines = 0;
                        int NumberOfOctos = 0;
                        int NumberOfTherms = 0;
                        int NumberOfPiranha = 0;
                        int NumberOfPingers = 0;
                        int NumberOfSmall = 0;
                        int NumberOfBig = 0;
                        se.CountFish(ref Q1, ref Q2, ref Q3, ref Q4, ref NumberOfMines,
                            ref NumberOfOctos, ref NumberOfTherms,
                            ref NumberOfPiranha, ref NumberOfPingers, ref NumberOfSmall, ref NumberOfBig);
                        if (_WaveAttack == 1 || _WaveAttack == 3 || _WaveAttack == 5)
                        {
                            while (Q3 < _TotalPerWave+1)
                            {
                                se.AddSpecial(4, Left, Top, Width, Height);
                                se.CountFish(ref Q1, ref Q2, ref Q3, ref Q4, ref NumberOfMines,
                                    ref NumberOfOctos, ref NumberOfTherms,
                                    ref NumberOfPiranha, ref NumberOfPingers, ref NumberOfSmall, ref NumberOfBig);
                            }
                            q.ResetMob(4);
                        }
                        if (_WaveAttack == 2 || _WaveAttack == 4 || _WaveAttack == 6)
                        {
                            while (Q4 < _TotalPerWave+1)
                            {
                                se.AddSpecial(3, Left, Top, Width, Height);
                                se.CountFish(ref Q1, ref Q2, ref Q3, ref Q4, ref NumberOfMines,
                                    ref NumberOfOctos, ref NumberOfTherms,
                                    ref NumberOfPiranha, ref NumberOfPingers, ref NumberOfSmall, ref NumberOfBig);
                            }
                            q.ResetMob(3);
                        }
                        // Clears the rotation of every visible fish that is not being removed, so
                        // tilt set by the attack steering does not carry into the new wave.
                        foreach (SpriteEntity SE1 in se.Fish)
                        {
                            if (SE1.Animation.IsVisible && !SE1.IsRemoving)
                            {
                                SE1.Animation.CurrentRotate = 0;
                            }
                        }
                    }
                }
                // While the 180 timer runs, fish of the wave's kind are steered: TagInfo 4 on odd
                // waves and TagInfo 3 on even waves. After the timer expires this block does
                // nothing until a new wave restarts it.
                if(_BattleshipState == ShipState.WaveAttack)
                {
                    if (_DelayWaveAttack > 0)
                    {
                        _DelayWaveAttack -= TimeSinceLastCall;
                        foreach (SpriteEntity SE1 in se.Fish)
                        {
                            if (SE1.Animation.IsVisible && !SE1.IsRemoving)
                            {
                                if ((SE1.TagInfo == 4 && (_WaveAttack == 1 || _WaveAttack == 3 || _WaveAttack == 5)) ||
                                    (SE1.TagInfo == 3 && (_WaveAttack == 2 || _WaveAttack == 4 || _WaveAttack == 6)))
                                {
                                    // Fish above Y 2400 sink 3 per call and tilt by 0.2 according
                                    // to the sign of SpeedX. A fish already on the lower-X side of
                                    // the ship that is moving toward lower X is stopped
                                    // horizontally.
                                    if (SE1.RelativeY < 2400)
                                    {
                                        SE1.RelativeY += 3;
                                        if (SE1.RelativeX < _SpriteBattleShip.RelativeX)
                                        {
                                            if (SE1.SpeedX < 0)
                                            {
                                                SE1.SpeedX = 0;
                                            }
                                        }
                                        if (SE1.SpeedX < 0)
                                            SE1.Animation.CurrentRotate = 0.2f;
                                        else
                                            SE1.Animation.CurrentRotate = -0.2f;
                                    }
                                    else
                                    {
                                        SE1.Animation.CurrentRotate = 0;

                                        // At depth, each fish fires at most once per 4 units of
                                        // LastFired time, and a stopped fish is first set moving
                                        // at -4. With BSX 3500 and a 400-wide texture, a fish
                                        // moving toward lower X fires only beyond 3600, and one
                                        // moving toward higher X fires only below 3000. The
                                        // torpedo speed follows the fish's direction.
                                        if (SE1.LastFired <= 0)
                                        {
                                            if (SE1.SpeedX == 0)
                                                SE1.SpeedX = -4;
                                            int BSX = _SpriteBattleShip.RelativeX;
                                            bool Go = false;
                                            if (SE1.RelativeX > BSX && SE1.RelativeX > (BSX + 100) && SE1.SpeedX < 0)
                                            {
                                                Go = true;
                                            }
                                            if (SE1.RelativeX < (BSX - _BattleShip.Width - 100) && SE1.SpeedX > 0)
                                            {
                                                Go = true;
                                            }
                                            if (Go)
                                            {
                                                if (SE1.SpeedX < 0)
                                                {
                                                    tor.FireEnemyTorpedo(0, 0, -10, SE1.RelativeX, SE1.RelativeY);
                                                }
                                                else
                                                {
                                                    tor.FireEnemyTorpedo(0, 0, 10, SE1.RelativeX, SE1.RelativeY);
                                                }
                                                SE1.LastFired = 4;
                                            }
                                        }
                                        else
                                            SE1.LastFired -= TimeSinceLastCall;
                                    }
                                }
                            }
                        }
                    }
                }
                // Counts down on every call while the ship is on; however much time has passed, at
                // most one step fires per call.
                _ShipLastMoved -= TimeSinceLastCall;
            }
        }
        /// <summary>
        /// Starts the alert at a quarter volume unless it is already playing, so calls in
        /// consecutive frames do not restart it.
        /// </summary>
        public void PlayBuzzer()
        {
            if (!_Buzzer.IsPlaying())
            {
                _Buzzer.ChangeVolume(0.25f);
                _Buzzer.Play();
            }
        }
        /// <summary>
        /// Plays the horn unless it is already playing; Update never calls it.
        /// </summary>
        public void PlayBoatPip()
        {
            if (!_Horn.IsPlaying())
            {
                _Horn.Play();
            }
        }
        /// <summary>
        /// Wave 4 sends the ship leaving; any other wave pauses it so that Update can resume the
        /// attacks later.
        /// </summary>
        public void WaveComplete(int Wave, ref LevelChange lvl)
        {
            if (Wave == 4)
                _BattleshipState = ShipState.Leaving;
            else
                _BattleshipState = ShipState.Pause;
            lvl.Message = "Defended successfully!";
            lvl.MessageLeft = 280;
            PlayBuzzer();
        }
        public SpriteEntity SpriteBattleship
        {
            get
            {
                return _SpriteBattleShip;
            }
        }
        /// <summary>
        /// Each hit costs 1 of the 10 health the ship spawns with, clamped at 0. Update sees the 0
        /// on its next call and starts the retreat.
        /// </summary>
        public void DecreaseBattleshipHealth()
        {
            _SpriteBattleShip.Health -= 1;
            if (_SpriteBattleShip.Health <= 0)
            {
                _SpriteBattleShip.Health = 0;
            }
        }
        /// <summary>
        /// Screen positions are the sub position minus the world position plus a fixed offset, so a
        /// larger world X draws further left. Pieces outside a window around the view are skipped.
        /// </summary>
        public void Draw(ref SpriteBatch sp, int SubX, int SubY, SpriteEntity _Sub, CurrentGameState gs, Quests q)
        {
            int Top = 0;
            int Left = 0;
            if (_IsShipOn)
            {
                Top = (SubY - _SpriteBattleShip.RelativeY + 200);
                Left = (SubX - _SpriteBattleShip.RelativeX + 340);
                _SpriteBattleShip.Animation.AnimationLocation = new Microsoft.Xna.Framework.Vector2(Left, Top);
                _SpriteBattleShip.Animation.Draw(ref sp, Microsoft.Xna.Framework.Vector2.Zero, 1);
                // Health runs from 0 to 10, so multiplying by 10 gives the bar percentage: 7
                // health fills 70%. The bar starts 50 left of the ship's horizontal centre and 300
                // below its top.
                int HealthPercentage = (int)_SpriteBattleShip.Health * 10;
                gs.DrawStatusBar(ref sp, new Microsoft.Xna.Framework.Vector2(Left + (_SpriteBattleShip.Animation.CurrentTexture.Width / 2) - 50, Top + 300), ref _MiniEmpty, ref _MiniFull, HealthPercentage);
                // The left map piece is anchored at world (4340, 2601) and is drawn only while the
                // ship is on; the bounds test culls it when it falls outside the window.
                Top = (SubY - 2601 + 200);
                Left = (SubX - 4340 + 340);
                if (Left > -400 && Left <= 1200 && Top > -400 && Top <= 880)
                {
                    sp.Draw(_MapLeftSide, new Microsoft.Xna.Framework.Vector2(Left, Top), Microsoft.Xna.Framework.Color.White);
                }
            }
            if (_IsBaseOn)
            {
                // The world X terms cancel, so the docks' screen X is SubX + 325. The variant
                // without people is used while PrimaryStage is 3 or below.
                Top = (SubY - 2601 + 195);
                Left = (SubX - 340 + 340 + 325);
                if (Left > -400 && Left <= 1200 && Top > -400 && Top <= 880)
                {
                    if (q.PrimaryStage <= 3)
                        sp.Draw(_MapRightSide_NoPeople, new Microsoft.Xna.Framework.Vector2(Left, Top), Microsoft.Xna.Framework.Color.White);
                    else
                        sp.Draw(_MapRightSide, new Microsoft.Xna.Framework.Vector2(Left, Top), Microsoft.Xna.Framework.Color.White);
                }
            }
        }
    }
}
