// Example host: does MelonLoader's and the game's part. It loads the mod through its MelonInfo attribute, then runs
// one frame per line of standard input. Arguments: the spawner database's pickup titles ("" untitled, - empty slot).
using System.Reflection;
using Il2Cpp;
using Il2CppFriendlyFoe;
using Il2CppFriendlyFoe.Debug;
using MelonLoader;
using Unity.Netcode;
using UnityEngine;

// Loads the mod from the first DLL beside the host that carries MelonInfo, optionally fills a
// spawner database from the arguments, then turns each line of standard input into one frame. The
// first word of a line sets one-frame input or builds world objects, OnUpdate and OnGUI run in
// that order, and the input is reset afterwards. First throws if no DLL has the attribute.
var info = Directory.GetFiles(AppContext.BaseDirectory, "*.dll")
    .Select(file => Assembly.LoadFrom(file).GetCustomAttribute<MelonInfoAttribute>()).First(found => found != null);
var mod = (MelonMod)Activator.CreateInstance(info.Type);

if (args.Length > 0)
{
    var database = new SpawnerDatabase();
    foreach (var title in args)
        database.m_pickups.Add(title == "-" ? null : new PickupInfo { m_title = title, m_prefab = new GameObject(title) });
}

string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ');
    // Everything after the first space, so "click Player/Sword" gives "Player/Sword"; a line
    // without a space gives "".
    var rest = line.Contains(' ') ? line[(line.IndexOf(' ') + 1)..] : "";
    switch (words[0])
    {
        case "F5": Input.KeyDown = KeyCode.F5; break;
        // The two characters \b become a real backspace, so "type SWx\b" can reach the mod as
        // typed text.
        case "type": Input.inputString = rest.Replace("\\b", "\b"); break;
        case "click": GUI.Pressed = rest; break;
        case "host": Manager().IsServer = true; break;
        case "prefab":
            var prefab = new GameObject(words[1]);
            prefab.AddComponent<NetworkObject>();
            if (words.Length > 2) prefab.AddComponent<InventoryItem>();
            Manager().NetworkConfig.Prefabs.Prefabs.Add(new NetworkPrefab { Prefab = prefab });
            break;
        case "player":
            var service = UnityEngine.Object.All.OfType<SpawnedObjectsService>().FirstOrDefault()
                ?? new GameObject("Services").AddComponent<SpawnedObjectsService>();
            service.LocalPlayer ??= new GameObject("Player");
            service.LocalPlayer.transform.position = At(words);
            break;
        case "camera": (Camera.main ?? new GameObject("Main Camera").AddComponent<Camera>()).transform.position = At(words); break;
    }
    // Lines with an unknown first word, an empty line included, still run a frame.
    mod.OnUpdate();
    mod.OnGUI();
    // The reset makes a key, text or click count for exactly one frame.
    Input.KeyDown = KeyCode.None;
    Input.inputString = "";
    GUI.Pressed = null;
}

NetworkManager Manager() => NetworkManager.Singleton ?? new GameObject("NetworkManager").AddComponent<NetworkManager>();

// Needs three numbers after the command; fewer words throw an index error, and float.Parse follows
// the current culture.
Vector3 At(string[] words) => new(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3]));
