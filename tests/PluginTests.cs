/*
 * Runs the plugin inside the stub engine. The constructor adds a Plugin, makes this process
 * master, empties the prefab cache and loads the Airport lobby. Each test then builds a level with
 * Level, which adds a ZombieManager and a player at the origin. Make adds further characters or
 * inactive prefabs, and Tick lights campfires, plays one two-second frame and returns the cap.
 */
using System.Linq;
using DoubleZombies;
using HarmonyLib;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// State is static: one class runs one test at a time, each from a lobby.
public class PluginTests
{
    readonly DefaultPool pool = (DefaultPool)PhotonNetwork.PrefabPool;

    public PluginTests()
    {
        new GameObject("BepInEx_Manager").AddComponent<Plugin>();
        PhotonNetwork.IsMasterClient = true;
        // The pool is static, so prefabs cached by an earlier test would stay without this.
        pool.ResourceCache.Clear();
        SceneManager.LoadScene("Airport");
    }

    static ZombieManager Level(string name)
    {
        SceneManager.LoadScene(name);
        var zm = new GameObject("ZombieManager").AddComponent<ZombieManager>();
        Make(default);
        return zm;
    }

    static GameObject Make(Vector3 at, bool zombie = false, bool active = true)
    {
        var go = new GameObject("Character");
        // Deactivated before components are added, so it sends no Awake and joins no list, which
        // fits it for use as a prefab.
        go.transform.position = at; go.SetActive(active);
        go.AddComponent<Character>();
        if (zombie) go.AddComponent<MushroomZombie>();
        return go;
    }

    static int Tick(params Campfire[] lit)
    {
        foreach (Campfire fire in lit) fire.Interact_CastFinished();
        Time.Frame(2f);
        return ZombieManager.Instance.maxActiveZombies;
    }

    [Fact]
    public void LoadingPatchesAndKeepsOneHiddenRunner()
    {
        var harmony = new Harmony("com.synoza.doublezombies");
        // Removing earlier patches first means HasAnyPatches checks the patches made by this new
        // Plugin.
        harmony.UnpatchAll(harmony.Id);
        new GameObject("BepInEx_Manager").AddComponent<Plugin>();
        Assert.True(Harmony.HasAnyPatches(harmony.Id));
        // Single passes only with exactly one runner, although every test adds a Plugin.
        GameObject runner = GameObject.all.Single(go => go.name == "DoubleZombies_Runner");
        Assert.Equal(HideFlags.HideAndDontSave, runner.hideFlags);
    }

    [Fact]
    public void EachDistinctCampfireDoublesTheCap()
    {
        Level("Level_1");
        Campfire[] fires = Enumerable.Range(0, 7).Select(i => new GameObject("Campfire").AddComponent<Campfire>()).ToArray();
        Assert.Equal(2, Tick(fires[0]));
        Assert.Equal(8, Tick(fires[1], fires[2]));
        Assert.Equal(8, Tick(fires[0]));
        // Seven distinct fires would give 2^7 = 128 by doubling alone; the test expects 64.
        Assert.Equal(64, Tick(fires[3], fires[4], fires[5], fires[6]));
    }

    [Fact]
    public void LobbiesClearTheFiresAndDoNotTick()
    {
        Level("Level_1");
        Tick(new GameObject("Campfire").AddComponent<Campfire>());
        Level("Level_2");
        // Level_2 follows Level_1 with no lobby and keeps the cap of 2; after MainMenu, Level_3
        // reads 1.
        Assert.Equal(2, Tick());
        Level("MainMenu");
        Assert.Equal(0, Tick());
        Level("Level_3");
        Assert.Equal(1, Tick());
    }

    [Fact]
    public void MasterTicksGatherZombiesAroundALivingPlayer()
    {
        ZombieManager zm = Level("Level_1");
        // Marks the player Level made at the origin dead; the living one is added at (0, 0, 50).
        Character.AllCharacters.Last().data.dead = true;
        MushroomZombie far = Make(new Vector3(200, 0, 0), zombie: true).GetComponent<MushroomZombie>();
        Make(new Vector3(0, 0, 50));
        pool.ResourceCache["ZombieShroom"] = Make(default, zombie: true, active: false);
        PhotonNetwork.IsMasterClient = false;
        Tick(new GameObject("Campfire").AddComponent<Campfire>());
        PhotonNetwork.IsMasterClient = true;
        // Two one-second frames: nothing is expected to change after the first, and after the
        // second the far zombie sits 1.5 above the living player.
        Time.Frame(1f);
        Assert.Equal(new[] { far }, zm.zombies);
        Time.Frame(1f);
        Assert.Equal(new Vector3(0, 1.5f, 50), zm.zombies[0].transform.position);
        Assert.Equal(10.11, Vector3.Distance(zm.zombies[1].transform.position, new Vector3(0, 0, 50)), 2);
        Tick();
        Assert.All(zm.zombies, z => Assert.Equal((999f, 999f), (z.distanceToEnable, z.zombieSprintDistance)));
        zm.zombies[1].transform.position = new Vector3(0, 0, 500);
        Tick();
        Assert.Equal(2, zm.zombies.Count);
    }

    [Fact]
    public void SpawnsOnlyZombiePrefabs()
    {
        ZombieManager zm = Level("Level_1");
        pool.ResourceCache["PlayerRig"] = Make(default, zombie: true, active: false);
        Tick();
        Assert.Empty(zm.zombies);
        pool.ResourceCache["ZombieShroom"] = pool.ResourceCache["PlayerRig"];
        Tick();
        Assert.Single(zm.zombies);
    }
}
