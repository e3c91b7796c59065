using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorbeRio;

namespace BattleSub.Classes
{
    /// <summary>
    /// The sea's creatures and quest items in world coordinates, all in one list: hostile fish
    /// (EntityType 1, TagInfo the kind), pickups (EntityType 2, TagInfo the item) and power-ups
    /// (EntityType 0). It spawns what the current stage needs, moves, draws and retires them.
    /// </summary>
    class SeaEnemies
    {
        private Main _RemGame;
        private Random _Rand;
        private int _WorldNumber = 1;
        private List<SpriteEntity> _Fish;
        private SpriteEntity _PodSprite;

        // Indexed by enemy image number: 1-5, 10, 21-27 and 30-33.
        private Texture2D[] _EnemyImages;
        private Texture2D _TreasureChest;
        private Texture2D _SubLightning;
        private Texture2D _Horn;
        private Texture2D _GoldPod;
        private Texture2D _Bubble;
        private Texture2D _Powerup;
        private Texture2D _Pod;
        private Texture2D _Arm;
        private Texture2D _Dish;

        // The box's width from the last AddEnemies or AddSpecial call, which CountFish splits into
        // quarters.
        private int _Left = 20;
        private int _Width = 3875;

        // The stage-7 boss has come, so that once it is killed it is not spawned again.
        private bool _IsBossAdded = false;

        public SeaEnemies(Main G)
        {
            _RemGame = G;
            _Rand = new Random((int)DateTime.Now.Ticks);
            _Fish = new List<SpriteEntity>();
            _EnemyImages = new Texture2D[34];
        }

        public int WorldNumber
        {
            get { return _WorldNumber; }
            set { _WorldNumber = value; }
        }

        public List<SpriteEntity> Fish
        {
            get { return _Fish; }
        }

        /// <summary>
        /// The towed pod, arm or dish. Quests hides it and sets this to null at the base.
        /// </summary>
        public SpriteEntity PodSprite
        {
            get { return _PodSprite; }
            set { _PodSprite = value; }
        }

        public Texture2D TreasureChest
        {
            get { return _TreasureChest; }
        }

        public Texture2D SubLightning
        {
            get { return _SubLightning; }
        }

        public Texture2D GetEnemyImage(int type)
        {
            return _EnemyImages[type];
        }

        public void LoadEnemies()
        {
            _EnemyImages[1] = _RemGame.Content.Load<Texture2D>("Enemies\\Small");
            _EnemyImages[2] = _RemGame.Content.Load<Texture2D>("Enemies\\Big");
            _EnemyImages[3] = _RemGame.Content.Load<Texture2D>("Enemies\\Pinger");
            _EnemyImages[4] = _RemGame.Content.Load<Texture2D>("Enemies\\Therm");
            _EnemyImages[5] = _RemGame.Content.Load<Texture2D>("Enemies\\Octo");
            _EnemyImages[10] = _RemGame.Content.Load<Texture2D>("Enemies\\Magnet");
            _EnemyImages[21] = _RemGame.Content.Load<Texture2D>("Enemies\\Piranha");
            _EnemyImages[22] = _RemGame.Content.Load<Texture2D>("Enemies\\Mine");
            _EnemyImages[23] = _RemGame.Content.Load<Texture2D>("Enemies\\Shark1");
            _EnemyImages[24] = _RemGame.Content.Load<Texture2D>("Enemies\\Shark2");
            _EnemyImages[25] = _RemGame.Content.Load<Texture2D>("Enemies\\Spy");
            _EnemyImages[26] = _RemGame.Content.Load<Texture2D>("Enemies\\BlackBox");
            _EnemyImages[27] = _RemGame.Content.Load<Texture2D>("Enemies\\JellyFish");
            _EnemyImages[30] = _RemGame.Content.Load<Texture2D>("Enemies\\Boss");
            _EnemyImages[31] = _RemGame.Content.Load<Texture2D>("Enemies\\GoldBar");
            _EnemyImages[32] = _RemGame.Content.Load<Texture2D>("Enemies\\Cabinet");
            _EnemyImages[33] = _RemGame.Content.Load<Texture2D>("Enemies\\Statue");
            _TreasureChest = _RemGame.Content.Load<Texture2D>("Enemies\\TreasureChest");
            _Horn = _RemGame.Content.Load<Texture2D>("Horn\\Horn1");
            _GoldPod = _RemGame.Content.Load<Texture2D>("Enemies\\GoldPod");
            _Bubble = _RemGame.Content.Load<Texture2D>("Enemies\\Bubble");
            _Powerup = _RemGame.Content.Load<Texture2D>("Enemies\\Powerup");
            _Pod = _RemGame.Content.Load<Texture2D>("Enemies\\Pod");
            _Arm = _RemGame.Content.Load<Texture2D>("Enemies\\Arm");
            _Dish = _RemGame.Content.Load<Texture2D>("Enemies\\Dish");
            if (_WorldNumber == 3)
                _SubLightning = _RemGame.Content.Load<Texture2D>("Boat\\sub_lightning");
        }

