// The hostile object prefabs: one for each HostileObject class of src/Game/Objects, with the death and
// hit actions they carry; the waves of the game data and the game scene spawn them.
using System;
using System.Linq;
using Game.Objects;
using Game.Objects.DeathAction;
using Game.Objects.HitAction;
using Game.Objects.Special;
using Game.Weaponry;
using Game.Weaponry.Bullets;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Registers a builder under Prefabs/Objects/ plus the name, the same path LoadObject
        /// reads. Hostile makes the object with the given health and radius, and then setup, if
        /// given, edits the T component on it. Because setup runs inside the builder, the
        /// LoadObject calls in the setups below happen when a prefab is built, not while
        /// registering.
        /// </summary>
        static void HostilePrefab<T>(string name, float health, float radius, Action<T> setup = null) where T : HostileObject =>
            Resources.Register("Prefabs/Objects/" + name, () =>
            {
                var g = Hostile<T>(name, health, radius);
                setup?.Invoke(g.GetComponent<T>());
                return g;
            });

        static GameObject LoadObject(string name) => (GameObject)Resources.Load("Prefabs/Objects/" + name);
        /// <summary>
        /// This is an expression-bodied property, so every read builds a new array and no two
        /// prefabs share one. Its two directions mirror each other in x: (-4, 8) and (4, 8).
        /// </summary>
        static Vector2[] Spread => new[] { new Vector2(-4, 8), new Vector2(4, 8) };

        /// <summary>
        /// Adds the action as a component on the hostile's own object and returns it, so the action
        /// lists below hold components that live on that same object.
        /// </summary>
        static A Action<A>(HostileObject h) where A : MonoBehaviour => h.gameObject.AddComponent<A>();

        static void RegisterObjects()
        {
            Resources.Register("Prefabs/FX/Warning", () => Add<UISprite>("FX_Warning", null, s => s.spriteName = "warning").gameObject);
            // Small has 10 health, radius 0.6 and one coin; each splitting and spawning prefab
            // below loads it as an inner object.
            HostilePrefab<HostileObject>("Small", 10, 0.6f, h => { h.rewardCoins = 1; h.categoryID = 1; });
            HostilePrefab<SplittingHostileObject>("Splitter", 30, 1.1f, h => { h.innerObject = LoadObject("Small"); h.splitDirections = Spread; });
            HostilePrefab<SplittingSuddenDropHostileObject>("SplitDropper", 20, 1f, h =>
            {
                h.innerObject = LoadObject("Small"); h.splitDirections = Spread;
                // Both drop types set forceUpdateWhileSleeping.
                h.warningFX = StatusFX("Warning"); h.forceUpdateWhileSleeping = true;
            });
            // MultiSplitter gets three inner objects, two of them Small.
            HostilePrefab<MultiSplittingHostileObject>("MultiSplitter", 40, 1.2f, h => h.innerObjects = new[] { LoadObject("Small"), LoadObject("Small"), LoadObject("Ball") });
            HostilePrefab<SpawningHostileObject>("Spawner", 40, 1.2f, h => { h.innerObject = LoadObject("Small"); h.splitDirections = Spread; h.maxSpawns = 3; });
            HostilePrefab<MultiSpawningHostileObject>("MultiSpawner", 40, 1.2f, h => h.innerObjects = new[] { LoadObject("Small"), LoadObject("Ball") });
            // Weight is the one prefab here with categoryID 3; Small has 1.
            HostilePrefab<WeightingHostileObject>("Weight", 30, 1f, h => { h.damageToGravityRatio = 0.01f; h.fixedGravityBonus = 0.05f; h.categoryID = 3; });
            HostilePrefab<SuddenDropHostileObject>("Dropper", 20, 1f, h =>
            {
                h.warningFX = StatusFX("Warning"); h.forceUpdateWhileSleeping = true;
                // The ScoreBoostAction is a component added to the Dropper's object and is its
                // only guaranteed death action.
                h.guaranteedDeathActions = new HostileObjectOnDeathAction[] { Action<ScoreBoostAction>(h) };
            });
            HostilePrefab<TriggeringHostileObject>("Trigger", 40, 1.1f, h =>
            {
                // All three actions live on the Trigger's object. spawnOnHit is the guaranteed hit
                // action, the Explosion bullet is the guaranteed death action, and the plain spawn
                // is one of four random death actions, next to three boosts.
                var spawnOnHit = Action<ObjectSpawnOnHitAction>(h);
                spawnOnHit.innerObjects = new[] { LoadObject("Small") };
                spawnOnHit.splitDirections = Spread;
                var bullet = Action<BulletSpawnAction>(h);
                bullet.bulletToCreate = LoadBullet<Bullet>("Explosion");
                var spawn = Action<ObjectSpawnAction>(h);
                spawn.innerObject = LoadObject("Small");
                spawn.splitDirections = Spread;
                h.guaranteedHitActions = new HostileObjectOnHitAction[] { spawnOnHit };
                // Lists with no entries are set to empty arrays, not left null.
                h.randomHitActions = new HostileObjectOnHitAction[0];
                h.guaranteedDeathActions = new HostileObjectOnDeathAction[] { bullet };
                h.randomDeathActions = new HostileObjectOnDeathAction[] { Action<CoinBoostAction>(h), Action<MagazineBoostAction>(h), Action<ScoreBoostAction>(h), spawn };
            });
            HostilePrefab<BonusDroneHostileObject>("Drone", 20, 1f, h =>
            {
                // The flying bonus: it enters from beside the left wall and roams between two heights.
                h.GetComponent<Rigidbody2D>().gravityScale = 0;
                // With gravity at zero, the drone's motion comes from this movement component
                // rather than from falling.
                h.gameObject.AddComponent<UFOObjectMovement>();
                var shield = Action<BulletSpawnAction>(h);
                shield.bulletToCreate = LoadBullet<Bullet>("TrampolineShield");
                shield.useFixedBulletPosition = true;
                // The shield bullet appears at the fixed position (9, 5), not at the drone, and it
                // is the only entry in randomDeathActionsNoShield.
                shield.fixedBulletPosition = new Vector3(9, 5);
                h.guaranteedHitActions = new HostileObjectOnHitAction[0];
                h.randomHitActions = new HostileObjectOnHitAction[0];
                h.guaranteedDeathActions = new HostileObjectOnDeathAction[0];
                h.randomDeathActions = new HostileObjectOnDeathAction[] { Action<CoinBoostAction>(h), Action<ScoreBoostAction>(h), Action<MagazineBoostAction>(h) };
                h.randomDeathActionsNoShield = new HostileObjectOnDeathAction[] { shield };
                // The drone gives 10 coins, against 1 for Small.
                h.rewardCoins = 10;
                h.typeID = 1;
            });
            HostilePrefab<BulletCreatorHostileObject>("BulletCreator", 20, 1f, h => h.bulletToCreate = LoadBullet<Bullet>("FreezeExplosion"));
            HostilePrefab<CoinBoosterHostileObject>("CoinBooster", 15, 1f);
            HostilePrefab<ScoreBoosterHostileObject>("ScoreBooster", 15, 1f);
            HostilePrefab<MagazineBoosterHostileObject>("MagazineBooster", 15, 1f);
            HostilePrefab<RangedDroneCreatorHostileObject>("DroneCreator", 25, 1f, h => h.drone = LoadBullet<RangedDroneBodyBullet>("RangedDrone"));
            HostilePrefab<FlatterPaw>("FlatterPaw", 30, 1.2f, h => h.GetComponent<Rigidbody2D>().gravityScale = 0);
            HostilePrefab<SpiderWeb>("SpiderWeb", 3, 1.5f, h =>
            {
                // As a trigger the web reports overlaps without blocking anything, and as a
                // kinematic body it is not moved by forces; it has 3 health and gives no coins.
                h.GetComponent<CircleCollider2D>().isTrigger = true;
                h.GetComponent<Rigidbody2D>().isKinematic = true;
                h.rewardCoins = 0;
            });
            HostilePrefab<Spider>("Spider", 40, 1f, h =>
            {
                // The web is loaded when the Spider is built; gravity zero keeps the Spider from
                // falling, and drag 5 damps its motion.
                h.spiderWeb = LoadObject("SpiderWeb");
                var body = h.GetComponent<Rigidbody2D>();
                body.gravityScale = 0;
                body.drag = 5;
                h.forceUpdateWhileSleeping = true;
            });
        }
    }
}
