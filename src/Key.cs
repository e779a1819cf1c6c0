using System;

namespace JewelryMaster
{
    /// <summary>
    /// Which controls move the piece: the direction pad, the left stick, or both.
    /// </summary>
    [Flags]
    public enum Key
    {
        APL_PAD = 1 << 0,
        APL_STICK = 1 << 1,
    }
}
