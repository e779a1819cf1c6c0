using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JewelryMaster
{
    /// <summary>
    /// The well, indexed [y, x]: rows 0 to 19 are the well and row 20 the floor; columns 0 and 10
    /// are the walls, so columns 1 to 9 play. Jewels that stones, walls and the floor close in are
    /// besieged: a group of one colour is deleted, a group of several colours merges into the OR of
    /// its colours (the colours are RGB bits, RED | GREEN = YELLOW ... up to WHITE).
    /// </summary>
    public class Field
    {
        public const int WIDTH = 11;
        public const int HEIGHT = 21;

        public SParts[,] mParts = new SParts[HEIGHT, WIDTH];
        public int mPartsNum;
        // Bit (1 << colour) for each colour to delete.
        public int mDeleteColor;
        // The enclosed one-colour groups, as lists of their cells.
        public List<List<Point>> mDeleteList = new List<List<Point>>();
        // The sieges of the groups that merge.
        public List<SSiege> mSiegeList = new List<SSiege>();
        // The siege of the cells that the top of the well reaches.
        public SSiege mMergeNone = new SSiege { mMerge = false, mColor = PartsColor.NULL };

        public Field(Game game)
        {
        }

        public void Initialize()
        {
            ClearField();
        }

        public void ClearField()
        {
            for (int y = 0; y < HEIGHT; y++)
            {
                for (int x = 0; x < WIDTH; x++)
                {
                    SParts parts = new SParts();
                    parts.mType = (x == 0 || x == WIDTH - 1 || y == HEIGHT - 1) ? PartsType.WALL : PartsType.BLANK;
                    parts.mColor = PartsColor.BLACK;
                    parts.mUnion = PartsUnion.NONE;
                    mParts[y, x] = parts;
                }
            }
            mPartsNum = 0;
            mDeleteColor = 0;
            mDeleteList.Clear();
            mSiegeList.Clear();
        }

        private static bool IsPart(PartsType _Type)
        {
            return _Type == PartsType.JEWEL || _Type == PartsType.STONE;
        }

        /// <summary>
        /// Every jewel or stone with a blank cell under it drops one row. Rows are taken from the
        /// bottom up, so a part moves at most one row a call. True when anything moved.
        /// </summary>
        public bool Fall()
        {
            bool moved = false;
            for (int y = HEIGHT - 3; y >= 0; y--)
            {
                for (int x = 1; x < WIDTH - 1; x++)
                {
                    if (IsPart(mParts[y, x].mType) && mParts[y + 1, x].mType == PartsType.BLANK)
                    {
                        mParts[y + 1, x] = mParts[y, x];
                        mParts[y, x] = new SParts { mType = PartsType.BLANK, mColor = PartsColor.BLACK };
                        moved = true;
                    }
                }
            }
            return moved;
        }

        /// <summary>
        /// Each jewel gets the directions of its neighbours that are jewels of its colour.
        /// </summary>
        public void JewelUnion()
        {
            for (int y = 0; y < HEIGHT - 1; y++)
            {
                for (int x = 1; x < WIDTH - 1; x++)
                {
                    PartsUnion union = PartsUnion.NONE;
                    if (mParts[y, x].mType == PartsType.JEWEL)
                    {
                        if (y > 0 && IsSameJewel(y - 1, x, mParts[y, x].mColor)) union |= PartsUnion.UP;
                        if (IsSameJewel(y + 1, x, mParts[y, x].mColor)) union |= PartsUnion.DOWN;
                        if (IsSameJewel(y, x - 1, mParts[y, x].mColor)) union |= PartsUnion.LEFT;
                        if (IsSameJewel(y, x + 1, mParts[y, x].mColor)) union |= PartsUnion.RIGHT;
                    }
                    mParts[y, x].mUnion = union;
                }
            }
        }

        private bool IsSameJewel(int _Y, int _X, PartsColor _Color)
        {
            return mParts[_Y, _X].mType == PartsType.JEWEL && mParts[_Y, _X].mColor == _Color;
        }

        /// <summary>
        /// From (x, y), sets _Siege on every blank and jewel cell reached four-way; stones, walls
        /// and the floor stop it.
        /// </summary>
        public void SetJewelSiege(int _X, int _Y, ref SSiege _Siege)
        {
            Stack<Point> open = new Stack<Point>();
            open.Push(new Point(_X, _Y));
            while (open.Count > 0)
            {
                Point p = open.Pop();
                if (p.X < 1 || p.X > WIDTH - 2 || p.Y < 0 || p.Y > HEIGHT - 2)
                {
                    continue;
                }
                SParts parts = mParts[p.Y, p.X];
                if ((parts.mType != PartsType.BLANK && parts.mType != PartsType.JEWEL) || parts.mSiege == _Siege)
                {
                    continue;
                }
                mParts[p.Y, p.X].mSiege = _Siege;
                open.Push(new Point(p.X, p.Y - 1));
                open.Push(new Point(p.X, p.Y + 1));
                open.Push(new Point(p.X - 1, p.Y));
                open.Push(new Point(p.X + 1, p.Y));
            }
        }

        public void ClearFieldSiege()
        {
            for (int y = 0; y < HEIGHT; y++)
            {
                for (int x = 0; x < WIDTH; x++)
                {
                    mParts[y, x].mSiege = null;
                }
            }
        }

        /// <summary>
        /// Finds the jewels that the top of the well cannot reach. Each such group of one colour is
        /// listed for deletion; each of several colours merges. True when any group merged.
        /// </summary>
        public bool CheckJewelSiege()
        {
            mDeleteColor = 0;
            mDeleteList.Clear();
            ClearFieldSiege();
            for (int x = 1; x < WIDTH - 1; x++)
            {
                if (mParts[0, x].mType != PartsType.STONE)
                {
                    SetJewelSiege(x, 0, ref mMergeNone);
                }
            }
            return MergeGroups(true);
        }

        /// <summary>
        /// The UNION rule: touching jewels of different colours merge, enclosed or not.
        /// </summary>
        public bool CheckJewelMerge()
        {
            ClearFieldSiege();
            return MergeGroups(false);
        }

        /// <summary>
        /// Takes the four-way groups of jewels without a siege. With _Delete, a group of one
        /// colour goes to the delete list. Merge sounds: 0x1 for the first merge into a mixed
        /// colour, 0x2 for more of them, 0x4 for a merge into WHITE.
        /// </summary>
        private bool MergeGroups(bool _Delete)
        {
            bool merged = false;
            Global.mGameParam.mSeFlag = 0;
            bool[,] done = new bool[HEIGHT, WIDTH];
            for (int y = 0; y < HEIGHT - 1; y++)
            {
                for (int x = 1; x < WIDTH - 1; x++)
                {
                    if (done[y, x] || mParts[y, x].mType != PartsType.JEWEL || mParts[y, x].mSiege != null)
                    {
                        continue;
                    }
                    List<Point> group = Group(x, y, done);
                    int colorBits = 0;
                    int color = 0;
                    foreach (Point p in group)
                    {
                        colorBits |= 1 << (int)mParts[p.Y, p.X].mColor;
                        color |= (int)mParts[p.Y, p.X].mColor;
                    }
                    if ((colorBits & (colorBits - 1)) == 0)
                    {
                        if (_Delete)
                        {
                            mDeleteColor |= colorBits;
                            mDeleteList.Add(group);
                        }
                        continue;
                    }
                    SSiege siege = new SSiege { mMerge = true, mColor = (PartsColor)color };
                    foreach (Point p in group)
                    {
                        mParts[p.Y, p.X].mSiege = siege;
                    }
                    mSiegeList.Add(siege);
                    if (siege.mColor == PartsColor.WHITE)
                    {
                        Global.mGameParam.mSeFlag |= 0x4;
                    }
                    else
                    {
                        Global.mGameParam.mSeFlag |= ((Global.mGameParam.mSeFlag & 0x1) == 0) ? 0x1 : 0x2;
                    }
                    merged = true;
                }
            }
            return merged;
        }

        /// <summary>
        /// The jewels four-way connected to (x, y) that have no siege.
        /// </summary>
        private List<Point> Group(int _X, int _Y, bool[,] _Done)
        {
            List<Point> group = new List<Point>();
            Stack<Point> open = new Stack<Point>();
            open.Push(new Point(_X, _Y));
            _Done[_Y, _X] = true;
            while (open.Count > 0)
            {
                Point p = open.Pop();
                group.Add(p);
                Point[] next = { new Point(p.X, p.Y - 1), new Point(p.X, p.Y + 1), new Point(p.X - 1, p.Y), new Point(p.X + 1, p.Y) };
                foreach (Point n in next)
                {
                    if (n.Y < 0 || _Done[n.Y, n.X] || mParts[n.Y, n.X].mType != PartsType.JEWEL || mParts[n.Y, n.X].mSiege != null)
                    {
                        continue;
                    }
                    _Done[n.Y, n.X] = true;
                    open.Push(n);
                }
            }
            return group;
        }

        /// <summary>
        /// Rows whose columns 1 to 9 are all stones: their stones are marked for deletion and leave
        /// mPartsNum. Returns the number of such rows.
        /// </summary>
        public int CheckStoneDelete()
        {
            int lines = 0;
            for (int y = 0; y < HEIGHT - 1; y++)
            {
                bool full = true;
                for (int x = 1; x < WIDTH - 1; x++)
                {
                    if (mParts[y, x].mType != PartsType.STONE || mParts[y, x].mDelete)
                    {
                        full = false;
                        break;
                    }
                }
                if (!full)
                {
                    continue;
                }
                for (int x = 1; x < WIDTH - 1; x++)
                {
                    mParts[y, x].mDelete = true;
                }
                mPartsNum -= WIDTH - 2;
                lines++;
            }
            return lines;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
            spriteBatch.Draw(Global.mWallTex, Global.DRAW_FIELD_POS, Color.White);
            for (int y = 0; y < HEIGHT - 1; y++)
            {
                for (int x = 1; x < WIDTH - 1; x++)
                {
                    DrawParts(spriteBatch, mParts[y, x], Global.DRAW_FIELD_POS + new Vector2(x, y) * Global.DRAW_PARTS_SIZE);
                }
            }
            spriteBatch.End();
        }

        /// <summary>
        /// One cell: jewels from the parts sheet's first row by colour with their top, stones from
        /// its second row, deleting stones from the stone deletion art. Shared with Block.
        /// </summary>
        public static void DrawParts(SpriteBatch spriteBatch, SParts _Parts, Vector2 _Pos)
        {
            int size = Global.DRAW_PARTS_SIZE;
            switch (_Parts.mType)
            {
                case PartsType.JEWEL:
                    spriteBatch.Draw(Global.mPartsTex, _Pos, new Rectangle((int)_Parts.mColor * size, 0, size, size), Color.White);
                    spriteBatch.Draw(Global.mJewelTex[(int)_Parts.mColor], _Pos, Color.White);
                    break;
                case PartsType.STONE:
                    if (_Parts.mDelete)
                    {
                        spriteBatch.Draw(Global.mStoneDelTex, _Pos, Color.White);
                    }
                    else
                    {
                        spriteBatch.Draw(Global.mPartsTex, _Pos, new Rectangle(0, size, size, size), Color.White);
                    }
                    break;
            }
        }
    }
}
