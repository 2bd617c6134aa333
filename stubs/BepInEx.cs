// Stand-in for the BepInEx mod loader, which can't be had here.
namespace BepInEx;

public class BepInPlugin : System.Attribute
{
    public BepInPlugin(string GUID, string Name, string Version) { this.GUID = GUID; this.Name = Name; this.Version = Version; }
    public readonly string GUID, Name, Version;
}

public abstract class BaseUnityPlugin : UnityEngine.MonoBehaviour { }
