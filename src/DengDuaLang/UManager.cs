/*
 * Holds the mod's content and its hooks. Init creates a faction, copies a grab weapon into the
 * pool with the 登dua郎 effect and without its stick components, and builds one unit that holds that
 * weapon in both hands and wears five clothing items. The Edit methods and CodeAfterSpawn are
 * empty hooks: Loader calls EditBlueprint for each blueprint, and GOSLMA calls the rest when a
 * matching object starts.
 */
using BepInEx;
using HarmonyLib;
using Landfall.TABS;
using SLMA;
using UnityEngine;

namespace DengDuaLang;
public static class UManager
{
    /// <summary>
    /// Also used as the Harmony id in Loader.
    /// </summary>
    public static string modname = "DengDuaLang";
    public static string modder = "NorriRo";
    static string com;
    /// <summary>
    /// Runs once per loaded blueprint, including the game's own.
    /// </summary>
    public static void EditBlueprint(UnitBlueprint unit, LandfallUnitDatabase db) { }
    /// <summary>
    /// index is the item's position in the unit's blueprint m_props, or 0 when no name matches.
    /// </summary>
    public static void EditClothes(GameObject cloth, CharacterItem item, PropItemData data, Unit unit, int index, LandfallUnitDatabase db) { }

    public static void EditProjectiles(GameObject proj, ProjectileHit projhit, Unit unit, LandfallUnitDatabase db) { }

    /// <summary>
    /// index is the ability's position in the blueprint's objectsToSpawnAsChildren, or 0 when no
    /// name matches.
    /// </summary>
    public static void EditCombatMoves(GameObject move, int index, Unit unit, LandfallUnitDatabase db) { }

    public static void CodeAfterSpawn(Unit unit, LandfallUnitDatabase db) { }

    #region UnitInfo
    public static void Init(LandfallUnitDatabase db)
    {
        //create your faction, units, and weapons + adding weapons to faction/unit
        Faction faction = SLMATool.CreateFaction("超勇派系", null, null, 89698);

        //weapons
        GameObject meleeWeapon = UPool.MyPool.AddObject("杰哥手", (GameObject)SLMALoader.SDic["weapons"]["MinoTaurGrab"], true, HideFlags.DontSave, null, 21554, true);

        // The component goes on the pooled prefab, so every spawned copy of this weapon carries
        // the effect.
        meleeWeapon.AddComponent<登dua郎>();


        // Destroy on the prefab takes effect at end of frame, before any unit is spawned with it.
        Object.Destroy(meleeWeapon.GetComponentInChildren<MeleeWeaponStick>());
        Object.Destroy(meleeWeapon.GetComponentInChildren<StickPosition>());


        //units
        UnitBlueprint blueprint = SLMATool.CreateUnit("杰哥", null, faction, null);
        // One-handed holding lets each hand carry its own copy of the weapon.
        blueprint.holdinigWithTwoHands = false;

        //weapons
        blueprint.RightWeapon = meleeWeapon;
        // Both hands point at one prefab object, so any change to meleeWeapon applies to both
        // hands.
        blueprint.LeftWeapon = meleeWeapon;
        //clothes
        blueprint.m_props = new GameObject[]
        {
            (GameObject)SLMALoader.SDic["clothes"]["Glasses003"],
            (GameObject)SLMALoader.SDic["clothes"]["Shirt001"],
            (GameObject)SLMALoader.SDic["clothes"]["Viking_Belt002"],
            (GameObject)SLMALoader.SDic["clothes"]["Shorts001"],
            (GameObject)SLMALoader.SDic["clothes"]["Shoes001"],
        };
        // Entries pair with m_props by index: glasses, shirt, belt, shorts, shoes. In each entry,
        // m_isTeamColor must be as long as m_colors.
        blueprint.m_propData = new PropItemData[]
        {
            new PropItemData
            {
                m_colors= new int[]{-1, 47},
                m_isTeamColor=new bool[]{false, false},
                m_positionOffset= new Vector3(0f, 0f, 0f),
                m_scale= new Vector3(1f,1f,1f)
            },
            new PropItemData
            {
                m_colors= new int[]{47},
                m_isTeamColor=new bool[]{false},
                m_positionOffset= new Vector3(0f, 0f, 0f),
                m_scale= new Vector3(1f,1f,1f)
            },
            new PropItemData
            {
                m_colors= new int[]{16, 29, 7, 46, 42},
                m_isTeamColor=new bool[]{false, false, false, false, false},
                m_positionOffset= new Vector3(0, 0.36f, 0.15f),
                m_scale= new Vector3(.6f,.7f,.2f)
            },
            new PropItemData
            {
                m_colors= new int[]{49, 63, 46},
                m_isTeamColor=new bool[]{false, false, false},
                m_positionOffset= new Vector3(0f, 0f, 0f),
                m_scale= new Vector3(1f,1f,1f)
            },
            new PropItemData
            {
                m_colors= new int[]{-1},
                m_isTeamColor=new bool[]{false},
                m_positionOffset= new Vector3(0f, 0f, 0f),
                m_scale= new Vector3(1f,1f,1f)
            }
        };
    }
    #endregion
    /// <summary>
    /// melee or range is null when the weapon lacks that component.
    /// </summary>
    public static void EditWeapons(GameObject weapon, Team team, Unit unit, MeleeWeapon melee, RangeWeapon range, LandfallUnitDatabase db)
    { }


}