        public void Clear()
        {
            _Fish = new List<SpriteEntity>();
            _PodSprite = null;
            _IsBossAdded = false;
        }

        /// <summary>
        /// Reuses the first hidden entity, cleared, else appends a new one.
        /// </summary>
        private SpriteEntity GetNewSprite()
        {
            foreach (SpriteEntity s in _Fish)
            {
                if (!s.Animation.IsVisible)
                {
                    s.Clear();
                    return s;
                }
            }
            SpriteEntity sprite = new SpriteEntity();
            _Fish.Add(sprite);
            return sprite;
        }

        /// <summary>
        /// Shows one entity at a world position with a single repeating frame.
        /// </summary>
        private SpriteEntity AddEntity(int EntityType, int TagInfo, Texture2D Txt, int X, int Y)
        {
            SpriteEntity sprite = GetNewSprite();
            sprite.Animation.Add(Txt, 0, false);
            sprite.Animation.IsRepeat = true;
            sprite.Animation.IsVisible = true;
            sprite.EntityType = EntityType;
            sprite.TagInfo = TagInfo;
            sprite.RelativeX = X;
            sprite.RelativeY = Y;
            return sprite;
        }

        /// <summary>
        /// One hostile of the given kind. Health is the number of torpedo hits it takes; the mini
        /// boss sharks (23, 24) take more than 3, since Torpedo turns them at 3 or less.
        /// </summary>
        private SpriteEntity AddHostile(int Kind, int X, int Y)
        {
            SpriteEntity sprite = AddEntity(1, Kind, _EnemyImages[Kind], X, Y);
            int Speed = _Rand.Next(3) + 1;
            sprite.Health = 1;
            if (Kind == 3 || Kind == 4 || Kind == 21 || Kind == 22 || Kind == 25)
                sprite.Health = 2;
            if (Kind == 23 || Kind == 24)
                sprite.Health = 6;
            if (Kind == 30)
            {
                sprite.Health = 15;
                sprite.LastFired = 3;
                Speed = 1;
            }
            if (Kind == 27)
            {
                // Jellyfish drift slowly and bob up and down.
                Speed = 1;
                sprite.SpeedY = (_Rand.Next(2) == 0) ? -1 : 1;
            }
            if (_Rand.Next(2) == 0)
                Speed = -Speed;
            sprite.SpeedX = Speed;
            SetFacing(sprite);
            return sprite;
        }

        /// <summary>
        /// Moving with SpeedX above 0 (RelativeX growing) is moving left on screen, which the
        /// unflipped sprite faces.
        /// </summary>
        private void SetFacing(SpriteEntity s)
        {
            if (s.SpeedX < 0)
                s.Animation.CurrentEffect = SpriteEffects.FlipHorizontally;
            else
                s.Animation.CurrentEffect = SpriteEffects.None;
        }

        /// <summary>
        /// True when a world position falls inside the drawn area around the sub, the same margins
        /// Draw uses.
        /// </summary>
        private bool IsInView(int RelX, int RelY, float X, float Y)
        {
            int Left = (int)X - RelX + 340;
            int Top = (int)Y - RelY + 200;
            return (Left > -100) && (Left <= 900) && (Top > -100) && (Top <= 580);
        }

