// Stand-in for Xbox LIVE in XNA 3.1 (Microsoft.Xna.Framework.GamerServices): billing answers
// "unpaid" (trial mode) and nobody is signed in, unless a test sets otherwise. The marketplace
// buys nothing, and the one storage device is chosen without a selector.
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        static volatile bool isTrialMode = true;
        static readonly List<PlayerIndex> marketplaceRequests = new List<PlayerIndex>();

        /// <summary>
        /// Only a test's own call may set this false.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return isTrialMode; }
            set { isTrialMode = value; }
        }

        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// The pads the marketplace was opened for, in order.
        /// </summary>
        public static List<PlayerIndex> MarketplaceRequests
        {
            get { return marketplaceRequests; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            marketplaceRequests.Add(player);
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            IAsyncResult result = new CompletedResult(state);
            callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return StorageDevice.Device;
        }

        class CompletedResult : IAsyncResult
        {
            readonly object state;

            public CompletedResult(object state)
            {
                this.state = state;
            }

            public object AsyncState
            {
                get { return state; }
            }

            public WaitHandle AsyncWaitHandle
            {
                get { return new ManualResetEvent(true); }
            }

            public bool CompletedSynchronously
            {
                get { return true; }
            }

            public bool IsCompleted
            {
                get { return true; }
            }
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent;
    }

    public class GamerProfile
    {
        public Texture2D GamerPicture;
    }

    public class SignedInGamer
    {
        static readonly List<SignedInGamer> signedInGamers = new List<SignedInGamer>();

        readonly GamerProfile profile = new GamerProfile();

        public PlayerIndex PlayerIndex;
        public string Gamertag;
        public bool IsSignedInToLive;
        public GamerPrivileges Privileges = new GamerPrivileges();

        /// <summary>
        /// Nobody is signed in unless a test adds a gamer here.
        /// </summary>
        public static List<SignedInGamer> SignedInGamers
        {
            get { return signedInGamers; }
        }

        public SignedInGamer(PlayerIndex playerIndex, string gamertag, Texture2D gamerPicture, bool isSignedInToLive, bool allowPurchaseContent)
        {
            PlayerIndex = playerIndex;
            Gamertag = gamertag;
            profile.GamerPicture = gamerPicture;
            IsSignedInToLive = isSignedInToLive;
            Privileges.AllowPurchaseContent = allowPurchaseContent;
        }

        public GamerProfile GetProfile()
        {
            return profile;
        }
    }

    public class GamerServicesComponent : IGameComponent
    {
        public GamerServicesComponent(Game game)
        {
        }

        public void Initialize()
        {
        }
    }
}
