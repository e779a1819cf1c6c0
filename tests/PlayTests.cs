/*
 * Tests the well, the falling piece and scoring directly, without Game1, through the shared Global
 * state. Each constructor sets Global.mMode and a new GameParameter, and the field and piece tests
 * also install a fresh Global.mField. Field tests place parts by hand in mParts, indexed [row,
 * column] with row 19 at the bottom, then call one check. Piece tests steer Block by replacing
 * Input.RepeatState before each Move.
 */
using Microsoft.Xna.Framework;
using Xunit;

namespace JewelryMaster.Tests
{
    public class FieldTests
    {
        private readonly Field mField;

        public FieldTests()
        {
            Global.mMode = GameMode.NORMAL;
            Global.mGameParam = new GameParameter();
            // mField and Global.mField are the same object, so whatever the field code reaches
            // through the global is what the assertions read.
            mField = Global.mField = new Field(null);
            mField.Initialize();
        }

        private void Put(int _Y, int _X, PartsType _Type, PartsColor _Color = PartsColor.BLACK)
        {
            // Replaces the whole cell with a new SParts carrying only a type and colour; stones
            // keep the default BLACK.
            mField.mParts[_Y, _X] = new SParts { mType = _Type, mColor = _Color };
        }

        private void StoneRow(int _Y)
        {
            // Only columns 1 to 9 are filled, and the stone-deletion test counts such a row as
            // full.
            for (int x = 1; x < 10; x++)
            {
                Put(_Y, x, PartsType.STONE);
            }
        }

        [Fact]
        public void ACoveredJewelIsListedForDeletionByItsColour()
        {
            // The red jewel at [19,5] has stones to its left, right and above and the floor below.
            // The blue one at [19,8] is open above, so only red's bit, 1 << RED, is set.
            Put(19, 4, PartsType.STONE);
            Put(19, 5, PartsType.JEWEL, PartsColor.RED);
            Put(19, 6, PartsType.STONE);
            Put(18, 5, PartsType.STONE);
            Put(19, 8, PartsType.JEWEL, PartsColor.BLUE);

            Assert.False(mField.CheckJewelSiege());
            Assert.Equal(1 << (int)PartsColor.RED, mField.mDeleteColor);
            Assert.Single(mField.mDeleteList);
        }

        [Fact]
        public void AnOpenJewelIsNotDeleted()
        {
            Put(19, 4, PartsType.STONE);
            Put(19, 5, PartsType.JEWEL, PartsColor.RED);
            Put(19, 6, PartsType.STONE);

            Assert.False(mField.CheckJewelSiege());
            Assert.Equal(0, mField.mDeleteColor);
            Assert.Empty(mField.mDeleteList);
        }

        [Fact]
        public void ACoveredRedAndGreenPairMergesIntoYellow()
        {
            // Two neighbouring jewels enclosed together merge instead of being deleted. Red and
            // green give yellow, both cells point at the same siege entry, and mSeFlag becomes
            // 0x1.
            Put(19, 3, PartsType.STONE);
            Put(19, 4, PartsType.JEWEL, PartsColor.RED);
            Put(19, 5, PartsType.JEWEL, PartsColor.GREEN);
            Put(19, 6, PartsType.STONE);
            Put(18, 4, PartsType.STONE);
            Put(18, 5, PartsType.STONE);

            Assert.True(mField.CheckJewelSiege());
            Assert.Single(mField.mSiegeList);
            Assert.Equal(PartsColor.YELLOW, mField.mSiegeList[0].mColor);
            Assert.Same(mField.mSiegeList[0], mField.mParts[19, 4].mSiege);
            Assert.Same(mField.mSiegeList[0], mField.mParts[19, 5].mSiege);
            Assert.Equal(0x1, Global.mGameParam.mSeFlag);
            Assert.Empty(mField.mDeleteList);
        }

        [Fact]
        public void AMergeOfAllThreeColoursIsWhite()
        {
            Put(19, 3, PartsType.STONE);
            Put(19, 4, PartsType.JEWEL, PartsColor.YELLOW);
            Put(19, 5, PartsType.JEWEL, PartsColor.BLUE);
            Put(19, 6, PartsType.STONE);
            Put(18, 4, PartsType.STONE);
            Put(18, 5, PartsType.STONE);

            // Yellow with blue gives white and sets mSeFlag to 0x4, rather than the 0x1 of the red
            // and green merge.
            Assert.True(mField.CheckJewelSiege());
            Assert.Equal(PartsColor.WHITE, mField.mSiegeList[0].mColor);
            Assert.Equal(0x4, Global.mGameParam.mSeFlag);
        }

