using System;

namespace JewelryMaster
{
    /// <summary>
    /// The directions in which a jewel touches a jewel of its own colour.
    /// </summary>
    [Flags]
    public enum PartsUnion
    {
        NONE = 0,
        UP = 1 << 0,
        DOWN = 1 << 1,
        LEFT = 1 << 2,
        RIGHT = 1 << 3,
    }
}
