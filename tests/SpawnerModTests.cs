/*
 * Drives SpawnerMod frame by frame through the stubs and checks the lines it draws and logs, which
 * Frame captures from the redirected console. The stubs keep objects, input and GUI state in
 * statics, so the assembly attribute runs the tests one at a time, and each test's constructor
 * resets that state before any frame.
 */
using System;
using System.IO;
using System.Linq;
using Il2Cpp;
using Il2CppFriendlyFoe;
using Il2CppFriendlyFoe.Debug;
using PitOfGoblinSpawner;
using Unity.Netcode;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SpawnerModTests
{
    private readonly SpawnerMod mod = new SpawnerMod();
    private readonly StringWriter output = new StringWriter();

    public SpawnerModTests()
    {
        // Without this, a NetworkManager, camera or database left by an earlier test would be
        // found through Object.All.
        UnityEngine.Object.All.Clear();
        Console.SetOut(output);
    }

    // One frame as the host runs it: the lines drawn and logged.
    private string[] Frame(KeyCode key = KeyCode.None, string typed = "", string click = null)
    {
        // Clearing the shared writer makes each call return only the lines of its own frame.
        output.GetStringBuilder().Clear();
        Input.KeyDown = key;
        Input.inputString = typed;
        GUI.Pressed = click;
        mod.OnUpdate();
        mod.OnGUI();
        // Dropping empty entries makes a frame that draws nothing return an empty array, which the
        // menu-closing check relies on.
        return output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
    }

    private static SpawnerDatabase Database(params string[] titles)
    {
        var database = new SpawnerDatabase();
        foreach (var title in titles)
            database.m_pickups.Add(title == null ? null : new PickupInfo { m_title = title, m_prefab = new GameObject(title) });
        return database;
    }

    private static NetworkManager Manager() => NetworkManager.Singleton ?? new GameObject("NetworkManager").AddComponent<NetworkManager>();

    /// <summary>
    /// Only prefabs with InventoryItem count as items, as the reload test shows with Goblin.
    /// </summary>
    private static void Prefab(string name, bool item)
    {
        var prefab = new GameObject(name);
        prefab.AddComponent<NetworkObject>();
        if (item) prefab.AddComponent<InventoryItem>();
        Manager().NetworkConfig.Prefabs.Prefabs.Add(new NetworkPrefab { Prefab = prefab });
    }

    [Fact]
    public void F5OpensTheMenuFreeingTheCursorAndClosesIt()
    {
        Database("Sword");
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        Assert.Contains("Label: Sword", Frame(KeyCode.F5));
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Empty(Frame(KeyCode.F5));
        // Assert.Single with a value checks that Sword appears exactly once, so reopening the menu
        // does not list it twice.
        Assert.Single(Frame(KeyCode.F5), "Label: Sword");
    }

    [Fact]
    public void TypingFiltersCaseInsensitivelyAndClearShowsAll()
    {
        Database("Sword", "Shield");
        Frame(KeyCode.F5);
        // A backspace on an empty filter, then S, W, x and a backspace that removes x, leave the
        // expected filter SW. It matches Sword regardless of case, but not Shield.
        var drawn = Frame(typed: "\bSWx\b\n\r");
        Assert.Contains("Label: SW", drawn);
        Assert.Contains("Label: Sword", drawn);
        Assert.DoesNotContain("Label: Shield", drawn);
        Assert.Contains("Label: Shield", Frame(click: "Clear"));
    }

    [Fact]
    public void DatabaseListsTitlesOrNumbersSkippingEmptySlots()
    {
        var database = Database("Sword", "", null, "Shield");
        // The first two labels come before the item list. Slot 1 has an empty title, so it shows
        // as Item #1, and the null slot 2 is skipped.
        var labels = Frame(KeyCode.F5).Where(line => line.StartsWith("Label: ")).Skip(2);
        Assert.Equal(new[] { "Label: Sword", "Label: Item #1", "Label: Shield" }, labels);
        Assert.Same(database, UnityEngine.Object.All.OfType<SpawnerPickups>().Single().m_database);
    }

    [Fact]
    public void WithoutDatabaseNetworkItemsLoadOnReloadAfterTheWarning()
    {
        Assert.Contains("[Warning] NetworkManager not ready yet! Load into a match first.", Frame(KeyCode.F5));
        Prefab("Crate", true);
        Prefab("Goblin", false);
        Manager().NetworkConfig.Prefabs.Prefabs.Add(new NetworkPrefab());
        // Only Crate counts: Goblin lacks InventoryItem and the last entry has no prefab.
        Assert.Contains("Loaded 1 items from NetworkManager prefabs.", Frame(click: "Reload Items"));
        Assert.Contains("Label: Crate", Frame());
    }

    [Fact]
    public void DatabaseItemSpawnsThroughTheExistingSpawnerAtItsIndex()
    {
        var database = Database("Sword", null, "Shield");
        new GameObject("Spawner").AddComponent<SpawnerPickups>().m_database = database;
        Frame(KeyCode.F5);
        // Shield keeps index 2 despite the null slot. With no local player, the stub spawns Player
        // at the origin and World two units along forward, at (0, 0, 2).
        Assert.Contains("Spawned Shield at (0, 0, 0)", Frame(click: "Player/Shield"));
        Assert.Contains("Spawned Shield at (0, 0, 2)", Frame(click: "World/Shield"));
        Assert.Single(UnityEngine.Object.All.OfType<SpawnerPickups>());
    }

    [Fact]
    public void DatabaseFoundOnReloadReachesTheSpawnerCreatedBeforeIt()
    {
        Frame(KeyCode.F5);
        Database("Sword");
        Frame(click: "Reload Items");
        Assert.Contains("Spawned Sword at (0, 0, 0)", Frame(click: "Player/Sword"));
    }

    [Fact]
    public void NetworkItemSpawnsOnlyAsServerByThePlayerElseCameraElseOrigin()
    {
        Prefab("Crate", true);
        Frame(KeyCode.F5);
        Assert.Contains("[Warning] You must be the host/server to spawn networked items!", Frame(click: "World/Crate"));
        Manager().IsServer = true;
        Assert.Contains("Spawned Crate at (0, 0, 0)", Frame(click: "World/Crate"));
        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 2, 0);
        // The camera at (0, 2, 0) plus 2 along the stub's forward (0, 0, 1) gives (0, 2, 2).
        Assert.Contains("Spawned Crate at (0, 2, 2)", Frame(click: "Player/Crate"));
        var player = new GameObject("Player");
        player.transform.position = new Vector3(1, 0, 2);
        new GameObject("Services").AddComponent<SpawnedObjectsService>().LocalPlayer = player;
        // From the player at (1, 0, 2), Player adds 1.2 up, and World adds 0.5 up and 1.5 forward,
        // giving (1, 0.5, 3.5).
        Assert.Contains("Spawned Crate at (1, 1.2, 2)", Frame(click: "Player/Crate"));
        Assert.Contains("Spawned Crate at (1, 0.5, 3.5)", Frame(click: "World/Crate"));
        // Exactly one object per accepted click; the refused first click spawned none.
        Assert.Equal(4, UnityEngine.Object.All.OfType<NetworkObject>().Count(spawned => spawned.IsSpawned));
    }
}
