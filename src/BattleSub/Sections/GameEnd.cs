using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BattleSub.Sections
{
    /// <summary>
    /// This is a game component that implements IUpdateable.
    /// </summary>
    public class GameEnd : Microsoft.Xna.Framework.DrawableGameComponent
    {
        // Graphics
        SpriteBatch spriteBatch;
        /// <summary>
        /// One full-screen image stretched to the game size, whatever its pixel size.
        /// </summary>
        Texture2D _GameEndScreen;

        private Main _RemGame;

        /// <summary>
        /// Starts at 1 s and is never reset here, so the delay applies only to the first showing
        /// per instance.
        /// </summary>
        private double _Delay = 1;

        private double _Blink = 0;
        private bool _IsOn = true;

        private Microsoft.Xna.Framework.Graphics.SpriteFont _Normal;

        public GameEnd(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            _RemGame = (Main)game;
        }

        /// <summary>
        /// Allows the game component to perform any initialization it needs to before starting
        /// to run.  This is where it can query for any required services and load content.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }
        /// <summary>
        /// Restarts the blink visible with a half-second period each time graphics load.
        /// </summary>
        public void LoadGraphics()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            _GameEndScreen = _RemGame.Content.Load<Texture2D>("Menu\\EndSequence");

            _IsOn = true;
            _Blink = 0.5f;

            _Normal = _RemGame.Content.Load<Microsoft.Xna.Framework.Graphics.SpriteFont>("Normal");
        }
        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {

            // Y is ignored for the first second, so a held button from the previous screen does
            // not skip this one. ShowMainMenu is called on every frame Y is held.
            if (_Delay <= 0)
            {
                if (Microsoft.Xna.Framework.Input.GamePad.GetState(_RemGame.ThePlayerIndex).IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.Y))
                {
                    _RemGame.ShowMainMenu();
                }
            }
            else
            {
                _Delay -= gameTime.ElapsedGameTime.TotalSeconds;
            }

            // The prompt toggles every 0.5 s of game time, even during the input delay.
            _Blink -= gameTime.ElapsedGameTime.TotalSeconds;
            if (_Blink <= 0)
            {
                if (_IsOn)
                    _IsOn = false;
                else
                    _IsOn = true;
                _Blink = 0.5f;
            }

            base.Update(gameTime);
        }
        /// <summary>
        /// Allows the game component to draw.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();

            Rectangle Destination;
            Rectangle Source;

            Destination = new Rectangle(0, 0, _RemGame.GameWidth, _RemGame.GameHeight);
            Source = new Rectangle(0, 0, _GameEndScreen.Width, _GameEndScreen.Height);
            spriteBatch.Draw(_GameEndScreen, Destination, Source, Color.White);

            if (_IsOn)
            {
                // The prompt blinks with the timer and shows even while Y is still locked out.
                spriteBatch.DrawString(_Normal, "Press Y to continue", new Vector2(280, 450), Color.White);
            }

            spriteBatch.End();
        }
    }
} 
