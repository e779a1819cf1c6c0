/*
 * Defines one side story's scenes for the scenario base class: the constructor fills mScenarioCtrl
 * and mScenarioData, LoadContent loads the background and five portraits, and Update moves to the
 * next scene once the level reaches its entry. Entries are listed in rising level, from 0 to 999,
 * and Update only compares against the entry at mScenarioDataIdx. At each step ScenarioBranch is
 * called before ChangeScenario, so the branch is settled before the scene changes. GotoEnding and
 * ChangeNextScenario add portrait changes on top of the base behaviour.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JewelryMaster.MessageList;


namespace JewelryMaster
{
    /// <summary>
    /// Story scenes for the normal-difficulty side story, opened by a clear on the main story's
    /// hidden route; branching scenes have only good and normal lines.
    /// </summary>
    public class ScenarioNormalSub1 : ScenarioBase
    {
        /// <summary>
        /// Declared in the same order as the portraits added to mCharTex in LoadContent; change
        /// both together.
        /// </summary>
        protected enum CharaID { c02_03, c02_05, c02_06, c02_07, c02_00, }

        public ScenarioNormalSub1(BgBase _Bg) : base(_Bg)
        {
            mScenarioCtrl.Add(new ScenarioCtrl(200, 3000));
            mScenarioCtrl.Add(new ScenarioCtrl(500, 5000));
            mScenarioCtrl.Add(new ScenarioCtrl(800, 6800));
            // The three-part form gives one line for every player; the six-part form gives a Good
            // line and a Normal line, each with its own portrait and balloon.
            mScenarioData.Add(new ScenarioData(   0, Scenario.Normal_SubA01_Common,                CharaID.c02_03, BalloonType.NORMAL));
            mScenarioData.Add(new ScenarioData( 100, Scenario.Normal_SubA02_Common,                CharaID.c02_03, BalloonType.NORMAL));
            mScenarioData.Add(new ScenarioData( 200, Scenario.Normal_SubA03_Good,   CharaID.c02_05, BalloonType.NORMAL, Scenario.Normal_SubA03_Normal,   CharaID.c02_03, BalloonType.NORMAL));
            mScenarioData.Add(new ScenarioData( 300, Scenario.Normal_SubA04_Good,   CharaID.c02_05, BalloonType.NORMAL, Scenario.Normal_SubA04_Normal,   CharaID.c02_03, BalloonType.NORMAL));
            mScenarioData.Add(new ScenarioData( 400, Scenario.Normal_SubA05_Common,                CharaID.c02_03, BalloonType.NORMAL));
            // Here the Good line uses the LOUD balloon; every other entry uses NORMAL.
            mScenarioData.Add(new ScenarioData( 500, Scenario.Normal_SubA06_Good,   CharaID.c02_06, BalloonType.LOUD,   Scenario.Normal_SubA06_Normal,   CharaID.c02_03, BalloonType.NORMAL));
            mScenarioData.Add(new ScenarioData( 600, Scenario.Normal_SubA07_Good,   CharaID.c02_05, BalloonType.NORMAL, Scenario.Normal_SubA07_Normal,   CharaID.c02_03, BalloonType.NORMAL));
            mScenarioData.Add(new ScenarioData( 700, Scenario.Normal_SubA08_Common,                CharaID.c02_03, BalloonType.NORMAL));
            mScenarioData.Add(new ScenarioData( 800, Scenario.Normal_SubA09_Good,   CharaID.c02_06, BalloonType.NORMAL, Scenario.Normal_SubA09_Normal,   CharaID.c02_03, BalloonType.NORMAL));
            mScenarioData.Add(new ScenarioData( 900, Scenario.Normal_SubA10_Common,                CharaID.c02_03, BalloonType.NORMAL));
            mScenarioData.Add(new ScenarioData( 999, Scenario.Normal_SubA11_Good,   CharaID.c02_07, BalloonType.NORMAL, Scenario.Normal_SubA11_Normal,   CharaID.c02_03, BalloonType.NORMAL));

            // Starts on c02_03, the portrait of every Common and Normal line.
            ChangeOrder(null, CharaID.c02_03, null);
        }

        public override void LoadContent(Game game)
        {
            base.LoadContent(game);
            mBgTex = game.Content.Load<Texture2D>(@"Image/CHARACTER/charaBG/chrabg02");
            mCharTex.Add(game.Content.Load<Texture2D>(@"Image/CHARACTER/nao/c02_03"));
            mCharTex.Add(game.Content.Load<Texture2D>(@"Image/CHARACTER/nao/c02_05"));
            mCharTex.Add(game.Content.Load<Texture2D>(@"Image/CHARACTER/nao/c02_06"));
            mCharTex.Add(game.Content.Load<Texture2D>(@"Image/CHARACTER/nao/c02_07"));
            mCharTex.Add(game.Content.Load<Texture2D>(@"Image/CHARACTER/nao/c02_00"));
        }

        public override void Update()
        {
            // Uses >=, so a level that jumps past an entry's threshold still triggers that entry.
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
            // Set after base.GotoEnding, showing c02_07, the portrait of the last Good line.
            ChangeOrder(null, CharaID.c02_07, null);
        }

        public override void ChangeNextScenario(ScenarioID _NextScenario)
        {
            base.ChangeNextScenario(_NextScenario);
            // SUB1 and SUB2 leave the portrait as it is.
            switch (_NextScenario)
            {
                // Handing back to the main story shows the main story's portrait.
                case ScenarioID.MAIN: ChangeOrder(null, CharaID.c02_00, null); break;
            }
        }
    }
}
