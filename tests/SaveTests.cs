/*
 * Tests saving end to end. One test writes every part of SaveData through StorageManager and reads
 * it back. Full PadScript runs check loading and saving in the full version, a trial that keeps
 * nothing, play without a storage unit, and signing out. Runs pass false for _Trial to get the
 * full version. SaveData is static, so calling SaveData.Init and then Select again shows what the
 * file really holds.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace JewelryMaster.Tests
{
    public class SaveTests
    {
        // The full version selects the storage unit at the title, which takes one frame more.
        private const string ToMenuFull = " 400\nStart\n 101\n";
        /// <summary>
        /// The same as GameTests.ToPlay, but with the longer wait after Start.
        /// </summary>
        private const string ToPlayFull = ToMenuFull + "A\n 60\nA\n 240\n";
        // Pieces dropped in the middle until the well is full.
        private static readonly string Stack = PadScript.Repeat("DPadUp\n 40", 20);
        // From game over back to the menu, then the newest replay from the replay list.
        private const string ToReplay = " 200\nA\n 30\nB\n 60\nDPadDown\n\nDPadDown\n\nA\n 60\nA\n";

        /// <summary>
        /// The save file sits in the title's folder under RootDirectory, which is the layout
        /// StorageDevice.OpenContainer creates.
        /// </summary>
        private static string StorageFile()
        {
            return Path.Combine(StorageDevice.RootDirectory, StorageManager.TITLE_NAME, StorageManager.FILE_NAME);
        }

        /// <summary>
        /// Takes the second space-separated token of a printed line as its frame number.
        /// </summary>
        private static int Frame(string _Line)
        {
            return int.Parse(_Line.Split(' ')[1]);
        }

        private static void Select()
        {
            // Calls LoadBegin, then pumps LoadUpdate with an Input that has no presses until it
            // returns false, so the load finishes without running Game1.
            StorageManager.LoadBegin();
            Input input = new Input();
            while (StorageManager.LoadUpdate(input))
            {
            }
        }

        [Fact]
        public void SaveDataIsWrittenAndReadBackWhole()
        {
            // Sets up a temporary folder of its own, the same way PadScript.Run does, since this
            // test never runs the game.
            StorageDevice.RootDirectory = Path.Combine(Path.GetTempPath(), "jm-tests-" + Guid.NewGuid().ToString("N"));
            SaveData.Init();
            Select();
            Assert.NotNull(StorageManager.mStorageDevice);
            // The storage unit is selected but nothing has been saved yet, so no file exists.
            Assert.False(File.Exists(StorageFile()));

            // Sets one value in each part of the save: key config, scenario, good will, record,
            // and a replay with its input data.
            SaveData.mKeyConfig.mLeftRot = Buttons.B;
            SaveData.mScenario[1] = ScenarioID.SUB2;
            SaveData.mGoodWill[2] = 4321;
            SaveData.mRecord[0, 0] = new SaveData.Record { mScore = 12345, mLevel = -1 };
            SaveData.Replay replay = SaveData.mReplayList[3];
            replay.mEnable = true;
            replay.mMode = GameMode.ANOTHER;
            replay.mTimeStamp = new DateTime(2026, 12, 13, 10, 20, 0);
            replay.mScore = 999;
            replay.mRandSeed = 77;
            replay.mInputData[5] = 0x21;
            StorageManager.SaveBegin();
            Assert.True(StorageManager.IsSaving);
            while (StorageManager.SaveUpdate(new Input()))
            {
            }
            Assert.False(StorageManager.IsSaving);

            // Init resets everything to defaults, so every value checked below must have come from
            // the file.
            SaveData.Init();
            Select();
            Assert.Equal(Buttons.B, SaveData.mKeyConfig.mLeftRot);
            Assert.Equal(ScenarioID.SUB2, SaveData.mScenario[1]);
            Assert.Equal(4321, SaveData.mGoodWill[2]);
            Assert.Equal(12345, SaveData.mRecord[0, 0].mScore);
            Assert.Equal(-1, SaveData.mRecord[0, 0].mLevel);
            SaveData.Replay read = SaveData.mReplayList[3];
            Assert.True(read.mEnable);
            Assert.Equal(GameMode.ANOTHER, read.mMode);
            Assert.Equal(replay.mTimeStamp, read.mTimeStamp);
            Assert.Equal(999, read.mScore);
            Assert.Equal(77, read.mRandSeed);
            Assert.Equal(0x21, read.mInputData[5]);
            // Reading keeps the list at REPLAY_NUM entries instead of adding to it.
            Assert.Equal(SaveData.REPLAY_NUM, SaveData.mReplayList.Count);
        }

        [Fact]
        public void AFullGameRecordsAndItsReplayPlaysToTheSameScoreFasterWithAHeld()
        {
            // Plays thirty drops, stacks pieces in the middle until game over, then opens the
            // newest replay. The last line, A with a 6000 wait, covers the replay, and the timing
            // check relies on it.
            string[] lines = PadScript.Run(ToPlayFull + GameTests.Drops(30) + Stack + ToReplay + "A 6000\n", false);

            Assert.True(PadScript.Find(lines, "Now Loading...") > 0);
            Assert.True(PadScript.Find(lines, "Now Saving...") > 0);
            SaveData.Replay replay = SaveData.mReplayList[0];
            Assert.True(replay.mEnable);
            Assert.Equal(GameMode.NORMAL, replay.mMode);
            Assert.True(replay.mScore > 0);
            Assert.Equal(replay.mScore, SaveData.mRecord[0, 0].mScore);
            Assert.Equal(replay.mLevel, SaveData.mRecord[0, 0].mLevel);

            // The replay list showed it, and the replay ended as the game did.
            Assert.True(PadScript.Find(lines, "NORMAL  " + Localize.GetDecimalString(replay.mScore)) > 0);
            int over = PadScript.Find(lines, "se_game_over_1");
            // Searching from the REPLAY screen skips the live game's se_go.
            int replayGo = PadScript.Find(lines, "se_go", PadScript.Find(lines, "text: REPLAY"));
            int replayOver = PadScript.Find(lines, "se_game_over_1", replayGo);
            Assert.True(replayOver > 0);
            // The replay's span from go to game over, in frames, must be under half the live
            // game's span.
            Assert.True(Frame(lines[replayOver]) - Frame(lines[replayGo]) < (Frame(lines[over]) - Frame(lines[PadScript.Find(lines, "se_go")])) / 2);
            Assert.True(Global.mGameParam.mReplay);
            // The replay ended on the live game's score.
            Assert.Equal(replay.mScore, Global.mGameParam.mScore);

            // What was saved is what the next start reads.
            SaveData.Init();
            Select();
            Assert.Equal(replay.mScore, SaveData.mRecord[0, 0].mScore);
            Assert.True(SaveData.mReplayList[0].mEnable);
        }

        [Fact]
        public void ATrialGameKeepsNothing()
        {
            string[] lines = PadScript.Run(GameTests.ToPlay + Stack + " 300\n");

            Assert.True(PadScript.Find(lines, "se_game_over_2") > 0);
            Assert.Equal(-1, PadScript.Find(lines, "Now Loading..."));
            Assert.Equal(-1, PadScript.Find(lines, "Now Saving..."));
            // StorageContainer's constructor creates its folder, so no container was ever opened.
            Assert.False(Directory.Exists(StorageDevice.RootDirectory));
            Assert.Equal(0, SaveData.mRecord[0, 0].mScore);
            Assert.False(SaveData.mReplayList[0].mEnable);
            Assert.Equal(ScenarioID.MAIN, SaveData.mScenario[0]);
        }

        [Fact]
        public void WithoutAStorageUnitEnterPlaysWithoutSavingAndCancelGoesBack()
        {
            // This run only resets the save and storage state; the Continue calls below reuse that
            // state with no storage unit.
            PadScript.Run("");
            // null means the console has no storage unit. The finally block restores the default
            // because the field is static and later tests share it.
            StorageDevice.RootDirectory = null;
            try
            {
                // B at the storage prompt goes back to the title and leaves IsNoSave false.
                string[] cancel = PadScript.Continue(" 400\nStart\n 10\nB\n 20\n", false);
                Assert.True(PadScript.Find(cancel, "Now Loading...") > 0);
                Assert.Contains("text: PRESS START BUTTON", PadScript.Last(cancel));
                Assert.Null(StorageManager.mStorageDevice);
                Assert.False(StorageManager.IsNoSave);

                // A at the same prompt goes on to the menu and sets IsNoSave.
                string[] enter = PadScript.Continue(" 400\nStart\n 10\nA\n 60\n", false);
                Assert.Contains("text: GAME / RECORD", PadScript.Last(enter));
                Assert.True(StorageManager.IsNoSave);
            }
            finally
            {
                StorageDevice.RootDirectory = "Storage";
            }
        }

        [Fact]
        public void SigningOutInAGameReturnsToTheTitle()
        {
            string[] lines = PadScript.Run(ToPlayFull + " 100\nSignOut\n 400\n", false);

            int signOut = PadScript.Find(lines, "se_block_plop");
            int title = PadScript.Find(lines, "text: PRESS START BUTTON", signOut);
            Assert.True(signOut > 0 && title > signOut);
            Assert.Null(StorageManager.mStorageDevice);
            Assert.Null(Global.mGamer);
            Assert.Equal(SceneID.TITLE, Global.currentSceneID);
        }
    }
}
