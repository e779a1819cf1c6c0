using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Threading;



namespace JewelryMaster
{
	public class BG_Another : BgBase
	{
		private struct HexObj
		{
			public Vector2 mPos;
			public float mScale;
			public Color mColor;
			public Vector2 mStep;
		}

		private Texture2D[] mBgTex;
		private Texture2D[,] mHexaTex;
		private Texture2D[,] mFractalTex;
		private Vector2[]   mFractalPos = new Vector2[ 2 ];
		private Color[]     mFractalAlpha = new Color[ 2 ];
		private List< HexObj > mHorizontalHexList = new List<HexObj>();
		private List< HexObj > mVerticalHexList = new List<HexObj>();

		public BG_Another( Game game )
			: base( game )
		{
			mBgTex = new Texture2D[ 4 ];
			mHexaTex = new Texture2D[ 4, 2 ];
			mFractalTex = new Texture2D[ 4, 2 ];
		}

		public override void Initialize()
		{
			mFractalAlpha[ 0 ] = Color.White;
			mFractalAlpha[ 1 ] = Color.White;

			base.Initialize();
		}

		protected override void LoadContent()
		{
#if !WIN
			if( mThread )
			{
				Thread thread = new Thread( TexLoad );
				thread.Start();
			}
			else
#endif// !WIN
			{
				TexLoad();
			}
		}

		private void TexLoad()
		{
#if !WIN
			Thread.CurrentThread.SetProcessorAffinity(5);	//3番目のコアで動作させる
#endif
			string type = mScale > 1f ? "BGresize" : "BG";

			mBgTex[ 0 ] = content.Load<Texture2D>( string.Format( "Image/{1}/another{0:d2}/ano{0:d2}_l00", 1, type ) );
			mHexaTex[ 0, 0 ] = content.Load<Texture2D>( string.Format( "Image/{1}/another{0:d2}/ano{0:d2}_l01", 1, type ) );
			mHexaTex[ 0, 1 ] = content.Load<Texture2D>( string.Format( "Image/{1}/another{0:d2}/ano{0:d2}_l02", 1, type ) );
			mFractalTex[ 0, 0 ] = content.Load<Texture2D>( string.Format( "Image/{1}/another{0:d2}/ano{0:d2}_l03", 1, type ) );
			mFractalTex[ 0, 1 ] = content.Load<Texture2D>( string.Format( "Image/{1}/another{0:d2}/ano{0:d2}_l04", 1, type ) );

			mBgTex[ 1 ] = content.Load<Texture2D>( string.Format( "Image/{1}/another{0:d2}/ano{0:d2}_l00", 2, type ) );
			mHexaTex[ 1, 0 ] = content.Load<Texture2D>( string.Format( "Image/{1}/another{0:d2}/ano{0:d2}_l01", 2, type ) );
			mHexaTex[ 1, 1 ] = content.Load<Texture2D>( string.Format( "Image/{1}/another{0:d2}/ano{0:d2}_l02", 2, type ) );
			mFractalTex[ 1, 0 ] = content.Load<Texture2D>( string.Format( "Image/{1}/another{0:d2}/ano{0:d2}_l03", 2, type ) );
			mFractalTex[ 1, 1 ] = content.Load<Texture2D>( string.Format( "Image/{1}/another{0:d2}/ano{0:d2}_l04", 2, type ) );

			mBgTex[ 2 ] = content.Load<Texture2D>( string.Format( "Image/{1}/another{0:d2}/ano{0:d2}_l00", 3, type ) );
			mHexaTex[ 2, 0 ] = content.Load<Texture2D>( string.Format( "Image/{1}/another{0:d2}/ano{0:d2}_l01", 3, type ) );
			mHexaTex[ 2, 1 ] = content.Load<Texture2D>( string.Format( "Image/{1}/another{0:d2}/ano{0:d2}_l02", 3, type ) );
			mFractalTex[ 2, 0 ] = content.Load<Texture2D>( string.Format( "Image/{1}/another{0:d2}/ano{0:d2}_l03", 3, type ) );
			mFractalTex[ 2, 1 ] = content.Load<Texture2D>( string.Format( "Image/{1}/another{0:d2}/ano{0:d2}_l04", 3, type ) );

			mBgTex[ 3 ] = content.Load<Texture2D>( string.Format( "Image/{1}/another{0:d2}/ano{0:d2}_l00", 4, type ) );
			mHexaTex[ 3, 0 ] = content.Load<Texture2D>( string.Format( "Image/{1}/another{0:d2}/ano{0:d2}_l01", 4, type ) );
			mHexaTex[ 3, 1 ] = content.Load<Texture2D>( string.Format( "Image/{1}/another{0:d2}/ano{0:d2}_l02", 4, type ) );
			mFractalTex[ 3, 0 ] = content.Load<Texture2D>( string.Format( "Image/{1}/another{0:d2}/ano{0:d2}_l03", 4, type ) );
			mFractalTex[ 3, 1 ] = content.Load<Texture2D>( string.Format( "Image/{1}/another{0:d2}/ano{0:d2}_l04", 4, type ) );

			mBgColor = BgColor.NORMAL;

			base.LoadContent();
			mTextureLoaded = true;
		}

