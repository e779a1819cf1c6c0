/*
 * Static scoring helpers that add points directly to Global.mGameParam.mScore for chains, jewel
 * clears and stone lines. When the SCORE debug output flag is set, they also post a breakdown of
 * each award to Global.mDebugMsg.
 */
namespace JewelryMaster
{
    internal class ScoreCtrl
    {
        /// <summary>
        /// Each table is indexed by chain length, jewel count, level divided by 100, or rectangle
        /// size, and any index past the end uses the last value. The rate tables hold tenths, so 10
        /// means a 1.0x multiplier.
        /// </summary>
        private static readonly int[] ChainBonus = new int[] { 0, 0, 1000, 3000, 5000, 7000, 10000 };
        private static readonly int[] CountBonus = new int[] { 
            10, 10, 10, 10, 10, 10, 11, 11, 11, 12, 12, 12, 13, 13, 13, 14, 14, 14, 15, 15, 15, 16, 16, 16, 
            17, 17, 17, 18, 18, 18, 19, 19, 19, 19, 19, 19, 20, 20, 20, 20, 20, 20, 
            20, 20, 20, 20, 20, 20, 20, 20, 20
         };
        private static readonly int[] LevelBonus = new int[] { 10, 10, 10, 10, 10, 10, 10, 10, 10, 10 };
        private static readonly int[] RectBonus = new int[] { 
            10, 10, 10, 10, 12, 12, 12, 12, 12, 13, 13, 13, 15, 15, 15, 15, 16, 17, 17, 17, 18, 18, 18, 18, 
            19, 19, 19, 19, 19, 19, 20, 20, 20, 20, 20, 20, 20
         };

        /// <summary>
        /// Chains of 0 or 1 add nothing, 2 adds 1000, and 6 or longer is capped at 10000.
        /// </summary>
        public static void Chain(int _Chain)
        {
            int bonus = 0;
            if (_Chain < ChainBonus.Length)
            {
                bonus = ChainBonus[_Chain];
            }
            else
            {
                bonus = ChainBonus[ChainBonus.Length - 1];
            }
            Global.mGameParam.mScore += bonus;
            if ((((Debug.DebugOutput) Debug.mDebugOutput) & Debug.DebugOutput.SCORE) > Debug.DebugOutput.NONE)
            {
                // Chains below 2 add nothing and are left out of the log.
                if (bonus > 0)
                {
                    Global.mDebugMsg.AddMsg(string.Format("{0}連鎖:{1}", _Chain, bonus));
                }
            }
        }

        public static void DeleteJewel(PartsColor _Color, int _Count, int _RectSize)
        {
            // Colors that are not listed in the switch keep this default of 100.
            int colorScore = 100;
            int rectRate = 0;
            int countRate = 0;
            int levelRate = 0;
            int score = 0;
            switch (_Color)
            {
                case PartsColor.RED:
                case PartsColor.GREEN:
                case PartsColor.BLUE:
                {
                    colorScore = 100;
                    break;
                }
                case PartsColor.YELLOW:
                case PartsColor.PURPLE:
                case PartsColor.AQUA:
                {
                    colorScore = 200;
                    break;
                }
                case PartsColor.WHITE:
                {
                    colorScore = 500;
                    break;
                }
            }
            if (_RectSize < RectBonus.Length)
            {
                rectRate = RectBonus[_RectSize];
            }
            else
            {
                rectRate = RectBonus[RectBonus.Length - 1];
            }
            if (_Count < CountBonus.Length)
            {
                countRate = CountBonus[_Count];
            }
            else
            {
                countRate = CountBonus[CountBonus.Length - 1];
            }
            // Every LevelBonus entry is 10, so the level factor is 1.0 at any level; levels of
            // 1000 and above use the last entry.
            if ((Global.mGameParam.mLevel / 100) < LevelBonus.Length)
            {
                levelRate = LevelBonus[Global.mGameParam.mLevel / 100];
            }
            else
            {
                levelRate = LevelBonus[LevelBonus.Length - 1];
            }
            // Both rate factors are in tenths, so dividing by 100 removes that scaling, and
            // integer division truncates. Example: YELLOW, 6 jewels, rectangle size 4 gives 200 ×
            // 6 × (12 + 11) × 10 / 100 = 2760, which is 200 × 6 × 2.3 × 1.0.
            score = (((colorScore * _Count) * (rectRate + countRate)) * levelRate) / 100;
            Global.mGameParam.mScore += score;
            if ((((Debug.DebugOutput) Debug.mDebugOutput) & Debug.DebugOutput.SCORE) > Debug.DebugOutput.NONE)
            {
                Global.mDebugMsg.AddMsg(string.Format("宝石消去:{0}{1}個({2})", _Color, _Count, _RectSize));
                // Rates are divided by 10 here so they show as multipliers.
                Global.mDebugMsg.AddMsg(string.Format("{0}×{1}×({2}＋{3})×{4}＝{5}", colorScore, _Count, rectRate / 10f, countRate / 10f, levelRate / 10f, score));
            }
        }

        /// <summary>
        /// Each stone line is worth a flat 100 points, with no table lookup and no level factor.
        /// </summary>
        public static void DeleteStone(int _Count)
        {
            int score = _Count * 100;
            Global.mGameParam.mScore += score;
            if ((((Debug.DebugOutput) Debug.mDebugOutput) & Debug.DebugOutput.SCORE) > Debug.DebugOutput.NONE)
            {
                Global.mDebugMsg.AddMsg(string.Format("ストーン{0}ライン:{1}", _Count, score));
            }
        }
    }
}
