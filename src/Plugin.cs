/*
 * Raises the mushroom zombie cap each time a distinct campfire finishes being lit, and keeps
 * zombies gathered around a living player. A Harmony postfix on the campfire's finished cast feeds
 * a static set of lit campfire ids, and that set fixes the target cap. A hidden, persistent runner
 * hosts ZombieDoubler, whose Update runs every two seconds, only on the master client. Each run
 * writes the cap into ZombieManager, replaces far-off zombies and tops up nearby ones. Every scene
 * load resets the timer, and a lobby-like scene also clears the lit set.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BepInEx;
using HarmonyLib;
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;

namespace DoubleZombies
{
    [BepInPlugin("com.synoza.doublezombies", "Campfire Doubles Zombies", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        private static GameObject runner;
        void Awake()
        {
            new Harmony("com.synoza.doublezombies").PatchAll();
            // The runner is static, so a repeated Awake still patches but never adds a second
            // ZombieDoubler.
            if (runner != null) return;
            runner = new GameObject("DoubleZombies_Runner"); runner.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(runner); runner.AddComponent<ZombieDoubler>();
        }
    }

    [HarmonyPatch(typeof(Campfire), "Interact_CastFinished")]
    static class Patch_CampfireLit
    {
        static void Postfix(Campfire __instance) => ZombieDoubler.OnCampfireLit(__instance);
    }

    public class ZombieDoubler : MonoBehaviour
    {
        /// <summary>
        /// Instance ids make relighting the same campfire count only once.
        /// </summary>
        static readonly HashSet<int> litIds = new HashSet<int>();
        static int litCount = 0;
        static int targetZombies = 1;

        static readonly FieldInfo charField = AccessTools.Field(typeof(MushroomZombie), "character");

        public static void OnCampfireLit(Campfire cf)
        {
            if (cf == null) return;
            // The cap is two to the power of distinct fires: one fire gives 2, three give 8, and
            // six or more are held at 64.
            if (litIds.Add(cf.GetInstanceID())) { litCount = litIds.Count; targetZombies = Mathf.Min(64, 1 << litCount); }
        }
        void OnEnable() => SceneManager.sceneLoaded += OnSceneLoaded;
        void OnDisable() => SceneManager.sceneLoaded -= OnSceneLoaded;
        void OnSceneLoaded(Scene s, LoadSceneMode m)
        {
            timer = 0f;
            if (IsLobby(s.name)) { litIds.Clear(); litCount = 0; targetZombies = 1; }
        }
        /// <summary>
        /// Matching is by case-insensitive substring, so any scene whose name contains one of these
        /// words counts as a lobby.
        /// </summary>
        static bool IsLobby(string s) => s.IndexOf("airport", StringComparison.OrdinalIgnoreCase) >= 0
                                      || s.IndexOf("lobby", StringComparison.OrdinalIgnoreCase) >= 0
                                      || s.IndexOf("menu", StringComparison.OrdinalIgnoreCase) >= 0
                                      || s.IndexOf("title", StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>
        /// Prefers the private field read by reflection, and falls back to the component when the
        /// field is missing or null.
        /// </summary>
        static Character GetZombieChar(MushroomZombie z) => (charField != null ? charField.GetValue(z) as Character : null) ?? z.GetComponent<Character>();

        float timer = 0f;
        string prefabKey = null;

        void Update()
        {
            if (IsLobby(SceneManager.GetActiveScene().name)) return;
            timer += Time.deltaTime;
            // The timer runs on every client, but only the master client acts once two seconds
            // have passed.
            if (timer < 2f) return; timer = 0f;
            if (!PhotonNetwork.IsMasterClient) return;
            if (Character.AllCharacters == null || Character.AllCharacters.Count == 0) return;

            // The target is the first living character that no zombie is bound to; if every living
            // player already has one, this tick does nothing.
            Character target = null;
            ZombieManager zm = ZombieManager.Instance;
            foreach (Character c in Character.AllCharacters)
            {
                if (c == null || c.data == null || c.data.dead) continue;
                bool hasZombie = false;
                if (zm != null && zm.zombies != null)
                    for (int i = 0; i < zm.zombies.Count; i++)
                        if (zm.zombies[i] != null && GetZombieChar(zm.zombies[i]) == c) { hasZombie = true; break; }
                if (!hasZombie) { target = c; break; }
            }
            if (target == null || zm == null) return;

            zm.maxActiveZombies = targetZombies;
            int valid = 0;
            if (zm.zombies != null)
            {
                for (int i = zm.zombies.Count - 1; i >= 0; i--)
                {
                    MushroomZombie z = zm.zombies[i];
                    if (z == null) continue;
                    Character ch = GetZombieChar(z);
                    if (ch == null) continue;
                    z.distanceToEnable = 999f; z.zombieSprintDistance = 999f;
                    float d = Vector3.Distance(ch.Center, target.Center);
                    // A zombie more than 100 units away is replaced 1.5 units above the target, and
                    // the replacement counts as valid.
                    if (d > 100f) { z.DestroyZombie(); SpawnZombie(target.Center + Vector3.up * 1.5f); }
                    valid++;
                }
            }
            // Adds at most one zombie per tick on a 10-unit ring; with a cap of 8 and 3 valid
            // zombies, filling up takes five ticks.
            if (valid < targetZombies) { Vector2 o = UnityEngine.Random.insideUnitCircle.normalized * 10f; SpawnZombie(target.Center + new Vector3(o.x, 1.5f, o.y)); }
        }

        /// <summary>
        /// Whichever key first instantiates successfully becomes the cached prefab key.
        /// </summary>
        void SpawnZombie(Vector3 pos)
        {
            // Try a zombie prefab key from Photon's pool, then a list of likely names.
            string found = null;
            if (prefabKey == null && PhotonNetwork.PrefabPool is DefaultPool pool && pool.ResourceCache != null)
            {
                foreach (string k in pool.ResourceCache.Keys)
                    if (k != null && k.IndexOf("zombie", StringComparison.OrdinalIgnoreCase) >= 0) { found = k; break; }
            }
            string[] keys = prefabKey != null
                ? new[] { prefabKey }
                : new[] { found, "MushroomZombie", "Zombie", "Enemies/MushroomZombie" };
            foreach (string k in keys)
            {
                if (k == null) continue;
                // Exceptions are swallowed so the next name is tried; if every name fails, nothing
                // spawns.
                try { GameObject go = PhotonNetwork.Instantiate(k, pos, Quaternion.identity, 0); if (go != null) { prefabKey = k; break; } }
                catch { }
            }
        }
    }
}
