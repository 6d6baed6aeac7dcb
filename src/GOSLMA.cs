/*
 * Added by Loader to weapons, projectiles, units, abilities and props; on Start it passes its
 * object to the matching UManager hook for each kind of component it carries. The owning unit is
 * taken from the root object, or for projectiles from the spawner recorded in TeamHolder.
 * Abilities and props are matched to their blueprint slot by name before the hook is called.
 */
using Landfall.TABS;
using SLMA;
using System.Collections.Generic;
using UnityEngine;

public class GOSLMA : MonoBehaviour
{
    public void Start()
    {
        LandfallUnitDatabase db = LandfallUnitDatabase.GetDatabase();
        // Assumes the root carries a Unit; a loose weapon would throw here.
        if (gameObject.GetComponent<WeaponItem>()) DengDuaLang.UManager.EditWeapons(gameObject, gameObject.transform.root.gameObject.GetComponent<Unit>().Team, gameObject.transform.root.gameObject.GetComponent<Unit>(), gameObject.GetComponent<MeleeWeapon>(), gameObject.GetComponent<RangeWeapon>(), db);
        // The owner comes from the TeamHolder spawner, because a projectile is not parented under
        // its unit.
        if (gameObject.GetComponent<ProjectileHit>()) DengDuaLang.UManager.EditProjectiles(gameObject, gameObject.GetComponent<ProjectileHit>(), gameObject.GetComponentInChildren<TeamHolder>().spawner.GetComponent<Unit>(), db);
        if (gameObject.GetComponent<Unit>()) DengDuaLang.UManager.CodeAfterSpawn(gameObject.GetComponent<Unit>(), db);
        if (gameObject.GetComponent<UnitEditor.SpecialAbility>())
        {
            GameObject[] abilities = gameObject.transform.root.gameObject.GetComponent<Unit>().unitBlueprint.objectsToSpawnAsChildren;
            List<GameObject> spawned = new List<GameObject>();
            for (int i = 0; i < abilities.Length; i++) spawned.Add(abilities[i]);
            int pos = 0;
            // Spawned copies are named after their prefab plus "(Clone)": with props [Glasses003,
            // Shirt001], "Shirt001(Clone)" gives 1. IndexOf returns the first match, so duplicate
            // prefabs all map to the first slot.
            for (int i = 0; i < spawned.Count; i++) if (gameObject.name == spawned[i].name + "(Clone)") pos = spawned.IndexOf(spawned[i]);
            DengDuaLang.UManager.EditCombatMoves(gameObject, pos, gameObject.transform.root.gameObject.GetComponent<Unit>(), db);
        }
        // Unlike the ability branch, props are only handled when the root is a unit.
        if (gameObject.GetComponent<PropItem>() && gameObject.transform.root.gameObject.GetComponent<Unit>())
        {
            GameObject[] props = gameObject.transform.root.gameObject.GetComponent<Unit>().unitBlueprint.m_props;
            List<GameObject> spawned = new List<GameObject>();
            for (int i = 0; i < props.Length; i++) spawned.Add(props[i]);
            int pos = 0;
            for (int i = 0; i < spawned.Count; i++) if (gameObject.name == spawned[i].name + "(Clone)") pos = spawned.IndexOf(spawned[i]);
            DengDuaLang.UManager.EditClothes(gameObject, gameObject.GetComponent<CharacterItem>(), gameObject.GetComponent<CharacterItem>().PropData, gameObject.transform.root.gameObject.GetComponent<Unit>(), pos, db);
        }
    }
}
