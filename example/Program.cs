// Plays the host's part: loads the plugin as the mod loader does, then plays as the game would.
using System;
using System.Linq;
using System.Reflection;
using BepInEx;
using DoubleZombies;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;

// Returns null if Plugin had no BepInPlugin attribute, and the next line would then throw.
var info = typeof(Plugin).GetCustomAttribute<BepInPlugin>();
Console.WriteLine($"Loaded {info.Name} {info.Version}");
new GameObject("BepInEx_Manager").AddComponent<Plugin>();
PhotonNetwork.IsMasterClient = true;
// Play reads this variable on each call, so reassigning it later measures from the new player.
Character player = Level("Level_1");
var prefab = new GameObject("MushroomZombie");
// The prefab is deactivated first so no Awake runs, and the prefab itself joins no zombie or
// character list.
prefab.SetActive(false); prefab.AddComponent<Character>(); prefab.AddComponent<MushroomZombie>();
((DefaultPool)PhotonNetwork.PrefabPool).ResourceCache["Enemies/ZombieNet"] = prefab;
// The copy is active, so its Awake registers it 150 units from the player.
PhotonNetwork.Instantiate("Enemies/ZombieNet", new Vector3(150, 0, 0), Quaternion.identity, 0);
Play(0, "start");
Play(1, "a tick");
var fires = (args.Length > 0 ? args : new[] { "Beach", "Jungle", "Snow" }).Select(n => new GameObject(n).AddComponent<Campfire>()).ToList();
// Appending the first fire lights it twice.
foreach (Campfire fire in fires.Append(fires[0]))
{
    fire.Interact_CastFinished();
    Play(1, "lit " + fire.gameObject.name);
}
Play(4, "four more ticks");
// Destroys the unkept player and manager.
SceneManager.LoadScene("Airport");
player = Level("Level_2");
Play(1, "a lobby, then a level");

static Character Level(string name)
{
    SceneManager.LoadScene(name);
    new GameObject("ZombieManager").AddComponent<ZombieManager>();
    return new GameObject("Player").AddComponent<Character>();
}

// Plays ticks of two seconds, then prints the cap and how far each zombie is.
void Play(int ticks, string after)
{
    // Eight 0.25 s frames make one two-second tick; Play(4) runs 32.
    for (int i = 0; i < ticks * 8; i++) Time.Frame(0.25f);
    var zombies = ZombieManager.Instance.zombies.Select(z => Vector3.Distance(z.transform.position, player.Center).ToString("0.0"));
    Console.WriteLine($"{after}: cap {ZombieManager.Instance.maxActiveZombies}, zombies at {string.Join(", ", zombies)}");
}
