/*
 * Defines the kinds and colours of stage pieces, the per-piece record that carries them, and the
 * display colours for the ordinary piece colours.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace JewelryMaster
{
    public enum PartsType
    {
        RING = 0,
        BROOCH1,
        BROOCH2,
        TIARA1,
        TIARA2,
        EARRING,
        NECKLACE,
        POTTERY1,
        POTTERY2,
        POTTERY1X,

        KATA,
        /// <summary>
        /// PART_MAX is 11, and the types listed after it take values above 11.
        /// </summary>
        PART_MAX,

        SECRET_A,
        SECRET_B,
        RING_ANIM,
        BROOCH1_ANIM,
        BROOCH2_ANIM,
        PotSet_ANIM,
        BLANK,
        JEWEL,
        STONE,
        WALL,
    };

    /// <summary>
    /// The ordinals are used elsewhere: CheckSecret turns YELLOW 3, PURPLE 5, AQUA 6 and WHITE 7
    /// into bit positions.
    /// </summary>
    public enum PartsColor
    {
        NULL = -1,
        BLACK = 0,
        RED,
        GREEN,
        YELLOW,
        BLUE,
        PURPLE,
        AQUA,
        WHITE,
        SIEGE,
        SUPER,
        SECRET_CARVE,
        SECRET_FILL,
        SECRET_YELLOW_GREEN,
        PART_MAX,

    };

    public struct SParts
    {
        public PartsType mType;
        public PartsColor mColor;
        public PartsUnion mUnion;
        /// <summary>
        /// SSiege is a class, so copying an SParts copies the reference, and both copies share one
        /// SSiege object.
        /// </summary>
        public SSiege mSiege;
        public bool mDelete;
        /// <summary>
        /// Ten entries in PartsColor order, from BLACK (0) to SUPER (9). NULL and the SECRET
        /// colours have no entry.
        /// </summary>
        public static readonly Color[] ColorList =
        {
            //黒
            Color.Gray,
            //赤
            Color.Red,
            //緑
            Color.Lime,
            //黄色
            Color.Yellow,
            //青
            Color.Blue,
            //紫
            Color.Magenta,
            //水
            Color.Aqua,
            //白
            Color.White,
            //包囲
            Color.Orange,
            //第２形態
            Color.White,
        };
    };
    public class SSiege
    {
        public bool mMerge;
        public PartsColor mColor;
    };
}
