using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace JewelryMaster
{
    /// <summary>
    /// Chooses the storage unit and reads and writes SaveData on it, one step an update so that
    /// the "Now Loading..." and "Now Saving..." messages are seen.
    /// </summary>
    static class StorageManager
    {
        public const string TITLE_NAME = "JewelryMaster";
        public const string FILE_NAME = "SaveData.bin";

        public static StorageDevice mStorageDevice;

        private static IAsyncResult mSelectResult;
        private static bool mSelected;
        private static bool mSavePending;

        public static bool IsNoSave { get; private set; }
        public static bool IsLoading { get; private set; }
        public static bool IsSaving { get; private set; }

        /// <summary>
        /// Asks for the storage unit of the player who pressed start.
        /// </summary>
        public static void LoadBegin()
        {
            mStorageDevice = null;
            IsNoSave = false;
            mSelected = false;
            PlayerIndex player = (Global.mGamer != null) ? Global.mGamer.PlayerIndex : PlayerIndex.One;
            mSelectResult = Guide.BeginShowStorageDeviceSelector(player, null, null);
            IsLoading = true;
        }

        /// <summary>
        /// True while busy. With a unit, the save is read (a new one starts from the defaults);
        /// without one, Enter plays without saving and Cancel cancels.
        /// </summary>
        public static bool LoadUpdate(Input _Input)
        {
            if (!mSelectResult.IsCompleted)
            {
                return true;
            }
            if (!mSelected)
            {
                mSelected = true;
                mStorageDevice = Guide.EndShowStorageDeviceSelector(mSelectResult);
                if (mStorageDevice != null)
                {
                    Load();
                    IsLoading = false;
                    return false;
                }
            }
            if (_Input.MenuEnter)
            {
                IsNoSave = true;
                SaveData.Init();
            }
            else if (!_Input.MenuCancel)
            {
                return true;
            }
            IsLoading = false;
            return false;
        }

        /// <summary>
        /// Starts writing SaveData; nothing is written without a storage unit.
        /// </summary>
        public static void SaveBegin()
        {
            if (mStorageDevice == null)
            {
                return;
            }
            mSavePending = true;
            IsSaving = true;
        }

        /// <summary>
        /// True until the save is written: the update after SaveBegin writes it, the next one
        /// finishes.
        /// </summary>
        public static bool SaveUpdate(Input _Input)
        {
            if (!IsSaving)
            {
                return false;
            }
            if (mSavePending)
            {
                mSavePending = false;
                using (StorageContainer container = mStorageDevice.OpenContainer(TITLE_NAME))
                using (FileStream stream = File.Create(Path.Combine(container.Path, FILE_NAME)))
                {
                    SaveData.Write(stream);
                }
                return true;
            }
            IsSaving = false;
            return false;
        }

        private static void Load()
        {
            using (StorageContainer container = mStorageDevice.OpenContainer(TITLE_NAME))
            {
                string path = Path.Combine(container.Path, FILE_NAME);
                if (!File.Exists(path))
                {
                    SaveData.Init();
                    return;
                }
                using (FileStream stream = File.OpenRead(path))
                {
                    SaveData.Read(stream);
                }
            }
        }
    }
}
