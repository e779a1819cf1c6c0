/*
 * Drives one character's story scenario on top of ScenarioBase. The constructor fills the base
 * class's control and dialogue lists and picks the opening portrait, and LoadContent loads the
 * background plus one texture per CharaID. Update moves to each dialogue entry once the game level
 * reaches that entry's level. A hidden route runs alongside: CheckSecret follows which single
 * color each clear removes, and when the full color sequence is done it marks the secret Ready. On
 * reaching the third dialogue entry, Update either jumps into the hidden half of the list,
 * recolors the background and sets the secret-scenario flag in the shared game parameters, or
 * disables the secret for the rest of play.
 */
namespace JewelryMaster
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;

    public class ScenarioAnotherMain : ScenarioBase
    {
        /// <summary>
        /// Color that the next matching clear must remove for the hidden sequence to advance; any
        /// mismatch resets it to RED, and it stops changing once the sequence completes.
        /// </summary>
        private PartsColor mNextColor;

        public ScenarioAnotherMain(BgBase _Bg) : base(_Bg)
        {
            this.mNextColor = PartsColor.RED;
            // Three control entries are registered here; the secret branch in Update sets
            // mScenarioCtrlIdx to the count of this list, which puts it past every entry.
            base.mScenarioCtrl.Add(new ScenarioCtrl(200, 0x960, 0x898));
            base.mScenarioCtrl.Add(new ScenarioCtrl(700, 0x122a, 0xf6e));
            base.mScenarioCtrl.Add(new ScenarioCtrl(0x3e7, 0x1770, 0x1388));
            // Each ScenarioData entry begins with the level that Update compares against
            // Global.mGameParam.mLevel before acting on it, followed by either one message or a
            // Good/Normal/Bad triple, each with its own portrait and balloon type.
            if (Global.mJapanese)
            {
                // Indices 0 to 10 are the main route in rising level order; index 2, the entry at
                // level 200, is where Update chooses between this route and the hidden one.
                base.mScenarioData.Add(new ScenarioData(0, MessageList.Scenario.Another_Main01_Common, CharaID.c01_00, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(100, MessageList.Scenario.Another_Main02_Common, CharaID.c01_00, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(200, MessageList.Scenario.Another_Main03_Good, CharaID.c01_01, BalloonType.NORMAL, MessageList.Scenario.Another_Main03_Normal, CharaID.c01_00, BalloonType.NORMAL, MessageList.Scenario.Another_Main03_Bad, CharaID.c01_02, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(300, MessageList.Scenario.Another_Main04_Good, CharaID.c01_04, BalloonType.NORMAL, MessageList.Scenario.Another_Main04_Normal, CharaID.c01_00, BalloonType.NORMAL, MessageList.Scenario.Another_Main04_Bad, CharaID.c01_00, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(400, MessageList.Scenario.Another_Main05_Good, CharaID.c01_01, BalloonType.NORMAL, MessageList.Scenario.Another_Main05_Normal, CharaID.c01_04, BalloonType.NORMAL, MessageList.Scenario.Another_Main05_Bad, CharaID.c01_00, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(500, MessageList.Scenario.Another_Main06_Good, CharaID.c01_05, BalloonType.NORMAL, MessageList.Scenario.Another_Main06_Normal, CharaID.c01_00, BalloonType.NORMAL, MessageList.Scenario.Another_Main06_Bad, CharaID.c01_02, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(600, MessageList.Scenario.Another_Main07_Common, CharaID.c01_00, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(700, MessageList.Scenario.Another_Main08_Good, CharaID.c01_01, BalloonType.NORMAL, MessageList.Scenario.Another_Main08_Normal, CharaID.c01_00, BalloonType.NORMAL, MessageList.Scenario.Another_Main08_Bad, CharaID.c01_02, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(800, MessageList.Scenario.Another_Main09_Good, CharaID.c01_03, BalloonType.NORMAL, MessageList.Scenario.Another_Main09_Normal, CharaID.c01_00, BalloonType.NORMAL, MessageList.Scenario.Another_Main09_Bad, CharaID.c01_02, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(0x384, MessageList.Scenario.Another_Main10_Common, CharaID.c01_00, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(0x3e7, MessageList.Scenario.Another_Main11_Good, CharaID.c01_01, BalloonType.NORMAL, MessageList.Scenario.Another_Main11_Normal, CharaID.c01_00, BalloonType.NORMAL, MessageList.Scenario.Another_Main11_Bad, CharaID.c01_04, BalloonType.NORMAL));
                // From index 11 on is the hidden route, one entry per main-route level starting at
                // 200; Update jumps directly to index 11, so the count and order of the entries
                // above must not change.
                base.mScenarioData.Add(new ScenarioData(200, MessageList.Scenario.Another_Main03_Hidden, CharaID.c01_02, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(300, MessageList.Scenario.Another_Main04_Hidden, CharaID.c01_00, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(400, MessageList.Scenario.Another_Main05_Hidden, CharaID.c01_01, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(500, MessageList.Scenario.Another_Main06_Hidden, CharaID.c01_01, BalloonType.LOUD));
                base.mScenarioData.Add(new ScenarioData(600, MessageList.Scenario.Another_Main07_Hidden, CharaID.c01_01, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(700, MessageList.Scenario.Another_Main08_Hidden, CharaID.c01_03, BalloonType.LOUD));
                base.mScenarioData.Add(new ScenarioData(800, MessageList.Scenario.Another_Main09_Hidden, CharaID.c01_03, BalloonType.LOUD));
                base.mScenarioData.Add(new ScenarioData(0x384, MessageList.Scenario.Another_Main10_Hidden, CharaID.c01_01, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(0x3e7, MessageList.Scenario.Another_Main11_Hidden, CharaID.c01_01, BalloonType.NORMAL));
            }
            else
            {
                // Same layout as the branch above: main route at indices 0 to 10 and hidden route
                // from index 11, which the hard-coded index in Update relies on.
                base.mScenarioData.Add(new ScenarioData(0, MessageList.Scenario.Another_Main01_Common, CharaID.c01_00, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(100, MessageList.Scenario.Another_Main02_Common, CharaID.c01_00, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(200, MessageList.Scenario.Another_Main03_Good, CharaID.c01_01, BalloonType.NORMAL, MessageList.Scenario.Another_Main03_Normal, CharaID.c01_00, BalloonType.NORMAL, MessageList.Scenario.Another_Main03_Bad, CharaID.c01_02, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(300, MessageList.Scenario.Another_Main04_Good, CharaID.c01_04, BalloonType.NORMAL, MessageList.Scenario.Another_Main04_Normal, CharaID.c01_00, BalloonType.NORMAL, MessageList.Scenario.Another_Main04_Bad, CharaID.c01_00, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(400, MessageList.Scenario.Another_Main05_Good, CharaID.c01_01, BalloonType.NORMAL, MessageList.Scenario.Another_Main05_Normal, CharaID.c01_04, BalloonType.NORMAL, MessageList.Scenario.Another_Main05_Bad, CharaID.c01_00, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(500, MessageList.Scenario.Another_Main06_Good, CharaID.c01_05, BalloonType.NORMAL, MessageList.Scenario.Another_Main06_Normal, CharaID.c01_00, BalloonType.NORMAL, MessageList.Scenario.Another_Main06_Bad, CharaID.c01_02, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(600, MessageList.Scenario.Another_Main07_Common, CharaID.c01_00, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(700, MessageList.Scenario.Another_Main08_Good, CharaID.c01_01, BalloonType.NORMAL, MessageList.Scenario.Another_Main08_Normal, CharaID.c01_00, BalloonType.NORMAL, MessageList.Scenario.Another_Main08_Bad, CharaID.c01_02, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(800, MessageList.Scenario.Another_Main09_Good, CharaID.c01_03, BalloonType.NORMAL, MessageList.Scenario.Another_Main09_Normal, CharaID.c01_00, BalloonType.NORMAL, MessageList.Scenario.Another_Main09_Bad, CharaID.c01_02, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(0x384, MessageList.Scenario.Another_Main10_Common, CharaID.c01_00, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(0x3e7, MessageList.Scenario.Another_Main11_Good, CharaID.c01_01, BalloonType.NORMAL, MessageList.Scenario.Another_Main11_Normal, CharaID.c01_00, BalloonType.NORMAL, MessageList.Scenario.Another_Main11_Bad, CharaID.c01_04, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(200, MessageList.Scenario.Another_Main03_Hidden, CharaID.c01_02, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(300, MessageList.Scenario.Another_Main04_Hidden, CharaID.c01_00, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(400, MessageList.Scenario.Another_Main05_Hidden, CharaID.c01_01, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(500, MessageList.Scenario.Another_Main06_Hidden, CharaID.c01_01, BalloonType.LOUD));
                base.mScenarioData.Add(new ScenarioData(600, MessageList.Scenario.Another_Main07_Hidden, CharaID.c01_01, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(700, MessageList.Scenario.Another_Main08_Hidden, CharaID.c01_03, BalloonType.LOUD));
                base.mScenarioData.Add(new ScenarioData(800, MessageList.Scenario.Another_Main09_Hidden, CharaID.c01_03, BalloonType.LOUD));
                base.mScenarioData.Add(new ScenarioData(0x384, MessageList.Scenario.Another_Main10_Hidden, CharaID.c01_01, BalloonType.NORMAL));
                base.mScenarioData.Add(new ScenarioData(0x3e7, MessageList.Scenario.Another_Main11_Hidden, CharaID.c01_01, BalloonType.NORMAL));
            }
            // Opens with the c01_00 portrait.
            base.ChangeOrder(null, CharaID.c01_00, null);
            // CheckSecret tracks colors only in Judge state, so the color sequence can be entered
            // from the very start of play.
            base.mSecretState = SecretState.Judge;
        }

        /// <summary>
        /// _DeleteColor is a bit mask with one bit per PartsColor, so it matches only when the
        /// expected color's bit is the only bit set; a clear that removes two colors at once never
        /// advances the sequence.
        /// </summary>
        public void CheckSecret(int _DeleteColor)
        {
            if (base.mSecretState == SecretState.Judge)
            {
                if (_DeleteColor == (1 << ((int) this.mNextColor)))
                {
                    // The required order is RED, GREEN, BLUE, AQUA, YELLOW, PURPLE, WHITE.
                    // Clearing WHITE when it is expected sets the state to Ready, and after that
                    // this method does nothing because the state is no longer Judge.
                    switch (this.mNextColor)
                    {
                        case PartsColor.RED:
                            this.mNextColor = PartsColor.GREEN;
                            break;

                        case PartsColor.YELLOW:
                            this.mNextColor = PartsColor.PURPLE;
                            break;

                        case PartsColor.GREEN:
                            this.mNextColor = PartsColor.BLUE;
                            break;

                        case PartsColor.BLUE:
                            this.mNextColor = PartsColor.AQUA;
                            break;

                        case PartsColor.AQUA:
                            this.mNextColor = PartsColor.YELLOW;
                            break;

                        case PartsColor.PURPLE:
                            this.mNextColor = PartsColor.WHITE;
                            break;

                        case PartsColor.WHITE:
                            base.mSecretState = SecretState.Ready;
                            break;
                    }
                }
                else
                {
                    // Any other clear restarts at RED, and the clear that broke the sequence does
                    // not count: with GREEN expected, clearing RED leaves RED expected, so RED
                    // must be cleared again.
                    this.mNextColor = PartsColor.RED;
                }
            }
        }

        /// <summary>
        /// The base transition runs first, then only SUB1 changes the portrait, to c01_10; every
        /// other scenario keeps the order left by the base call.
        /// </summary>
        public override void ChangeNextScenario(ScenarioID _NextScenario)
        {
            base.ChangeNextScenario(_NextScenario);
            switch (_NextScenario)
            {
                case ScenarioID.SUB1:
                    base.ChangeOrder(null, CharaID.c01_10, null);
                    break;
            }
        }

        /// <summary>
        /// The c01_01 portrait is set after the base call, so it replaces any order the base call
        /// set for the ending.
        /// </summary>
        public override void GotoEnding()
        {
            base.GotoEnding();
            base.ChangeOrder(null, CharaID.c01_01, null);
        }

        /// <summary>
        /// Character textures are appended in the same order the CharaID members are declared,
        /// c01_00 through c01_10, so adding a portrait means adding it in both places in the same
        /// position.
        /// </summary>
        public override void LoadContent(Game game)
        {
            base.LoadContent(game);
            base.mBgTex = game.Content.Load<Texture2D>("Image/CHARACTER/charaBG/chrabg06");
            base.mCharTex.Add(game.Content.Load<Texture2D>("Image/CHARACTER/noz_1/c01_00"));
            base.mCharTex.Add(game.Content.Load<Texture2D>("Image/CHARACTER/noz_1/c01_01"));
            base.mCharTex.Add(game.Content.Load<Texture2D>("Image/CHARACTER/noz_1/c01_02"));
            base.mCharTex.Add(game.Content.Load<Texture2D>("Image/CHARACTER/noz_1/c01_03"));
            base.mCharTex.Add(game.Content.Load<Texture2D>("Image/CHARACTER/noz_1/c01_04"));
            base.mCharTex.Add(game.Content.Load<Texture2D>("Image/CHARACTER/noz_1/c01_05"));
            base.mCharTex.Add(game.Content.Load<Texture2D>("Image/CHARACTER/noz_1/c01_10"));
        }

        /// <summary>
        /// Scenario logic runs only when mMove is set and the level has reached the current entry's
        /// level; on those frames the branch and scenario change happen before base.Update.
        /// </summary>
        public override void Update()
        {
            if (base.mMove && (Global.mGameParam.mLevel >= base.mScenarioData[base.mScenarioDataIdx].mLevel))
            {
                // The third entry is the decision point: if the color sequence finished before the
                // level reached it, play switches to the hidden route; otherwise the state becomes
                // Disable, and since CheckSecret acts only in Judge, the secret can no longer be
                // reached.
                if (base.mScenarioDataIdx == 2)
                {
                    if (base.mSecretState == SecretState.Ready)
                    {
                        // Moving the control index past every control entry and the data index to
                        // 11, the hidden-route entry for level 200, means ScenarioBranch and
                        // ChangeScenario below handle that entry in place of the main-route one.
                        base.mScenarioCtrlIdx = base.mScenarioCtrl.Count;
                        base.mScenarioDataIdx = 11;
                        // When mBgComponent is null, only the background recolor is skipped; the
                        // flag and state change still happen.
                        if (base.mBgComponent != null)
                        {
                            base.mBgComponent.mBgColor = BgBase.BgColor.SECRET;
                        }
                        Global.mGameParam.mSecretScenario = true;
                        base.mSecretState = SecretState.Enable;
                    }
                    else
                    {
                        base.mSecretState = SecretState.Disable;
                    }
                }
                base.ScenarioBranch();
                base.ChangeScenario();
            }
            base.Update();
        }

        /// <summary>
        /// Portrait identifiers, declared in the same order as the textures loaded in LoadContent.
        /// </summary>
        protected enum CharaID
        {
            c01_00,
            c01_01,
            c01_02,
            c01_03,
            c01_04,
            c01_05,
            c01_10
        }
    }
}
