/*
 * Shows a full-screen background as an XNA drawable component for the startup help screen.
 * Initialize loads the texture and creates the sprite batch, so it must run before Draw. Draw then
 * stretches the image across the game's reported size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LorbeRio;
using BattleSub.Classes;

namespace BattleSub.Sections
{
    public class StartupHelp : Microsoft.Xna.Framework.DrawableGameComponent
    {
        #region Variables

        SpriteBatch spriteBatch;
        Texture2D _Background1;

        private Main _RemGame;

        #endregion
        #region Construct Methods
        /// <summary>
        /// Constructor for the startup help screen.
        /// </summary>
        public StartupHelp(Game game)
            : base(game)
        {
            // Casting to Main throws if the component is given any other Game type. The cast is
            // needed to read Content, GameWidth and GameHeight.
            _RemGame = (Main)game;
        }

        /// <summary>
        /// Called when the GameComponent needs to be initialized. 
        /// </summary>
        public override void Initialize()
        {
            //Load graphics
            LoadGraphics();


            base.Initialize();
        }

        /// <summary>
        /// Definitions for creating the device textures.
        /// </summary>
        public void LoadGraphics()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Loaded through the shared content manager of the main game.
            _Background1 = _RemGame.Content.Load<Texture2D>("World1\\Ocean1_2");
        }
        #endregion
        #region Update and Draw Methods
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            Rectangle rec = new Rectangle(0, 0, _RemGame.GameWidth, _RemGame.GameHeight);
            // The source rectangle is the whole texture and the destination is the whole game
            // area, so the image is scaled to fit. Color.White draws it untinted.
            Rectangle Original = new Rectangle(0, 0, _Background1.Width, _Background1.Height);
            spriteBatch.Draw(_Background1, rec, Original, Color.White);
            spriteBatch.End();
        }
        #endregion
    }
}
