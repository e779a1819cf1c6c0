/*
 * Picks the speed settings for the current level from a table for each mode. Init fills the list
 * from Global.mMode, so the mode must be set before the table is built or re-initialised. Move
 * walks the index forward as the level rises, GetParam returns the row at the index, and Punish
 * pins the table to one extra row. Rows are in rising mLevel order, which Move relies on, and the
 * index only moves forward until Init resets it.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JewelryMaster
{
    class SpeedParamTable
    {
        private int mParamIdx;
        private List<SpeedParam> mParamList = new List<SpeedParam>();

        public SpeedParamTable()
        {
            this.Init();
        }
        public void Init()
        {
            this.mParamList.Clear();
            this.mParamIdx = 0;
            // Only NORMAL, HARD and ANOTHER add rows. The columns follow SpeedParam's constructor:
            // level, down cycle, down repeat, lock delay, erase delay, erase cycle, big erase
            // cycle.
            switch(Global.mMode)
            {
            case GameMode.NORMAL:
                // In NORMAL only the second and third columns change. The second does not keep
                // falling: it drops to 1 at 300, rises back to 20 at 350, and does so again at 500
                // and 600.
                this.mParamList.Add(new SpeedParam(    0,60, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  100,50, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  150,40, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  200,30, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  250,20, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  275,10, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  300, 1, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  350,20, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  400,10, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  450, 5, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  500, 1, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  600,20, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  625,10, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  650, 5, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  675, 3, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  700, 1, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  750, 1, 2,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  800, 1, 3,30,30,20,12));
                break;
            case GameMode.HARD:
                this.mParamList.Add(new SpeedParam(    0,60, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(   25,50, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(   50,40, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(   75,30, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  100,20, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  125,10, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  150, 5, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  175, 3, 1,30,30,20,12));
                // HARD also steps the second column back up, from 3 at 175 to 40 at 200, and after
                // 300 it raises the third column instead.
                this.mParamList.Add(new SpeedParam(  200,40, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  225,30, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  250,20, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  275,10, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  300, 1, 1,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  350, 1, 2,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  400, 1, 3,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  450, 1, 4,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  500, 1, 5,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  550, 1, 6,30,30,20,12));
                this.mParamList.Add(new SpeedParam(  600, 1,20,30,30,20,12));
                break;
            case GameMode.ANOTHER:
                // ANOTHER keeps the second and third columns fixed at 1 and 20 and shortens the
                // last four columns as the level rises.
                this.mParamList.Add(new SpeedParam(    0,1,20,25,26,20,12));
                this.mParamList.Add(new SpeedParam(  100,1,20,25,26,18,12));
                this.mParamList.Add(new SpeedParam(  200,1,20,25,26,16,12));
                this.mParamList.Add(new SpeedParam(  300,1,20,20,23,15,10));
                this.mParamList.Add(new SpeedParam(  400,1,20,20,23,13,10));
                this.mParamList.Add(new SpeedParam(  500,1,20,16,21,12,8));
                this.mParamList.Add(new SpeedParam(  600,1,20,16,21,11,8));
                this.mParamList.Add(new SpeedParam(  700,1,20,13,19,10,5));
                this.mParamList.Add(new SpeedParam(  800,1,20,13,19,9,5));
                this.mParamList.Add(new SpeedParam(  900,1,20,10,17,8,4));
                break;
            }
        }
        public void Move(int _Level)
        {
            // Already on the last row, so there is nothing higher to move to.
            if (this.mParamIdx + 1 == this.mParamList.Count)
            {
                return;
            }
            // Advances while the next row's mLevel is at or below the given level. For example, in
            // NORMAL from row 0 with level 260, rows 100, 150, 200 and 250 qualify but 275 does
            // not, so the index stops on the 250 row, whose second column is 20. A lower level
            // never moves the index back.
            do
            {
                if (this.mParamList[this.mParamIdx + 1].mLevel > _Level)
                {
                    break;
                }
                this.mParamIdx++;
            }
            while(this.mParamIdx + 1 != this.mParamList.Count);
        }
        public SpeedParam GetParam()
        {
            return this.mParamList[this.mParamIdx];
        }
        public void Punish()
        {
            // Appends a level-999 row with the same values as ANOTHER's last row and jumps to it.
            // Because it is the last row, Move leaves it in place until Init clears the list. Each
            // further call appends another such row.
            this.mParamList.Add(new SpeedParam(999, 1, 20, 10, 17, 8, 4));
            this.mParamIdx = this.mParamList.Count - 1;
        }
    }
    /// <summary>
    /// One table row. Its fields are stored exactly as passed, in the order of the constructor
    /// arguments.
    /// </summary>
    public struct SpeedParam
    {
        public int mLevel;
        public int mDownCycle;
        public int mDownRepeat;
        public int mLockDelay;
        public int mEraseDelay;
        public int mEraseCycle;
        public int mBigEraseCycle;
        public SpeedParam(int _Level, int _DownCycle, int _DownRepeat, int _LockDelay, int _EraseDelay, int _EraseCycle, int _BigEraseCycle)
        {
            this.mLevel = _Level;
            this.mDownCycle = _DownCycle;
            this.mDownRepeat = _DownRepeat;
            this.mLockDelay = _LockDelay;
            this.mEraseDelay = _EraseDelay;
            this.mEraseCycle = _EraseCycle;
            this.mBigEraseCycle = _BigEraseCycle;
        }
    }
}
