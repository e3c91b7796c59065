// Stand-in for Xbox Live's sign-in and marketplace services (Microsoft.Xna.Framework.GamerServices),
// which MonoGame does not have. It holds only what the game calls: the game is unpaid, a gamer is
// signed in on each pad, and the store opens and closes again without taking a payment.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>
        /// The game is unpaid. Only a test's own call may set this false.
        /// </summary>
        public static bool IsTrialMode { get; set; } = true;

        public static bool IsVisible { get; internal set; }

        /// <summary>
        /// Opens the store. The next update of GamerServicesComponent closes it with no purchase.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            IsVisible = true;
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            IsVisible = true;
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            Guide.IsVisible = false;
            base.Update(gameTime);
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get { return true; } }
    }

    public class Gamer
    {
        private static Dictionary<PlayerIndex, SignedInGamer> _SignedInGamers = new Dictionary<PlayerIndex, SignedInGamer>
        {
            { PlayerIndex.One, new SignedInGamer() },
            { PlayerIndex.Two, new SignedInGamer() },
            { PlayerIndex.Three, new SignedInGamer() },
            { PlayerIndex.Four, new SignedInGamer() }
        };

        public static Dictionary<PlayerIndex, SignedInGamer> SignedInGamers { get { return _SignedInGamers; } }
    }

    public class SignedInGamer : Gamer
    {
        private GamerPrivileges _Privileges = new GamerPrivileges();

        public GamerPrivileges Privileges { get { return _Privileges; } }
    }

    public class GamerPrivilegeException : Exception
    {
    }
}
