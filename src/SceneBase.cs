/*
 * Common base for scenes. Initialize takes the shared Input from the game's services, so that
 * service must be registered first; LoadContent creates a SpriteBatch, and Update counts frames in
 * mTime.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JewelryMaster
{
    public class SceneBase : DrawableGameComponent
    {        
        protected Input input;
        protected SpriteBatch spriteBatch;

        protected int mTime;

        public SceneBase(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            this.input = (Input)Game.Services.GetService(typeof(Input));
            base.Initialize();
        }

        protected override void LoadContent()
        {
            this.spriteBatch = new SpriteBatch(this.GraphicsDevice);
        }
        protected override void UnloadContent()
        {
        }
        public override void Update(GameTime gameTime)
        {
            // Adds one on every Update call, so mTime is the number of frames this scene has
            // updated.
            this.mTime++;
            base.Update(gameTime);
        }
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }
    }
}
