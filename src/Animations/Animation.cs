/*
 * Plays a horizontal sprite sheet. Update advances a timer and turns it into the pixel x offset of
 * the current frame. Draw then copies that one frame to the screen at the given position, without
 * scaling, so Update must run first for the frame to reflect elapsed time.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Momentum.Animations
{
    public class Animation
    {
        private float offset;
        private int currentOffset;
        private Rectangle SourceRectangle;
        private Rectangle DestinationRectangle;

        public int TextureCount { get; }
        public float TextureDuration { get; set; }
        public Texture2D Texture { get; }

        public Animation(Texture2D Texture, int TextureCount)
        {
            this.Texture = Texture;
            this.TextureCount = TextureCount;
            TextureDuration = 1f;
            offset = 0;
            currentOffset = 0;
            // The sheet is split into TextureCount equal-width frames, so TextureCount must be
            // nonzero; for example, a 192-pixel sheet with 6 frames gives 32-pixel frames.
            SourceRectangle = new Rectangle(currentOffset, 0, Texture.Width / TextureCount, Texture.Height);
            DestinationRectangle = new Rectangle(0, 0, Texture.Width / TextureCount, Texture.Height);
        }

        /// <summary>
        /// Calculating animation frame
        /// </summary>
        /// <param name="gametime"></param>
        public void Update(GameTime gametime)
        {
            offset += (float)gametime.ElapsedGameTime.TotalSeconds;
            if (offset >= TextureDuration)
            {
                offset = 0;
            }
            // Maps the elapsed fraction to a frame's start: with duration 1, 6 frames and width
            // 192, offset 0.5 gives (int)3.0 = 3, times 32 = 96. Resetting offset at the duration
            // keeps the frame index between 0 and TextureCount minus 1.
            currentOffset = ((int)((offset / TextureDuration) * TextureCount)) * (Texture.Width / TextureCount);
        }


        /// <summary>
        /// Selecting the texture and drawing it
        /// </summary>
        /// <param name="position"></param>
        /// <param name="spriteBatch"></param>
        public void Draw(Vector2 position, SpriteBatch spriteBatch)
        {
            DestinationRectangle.Location = new Point((int)position.X, (int)position.Y);
            SourceRectangle.X = currentOffset;
            spriteBatch.Draw(Texture, DestinationRectangle, SourceRectangle, Color.White);
        }
    }
}