        /// <summary>
        /// A random position in the box, under the surface; a few tries to find one out of the
        /// sub's view. Returns false when every try was in view.
        /// </summary>
        private bool FindSpawnPosition(int Left, int Top, int Width, int Height, float X, float Y, ref int RelX, ref int RelY)
        {
            for (int i = 0; i < 10; i++)
            {
                RelX = Left + _Rand.Next(Width);
                RelY = Top + 60 + _Rand.Next(Height - 120);
                if (!IsInView(RelX, RelY, X, Y))
                    return true;
            }
            return false;
        }

        private int CountLive(int EntityType, int TagInfo)
        {
            int Count = 0;
            foreach (SpriteEntity s in _Fish)
            {
                if (s.Animation.IsVisible && !s.IsRemoving && s.EntityType == EntityType && s.TagInfo == TagInfo)
                    Count++;
            }
            return Count;
        }

        /// <summary>
        /// Spawns, out of the sub's view, hostiles of one kind until Wanted are alive.
        /// </summary>
        private void KeepHostiles(int Kind, int Wanted, int Left, int Top, int Width, int Height, float X, float Y)
        {
            int RelX = 0, RelY = 0;
            for (int n = CountLive(1, Kind); n < Wanted; n++)
            {
                if (FindSpawnPosition(Left, Top, Width, Height, X, Y, ref RelX, ref RelY))
                    AddHostile(Kind, RelX, RelY);
            }
        }

        /// <summary>
        /// Places pickups of one item anywhere in the box until Wanted are showing.
        /// </summary>
        private void KeepPickups(int TagInfo, Texture2D Txt, int Wanted, int Left, int Top, int Width, int Height, float X, float Y)
        {
            int RelX = 0, RelY = 0;
            for (int n = CountLive(2, TagInfo); n < Wanted; n++)
            {
                if (FindSpawnPosition(Left, Top, Width, Height, X, Y, ref RelX, ref RelY))
                    AddEntity(2, TagInfo, Txt, RelX, RelY);
            }
        }

        /// <summary>
        /// Runs every frame: keeps NumberOfBadies regular fish (kinds 1-5) alive and what the
        /// current stage needs. X and Y are the sub's world position.
        /// </summary>
        public void AddEnemies(int NumberOfBadies, double TimeAnimation, int Left, int Top, int Width, int Height, float X, float Y, SpriteEntity Sub, ref Quests q)
        {
            _Left = Left;
            _Width = Width;
            int Stage = q.PrimaryStage;

            int Regular = 0;
            foreach (SpriteEntity s in _Fish)
            {
                if (s.Animation.IsVisible && !s.IsRemoving && s.EntityType == 1 && s.TagInfo >= 1 && s.TagInfo <= 5)
                    Regular++;
                // Gathered items belong to their own stage only.
                if (s.Animation.IsVisible && s.EntityType == 2 && s.TagInfo >= 4 && s.TagInfo <= 6 && s.TagInfo != Stage)
                    s.Animation.IsVisible = false;
            }
            int RelX = 0, RelY = 0;
            for (; Regular < NumberOfBadies; Regular++)
            {
                if (FindSpawnPosition(Left, Top, Width, Height, X, Y, ref RelX, ref RelY))
                    AddHostile(_Rand.Next(5) + 1, RelX, RelY);
            }

            // The horn, then the magnet that starts each pod, arm and dish.
            if (Stage == 1)
                KeepPickups(3, _Horn, 1, Left, Top, Width, Height, X, Y);
            if (Stage == 10 || Stage == 13 || Stage == 16 || Stage == 27 || Stage == 30 || Stage == 33)
                KeepPickups(3, _EnemyImages[10], 1, Left, Top, Width, Height, X, Y);
            if (Stage == 4)
                KeepPickups(4, _EnemyImages[31], 5, Left, Top, Width, Height, X, Y);
            if (Stage == 5)
                KeepHostiles(5, 5, Left, Top, Width, Height, X, Y);
            if (Stage == 6)
                KeepPickups(6, _EnemyImages[33], 5, Left, Top, Width, Height, X, Y);
            if (_WorldNumber == 3 || Stage == 25)
                KeepHostiles(27, 10, Left, Top, Width, Height, X, Y);

            // One boss at stage 7; at stage 36 two stay alive until Quests has counted two kills.
            if (Stage == 7 && !_IsBossAdded)
            {
                KeepHostiles(30, 1, Left, Top, Width, Height, X, Y);
                _IsBossAdded = CountLive(1, 30) > 0;
            }
            if (Stage == 36)
                KeepHostiles(30, 2, Left, Top, Width, Height, X, Y);

            KeepPickups(2, _GoldPod, 3, Left, Top, Width, Height, X, Y);
            KeepPickups(1, _Bubble, 5, Left, Top, Width, Height, X, Y);
        }

