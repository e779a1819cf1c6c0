/*
 * Draws an animated, layered menu background: an opaque base image, falling rotating cubes with
 * offset shadows, four stacked rotating circle layers and two horizontally scrolling mirrored
 * strips. Textures load once in TexLoad, either on a worker thread or inline, and mTextureLoaded
 * is set only after every slot is filled. Until then Update and Draw both return at once. Each
 * Update advances the shared angles, cube list, strip positions and strip alphas, and Draw reads
 * them back. Draw uses mBgColor as the first index into every texture array, so its integer value
 * must stay within 0..3.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Threading;
using System.Diagnostics;


namespace JewelryMaster {
    public class BG_Normal : BgBase {

		/// <summary>
		/// One falling cube; mStep starts at zero and only its Y part grows, so cubes fall straight
		/// down.
		/// </summary>
		struct CubeObj {
			public Vector2 mPos;
			public float mAngle;
			public float mScale;
			public Vector2 mStep;
			public float mRotSpeed;
		};
        private Texture2D[] mBgTex;
		private Texture2D[] mCubeBgTex;
		private Texture2D[,] mCubeTex;
		private Texture2D[,] mCircleTex;
		private Texture2D[,] mFractalTex;
		/// <summary>
		/// Per-update rotation of the four circle layers in radians, each turning at its own rate
		/// and direction.
		/// </summary>
		private float[] mRotateAngle = new float[4];
		private Vector2[] mFractalPos = new Vector2[2];
		private Color[] mFractalAlpha = new Color[2];
        /// <summary>
        /// Live cubes; CubeObj is a struct, so entries must be copied out, changed and stored back.
        /// </summary>
        List<CubeObj> mCubeList = new List<CubeObj>();

        public BG_Normal(Game game)
            : base(game) {
            // The first index of each array is the background color (four variants); the second
            // index is the layer within that color.
            mBgTex = new Texture2D[4];
			mCubeBgTex = new Texture2D[4];
			mCubeTex = new Texture2D[4, 2];
			mCircleTex = new Texture2D[4, 3];
			mFractalTex = new Texture2D[4, 2];
        }


        /// <summary>
        /// Allows the game component to perform any initialization it needs to before starting
        /// to run.  This is where it can query for any required services and load content.
        /// </summary>
        public override void Initialize() {
			// Only the A byte of these colors is changed later; the RGB channels stay white.
			mFractalAlpha[0] = Color.White;
			mFractalAlpha[1] = Color.White;
            base.Initialize();
        }

        protected override void LoadContent() {
            //背景の読み込み
			if(mThread) {
				Thread texLoadThread = new Thread(TexLoad);
				texLoadThread.Start();
			} else {
				TexLoad();
			}
        }

		private void TexLoad() {
			// Pins the calling thread, worker or not, to hardware thread 3.
			Thread.CurrentThread.SetProcessorAffinity(new int[] { 3 });

			string dirName = (mScale > 1.0f) ? "BGresize" : "BG";
			for(int i = 0; i < 4; i++) {
				// {0:d2} pads the color number, so i = 0 in the plain directory gives
				// "Image/BG/normal01/nor01_l00".
				mBgTex[i] = content.Load<Texture2D>(string.Format("Image/{1}/normal{0:d2}/nor{0:d2}_l00", i + 1, dirName));

				mCubeTex[i, 0] = content.Load<Texture2D>(string.Format("Image/{1}/normal{0:d2}/nor{0:d2}_l01", i + 1, dirName));
				mCubeTex[i, 1] = content.Load<Texture2D>(string.Format("Image/{1}/normal{0:d2}/nor{0:d2}_l02", i + 1, dirName));
				mCircleTex[i, 0] = content.Load<Texture2D>(string.Format("Image/{1}/normal{0:d2}/nor{0:d2}_l03", i + 1, dirName));
				mCircleTex[i, 1] = content.Load<Texture2D>(string.Format("Image/{1}/normal{0:d2}/nor{0:d2}_l04", i + 1, dirName));
				mCircleTex[i, 2] = content.Load<Texture2D>(string.Format("Image/{1}/normal{0:d2}/nor{0:d2}_l05", i + 1, dirName));
				mFractalTex[i, 0] = content.Load<Texture2D>(string.Format("Image/{1}/normal{0:d2}/nor{0:d2}_l06", i + 1, dirName));
				mFractalTex[i, 1] = content.Load<Texture2D>(string.Format("Image/{1}/normal{0:d2}/nor{0:d2}_l07", i + 1, dirName));
			}

			mBgColor = BgColor.NORMAL;
			base.LoadContent();

			// Set last, so Update and Draw cannot see a partly filled texture array.
			mTextureLoaded = true;
		}

		//更新処理
		public override void Update(GameTime gameTime) {
			// While paused and not stepping, nothing advances, including mTime.
			if(Debug.mPause && !Debug.mStep) return;
			if(!mTextureLoaded) return;
			mTime++;

			// Per update these are 0.05°, 0.06°, 0.1° and 0.15°, with alternating signs.
			mRotateAngle[0] += 0.0008726647f;
			mRotateAngle[1] -= 0.0010471976f;
			mRotateAngle[2] += 0.0017453294f;
			mRotateAngle[3] -= 0.0026179939f;

			//step
			for(int i = 0; i < mCubeList.Count; i++) {
				// Works on a copy; the copy is written back below unless the cube is removed.
				CubeObj temp = mCubeList[i];
				temp.mPos += temp.mStep;
				// Gravity is applied after the move, so a new cube stays in place on its first
				// update and moves 0.49/60 on its second.
				temp.mStep.Y += 0.49f / 60.0f;
				temp.mAngle += temp.mRotSpeed;
				//sub
				if(temp.mPos.Y > 1380) {
					// Stepping i back keeps the element that slides into slot i from being
					// skipped.
					mCubeList.RemoveAt(i);
					i--;
				} else {
					mCubeList[i] = temp;
				}
			}

			// A cube spawns every 12th update, 300 units above the top edge.
			if(mTime % 12 == 0) {
				CubeObj temp = new CubeObj();
				// Random.Next excludes its upper bound, so X runs from 1280 to 1919.
				temp.mPos = new Vector2(rand.Next(1280, 1280 + 640), -300);
				temp.mScale = (float)rand.NextDouble() * 0.6f + 0.2f;
				// The spin rate lies in [-π/60, π/60) radians per update, which is up to 3° either
				// way.
				temp.mRotSpeed = MathHelper.Pi * (float)(rand.NextDouble() * 2.0f - 1.0f) / 60.0f;
				mCubeList.Add(temp);
			}

			mFractalPos[0].X -= 0.25f;
			// Scrolls left and jumps back by 3840 once it reaches -3840, giving an endless loop.
			if(mFractalPos[0].X <= -(256 * 15)) {
				mFractalPos[0].X += (256 * 15);
			}
			// The sine of mTime in degrees swings the alpha between 32 and 96 over 360 updates.
			mFractalAlpha[0].A = (byte)(Math.Sin(MathHelper.ToRadians(mTime)) * 32 + 64);

			mFractalPos[1].X += 0.25f;
			// Starts at 0 and jumps to -3839.75 on the first update, then scrolls right toward 0.
			if(mFractalPos[1].X >= 0) {
				mFractalPos[1].X -= (256 * 15);
			}
			// Shifting by 180° runs the alpha opposite to the first strip, between 32 and 64.
			mFractalAlpha[1].A = (byte)(Math.Sin(MathHelper.ToRadians(mTime + 180)) * 16 + 48);

			base.Update(gameTime);
		}

		//描画処理
		public override void Draw(GameTime gameTime) {
			if(!mTextureLoaded) return;

			RenderState render = base.Game.GraphicsDevice.RenderState;
			Color bColor = new Color(255, 255, 255, 255);
			//背景
			spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None, Global.mDispMatrix);
			spriteBatch.Draw(mBgTex[(int)mBgColor], new Vector2(0, 0), null, bColor, 0, new Vector2(0, 0), mScale, SpriteEffects.None, 0);
			spriteBatch.End();

			Vector2 diff = new Vector2(16, 16);
			//cube
			spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
			// Immediate mode lets these overrides take effect; Zero/SourceColor multiplies the
			// screen by the texture, darkening it into a shadow 16 units down-right.
			render.AlphaBlendOperation = BlendFunction.Add;
			render.SourceBlend = Blend.Zero;
			render.DestinationBlend = Blend.SourceColor;
			for(int i = 0; i < mCubeList.Count; i++) {
				CubeObj temp = mCubeList[i];
				spriteBatch.Draw(mCubeTex[(int)mBgColor, 1], (temp.mPos + diff), null, bColor, temp.mAngle, new Vector2(mCubeTex[(int)mBgColor, 1].Width / 2, mCubeTex[(int)mBgColor, 1].Height / 2), temp.mScale * mScale, SpriteEffects.None, 0);
			}
			spriteBatch.End();

			// The cubes themselves are drawn opaque over their shadows.
			spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None, Global.mDispMatrix);
			for(int i = 0; i < mCubeList.Count; i++) {
				CubeObj temp = mCubeList[i];
				spriteBatch.Draw(mCubeTex[(int)mBgColor, 0], (temp.mPos), null, bColor, temp.mAngle, new Vector2(mCubeTex[(int)mBgColor, 0].Width / 2, mCubeTex[(int)mBgColor, 0].Height / 2), temp.mScale * mScale, SpriteEffects.None, 0);
			}
			spriteBatch.End();

			//circle
			spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
			render.AlphaBlendOperation = BlendFunction.Add;
			render.SourceBlend = Blend.SourceAlpha;
			render.DestinationBlend = Blend.InverseSourceAlpha;
			// Alpha testing is turned on, with Greater as the compare function.
			render.AlphaFunction = CompareFunction.Greater;
			spriteBatch.Draw(mCircleTex[(int)mBgColor, 0], new Vector2(480, 544), null, new Color(bColor, 0.6f), mRotateAngle[0], new Vector2(mCircleTex[(int)mBgColor, 0].Width / 2, mCircleTex[(int)mBgColor, 0].Height / 2), 1.0f * mScale, SpriteEffects.None, 0);
			spriteBatch.End();

			// Deferred mode with AlphaBlend gives plain alpha blending at 60% opacity.
			spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Global.mDispMatrix);
			spriteBatch.Draw(mCircleTex[(int)mBgColor, 1], new Vector2(480, 544), null, new Color(bColor, 0.6f), mRotateAngle[1], new Vector2(mCircleTex[(int)mBgColor, 1].Width / 2, mCircleTex[(int)mBgColor, 1].Height / 2), 1.0f * mScale, SpriteEffects.None, 0);
			spriteBatch.End();

			spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
			render.AlphaBlendOperation = BlendFunction.Add;
			// One/One adds the layer's color to the screen.
			render.SourceBlend = Blend.One;
			render.DestinationBlend = Blend.One;
			spriteBatch.Draw(mCircleTex[(int)mBgColor, 2], new Vector2(480, 544), null, new Color(bColor, 1.0f), mRotateAngle[2], new Vector2(mCircleTex[(int)mBgColor, 2].Width / 2, mCircleTex[(int)mBgColor, 2].Height / 2), 1.0f * mScale, SpriteEffects.None, 0);
			spriteBatch.End();

			spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
			render.AlphaBlendOperation = BlendFunction.Add;
			// The same texture is drawn again as a multiply layer, 1.28 times larger and turning
			// the other way.
			render.SourceBlend = Blend.Zero;
			render.DestinationBlend = Blend.SourceColor;
			spriteBatch.Draw(mCircleTex[(int)mBgColor, 2], new Vector2(480, 544), null, new Color(bColor, 0.6f), mRotateAngle[3], new Vector2(mCircleTex[(int)mBgColor, 2].Width / 2, mCircleTex[(int)mBgColor, 2].Height / 2), 1.28f * mScale, SpriteEffects.None, 0);
			spriteBatch.End();

			//fractal
			spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
			// Mirror addressing lets the 4× wide source rectangle below tile the texture
			// horizontally, flipping every other copy.
			GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Mirror;
			render.AlphaBlendOperation = BlendFunction.Add;
			render.SourceBlend = Blend.SourceAlpha;
			render.DestinationBlend = Blend.InverseSourceAlpha;
			// Four texture widths at scale 2 covers eight texture widths of screen.
			spriteBatch.Draw(mFractalTex[(int)mBgColor, 0], mFractalPos[0], new Rectangle(0, 0, mFractalTex[(int)mBgColor, 0].Width * 4, mFractalTex[(int)mBgColor, 0].Height), new Color(bColor, mFractalAlpha[0].A), 0, new Vector2(0, 0), 2.0f * mScale, SpriteEffects.None, 0);
			spriteBatch.End();

			// Because this batch is Immediate, the lines below replace the Additive factors with
			// standard alpha blending.
			spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
			GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Mirror;
			render.AlphaBlendOperation = BlendFunction.Add;
			render.SourceBlend = Blend.SourceAlpha;
			render.DestinationBlend = Blend.InverseSourceAlpha;
			spriteBatch.Draw(mFractalTex[(int)mBgColor, 1], mFractalPos[1], new Rectangle(0, 0, mFractalTex[(int)mBgColor, 1].Width * 4, mFractalTex[(int)mBgColor, 1].Height), new Color(bColor, mFractalAlpha[1].A), 0, new Vector2(0, 0), 2.0f * mScale, SpriteEffects.None, 0);
			spriteBatch.End();

			base.Draw(gameTime);
		}
	}
}
