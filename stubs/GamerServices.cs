// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (the Xbox LIVE Guide: sign-in,
// marketplace, message boxes, the on-screen keyboard), which MonoGame lacks and no registry serves.
// The LIVE services are not rebuilt: nobody is ever signed in, the game always runs as a trial
// (unpaid), and every Guide dialog completes at once.
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning,
        Alert
    }

    public class GuideAlreadyVisibleException : Exception
    {
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; }
    }

    public class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();

        public string Gamertag { get; }
    }

    public class SignedInGamer : Gamer
    {
        public bool IsGuest { get; }
        public bool IsSignedInToLive { get; }
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    /// <summary>nobody signs in here: every player's slot is empty</summary>
    public class SignedInGamerCollection
    {
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }

    public static class Guide
    {
        /// <summary>the billing answer: always a trial, the game is never bought here</summary>
        public static bool IsTrialMode
        {
            get { return true; }
        }

        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>shows the message on the console and answers with the focused button</summary>
        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.Error.WriteLine(title + ": " + text);
            return Complete(focusButton, callback, state);
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((GuideResult)result).Value;
        }

        /// <summary>accepts the default text, as a player pressing Done at once would</summary>
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state)
        {
            return Complete(defaultText, callback, state);
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return (string)((GuideResult)result).Value;
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            return Complete(new StorageDevice(), callback, state);
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)((GuideResult)result).Value;
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }

        private static IAsyncResult Complete(object value, AsyncCallback callback, object state)
        {
            GuideResult result = new GuideResult(value, state);
            if (callback != null) callback(result);
            return result;
        }

        private class GuideResult : IAsyncResult
        {
            public readonly object Value;

            public GuideResult(object value, object state)
            {
                Value = value;
                AsyncState = state;
            }

            public object AsyncState { get; }
            public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
