// Stand-in for Photon PUN networking, which can't be had here.
using System.Collections.Generic;
using UnityEngine;

namespace Photon.Pun;

public interface IPunPrefabPool { GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation); }

public class DefaultPool : IPunPrefabPool
{
    public readonly Dictionary<string, GameObject> ResourceCache = new();
    /// <summary>
    /// Unlike PUN, ids missing from ResourceCache are not loaded from Resources but give null.
    /// </summary>
    public GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation) =>
        ResourceCache.TryGetValue(prefabId, out GameObject prefab) ? Object.Instantiate(prefab, position, rotation) : null;
}

public static class PhotonNetwork
{
    public static bool IsMasterClient;
    public static IPunPrefabPool PrefabPool = new DefaultPool();
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group) =>
        PrefabPool.Instantiate(prefabName, position, rotation);
}
