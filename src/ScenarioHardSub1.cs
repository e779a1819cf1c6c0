/*
 * Runs one scripted dialogue track. The constructor fills mScenarioCtrl and a list of
 * mScenarioData entries sorted by level, and LoadContent loads a background and five character
 * images. Update steps through the entries as Global.mGameParam.mLevel reaches each entry's
 * threshold. Each entry holds either one Common line or a Good/Normal pair, and each line carries
 * its own character pose and balloon type. GotoEnding and ChangeNextScenario change the shown
 * portrait when the track ends or hands over to another scenario.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using JewelryMaster.MessageList;


namespace JewelryMaster
{
    public class ScenarioHardSub1 : ScenarioBase
    {
        /// <summary>
        /// Members are declared in the same order that LoadContent adds textures to mCharTex, so
        /// the nth member and the nth loaded image share a name; a new pose has to go in the same
        /// position in both.
        /// </summary>
        protected enum CharaID { c00_07, c00_08, c00_09, c00_00, c00_10, }

        public ScenarioHardSub1(BgBase _Bg) : base(_Bg)
        {
            // Three control entries are appended in ascending order of their first value (300,
            // 700, 999); those values match levels used by entries in mScenarioData.
            mScenarioCtrl.Add(new ScenarioCtrl(300, 3700));
            mScenarioCtrl.Add(new ScenarioCtrl(700, 5700));
            mScenarioCtrl.Add(new ScenarioCtrl(999, 7200));
            // Both language branches add the same eleven entries in the same order, so list
            // indices are the same whichever branch runs.
            if (Global.mJapanese)
            {
                // 異様な気配
                mScenarioData.Add(new ScenarioData(   0, Scenario.Hard_SubA01_Common,                                    CharaID.c00_08, BalloonType.NORMAL));
                // Levels rise by 100 from 0 to 900 and end at 999; Update compares the game level
                // only against the entry at mScenarioDataIdx.
                mScenarioData.Add(new ScenarioData( 100, Scenario.Hard_SubA02_Common,                                    CharaID.c00_08, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 200, Scenario.Hard_SubA03_Common,                                    CharaID.c00_08, BalloonType.NORMAL));
                // A two-choice entry passes a Good line and a Normal line, each with its own pose
                // and balloon, where a Common entry passes just one.
                mScenarioData.Add(new ScenarioData( 300, Scenario.Hard_SubA04_Good,   CharaID.c00_08, BalloonType.NORMAL, Scenario.Hard_SubA04_Normal,   CharaID.c00_09, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 400, Scenario.Hard_SubA05_Good,   CharaID.c00_08, BalloonType.LOUD,   Scenario.Hard_SubA05_Normal,   CharaID.c00_09, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 500, Scenario.Hard_SubA06_Good,   CharaID.c00_08, BalloonType.NORMAL, Scenario.Hard_SubA06_Normal,   CharaID.c00_07, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 600, Scenario.Hard_SubA07_Common,                                    CharaID.c00_08, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 700, Scenario.Hard_SubA08_Good,   CharaID.c00_08, BalloonType.LOUD,   Scenario.Hard_SubA08_Normal,   CharaID.c00_08, BalloonType.LOUD));
                mScenarioData.Add(new ScenarioData( 800, Scenario.Hard_SubA09_Good,   CharaID.c00_08, BalloonType.NORMAL, Scenario.Hard_SubA09_Normal,   CharaID.c00_08, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 900, Scenario.Hard_SubA10_Common,                                    CharaID.c00_08, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 999, Scenario.Hard_SubA11_Good,   CharaID.c00_08, BalloonType.NORMAL, Scenario.Hard_SubA11_Normal,   CharaID.c00_07, BalloonType.NORMAL));
            }
            else
            {
                // 異様な気配
                mScenarioData.Add(new ScenarioData(   0, Scenario.Hard_SubA01_Common,                                    CharaID.c00_08, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 100, Scenario.Hard_SubA02_Common,                                    CharaID.c00_08, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 200, Scenario.Hard_SubA03_Common,                                    CharaID.c00_08, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 300, Scenario.Hard_SubA04_Good,   CharaID.c00_08, BalloonType.NORMAL, Scenario.Hard_SubA04_Normal,   CharaID.c00_09, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 400, Scenario.Hard_SubA05_Good,   CharaID.c00_08, BalloonType.LOUD,   Scenario.Hard_SubA05_Normal,   CharaID.c00_09, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 500, Scenario.Hard_SubA06_Good,   CharaID.c00_08, BalloonType.NORMAL, Scenario.Hard_SubA06_Normal,   CharaID.c00_07, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 600, Scenario.Hard_SubA07_Common,                                    CharaID.c00_08, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 700, Scenario.Hard_SubA08_Good,   CharaID.c00_08, BalloonType.LOUD,   Scenario.Hard_SubA08_Normal,   CharaID.c00_08, BalloonType.LOUD));
                mScenarioData.Add(new ScenarioData( 800, Scenario.Hard_SubA09_Good,   CharaID.c00_08, BalloonType.NORMAL, Scenario.Hard_SubA09_Normal,   CharaID.c00_08, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 900, Scenario.Hard_SubA10_Common,                                    CharaID.c00_08, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 999, Scenario.Hard_SubA11_Good,   CharaID.c00_08, BalloonType.NORMAL, Scenario.Hard_SubA11_Normal,   CharaID.c00_07, BalloonType.NORMAL));
            }

            // The starting portrait is c00_08, the pose used by every Common and Good line in the
            // list.
            ChangeOrder(null, CharaID.c00_08, null);
        }

        public override void LoadContent(Game game)
        {
            // Base content loads first, then the background, then the portraits in CharaID order.
            base.LoadContent(game);
            mBgTex = game.Content.Load<Texture2D>(@"Image/CHARACTER/charaBG/chrabg04");
            mCharTex.Add(game.Content.Load<Texture2D>(@"Image/CHARACTER/noz_2/c00_07"));
            mCharTex.Add(game.Content.Load<Texture2D>(@"Image/CHARACTER/noz_2/c00_08"));
            mCharTex.Add(game.Content.Load<Texture2D>(@"Image/CHARACTER/noz_2/c00_09"));
            mCharTex.Add(game.Content.Load<Texture2D>(@"Image/CHARACTER/noz_2/c00_00"));
            mCharTex.Add(game.Content.Load<Texture2D>(@"Image/CHARACTER/noz_2/c00_10"));
        }

        public override void Update()
        {
            // Acts only while mMove is set and the level has reached the current entry's
            // threshold. For example, at level 300 with the index on the 300 entry, ScenarioBranch
            // and ChangeScenario run for that entry. base.Update runs on every call either way.
            if (mMove && Global.mGameParam.mLevel >= mScenarioData[mScenarioDataIdx].mLevel)
            {
                ScenarioBranch();
                ChangeScenario();
            }
            base.Update();
        }

        public override void GotoEnding()
        {
            base.GotoEnding();
            // Runs after the base ending handling, so c00_08 is the portrait the ending shows.
            ChangeOrder(null, CharaID.c00_08, null);
        }

        public override void ChangeNextScenario(ScenarioID _NextScenario)
        {
            base.ChangeNextScenario(_NextScenario);
            // Only MAIN and SUB2 change the portrait here; any other target keeps whatever the
            // base call left.
            switch (_NextScenario)
            {
                case ScenarioID.MAIN: ChangeOrder(null, CharaID.c00_00, null); break;
                case ScenarioID.SUB2: ChangeOrder(null, CharaID.c00_10, null); break;
            }
        }
    }
}
