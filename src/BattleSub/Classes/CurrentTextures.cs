/*
 * Builds a scrolling world from six CrossSection strips placed side by side plus two repeating
 * sea-floor backdrops, all loaded for one world number in the constructor. Draw puts strip k's
 * left edge at X minus 800*(k-1), so _One is rightmost and _Six leftmost. It asks only strips
 * overlapping the 800-pixel view to draw, passing Y through so each strip picks its own visible
 * layers. DrawSeaFloor scrolls the two backdrops horizontally at 1.2 and 1.5 times X and tiles
 * each twice so the view stays covered.
 */
using System;


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace BattleSub.Classes
{
    class CurrentTextures
    {
        Main _RemGame;
        CrossSection _One;
        CrossSection _Two;
        CrossSection _Three;
        CrossSection _Four;
        CrossSection _Five;
        CrossSection _Six;
        Texture2D _SeaFloor2;
        Texture2D _SeaFloor1;

        int _WorldNumber = 1;
        public CurrentTextures(Main G, int WorldNumber)
        {
            _RemGame = G;
            _WorldNumber = WorldNumber;
            // Section files load in reverse: _One, at the right, uses section 6, and _Six, at the
            // left, uses section 1.
            _One = new CrossSection(G);
            _One.LoadSection(WorldNumber, 6);
            _Two = new CrossSection(G);
            _Two.LoadSection(WorldNumber, 5);
            _Three = new CrossSection(G);
            _Three.LoadSection(WorldNumber, 4);
            _Four = new CrossSection(G);
            _Four.LoadSection(WorldNumber, 3);
            _Five = new CrossSection(G);
            _Five.LoadSection(WorldNumber, 2);
            _Six = new CrossSection(G);
            _Six.LoadSection(WorldNumber, 1);
            // Paths follow "World{n}\\Background{n}_{1 or 2}".
            _SeaFloor2 = _RemGame.Content.Load<Texture2D>("World" + WorldNumber + "\\Background" + WorldNumber + "_2");
            _SeaFloor1 = _RemGame.Content.Load<Texture2D>("World" + WorldNumber + "\\Background" + WorldNumber + "_1");
        }
        public void DrawSeaFloor(ref SpriteBatch sb, float X, float Y, float EndY, float MinusY)
        {
            // ActualY places the floor relative to EndY; the backdrops are drawn only while it
            // lies in -480..960.
            float ActualY = Y - EndY;
            if (ActualY >= -480 && ActualY <= 960)
            {
                // Vertical placement ignores EndY: v = 35 + Y - MinusY, and the second backdrop
                // uses 95 instead, putting it 60 pixels lower.
                int v = 35 + (int)Y - (int)MinusY;
                // The subtractions each remove a multiple of 800 at most once, so _Sx from 0 to
                // 7200 ends in 0..800. Example: X = 3000 gives 3600, which passes only the 3200
                // test and leaves 400.
                var _Sx = (int)(X * 1.2);
                if (_Sx > 6400)
                    _Sx = _Sx - 6400;
                if (_Sx > 5600)
                    _Sx = _Sx - 5600;
                if (_Sx > 4800)
                    _Sx = _Sx - 4800;
                if (_Sx > 4000)
                    _Sx = _Sx - 4000;
                if (_Sx > 3200)
                    _Sx = _Sx - 3200;
                if (_Sx > 2400)
                    _Sx = _Sx - 2400;
                if (_Sx > 1600)
                    _Sx = _Sx - 1600;
                if (_Sx > 800)
                    _Sx = _Sx - 800;
                // Drawing at _Sx and again at _Sx - 800 fills the full 800-pixel width for any _Sx
                // in 0..800.
                sb.Draw(_SeaFloor1, new Rectangle(_Sx, v, 800, 480), Color.White);
                sb.Draw(_SeaFloor1, new Rectangle((_Sx - 800), v, 800, 480), Color.White);
                v = 95 + (int)Y - (int)MinusY;
                // The second backdrop moves faster than the first (1.5 against 1.2 per unit of X),
                // so the two layers shift against each other while scrolling.
                _Sx = (int)(X * 1.5);
                if (_Sx > 6400)
                    _Sx = _Sx - 6400;
                if (_Sx > 5600)
                    _Sx = _Sx - 5600;
                if (_Sx > 4800)
                    _Sx = _Sx - 4800;
                if (_Sx > 4000)
                    _Sx = _Sx - 4000;
                if (_Sx > 3200)
                    _Sx = _Sx - 3200;
                if (_Sx > 2400)
                    _Sx = _Sx - 2400;
                if (_Sx > 1600)
                    _Sx = _Sx - 1600;
                if (_Sx > 800)
                    _Sx = _Sx - 800;
                sb.Draw(_SeaFloor2, new Rectangle(_Sx, v, 800, 480), Color.White);
                sb.Draw(_SeaFloor2, new Rectangle((_Sx - 800), v, 800, 480), Color.White);
            }
        }
        public void Draw(ref SpriteBatch sb, float X, float Y, int WorldNumber)
        {
            // Math.Floor rounds toward negative infinity before the int cast, so X = -0.5 gives -1
            // rather than 0.
            int x1 = (int)Math.Floor(X - 0);
            int x2 = (int)Math.Floor(X - 800);
            int x3 = (int)Math.Floor(X - 1600);
            int x4 = (int)Math.Floor(X - 2400);
            int x5 = (int)Math.Floor(X - 3200);
            int x6 = (int)Math.Floor(X - 4000);
            // A strip is drawn when its left edge lies in (-800, 800]. Example: X = 1200 gives x1
            // = 1200 (skipped), x2 = 400 and x3 = -400 (drawn), and x4 = -1200 (skipped).
            if (x1 > -800 && x1 <= 800)
                _One.DrawSections(ref sb, x1, Y, WorldNumber);
            if (x2 > -800 && x2 <= 800)
                _Two.DrawSections(ref sb, x2, Y, WorldNumber);
            if (x3 > -800 && x3 <= 800)
                _Three.DrawSections(ref sb, x3, Y, WorldNumber);
            if (x4 > -800 && x4 <= 800)
                _Four.DrawSections(ref sb, x4, Y, WorldNumber);
            if (x5 > -800 && x5 <= 800)
                _Five.DrawSections(ref sb, x5, Y, WorldNumber);
            if (x6 > -800 && x6 <= 800)
                _Six.DrawSections(ref sb, x6, Y, WorldNumber);
        }    
}
}
