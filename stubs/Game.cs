// Stand-in for the game's own types, with blank placeholder stock content (no art).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Landfall.TABS;

public enum Team { Red, Blue }

public class LandfallUnitDatabase : ScriptableObject
{
    static LandfallUnitDatabase database;
    public readonly Dictionary<int, Faction> Factions = new();
    public readonly List<UnitBlueprint> UnitBlueprints = new();
    public readonly Dictionary<int, GameObject> Objects = new();
    public GameObject UnitBase;

    public static LandfallUnitDatabase GetDatabase() => database ??= Stock();

    static LandfallUnitDatabase Stock()
    {
        LandfallUnitDatabase db = new();
        db.UnitBase = Template("Humanoid", typeof(Unit), typeof(DataHandler), typeof(StandingHandler), typeof(MovementHandler), typeof(HoldingHandler), typeof(WeaponHandler), typeof(StepHandler), typeof(AnimationHandler), typeof(RotationHandler), typeof(DragHandler), typeof(RigidbodyHolder));
        db.Objects[1] = Template("MinoTaurGrab", typeof(WeaponItem), typeof(MeleeWeapon));
        Template("Grip", typeof(MeleeWeaponStick), typeof(StickPosition)).transform.SetParent(db.Objects[1].transform);
        string[] clothes = { "Glasses003", "Shirt001", "Viking_Belt002", "Shorts001", "Shoes001" };
        for (int i = 0; i < clothes.Length; i++) db.Objects[i + 2] = Template(clothes[i], typeof(PropItem));
        return db;
    }

    static GameObject Template(string name, params Type[] components)
    {
        GameObject template = new GameObject(name);
        foreach (Type component in components) template.AddComponent(component);
        return template;
    }
}

public class Faction : ScriptableObject
{
    public readonly List<UnitBlueprint> Units = new();
}

public class UnitBlueprint : ScriptableObject
{
    public bool holdinigWithTwoHands;
    public GameObject RightWeapon;
    public GameObject LeftWeapon;
    public GameObject[] m_props = { };
    public PropItemData[] m_propData = { };
    public GameObject[] objectsToSpawnAsChildren = { };
    public float sizeMultiplier = 1;

    /// <summary>
    /// A copy of the base unit with this blueprint's weapons, props and spawned children under it.
    /// </summary>
    public Unit Spawn(Vector3 position, Quaternion rotation, Team team)
    {
        Unit unit = Instantiate(LandfallUnitDatabase.GetDatabase().UnitBase, position, rotation, null).GetComponent<Unit>();
        unit.Team = team;
        unit.unitBlueprint = this;
        if (RightWeapon) Instantiate(RightWeapon, position, rotation, unit.transform);
        if (LeftWeapon && !holdinigWithTwoHands) Instantiate(LeftWeapon, position, rotation, unit.transform);
        for (int i = 0; i < m_props.Length; i++)
        {
            GameObject prop = Instantiate(m_props[i], position, rotation, unit.data.transform);
            prop.GetComponent<CharacterItem>().PropData = m_propData[i];
            prop.transform.localScale = m_propData[i].m_scale;
        }
        foreach (GameObject child in objectsToSpawnAsChildren) Instantiate(child, position, rotation, unit.transform);
        return unit;
    }
}

public class PropItemData
{
    public int[] m_colors;
    public bool[] m_isTeamColor;
    public Vector3 m_positionOffset;
    public Vector3 m_scale;
}

public class Unit : MonoBehaviour
{
    public Team Team;
    public UnitBlueprint unitBlueprint;
    public DataHandler data => GetComponentInChildren<DataHandler>();
}

public class CharacterItem : MonoBehaviour
{
    public PropItemData PropData;
}

public class PropItem : CharacterItem { }

public class TeamHolder : MonoBehaviour
{
    public GameObject spawner;
}

public abstract class CollisionWeaponEffect : MonoBehaviour
{
    public abstract void DoEffect(Transform hitTransform, Collision collision);
}

public class WeaponItem : MonoBehaviour { }
public class MeleeWeapon : MonoBehaviour { }
public class RangeWeapon : MonoBehaviour { }
public class ProjectileHit : MonoBehaviour { }
public class MeleeWeaponStick : MonoBehaviour { }
public class StickPosition : MonoBehaviour { }
public class DataHandler : MonoBehaviour { }
public class StandingHandler : MonoBehaviour { }
public class MovementHandler : MonoBehaviour { }
public class HoldingHandler : MonoBehaviour { }
public class WeaponHandler : MonoBehaviour { }
public class StepHandler : MonoBehaviour { }
public class AnimationHandler : MonoBehaviour { }
public class RotationHandler : MonoBehaviour { }
public class DragHandler : MonoBehaviour { }
public class RigidbodyHolder : MonoBehaviour { }

public static class GameState
{
    /// <summary>
    /// The game calls these on every live listener when its state changes.
    /// </summary>
    public abstract class GameStateListener : MonoBehaviour
    {
        public abstract void OnEnterBattleState();
        public abstract void OnExitBattleState();
        public abstract void OnEnterPlacementState();
    }
}

public static class UnitEditor
{
    public class SpecialAbility : MonoBehaviour { }
}
