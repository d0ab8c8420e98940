/*
 * Adds an in-game item spawner menu toggled with F5. OnUpdate opens or closes the menu and builds
 * a search string from typed keys. OnGUI draws the filtered item list with World and Player
 * buttons, and SpawnEntry creates the chosen item. RefreshItems rebuilds the shared itemList each
 * time the menu opens, taking pickups from a SpawnerDatabase first and otherwise NetworkManager
 * prefabs that carry an InventoryItem. The SpawnerDatabase and SpawnerPickups it finds or creates
 * are cached in fields, and database entries are later spawned by index through that same
 * SpawnerPickups.
 */
using MelonLoader;
using UnityEngine;
using Il2CppInterop.Runtime;
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using System.Collections.Generic;
using Il2CppFriendlyFoe.Debug;
using Il2Cpp;
using Unity.Netcode;
using Il2CppFriendlyFoe;

[assembly: MelonInfo(typeof(PitOfGoblinSpawner.SpawnerMod), "PitOfGoblinSpawner", "1.0.0", "Unknown")]

namespace PitOfGoblinSpawner
{
    public class SpawnerMod : MelonMod
    {
        private bool showMenu = false;
        private string searchQuery = "";
        private Vector2 scrollPos = Vector2.zero;
        
        /// <summary>
        /// Stays null until RefreshItems runs, and after that is reused for every database spawn.
        /// </summary>
        private SpawnerPickups pickupSpawner = null;
        private SpawnerDatabase database = null;
        /// <summary>
        /// Rebuilt by RefreshItems and filtered again by OnGUI on every GUI pass.
        /// </summary>
        private List<SpawnableEntry> itemList = new List<SpawnableEntry>();

        /// <summary>
        /// Each entry uses one source. A DbIndex of zero or more means a database pickup; otherwise
        /// Prefab is used.
        /// </summary>
        private class SpawnableEntry
        {
            public string Name;
            public int DbIndex = -1;       // For SpawnerDatabase items
            public GameObject Prefab = null; // For NetworkManager prefabs
        }

        public override void OnUpdate()
        {
            // F5 to toggle menu
            if (Input.GetKeyDown(KeyCode.F5))
            {
                showMenu = !showMenu;
                if (showMenu)
                {
                    // Opening the menu reloads items, while closing it leaves the list and query
                    // as they were.
                    RefreshItems();
                }
            }

            // Keyboard input for the search field
            if (showMenu)
            {
                // The cursor is freed on every frame while the menu is open, and closing the menu
                // does not lock it again.
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;

                // inputString holds the characters typed this frame. Backspace removes the last
                // character, Enter and Return are dropped, and any other character is appended.
                foreach (char c in Input.inputString)
                {
                    if (c == '\b') { // Backspace
                        if (searchQuery.Length > 0)
                            searchQuery = searchQuery.Substring(0, searchQuery.Length - 1);
                    } else if (c != '\n' && c != '\r') { // Enter
                        searchQuery += c;
                    }
                }
            }
        }

        private void RefreshItems()
        {
            // Cleared first so that reopening the menu does not duplicate entries.
            itemList.Clear();

            // Find SpawnerDatabase
            if (database == null)
            {
                // Takes the first database found, and it is not searched for again once set.
                var databases = Resources.FindObjectsOfTypeAll<SpawnerDatabase>();
                if (databases != null && databases.Length > 0)
                    database = databases[0];
            }

            // Find or create SpawnerPickups
            if (pickupSpawner == null)
            {
                var spawners = Resources.FindObjectsOfTypeAll<SpawnerPickups>();
                if (spawners != null && spawners.Length > 0)
                {
                    pickupSpawner = spawners[0];
                }
                else
                {
                    // Made only when no SpawnerPickups exists, and kept across scene loads.
                    GameObject go = new GameObject("CustomPOGSpawner");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    pickupSpawner = go.AddComponent<SpawnerPickups>();
                }
            }
            // A database is linked only if the spawner has none, so an existing link is kept.
            if (database != null && pickupSpawner.m_database == null)
                pickupSpawner.m_database = database;

            // Strategy 1: Use SpawnerDatabase pickups
            if (database != null && database.m_pickups != null && database.m_pickups.Count > 0)
            {
                for (int i = 0; i < database.m_pickups.Count; i++)
                {
                    var info = database.m_pickups[i];
                    // Null pickups are skipped, but i still advances, so DbIndex always matches
                    // the pickup's position in the database.
                    if (info == null) continue;

                    string name = pickupSpawner.GetCellTitle(info);
                    // If there is no title, index 3 becomes "Item #3".
                    if (string.IsNullOrEmpty(name))
                        name = $"Item #{i}";

                    itemList.Add(new SpawnableEntry { Name = name, DbIndex = i });
                }
                MelonLogger.Msg($"Loaded {itemList.Count} items from SpawnerDatabase.");
            }
            // Strategy 2: Fallback to NetworkManager prefabs (game items only)
            else if (NetworkManager.Singleton != null && NetworkManager.Singleton.NetworkConfig != null)
            {
                var prefabs = NetworkManager.Singleton.NetworkConfig.Prefabs.Prefabs;
                // Gets the count through the IReadOnlyCollection interface.
                int count = prefabs.Cast<Il2CppSystem.Collections.Generic.IReadOnlyCollection<NetworkPrefab>>().Count;
                for (int i = 0; i < count; i++)
                {
                    var prefab = prefabs[i];
                    if (prefab == null || prefab.Prefab == null) continue;

                    // Only add inventory items (skip system prefabs)
                    var item = prefab.Prefab.GetComponent<InventoryItem>();
                    // Prefabs without an InventoryItem are left out.
                    if (item != null)
                    {
                        itemList.Add(new SpawnableEntry { 
                            Name = prefab.Prefab.name, 
                            Prefab = prefab.Prefab 
                        });
                    }
                }
                MelonLogger.Msg($"Loaded {itemList.Count} items from NetworkManager prefabs.");
            }
            else
            {
                // itemList stays empty, so OnGUI shows the Reload button.
                MelonLogger.Warning("NetworkManager not ready yet! Load into a match first.");
            }
        }

