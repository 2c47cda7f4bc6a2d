/*
 * Drives the game headless through xUnit. A shared fixture runs one Game1 frame so the graphics
 * device and the game's own level exist. Tests fake held keys by editing MonoGame's internal key
 * list, step a GameScreen in fixed 1/60 s frames, then check positions, velocities and single
 * pixels read back from an offscreen render target. The held keys and GameScreen.won are static
 * and outlive each test, so Dispose resets both after every one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Momentum.Animations;
using Momentum.Entitys;
using Momentum.Screen;
using Xunit;

namespace Momentum.Tests
{
    /// <summary>
    /// One Game1 for all tests, run for a frame so that ContentLoader has its GraphicsDevice.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public Game1 Game { get; } = new Game1();

        public GameFixture()
        {
            // RunOneFrame runs LoadContent, which sets ContentLoader.GraphicsDevice and builds
            // Game.Screen.
            Game.RunOneFrame();
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    /// <summary>
    /// Test classes in this collection share the one fixture and do not run in parallel with each
    /// other.
    /// </summary>
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    /// <summary>
    /// The level of GameScreen: floor top at 416, a step at x 640, a two-block wall at 1024, a
    /// floating block at 1440 (bottom 320), the hazard at 1920 and the goal at 2720.
    /// </summary>
    [Collection("Game")]
    public class JobTests : IDisposable
    {
        /// <summary>
        /// Player Y when resting on the floor: 384.
        /// </summary>
        private const int STANDING = 416 - 32;
        /// <summary>
        /// Each Update sees 1/60 s elapsed.
        /// </summary>
        private static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.0 / 60));
        private static readonly Color Idle = new Color(0x30, 0x60, 0xc0);
        private static readonly Color Walking = new Color(0x30, 0xa0, 0x40);
        private static readonly Color Running = new Color(0xe0, 0x80, 0x20);
        private readonly GameFixture fixture;

        public JobTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        public void Dispose()
        {
            Press();
            GameScreen.won = false;
        }

        /// <summary>
        /// Sets the keys that MonoGame's Keyboard reports as held.
        /// </summary>
        private static void Press(params Keys[] keys)
        {
            // The list is cleared and refilled in place, so calling this with no keys releases all
            // of them.
            List<Keys> held = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            held.Clear();
            held.AddRange(keys);
        }

        /// <summary>
        /// Keys are held for every frame of the step and released afterwards, so no step leaks keys
        /// into the next.
        /// </summary>
        private static void Step(GameScreen screen, int frames, params Keys[] keys)
        {
            Press(keys);
            for (int i = 0; i < frames; i++)
            {
                screen.Update(Frame);
            }
            Press();
        }

        private static GameScreen Landed()
        {
            GameScreen screen = new GameScreen();
            // Thirty idle frames let the player fall from 352 onto the floor at 384.
            Step(screen, 30);
            return screen;
        }

        /// <summary>
        /// Renders draw into an 800x480 target cleared to transparent and returns the pixel at the
        /// point at, which must lie inside it. The target is unset before GetData reads it.
        /// </summary>
        private static Color Drawn(Action<SpriteBatch> draw, Vector2 at)
        {
            GraphicsDevice device = ContentLoader.GraphicsDevice;
            using (RenderTarget2D target = new RenderTarget2D(device, 800, 480))
            using (SpriteBatch spriteBatch = new SpriteBatch(device))
            {
                device.SetRenderTarget(target);
                device.Clear(Color.Transparent);
                spriteBatch.Begin();
                draw(spriteBatch);
                spriteBatch.End();
                device.SetRenderTarget(null);
                Color[] pixel = new Color[1];
                target.GetData(0, new Rectangle((int)at.X, (int)at.Y, 1, 1), pixel, 0, 1);
                return pixel[0];
            }
        }

        private static Color PlayerColor(GameScreen screen)
        {
            // Samples 2 px inside the player's top-left corner, in screen coordinates.
            return Drawn(b => screen.Player.Draw(b, screen.ScreenPosition), screen.Player.Position - screen.ScreenPosition + new Vector2(2));
        }

        [Fact]
        public void Start_LevelLoadsAndPlayerLandsIdle()
        {
            GameScreen screen = fixture.Game.Screen;
            Assert.Contains(screen.Entities, e => e is TexturedEntity && e.Rectangle.Bottom == 416);
            Assert.Contains(screen.Entities, e => e.GetType() == typeof(Entity));
            Assert.Contains(screen.Entities, e => e is Goal && e.Position.X > screen.Player.Position.X);
            Assert.Same(ContentLoader.GetTexture("Block"), ContentLoader.GetTexture("Block"));
            Step(screen, 30);
            Assert.Equal(STANDING, screen.Player.Position.Y);
            Assert.Equal(Idle, PlayerColor(screen));
        }

        [Fact]
        public void Run_DAcceleratesBySpeedAcrossTheFloorAndTheViewFollows()
        {
            GameScreen screen = Landed();
            Step(screen, 60, Keys.D);
            // One second of D at Speed per second gives 400, checked to one decimal.
            Assert.Equal(screen.Player.Speed, screen.Player.Velocity.X, 1);
            Assert.Equal(screen.Player.Position.X - 200, screen.ScreenPosition.X);
            Assert.Equal(Walking, PlayerColor(screen));
        }

        [Fact]
        public void SpeedRules_RunningOnlyAbove500OnTheGroundAndClampedAtMaxSpeed()
        {
            GameScreen screen = Landed();
            PlayerEntity player = screen.Player;
            player.Velocity.X = 500;
            Step(screen, 1);
            // 500 is still walking and 501 already running, so the threshold is strictly above
            // 500.
            Assert.Equal(Walking, PlayerColor(screen));
            player.Velocity.X = 501;
            Step(screen, 1);
            Assert.Equal(Running, PlayerColor(screen));
            player.Velocity.X = player.MaxSpeed;
            // W lifts the player off the ground this frame, so the test expects Idle rather than
            // running, while the speed stays clamped at 700.
            Step(screen, 1, Keys.D, Keys.W);
            Assert.Equal(player.MaxSpeed, player.Velocity.X);
            Assert.Equal(Idle, PlayerColor(screen));
        }

        [Fact]
        public void Brake_AStopsThreeTimesAsHardAndNeverMovesLeft()
        {
            GameScreen screen = Landed();
            PlayerEntity player = screen.Player;
            player.Velocity.X = 400;
            Step(screen, 10, Keys.A);
            // Braking at three times Speed: 400 - 3 * 400 * 10 / 60 = 200.
            Assert.Equal(400 - 3 * player.Speed * 10 / 60, player.Velocity.X, 1);
            // Thirty more frames would remove 600 more, so velocity must stop at 0 rather than
            // turn negative, and the position then holds.
            Step(screen, 30, Keys.A);
            float x = player.Position.X;
            Step(screen, 10, Keys.A);
            Assert.Equal(0, player.Velocity.X);
            Assert.Equal(x, player.Position.X);
        }

        /// <summary>
        /// Holds the key for holdFrames, lets the player land again and gives the jump's height.
        /// </summary>
        private static float Jump(GameScreen screen, int holdFrames, Keys key)
        {
            float top = screen.Player.Position.Y;
            // 120 frames, two seconds, cover the whole flight; top keeps the smallest Y, which is
            // the highest point.
            for (int i = 0; i < 120; i++)
            {
                Step(screen, 1, i < holdFrames ? new[] { key } : new Keys[0]);
                top = Math.Min(top, screen.Player.Position.Y);
            }
            Assert.Equal(STANDING, screen.Player.Position.Y);
            return STANDING - top;
        }

        [Fact]
        public void Jump_LongerHoldJumpsHigherUpTo015sAndLandsAgain()
        {
            GameScreen screen = Landed();
            float shortJump = Jump(screen, 3, Keys.W);
            float fullJump = Jump(screen, 20, Keys.Space);
            Assert.True(shortJump > 0 && fullJump > shortJump);
            // Holding for 40 frames matches holding for 20, because the hold counts only up to
            // 0.15 s, 9 frames.
            Assert.Equal(fullJump, Jump(screen, 40, Keys.W));
            // Pressing again in the air after a release adds nothing.
            Step(screen, 3, Keys.W);
            Step(screen, 1);
            // These 5 frames fall in the same flight, so the height measured from the floor equals
            // the 3-frame jump.
            Assert.Equal(shortJump, Jump(screen, 5, Keys.W));
        }

        [Fact]
        public void Collisions_LandOnTopBumpUnderBottomStopAtSide()
        {
            GameScreen screen = Landed();
            PlayerEntity player = screen.Player;
            // Dropped over the step at 640, the player lands on its top at 384 and rests at 352.
            player.Position = new Vector2(640, 200);
            Step(screen, 60);
            Assert.Equal(416 - 64, player.Position.Y);

            player.Position = new Vector2(1440, STANDING);
            // Under the floating block, the rise stops at its bottom, 320.
            Assert.Equal(320, STANDING - Jump(screen, 20, Keys.W));

            player.Position = new Vector2(900, STANDING);
            // Running right from 900 stops flush against the wall at 1024.
            Step(screen, 60, Keys.D);
            Assert.Equal(1024, player.Rectangle.Right);
        }

        [Fact]
        public void Hazard_PutsThePlayerBackAtXZero()
        {
            GameScreen screen = Landed();
            screen.Player.Position.X = 1900;
            // One frame is enough to meet the hazard at 1920, which sends the player to x 0 on the
            // floor.
            Step(screen, 1);
            Assert.Equal(new Vector2(0, STANDING), screen.Player.Position);
        }

        [Fact]
        public void Goal_SetsWonStopsPlayAndTitleShowsIt()
        {
            GameScreen screen = Landed();
            screen.Player.Position.X = 2700;
            // One frame reaches the goal at 2720.
            Step(screen, 1);
            Assert.True(GameScreen.won);
            Vector2 position = screen.Player.Position;
            // With won set, Update returns early, so holding D moves nothing.
            Step(screen, 10, Keys.D);
            Assert.Equal(position, screen.Player.Position);
            // Game1.Update sets the title from the won flag.
            fixture.Game.RunOneFrame();
            Assert.Contains("won", fixture.Game.Window.Title);
        }

        [Fact]
        public void Animation_PlaysTheStripFrameByTimeAndWraps()
        {
            Texture2D strip = new Texture2D(ContentLoader.GraphicsDevice, 288, 1);
            // Six 48-px frames; frame n has red n * 40, so frame 0 is black.
            strip.SetData(Enumerable.Range(0, 288).Select(x => new Color(x / 48 * 40, 0, 0)).ToArray());
            Animation animation = new Animation(strip, 6);
            GameTime half = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.5));
            // The test expects half a second to show frame 3, red 120, which is 1/6 s per frame.
            animation.Update(half);
            Assert.Equal(new Color(120, 0, 0), Drawn(b => animation.Draw(Vector2.Zero, b), Vector2.Zero));
            // A full second wraps back to frame 0, black.
            animation.Update(half);
            Assert.Equal(Color.Black, Drawn(b => animation.Draw(Vector2.Zero, b), Vector2.Zero));
        }

        [Fact]
        public void AnimationManager_ShowsOneFrameOfTheStateStripAndKeepsItForTheSameState()
        {
            AnimationManager manager = new AnimationManager(AnimationsState.Idle);
            foreach (AnimationsState state in Enum.GetValues<AnimationsState>())
            {
                manager.State = state;
                // Pixel 31 is drawn and pixel 32 is transparent, so each state shows exactly one
                // 32-px frame.
                Assert.NotEqual(Color.Transparent, Drawn(b => manager.Draw(Vector2.Zero, b), new Vector2(31, 0)));
                Assert.Equal(Color.Transparent, Drawn(b => manager.Draw(Vector2.Zero, b), new Vector2(32, 0)));
            }
            manager.State = AnimationsState.Walking;
            Assert.Equal(Walking, Drawn(b => manager.Draw(Vector2.Zero, b), Vector2.Zero));
            // Reads the private Animation field to check that setting the same state again keeps
            // the same object.
            FieldInfo animation = typeof(AnimationManager).GetField("Animation", BindingFlags.NonPublic | BindingFlags.Instance);
            object walking = animation.GetValue(manager);
            manager.State = AnimationsState.Walking;
            Assert.Same(walking, animation.GetValue(manager));
        }
    }
}