        /// <summary>
        /// One hostile of that kind in the box. Kind 4 goes into the third quarter of the box's
        /// width and kind 3 into the fourth, where the ship's waves count them.
        /// </summary>
        public void AddSpecial(int type, int Left, int Top, int Width, int Height)
        {
            _Left = Left;
            _Width = Width;
            int LowX = Left;
            int HighX = Left + Width;
            if (type == 4)
            {
                LowX = Left + Width * 2 / 4;
                HighX = Left + Width * 3 / 4;
            }
            if (type == 3)
                LowX = Left + Width * 3 / 4;
            AddHostile(type, _Rand.Next(LowX, HighX), Top + 60 + _Rand.Next(Height - 120));
        }

        /// <summary>
        /// Counts the live hostiles: Qn the kinds 3 and 4 in the n-th quarter of the box's width,
        /// the others by kind.
        /// </summary>
        public void CountFish(ref int Q1, ref int Q2, ref int Q3, ref int Q4, ref int NumberOfMines, ref int NumberOfOctos, ref int NumberOfTherms, ref int NumberOfPiranha, ref int NumberOfPingers, ref int NumberOfSmall, ref int NumberOfBig)
        {
            Q1 = 0; Q2 = 0; Q3 = 0; Q4 = 0;
            NumberOfMines = 0; NumberOfOctos = 0; NumberOfTherms = 0; NumberOfPiranha = 0;
            NumberOfPingers = 0; NumberOfSmall = 0; NumberOfBig = 0;
            foreach (SpriteEntity s in _Fish)
            {
                if (!s.Animation.IsVisible || s.IsRemoving || s.EntityType != 1)
                    continue;
                if (s.TagInfo == 3 || s.TagInfo == 4)
                {
                    if (s.RelativeX >= _Left + _Width * 3 / 4)
                        Q4++;
                    else if (s.RelativeX >= _Left + _Width * 2 / 4)
                        Q3++;
                    else if (s.RelativeX >= _Left + _Width / 4)
                        Q2++;
                    else
                        Q1++;
                }
                if (s.TagInfo == 1) NumberOfSmall++;
                if (s.TagInfo == 2) NumberOfBig++;
                if (s.TagInfo == 3) NumberOfPingers++;
                if (s.TagInfo == 4) NumberOfTherms++;
                if (s.TagInfo == 5) NumberOfOctos++;
                if (s.TagInfo == 21) NumberOfPiranha++;
                if (s.TagInfo == 22) NumberOfMines++;
            }
        }

        /// <summary>
        /// The stage's object (11 pod, 14 arm, 17 dish) as pickup 34, in the far part of the box
        /// from the base. It replaces any earlier PodSprite.
        /// </summary>
        public void AddPod(int Left, int Top, int Width, int Height, int stage)
        {
            if (_PodSprite != null)
                _PodSprite.Animation.IsVisible = false;
            Texture2D Txt = _Pod;
            if (stage == 14)
                Txt = _Arm;
            if (stage == 17)
                Txt = _Dish;
            _PodSprite = AddEntity(2, 34, Txt, Left + Width / 3 + _Rand.Next(Width * 2 / 3), Top + 60 + _Rand.Next(Height / 2));
        }

        public void AddPowerup(int X, int Y)
        {
            AddEntity(0, 0, _Powerup, X, Y);
        }

        public void AddShrapnelDrop(int X, int Y)
        {
            AddEntity(2, 5, _EnemyImages[32], X, Y);
        }

        public void AddBlackBox(int X, int Y)
        {
            AddEntity(2, 10, _EnemyImages[26], X, Y);
        }

