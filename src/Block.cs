using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JewelryMaster
{
    /// <summary>
    /// A 2x2 piece of stones and jewels, [y, x] like the field. The next piece waits beside the
    /// well; Plop takes its cells into the well's top middle, where Move controls them.
    /// </summary>
    public class Block
    {
        public const int SIZE = 2;
        // The column of the piece's left cells when it enters the well.
        public const int START_X = 4;
        // A held left or right repeats after this many ticks, then every REPEAT_CYCLE ticks.
        public const int REPEAT_DELAY = 12;
        public const int REPEAT_CYCLE = 2;

        public SParts[,] mParts = new SParts[SIZE, SIZE];
        public int mX;
        public int mY;
        public bool mInWell;

        private Game mGame;

        public Block(Game game)
        {
            this.mGame = game;
        }

        public void Initialize()
        {
            Clear();
        }

        public void Clear()
        {
            for (int y = 0; y < SIZE; y++)
            {
                for (int x = 0; x < SIZE; x++)
                {
                    mParts[y, x] = new SParts { mType = PartsType.BLANK, mColor = PartsColor.BLACK };
                }
            }
            mInWell = false;
        }

        /// <summary>
        /// Each cell is a stone or, with even chance, a jewel whose colour is drawn with the
        /// weights of the parts table (index 0 to 6 = RED to WHITE).
        /// </summary>
        public void Make()
        {
            int[] weights = Global.mGameParam.mPartsTable.GetParam().mJewel;
            int total = 0;
            foreach (int weight in weights)
            {
                total += weight;
            }
            for (int y = 0; y < SIZE; y++)
            {
                for (int x = 0; x < SIZE; x++)
                {
                    SParts parts = new SParts { mType = PartsType.STONE, mColor = PartsColor.BLACK };
                    if (Global.mRand.Next(2) == 0)
                    {
                        int draw = Global.mRand.Next(total);
                        int index = 0;
                        while (draw >= weights[index])
                        {
                            draw -= weights[index];
                            index++;
                        }
                        parts.mType = PartsType.JEWEL;
                        parts.mColor = (PartsColor)(index + 1);
                    }
                    mParts[y, x] = parts;
                }
            }
            mInWell = false;
        }

        /// <summary>
        /// Takes the next piece's cells into rows 0 and 1 of the well's middle. False when one of
        /// those cells is taken: the game is over.
        /// </summary>
        public bool Plop(Block _Next)
        {
            mX = START_X;
            mY = 0;
            for (int y = 0; y < SIZE; y++)
            {
                for (int x = 0; x < SIZE; x++)
                {
                    mParts[y, x] = _Next.mParts[y, x];
                }
            }
            mInWell = true;
            return CanPlace(mX, mY);
        }

        private bool CanPlace(int _X, int _Y)
        {
            for (int y = 0; y < SIZE; y++)
            {
                for (int x = 0; x < SIZE; x++)
                {
                    if (Global.mField.mParts[_Y + y, _X + x].mType != PartsType.BLANK)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private bool Repeat(int _Held)
        {
            return (_Held == 1) || (_Held > REPEAT_DELAY && (_Held - REPEAT_DELAY) % REPEAT_CYCLE == 0);
        }

        /// <summary>
        /// One tick of control. Left and right move and repeat when held, the spins turn the four
        /// cells, down drops a row a tick and locks on landing, up drops to the bottom and locks.
        /// Gravity drops mDownRepeat rows every mDownCycle ticks; a grounded piece locks after
        /// mLockDelay ticks. False once the piece is locked into the field.
        /// </summary>
        public bool Move()
        {
            Input.InputTime held = ((Input)mGame.Services.GetService(typeof(Input))).RepeatState;
            SpeedParam speed = Global.mGameParam.mSpeedTable.GetParam();

            if (Repeat(held.MoveLeft) && CanPlace(mX - 1, mY))
            {
                mX--;
            }
            if (Repeat(held.MoveRight) && CanPlace(mX + 1, mY))
            {
                mX++;
            }
            if (held.SpinLeft == 1)
            {
                SParts first = mParts[0, 0];
                mParts[0, 0] = mParts[0, 1];
                mParts[0, 1] = mParts[1, 1];
                mParts[1, 1] = mParts[1, 0];
                mParts[1, 0] = first;
            }
            if (held.SpinRight == 1)
            {
                SParts first = mParts[0, 0];
                mParts[0, 0] = mParts[1, 0];
                mParts[1, 0] = mParts[1, 1];
                mParts[1, 1] = mParts[0, 1];
                mParts[0, 1] = first;
            }
            if (held.MoveUp == 1)
            {
                while (CanPlace(mX, mY + 1))
                {
                    mY++;
                }
                Lock();
                return false;
            }
            if (held.MoveDown > 0)
            {
                if (!CanPlace(mX, mY + 1))
                {
                    Lock();
                    return false;
                }
                mY++;
            }

            Global.mGameParam.mFallTime++;
            if (Global.mGameParam.mFallTime >= speed.mDownCycle)
            {
                Global.mGameParam.mFallTime = 0;
                for (int i = 0; i < speed.mDownRepeat && CanPlace(mX, mY + 1); i++)
                {
                    mY++;
                }
            }
            if (CanPlace(mX, mY + 1))
            {
                Global.mGameParam.mLockTime = 0;
                return true;
            }
            Global.mGameParam.mLockTime++;
            if (Global.mGameParam.mLockTime < speed.mLockDelay)
            {
                return true;
            }
            Lock();
            return false;
        }

        private void Lock()
        {
            for (int y = 0; y < SIZE; y++)
            {
                for (int x = 0; x < SIZE; x++)
                {
                    Global.mField.mParts[mY + y, mX + x] = mParts[y, x];
                }
            }
        }

        /// <summary>
        /// The next piece beside the well, the piece in play in the well.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            Vector2 pos = mInWell ? Global.DRAW_FIELD_POS + new Vector2(mX, mY) * Global.DRAW_PARTS_SIZE : Global.DRAW_NEXT_POS;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, Global.mDispMatrix);
            for (int y = 0; y < SIZE; y++)
            {
                for (int x = 0; x < SIZE; x++)
                {
                    Field.DrawParts(spriteBatch, mParts[y, x], pos + new Vector2(x, y) * Global.DRAW_PARTS_SIZE);
                }
            }
            spriteBatch.End();
        }
    }
}
