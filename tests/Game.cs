/*
 * Patching the plugin's Edit and CodeAfterSpawn methods and redirecting the console both come
 * before AddComponent, which sends Awake at once, so every hook call and log line during load is
 * captured. Edited is read from Hooks straight after, so it holds just the blueprints passed to
 * EditBlueprint at load. Hooks is static and is not cleared here, so calls made later by tests
 * keep appending to it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using HarmonyLib;
using Landfall.TABS;
using UnityEngine;

namespace DengDuaLang.Tests;

/// <summary>
/// The game, shared as in the process: content beyond the stock, the hooks watched, the log kept,
/// then the plugin loaded once as the loader does.
/// </summary>
public class Game
{
    /// <summary>
    /// This is static because Record is a static Harmony prefix and has no fixture instance to
    /// write to.
    /// </summary>
    public static readonly List<(string hook, object[] args)> Hooks = new();
    public readonly LandfallUnitDatabase Db = LandfallUnitDatabase.GetDatabase();
    public readonly UnitBlueprint Monk;
    public readonly GameObject Arrow;
    public readonly UnitBlueprint[] Edited;
    public readonly StringWriter Log = new();

    public UnitBlueprint Jege => Db.UnitBlueprints.Single(unit => unit.name == "杰哥");

    public Game()
    {
        Monk = new UnitBlueprint
        {
            name = "Monk",
            m_props = new[] { Prop("Shirt001"), Prop("Shoes001") },
            m_propData = new[] { new PropItemData { m_scale = new Vector3(1, 1, 1) }, new PropItemData { m_scale = new Vector3(.5f, 1, 2) } },
            objectsToSpawnAsChildren = new[] { new GameObject("Chant"), new GameObject("Meditate") }
        };
        foreach (GameObject ability in Monk.objectsToSpawnAsChildren) ability.AddComponent<UnitEditor.SpecialAbility>();
        Arrow = new GameObject("Arrow");
        Arrow.AddComponent<ProjectileHit>();
        new GameObject("Team").AddComponent<TeamHolder>().transform.SetParent(Arrow.transform);

        Harmony harmony = new Harmony("DengDuaLang.Tests");
        // Each matching method gets a prefix that returns void, so Harmony still runs the original
        // after recording the call.
        foreach (MethodInfo hook in typeof(UManager).GetMethods().Where(method => method.Name.StartsWith("Edit") || method.Name == "CodeAfterSpawn"))
            harmony.Patch(hook, prefix: new HarmonyMethod(typeof(Game), nameof(Record)));
        // This is set before the plugin loads, so its console lines, and any exception Engine
        // logs, land in Log.
        System.Console.SetOut(Log);
        new GameObject("BepInEx").AddComponent(typeof(UManager).Assembly.GetTypes().Single(type => type.GetCustomAttribute<BepInPlugin>() != null));
        Edited = Hooks.Where(call => call.hook == "EditBlueprint").Select(call => (UnitBlueprint)call.args[0]).ToArray();
    }

    GameObject Prop(string name) => Db.Objects.Values.Single(prop => prop.name == name);

    /// <summary>
    /// Harmony fills __originalMethod and __args by these parameter names.
    /// </summary>
    static void Record(MethodBase __originalMethod, object[] __args) => Hooks.Add((__originalMethod.Name, __args));
}
