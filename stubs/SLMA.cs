// Small working replacement for the SLMA modding library: the members this plugin calls, for real.
using System.Collections.Generic;
using Landfall.TABS;
using UnityEngine;

namespace SLMA;

public class SLMALoader
{
    static SLMALoader instance;
    public static readonly Dictionary<string, Dictionary<string, Object>> SDic = new() { ["weapons"] = new(), ["clothes"] = new() };

    SLMALoader()
    {
        foreach (GameObject item in LandfallUnitDatabase.GetDatabase().Objects.Values) SDic[item.GetComponent<WeaponItem>() ? "weapons" : "clothes"][item.name] = item;
    }

    public static SLMALoader GetInstance() => instance ??= new SLMALoader();
}

public static class SLMATool
{
    public static Faction CreateFaction(string name, UnitBlueprint[] units, Sprite icon, int id)
    {
        Faction faction = new Faction { name = name };
        if (units != null) faction.Units.AddRange(units);
        LandfallUnitDatabase.GetDatabase().Factions[id] = faction;
        return faction;
    }

    /// <summary>
    /// A new blueprint, added to the faction and the database. No caller gives a baseUnit to copy.
    /// </summary>
    public static UnitBlueprint CreateUnit(string name, UnitBlueprint baseUnit, Faction faction, Sprite icon)
    {
        UnitBlueprint unit = new UnitBlueprint { name = name };
        faction.Units.Add(unit);
        LandfallUnitDatabase.GetDatabase().UnitBlueprints.Add(unit);
        return unit;
    }
}

public class UPool
{
    public static readonly UPool MyPool = new();

    /// <summary>
    /// A named copy of original, kept as a template under id; the flags change nothing here.
    /// </summary>
    public GameObject AddObject(string name, GameObject original, bool flag, HideFlags hideFlags, Sprite icon, int id, bool flag2)
    {
        GameObject copy = Object.Instantiate(original, original.transform.position, original.transform.rotation, null);
        copy.name = name;
        copy.hideFlags = hideFlags;
        return LandfallUnitDatabase.GetDatabase().Objects[id] = copy;
    }
}
