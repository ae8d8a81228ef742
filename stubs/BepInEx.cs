// Stand-in for the BepInEx plug-in loader: the plug-in base class and the attributes that
// describe a plug-in. The loader's part, adding the plug-in to a GameObject, is played by the
// example with AddComponent.
using System;
using UnityEngine;

namespace BepInEx
{
    public class BaseUnityPlugin : MonoBehaviour { }

    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string guid, string name, string version) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags { HardDependency }

        public BepInDependency(string dependencyGuid, DependencyFlags flags) { }
    }
}
