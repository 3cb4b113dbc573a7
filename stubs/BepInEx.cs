// Stand-in for BepInEx, the loader that puts plug-ins into the game, which no registry serves: the plug-in
// base class and the attribute that names a plug-in. A host loads a plug-in with AddComponent.
using System;
using UnityEngine;

namespace BepInEx
{
    public abstract class BaseUnityPlugin : MonoBehaviour { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BepInPlugin(string guid, string name, string version) : Attribute { public string GUID => guid; public string Name => name; public string Version => version; }
}