        private void SpawnEntry(SpawnableEntry entry, bool onPlayer)
        {
            // If it's a database entry, use SpawnerPickups
            if (entry.DbIndex >= 0 && pickupSpawner != null)
            {
                if (onPlayer)
                    pickupSpawner.OnSpawnOnPlayer(entry.DbIndex);
                else
                    pickupSpawner.OnSpawnInWorld(entry.DbIndex);
            }
            // If it's a raw prefab entry, use NetworkObject
            else if (entry.Prefab != null)
            {
                // Netcode spawning is done only by the server, so clients stop here.
                if (NetworkManager.Singleton == null || !NetworkManager.Singleton.IsServer)
                {
                    MelonLogger.Warning("You must be the host/server to spawn networked items!");
                    return;
                }

                // Stays at the origin if neither a local player nor a main camera is found.
                Vector3 spawnPos = Vector3.zero;

                // Get spawn position from local player
                var services = Resources.FindObjectsOfTypeAll<SpawnedObjectsService>();
                if (services != null && services.Length > 0 && services[0].LocalPlayer != null)
                {
                    var playerTf = services[0].LocalPlayer.transform;
                    // For a player at (0,0,0) facing +z, Player gives (0,1.2,0) and World gives
                    // (0,0.5,1.5).
                    if (onPlayer)
                        spawnPos = playerTf.position + Vector3.up * 1.2f;
                    else
                        spawnPos = playerTf.position + playerTf.forward * 1.5f + Vector3.up * 0.5f;
                }
                else if (Camera.main != null)
                {
                    var camTf = Camera.main.transform;
                    // The camera fallback puts the item 2 units ahead in both modes.
                    spawnPos = camTf.position + camTf.forward * 2f;
                }

                GameObject go = UnityEngine.Object.Instantiate(entry.Prefab, spawnPos, Quaternion.identity);
                var netObj = go.GetComponent<NetworkObject>();
                if (netObj != null)
                {
                    // Spawn(true) sets destroyWithScene, so the object is removed when its scene
                    // unloads.
                    netObj.Spawn(true);
                    MelonLogger.Msg($"Spawned {entry.Name} at {spawnPos}");
                }
            }
        }

        public override void OnGUI()
        {
            // Nothing is drawn while the menu is closed.
            if (!showMenu) return;

            GUI.Box(new Rect(20, 20, 360, 520), "Pit of Goblin - Item Spawner (F5)");

            // Search bar
            GUI.Label(new Rect(35, 50, 60, 25), "Search:");
            GUI.Box(new Rect(95, 50, 205, 25), "");
            // Only a label. The text itself is edited in OnUpdate, not through a GUI text field.
            GUI.Label(new Rect(100, 52, 195, 22), string.IsNullOrEmpty(searchQuery) ? "<Type to filter...>" : searchQuery);

            // Clear button
            if (GUI.Button(new Rect(305, 50, 60, 25), "Clear"))
            {
                searchQuery = "";
            }

            // With no items, only the reload prompt is shown and the list is skipped.
            if (itemList.Count == 0)
            {
                if (GUI.Button(new Rect(35, 90, 330, 30), "Reload Items"))
                {
                    RefreshItems();
                }
                GUI.Label(new Rect(35, 130, 330, 40), "No items loaded yet. Enter a match and click Reload.");
                return;
            }

            // Filter items
            List<SpawnableEntry> filtered = new List<SpawnableEntry>();
            foreach (var entry in itemList)
            {
                // Matches a case-insensitive substring, so "sw" matches "Sword"; an empty query
                // keeps every entry.
                if (string.IsNullOrEmpty(searchQuery) || 
                    entry.Name.IndexOf(searchQuery, System.StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    filtered.Add(entry);
                }
            }

            // Scroll view
            scrollPos = GUI.BeginScrollView(new Rect(30, 85, 340, 440), scrollPos, new Rect(0, 0, 315, filtered.Count * 32));

            // Row offset inside the scroll view. The content height of filtered.Count times 32
            // matches this row step, so 10 items give 320 pixels.
            int y = 0;
            foreach (var entry in filtered)
            {
                GUI.Label(new Rect(5, y + 4, 185, 25), entry.Name);
                if (GUI.Button(new Rect(190, y, 60, 26), "World"))
                {
                    SpawnEntry(entry, false);
                }
                if (GUI.Button(new Rect(255, y, 60, 26), "Player"))
                {
                    SpawnEntry(entry, true);
                }
                // Each row is 32 pixels tall: a 26-pixel button plus a gap.
                y += 32;
            }

            // Must close the BeginScrollView call so that GUI layout stays balanced.
            GUI.EndScrollView();
        }
    }
}
