namespace JewelryMaster
{
    /// <summary>
    /// The scenes that Global.nextSceneID switches between.
    /// </summary>
    public enum SceneID
    {
        NONE,
        TITLE,
        MAIN_MENU,
        GAME,
        REPLAY,
        RECORD,
        MANUAL,
        SCREEN_SAVER,
    }
}
