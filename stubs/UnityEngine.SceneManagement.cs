// Stand-in for Unity's scene manager, which can't be had here.

namespace UnityEngine.SceneManagement;

public struct Scene { public string name; }

public enum LoadSceneMode { Single }

public static class SceneManager
{
    static Scene active = new() { name = "" };
    public static event System.Action<Scene, LoadSceneMode> sceneLoaded;
    public static Scene GetActiveScene() => active;
    public static void LoadScene(string name)
    {
        // This loads at once, unlike Unity, which finishes LoadScene the next frame.
        foreach (GameObject go in GameObject.all.ToArray()) if (!go.kept) Object.Destroy(go);
        active = new() { name = name };
        sceneLoaded?.Invoke(active, LoadSceneMode.Single);
    }
}