		public override void Update(GameTime gameTime)
		{
			if (Debug.mPause && !Debug.mStep)
			{
				return;
			}

			if( !mTextureLoaded )
			{
				return;
			}

			mTime++;

			if( mTime % 30 == 0 )
			{
				HexObj hex = new HexObj();
				hex.mPos = new Vector2( 960f, rand.Next( 0, 1080 ) );
				hex.mScale = (float)rand.NextDouble() * 0.6f + 0.4f;
				hex.mStep = new Vector2( (float)rand.NextDouble() + 1f, 0 );
				hex.mColor = Color.White;
				mHorizontalHexList.Add( hex );
			}

			for( int i = 0 ; i < mHorizontalHexList.Count ; i++ )
			{
				HexObj hex = mHorizontalHexList[ i ];

				hex.mPos += hex.mStep;

				hex.mColor.A = ( byte )( 255f * MathHelper.Clamp( ( hex.mPos.X - 960f ) / 480f, 0f, 1f ) );

				if( hex.mPos.X > 2048f )
				{
					mHorizontalHexList.RemoveAt( i );
					i--;
				}
				else
				{
					mHorizontalHexList[ i ] = hex;
				}
			}

			if( mTime % 60 == 0 )
			{
				HexObj hex = new HexObj();
				hex.mPos = new Vector2( rand.Next( 320, 1280 ), -320f );
				hex.mScale = (float)rand.NextDouble() * 0.4f + 2.3f;
				hex.mStep = new Vector2( -(float)rand.NextDouble() - 0.5f, 0f );
				hex.mStep.Y = -hex.mStep.X * (float)Math.Tan( (float)( 60 * Math.PI / 180 ) );
				hex.mColor = Color.White;
				hex.mColor.A = ( byte )( hex.mPos.X % 2 == 0 ? 64 : 224 );
				mVerticalHexList.Add( hex );
			}

			for( int i = 0 ; i < mVerticalHexList.Count ; i++ )
			{
				HexObj hex = mVerticalHexList[ i ];

				hex.mPos += hex.mStep;
				hex.mStep *= 1.005f;

				if( hex.mPos.X < -320f || hex.mPos.Y > 1400f )
				{
					mVerticalHexList.RemoveAt( i );
					i--;
				}
				else
				{
					mVerticalHexList[ i ] = hex;
				}
			}

			mFractalPos[ 0 ].X -= 0.25f;

			if( mFractalPos[ 0 ].X <= -3840 )
			{
				mFractalPos[ 0 ].X += 3840;
			}

			mFractalAlpha[ 0 ].A = ( byte )( Math.Sin( MathHelper.ToRadians( mTime ) ) * 32d + 64d );

			mFractalPos[ 1 ].X += 0.25f;

			if( mFractalPos[ 1 ].X >= 0 )
			{
				mFractalPos[ 1 ].X -= 3840;
			}

			mFractalAlpha[1].A = (byte) (Math.Sin(MathHelper.ToRadians(mTime + 180)) * 16d + 48d);

			base.Update(gameTime);
		}

