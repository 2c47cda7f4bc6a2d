using Microsoft.Xna.Framework;

namespace Momentum.Entitys
{
    /// <summary>
    /// Touching it wins the level.
    /// </summary>
    public class Goal : Entity
    {
        public Goal(int width, int height) : base(width, height)
        {
            Color = Color.Gold;
        }
    }
}
