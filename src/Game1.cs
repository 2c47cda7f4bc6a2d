/*
 * Hosts the game loop. LoadContent builds the sprite batch and the level. Update advances the
 * level and changes the window title once the shared won flag is set. Draw clears to blue and
 * draws the level in one sprite batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Momentum.Screen;

namespace Momentum
{
    public class Game1 : Game
    {
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
        }

        public GameScreen Screen { get; private set; }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // This must come before the level is built, because the level's constructor loads the
            // block texture through ContentLoader.
            ContentLoader.GraphicsDevice = GraphicsDevice;
            Screen = new GameScreen();
        }

        protected override void Update(GameTime gameTime)
        {
            Screen.Update(gameTime);
            if (GameScreen.won)
            {
                Window.Title = "Momentum - level won!";
            }
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            spriteBatch.Begin();
            Screen.Draw(spriteBatch);
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
