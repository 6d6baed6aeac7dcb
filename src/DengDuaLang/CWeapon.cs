/*
 * When a weapon carrying this effect hits a unit, the effect strips that unit's movement,
 * standing, holding, weapon, animation, rotation, drag and rigidbody components and switches off
 * its special abilities. Each worn item is then swapped for a loose copy with physics, parented
 * under a new empty object and given a DoSink component. DoSink does nothing until placement state
 * is entered; then it freezes the copy, sinks it, shrinks it and destroys its root object. The
 * unit field is overwritten on every hit.
 */
using Landfall.TABS;
using SLMA;
using UnityEngine;

namespace DengDuaLang;
public class 登dua郎 : CollisionWeaponEffect
{
    Unit unit;
    public override void DoEffect(Transform hitTransform, Collision collision)
    {
        // The hit unit is found by walking up from the collided object, so a hit on any child part
        // counts.
        unit = collision.gameObject.GetComponentInParent<Unit>();
        // Hits on anything that is not part of a unit end the effect here.
        if (!unit) return;
        if (unit.GetComponentInChildren<StandingHandler>()) Destroy(unit.GetComponentInChildren<StandingHandler>());
        if (unit.GetComponentInChildren<MovementHandler>()) Destroy(unit.GetComponentInChildren<MovementHandler>());
        if (unit.GetComponentInChildren<HoldingHandler>()) Destroy(unit.GetComponentInChildren<HoldingHandler>());
        if (unit.GetComponentInChildren<WeaponHandler>()) Destroy(unit.GetComponentInChildren<WeaponHandler>());
        if (unit.GetComponentInChildren<MovementHandler>()) Destroy(unit.GetComponentInChildren<MovementHandler>());
        if (unit.GetComponentInChildren<StepHandler>()) Destroy(unit.GetComponentInChildren<StepHandler>());
        if (unit.GetComponentInChildren<AnimationHandler>()) Destroy(unit.GetComponentInChildren<AnimationHandler>());
        if (unit.GetComponentInChildren<RotationHandler>()) Destroy(unit.GetComponentInChildren<RotationHandler>());
        if (unit.GetComponentInChildren<DragHandler>()) Destroy(unit.GetComponentInChildren<DragHandler>());
        if (unit.GetComponentInChildren<RigidbodyHolder>()) Destroy(unit.GetComponentInChildren<RigidbodyHolder>());
        // Abilities are disabled by deactivating their game objects, not destroyed.
        if (unit.gameObject.GetComponentInChildren<UnitEditor.SpecialAbility>())
        {
            UnitEditor.SpecialAbility[] abilities = unit.GetComponentsInChildren<UnitEditor.SpecialAbility>();
            foreach (UnitEditor.SpecialAbility ability in abilities) ability.gameObject.SetActive(false);
        }
        foreach (CharacterItem item in unit.data.GetComponentsInChildren<CharacterItem>())
        {
            // The new "f" object becomes the copy's root, so DoSink's
            // Destroy(transform.root.gameObject) later removes only this wrapper and the copy, not
            // the unit.
            Rigidbody rigidbody = Instantiate(item.gameObject, item.transform.position, item.transform.rotation, new GameObject("f").transform).AddComponent<Rigidbody>();
            rigidbody.mass = 5;
            // Scale follows the unit above hitTransform: with sizeMultiplier 2 the copy doubles in
            // size and its box collider is scaled by 0.35 * 2 = 0.7.
            rigidbody.transform.localScale *= hitTransform.GetComponentInParent<Unit>().unitBlueprint.sizeMultiplier;
            // VelocityChange ignores the mass of 5 and gives a speed of 1 along the item's
            // backward direction.
            rigidbody.AddForce(item.transform.forward * -1, ForceMode.VelocityChange);
            rigidbody.gameObject.AddComponent<BoxCollider>().size *= 0.35f * hitTransform.GetComponentInParent<Unit>().unitBlueprint.sizeMultiplier;
            Destroy(item.gameObject);
            // The coroutine only attaches DoSink and ends at once; the sinking itself waits for
            // placement state.
            StartCoroutine(DoSink(rigidbody.gameObject));

        }
    }
    System.Collections.IEnumerator DoSink(GameObject copy)
    {
        copy.AddComponent<DoSink>();
        yield break;
    }
}

public class DoSink : GameState.GameStateListener
{
    public float time = .7f;
    public float moveMultiplier = 2.2f;
    float scaleMultiplier;
    public bool scale = true;
    public float secUntilScale = 15f;
    public void Start()
    {


    }
    System.Collections.IEnumerator dosink()
    {
        // The real-time wait is not slowed or stopped by Time.timeScale.
        yield return new WaitForSecondsRealtime(time);
        Rigidbody[] rigidbodies = gameObject.GetComponentsInChildren<Rigidbody>();
        // Kinematic bodies stop physics from fighting the manual position changes below.
        for (int i = 0; i < rigidbodies.Length; i++) if (rigidbodies[i]) rigidbodies[i].isKinematic = true;
        float count = 0;
        // count grows by 0.01 per frame, so the loop runs 3000 frames; the fall speed ramps up
        // over the first 1000 frames to 0.01 * 2.2 = 0.022 per frame.
        while (count < 30)
        {
            gameObject.transform.position += Vector3.down * Mathf.Clamp(count * .1f, 0f, 1f) * .01f * moveMultiplier;
            count += .01f;
            // count is compared in frames times 0.01, so 15 means shrinking starts after 1500
            // frames; scale is multiplied by 1 - scaleMultiplier each frame and reaches zero about
            // 58 frames later.
            if (scale && count > secUntilScale) scaleMultiplier += .0175f;
            gameObject.transform.localScale *= Mathf.Lerp(1f, 0f, scaleMultiplier);
            yield return null;
        }
        Destroy(transform.root.gameObject);
        yield break;
    }
    public override void OnExitBattleState()
    {

    }
    public override void OnEnterBattleState()
    {
    }
    public override void OnEnterPlacementState()
    {
        // Started by name, so renaming dosink breaks this silently; each entry into placement
        // state starts another run.
        StartCoroutine("dosink");

    }
}
