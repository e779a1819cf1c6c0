/*
 * Holds a hard-mode story sequence: the constructor fills mScenarioData with entries that each
 * pair a level threshold with a message, a character and a balloon type. LoadContent loads the
 * background and the character textures. Update then moves through the entries as the player's
 * level rises. GotoEnding and ChangeNextScenario run the base behaviour first and then choose
 * which character ChangeOrder shows.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;


namespace JewelryMaster
{
	public class ScenarioHardSub2 : ScenarioBase
	{
		/// <summary>
		/// The values run from 0 to 4 in declaration order, so c00_00 is 4 even though its name
		/// sorts first.
		/// </summary>
		protected enum CharaID
		{
			c00_10 = 0,
			c00_11,
			c00_12,
			c00_13,
			c00_00,
		}
		public ScenarioHardSub2( BgBase _Bg ) : base( _Bg )
		{
			// The thresholds rise in steps of 100 from 0 to 900 and end at 999. Both branches add
			// the same eleven entries in the same order.
			if( Global.mJapanese )
			{
				mScenarioData.Add( new ScenarioData( 0, MessageList.Scenario.Hard_SubB01_Common, CharaID.c00_10
													, BalloonType.NORMAL ) );
				mScenarioData.Add( new ScenarioData( 100, MessageList.Scenario.Hard_SubB02_Common, CharaID.c00_10
													, BalloonType.NORMAL ) );
				mScenarioData.Add( new ScenarioData( 200, MessageList.Scenario.Hard_SubB03_Common, CharaID.c00_10
													, BalloonType.NORMAL ) );
				mScenarioData.Add( new ScenarioData( 300, MessageList.Scenario.Hard_SubB04_Common, CharaID.c00_13
													, BalloonType.NORMAL ) );
				mScenarioData.Add( new ScenarioData( 400, MessageList.Scenario.Hard_SubB05_Common, CharaID.c00_11
													, BalloonType.NORMAL ) );
				mScenarioData.Add( new ScenarioData( 500, MessageList.Scenario.Hard_SubB06_Common, CharaID.c00_11
													, BalloonType.NORMAL ) );
				mScenarioData.Add( new ScenarioData( 600, MessageList.Scenario.Hard_SubB07_Common, CharaID.c00_11
													, BalloonType.NORMAL ) );
				mScenarioData.Add( new ScenarioData( 700, MessageList.Scenario.Hard_SubB08_Common, CharaID.c00_11
													, BalloonType.NORMAL ) );
				mScenarioData.Add( new ScenarioData( 800, MessageList.Scenario.Hard_SubB09_Common, CharaID.c00_12
													, BalloonType.NORMAL ) );				
				mScenarioData.Add( new ScenarioData( 900, MessageList.Scenario.Hard_SubB10_Common, CharaID.c00_11
													, BalloonType.NORMAL ) );				
				mScenarioData.Add( new ScenarioData( 999, MessageList.Scenario.Hard_SubB11_Common, CharaID.c00_11
													, BalloonType.NORMAL ) );
			}
			else
			{
				mScenarioData.Add( new ScenarioData( 0, MessageList.Scenario.Hard_SubB01_Common, CharaID.c00_10
													, BalloonType.NORMAL ) );
				mScenarioData.Add( new ScenarioData( 100, MessageList.Scenario.Hard_SubB02_Common, CharaID.c00_10
													, BalloonType.NORMAL ) );
				mScenarioData.Add( new ScenarioData( 200, MessageList.Scenario.Hard_SubB03_Common, CharaID.c00_10
													, BalloonType.NORMAL ) );
				mScenarioData.Add( new ScenarioData( 300, MessageList.Scenario.Hard_SubB04_Common, CharaID.c00_13
													, BalloonType.NORMAL ) );
				mScenarioData.Add( new ScenarioData( 400, MessageList.Scenario.Hard_SubB05_Common, CharaID.c00_11
													, BalloonType.NORMAL ) );
				mScenarioData.Add( new ScenarioData( 500, MessageList.Scenario.Hard_SubB06_Common, CharaID.c00_11
													, BalloonType.NORMAL ) );
				mScenarioData.Add( new ScenarioData( 600, MessageList.Scenario.Hard_SubB07_Common, CharaID.c00_11
													, BalloonType.NORMAL ) );
				mScenarioData.Add( new ScenarioData( 700, MessageList.Scenario.Hard_SubB08_Common, CharaID.c00_11
													, BalloonType.NORMAL ) );
				mScenarioData.Add( new ScenarioData( 800, MessageList.Scenario.Hard_SubB09_Common, CharaID.c00_12
													, BalloonType.NORMAL ) );				
				mScenarioData.Add( new ScenarioData( 900, MessageList.Scenario.Hard_SubB10_Common, CharaID.c00_11
													, BalloonType.NORMAL ) );				
				mScenarioData.Add( new ScenarioData( 999, MessageList.Scenario.Hard_SubB11_Common, CharaID.c00_11
													, BalloonType.NORMAL ) );
			}

			// Starts with c00_10 as the middle ChangeOrder argument, the same character that
			// speaks the first three entries.
			ChangeOrder( null, CharaID.c00_10, null );
		}

		public override void LoadContent( Game game )
		{
			base.LoadContent( game );

			mBgTex = game.Content.Load<Texture2D>( "Image/CHARACTER/charaBG/chrabg05" );

			// Textures are added in CharaID order: c00_10 is added first, matching its value 0,
			// and c00_00 is added last, matching its value 4. Keep this order and the enum in
			// step.
			mCharTex.Add( game.Content.Load<Texture2D>( "Image/CHARACTER/noz_2/c00_10" ) );
			mCharTex.Add( game.Content.Load<Texture2D>( "Image/CHARACTER/noz_2/c00_11" ) );
			mCharTex.Add( game.Content.Load<Texture2D>( "Image/CHARACTER/noz_2/c00_12" ) );
			mCharTex.Add( game.Content.Load<Texture2D>( "Image/CHARACTER/noz_2/c00_13" ) );
			mCharTex.Add( game.Content.Load<Texture2D>( "Image/CHARACTER/noz_2/c00_00" ) );
		}

		public override void Update()
		{
			if( mMove )
			{
				// The check runs only while mMove is set. For example, if the current entry's
				// threshold is 300, a level of 299 does nothing, while 300 or more calls
				// ScenarioBranch and then ChangeScenario before base.Update runs.
				if( Global.mGameParam.mLevel >= mScenarioData[ mScenarioDataIdx ].mLevel )
				{
					ScenarioBranch();
					ChangeScenario();
				}
			}

			base.Update();
		}

		public override void GotoEnding()
		{
			base.GotoEnding();

			// Runs after base.GotoEnding, so c00_10 is the character that ends up in place.
			ChangeOrder( null, CharaID.c00_10, null );
		}

		public override void ChangeNextScenario( ScenarioID _NextScenario )
		{
			base.ChangeNextScenario( _NextScenario );

			switch( _NextScenario )
			{
			// Only MAIN changes the character, to c00_00. Any other ScenarioID gets the base
			// behaviour alone.
			case ScenarioID.MAIN:
				ChangeOrder( null, CharaID.c00_00, null );
				break;
			}
		}
	}
}
