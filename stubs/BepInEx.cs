// Stand-in for the BepInEx plugin loader's types: the plugin attribute and the plugin base class.
using System;
using UnityEngine;

namespace BepInEx;

[AttributeUsage(AttributeTargets.Class)]
public class BepInPlugin : Attribute
{
    public BepInPlugin(string GUID, string Name, string Version) { }
}

public class BaseUnityPlugin : MonoBehaviour { }
