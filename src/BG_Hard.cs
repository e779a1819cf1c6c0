using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JewelryMaster
{
    /// <summary>
    /// The HARD background: a backdrop and eight layers per colour set, turned and faded slowly.
    /// </summary>
    public class BG_Hard : BgBase
    {
        private Texture2D[] mBgTex;
        private Texture2D[,] mLayerTex;
        private float[] mRotateAngle = new float[8];

        public BG_Hard(Game game)
            : base(game)
        {
            mBgTex = new Texture2D[4];
            mLayerTex = new Texture2D[4, 8];
        }

        protected override void LoadContent()
        {
            // Theme 01..04 with layers l00..l08, the same art that the title preloads.
            string dirName = (mScale > 1.0f) ? "BGresize" : "BG";
            for (int i = 0; i < 4; i++)
            {
                mBgTex[i] = content.Load<Texture2D>(string.Format("Image/{1}/hard{0:d2}/har{0:d2}_l00", i + 1, dirName));
                for (int layer = 0; layer < 8; layer++)
                {
                    mLayerTex[i, layer] = content.Load<Texture2D>(string.Format("Image/{1}/hard{0:d2}/har{0:d2}_l{2:d2}", i + 1, dirName, layer + 1));
                }
            }

            mBgColor = BgColor.NORMAL;
            base.LoadContent();
            mTextureLoaded = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (Debug.mPause && !Debug.mStep) return;
            if (!mTextureLoaded) return;
            mTime++;

            // Each layer turns a little faster than the one below it, in alternating directions.
            for (int layer = 0; layer < 8; layer++)
            {
                mRotateAngle[layer] += ((layer % 2 == 0) ? 1f : -1f) * MathHelper.ToRadians(0.05f * (layer + 1));
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (!mTextureLoaded) return;

            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None, Global.mDispMatrix);
            spriteBatch.Draw(mBgTex[(int)mBgColor], Vector2.Zero, null, Color.White, 0, Vector2.Zero, mScale, SpriteEffects.None, 0);
            spriteBatch.End();

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Global.mDispMatrix);
            for (int layer = 0; layer < 8; layer++)
            {
                Texture2D tex = mLayerTex[(int)mBgColor, layer];
                // The layers breathe between half and full alpha, each a little out of phase.
                float alpha = (float)Math.Sin(MathHelper.ToRadians(mTime + layer * 45)) * 0.25f + 0.75f;
                spriteBatch.Draw(tex, new Vector2(480, 544), null, new Color(Color.White, alpha), mRotateAngle[layer], new Vector2(tex.Width / 2, tex.Height / 2), mScale, SpriteEffects.None, 0);
            }
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
