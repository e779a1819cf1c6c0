/*
 * Sets up the hard-mode scenario script and decides, partway through a run, whether to swap it for
 * a hidden branch. The constructor fills mScenarioCtrl and mScenarioData in a fixed order: the
 * eleven main entries sit at indexes 0 to 10 and the seven hidden entries at 11 to 17, and Update
 * relies on that layout. While mSecretState is Judge, CheckSecret gathers the colours of large
 * cleared rectangles into mColorFlag. When Update reaches entry 4, it either jumps to the hidden
 * run at index 11 or switches judging off. GotoEnding and ChangeNextScenario call the base version
 * first and then call ChangeOrder with a fixed CharaID.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace JewelryMaster
{
    public class ScenarioHardMain : ScenarioBase
    {
        /// <summary>
        /// Ordinals run from 0 to 7 in the same order as the textures appended in LoadContent.
        /// c00_08 comes straight after c00_06, so its value is 7 and it pairs with the eighth
        /// texture.
        /// </summary>
        protected enum CharaID
        {
            c00_00 = 0,
            c00_01,
            c00_02,
            c00_03,
            c00_04,
            c00_05,
            c00_06,
            c00_08,
        };

        /// <summary>
        /// Holds one bit for each colour seen by CheckSecret, where bit n stands for PartsColor
        /// value n. It starts at 0, and the shown code only ORs bits in and never clears them.
        /// </summary>
        private int mColorFlag;

        public ScenarioHardMain(BgBase _Bg)
            : base(_Bg)
        {
            // Four control entries are added in order. Their first arguments climb 100, 500, 800,
            // 999, which are the same values some mScenarioData entries use as levels. The secret
            // branch in Update sets mScenarioCtrlIdx to Count, which is 4 here.
            mScenarioCtrl.Add(new ScenarioCtrl(100, 2000, 1900));
            mScenarioCtrl.Add(new ScenarioCtrl(500, 4000, 3500));
            mScenarioCtrl.Add(new ScenarioCtrl(800, 5500, 4700));
            mScenarioCtrl.Add(new ScenarioCtrl(999, 6500, 5500));

            // Both branches add the same entries in the same order, so the index layout that
            // Update depends on (main 0 to 10, hidden 11 to 17) holds whichever way the language
            // flag is set.
            if( Global.mJapanese )
            {
                // Index 0, level 0, is a single-message entry. The three-message entries below
                // carry Good, Normal and Bad variants, each with its own character and balloon.
                mScenarioData.Add(new ScenarioData(0,
                        MessageList.Scenario.Hard_Main01_Common,
                        CharaID.c00_00, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(100,
                        MessageList.Scenario.Hard_Main02_Good,
                        CharaID.c00_04, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main02_Normal,
                        CharaID.c00_06, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main02_Bad,
                        CharaID.c00_01, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(200,
                        MessageList.Scenario.Hard_Main03_Good,
                        CharaID.c00_04, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main03_Normal,
                        CharaID.c00_06, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main03_Bad,
                        CharaID.c00_04, BalloonType.LOUD));

                mScenarioData.Add(new ScenarioData(300,
                        MessageList.Scenario.Hard_Main04_Good,
                        CharaID.c00_02, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main04_Normal,
                        CharaID.c00_06, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main04_Bad,
                        CharaID.c00_04, BalloonType.NORMAL));

                // Index 4, level 400, is the entry Update checks by number. Reaching it is where
                // the secret is decided.
                mScenarioData.Add(new ScenarioData(400,
                        MessageList.Scenario.Hard_Main05_Common,
                        CharaID.c00_00, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(500,
                        MessageList.Scenario.Hard_Main06_Good,
                        CharaID.c00_02, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main06_Normal,
                        CharaID.c00_06, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main06_Bad,
                        CharaID.c00_01, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(600,
                        MessageList.Scenario.Hard_Main07_Good,
                        CharaID.c00_02, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main07_Normal,
                        CharaID.c00_06, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main07_Bad,
                        CharaID.c00_01, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(700,
                        MessageList.Scenario.Hard_Main08_Common,
                        CharaID.c00_00, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(800,
                        MessageList.Scenario.Hard_Main09_Good,
                        CharaID.c00_02, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main09_Normal,
                        CharaID.c00_06, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main09_Bad,
                        CharaID.c00_01, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(900,
                        MessageList.Scenario.Hard_Main10_Common,
                        CharaID.c00_00, BalloonType.NORMAL));

                // Index 10, level 999, is the last main entry. The hidden entries start directly
                // after it at index 11.
                mScenarioData.Add(new ScenarioData(999,
                        MessageList.Scenario.Hard_Main11_Good,
                        CharaID.c00_02, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main11_Normal,
                        CharaID.c00_06, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main11_Bad,
                        CharaID.c00_00, BalloonType.NORMAL));

                // 以下、穴埋め
                mScenarioData.Add(new ScenarioData(400,
                        MessageList.Scenario.Hard_Main05_Hidden,
                        CharaID.c00_02, BalloonType.NORMAL));

                // The hidden run is indexes 11 to 17 with levels 400, 500, 600, 700, 800, 900 and
                // 999. It matches main indexes 4 to 10 level for level, so the jump from 4 to 11
                // keeps the same level gates.
                mScenarioData.Add(new ScenarioData(500,
                        MessageList.Scenario.Hard_Main06_Hidden,
                        CharaID.c00_02, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(600,
                        MessageList.Scenario.Hard_Main07_Hidden,
                        CharaID.c00_01, BalloonType.MIND));

                mScenarioData.Add(new ScenarioData(700,
                        MessageList.Scenario.Hard_Main08_Hidden,
                        CharaID.c00_02, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(800,
                        MessageList.Scenario.Hard_Main09_Hidden,
                        CharaID.c00_02, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(900,
                        MessageList.Scenario.Hard_Main10_Hidden,
                        CharaID.c00_03, BalloonType.MIND));

                mScenarioData.Add(new ScenarioData(999,
                        MessageList.Scenario.Hard_Main11_Hidden,
                        CharaID.c00_06, BalloonType.NORMAL));
            }
            else
            {
                mScenarioData.Add(new ScenarioData(0,
                        MessageList.Scenario.Hard_Main01_Common,
                        CharaID.c00_00, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(100,
                        MessageList.Scenario.Hard_Main02_Good,
                        CharaID.c00_04, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main02_Normal,
                        CharaID.c00_06, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main02_Bad,
                        CharaID.c00_01, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(200,
                        MessageList.Scenario.Hard_Main03_Good,
                        CharaID.c00_04, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main03_Normal,
                        CharaID.c00_06, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main03_Bad,
                        CharaID.c00_04, BalloonType.LOUD));

                mScenarioData.Add(new ScenarioData(300,
                        MessageList.Scenario.Hard_Main04_Good,
                        CharaID.c00_02, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main04_Normal,
                        CharaID.c00_06, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main04_Bad,
                        CharaID.c00_04, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(400,
                        MessageList.Scenario.Hard_Main05_Common,
                        CharaID.c00_00, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(500,
                        MessageList.Scenario.Hard_Main06_Good,
                        CharaID.c00_02, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main06_Normal,
                        CharaID.c00_06, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main06_Bad,
                        CharaID.c00_01, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(600,
                        MessageList.Scenario.Hard_Main07_Good,
                        CharaID.c00_02, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main07_Normal,
                        CharaID.c00_06, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main07_Bad,
                        CharaID.c00_01, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(700,
                        MessageList.Scenario.Hard_Main08_Common,
                        CharaID.c00_00, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(800,
                        MessageList.Scenario.Hard_Main09_Good,
                        CharaID.c00_02, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main09_Normal,
                        CharaID.c00_06, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main09_Bad,
                        CharaID.c00_01, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(900,
                        MessageList.Scenario.Hard_Main10_Common,
                        CharaID.c00_00, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(999,
                        MessageList.Scenario.Hard_Main11_Good,
                        CharaID.c00_02, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main11_Normal,
                        CharaID.c00_06, BalloonType.NORMAL,
                        MessageList.Scenario.Hard_Main11_Bad,
                        CharaID.c00_00, BalloonType.NORMAL));

                // 以下、穴埋め
                mScenarioData.Add(new ScenarioData(400,
                        MessageList.Scenario.Hard_Main05_Hidden,
                        CharaID.c00_02, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(500,
                        MessageList.Scenario.Hard_Main06_Hidden,
                        CharaID.c00_02, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(600,
                        MessageList.Scenario.Hard_Main07_Hidden,
                        CharaID.c00_01, BalloonType.MIND));

                mScenarioData.Add(new ScenarioData(700,
                        MessageList.Scenario.Hard_Main08_Hidden,
                        CharaID.c00_02, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(800,
                        MessageList.Scenario.Hard_Main09_Hidden,
                        CharaID.c00_02, BalloonType.NORMAL));

                mScenarioData.Add(new ScenarioData(900,
                        MessageList.Scenario.Hard_Main10_Hidden,
                        CharaID.c00_03, BalloonType.MIND));

                mScenarioData.Add(new ScenarioData(999,
                        MessageList.Scenario.Hard_Main11_Hidden,
                        CharaID.c00_06, BalloonType.NORMAL));
            }
            

            // Called once with c00_00 after both lists are filled. GotoEnding and
            // ChangeNextScenario use the same call shape with other CharaID values.
            ChangeOrder( null, CharaID.c00_00, null );

            // 流れに影響しないシナリオは表示してもシークレット発見にはならない。
            mSecretState = SecretState.Judge;
        }

        public override void LoadContent( Microsoft.Xna.Framework.Game game )
        {
            base.LoadContent( game );

            mBgTex = game.Content.Load<Texture2D>( "Image/CHARACTER/charaBG/chrabg03" );
            // Textures are appended in CharaID order after base.LoadContent, so list positions
            // line up with CharaID values 0 to 7. Inserting or reordering a load here without
            // changing the enum would shift every character.
            mCharTex.Add(game.Content.Load<Texture2D>("Image/CHARACTER/noz_2/c00_00"));
            mCharTex.Add(game.Content.Load<Texture2D>("Image/CHARACTER/noz_2/c00_01"));
            mCharTex.Add(game.Content.Load<Texture2D>("Image/CHARACTER/noz_2/c00_02"));
            mCharTex.Add(game.Content.Load<Texture2D>("Image/CHARACTER/noz_2/c00_03"));
            mCharTex.Add(game.Content.Load<Texture2D>("Image/CHARACTER/noz_2/c00_04"));
            mCharTex.Add(game.Content.Load<Texture2D>("Image/CHARACTER/noz_2/c00_05"));
            mCharTex.Add(game.Content.Load<Texture2D>("Image/CHARACTER/noz_2/c00_06"));
            mCharTex.Add(game.Content.Load<Texture2D>("Image/CHARACTER/noz_2/c00_08"));
        }

        /// <summary>
        /// Acts only while mMove is set and the player's level has reached the current entry's
        /// level. For example, with mScenarioDataIdx at 4, nothing happens here until
        /// Global.mGameParam.mLevel is at least 400.
        /// </summary>
        public override void Update()
        {
            // 移動中
            if (mMove && Global.mGameParam.mLevel >= mScenarioData[mScenarioDataIdx].mLevel)
            {
                // Index 4 is the level 400 common entry. The secret decision is made here, before
                // ScenarioBranch and ChangeScenario see the index.
                if (mScenarioDataIdx == 4)
                {
                    // シークレットシナリオの準備が整った。
                    if (mSecretState == SecretState.Ready)
                    {
                        // 以降、シナリオは表示しない
                        mScenarioCtrlIdx = mScenarioCtrl.Count;

                        // シークレットシナリオに変更
                        mScenarioDataIdx = 11;

                        // The background component may be absent, in which case only the colour
                        // change is skipped. The secret flag below is still saved.
                        if (mBgComponent != null)
                        {
                            // 背景をシークレットに変更
                            mBgComponent.mBgColor = BgBase.BgColor.SECRET;
                        }

                        // 状態を保存
                        Global.mGameParam.mSecretScenario = true;
                        // Leaving Judge makes CheckSecret ignore every later call.
                        mSecretState = SecretState.Enable;
                    }
                    else
                    {
                        // Reaching entry 4 without all four colours closes the window: Disable
                        // also stops CheckSecret, and no shown code sets Judge again.
                        mSecretState = SecretState.Disable;
                    }
                }

                // Runs after the secret switch, so when the secret was taken, ScenarioBranch and
                // ChangeScenario work from index 11 rather than 4.
                ScenarioBranch();
                ChangeScenario();
            }

            // The base update runs every frame, whether or not the level gate above passed.
            base.Update();
        }

        public override void GotoEnding()
        {
            // The base ending logic runs first, and then ChangeOrder is called with c00_02.
            base.GotoEnding();

            // 結果シナリオ
            ChangeOrder(null, CharaID.c00_02, null);
        }

        public override void ChangeNextScenario(ScenarioID _NextScenario)
        {
            base.ChangeNextScenario(_NextScenario);
            // Only SUB1 gets extra handling. Every other ScenarioID gets just the base behaviour
            // from the call above.
            switch (_NextScenario)
            {
                case ScenarioID.SUB1:
                    // シークレットシナリオ
                    ChangeOrder(null, CharaID.c00_08, null);
                    break;
            }
        }
        /// <summary>
        /// Called with a rectangle's colour and size, and records only while mSecretState is Judge.
        /// A rectangle counts if it has at least 9 cells and is yellow, purple, aqua or white; each
        /// such colour sets bit (int)colour in mColorFlag. Because the bits are ORed, order and
        /// repeats make no difference. YELLOW 3, PURPLE 5, AQUA 6 and WHITE 7 give 8 + 32 + 64 +
        /// 128 = 232, so Ready is set on the call that supplies the last missing colour.
        /// </summary>
        public void CheckSecret(PartsColor _Color, int _RectSize)
        {
            if (mSecretState != SecretState.Judge) return;

            // 矩形が9マス未満
            if (_RectSize < 9) return;

            // Every other colour, including NULL and the SECRET values, falls through the switch
            // and leaves mColorFlag unchanged.
            switch (_Color)
            {
                case PartsColor.YELLOW:
                case PartsColor.PURPLE:
                case PartsColor.AQUA:
                case PartsColor.WHITE:
                    mColorFlag |= (1 << (int)_Color);

                    // 黄＋紫＋水＋白＝232
                    if (mColorFlag == 232)
                    {
                        // Ready is only a flag. The switch to the hidden script waits until Update
                        // reaches entry 4.
                        mSecretState = SecretState.Ready;
                    }
                    break;
            }
        }
    }
}