        /// <summary>
        /// The ship's attackers (kinds 3 and 4) still alive after a wave leave.
        /// </summary>
        public void ClearMobWaveAttack()
        {
            foreach (SpriteEntity s in _Fish)
            {
                if (s.EntityType == 1 && !s.IsRemoving && (s.TagInfo == 3 || s.TagInfo == 4))
                    s.Animation.IsVisible = false;
            }
        }

        public void Update(SpriteEntity Sub, double TimeAnimation, double Elapsed, int Left, int Top, int Width, int Height, CurrentGameState gs, ref Quests q, ref Torpedo tor, double Elapsed2)
        {
            bool IsBossAlive = false;
            foreach (SpriteEntity s in _Fish)
            {
                if (!s.Animation.IsVisible)
                    continue;
                if (s.IsRemoving)
                {
                    // Killed: shown for LastChanged seconds, then hidden for reuse.
                    s.LastChanged -= Elapsed;
                    if (s.LastChanged <= 0)
                        s.Animation.IsVisible = false;
                    continue;
                }
                if (s.EntityType == 1)
                {
                    s.RelativeX += (int)s.SpeedX;
                    s.RelativeY += (int)s.SpeedY;
                    // Turns at the box's sides and bottom, and below the surface.
                    if (s.RelativeX < Left)
                    {
                        s.RelativeX = Left;
                        s.SpeedX = Math.Abs(s.SpeedX);
                    }
                    if (s.RelativeX > Left + Width)
                    {
                        s.RelativeX = Left + Width;
                        s.SpeedX = -Math.Abs(s.SpeedX);
                    }
                    if (s.RelativeY < Top + s.Animation.CurrentTexture.Height)
                    {
                        s.RelativeY = Top + s.Animation.CurrentTexture.Height;
                        s.SpeedY = Math.Abs(s.SpeedY);
                    }
                    if (s.RelativeY > Top + Height - 30)
                        s.SpeedY = -Math.Abs(s.SpeedY);
                    SetFacing(s);

                    if (s.TagInfo == 30)
                    {
                        IsBossAlive = true;
                        FireAtSub(s, Sub, Elapsed, ref tor);
                    }
                }
                else if (s.EntityType == 2 && s.TagInfo == 1)
                {
                    // Air bubbles rise and burst at the surface.
                    s.RelativeY += 1;
                    if (s.RelativeY > Top + Height - 30)
                        s.Animation.IsVisible = false;
                }
                s.Animation.Update(TimeAnimation);
            }

            // Nothing else ends stage 7: it moves on once the boss is gone.
            if (q.PrimaryStage == 7 && _IsBossAdded && !IsBossAlive)
            {
                q.PrimaryStage = 8;
            }
        }

        /// <summary>
        /// The boss fires at the sub every 3 seconds while level with it and within a torpedo's
        /// range, from the side that faces it.
        /// </summary>
        private void FireAtSub(SpriteEntity Boss, SpriteEntity Sub, double Elapsed, ref Torpedo tor)
        {
            if (Boss.LastFired > 0)
            {
                Boss.LastFired -= Elapsed;
                return;
            }
            int BossWidth = Boss.Animation.CurrentTexture.Width;
            int BossMiddle = Boss.RelativeY - Boss.Animation.CurrentTexture.Height / 2;
            if (Math.Abs(BossMiddle - (Sub.RelativeY - 30)) > 60 || Math.Abs(Sub.RelativeX - Boss.RelativeX) > 900)
                return;
            // The torpedo starts 50 above the given Y, so it leaves from the boss's middle.
            if (Sub.RelativeX < Boss.RelativeX - BossWidth)
                tor.FireEnemyTorpedo(0, 0, -10, Boss.RelativeX - BossWidth + 50, BossMiddle + 50);
            else
                tor.FireEnemyTorpedo(0, 0, 10, Boss.RelativeX, BossMiddle + 50);
            Boss.LastFired = 3;
        }

        public void Draw(ref SpriteBatch sb, int SubX, int SubY, SpriteEntity Sub, CurrentGameState gs)
        {
            foreach (SpriteEntity s in _Fish)
            {
                if (s.Animation.IsVisible)
                {
                    int Top = SubY - s.RelativeY + 200;
                    int Left = SubX - s.RelativeX + 340;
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
