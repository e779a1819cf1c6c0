namespace JewelryMaster
{
    /// <summary>
    /// The three modes, in the order that indexes SaveData's per-mode arrays.
    /// </summary>
    public enum GameMode
    {
        NORMAL,
        HARD,
        ANOTHER,
    }
}
