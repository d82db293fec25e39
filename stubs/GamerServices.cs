// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices, which MonoGame 3.8 does not have:
// sign-in is not rebuilt; one local gamer, named after the user of this machine, is always signed in.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedInGamer
    {
        public string Gamertag { get; }

        internal SignedInGamer(string gamertag) { Gamertag = gamertag; }
    }

    public static class Gamer
    {
        public static IList<SignedInGamer> SignedInGamers { get; } = new[] { new SignedInGamer(Environment.UserName) };
    }
}
