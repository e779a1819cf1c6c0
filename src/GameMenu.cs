namespace JewelryMaster
{
    /// <summary>
    /// The main menu's entries. The pause menu uses the first two as CONTINUE and RETIRE.
    /// </summary>
    public enum GameMenu
    {
        MAIN_GAME,
        MAIN_RECORD,
        MAIN_REPLAY,
        MAIN_MANUAL,
        MAIN_SCREEN_SAVER,
    }
}