        [Fact]
        public void TheUnionRuleMergesTouchingJewelsInTheOpen()
        {
            // Red at column 4 touches blue at column 5 and merges to purple with nothing enclosing
            // them. Green at column 7 touches neither, so its mSiege stays null.
            Put(19, 4, PartsType.JEWEL, PartsColor.RED);
            Put(19, 5, PartsType.JEWEL, PartsColor.BLUE);
            Put(19, 7, PartsType.JEWEL, PartsColor.GREEN);

            Assert.True(mField.CheckJewelMerge());
            Assert.Single(mField.mSiegeList);
            Assert.Equal(PartsColor.PURPLE, mField.mSiegeList[0].mColor);
            Assert.Null(mField.mParts[19, 7].mSiege);
        }

        [Fact]
        public void AFullStoneRowIsCountedAndLeavesThePartsNumber()
        {
            StoneRow(19);
            StoneRow(18);
            Put(17, 2, PartsType.STONE);
            // The count is 19: nine per full row plus the single stone at [17,2]. Deleting two
            // rows of nine leaves 19 - 18 = 1. The cells are only flagged mDelete here, not
            // cleared.
            mField.mPartsNum = 19;

            Assert.Equal(2, mField.CheckStoneDelete());
            Assert.Equal(1, mField.mPartsNum);
            Assert.True(mField.mParts[19, 1].mDelete);
            Assert.False(mField.mParts[17, 2].mDelete);
        }

        [Fact]
        public void FallDropsEachPartOneRowACall()
        {
            Put(10, 5, PartsType.STONE);
            Put(9, 5, PartsType.JEWEL, PartsColor.RED);

            // One call moves the stone from row 10 to 11 and the jewel from 9 to 10, so the column
            // shifts one row together. Looping until Fall returns false settles them on rows 19
            // and 18.
            Assert.True(mField.Fall());
            Assert.Equal(PartsType.STONE, mField.mParts[11, 5].mType);
            Assert.Equal(PartsType.JEWEL, mField.mParts[10, 5].mType);
            Assert.Equal(PartsType.BLANK, mField.mParts[9, 5].mType);

            while (mField.Fall())
            {
            }
            Assert.Equal(PartsType.STONE, mField.mParts[19, 5].mType);
            Assert.Equal(PartsType.JEWEL, mField.mParts[18, 5].mType);
        }

        [Fact]
        public void JewelUnionLinksNeighboursOfOneColour()
        {
            Put(19, 4, PartsType.JEWEL, PartsColor.RED);
            Put(19, 5, PartsType.JEWEL, PartsColor.RED);
            Put(18, 5, PartsType.JEWEL, PartsColor.GREEN);

            // The two reds side by side get RIGHT and LEFT links. The green above the right one
            // has another colour and stays NONE.
            mField.JewelUnion();
            Assert.Equal(PartsUnion.RIGHT, mField.mParts[19, 4].mUnion);
            Assert.Equal(PartsUnion.LEFT, mField.mParts[19, 5].mUnion);
            Assert.Equal(PartsUnion.NONE, mField.mParts[18, 5].mUnion);
        }
    }

    public class BlockTests
    {
        private readonly Input mInput = new Input();
        private readonly Block mNext;
        private readonly Block mBlock;

        public BlockTests()
        {
            Global.mMode = GameMode.NORMAL;
            Global.mGameParam = new GameParameter();
            Global.mRand = new System.Random(7);
            Global.mField = new Field(null);
            Global.mField.Initialize();
            Game game = new Game();
            // The Input is added to game.Services before the Blocks are built; after that the
            // tests only change its RepeatState.
            game.Services.AddService(typeof(Input), mInput);
            mNext = new Block(game);
            mBlock = new Block(game);
            // mNext is the piece each Plop takes, filled here from the seed-7 generator.
            mNext.Make();
        }

        private void Hold(int _Left = 0, int _Right = 0, int _SpinLeft = 0, int _Up = 0)
        {
            // Each call replaces RepeatState whole, so any direction not passed goes back to 0.
            mInput.RepeatState = new Input.InputTime { MoveLeft = _Left, MoveRight = _Right, SpinLeft = _SpinLeft, MoveUp = _Up };
        }

