/*
 * Player character driven by the keyboard. Each Update reads input into jump velocity and
 * horizontal acceleration, adds gravity and resolves contacts with every other entity. It then
 * integrates velocity into position and picks an animation from the result. Landing on a block
 * resets the jump state, so a landing is what enables the next jump. Horizontal velocity is held
 * between zero and MaxSpeed, so the player only moves rightwards or stands still.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Momentum.Screen;
using Microsoft.Xna.Framework.Graphics;
using Momentum.Animations;

namespace Momentum.Entitys
{
    public class PlayerEntity : Entity
    {
        private const int WIDTH = 26;
        private const int HEIGHT = 32;
        private const float JUMPSPEED = 7000;
        /// <summary>
        /// True from construction until the first landing, so no jump is possible before touching
        /// ground; releasing the jump key sets it again.
        /// </summary>
        private bool inAir;
        private const float MSMAX = 0.15f;
        private float holdTime;
        private AnimationManager playerAnimation;

        public PlayerEntity() : base(WIDTH, HEIGHT)
        {
            Accelleration = 0;
            inAir = true;
            playerAnimation = new AnimationManager(AnimationsState.Idle);
        }


        public float Accelleration { get; set; }

        /// <summary>
        /// Holding jump longer gives a higher jump until holdTime reaches MSMAX. Releasing jump, or
        /// not holding it, counts as in the air until the next landing on a block, which also
        /// resets holdTime.
        /// </summary>
        public void Movement(GameTime gametime)
        {
            if (Keyboard.GetState().IsKeyDown(Keys.W) || Keyboard.GetState().IsKeyDown(Keys.Space))
            {
                // Each frame held adds -7000 times the frame time. At most about 7000 × 0.15 =
                // 1050 units/s of upward velocity is gained before holdTime reaches MSMAX,
                // slightly more because the last frame can overshoot.
                if (!inAir && MSMAX > holdTime)
                {
                    this.Velocity.Y += (-JUMPSPEED * (float)gametime.ElapsedGameTime.TotalSeconds);
                    holdTime += (float)gametime.ElapsedGameTime.TotalSeconds;
                }
            }
            else
            {
                inAir = true;
            }

            if (Keyboard.GetState().IsKeyDown(Keys.A))
            {
                // Because Update clamps velocity to non-negative, A acts as a brake three times as
                // strong as D's push rather than moving the player left.
                Accelleration = -Speed * 3;
            }
            else if (Keyboard.GetState().IsKeyDown(Keys.D))
            {
                Accelleration = Speed;
            }
            else
            {
                Accelleration = 0;
            }
        }

        public override void Update(GameTime gametime, Entity[] entities)
        {
            Movement(gametime);

            //gravity
            this.Velocity.Y += (float)(2000 * gametime.ElapsedGameTime.TotalSeconds);

            // Contacts are checked against velocities that already include this frame's gravity
            // but not yet this frame's position step. Entities are dispatched by exact runtime
            // type, so a subclass of Goal would be handled as a solid block.
            foreach (Entity entity in entities)
            {
                if (entity != this)
                {
                    if (entity.GetType() == typeof(Goal))
                    {
                        if (this.Rectangle.Intersects(entity.Rectangle))
                        {
                            GameScreen.won = true;
                        }
                    }
                    else if (entity.GetType() == typeof(Entity))
                    {
                        if (this.Rectangle.Intersects(entity.Rectangle))
                        {
                            // Overlapping a plain Entity sends the player back to horizontal
                            // position zero.
                            this.Position.X = 0;
                        }
                    }

                    else
                    {
                        if (Velocity.Y > 0)
                        {
                            if (BotCollision(entity, (float)gametime.ElapsedGameTime.TotalSeconds))
                            {
                                this.Velocity.Y = 0;
                                // Landing places the player's bottom on the block's top. Zeroing
                                // Velocity.Y here means the upward check below is skipped this
                                // frame.
                                this.Position.Y = entity.Rectangle.Top - HEIGHT;
                                inAir = false;
                                holdTime = 0;
                            }
                        }

                        if (Velocity.Y < 0)
                        {
                            if (TopCollision(entity, (float)gametime.ElapsedGameTime.TotalSeconds))
                            {
                                this.Velocity.Y = 0;
                                this.Position.Y = entity.Rectangle.Bottom;
                            }
                        }

                        if (Velocity.X > 0)
                        {
                            if (LeftCollision(entity, (float)gametime.ElapsedGameTime.TotalSeconds))
                            {
                                this.Velocity.X = 0;
                                this.Position.X = entity.Rectangle.Left - WIDTH;
                            }
                        }

                        if (Velocity.X < 0)
                        {
                            if (RightCollision(entity, (float)gametime.ElapsedGameTime.TotalSeconds))
                            {
                                this.Velocity.X = 0;
                                Position.X = entity.Rectangle.Right;
                            }
                        }
                    }
                }
            }

            //Eulerint achsenweise bewegen
            this.Velocity.X += (float)(Accelleration * gametime.ElapsedGameTime.TotalSeconds);

            // Acceleration is applied after collisions, so a horizontal stop above can be followed
            // by new acceleration in the same frame.
            if (this.Velocity.X < 0)
            {
                Velocity.X = 0;
            }

            if (Velocity.X > MaxSpeed)
            {
                Velocity.X = MaxSpeed;
            }

            Position.X += (float)(Velocity.X * gametime.ElapsedGameTime.TotalSeconds);
            Position.Y += (float)(Velocity.Y * gametime.ElapsedGameTime.TotalSeconds);

            // Velocity.Y is exactly zero only on frames where a vertical collision zeroed it,
            // since gravity is added earlier in every update; in the air, Idle is shown.
            if (Velocity.X > 500f && Velocity.Y == 0)
            {
                playerAnimation.State = AnimationsState.Running;
            }
            else if (Velocity.X > 0 && Velocity.Y == 0)
            {
                playerAnimation.State = AnimationsState.Walking;
            }
            else
            {
                playerAnimation.State = AnimationsState.Idle;
            }
            playerAnimation.Update(gametime);

        }

        public override void Draw(SpriteBatch spriteBatch, Vector2 ScreenPosition)
        {
            playerAnimation.Draw(this.Position - ScreenPosition, spriteBatch);
        }


    }
}
