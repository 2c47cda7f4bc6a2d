/*
 * Entity sized from its texture's pixel dimensions that draws the whole texture at its position
 * minus the screen offset, tinted by Color.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Momentum.Entitys
{
    public class TexturedEntity : Entity
    {
        public Texture2D entityTexture;
        public TexturedEntity(Texture2D texture) : base(texture.Width, texture.Height)
        {
            this.entityTexture = texture;
        }

        public override void Draw(SpriteBatch spriteBatch, Microsoft.Xna.Framework.Vector2 ScreenPosition)
        {
            spriteBatch.Draw(entityTexture, Position - ScreenPosition, null, Color);
        }

    }


}
