/*
 * Shop screen where gold buys upgrades. After a one-second delay, while at least 100 gold remains,
 * holding A, B or X buys health, oxygen or torpedo capacity for 100 gold, then calls
 * StartGame(true). Draw shows a dimmed backdrop, the menu page, the three offers and the gold
 * count. LoadGraphics must run before the first Draw, because it creates the sprite batch and
 * loads every texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using BattleSub.Classes;
using LorbeRio;
using BattleSub.Sections;

namespace BattleSub.Sections
{
    public class SpendGold : Microsoft.Xna.Framework.DrawableGameComponent
    {
        private SpriteBatch spriteBatch;
        private Main _RemGame;
        private Texture2D _BackgroundBlackTransparency;
        private Texture2D _BackgroundMenu;
        private Texture2D _Health100;
        private Texture2D _Oxygen100;
        private Texture2D _Torpedo100;
        private Texture2D _TextBox;
        private SpriteFont _Normal;
        /// <summary>
        /// Seconds before input is accepted. It counts down once and is not reset in this class, so
        /// after it runs out a held button buys again on every frame while gold lasts.
        /// </summary>
        private double _Delay = 1;

        public SpendGold(Game game) : base(game)
        {
            _RemGame = (Main)game;
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Must be called before Draw; until then spriteBatch and the textures are null.
        /// </summary>
        public void LoadGraphics()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            _BackgroundBlackTransparency = _RemGame.Content.Load<Texture2D>("Menu\\BlackPage");
            _BackgroundMenu = _RemGame.Content.Load<Texture2D>("Menu\\MenuPage");
            _Health100 = _RemGame.Content.Load<Texture2D>("Menu\\TextHealth100");
            _Oxygen100 = _RemGame.Content.Load<Texture2D>("Menu\\TextOxygen100");
            _Torpedo100 = _RemGame.Content.Load<Texture2D>("Menu\\TextTorpedo");
            _Normal = _RemGame.Content.Load<SpriteFont>("Normal");
            _TextBox = _RemGame.Content.Load<Texture2D>("Menu\\TextBox");            
        }

        public override void Update(GameTime gameTime)
        {
            // The countdown runs only in the else branch, so the frame on which it reaches zero
            // buys nothing yet.
            if (_Delay <= 0)
            {
                // Only the first held button, in the order A, B, X, is bought in a frame, so
                // several buttons held together charge 100 gold once.
                if (_RemGame.GlobalState.Gold >= 100)
                {
                    if (GamePad.GetState(_RemGame.ThePlayerIndex).IsButtonDown(Buttons.A))
                    {
                        _RemGame.AddHealth();
                        // The 100-gold check above keeps gold from going negative on a single
                        // purchase.
                        _RemGame.GlobalState.Gold -= 100;
                        _RemGame.StartGame(true); // Happens to load everything
                    }

                    else if (GamePad.GetState(_RemGame.ThePlayerIndex).IsButtonDown(Buttons.B))
                    {
                        _RemGame.AddOxygen();
                        _RemGame.GlobalState.Gold -= 100;
                        _RemGame.StartGame(true); // Happens to load everything
                    }

                    else if (GamePad.GetState(_RemGame.ThePlayerIndex).IsButtonDown(Buttons.X))
                    {
                        _RemGame.AddTorpedo();
                        _RemGame.GlobalState.Gold -= 100;
                        _RemGame.StartGame(true); // Happens to load everything
                    }
                }
            }
            else
            {
                _Delay -= gameTime.ElapsedGameTime.TotalSeconds;
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            Rectangle dest = new Rectangle(0, 0, _RemGame.GameWidth, _RemGame.GameHeight);
            // The source rectangle is sized from the black texture but is also used for the menu
            // texture below.
            Rectangle source = new Rectangle(0, 0, _BackgroundBlackTransparency.Width, _BackgroundBlackTransparency.Height);

            spriteBatch.Draw(_BackgroundBlackTransparency, dest, source, Color.White);
            spriteBatch.Draw(_BackgroundMenu, dest, source, Color.White);

            spriteBatch.Draw(_TextBox, new Vector2(255, 110), Color.White);
            spriteBatch.Draw(_Health100, new Vector2(255, 110), Color.White);

            spriteBatch.Draw(_TextBox, new Vector2(255, 210), Color.White);
            spriteBatch.Draw(_Oxygen100, new Vector2(255, 210), Color.White);

            spriteBatch.Draw(_TextBox, new Vector2(255, 310), Color.White);
            spriteBatch.Draw(_Torpedo100, new Vector2(255, 310), Color.White);

            // The "0" format prints the whole number with no digit grouping.
            spriteBatch.DrawString(_Normal, "Gold to spend " + _RemGame.GlobalState.Gold.ToString("0"), new Vector2(265, 410), Color.White);


            spriteBatch.End();
        }


    }
}
