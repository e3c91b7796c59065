/*
 * Holds the state of one game object. An AnimationSequence carries its drawing location and
 * textures, RelativeX and RelativeY hold its world position, and further fields hold speeds,
 * timers, health and removal state. The movement and collision helpers work on the animation's
 * location, never on RelativeX and RelativeY, so the two positions change independently. Clear
 * resets the object so it can be reused instead of built again.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LorbeRio
{
    public class SpriteEntity
    {
        /// <summary>
        /// Clear and the Animation setter replace this sequence wholesale, so code still holding
        /// the old instance keeps a sequence no longer tied to this entity.
        /// </summary>
        AnimationSequence _AS;
        float _SpeedY;
        float _SpeedX;

        #region Properties

        private string _ID;

        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private int _RelativeX;

        public int RelativeX
        {
            get { return _RelativeX; }
            set { _RelativeX = value; }
        }
        private int _RelativeY;

        public int RelativeY
        {
            get { return _RelativeY; }
            set { _RelativeY = value; }
        }
        private int _MoveToRelativeX;

        public int MoveToRelativeX
        {
            get { return _MoveToRelativeX; }
            set { _MoveToRelativeX = value; }
        }
        private int _MoveToRelativeY;

        public int MoveToRelativeY
        {
            get { return _MoveToRelativeY; }
            set { _MoveToRelativeY = value; }
        }
        private int _EntityType;

        public int EntityType
        {
            get { return _EntityType; }
            set { _EntityType = value; }
        }
        private bool _IsRemoving;

        public bool IsRemoving
        {
            get { return _IsRemoving; }
            set { _IsRemoving = value; }
        }
        private double _RemovingTimeLeft;

        public double RemovingTimeLeft
        {
            get { return _RemovingTimeLeft; }
            set { _RemovingTimeLeft = value; }
        }
        private int _RemovingState;

        public int RemovingState
        {
            get { return _RemovingState; }
            set { _RemovingState = value; }
        }
        public enum TheDirection
        {
            None=0,
            Left=1,
            Right=2,
            Up=3,
            Down=4
        }
        private SpriteEntity.TheDirection _Direction;

        public SpriteEntity.TheDirection Direction
        {
            get { return _Direction; }
            set { _Direction = value; }
        }
        private float _MinX;

        public float MinX
        {
            get { return _MinX; }
            set { _MinX = value; }
        }
        private float _MaxX;

        public float MaxX
        {
            get { return _MaxX; }
            set { _MaxX = value; }
        }
        private int _TagInfo;

        public int TagInfo
        {
            get { return _TagInfo; }
            set { _TagInfo = value; }
        }
        private double _LastFired;

        public double LastFired
        {
            get { return _LastFired; }
            set { _LastFired = value; }
        }
        private double _LastChanged;

        public double LastChanged
        {
            get { return _LastChanged; }
            set { _LastChanged = value; }
        }
        private double _AnimationDelay;

        public double AnimationDelay
        {
            get { return _AnimationDelay; }
            set { _AnimationDelay = value; }
        }
        private double _Health;

        public double Health
        {
            get { return _Health; }
            set { _Health = value; }
        }
        private double _LastMultiplayerUpdate;

        public double LastMultiplayerUpdate
        {
            get { return _LastMultiplayerUpdate; }
            set { _LastMultiplayerUpdate = value; }
        }

        #endregion
        bool _UserControl = false;
        /// <summary>
        /// Each new entity gets a fresh GUID string as its ID. MaxX starts at -1 and MinX at 0, so
        /// CheckX returns false for any location until MaxX is set.
        /// </summary>
        public SpriteEntity()
        {
            _AS = new AnimationSequence();

            ID = Guid.NewGuid().ToString();
            MaxX = -1;
            MaxX = -1;

            Direction = TheDirection.None;
            LastChanged = 0;
            LastMultiplayerUpdate = 5;

            MoveToRelativeX = 0;
            MoveToRelativeY = 0;
            AnimationDelay = 0;
            _UserControl = false;
        }
        /// <summary>
        /// Use this if we want to use the SpriteEntity object over and over again.
        /// </summary>
        public void Clear()
        {
            // Gives the entity a new ID and animation and zeroes its speeds, state, timers and
            // health. RelativeX, RelativeY, MinX and LastChanged keep their values, so code
            // reusing the entity must set them itself.
            _AS = new AnimationSequence();

            ID = Guid.NewGuid().ToString();
            MaxX = -1;
            MaxX = -1;

            Direction = TheDirection.None;
            _SpeedY = 0;
            _SpeedX = 0;

            EntityType = 0;
            IsRemoving = false;
            RemovingTimeLeft = 0;
            RemovingState = 0;
            TagInfo = 0;
            LastFired = 0;
            Health = 0;
            LastMultiplayerUpdate = 5;

            MoveToRelativeX = 0;
            MoveToRelativeY = 0;
            AnimationDelay = 0;
            _UserControl = false;
        }
        public bool UserControl
        {
            get
            {
                return _UserControl;
            }
            set
            {
                _UserControl = value;
            }
        }
        /// <summary>
        /// Shifts only the world position; the animation location, used for drawing and collisions,
        /// is unchanged.
        /// </summary>
        public void AdjustRelativeX(int X)
        {
            RelativeX += X;
        }
        public void AdjustRelativeY(int Y)
        {
            RelativeY += Y;
        }
        public AnimationSequence Animation
        {
            get
            {
                return _AS;
            }
            set
            {
                _AS = value;
            }
        }
        public float SpeedY
        {
            get
            {
                return _SpeedY;
            }
            set
            {
                _SpeedY = value;
            }
        }
        public float SpeedX
        {
            get
            {
                return _SpeedX;
            }
            set
            {
                _SpeedX = value;
            }
        }
        /// <summary>
        /// Moves the animation location by one speed step along Direction. SpeedX and SpeedY act as
        /// magnitudes with the sign taken from Direction, so a negative speed reverses the move.
        /// Only one axis changes per call, and None does nothing.
        /// </summary>
        public void MoveInDirection()
        {
            if (Direction == TheDirection.None)
                return;
            if (Direction == TheDirection.Left)
            {
                _AS.AdjustX(-_SpeedX);
            }
            if (Direction == TheDirection.Right)
            {
                _AS.AdjustX(_SpeedX);
            }
            if (Direction == TheDirection.Up)
            {
                _AS.AdjustY(-_SpeedY);
            }
            if (Direction == TheDirection.Down)
            {
                _AS.AdjustY(_SpeedY);
            }
        }
        /// <summary>
        /// If false, then we hit the wall. Otherwise its fine.
        /// </summary>
        public bool CheckX(float ScreenWidth)
        {
            // Inclusive test of the animation's X against MinX and MaxX: with MinX 0 and MaxX 800,
            // X 800 passes and 800.5 fails.
            if (_AS.AnimationLocation.X >= MinX && _AS.AnimationLocation.X <= MaxX)
                return true;
            return false;
        }
        /// <summary>
        /// If false, then we hit the wall. Otherwise its fine.
        /// </summary>
        public bool CheckY(float ScreenHeight)
        {
            // Y must lie from 1 to ScreenHeight inclusive, so a sprite at Y 0 counts as hitting
            // the top wall.
            if (_AS.AnimationLocation.Y >= 1 && _AS.AnimationLocation.Y <= ScreenHeight)
                return true;
            return false;
        }
        /// <summary>
        /// Compares top-left corners only and pushes ee away by this sprite's speed magnitude plus
        /// 1, at least 2: SpeedX 0 gives 2 and SpeedX -5 gives 6. Checks run in order and each
        /// match overwrites Res, so 4 beats 3, 3 beats 1 and 1 beats 2, while 0 means no match.
        /// Every matching check also nudges ee, so one call can move it on both axes.
        /// </summary>
        public int HitPosition(SpriteEntity ee)
        {
            int Res = 0;
            float OneX1 = _AS.AnimationLocation.X;
            float TwoX1 = ee.Animation.AnimationLocation.X;
            float TwoY2 = ee.Animation.AnimationLocation.Y;
            float OneY1 = _AS.AnimationLocation.Y;
            float adjX = Math.Abs(_SpeedX) + 1;
            float adjY = Math.Abs(_SpeedY) + 1;
            if (adjX < 2) adjX = 2;
            if (adjY < 2) adjY = 2;
            // Result 2 means ee's left edge lies within this sprite's CurrentTexture width; ee is
            // pushed toward higher X.
            if (TwoX1 >= OneX1 && TwoX1 <= (OneX1 + _AS.CurrentTexture.Width))
            {
                if (TwoX1 < (OneX1 + _AS.CurrentTexture.Width))
                {
                    Res = 2;
                    ee.Animation.AdjustX(adjX);
                }
            }
            // Result 1 means this sprite's left edge lies within ee's width; ee is pushed toward
            // lower X.
            if (OneX1 >= TwoX1 && OneX1 <= (TwoX1 + ee.Animation.CurrentTexture.Width))
            {
                if ((TwoX1 + ee.Animation.CurrentTexture.Width) > OneX1)
                {
                    Res = 1;
                    ee.Animation.AdjustX(-adjX);
                }
            }
            // Result 3 means ee's top edge lies within this sprite's height and pushes ee down;
            // result 4 means the reverse and pushes it up.
            if (TwoY2 >= OneY1 && TwoY2 <= (OneY1 + _AS.CurrentTexture.Height))
            {
                Res = 3;
                ee.Animation.AdjustY(adjY);
            }
            if (OneY1 >= TwoY2 && OneY1 <= (TwoY2 + ee.Animation.CurrentTexture.Height))
            {
                Res = 4;
                ee.Animation.AdjustY(-adjY);
            }
            return Res;
        }
        /// <summary>
        /// Box test using each AnimationTexture's size at its animation location. If either texture
        /// is null it reports no hit instead of reading the size.
        /// </summary>
        public bool HitAnotherEnemy(SpriteEntity ee)
        {
            if (_AS.AnimationTexture != null && ee.Animation.AnimationTexture != null)
            {
                return Collides(_AS.AnimationLocation.X, _AS.AnimationLocation.Y, _AS.AnimationLocation.X + _AS.AnimationTexture.Width, _AS.AnimationLocation.Y + _AS.AnimationTexture.Height,
                    ee.Animation.AnimationLocation.X, ee.Animation.AnimationLocation.Y, ee.Animation.AnimationLocation.X + ee.Animation.AnimationTexture.Width, ee.Animation.AnimationLocation.Y + ee.Animation.AnimationTexture.Height);
            }
            else
                return false;
        }
        /// <summary>
        /// Tests this sprite's box against the rectangle from (OneX1, OneY1) to (OneX2, OneY2);
        /// AnimationTexture must be set, because its size is read.
        /// </summary>
        public bool Hit(float OneX1, float OneY1, float OneX2, float OneY2)
        {
            return Collides(_AS.AnimationLocation.X, _AS.AnimationLocation.Y, _AS.AnimationLocation.X + _AS.AnimationTexture.Width, _AS.AnimationLocation.Y + _AS.AnimationTexture.Height,
                OneX1, OneY1, OneX2, OneY2);
        }
        /// <summary>
        /// Strict comparisons treat boxes that only touch as apart. A span of 0 to 10 against 10 to
        /// 20 gives 10 &gt; 10, which is false, so there is no hit, while 0 to 11 overlaps.
        /// </summary>
        public bool Collides(float OneX1, float OneY1, float OneX2, float OneY2, float TwoX1, float TwoY1, float TwoX2, float TwoY2)
        {
            if (OneX2 > TwoX1 && OneX1 < TwoX2 && OneY2 > TwoY1 && OneY1 < TwoY2)
                return true;
            return false;
        }
    }
}