        [Fact]
        public void APieceEntersTheTopMiddleAndStopsAtTheWall()
        {
            Assert.True(mBlock.Plop(mNext));
            Assert.Equal(Block.START_X, mBlock.mX);
            Assert.Equal(0, mBlock.mY);

            // The left count rises by one each tick for 59 ticks. Move stays true throughout, so
            // the piece never locks, and it ends at column 1.
            for (int held = 1; held < 60; held++)
            {
                Hold(_Left: held);
                Assert.True(mBlock.Move());
            }
            Assert.Equal(1, mBlock.mX);
        }

        [Fact]
        public void ASpinTurnsTheFourCells()
        {
            mBlock.Plop(mNext);
            SParts topLeft = mBlock.mParts[0, 0];
            SParts topRight = mBlock.mParts[0, 1];
            Hold(_SpinLeft: 1);
            mBlock.Move();
            // Spinning left moves the top-right cell to the top-left and the top-left cell to the
            // bottom-left.
            Assert.Equal(topRight, mBlock.mParts[0, 0]);
            Assert.Equal(topLeft, mBlock.mParts[1, 0]);
        }

        [Fact]
        public void AHardDropLocksThePieceOnTheFloor()
        {
            mBlock.Plop(mNext);
            Hold(_Up: 1);
            // MoveUp drops the piece to the floor, where Move returns false as it locks. Its
            // bottom-left cell lands on [19, START_X] and its top-right cell on [18, START_X + 1].
            Assert.False(mBlock.Move());
            Assert.Equal(mNext.mParts[1, 0].mType, Global.mField.mParts[19, Block.START_X].mType);
            Assert.Equal(mNext.mParts[0, 1].mType, Global.mField.mParts[18, Block.START_X + 1].mType);
        }

        [Fact]
        public void AGroundedPieceLocksAfterTheLockDelay()
        {
            mBlock.Plop(mNext);
            Hold();
            // Starting at 1 makes ticks equal to the number of Move calls, including the final one
            // that returns false and is not counted inside the loop.
            int ticks = 1;
            while (mBlock.Move())
            {
                ticks++;
            }
            // For example, with mDownCycle 30 and mLockDelay 20 the expected count would be 18 ×
            // 30 + 20 − 1 = 559.
            SpeedParam speed = Global.mGameParam.mSpeedTable.GetParam();
            // 18 rows at one row every mDownCycle ticks; the tick of the last fall is the first of
            // the mLockDelay grounded ticks.
            Assert.Equal(18 * speed.mDownCycle + speed.mLockDelay - 1, ticks);
        }

        [Fact]
        public void PlopFailsWhenTheTopIsTaken()
        {
            // Row 1 at START_X + 1 is where the entering piece's lower-right cell goes, so a stone
            // there makes Plop fail.
            Global.mField.mParts[1, Block.START_X + 1] = new SParts { mType = PartsType.STONE };
            Assert.False(mBlock.Plop(mNext));
        }

        [Fact]
        public void MakeDrawsJewelColoursByTheTableWeights()
        {
            // At level 0 only RED, GREEN and BLUE have weight.
            for (int i = 0; i < 50; i++)
            {
                mNext.Make();
                foreach (SParts parts in mNext.mParts)
                {
                    if (parts.mType == PartsType.JEWEL)
                    {
                        Assert.Contains(parts.mColor, new[] { PartsColor.RED, PartsColor.GREEN, PartsColor.BLUE });
                    }
                }
            }
        }
    }

    public class ScoreTests
    {
        public ScoreTests()
        {
            Global.mMode = GameMode.NORMAL;
            Global.mGameParam = new GameParameter();
        }

        [Fact]
        public void AJewelDeletionScoresByColourCountAndRectangle()
        {
            // The colour, the jewel count and the rectangle argument combine into one total; only
            // that total, 2200, is checked.
            ScoreCtrl.DeleteJewel(PartsColor.YELLOW, 5, 4);
            Assert.Equal(2200, Global.mGameParam.mScore);
        }

        [Fact]
        public void ChainsAndStoneLinesScore()
        {
            // A chain of 1 scores nothing. The three later calls are checked only as their sum,
            // 13200.
            ScoreCtrl.Chain(1);
            Assert.Equal(0, Global.mGameParam.mScore);
            ScoreCtrl.Chain(3);
            ScoreCtrl.Chain(10);
            ScoreCtrl.DeleteStone(2);
            Assert.Equal(3000 + 10000 + 200, Global.mGameParam.mScore);
        }
    }
}
