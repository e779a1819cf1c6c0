/*
 * Runs a dialogue scene between three glass-work characters and c01_00, drawn over one background.
 * The constructor fills the base class's control list and its level-keyed dialogue list, then sets
 * the first speaker. LoadContent has to run before drawing so that the textures exist. Each Update
 * moves the dialogue on once the game level reaches the current entry's level, then hands off to
 * the base class. The ending and a switch back to the main scenario each bring a different
 * character to the front.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace JewelryMaster
{
	public class ScenarioAnotherSub1 : ScenarioBase
	{
		/// <summary>
		/// The values are declared in the same order that LoadContent adds the character textures,
		/// so each value's number (0 to 3) equals the position of its texture in mCharTex.
		/// </summary>
		protected enum CharaID
		{
			c01_08,		// ガラスペンダント
			c01_09,		// ガラスブレスレット
			c01_10,		// ガラスリング
			c01_00,		// 主人公

		}
		// ガラス細工が壊れた時
		public ScenarioAnotherSub1(BgBase _Bg) : base (_Bg)
		{
			// The first arguments (100, 700 and 999) match levels of entries in the dialogue list
			// below; this class does not interpret either value.
			mScenarioCtrl.Add( new ScenarioCtrl( 100, 2250) );
			mScenarioCtrl.Add( new ScenarioCtrl( 700, 4750) ) ;
			mScenarioCtrl.Add( new ScenarioCtrl( 999, 6100) );
				
			// Global.mJapanese picks which block fills mScenarioData. Each block adds eleven
			// entries with levels rising from 0 to 999, and Update compares the game level only
			// with the entry at mScenarioDataIdx.
			if (Global.mJapanese)
			{
			    // Only the level 0 entry carries a single message and speaker; every later entry
			    // pairs a Good message and speaker with a Normal message and speaker.
			    mScenarioData.Add(new ScenarioData(0, MessageList.Scenario.Another_SubA01_Common, CharaID.c01_10, BalloonType.NORMAL));
			    mScenarioData.Add(new ScenarioData(100, MessageList.Scenario.Another_SubA02_Good, CharaID.c01_09, BalloonType.NORMAL, MessageList.Scenario.Another_SubA02_Normal, CharaID.c01_10, BalloonType.NORMAL));
			    mScenarioData.Add(new ScenarioData(200, MessageList.Scenario.Another_SubA03_Good, CharaID.c01_09, BalloonType.NORMAL, MessageList.Scenario.Another_SubA03_Normal, CharaID.c01_10, BalloonType.NORMAL));
			    mScenarioData.Add(new ScenarioData(300, MessageList.Scenario.Another_SubA04_Good, CharaID.c01_09, BalloonType.NORMAL, MessageList.Scenario.Another_SubA04_Normal, CharaID.c01_08, BalloonType.NORMAL));
			    mScenarioData.Add(new ScenarioData(400, MessageList.Scenario.Another_SubA05_Good, CharaID.c01_09, BalloonType.NORMAL, MessageList.Scenario.Another_SubA05_Normal, CharaID.c01_08, BalloonType.NORMAL));
			    mScenarioData.Add(new ScenarioData(500, MessageList.Scenario.Another_SubA06_Good, CharaID.c01_08, BalloonType.NORMAL, MessageList.Scenario.Another_SubA06_Normal, CharaID.c01_08, BalloonType.NORMAL));
			    mScenarioData.Add(new ScenarioData(600, MessageList.Scenario.Another_SubA07_Good, CharaID.c01_08, BalloonType.NORMAL, MessageList.Scenario.Another_SubA07_Normal, CharaID.c01_08, BalloonType.NORMAL));
			    mScenarioData.Add(new ScenarioData(700, MessageList.Scenario.Another_SubA08_Good, CharaID.c01_08, BalloonType.NORMAL, MessageList.Scenario.Another_SubA08_Normal, CharaID.c01_08, BalloonType.NORMAL));
			    mScenarioData.Add(new ScenarioData(800, MessageList.Scenario.Another_SubA09_Good, CharaID.c01_08, BalloonType.NORMAL, MessageList.Scenario.Another_SubA09_Normal, CharaID.c01_10, BalloonType.NORMAL));
			    mScenarioData.Add(new ScenarioData(900, MessageList.Scenario.Another_SubA10_Good, CharaID.c01_09, BalloonType.NORMAL, MessageList.Scenario.Another_SubA10_Normal, CharaID.c01_08, BalloonType.NORMAL));
			    mScenarioData.Add(new ScenarioData(999, MessageList.Scenario.Another_SubA11_Good, CharaID.c01_09, BalloonType.NORMAL, MessageList.Scenario.Another_SubA11_Normal, CharaID.c01_08, BalloonType.NORMAL));
			}
			else
			{
			    mScenarioData.Add(new ScenarioData(0, MessageList.Scenario.Another_SubA01_Common, CharaID.c01_10, BalloonType.NORMAL));
			    mScenarioData.Add(new ScenarioData(100, MessageList.Scenario.Another_SubA02_Good, CharaID.c01_09, BalloonType.NORMAL, MessageList.Scenario.Another_SubA02_Normal, CharaID.c01_10, BalloonType.NORMAL));
			    mScenarioData.Add(new ScenarioData(200, MessageList.Scenario.Another_SubA03_Good, CharaID.c01_09, BalloonType.NORMAL, MessageList.Scenario.Another_SubA03_Normal, CharaID.c01_10, BalloonType.NORMAL));
			    mScenarioData.Add(new ScenarioData(300, MessageList.Scenario.Another_SubA04_Good, CharaID.c01_09, BalloonType.NORMAL, MessageList.Scenario.Another_SubA04_Normal, CharaID.c01_08, BalloonType.NORMAL));
			    mScenarioData.Add(new ScenarioData(400, MessageList.Scenario.Another_SubA05_Good, CharaID.c01_09, BalloonType.NORMAL, MessageList.Scenario.Another_SubA05_Normal, CharaID.c01_08, BalloonType.NORMAL));
			    mScenarioData.Add(new ScenarioData(500, MessageList.Scenario.Another_SubA06_Good, CharaID.c01_08, BalloonType.NORMAL, MessageList.Scenario.Another_SubA06_Normal, CharaID.c01_08, BalloonType.NORMAL));
			    mScenarioData.Add(new ScenarioData(600, MessageList.Scenario.Another_SubA07_Good, CharaID.c01_08, BalloonType.NORMAL, MessageList.Scenario.Another_SubA07_Normal, CharaID.c01_08, BalloonType.NORMAL));
			    mScenarioData.Add(new ScenarioData(700, MessageList.Scenario.Another_SubA08_Good, CharaID.c01_08, BalloonType.NORMAL, MessageList.Scenario.Another_SubA08_Normal, CharaID.c01_08, BalloonType.NORMAL));
			    mScenarioData.Add(new ScenarioData(800, MessageList.Scenario.Another_SubA09_Good, CharaID.c01_08, BalloonType.NORMAL, MessageList.Scenario.Another_SubA09_Normal, CharaID.c01_10, BalloonType.NORMAL));
			    mScenarioData.Add(new ScenarioData(900, MessageList.Scenario.Another_SubA10_Good, CharaID.c01_09, BalloonType.NORMAL, MessageList.Scenario.Another_SubA10_Normal, CharaID.c01_08, BalloonType.NORMAL));
			    mScenarioData.Add(new ScenarioData(999, MessageList.Scenario.Another_SubA11_Good, CharaID.c01_09, BalloonType.NORMAL, MessageList.Scenario.Another_SubA11_Normal, CharaID.c01_08, BalloonType.NORMAL));
			}

			// Brings c01_10 to the front before the first update, matching the speaker of the
			// level 0 entry.
			ChangeOrder( null, CharaID.c01_10 );

		}

		public override void LoadContent( Game game ) 
		{
			// Base content loads first, then the background and the four character textures.
			base.LoadContent( game );
			mBgTex = game.Content.Load<Texture2D>( @"Image/CHARACTER/charaBG/chrabg05" );
			// These four Add calls must stay in CharaID order; inserting a texture anywhere else
			// shifts the position of every later one.
			mCharTex.Add( game.Content.Load<Texture2D>( @"Image/CHARACTER/noz_1/c01_08" ) );
			mCharTex.Add( game.Content.Load<Texture2D>( @"Image/CHARACTER/noz_1/c01_09" ) );
			mCharTex.Add( game.Content.Load<Texture2D>( @"Image/CHARACTER/noz_1/c01_10" ) );
			mCharTex.Add( game.Content.Load<Texture2D>( @"Image/CHARACTER/noz_1/c01_00" ) );
		}
		//==============================================================================
		public override void Update()
		{
		    // The && short-circuits, so mScenarioData is indexed only while mMove is true. For
		    // example, with the current entry at level 300 and mLevel at 250, the dialogue stays
		    // put; at mLevel 300 or more, ScenarioBranch runs before ChangeScenario.
		    if(mMove && Global.mGameParam.mLevel >= mScenarioData[mScenarioDataIdx].mLevel)
		    {
				// 文章移動
				ScenarioBranch();

				// 文章切り替え
				ChangeScenario();
			}

			// Runs every frame, whether or not the dialogue moved on.
			base.Update();
		}

		// エンディング
		public override void GotoEnding()
		{
			base.GotoEnding();
			// Runs after base.GotoEnding, so bringing c01_09 to the front is the last change made
			// here.
			ChangeOrder( null, CharaID.c01_09 );
		}

		public override void ChangeNextScenario( ScenarioID _NextScenario )
		{
			base.ChangeNextScenario( _NextScenario );
			// Only ScenarioID.MAIN changes the front character, to c01_00; every other ID gets the
			// base behavior alone.
			switch( _NextScenario )
			{
				case ScenarioID.MAIN:
					ChangeOrder( null, CharaID.c01_00 );
					break;
			}
		}
	}
	#pragma warning disable 1591
	/// <summary>
	/// Declared after warning 1591 is disabled, so missing XML documentation here raises no
	/// warning.
	/// </summary>
	class Trace
	{
		/// <summary>
		/// The compiler drops calls to WriteLine unless DEBUG is defined, and their arguments are
		/// not evaluated in that case.
		/// </summary>
		[System.Diagnostics.ConditionalAttribute("DEBUG")]
		static public void WriteLine(string _Format, params object[] _Args)
		{
			// In DEBUG builds, String.Format throws FormatException if the format string is
			// malformed or refers to an argument index beyond _Args.
			String strFormat = String.Format(_Format, _Args);
		}
	}
}
