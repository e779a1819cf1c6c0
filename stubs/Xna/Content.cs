// Stand-in for the XNA Framework 3.1 host: the content pipeline. Textures are PNG files and fonts
// are font descriptions (.spritefont), read from the program's folder.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    /// <summary>
    /// Loads and caches assets; safe to call from several threads at once.
    /// </summary>
    public class ContentManager
    {
        private readonly Dictionary<string, object> mLoaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider) : this(serviceProvider, "") { }

        /// <summary>
        /// The service provider is dropped in this stub, unlike XNA's ContentManager, which throws
        /// ArgumentNullException when it is null.
        /// </summary>
        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            RootDirectory = rootDirectory;
        }

        public string RootDirectory { get; set; }

        public T Load<T>(string assetName)
        {
            lock (mLoaded)
            {
                object asset;
                if (!mLoaded.TryGetValue(assetName, out asset))
                {
                    string path = Path.Combine(AppContext.BaseDirectory, RootDirectory, assetName.Replace('\\', '/'));
                    // XNA itself reads compiled .xnb files built by the content pipeline, whatever
                    // the asset type.
                    string extension = typeof(T) == typeof(SpriteFont) ? ".spritefont" : ".png";
                    if (!File.Exists(path + extension))
                    {
                        throw new ContentLoadException("File not found: asset '" + assetName + "' (" + path + extension + ")");
                    }
                    if (typeof(T) == typeof(SpriteFont))
                    {
                        asset = new SpriteFont(path + extension);
                    }
                    else
                    {
                        asset = new Texture2D(assetName, path + extension);
                    }
                    mLoaded.Add(assetName, asset);
                }
                return (T)asset;
            }
        }

        public void Unload()
        {
            // Only empties the cache here; XNA's Unload also disposes every loaded asset that is
            // IDisposable.
            lock (mLoaded) { mLoaded.Clear(); }
        }
    }
}
