// Stand-in for the game's own classes, which can't be had here.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Campfire : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Interact_CastFinished() { }
}

public class CharacterData { public bool dead; }

public class Character : MonoBehaviour
{
    public static List<Character> AllCharacters = new();
    public CharacterData data = new();
    public Vector3 Center => transform.position;
    void Awake() => AllCharacters.Add(this);
}

public class MushroomZombie : MonoBehaviour
{
    Character character;
    public float distanceToEnable, zombieSprintDistance;
    void Awake() { character = GetComponent<Character>(); ZombieManager.Instance.zombies.Add(this); }
    public void DestroyZombie() { ZombieManager.Instance.zombies.Remove(this); Character.AllCharacters.Remove(character); Destroy(gameObject); }
}

public class ZombieManager : MonoBehaviour
{
    public static ZombieManager Instance;
    public List<MushroomZombie> zombies = new();
    public int maxActiveZombies;
    void Awake() => Instance = this;
}
