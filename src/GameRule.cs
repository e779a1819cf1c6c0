using System;

namespace JewelryMaster
{
    /// <summary>
    /// Optional rule bits; SP3 is the standard rules with none of them.
    /// </summary>
    [Flags]
    public enum GameRule
    {
        SP3 = 0,
        QUICK_DEL = 1 << 1,
        UNION = 1 << 2,
    }
}
