namespace JewelryMaster
{
    /// <summary>
    /// SceneGame's states. SceneGame compares them with &lt; and &gt;=, so the order matters: play
    /// runs from READY to WAIT, and every state drawn with the field comes before PAUSE.
    /// </summary>
    public enum GameState
    {
        PRE_LOAD,
        MODE_SELECT,
        RULE_SELECT,
        GAME_INIT,
        PRE_SAVE,
        READY,
        BLOCK_BIRTH,
        BLOCK_MOVE,
        PARTS_FALL,
        JEWEL_MERGE_CHECK,
        JEWEL_MERGE_WAIT,
        JEWEL_SIEGE_CHECK,
        JEWEL_SIEGE_WAIT,
        JEWEL_DELETE_CHECK,
        JEWEL_DELETE_WAIT,
        STONE_DELETE_CHECK,
        STONE_DELETE_WAIT,
        WAIT,
        GAME_OVER_1,
        GAME_OVER_2,
        GAME_OVER_3,
        GAME_CLEAR_1,
        GAME_CLEAR_2,
        GAME_CLEAR_3,
        GAME_CLEAR_F,
        GAME_CLEAR_4,
        GAME_CLEAR_5,
        NOW_SAVING,
        EXIT,
        PAUSE,
        SCREEN_SAVER,
    }
}