		public override void Draw(GameTime gameTime)
		{
			if( !mTextureLoaded )
			{
				return;
			}

			RenderState renderState = Game.GraphicsDevice.RenderState;

			spriteBatch.Begin( SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None, Global.mDispMatrix );

			spriteBatch.Draw( mBgTex[ (int)mBgColor ], Vector2.Zero, null, Color.White, 0.0f, Vector2.Zero, mScale, SpriteEffects.None, 0.0f );

			spriteBatch.End();

			Vector2 offset = new Vector2( 16, 16 );
			spriteBatch.Begin( SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Global.mDispMatrix );
			for( int i = 0 ; i < mHorizontalHexList.Count ; i++ )
			{
				HexObj hex = mHorizontalHexList[ i ];

				spriteBatch.Draw( mHexaTex[ (int)mBgColor, 1 ], hex.mPos + offset, null, hex.mColor, 0.0f, new Vector2( mHexaTex[ (int)mBgColor, 1 ].Width / 2, mHexaTex[ (int)mBgColor, 1 ].Height / 2 ), hex.mScale * mScale, SpriteEffects.None, 0.0f );
			}
			spriteBatch.End();

			spriteBatch.Begin( SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Global.mDispMatrix );
			for( int i = 0 ; i < mHorizontalHexList.Count ; i++ )
			{
				HexObj hex = mHorizontalHexList[ i ];

				spriteBatch.Draw( mHexaTex[ (int)mBgColor, 0 ], hex.mPos, null, hex.mColor, 0.0f, new Vector2( mHexaTex[ (int)mBgColor, 0 ].Width / 2, mHexaTex[ (int)mBgColor, 0 ].Height / 2 ), hex.mScale * mScale, SpriteEffects.None, 0.0f );
			}
			spriteBatch.End();

			spriteBatch.Begin( SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Global.mDispMatrix );

			renderState.SourceBlend = Blend.SourceAlpha;
			renderState.DestinationBlend = Blend.InverseSourceAlpha;

			for( int i = 0 ; i < mVerticalHexList.Count ; i++ )
			{
				HexObj hex = mVerticalHexList[ i ];

				spriteBatch.Draw( mHexaTex[ (int)mBgColor, 0 ], hex.mPos, null, hex.mColor, 0.0f, new Vector2( mHexaTex[ (int)mBgColor, 0 ].Width / 2, mHexaTex[ (int)mBgColor, 0 ].Height / 2 ), hex.mScale * mScale, SpriteEffects.None, 0.0f );
			}

			spriteBatch.End();

			spriteBatch.Begin( SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix );
			GraphicsDevice.SamplerStates[ 0 ].AddressU = TextureAddressMode.Mirror;

			renderState.SourceBlend = Blend.SourceAlpha;
			renderState.DestinationBlend = Blend.InverseSourceAlpha;
			spriteBatch.Draw( mFractalTex[ (int)mBgColor, 0 ], mFractalPos[ 0 ], new Rectangle( 0, 0, mFractalTex[ (int)mBgColor, 0 ].Width * 4, mFractalTex[ (int)mBgColor, 0 ].Height ), mFractalAlpha[ 0 ], 0.0f, Vector2.Zero, 2f * mScale, SpriteEffects.None, 0.0f );

			spriteBatch.End();

			spriteBatch.Begin( SpriteBlendMode.Additive, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix );
			GraphicsDevice.SamplerStates[ 0 ].AddressU = TextureAddressMode.Mirror;

			renderState.SourceBlend = Blend.SourceAlpha;
			renderState.DestinationBlend = Blend.InverseSourceAlpha;

			spriteBatch.Draw( mFractalTex[ (int)mBgColor, 1 ], mFractalPos[ 1 ], new Rectangle( 0, 0, mFractalTex[ (int)mBgColor, 1 ].Width * 4, mFractalTex[ (int)mBgColor, 1 ].Height ), mFractalAlpha[ 1 ], 0.0f, Vector2.Zero, 2f * mScale, SpriteEffects.None, 0.0f );

			spriteBatch.End();

			base.Draw( gameTime );
		}
	}
}
