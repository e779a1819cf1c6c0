namespace JewelryMaster
{
    /// <summary>
    /// Debug switches. Nothing in the program toggles them: the debug pause and single step are
    /// off, backgrounds are shown, and no debug output is drawn.
    /// </summary>
    static class Debug
    {
        public enum DebugOutput
        {
            NONE = 0,
            SCORE = 1 << 0,
        }

        public static bool mPause = false;
        public static bool mStep = false;
        public static bool mBgVisible = true;
        public static int mDebugOutput = 0;
    }
}
