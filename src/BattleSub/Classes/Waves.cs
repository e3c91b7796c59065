/*
 * Loads a set of six wave strip textures chosen by world number and draws them as one horizontal
 * band whose position follows the SubX and SubY values passed to Draw. The constructor fills the
 * six texture fields once from the game's content manager. Draw then only reads them, shifting
 * every strip by the same vertical amount and skipping single strips, or the whole band, that fall
 * outside fixed ranges.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorbeRio;

namespace BattleSub.Classes
{
    public class Waves
    {
        /// <summary>
        /// Held only so the constructor can reach the game's content manager; Draw does not use it.
        /// </summary>
        Main _RemGame;
        /// <summary>
        /// Strip textures in left-to-right order: Draw places _Waves1 furthest left, at SubX minus
        /// 4000, and _Waves6 at SubX itself.
        /// </summary>
        Texture2D _Waves1;
        Texture2D _Waves2;
        Texture2D _Waves3;
        Texture2D _Waves4;
        Texture2D _Waves5;
        Texture2D _Waves6;

        public Waves(Main G, int WorldNumber) 
        {
            _RemGame = G;

            // Worlds 1 and 2 share one texture set. For any world number other than 1, 2 or 3,
            // neither branch runs and all six fields stay null.
            if (WorldNumber == 1 || WorldNumber == 2)
            {
                _Waves1 = _RemGame.Content.Load<Texture2D>("Waves\\WavesTop1_1");
                _Waves2 = _RemGame.Content.Load<Texture2D>("Waves\\WavesTop1_2");
                _Waves3 = _RemGame.Content.Load<Texture2D>("Waves\\WavesTop1_3");
                _Waves4 = _RemGame.Content.Load<Texture2D>("Waves\\WavesTop1_4");
                _Waves5 = _RemGame.Content.Load<Texture2D>("Waves\\WavesTop1_5");
                _Waves6 = _RemGame.Content.Load<Texture2D>("Waves\\WavesTop1_6");
            }

            // World 3 loads its own set, following the same asset naming pattern.
            if (WorldNumber == 3)
            {
                _Waves1 = _RemGame.Content.Load<Texture2D>("Waves\\WavesTop3_1");
                _Waves2 = _RemGame.Content.Load<Texture2D>("Waves\\WavesTop3_2");
                _Waves3 = _RemGame.Content.Load<Texture2D>("Waves\\WavesTop3_3");
                _Waves4 = _RemGame.Content.Load<Texture2D>("Waves\\WavesTop3_4");
                _Waves5 = _RemGame.Content.Load<Texture2D>("Waves\\WavesTop3_5");
                _Waves6 = _RemGame.Content.Load<Texture2D>("Waves\\WavesTop3_6");
            }
        }


        public void Draw(ref SpriteBatch sp, int SubX, int SubY, SpriteEntity _Sub)
        {
            // Reused for each strip. Every strip shares the same Top, so the band only ever moves
            // vertically as a whole.
            int Left = 0;
            // The band is drawn only while Top is above -400 and no more than 880. Each strip is
            // 800 wide, placed at SubX minus 4000, 3200, down to 0, and drawn only while its x is
            // above -800 and no more than 3200. For example, SubX = 1000 draws strip 5 at 200 and
            // strip 6 at 1000.
            int Top = SubY - 2402;
            if (!(Top <= -400) && !(Top > 880))
            {
                Left = SubX - 4000;
                if (!(Left <= -800) && !(Left > 3200))
                {
                    // Drawn untinted at native size; the caller must already have begun the sprite
                    // batch.
                    sp.Draw(_Waves1, new Vector2(Left, Top), Color.White);
                }
                Left = SubX - 3200;
                if (!(Left <= -800) && !(Left > 3200))
                {
                    sp.Draw(_Waves2, new Vector2(Left, Top), Color.White);
                }
                Left = SubX - 2400;
                if (!(Left <= -800) && !(Left > 3200))
                {
                    sp.Draw(_Waves3, new Vector2(Left, Top), Color.White);
                }
                Left = SubX - 1600;
                if (!(Left <= -800) && !(Left > 3200))
                {
                    sp.Draw(_Waves4, new Vector2(Left, Top), Color.White);
                }
                Left = SubX - 800;
                if (!(Left <= -800) && !(Left > 3200))
                {
                    sp.Draw(_Waves5, new Vector2(Left, Top), Color.White);
                }
                Left = SubX;
                if (!(Left <= -800) && !(Left > 3200))
                {
                    sp.Draw(_Waves6, new Vector2(Left, Top), Color.White);
                }
            }
        }
    }
}
