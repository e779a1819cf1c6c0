using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace JewelryMaster
{
    /// <summary>
    /// Base of the animated backgrounds. Each one loads its art through its own content manager,
    /// which is unloaded when the background is disposed, and draws one of four colour sets.
    /// </summary>
    public class BgBase : DrawableGameComponent
    {
        /// <summary>
        /// Indexes the four art sets of a background.
        /// </summary>
        public enum BgColor
        {
            NORMAL,
            GOOD,
            BAD,
            SECRET,
        }

        public BgColor mBgColor;

        protected ContentManager content;
        protected SpriteBatch spriteBatch;
        protected Random rand = new Random();
        protected int mTime;
        // The BGresize art is drawn 1.5 times larger to fill 1920x1080.
        protected float mScale = 1.5f;
        // Textures load in LoadContent, so a pad script meets the same frames on every run.
        protected bool mThread = false;
        protected bool mTextureLoaded;

        public BgBase(Game game)
            : base(game)
        {
            this.content = new ContentManager(game.Services, game.Content.RootDirectory);
        }

        public bool IsLoading
        {
            get
            {
                return !this.mTextureLoaded;
            }
        }

        protected override void LoadContent()
        {
            this.spriteBatch = new SpriteBatch(this.GraphicsDevice);
        }

        protected override void UnloadContent()
        {
            this.content.Unload();
        }
    }
}
