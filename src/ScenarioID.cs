namespace JewelryMaster
{
    /// <summary>
    /// A mode's main story and its side stories.
    /// </summary>
    public enum ScenarioID
    {
        MAIN,
        SUB1,
        SUB2,
    }
}
