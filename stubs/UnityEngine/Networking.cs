// Stand-in for UNet (UnityEngine.Networking) and Unity's matchmaker
// (UnityEngine.Networking.Match), all in this process: every connection is a player on this
// machine, so all seats of a match are played here. A [Command] or [ClientRpc] method runs at once
// when called; a [SyncVar] hook is called with the new value on the frame after the value changes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Networking.Match;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }

    public class NetworkConnection
    {
        public int connectionId;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isLocalPlayer { get; internal set; }
        public bool hasAuthority { get; internal set; }

        readonly Dictionary<FieldInfo, object> synced = new Dictionary<FieldInfo, object>();

        IEnumerable<FieldInfo> HookedFields()
        {
            return GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => f.GetCustomAttribute<SyncVarAttribute>() != null && f.GetCustomAttribute<SyncVarAttribute>().hook != null);
        }

        internal void Snapshot()
        {
            foreach (FieldInfo f in HookedFields())
                synced[f] = f.GetValue(this);
        }

        /// <summary>Finds every changed SyncVar first, then calls the hooks, so that what a hook
        /// changes is delivered on the next frame.</summary>
        internal static void DeliverHooks(IEnumerable<NetworkBehaviour> behaviours)
        {
            var due = new List<Action>();
            foreach (NetworkBehaviour nb in behaviours.Where(b => b.awoken).ToList())
            {
                foreach (FieldInfo f in nb.HookedFields())
                {
                    object value = f.GetValue(nb);
                    if (Equals(value, nb.synced[f]))
                        continue;
                    nb.synced[f] = value;
                    string hook = f.GetCustomAttribute<SyncVarAttribute>().hook;
                    due.Add(() => Engine.Call(nb, hook, value));
                }
            }
            foreach (Action call in due)
                call();
        }
    }

    public static class NetworkServer
    {
        internal static int players;

        public static bool SpawnWithClientAuthority(GameObject obj, NetworkConnection conn)
        {
            // The connection is ignored and every NetworkBehaviour under the object gets
            // authority; UNet spawns the object on all clients and gives authority only to that
            // connection's client.
            foreach (NetworkBehaviour nb in obj.GetComponentsInChildren<NetworkBehaviour>())
                nb.hasAuthority = true;
            return true;
        }

        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            // Every added player is marked local, whatever connection and controller id are given;
            // in UNet, isLocalPlayer is true only on the client that owns that player.
            foreach (NetworkBehaviour nb in player.GetComponentsInChildren<NetworkBehaviour>())
                nb.isLocalPlayer = nb.hasAuthority = true;
            players++;
            return true;
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public bool dontDestroyOnLoad = true;
        public NetworkMatch matchMaker;
        internal MatchInfoSnapshot hosted;
        int connections;

        public int numPlayers { get { return NetworkServer.players; } }

        public void StartMatchMaker()
        {
            matchMaker = GetComponent<NetworkMatch>() ?? gameObject.AddComponent<NetworkMatch>();
        }

        public virtual void OnStartServer() { }

        public virtual void OnMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matchList) { }

        /// <summary>On success this machine hosts the match: the server starts and the host's own
        /// player joins.</summary>
        public virtual void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (!success)
                return;
            hosted = NetworkMatch.Find(matchInfo.networkId);
            NetworkServer.players = 0;
            // The host's player is added at once, with no OnStartHost, OnStartClient or
            // OnClientConnect call, whereas UNet's default OnMatchCreate starts the host through
            // StartHost, which makes those calls.
            OnStartServer();
            OnServerAddPlayer(new NetworkConnection { connectionId = connections++ }, 0);
        }

        /// <summary>On success a client connects to the match's host, which adds its player.</summary>
        public virtual void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (!success)
                return;
            NetworkManager host = NetworkMatch.Find(matchInfo.networkId).host;
            host.OnServerAddPlayer(new NetworkConnection { connectionId = host.connections++ }, 0);
        }

        /// <summary>
        /// Empty here, while UNet's default creates the playerPrefab and adds it with
        /// AddPlayerForConnection.
        /// </summary>
        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId) { }

        public void StopHost()
        {
            if (hosted != null)
                NetworkMatch.open.Remove(hosted);
            hosted = null;
            NetworkServer.players = 0;
        }
    }
}

namespace UnityEngine.Networking.Match
{
    public class MatchInfo
    {
        public ulong networkId;
    }

    public class MatchInfoSnapshot
    {
        public ulong networkId;
        public string name;
        public int maxSize;
        public int currentSize;
        internal NetworkManager host;
    }

    /// <summary>The matchmaker: a list of open matches kept in this process. A match ends with
    /// StopHost or when its host is gone.</summary>
    public class NetworkMatch : MonoBehaviour
    {
        public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

        internal static readonly List<MatchInfoSnapshot> open = new List<MatchInfoSnapshot>();
        static ulong lastId;

        internal static MatchInfoSnapshot Find(ulong networkId)
        {
            open.RemoveAll(m => m.host.destroyed);
            return open.FirstOrDefault(m => m.networkId == networkId);
        }

        public void ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults, int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback)
        {
            open.RemoveAll(m => m.host.destroyed);
            var list = open.Where(m => m.name.Contains(matchNameFilter)).Skip(startPageNumber * resultPageSize).Take(resultPageSize).ToList();
            Engine.Later(() => callback(true, "", list));
        }

        public void CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress, string privateClientAddress, int eloScoreForMatch, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            var match = new MatchInfoSnapshot { networkId = ++lastId, name = matchName, maxSize = (int)matchSize, currentSize = 1, host = GetComponent<NetworkManager>() };
            open.Add(match);
            Engine.Later(() => callback(true, "", new MatchInfo { networkId = match.networkId }));
        }

        /// <summary>Joining a full or unknown match fails.</summary>
        public void JoinMatch(ulong netId, string matchPassword, string publicClientAddress, string privateClientAddress, int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            MatchInfoSnapshot match = Find(netId);
            bool joined = match != null && match.currentSize < match.maxSize;
            if (joined)
                match.currentSize++;
            Engine.Later(() => callback(joined, joined ? "" : "Match not joinable", joined ? new MatchInfo { networkId = netId } : null));
        }
    }
}
