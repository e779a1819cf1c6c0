/*
 * The probe subclasses expose what a scenario chose, its mood and its next message, so the tests
 * can drive scenarios directly. PlayTo sets levels in Global.mGameParam around Start and Update.
 * CheckSecret feeds cleared colours that move the hidden route through Judge, Ready and then
 * Enable or Disable. GoodWillTests covers good-will raises, penalties and bounds, and the story
 * table that ChoiceScenario follows.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace JewelryMaster.Tests
{
    /// <summary>
    /// Reads what a scenario has chosen: its mood and the message it shows next.
    /// </summary>
    class NormalMainProbe : ScenarioNormalMain
    {
        public NormalMainProbe(BgBase _Bg) : base(_Bg) { }
        public GoodWillCtrl.Humor Humor { get { return mHumor; } }
        public object Message { get { return mMessage.mNextObj; } }
    }

    class HardMainProbe : ScenarioHardMain
    {
        public HardMainProbe(BgBase _Bg) : base(_Bg) { }
        public object Message { get { return mMessage.mNextObj; } }
    }

    class AnotherMainProbe : ScenarioAnotherMain
    {
        public AnotherMainProbe(BgBase _Bg) : base(_Bg) { }
        public object Message { get { return mMessage.mNextObj; } }
    }

    class HardSub1Probe : ScenarioHardSub1
    {
        public HardSub1Probe(BgBase _Bg) : base(_Bg) { }
        public GoodWillCtrl.Humor Humor { get { return mHumor; } }
    }

    public class ScenarioTests
    {
        /// <summary>
        /// Scenarios are built on this background, and the tests read its mBgColor to see the
        /// colour a scenario set.
        /// </summary>
        private readonly BgBase mBg = new BG_Normal(new Game());

        public ScenarioTests()
        {
            Global.mJapanese = false;
            Global.mMode = GameMode.NORMAL;
            Global.mGameParam = new GameParameter();
        }

        /// <summary>
        /// Plays the scenario from level 0 up to _Level, one story step an update.
        /// </summary>
        private static void PlayTo(ScenarioBase _Scenario, int _Level, int _Steps)
        {
            // Start runs at level 0, so the first message is the level-0 one. The level then jumps
            // to the target, and each Update moves one step. Reaching level 200 therefore takes 2
            // steps: 0 to 100, then 100 to 200.
            Global.mGameParam.mLevel = 0;
            _Scenario.Start();
            Global.mGameParam.mLevel = _Level;
            for (int i = 0; i < _Steps; i++)
            {
                _Scenario.Update();
            }
        }

        [Fact]
        public void TheLevelMovesTheStoryToItsNextMessage()
        {
            NormalMainProbe scenario = new NormalMainProbe(mBg);
            PlayTo(scenario, 0, 0);
            Assert.Equal(MessageList.Scenario.Normal_Main01_Common, scenario.Message);
            Assert.Equal("Normal_Main01_Common", scenario.Message);

            // Level 99 keeps the first message and level 100 moves to the second, so the step
            // border is exactly 100.
            Global.mGameParam.mLevel = 99;
            scenario.Update();
            Assert.Equal("Normal_Main01_Common", scenario.Message);
            Global.mGameParam.mLevel = 100;
            scenario.Update();
            Assert.Equal("Normal_Main02_Common", scenario.Message);
        }

        /// <summary>
        /// The mood borders lie between 2300 and 2400 and between 2400 and 2600, and each mood also
        /// sets its own background colour.
        /// </summary>
        [Theory]
        [InlineData(2300, GoodWillCtrl.Humor.Bad, "Normal_Main03_Bad", BgBase.BgColor.BAD)]
        [InlineData(2400, GoodWillCtrl.Humor.Normal, "Normal_Main03_Normal", BgBase.BgColor.NORMAL)]
        [InlineData(2600, GoodWillCtrl.Humor.Good, "Normal_Main03_Good", BgBase.BgColor.GOOD)]
        public void GoodWillAgainstTheBordersPicksTheMood(int _GoodWill, GoodWillCtrl.Humor _Humor, string _Message, BgBase.BgColor _Color)
        {
            NormalMainProbe scenario = new NormalMainProbe(mBg);
            // A red clear shuts the hidden route, so the level-200 message follows the mood alone.
            scenario.CheckSecret(PartsColor.RED);
            Global.mGameParam.mGoodWill = _GoodWill;
            PlayTo(scenario, 200, 2);
            Assert.Equal(_Humor, scenario.Humor);
            Assert.Equal(_Message, scenario.Message);
            Assert.Equal(_Color, mBg.mBgColor);
        }

        [Fact]
        public void WithoutABadBorderLowGoodWillIsNormal()
        {
            HardSub1Probe scenario = new HardSub1Probe(mBg);
            // Even zero good will gives the Normal mood in this scenario.
            Global.mGameParam.mGoodWill = 0;
            PlayTo(scenario, 300, 3);
            Assert.Equal(GoodWillCtrl.Humor.Normal, scenario.Humor);
        }

        [Fact]
        public void NormalHiddenRouteOpensWithoutPrimaryJewelsBefore200()
        {
            NormalMainProbe scenario = new NormalMainProbe(mBg);
            // Yellow is a mixed colour, so with no primary clear the route opens at level 200.
            // This sets the SECRET background and the hidden message.
            scenario.CheckSecret(PartsColor.YELLOW);
            PlayTo(scenario, 200, 2);
            Assert.Equal(ScenarioBase.SecretState.Enable, scenario.mSecretState);
            Assert.True(Global.mGameParam.mSecretScenario);
            Assert.Equal(BgBase.BgColor.SECRET, mBg.mBgColor);
            Assert.Equal("Normal_Main03_Hidden", scenario.Message);
        }

        [Fact]
        public void NormalHiddenRouteShutsOnABlueJewel()
        {
            NormalMainProbe scenario = new NormalMainProbe(mBg);
            scenario.CheckSecret(PartsColor.BLUE);
            PlayTo(scenario, 200, 2);
            Assert.Equal(ScenarioBase.SecretState.Disable, scenario.mSecretState);
            Assert.False(Global.mGameParam.mSecretScenario);
            // Once the route is Disable, a later yellow clear cannot open it again.
            scenario.CheckSecret(PartsColor.YELLOW);
            Assert.Equal(ScenarioBase.SecretState.Disable, scenario.mSecretState);
        }

        [Fact]
        public void HardHiddenRouteNeedsLargeClearsOfTheFourMixedColours()
        {
            HardMainProbe scenario = new HardMainProbe(mBg);
            // The second argument is the jewel count. Yellow, purple, aqua and white with 9 or
            // more each move the route on, while the red clear of 20 is not one of these colours
            // and does not reset it.
            scenario.CheckSecret(PartsColor.YELLOW, 9);
            scenario.CheckSecret(PartsColor.PURPLE, 12);
            scenario.CheckSecret(PartsColor.RED, 20);
            scenario.CheckSecret(PartsColor.AQUA, 9);
            Assert.Equal(ScenarioBase.SecretState.Judge, scenario.mSecretState);
            scenario.CheckSecret(PartsColor.WHITE, 9);
            Assert.Equal(ScenarioBase.SecretState.Ready, scenario.mSecretState);

            // Ready becomes Enable when level 400 is reached, which takes four steps from 0.
            PlayTo(scenario, 400, 4);
            Assert.Equal(ScenarioBase.SecretState.Enable, scenario.mSecretState);
            Assert.Equal("Hard_Main05_Hidden", scenario.Message);
        }

        [Fact]
        public void HardHiddenRouteIgnoresSmallClears()
        {
            HardMainProbe scenario = new HardMainProbe(mBg);
            scenario.CheckSecret(PartsColor.YELLOW, 9);
            scenario.CheckSecret(PartsColor.PURPLE, 9);
            scenario.CheckSecret(PartsColor.AQUA, 9);
            // White with 8 jewels is one short of the 9 used in the other test, so the route never
            // reaches Ready and closes at level 400.
            scenario.CheckSecret(PartsColor.WHITE, 8);
            PlayTo(scenario, 400, 4);
            Assert.Equal(ScenarioBase.SecretState.Disable, scenario.mSecretState);
            Assert.Equal("Hard_Main05_Common", scenario.Message);
        }

        /// <summary>
        /// Passes each colour as its own bit mask, 1 &lt;&lt; colour, to the CheckSecret overload
        /// that takes an int.
        /// </summary>
        private static void Clear(ScenarioAnotherMain _Scenario, params PartsColor[] _Colors)
        {
            foreach (PartsColor color in _Colors)
            {
                _Scenario.CheckSecret(1 << (int)color);
            }
        }

        [Fact]
        public void AnotherHiddenRouteNeedsTheColoursInOrder()
        {
            AnotherMainProbe scenario = new AnotherMainProbe(mBg);
            // All seven colours cleared once each in this order reach Ready before any level is
            // played.
            Clear(scenario, PartsColor.RED, PartsColor.GREEN, PartsColor.BLUE, PartsColor.AQUA, PartsColor.YELLOW, PartsColor.PURPLE, PartsColor.WHITE);
            Assert.Equal(ScenarioBase.SecretState.Ready, scenario.mSecretState);
            PlayTo(scenario, 200, 2);
            Assert.Equal("Another_Main03_Hidden", scenario.Message);
            Assert.Equal(BgBase.BgColor.SECRET, mBg.mBgColor);
        }

        [Fact]
        public void AnotherHiddenRouteStartsAgainOnAWrongOrMixedClear()
        {
            AnotherMainProbe scenario = new AnotherMainProbe(mBg);
            // AQUA before BLUE breaks the order, so the next run starting from BLUE never
            // completes and the state stays Judge.
            Clear(scenario, PartsColor.RED, PartsColor.GREEN, PartsColor.AQUA);
            Clear(scenario, PartsColor.BLUE, PartsColor.AQUA, PartsColor.YELLOW, PartsColor.PURPLE, PartsColor.WHITE);
            Assert.Equal(ScenarioBase.SecretState.Judge, scenario.mSecretState);
            // A single clear holding both red and green bits also breaks the order, so the green
            // after it does not carry the sequence on.
            scenario.CheckSecret((1 << (int)PartsColor.RED) | (1 << (int)PartsColor.GREEN));
            Clear(scenario, PartsColor.GREEN);
            Assert.Equal(ScenarioBase.SecretState.Judge, scenario.mSecretState);
            PlayTo(scenario, 200, 2);
            // The route is still not Ready when level 200 arrives, so it closes.
            Assert.Equal(ScenarioBase.SecretState.Disable, scenario.mSecretState);
        }
    }

    public class GoodWillTests
    {
        public GoodWillTests()
        {
            Global.mMode = GameMode.NORMAL;
            Global.mGameParam = new GameParameter();
            GoodWillCtrl.Init();
        }

        [Fact]
        public void RarerJewelsAndCombosRaiseMore()
        {
            // With the same count of 4, a white clear raises good will more than a red one, and
            // both raise it.
            GoodWillCtrl.JewelDelete(PartsColor.RED, 4);
            int primary = Global.mGameParam.mGoodWill;
            Global.mGameParam.mGoodWill = 0;
            GoodWillCtrl.JewelDelete(PartsColor.WHITE, 4);
            Assert.True(Global.mGameParam.mGoodWill > primary && primary > 0);

            Global.mGameParam.mGoodWill = 0;
            // A combo of 1 adds nothing, while a combo of 3 adds some good will.
            GoodWillCtrl.ComboBonus(1);
            Assert.Equal(0, Global.mGameParam.mGoodWill);
            GoodWillCtrl.ComboBonus(3);
            Assert.True(Global.mGameParam.mGoodWill > 0);
        }

        [Fact]
        public void PenaltiesLowerItAndItStaysWithinBounds()
        {
            Global.mGameParam.mGoodWill = 1000;
            // Penalty and GameOver take the same amount off 1000.
            GoodWillCtrl.Penalty();
            int afterPenalty = Global.mGameParam.mGoodWill;
            Global.mGameParam.mGoodWill = 1000;
            GoodWillCtrl.GameOver();
            Assert.Equal(afterPenalty, Global.mGameParam.mGoodWill);
            Assert.True(afterPenalty < 1000);

            // Time up to BORDER_TIME costs nothing, and 600 past it costs 10.
            GoodWillCtrl.TimePenalty(GoodWillCtrl.BORDER_TIME);
            Assert.Equal(afterPenalty, Global.mGameParam.mGoodWill);
            GoodWillCtrl.TimePenalty(GoodWillCtrl.BORDER_TIME + 600);
            Assert.Equal(afterPenalty - 10, Global.mGameParam.mGoodWill);

            // GameOver from 100 stops at 0, and GameClear from 9900 stops at GOOD_WILL_MAX.
            Global.mGameParam.mGoodWill = 100;
            GoodWillCtrl.GameOver();
            Assert.Equal(0, Global.mGameParam.mGoodWill);
            Global.mGameParam.mGoodWill = 9900;
            GoodWillCtrl.GameClear();
            Assert.Equal(GoodWillCtrl.GOOD_WILL_MAX, Global.mGameParam.mGoodWill);
        }

        /// <summary>
        /// Sets the mode, current scenario, hidden-route flag and good will, then starts a game. If
        /// _Clear is set it clears the game and then puts good will back, so ChoiceScenario sees
        /// exactly _GoodWill.
        /// </summary>
        private static ScenarioID Next(GameMode _Mode, ScenarioID _Now, bool _Clear, bool _Secret, int _GoodWill)
        {
            Global.mMode = _Mode;
            Global.mGameParam.mScenario = _Now;
            Global.mGameParam.mSecretScenario = _Secret;
            Global.mGameParam.mGoodWill = _GoodWill;
            GoodWillCtrl.GameStart();
            if (_Clear)
            {
                GoodWillCtrl.GameClear();
                Global.mGameParam.mGoodWill = _GoodWill;
            }
            return GoodWillCtrl.ChoiceScenario(false);
        }

        [Fact]
        public void ChoiceScenarioFollowsTheStoryTable()
        {
            // A cleared NORMAL MAIN game goes to SUB1 on the hidden route even at 0 good will, and
            // stays MAIN without the route even at 9999.
            Assert.Equal(ScenarioID.SUB1, Next(GameMode.NORMAL, ScenarioID.MAIN, true, true, 0));
            Assert.Equal(ScenarioID.MAIN, Next(GameMode.NORMAL, ScenarioID.MAIN, true, false, 9999));
            // An uncleared HARD game stays MAIN even with the hidden route.
            Assert.Equal(ScenarioID.MAIN, Next(GameMode.HARD, ScenarioID.MAIN, false, true, 0));
            // From HARD SUB1 the border is exactly 7200: 7200 goes on to SUB2, while 7199 goes
            // back to MAIN.
            Assert.Equal(ScenarioID.SUB2, Next(GameMode.HARD, ScenarioID.SUB1, true, false, 7200));
            Assert.Equal(ScenarioID.MAIN, Next(GameMode.HARD, ScenarioID.SUB1, true, false, 7199));
            // SUB2, and SUB1 in NORMAL and ANOTHER, all return to MAIN whatever the good will.
            Assert.Equal(ScenarioID.MAIN, Next(GameMode.HARD, ScenarioID.SUB2, true, false, 9999));
            Assert.Equal(ScenarioID.MAIN, Next(GameMode.NORMAL, ScenarioID.SUB1, true, false, 9999));
            Assert.Equal(ScenarioID.MAIN, Next(GameMode.ANOTHER, ScenarioID.SUB1, true, false, 9999));
        }

        [Fact]
        public void ATrialGameKeepsTheScenarioItStores()
        {
            // Next leaves SUB1 stored in mGameParam.mScenario. In trial mode ChoiceScenario(true)
            // returns that stored scenario, and in the full version it returns MAIN.
            Next(GameMode.NORMAL, ScenarioID.SUB1, true, false, 0);
            Assert.True(Guide.IsTrialMode);
            Assert.Equal(ScenarioID.SUB1, GoodWillCtrl.ChoiceScenario(true));
            Guide.IsTrialMode = false;
            try
            {
                Assert.Equal(ScenarioID.MAIN, GoodWillCtrl.ChoiceScenario(true));
            }
            finally
            {
                // Restores trial mode, which is PadScript's default, for later tests.
                Guide.IsTrialMode = true;
            }
        }
    }
}
