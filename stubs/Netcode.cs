// Stand-in for Unity's Netcode: a loaded network manager with its prefab list, and network objects to spawn.
using System.Linq;
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager Singleton => UnityEngine.Object.All.OfType<NetworkManager>().FirstOrDefault();
        public NetworkConfig NetworkConfig = new NetworkConfig();
        public bool IsServer;
    }

    public class NetworkConfig
    {
        public NetworkPrefabs Prefabs = new NetworkPrefabs();
    }

    public class NetworkPrefabs
    {
        public Il2CppSystem.Collections.Generic.List<NetworkPrefab> Prefabs = new Il2CppSystem.Collections.Generic.List<NetworkPrefab>();
    }

    public class NetworkPrefab
    {
        public GameObject Prefab;
    }

    public class NetworkObject : MonoBehaviour
    {
        public bool IsSpawned;
        /// <summary>
        /// Here Spawn only sets IsSpawned and ignores destroyWithScene; Netcode's Spawn also
        /// replicates the object to clients.
        /// </summary>
        public void Spawn(bool destroyWithScene) => IsSpawned = true;
    }
}
