// Stand-in for the Photon client library's common types (ExitGames.Client.Photon): only what the game's scripts use.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    // Photon's Hashtable: a missing key reads as null instead of throwing.
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object v; return TryGetValue(key, out v) ? v : null; }
            set { base[key] = value; }
        }
    }

    public enum ConnectionProtocol { Udp = 0 }

    public enum DebugLevel { }
}
