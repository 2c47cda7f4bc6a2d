using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Momentum.Screen;

namespace Momentum.Entitys
{
    /// <summary>
    /// Base of everything in a level. A plain Entity stays where it is and is a hazard to the player.
    /// </summary>
    public class Entity
    {
        public Vector2 Position;
        public Vector2 Velocity;
        private int width;
        private int height;

        public Entity(int width, int height)
        {
            this.width = width;
            this.height = height;
            Speed = 400;
            MaxSpeed = 700;
            Color = Color.White;
        }

        public float Speed { get; set; }
        public float MaxSpeed { get; set; }
        public Color Color { get; set; }

        public Rectangle Rectangle
        {
            get { return new Rectangle((int)Position.X, (int)Position.Y, width, height); }
        }

        public virtual void Update(GameTime gametime, Entity[] entities)
        {
        }

        public virtual void Draw(SpriteBatch spriteBatch, Vector2 ScreenPosition)
        {
            // Fills the rectangle in Color with the 1x1 white texture.
            Vector2 screen = Position - ScreenPosition;
            spriteBatch.Draw(ContentLoader.GetTexture("White"), new Rectangle((int)screen.X, (int)screen.Y, width, height), Color);
        }

        /// <summary>
        /// The side checks: true when this step (Velocity * seconds along one axis) carries one side
        /// of the Rectangle across the facing side of the other while the two overlap on the other
        /// axis. Touching edges don't overlap, so resting on a top is no side contact.
        /// </summary>
        public bool BotCollision(Entity entity, float seconds)
        {
            return OverlapsX(entity) && Rectangle.Bottom <= entity.Rectangle.Top && Rectangle.Bottom + Velocity.Y * seconds > entity.Rectangle.Top;
        }

        public bool TopCollision(Entity entity, float seconds)
        {
            return OverlapsX(entity) && Rectangle.Top >= entity.Rectangle.Bottom && Rectangle.Top + Velocity.Y * seconds < entity.Rectangle.Bottom;
        }

        public bool LeftCollision(Entity entity, float seconds)
        {
            return OverlapsY(entity) && Rectangle.Right <= entity.Rectangle.Left && Rectangle.Right + Velocity.X * seconds > entity.Rectangle.Left;
        }

        public bool RightCollision(Entity entity, float seconds)
        {
            return OverlapsY(entity) && Rectangle.Left >= entity.Rectangle.Right && Rectangle.Left + Velocity.X * seconds < entity.Rectangle.Right;
        }

        private bool OverlapsX(Entity entity)
        {
            return Rectangle.Right > entity.Rectangle.Left && Rectangle.Left < entity.Rectangle.Right;
        }

        private bool OverlapsY(Entity entity)
        {
            return Rectangle.Bottom > entity.Rectangle.Top && Rectangle.Top < entity.Rectangle.Bottom;
        }
    }
}
