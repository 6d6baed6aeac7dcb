/*
 * The tests run against one shared Game fixture, so load happens once. Every test sees the same
 * database, engine clock, live objects and Hooks list, and objects spawned by one test stay live
 * in the next. The tests check the results of load, the hook calls that follow a spawn's first
 * frame, a hit made through Hit, and then a loose copy's placement cycle stepped frame by frame
 * with Frames.
 */
using System.Linq;
using Landfall.TABS;
using UnityEngine;
using Xunit;

namespace DengDuaLang.Tests;

public class PluginTests : IClassFixture<Game>
{
    readonly Game game;

    public PluginTests(Game game) => this.game = game;

    [Fact]
    public void LoadAddsFactionWeaponAndUnitAndTagsEveryObject()
    {
        UnitBlueprint jege = Assert.Single(game.Db.Factions[89698].Units);
        Assert.Equal("超勇派系", game.Db.Factions[89698].name);
        Assert.False(jege.holdinigWithTwoHands);
        GameObject hand = game.Db.Objects[21554];
        Assert.Equal("杰哥手", hand.name);
        Assert.Same(hand, jege.RightWeapon);
        Assert.Same(hand, jege.LeftWeapon);
        Assert.NotNull(hand.GetComponent<登dua郎>());
        // The copy lacks the grip parts while the stock template Objects[1] still has them, so
        // they were removed from the copy alone.
        Assert.Null(hand.GetComponentInChildren<MeleeWeaponStick>());
        Assert.Null(hand.GetComponentInChildren<StickPosition>());
        Assert.NotNull(game.Db.Objects[1].GetComponentInChildren<MeleeWeaponStick>());
        Assert.Equal(new[] { "Glasses003", "Shirt001", "Viking_Belt002", "Shorts001", "Shoes001" }, jege.m_props.Select(prop => prop.name));
        Assert.Equal(new[] { 2, 1, 5, 3, 1 }, jege.m_propData.Select(data => data.m_colors.Length));

        // Because the fixture is shared, this also covers clones left by tests that ran earlier.
        GameObject[] tagged = Resources.FindObjectsOfTypeAll<GameObject>().Where(item => item.GetComponent<WeaponItem>() || item.GetComponent<ProjectileHit>() || item.GetComponent<Unit>() || item.GetComponent<UnitEditor.SpecialAbility>() || item.GetComponent<PropItem>()).ToArray();
        Assert.All(tagged, item => Assert.NotNull(item.GetComponent<GOSLMA>()));
        // Assert.Equal on sequences checks order as well. Every live blueprint, including the Monk
        // built before load, must have gone through EditBlueprint exactly once, in creation order.
        Assert.Equal(Resources.FindObjectsOfTypeAll<UnitBlueprint>(), game.Edited);
        Assert.Contains("Loaded DengDuaLang Successfully\nDengDuaLangis made in SYREVAN by NorriRo\nNorriRowished you a pleasant trip", game.Log.ToString());
    }

    [Fact]
    public void SpawnedObjectsReachTheirHooksAtTheNextFrame()
    {
        // This runs pending Start calls from earlier tests first, so after Clear only this test's
        // spawns can add hooks.
        Engine.Step();
        Game.Hooks.Clear();
        Unit jege = game.Jege.Spawn(new Vector3(), Quaternion.identity, Team.Red);
        Unit monk = game.Monk.Spawn(new Vector3(), Quaternion.identity, Team.Blue);
        GameObject arrow = Object.Instantiate(game.Arrow, new Vector3(), Quaternion.identity, null);
        arrow.GetComponentInChildren<TeamHolder>().spawner = monk.gameObject;
        // The hooks must not fire during Spawn or Instantiate, only once Start runs at the next
        // Step.
        Assert.Empty(Game.Hooks);
        int logged = game.Log.ToString().Length;
        Engine.Step();
        // Engine logs a thrown exception to the console, which is Log, so this slice checks this
        // frame alone.
        Assert.DoesNotContain("Exception", game.Log.ToString()[logged..]);
        Assert.Equal(new object[] { jege, monk }, Calls("CodeAfterSpawn", 0));
        Assert.Equal(new object[] { jege, jege }, Calls("EditWeapons", 2));
        // Argument 4 runs 0 to 4 over the first unit's five props, then 0 and 1 over the Monk's
        // two.
        Assert.Equal(new object[] { 0, 1, 2, 3, 4, 0, 1 }, Calls("EditClothes", 4));
        Assert.Equal(new object[] { 0, 1 }, Calls("EditCombatMoves", 1));
        // The spawner was set before the step, so the hook sees the Monk as argument 2.
        Assert.Equal(new object[] { monk }, Calls("EditProjectiles", 2));
    }

