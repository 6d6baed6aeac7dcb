/*
 * Plugin entry point that on Awake readies the SLMA loader, builds the mod's faction, weapon and
 * unit through UManager.Init, and applies every Harmony patch under the mod name. It then adds
 * GOSLMA to every loaded object carrying a weapon, projectile, unit, ability or prop component, so
 * UManager's hooks run when those objects start, and passes each unit blueprint to EditBlueprint.
 */
using BepInEx;
using HarmonyLib;
using Landfall.TABS;
using SLMA;
using UnityEngine;

namespace DengDuaLang;

[BepInPlugin("DengDuaLang", "DengDuaLang", "1.0.0")]
internal class Loader : BaseUnityPlugin
{
    void Awake()
    {
        //iteminfo setup
        SLMALoader.GetInstance();//forcefully makes sure loader is ready
        // Must follow GetInstance, since Init reads prefabs from SLMALoader.SDic.
        UManager.Init(LandfallUnitDatabase.GetDatabase());//init so u have a new database to edit

        //harmony
        new Harmony(UManager.modname).PatchAll();

        //GO mod
        LandfallUnitDatabase db = LandfallUnitDatabase.GetDatabase();
        // FindObjectsOfTypeAll also returns prefabs not in the scene, so clones made from them
        // later already carry GOSLMA.
        GameObject[] gameObjects = Resources.FindObjectsOfTypeAll<GameObject>();
        for (int i = 0; i < gameObjects.Length; i++)
        {
            // These checks are independent, so an object matching two of them gets two GOSLMA
            // components.
            if (gameObjects[i].GetComponent<WeaponItem>()) gameObjects[i].AddComponent<GOSLMA>();
            if (gameObjects[i].GetComponent<ProjectileHit>()) gameObjects[i].AddComponent<GOSLMA>();
            if (gameObjects[i].GetComponent<Unit>()) gameObjects[i].AddComponent<GOSLMA>();
            if (gameObjects[i].GetComponent<UnitEditor.SpecialAbility>()) gameObjects[i].AddComponent<GOSLMA>();
            if (gameObjects[i].GetComponent<PropItem>()) gameObjects[i].AddComponent<GOSLMA>();
        }
        foreach (UnitBlueprint unitBlueprint in Resources.FindObjectsOfTypeAll<UnitBlueprint>()) UManager.EditBlueprint(unitBlueprint, db);
        Debug.Log("Loaded " + UManager.modname + " Successfully");
        Debug.Log(UManager.modname + "is made in SYREVAN by NorriRo");
        Debug.Log(UManager.modder + "wished you a pleasant trip");
    }
}
