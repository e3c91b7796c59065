/*
 * Holds the player's running game values (score, health, oxygen, difficulty, level, bomb, shield
 * and shot counts, and option flags) as one mutable object, and draws a percentage bar. Most
 * values are plain properties with no checks. Only AddOxygen and AdjustHealth clamp their result
 * to 0..100, so assigning Health or Oxygen directly skips that clamp. DrawStatusBar draws whatever
 * value it is given as Total.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace BattleSub.Classes
{
    public class CurrentGameState
    {
        /// <summary>
        /// Health and Oxygen start at 100, the top of the range the adjust methods keep.
        /// </summary>
        int _Score = 0, _Health = 100, _Oxygen = 100;
        int _Difficulty = 1, _Level = 1, _Shots = 1;
        int _Bombs = 0, _Shields = 0;

        bool _LeftHanded = false, _ShieldOn = false;

        int _Looped = 0, _Horn = 0; 

        public CurrentGameState()
        {
        }

        public int Oxygen { get { return _Oxygen; } set { _Oxygen = value; } }
        public int Horn { get { return _Horn; } set { _Horn = value; } }

        /// <summary>
        /// Adds a signed amount, then clamps: 95 plus 10 becomes 100, and 3 minus 10 becomes 0.
        /// </summary>
        public void AddOxygen(int Val)
        {
            _Oxygen += Val;
            if (_Oxygen < 0)
                _Oxygen = 0;
            if (_Oxygen > 100)
                _Oxygen = 100;
        }
        public int Looped { get { return _Looped; } set { _Looped = value; } }
        public bool ShieldOn { get { return _ShieldOn; } set { _ShieldOn = value; } }
        public bool LeftHanded { get { return _LeftHanded; } set { _LeftHanded = value; } }
        public int Bombs { get { return _Bombs; } set { _Bombs = value; } }
        public int Shields { get { return _Shields; } set { _Shields = value; } }
        public int Shots { get { return _Shots; } set { _Shots = value; } }
        public int Level { get { return _Level; } set { _Level = value; } }
        public int Difficulty { get { return _Difficulty; } set { _Difficulty = value; } }
        public int Score { get { return _Score; } set { _Score = value; } }
        public int Health { get { return _Health; } set { _Health = value; } }

        public void AdjustScore(int Adj)
        {
            _Score = _Score + Adj;
        }
        /// <summary>
        /// While the shield is on, a negative or zero Adj is ignored but a positive one still
        /// applies. Difficulty 0 adds 5 to each negative Adj and difficulty 2 subtracts 5, so -20
        /// becomes -15 or -25; on difficulty 0 a -3 becomes +2.
        /// </summary>
        public void AdjustHealth(int Adj)
        {
            if (_ShieldOn != true || Adj > 0)
            {
                if (_Difficulty == 0)
                {
                    if (Adj < 0)
                        Adj += 5;
                }
                if (_Difficulty == 2)
                {
                    if (Adj < 0)
                        Adj -= 5;
                }
                _Health = _Health + Adj;
            }
            // The clamp runs even when the shield blocked the change, so a value set out of range
            // through Health is pulled back here.
            if (_Health < 0)
                _Health = 0;
            if (_Health > 100)
                _Health = 100;
        }

        public void DrawStatusBar(ref SpriteBatch spriteBatch, Vector2 Pos, ref Texture2D Blank, ref Texture2D Full, int Total)
        {
            spriteBatch.Draw(Blank, Pos, Color.White);
            // Fill width scales Blank's width by Total/100: a 200-pixel bar at 45 gives 90 pixels.
            // The matching source rectangle crops Full instead of stretching it.
            double _UnitWidth = Blank.Width / 100.0;
            int _Width = (int)(_UnitWidth * Total);
            Rectangle rec = new Rectangle((int)Pos.X, (int)Pos.Y, _Width, Full.Height);
            spriteBatch.Draw(Full, rec, new Rectangle(0, 0, _Width, Full.Height), Color.White);
        }
    }
}
