using System;
using Microsoft.Xna.Framework.GamerServices;

namespace JewelryMaster
{
    /// <summary>
    /// Good will (Global.mGameParam.mGoodWill): earned by play, kept within 0..9999 and carried
    /// from game to game per mode through SaveData.mGoodWill, so the story's lines improve as the
    /// player keeps playing well. It also picks the scenario that the mode's next game plays.
    /// </summary>
    public static class GoodWillCtrl
    {
        public enum Humor
        {
            Good,
            Normal,
            Bad,
        }

        private enum Result
        {
            NONE,
            OVER,
            CLEAR,
        }

        public const int GOOD_WILL_MAX = 9999;
        // Lost at game over, and taken before play so that quitting cannot avoid it.
        public const int GAME_OVER_PENALTY = 500;
        public const int GAME_CLEAR_BONUS = 1500;
        // Three minutes at 60 frames a second: a hundred levels that take longer cost good will.
        public const int BORDER_TIME = 60 * 60 * 3;
        // ScenarioHardSub1's last Good border: a clear above it opens HARD's second side story.
        public const int HARD_SUB2_BORDER = 7200;

        private static Result mResult;

        public static void Init()
        {
            mResult = Result.NONE;
        }

        public static void GameStart()
        {
            mResult = Result.NONE;
        }

        /// <summary>
        /// Rarer colours are worth more: 2 a primary jewel, 5 a mixed one, 10 a white one.
        /// </summary>
        public static void JewelDelete(PartsColor _Color, int _Count)
        {
            int rate;
            switch (_Color)
            {
                case PartsColor.YELLOW:
                case PartsColor.PURPLE:
                case PartsColor.AQUA:
                    rate = 5;
                    break;
                case PartsColor.WHITE:
                    rate = 10;
                    break;
                default:
                    rate = 2;
                    break;
            }
            Add(rate * _Count);
        }

        /// <summary>
        /// A combo of two or more raises good will by 20 for each step past the first.
        /// </summary>
        public static void ComboBonus(int _Combo)
        {
            if (_Combo >= 2)
            {
                Add((_Combo - 1) * 20);
            }
        }

        /// <summary>
        /// _Time is the frames that the last hundred levels took; each second past BORDER_TIME
        /// costs one.
        /// </summary>
        public static void TimePenalty(int _Time)
        {
            if (_Time > BORDER_TIME)
            {
                Add(-(_Time - BORDER_TIME) / 60);
            }
        }

        public static void Penalty()
        {
            Add(-GAME_OVER_PENALTY);
        }

        public static void GameOver()
        {
            Add(-GAME_OVER_PENALTY);
            mResult = Result.OVER;
        }

        public static void GameClear()
        {
            Add(GAME_CLEAR_BONUS);
            mResult = Result.CLEAR;
        }

        /// <summary>
        /// The scenario that the mode's next game plays. _Store is true where the caller stores
        /// the result; a trial game then keeps the current scenario.
        /// </summary>
        public static ScenarioID ChoiceScenario(bool _Store)
        {
            ScenarioID now = Global.mGameParam.mScenario;
            if (_Store && Guide.IsTrialMode)
            {
                return now;
            }
            bool clear = (mResult == Result.CLEAR);
            switch (now)
            {
                case ScenarioID.MAIN:
                    return (clear && Global.mGameParam.mSecretScenario) ? ScenarioID.SUB1 : ScenarioID.MAIN;
                case ScenarioID.SUB1:
                    if (Global.mMode == GameMode.HARD && clear && Global.mGameParam.mGoodWill >= HARD_SUB2_BORDER)
                    {
                        return ScenarioID.SUB2;
                    }
                    return ScenarioID.MAIN;
                default:
                    return ScenarioID.MAIN;
            }
        }

        private static void Add(int _Value)
        {
            Global.mGameParam.mGoodWill = Math.Max(0, Math.Min(GOOD_WILL_MAX, Global.mGameParam.mGoodWill + _Value));
        }
    }
}
