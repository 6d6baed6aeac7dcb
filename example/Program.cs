// The host's part: the loader starts the plugin, then the game spawns, hits and returns to placement.
using System.Linq;
using System.Reflection;
using BepInEx;
using DengDuaLang;
using Landfall.TABS;
using UnityEngine;

// The stock database is built on first call, with Objects[1] the melee template and Objects[2] to
// [6] the five clothes in order, so db.Objects[3] is "Shirt001".
LandfallUnitDatabase db = LandfallUnitDatabase.GetDatabase();
GameObject chant = new GameObject("Chant");
chant.AddComponent<UnitEditor.SpecialAbility>();
// m_propData must be at least as long as m_props, because Spawn reads m_propData[i] for each prop.
UnitBlueprint monk = new UnitBlueprint { name = "Monk", m_props = new[] { db.Objects[3] }, m_propData = new[] { new PropItemData { m_scale = new Vector3(1, 1, 1) } }, objectsToSpawnAsChildren = new[] { chant } };
// Single throws unless exactly one type in the plugin's assembly has BepInPlugin. AddComponent
// sends Awake at once, so the plugin's Awake runs inside this call.
new GameObject("BepInEx").AddComponent(typeof(UManager).Assembly.GetTypes().Single(type => type.GetCustomAttribute<BepInPlugin>() != null));

// Factions is a Dictionary, so a key that was never registered throws here.
Faction faction = db.Factions[89698];
UnitBlueprint jege = faction.Units.Single();
Say($"faction {faction.name}: {jege.name}, two hands {jege.holdinigWithTwoHands}, right {jege.RightWeapon.name}, left {jege.LeftWeapon.name}, effect {jege.RightWeapon.GetComponent<CollisionWeaponEffect>().GetType().Name}, clothes {string.Join(", ", jege.m_props.Select(prop => prop.name))}");

Unit attacker = jege.Spawn(new Vector3(), Quaternion.identity, Team.Red);
Unit target = monk.Spawn(new Vector3(0, 0, 1), Quaternion.identity, Team.Blue);
// Instantiate only queues the copies' Start calls, and they run at this Step.
Engine.Step();
Show("spawned and one frame run");

// Spawn instantiates the right weapon before the left one, and the base unit has no WeaponItem, so
// the first WeaponItem found is the right-hand copy.
Transform weapon = attacker.GetComponentInChildren<WeaponItem>().transform;
foreach (CollisionWeaponEffect effect in weapon.GetComponentsInChildren<CollisionWeaponEffect>()) effect.DoEffect(weapon, new Collision(target.gameObject));
Show("after the hit");
// Single needs exactly one loose copy, matching the Monk's one prop.
DoSink copy = Resources.FindObjectsOfTypeAll<DoSink>().Single();
Rigidbody body = copy.GetComponent<Rigidbody>();
Say($"   loose {copy.gameObject.name} under {copy.transform.parent.gameObject.name}: mass {body.mass}, scale {copy.transform.localScale}, velocity {body.velocity}");
GameObject rock = new GameObject("Rock");
// Rock is made before counting, so its own creation is not counted as a change.
int objects = Resources.FindObjectsOfTypeAll<Object>().Length;
weapon.GetComponent<CollisionWeaponEffect>().DoEffect(weapon, new Collision(rock));
Say($"   a hit on a rock: {objects} objects before, {Resources.FindObjectsOfTypeAll<Object>().Length} after");

GameState.GameStateListener[] listeners = Resources.FindObjectsOfTypeAll<GameState.GameStateListener>();
foreach (GameState.GameStateListener listener in listeners) listener.OnEnterBattleState();
for (int frame = 1; frame <= 3300; frame++)
{
    Engine.Step();
    // The test frame % 300 == 60 prints frames 60, 360, ... 3060. Frame 60 prints before the
    // switch below, so it is labelled battle. Once copy is destroyed, its implicit bool is false
    // and printing stops.
    if (frame % 300 == 60 && copy) Say($"frame {frame}, {(frame == 60 ? "battle" : "placement")}: height {copy.transform.position.y:F3}, scale {copy.transform.localScale}");
    if (frame != 60) continue;
    foreach (GameState.GameStateListener listener in listeners) listener.OnExitBattleState();
    foreach (GameState.GameStateListener listener in listeners) listener.OnEnterPlacementState();
}
Say($"   loose copies left: {Resources.FindObjectsOfTypeAll<DoSink>().Length}");

// The filter keeps only the components on the Monk's root object, since GetComponentsInChildren
// also returns those of its children.
void Show(string title) => Say($"{title}: Monk has {string.Join(" ", target.GetComponentsInChildren<Component>().Where(part => part.gameObject == target.gameObject).Select(part => part.GetType().Name))}; ability active {target.GetComponentInChildren<UnitEditor.SpecialAbility>().gameObject.activeSelf}, clothes {target.data.GetComponentsInChildren<CharacterItem>().Length}");
static void Say(string line) => System.Console.WriteLine(line);
