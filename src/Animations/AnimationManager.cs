/*
 * Chooses which owl sprite sheet plays. Assigning State builds a new Animation from the texture
 * named "Owlet_" plus the state name, with its frame count from GetCount. Update and Draw pass
 * straight through to that Animation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Momentum.Screen;

namespace Momentum.Animations
{
    /// <summary>
    /// All possible animations
    /// </summary>
    public enum AnimationsState
    {
        Idle,
        Walking,
        Running,
        Jumping,
    }

    public class AnimationManager
    {
        private AnimationsState _state;
        public AnimationsState State
        {
            get { return _state; }
            set 
            {
                // The null check makes the constructor load a sheet even for Idle, which equals
                // the field's default value. Reassigning an unchanged state keeps the current
                // Animation, so its frame timer is not restarted.
                if (_state != value || this.Animation == null)
                {
                    _state = value;
                    this.Animation = new Animation(ContentLoader.GetTexture("Owlet_" + _state.ToString()), GetCount(_state));
                }
            }
        }

        private Animation Animation;

        public AnimationManager(AnimationsState state)
        {
            State = state;
        }

        /// <summary>
        /// Gives the frames per sheet; any value outside the listed states counts as one frame.
        /// </summary>
        private int GetCount(AnimationsState state)
        {
            switch (state)
            {
                case AnimationsState.Idle:
                    return 4;
                case AnimationsState.Walking:
                    return 6;
                case AnimationsState.Running:
                    return 6;
                case AnimationsState.Jumping:
                    return 8;
                default:
                    return 1;
            }
        }

        public void Update(GameTime gameTime)
        {
            Animation.Update(gameTime);
        }

        public void Draw(Vector2 position, SpriteBatch spriteBatch)
        {
            Animation.Draw(position, spriteBatch);
        }
    }
}
