// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (sign-in, messages, marketplace,
// trial), which MonoGame does not have. Only the members the game calls are here. It is a
// sign-in, message and billing stand-in: nobody is signed in at start, ShowSignIn signs in the
// machine's user, a composed message goes to standard output, and the marketplace answers
// unpaid, so the game stays a trial unless a test's own call sets SimulateTrialMode false.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public enum GamerPrivilegeSetting { Blocked, FriendsOnly, Everyone }

    public class GamerPrivileges
    {
        public GamerPrivilegeSetting AllowCommunication { get; internal set; }
        public bool AllowPurchaseContent { get; internal set; }
    }

    public class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();

        public string Gamertag { get; internal set; }
    }

    public class SignedInGamer : Gamer
    {
        public PlayerIndex PlayerIndex { get; internal set; }
        public bool IsSignedInToLive { get; internal set; }
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    public class SignedInGamerCollection
    {
        readonly Dictionary<PlayerIndex, SignedInGamer> gamers = new Dictionary<PlayerIndex, SignedInGamer>();

        /// <summary>The gamer signed in on that controller, or null.</summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers.TryGetValue(index, out SignedInGamer gamer) ? gamer : null; }
        }

        internal void Add(SignedInGamer gamer)
        {
            gamers[gamer.PlayerIndex] = gamer;
        }
    }

    public static class Guide
    {
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        /// <summary>The stand-in's dialogs close at once, so the Guide is never showing.</summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>Signs the machine's user in on controller One.</summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            SignedInGamer gamer = new SignedInGamer();
            gamer.Gamertag = Environment.UserName;
            gamer.PlayerIndex = PlayerIndex.One;
            gamer.IsSignedInToLive = onlineOnly;
            gamer.Privileges.AllowCommunication = GamerPrivilegeSetting.Everyone;
            gamer.Privileges.AllowPurchaseContent = true;
            Gamer.SignedInGamers.Add(gamer);
            Console.WriteLine("Guide: " + gamer.Gamertag + " signed in.");
        }

        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients)
        {
            Console.WriteLine("Guide: message from " + Gamer.SignedInGamers[player].Gamertag + ":");
            Console.WriteLine(text);
        }

        /// <summary>Billing stand-in: nothing is ever bought.</summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Guide: marketplace shown to " + Gamer.SignedInGamers[player].Gamertag
                + "; nothing was bought, the game stays a trial.");
        }
    }
}
