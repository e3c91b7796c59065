/*
 * Shows two timed captions: a "Level n" banner for 4 time units whenever Level changes, and a
 * free-text message for 5 units whenever Message is set. Update counts both timers down by the
 * elapsed value it receives. Draw renders each caption while its timer is positive, with a black
 * copy one pixel down and right beneath a white one. Clear resets both captions and the message
 * position.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace BattleSub.Classes
{
    class LevelChange
    {
        Main _RemGame;
        Random _Rand;
        int _Level = 0;
        double _LevelTimer = 0;
        string _Message;
        double _MessageTimer = 0;
        SpriteFont _Normal;
        /// <summary>
        /// Default message left edge, the same X as the level banner's shadow; callers move it
        /// through MessageLeft.
        /// </summary>
        int _MessageLeft = 366;
        public LevelChange(Main G)
        {
            _RemGame = G;
            _Rand = new Random((int)DateTime.Now.Ticks);
            _Normal = _RemGame.Content.Load<SpriteFont>("Normal");
        }
        public void Clear()
        {
            _Level = 0;
            _LevelTimer = 0;
            _Message = "";
            _MessageTimer = 0;
            _MessageLeft = 366;
        }
        /// <summary>
        /// Assigning the current level again does not restart the banner; only a change sets the
        /// timer to 4. After Clear sets the level to 0, setting 1 shows the banner.
        /// </summary>
        public int Level { get { return _Level; } set { if (_Level != value) { _Level = value; _LevelTimer = 4; } } }
        /// <summary>
        /// Every assignment restarts the 5-unit timer, even one that repeats the same text.
        /// </summary>
        public string Message { get { return _Message; } set { _Message = value; _MessageTimer = 5; } }
        public int MessageLeft { get { return _MessageLeft; } set { _MessageLeft = value; } }
        public double MessageTimer { get { return _MessageTimer; } set { _MessageTimer = value; } }
        public void Update(double TimeSinceLastCall)
        {
            if (_LevelTimer > 0)
            {
                _LevelTimer -= TimeSinceLastCall;
                // Clamping at zero keeps Draw's "> 0" test false once a caption has expired.
                if (_LevelTimer < 0)
                    _LevelTimer = 0;
            }
            if (_MessageTimer > 0)
            {
                _MessageTimer -= TimeSinceLastCall;
                if (_MessageTimer < 0)
                    _MessageTimer = 0;
            }
        }
        public void Draw(ref SpriteBatch sp)
        {
            if (_LevelTimer > 0)
            {
                // The black copy is drawn first so the white text lands on top of it, leaving a
                // one-pixel shadow.
                sp.DrawString(_Normal, "Level " + _Level, new Vector2(366, 286), Color.Black);
                sp.DrawString(_Normal, "Level " + _Level, new Vector2(365, 285), Color.White);
            }
            if (_MessageTimer > 0)
            {
                sp.DrawString(_Normal, _Message, new Vector2(_MessageLeft, 296), Color.Black);
                sp.DrawString(_Normal, _Message, new Vector2(_MessageLeft - 1, 295), Color.White);
            }
        }
    }
}
