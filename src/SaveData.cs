/*
 * Holds every saved value in static fields and turns them into one binary stream and back. Init
 * builds the defaults, and both the static constructor and Read call it, so the fields are filled
 * before any use and a rejected file leaves defaults. Write and Read walk the fields in the same
 * fixed order with BinaryWriter and BinaryReader, which use little-endian values, so a field added
 * to one must be added to the other at the same place. The per-mode arrays have three rows, one
 * per GameMode value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Input;

namespace JewelryMaster
{
    /// <summary>
    /// Everything the game keeps: key configuration, each mode's scenario and good will, the top
    /// five records per mode and the replays. Read and written as one binary file, version first.
    /// </summary>
    static class SaveData
    {
        /// <summary>
        /// Any change to the order or type of the fields written below needs a new value here, or
        /// Read would take an older file's bytes as the new fields.
        /// </summary>
        public const int VERSION = 1;
        /// <summary>
        /// Init makes this many empty slots, so a fresh save holds 10 × 108000 = 1,080,000 input
        /// bytes; Read keeps the count stored in the file instead.
        /// </summary>
        public const int REPLAY_NUM = 10;
        // One input byte a tick: 30 minutes at 60 ticks a second.
        public const int REPLAY_LENGTH = 60 * 60 * 30;

        public struct KeyConfig
        {
            public Key mMove;
            public Buttons mLeftRot;
            public Buttons mRightRot;
        }

        /// <summary>
        /// Kept in mRecord[mode, rank], with rank 0 to 4.
        /// </summary>
        public struct Record
        {
            public int mScore;
            // -1 marks a cleared game (ALL).
            public int mLevel;
        }

        /// <summary>
        /// A class, so list entries are shared: a change to one taken from mReplayList changes the
        /// saved entry itself.
        /// </summary>
        public class Replay
        {
            public bool mEnable;
            public bool mLock;
            public GameMode mMode;
            public GameRule mRule;
            public DateTime mTimeStamp;
            public int mScore;
            public int mLevel;
            public int mRandSeed;
            public ScenarioID mScenario;
            public int mGoodWill;
            public byte[] mInputData;
        }

        public static KeyConfig mKeyConfig;
        public static ScenarioID[] mScenario = new ScenarioID[3];
        public static int[] mGoodWill = new int[3];
        public static Record[,] mRecord = new Record[3, 5];
        public static List<Replay> mReplayList = new List<Replay>();

        static SaveData()
        {
            Init();
        }

        /// <summary>
        /// A new save: pad and stick move, A and B spin, the main stories, no good will, zero
        /// records and REPLAY_NUM empty replays.
        /// </summary>
        public static void Init()
        {
            mKeyConfig.mMove = Key.APL_PAD | Key.APL_STICK;
            mKeyConfig.mLeftRot = Buttons.A;
            mKeyConfig.mRightRot = Buttons.B;
            // Fresh arrays and a fresh list replace the old ones, so nothing of a previous save
            // survives Init.
            mScenario = new ScenarioID[3];
            mGoodWill = new int[3];
            mRecord = new Record[3, 5];
            mReplayList = new List<Replay>();
            for (int i = 0; i < REPLAY_NUM; i++)
            {
                mReplayList.Add(new Replay { mInputData = new byte[REPLAY_LENGTH] });
            }
        }

        public static void Write(Stream _Stream)
        {
            BinaryWriter writer = new BinaryWriter(_Stream);
            writer.Write(VERSION);
            writer.Write((int)mKeyConfig.mMove);
            writer.Write((int)mKeyConfig.mLeftRot);
            writer.Write((int)mKeyConfig.mRightRot);
            // Per mode: scenario, good will, then five score and level pairs, 12 ints or 48 bytes.
            for (int mode = 0; mode < 3; mode++)
            {
                writer.Write((int)mScenario[mode]);
                writer.Write(mGoodWill[mode]);
                for (int rank = 0; rank < 5; rank++)
                {
                    writer.Write(mRecord[mode, rank].mScore);
                    writer.Write(mRecord[mode, rank].mLevel);
                }
            }
            writer.Write(mReplayList.Count);
            foreach (Replay replay in mReplayList)
            {
                writer.Write(replay.mEnable);
                writer.Write(replay.mLock);
                writer.Write((int)replay.mMode);
                writer.Write((int)replay.mRule);
                // ToBinary packs the ticks and the DateTimeKind into one long, which Read restores
                // with FromBinary.
                writer.Write(replay.mTimeStamp.ToBinary());
                writer.Write(replay.mScore);
                writer.Write(replay.mLevel);
                writer.Write(replay.mRandSeed);
                writer.Write((int)replay.mScenario);
                writer.Write(replay.mGoodWill);
                // BinaryWriter writes a byte array with no length, so the length goes first for
                // Read.
                writer.Write(replay.mInputData.Length);
                writer.Write(replay.mInputData);
            }
            // Flushes without closing; the caller owns the stream and disposes it.
            writer.Flush();
        }

        /// <summary>
        /// A file of another version is not read, and the defaults stay.
        /// </summary>
        public static void Read(Stream _Stream)
        {
            Init();
            BinaryReader reader = new BinaryReader(_Stream);
            // An empty or short stream makes ReadInt32 throw EndOfStreamException, and nothing
            // here catches it.
            if (reader.ReadInt32() != VERSION)
            {
                return;
            }
            mKeyConfig.mMove = (Key)reader.ReadInt32();
            mKeyConfig.mLeftRot = (Buttons)reader.ReadInt32();
            mKeyConfig.mRightRot = (Buttons)reader.ReadInt32();
            for (int mode = 0; mode < 3; mode++)
            {
                mScenario[mode] = (ScenarioID)reader.ReadInt32();
                mGoodWill[mode] = reader.ReadInt32();
                for (int rank = 0; rank < 5; rank++)
                {
                    mRecord[mode, rank].mScore = reader.ReadInt32();
                    mRecord[mode, rank].mLevel = reader.ReadInt32();
                }
            }
            int count = reader.ReadInt32();
            // Drops Init's empty slots, so the list ends with exactly the file's count of entries,
            // even zero.
            mReplayList.Clear();
            for (int i = 0; i < count; i++)
            {
                Replay replay = new Replay();
                replay.mEnable = reader.ReadBoolean();
                replay.mLock = reader.ReadBoolean();
                replay.mMode = (GameMode)reader.ReadInt32();
                replay.mRule = (GameRule)reader.ReadInt32();
                replay.mTimeStamp = DateTime.FromBinary(reader.ReadInt64());
                replay.mScore = reader.ReadInt32();
                replay.mLevel = reader.ReadInt32();
                replay.mRandSeed = reader.ReadInt32();
                replay.mScenario = (ScenarioID)reader.ReadInt32();
                replay.mGoodWill = reader.ReadInt32();
                replay.mInputData = reader.ReadBytes(reader.ReadInt32());
                mReplayList.Add(replay);
            }
        }
    }
}
