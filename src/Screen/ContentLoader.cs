/*
 * Keeps one texture per name in a static dictionary, loaded on first request through
 * GraphicsDevice, which must be set before. Later requests return the same instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Momentum.Screen
{
    /// <summary>
    /// Reads each texture once from Content/&lt;name&gt;.png beside the program.
    /// </summary>
    public static class ContentLoader
    {
        private static Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

        public static GraphicsDevice GraphicsDevice { get; set; }

        public static Texture2D GetTexture(string name)
        {
            if (!textures.TryGetValue(name, out Texture2D texture))
            {
                // If loading throws, nothing is stored and the next request for that name tries
                // again.
                texture = Texture2D.FromFile(GraphicsDevice, Path.Combine(AppContext.BaseDirectory, "Content", name + ".png"));
                textures[name] = texture;
            }
            return texture;
        }
    }
}
