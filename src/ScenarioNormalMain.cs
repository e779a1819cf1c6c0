/*
 * Runs a dialogue track that has a hidden alternate route. The constructor lays out eleven main
 * entries followed by nine hidden ones, and LoadContent loads a background and eight character
 * images. Update steps through the entries as Global.mGameParam.mLevel reaches each threshold. The
 * secret state starts as Ready, and CheckSecret drops it to Disable when a red, green or blue
 * piece colour is reported. At the entry with index 2, Update either jumps to the hidden entries
 * and marks the game and background as secret, or locks the secret route out.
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
    public class ScenarioNormalMain : ScenarioBase
    {
        /// <summary>
        /// Declared in the same order that LoadContent adds textures to mCharTex, so the nth member
        /// and the nth loaded image share a name.
        /// </summary>
        protected enum CharaID
        {
            c02_00, c02_01, c02_02, c02_03, c02_04, c02_05, c02_06, c02_07,
        }

        public ScenarioNormalMain(BgBase _Bg) : base(_Bg)
        {
            // Control entries are appended in ascending order of their first value (200, 600,
            // 999); each takes one more value than the control entries of the Hard sub track.
            mScenarioCtrl.Add(new ScenarioCtrl(200, 2600, 2400));
            mScenarioCtrl.Add(new ScenarioCtrl(600, 4800, 4200));
            mScenarioCtrl.Add(new ScenarioCtrl(999, 7000, 6000));
            // Both branches build identical lists, so the fixed indices in Update (2 for the third
            // main entry, 11 for the first hidden one) hold for either language.
            if (Global.mJapanese)
            {
                // 初めての敵
                mScenarioData.Add(new ScenarioData(   0, Scenario.Normal_Main01_Common,                                      CharaID.c02_00, BalloonType.NORMAL));
                // Main route: indices 0 to 10, with levels 0 to 900 in steps of 100, then 999.
                mScenarioData.Add(new ScenarioData( 100, Scenario.Normal_Main02_Common,                                      CharaID.c02_00, BalloonType.NORMAL));
                // Three-way entries carry Good, Normal and Bad lines; every such entry uses
                // c02_01, c02_00 and c02_02 for them, in that order.
                mScenarioData.Add(new ScenarioData( 200, Scenario.Normal_Main03_Good,   CharaID.c02_01, BalloonType.NORMAL, Scenario.Normal_Main03_Normal,     CharaID.c02_00, BalloonType.NORMAL, Scenario.Normal_Main03_Bad,      CharaID.c02_02, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 300, Scenario.Normal_Main04_Good,   CharaID.c02_01, BalloonType.NORMAL, Scenario.Normal_Main04_Normal,     CharaID.c02_00, BalloonType.NORMAL, Scenario.Normal_Main04_Bad,      CharaID.c02_02, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 400, Scenario.Normal_Main05,                                             CharaID.c02_00, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 500, Scenario.Normal_Main06,                                             CharaID.c02_00, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 600, Scenario.Normal_Main07_Good,   CharaID.c02_01, BalloonType.NORMAL, Scenario.Normal_Main07_Normal,     CharaID.c02_00, BalloonType.NORMAL, Scenario.Normal_Main07_Bad,      CharaID.c02_02, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 700, Scenario.Normal_Main08_Good,   CharaID.c02_01, BalloonType.NORMAL, Scenario.Normal_Main08_Normal,     CharaID.c02_00, BalloonType.NORMAL, Scenario.Normal_Main08_Bad,      CharaID.c02_02, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 800, Scenario.Normal_Main09_Good,   CharaID.c02_01, BalloonType.NORMAL, Scenario.Normal_Main09_Normal,     CharaID.c02_00, BalloonType.NORMAL, Scenario.Normal_Main09_Bad,      CharaID.c02_02, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 900, Scenario.Normal_Main10_Common,                                      CharaID.c02_00, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 999, Scenario.Normal_Main11_Good,   CharaID.c02_01, BalloonType.NORMAL, Scenario.Normal_Main11_Normal,     CharaID.c02_00, BalloonType.NORMAL, Scenario.Normal_Main11_Bad,      CharaID.c02_02, BalloonType.NORMAL));
                // 祭りのオカルトは続く
                mScenarioData.Add(new ScenarioData( 200, Scenario.Normal_Main03_Hidden,                                      CharaID.c02_04, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 300, Scenario.Normal_Main04_Hidden,                                      CharaID.c02_04, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 400, Scenario.Normal_Main05_Hidden,                                      CharaID.c02_04, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 500, Scenario.Normal_Main06_Hidden,                                      CharaID.c02_04, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 600, Scenario.Normal_Main07_Hidden,                                      CharaID.c02_04, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 700, Scenario.Normal_Main08_Hidden,                                      CharaID.c02_04, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 800, Scenario.Normal_Main09_Hidden,                                      CharaID.c02_04, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 900, Scenario.Normal_Main10_Hidden,                                      CharaID.c02_04, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 999, Scenario.Normal_Main11_Hidden,                                      CharaID.c02_04, BalloonType.NORMAL));
            }
            else
            {
                // 初めての敵
                mScenarioData.Add(new ScenarioData(   0, Scenario.Normal_Main01_Common,                                      CharaID.c02_00, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 100, Scenario.Normal_Main02_Common,                                      CharaID.c02_00, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 200, Scenario.Normal_Main03_Good,   CharaID.c02_01, BalloonType.NORMAL, Scenario.Normal_Main03_Normal,     CharaID.c02_00, BalloonType.NORMAL, Scenario.Normal_Main03_Bad,      CharaID.c02_02, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 300, Scenario.Normal_Main04_Good,   CharaID.c02_01, BalloonType.NORMAL, Scenario.Normal_Main04_Normal,     CharaID.c02_00, BalloonType.NORMAL, Scenario.Normal_Main04_Bad,      CharaID.c02_02, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 400, Scenario.Normal_Main05,                                             CharaID.c02_00, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 500, Scenario.Normal_Main06,                                             CharaID.c02_00, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 600, Scenario.Normal_Main07_Good,   CharaID.c02_01, BalloonType.NORMAL, Scenario.Normal_Main07_Normal,     CharaID.c02_00, BalloonType.NORMAL, Scenario.Normal_Main07_Bad,      CharaID.c02_02, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 700, Scenario.Normal_Main08_Good,   CharaID.c02_01, BalloonType.NORMAL, Scenario.Normal_Main08_Normal,     CharaID.c02_00, BalloonType.NORMAL, Scenario.Normal_Main08_Bad,      CharaID.c02_02, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 800, Scenario.Normal_Main09_Good,   CharaID.c02_01, BalloonType.NORMAL, Scenario.Normal_Main09_Normal,     CharaID.c02_00, BalloonType.NORMAL, Scenario.Normal_Main09_Bad,      CharaID.c02_02, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 900, Scenario.Normal_Main10_Common,                                      CharaID.c02_00, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 999, Scenario.Normal_Main11_Good,   CharaID.c02_01, BalloonType.NORMAL, Scenario.Normal_Main11_Normal,     CharaID.c02_00, BalloonType.NORMAL, Scenario.Normal_Main11_Bad,      CharaID.c02_02, BalloonType.NORMAL));
                // 祭りのオカルトは続く
                mScenarioData.Add(new ScenarioData( 200, Scenario.Normal_Main03_Hidden,                                      CharaID.c02_04, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 300, Scenario.Normal_Main04_Hidden,                                      CharaID.c02_04, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 400, Scenario.Normal_Main05_Hidden,                                      CharaID.c02_04, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 500, Scenario.Normal_Main06_Hidden,                                      CharaID.c02_04, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 600, Scenario.Normal_Main07_Hidden,                                      CharaID.c02_04, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 700, Scenario.Normal_Main08_Hidden,                                      CharaID.c02_04, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 800, Scenario.Normal_Main09_Hidden,                                      CharaID.c02_04, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 900, Scenario.Normal_Main10_Hidden,                                      CharaID.c02_04, BalloonType.NORMAL));
                mScenarioData.Add(new ScenarioData( 999, Scenario.Normal_Main11_Hidden,                                      CharaID.c02_04, BalloonType.NORMAL));
            }

            // The starting portrait is c02_00; the secret state set next begins as Ready, which is
            // the only place in this class that sets Ready.
            ChangeOrder(null, CharaID.c02_00, null);

            // シークレットシナリオ解禁条件
            mSecretState = SecretState.Ready;
        }

        public override void LoadContent(Game game)
        {
            // Base content first, then the background and eight portraits in CharaID order.
            base.LoadContent(game);
            mBgTex = game.Content.Load<Texture2D>(@"Image/CHARACTER/charaBG/chrabg01");
            mCharTex.Add(game.Content.Load<Texture2D>(@"Image/CHARACTER/nao/c02_00"));
            mCharTex.Add(game.Content.Load<Texture2D>(@"Image/CHARACTER/nao/c02_01"));
            mCharTex.Add(game.Content.Load<Texture2D>(@"Image/CHARACTER/nao/c02_02"));
            mCharTex.Add(game.Content.Load<Texture2D>(@"Image/CHARACTER/nao/c02_03"));
            mCharTex.Add(game.Content.Load<Texture2D>(@"Image/CHARACTER/nao/c02_04"));
            mCharTex.Add(game.Content.Load<Texture2D>(@"Image/CHARACTER/nao/c02_05"));
            mCharTex.Add(game.Content.Load<Texture2D>(@"Image/CHARACTER/nao/c02_06"));
            mCharTex.Add(game.Content.Load<Texture2D>(@"Image/CHARACTER/nao/c02_07"));
        }

        public override void Update()
        {
            // Acts only while mMove is set and the level has reached the current entry's
            // threshold; base.Update runs on every call regardless.
            if (mMove && Global.mGameParam.mLevel >= mScenarioData[mScenarioDataIdx].mLevel)
            {
                // Index 2 is the level-200 main entry, where the secret route is decided.
                if (mScenarioDataIdx == 2)
                {
                    // Ready here means no call to CheckSecret has reported red, green or blue
                    // since construction.
                    if (mSecretState == SecretState.Ready)
                    {
                        // mScenarioCtrlIdx becomes mScenarioCtrl.Count (3 here), past the last
                        // control entry. mScenarioDataIdx jumps from 2 to 11, the hidden Main03
                        // entry with the same 200 threshold, so the ScenarioBranch and
                        // ChangeScenario calls below already act on the hidden line.
                        mScenarioCtrlIdx = mScenarioCtrl.Count;
                        mScenarioDataIdx = 11;
                        // The background component may be absent; then only the colour change is
                        // skipped, and the flags below are still set.
                        if (mBgComponent != null)
                        {
                            mBgComponent.mBgColor = BgBase.BgColor.SECRET;
                        }
                        // Records the secret route in the shared game parameters, where code
                        // outside this class can read it.
                        Global.mGameParam.mSecretScenario = true;
                        mSecretState = SecretState.Enable;
                    } 
                    else 
                    {
                        // Any state other than Ready at this point is fixed at Disable, and
                        // nothing after the constructor sets Ready again.
                        mSecretState = SecretState.Disable;
                    }
                }

                ScenarioBranch();
                ChangeScenario();
            }
            base.Update();
        }

        public override void GotoEnding()
        {
            base.GotoEnding();
            // The ending shows c02_01, the pose used for every Good line.
            ChangeOrder(null, CharaID.c02_01, null);
        }

        public override void ChangeNextScenario(ScenarioID _NextScenario)
        {
            base.ChangeNextScenario(_NextScenario);
            // Only a SUB1 handover changes the portrait, to c02_07; other targets keep whatever
            // the base call set.
            switch (_NextScenario)
            {
                case ScenarioID.SUB1: ChangeOrder(null, CharaID.c02_07, null); break;
            }
        }


        public void CheckSecret(PartsColor _Color)
        {
            // Once the state has left Ready, calls do nothing, so this method can never reopen the
            // secret route.
            if (mSecretState != SecretState.Ready)
            {
                return;
            }
            // Red, green and blue cancel the secret route; any other colour leaves it Ready.
            // Example: a RED report before level 200 sets Disable, so at index 2 Update skips the
            // jump and stays on the main route.
            switch (_Color)
            {
                case PartsColor.RED: // ルビー
                case PartsColor.GREEN: // エメラルド
                case PartsColor.BLUE: // サファイア
                    mSecretState = SecretState.Disable;
                    break;
            }
        }
    }
}
