/*
 * Holds one 800-pixel-wide vertical strip of ocean as up to six stacked 800x480 textures, from
 * waves at the top down to sand at the bottom, and draws whichever layers fall in view.
 * LoadSection must run before DrawSections, since every texture field starts null. The owner
 * creates one per strip and passes the strip's screen X and a shared scroll value Y. Each layer's
 * top is Y minus a fixed offset roughly 480 pixels apart, so changing Y moves every layer
 * together.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace BattleSub.Classes
{
    class CrossSection
    {
        Texture2D _Waves;
        Texture2D _Ocean;
        Texture2D _Middle;
        Texture2D _Deeper;
        Texture2D _Sand;
        Texture2D _Deep;
        Main _RemGame;
        /// <summary>
        /// Records the world number given to LoadSection; DrawSections tests this, not its
        /// WorldNumber argument, to decide whether the bottom three layers exist.
        /// </summary>
        int _OceanLoaded = 0;
        public CrossSection(Main G)
        {
            _RemGame = G;
        }
        public void LoadSection(int Ocean, int Section)
        {
            _OceanLoaded = Ocean;
            // Content paths follow "World{n}\\{Layer}{n}_{section}"; for example Ocean 2, Section
            // 5 loads "World2\\Waves2_5".
            _Waves = _RemGame.Content.Load<Texture2D>("World" + Ocean + "\\Waves" + Ocean + "_" + Section);
            _Ocean = _RemGame.Content.Load<Texture2D>("World" + Ocean + "\\Ocean" + Ocean + "_" + Section);
            _Middle = _RemGame.Content.Load<Texture2D>("World" + Ocean + "\\Middle" + Ocean + "_" + Section);
            // World 3 loads only the top three layers, so _Deeper, _Deep and _Sand stay null for
            // it. DrawSections checks _OceanLoaded before touching them.
            if (Ocean != 3)
            {
                _Deeper = _RemGame.Content.Load<Texture2D>("World" + Ocean + "\\Deeper" + Ocean + "_" + Section);
                _Deep = _RemGame.Content.Load<Texture2D>("World" + Ocean + "\\Deep" + Ocean + "_" + Section);
                _Sand = _RemGame.Content.Load<Texture2D>("World" + Ocean + "\\Sand" + Ocean + "_" + Section);
            }
        }
        public void DrawSections(ref SpriteBatch sb, int XPosition, float Y, int WorldNumber)
        {
            // Offsets are measured from Y, so the sand layer's top sits at Y and the waves layer
            // 2403 pixels above it; with Y = 2403 the waves start at screen top 0 and the ocean
            // layer at 480.
            float _Y1 = Y - (2403);
            float _Y2 = Y - (1923);
            // For world 3 the middle layer sits one pixel higher, at 1443 rather than 1442.
            float _Y3 = 0;
            if (WorldNumber == 3)
                _Y3 = Y - (1443);
            else
                _Y3 = Y - (1442);
            float _Y4 = Y - (961);
            float _Y5 = Y - (480);
            float _Y6 = Y - (0);
            // A layer is drawn only when its top lies between -480 and 480, so at least part of
            // its 480-pixel height overlaps the view; both bounds are inclusive.
            if (_Y1 >= -480 && _Y1 <= 480)
            {
                sb.Draw(_Waves, new Rectangle(XPosition, (int)_Y1, 800, 480), Color.White);
            }
            if (_Y2 >= -480 && _Y2 <= 480)
            {
                sb.Draw(_Ocean, new Rectangle(XPosition, (int)_Y2, 800, 480), Color.White);
            }
            if (_Y3 >= -480 && _Y3 <= 480)
            {
                sb.Draw(_Middle, new Rectangle(XPosition, (int)_Y3, 800, 480), Color.White);
            }
            if (_OceanLoaded != 3)
            {
                if (_Y4 >= -480 && _Y4 <= 480)
                {
                    sb.Draw(_Deeper, new Rectangle(XPosition, (int)_Y4, 800, 480), Color.White);
                }
                if (_Y5 >= -480 && _Y5 <= 480)
                {
                    sb.Draw(_Deep, new Rectangle(XPosition, (int)_Y5, 800, 480), Color.White);
                }
                if (_Y6 >= -480 && _Y6 <= 480)
                {
                    sb.Draw(_Sand, new Rectangle(XPosition, (int)_Y6, 800, 480), Color.White);
                }
            }
        }
    }
}