    [Fact]
    public void HitStripsAUnitAndThrowsOffItsClothesAndAMissChangesNothing()
    {
        // The fixture is shared, so this doubled size stays for the later test too.
        game.Jege.sizeMultiplier = 2;
        (CollisionWeaponEffect effect, Unit target, CharacterItem[] clothes, DoSink[] copies) = Hit();
        Assert.DoesNotContain(target.GetComponentsInChildren<Component>(), part => part is StandingHandler or MovementHandler or HoldingHandler or WeaponHandler or StepHandler or AnimationHandler or RotationHandler or DragHandler or RigidbodyHolder);
        Assert.All(target.GetComponentsInChildren<UnitEditor.SpecialAbility>(), ability => Assert.False(ability.gameObject.activeSelf));
        Assert.Equal(2, target.GetComponentsInChildren<UnitEditor.SpecialAbility>().Length);
        Assert.Equal(clothes.Length, copies.Length);
        for (int i = 0; i < copies.Length; i++)
        {
            // The worn clothes are destroyed, yet their transforms can still be read below.
            Assert.False(clothes[i]);
            Assert.Equal("f", copies[i].transform.parent.gameObject.name);
            Rigidbody body = copies[i].GetComponent<Rigidbody>();
            Assert.Equal(5, body.mass);
            Assert.Equal(clothes[i].transform.localScale * 2, body.transform.localScale);
            // With identity rotation, forward is (0, 0, 1), so each copy must move at (0, 0, -1).
            Assert.Equal(clothes[i].transform.forward * -1, body.velocity);
            Assert.Equal(new Vector3(.7f, .7f, .7f), copies[i].GetComponent<BoxCollider>().size);
        }

        GameObject rock = new GameObject("Rock");
        int objects = Resources.FindObjectsOfTypeAll<Object>().Length;
        effect.DoEffect(effect.transform, new Collision(rock));
        Assert.Equal(objects, Resources.FindObjectsOfTypeAll<Object>().Length);
    }

    [Fact]
    public void LooseClothesSinkShrinkAndGoOnceBackInPlacement()
    {
        DoSink copy = Hit().Item4[0];
        Vector3 place = copy.transform.position, scale = copy.transform.localScale;
        // Listeners are looked up at each switch, so copies left by earlier tests are driven too.
        foreach (GameState.GameStateListener listener in Resources.FindObjectsOfTypeAll<GameState.GameStateListener>()) listener.OnEnterBattleState();
        Frames(100);
        Assert.Equal(place, copy.transform.position);
        foreach (GameState.GameStateListener listener in Resources.FindObjectsOfTypeAll<GameState.GameStateListener>())
        {
            listener.OnExitBattleState();
            listener.OnEnterPlacementState();
        }
        Frames(40);
        // Counting frames since placement, the copy is not kinematic after 40 and is kinematic by
        // 43.
        Assert.False(copy.GetComponent<Rigidbody>().isKinematic);
        Frames(3);
        Assert.True(copy.GetComponent<Rigidbody>().isKinematic);
        Frames(300);
        float height = copy.transform.position.y;
        Frames(300);
        // The drop over the first 300 frames must be positive and smaller than the drop over the
        // next 300, so the sinking speeds up.
        Assert.True(place.y - height > 0 && place.y - height < height - copy.transform.position.y);
        // At 1393 frames after placement, about 23.2 s at 1/60 s a step, the scale is still
        // unchanged. By 1643 it shrinks, and by 3143 the copy is destroyed.
        Frames(750);
        Assert.Equal(scale, copy.transform.localScale);
        Frames(250);
        Assert.True(copy.transform.localScale.x < scale.x);
        Frames(1500);
        Assert.False(copy);
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step();
    }

    /// <summary>
    /// 杰哥's weapon hits a spawned Monk: the weapon's effect, the Monk, its clothes and their loose copies.
    /// </summary>
    (CollisionWeaponEffect, Unit, CharacterItem[], DoSink[]) Hit()
    {
        // The first effect found belongs to the right-hand weapon, which Spawn instantiates first.
        CollisionWeaponEffect effect = game.Jege.Spawn(new Vector3(), Quaternion.identity, Team.Red).GetComponentInChildren<CollisionWeaponEffect>();
        Unit target = game.Monk.Spawn(new Vector3(0, 0, 1), Quaternion.identity, Team.Blue);
        CharacterItem[] clothes = target.data.GetComponentsInChildren<CharacterItem>();
        // The snapshot lets Except keep only the copies made by this hit, not those left by
        // earlier tests.
        DoSink[] before = Resources.FindObjectsOfTypeAll<DoSink>();
        effect.DoEffect(effect.transform, new Collision(target.gameObject));
        return (effect, target, clothes, Resources.FindObjectsOfTypeAll<DoSink>().Except(before).ToArray());
    }

    /// <summary>
    /// This collects the argument at index from each recorded call to hook, in call order.
    /// </summary>
    static object[] Calls(string hook, int index) => Game.Hooks.Where(call => call.hook == hook).Select(call => call.args[index]).ToArray();
}
