// Stand-in for the game's own classes (its interop assembly): the debug spawner, items and the local player.
using System.Linq;
using UnityEngine;

namespace Il2CppFriendlyFoe.Debug
{
    public class PickupInfo
    {
        public string m_title;
        public GameObject m_prefab;
    }

    public class SpawnerDatabase : UnityEngine.Object
    {
        public Il2CppSystem.Collections.Generic.List<PickupInfo> m_pickups = new Il2CppSystem.Collections.Generic.List<PickupInfo>();
    }

    public class SpawnerPickups : MonoBehaviour
    {
        public SpawnerDatabase m_database;
        public string GetCellTitle(PickupInfo info) => info.m_title;
        public void OnSpawnOnPlayer(int index) => Spawn(index, false);
        public void OnSpawnInWorld(int index) => Spawn(index, true);

        private void Spawn(int index, bool inFront)
        {
            var info = m_database.m_pickups[index];
            var player = UnityEngine.Object.All.OfType<Il2Cpp.SpawnedObjectsService>().FirstOrDefault()?.LocalPlayer?.transform ?? new Transform();
            var at = inFront ? player.position + player.forward * 2f : player.position;
            Instantiate(info.m_prefab, at, Quaternion.identity);
            System.Console.WriteLine($"Spawned {info.m_title} at {at}");
        }
    }
}

namespace Il2CppFriendlyFoe
{
    public class InventoryItem : MonoBehaviour { }
}

namespace Il2Cpp
{
    public class SpawnedObjectsService : MonoBehaviour
    {
        public GameObject LocalPlayer;
    }
}
