// Stand-in for the XNA Framework 3.1 host: the online service. Sign-in gives one local profile on
// pad one; the trial check answers true (unpaid) unless a test sets it; the storage selector
// answers with the console's one storage unit.
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum NotificationPosition { BottomLeft }

    public static class Guide
    {
        static Guide() { IsTrialMode = true; }

        /// <summary>
        /// True: the game is not bought. Only a test sets it.
        /// </summary>
        public static bool IsTrialMode { get; set; }

        /// <summary>
        /// The guide's panes close at once here.
        /// </summary>
        public static bool IsVisible { get { return false; } }

        public static NotificationPosition NotificationPosition { get; set; }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            SignedInGamer.SignIn(PlayerIndex.One);
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            StorageSelection result = new StorageSelection(state, StorageDevice.RootDirectory == null ? null : new StorageDevice());
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        /// <summary>
        /// Null when there is no storage unit.
        /// </summary>
        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((StorageSelection)result).mDevice;
        }

        private class StorageSelection : IAsyncResult
        {
            internal readonly StorageDevice mDevice;

            internal StorageSelection(object state, StorageDevice device)
            {
                AsyncState = state;
                mDevice = device;
            }

            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer) { Gamer = gamer; }

        public SignedInGamer Gamer { get; private set; }
    }

    public abstract class Gamer
    {
        private static readonly SignedInGamerCollection sSignedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers { get { return sSignedInGamers; } }
    }

    public class SignedInGamer : Gamer
    {
        private SignedInGamer(PlayerIndex playerIndex) { PlayerIndex = playerIndex; }

        public PlayerIndex PlayerIndex { get; private set; }

        public static event EventHandler<SignedOutEventArgs> SignedOut;

        internal static void SignIn(PlayerIndex playerIndex)
        {
            foreach (SignedInGamer gamer in SignedInGamers.mGamers)
            {
                if (gamer.PlayerIndex == playerIndex)
                {
                    return;
                }
            }
            SignedInGamers.mGamers.Add(new SignedInGamer(playerIndex));
        }

        /// <summary>
        /// The pad script's SignOut: the profile leaves and SignedOut is raised.
        /// </summary>
        internal static void SignOut(PlayerIndex playerIndex)
        {
            SignedInGamer gamer = SignedInGamers.mGamers.Find(g => g.PlayerIndex == playerIndex);
            if (gamer != null)
            {
                SignedInGamers.mGamers.Remove(gamer);
                if (SignedOut != null)
                {
                    SignedOut(null, new SignedOutEventArgs(gamer));
                }
            }
        }
    }

    public class SignedInGamerCollection
    {
        internal readonly List<SignedInGamer> mGamers = new List<SignedInGamer>();

        public List<SignedInGamer>.Enumerator GetEnumerator() { return mGamers.GetEnumerator(); }
    }
}
