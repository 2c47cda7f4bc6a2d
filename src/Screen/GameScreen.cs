/*
 * Holds one level as a fixed array built in the constructor, with the player at index 0 so it
 * updates first. Each Update passes the whole array to every entity and then scrolls the view. The
 * static won flag is shared by all instances and set elsewhere; once true it freezes updates, and
 * nothing here clears it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Momentum.Entitys;

namespace Momentum.Screen
{
    /// <summary>
    /// The level: a floor of blocks from the start past the goal, a step, a wall, a floating block,
    /// a hazard and the goal. The view follows the player.
    /// </summary>
    public class GameScreen
    {
        public static bool won;
        private const int FLOOR = 416;

        public PlayerEntity Player { get; }
        public Entity[] Entities { get; }
        public Vector2 ScreenPosition;

        public GameScreen()
        {
            Player = new PlayerEntity();
            Player.Position = new Vector2(0, FLOOR - 64);
            List<Entity> entities = new List<Entity> { Player };
            // One block every 32 px, 100 in all, from x 0 to 3168.
            for (int x = 0; x < 3200; x += 32)
            {
                entities.Add(Block(x, FLOOR));
            }
            entities.Add(Block(640, FLOOR - 32));
            entities.Add(Block(1024, FLOOR - 32));
            entities.Add(Block(1024, FLOOR - 64));
            entities.Add(Block(1440, FLOOR - 128));
            entities.Add(new Entity(32, 32) { Position = new Vector2(1920, FLOOR - 32), Color = Color.Red });
            // Spans y 0 to 416, from the top of the world down to the floor top.
            entities.Add(new Goal(32, FLOOR) { Position = new Vector2(2720, 0) });
            Entities = entities.ToArray();
        }

        private static TexturedEntity Block(int x, int y)
        {
            return new TexturedEntity(ContentLoader.GetTexture("Block")) { Position = new Vector2(x, y) };
        }

        public void Update(GameTime gametime)
        {
            if (won)
            {
                return;
            }
            foreach (Entity entity in Entities)
            {
                entity.Update(gametime, Entities);
            }
            // Keeps the player 200 px from the left edge. Y stays 0, so the view only scrolls
            // sideways.
            ScreenPosition.X = Player.Position.X - 200;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (Entity entity in Entities)
            {
                entity.Draw(spriteBatch, ScreenPosition);
            }
        }
    }
}
