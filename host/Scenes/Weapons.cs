// The weapon prefabs: one turret prefab for each weapon entry of the game data (at its ingame_asset
// path), with the weapon classes of src/Game/Weaponry and the bullets they fire.
using System;
using System.Linq;
using Game.Weaponry;
using Game.Weaponry.Bullets;
using Game.Weaponry.Bullets.Beast;
using Game.Weaponry.Turrets;
using Game.Weaponry.Weapons;
using Game.Weaponry.Weapons.WeaponEffect;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Registers, under "Prefabs/Bullets/" plus the name, a builder that makes an object named
        /// "Bullet_" plus the name through Bullet&lt;T&gt; with the given radius, then hands that
        /// object's T component to setup when one is given.
        /// BulletPrefab&lt;HomingBullet&gt;("Homing", 0.4f, ...) registers "Prefabs/Bullets/Homing"
        /// and builds "Bullet_Homing"; the bare name is the key that turrets and other bullets use
        /// to find it.
        /// </summary>
        static void BulletPrefab<T>(string name, float radius = 0.4f, Action<T> setup = null) where T : Bullet =>
            Resources.Register("Prefabs/Bullets/" + name, () =>
            {
                var g = Bullet<T>("Bullet_" + name, radius);
                // setup only receives the T component, so the other parts it needs, such as a
                // collider or a child object, are reached or added through that component's
                // gameObject, as the Explosion and CyclopsLaser setups do.
                setup?.Invoke(g.GetComponent<T>());
                return g;
            });

        /// <summary>
        /// The bullet argument is a bare name that becomes "Prefabs/Bullets/" plus that name, so it
        /// must match a name given to BulletPrefab: "Sniper" with "Homing" registers
        /// "Prefabs/Turrets/Sniper" firing "Prefabs/Bullets/Homing".
        /// </summary>
        static void TurretPrefab<TW>(string name, string bullet, Action<TW> setup = null) where TW : Weapon =>
            Resources.Register("Prefabs/Turrets/" + name, () => Turret<Turret, TW>("Turret_" + name, "Prefabs/Bullets/" + bullet, setup));

        /// <summary>
        /// Uses the same path rule as BulletPrefab, so bullets and weapons refer to one another by
        /// name string. A name must be registered by the time the setup that loads it runs:
        /// FrostBomb's setup names FreezeExplosion, which is registered further down.
        /// </summary>
        static B LoadBullet<B>(string name) where B : Bullet => Load<B>("Prefabs/Bullets/" + name);
        /// <summary>
        /// The FX names used in this file are the six registered at the start of RegisterWeapons.
        /// </summary>
        static GameObject StatusFX(string name) => (GameObject)Resources.Load("Prefabs/FX/" + name);

        /// <summary>A weapon that only fires when its owner asks: the sidearms.</summary>
        static W Sidearm<W>(GameObject turret, string bullet) where W : Weapon
        {
            // Clearing isActive is what keeps the sidearm from firing by itself. The RangedDrone
            // setup sets it back to true, so the drone fires on its own.
            var w = Add<W>("Sidearm", turret);
            w.isActive = false;
            w.bulletToFire = LoadBullet<Bullet>(bullet);
            return w;
        }

        static void RegisterWeapons()
        {
            // Each of the six names gets a registered object, "FX_" plus the name, whose UISprite
            // shows the sprite of that same name. Since C# 5 a foreach variable is fresh on each
            // pass, so each builder keeps its own name.
            foreach (string fx in new[] { "Freeze", "Poison", "Sleep", "Critical", "LevelUp", "LockMark" })
                Resources.Register("Prefabs/FX/" + fx, () => Add<UISprite>("FX_" + fx, null, s => s.spriteName = fx).gameObject);

            // Bullets: every class under src/Game/Weaponry/Bullets.
            BulletPrefab<PhysicalBullet>("Physical", 0.5f, b => b.GetComponent<Rigidbody2D>().gravityScale = 1);
            BulletPrefab<AutoFacingBullet>("AutoFacing");
            BulletPrefab<SpinningBullet>("Spinning", 0.4f, b => { b.spinEulerAngle = new Vector3(0, 0, 360); b.newSpinAngles = new Vector3(0, 0, -720); });
            BulletPrefab<SelfScalingBullet>("SelfScaling", 0.5f);
            BulletPrefab<HomingBullet>("Homing", 0.4f, b => b.maxVelocity = 40);
            BulletPrefab<HomingSleepyBullet>("HomingSleepy", 0.4f, b => b.statusFX = StatusFX("Sleep"));
            // The explosion's radius is 3, and blastCollider is the CircleCollider2D that the
            // built object must already carry, since GetComponent gives null otherwise. lifeTime
            // 0.1 with life 99 and destroysSelfOnCollide false keeps it from ending on its first
            // contact. The freeze, poison and sleep explosions below repeat the lifeTime and life
            // values.
            BulletPrefab<Explosion>("Explosion", 3f, b =>
            {
                b.blastCollider = b.GetComponent<CircleCollider2D>();
                b.lifeTime = 0.1f; b.life = 99; b.destroysSelfOnCollide = false;
            });
            // The three ExplosiveBullet prefabs differ only in radius and in the explosion they
            // name: Explosion, FreezeExplosion and PoisonExplosion.
            BulletPrefab<ExplosiveBullet>("Explosive", 0.4f, b => b.explosion = LoadBullet<Bullet>("Explosion"));
            BulletPrefab<ExplosiveBullet>("FrostBomb", 0.5f, b => b.explosion = LoadBullet<Bullet>("FreezeExplosion"));
            BulletPrefab<ExplosiveBullet>("VenomBomb", 0.5f, b => b.explosion = LoadBullet<Bullet>("PoisonExplosion"));
            BulletPrefab<DelayedVelocityExplosiveBullet>("DelayedExplosive", 0.4f, b => b.explosion = LoadBullet<Bullet>("Explosion"));
            BulletPrefab<SeparatedExplosiveBullet>("SeparatedExplosive", 0.5f, b =>
            {
                b.explosion = LoadBullet<Bullet>("Explosion");
                b.scalingPart = Obj("ScalingPart", b.gameObject).transform;
            });
            BulletPrefab<FreezingBullet>("Freezing", 0.4f, b => { b.statusFX = StatusFX("Freeze"); b.criticalChance = 1; });
            BulletPrefab<FreezeExplosionBullet>("FreezeExplosion", 2f, b => { b.statusFX = StatusFX("Freeze"); b.lifeTime = 0.1f; b.life = 99; });
            BulletPrefab<PoisonBullet>("Poison", 0.4f, b => { b.statusFX = StatusFX("Poison"); b.criticalFX = StatusFX("Critical"); });
            BulletPrefab<PoisonExplosionBullet>("PoisonExplosion", 2f, b => { b.statusFX = StatusFX("Poison"); b.lifeTime = 0.1f; b.life = 99; });
            BulletPrefab<SleepExplosionBullet>("SleepExplosion", 2f, b => { b.statusFX = StatusFX("Sleep"); b.lifeTime = 0.1f; b.life = 99; });
            BulletPrefab<CriticalPunchBullet>("CriticalPunch", 0.6f, b => { b.criticalChance = 0.3f; b.criticalFX = StatusFX("Critical"); });
            BulletPrefab<HanzoBullet>("Hanzo", 0.4f, b => { b.criticalChance = 0.3f; b.criticalFX = StatusFX("Critical"); });
            BulletPrefab<TrailBullet>("Trail", 0.4f, b => { b.trail = LoadBullet<Bullet>("Spinning"); b.trailLimit = 3; });
            // ShootingTrail's trail is Trail, whose own trail is Spinning: a two-step chain
            // resolved through names.
            BulletPrefab<ShootingTrailBullet>("ShootingTrail", 0.4f, b => { b.trail = LoadBullet<Bullet>("Trail"); b.trailLimit = 4; b.trailFireAngle = 90; b.trailFireAngleIncrement = 90; });
            BulletPrefab<WaveBullet>("Wave", 0.4f, b => { b.trail = LoadBullet<Bullet>("AutoFacing"); b.trailLimit = 2; });
            BulletPrefab<BananaTrailBullet>("Banana", 0.5f, b => { b.trail = LoadBullet<Bullet>("Physical"); b.trailLimit = 3; });
            BulletPrefab<FrozenOrbBullet>("FrozenOrb", 0.6f, b => { b.trail = LoadBullet<Bullet>("Freezing"); b.trailLimit = 2; b.explosionShards = 8; });
            BulletPrefab<CyclopsLaserBullet>("CyclopsLaser", 0.4f, b =>
            {
                // The trigger box is 40 by 40 and is added to the bullet's root object. The laser
                // that laserToScale points at is a separate child object, "Laser".
                b.laserBaseCollider = b.gameObject.AddComponent<BoxCollider2D>();
                b.laserBaseCollider.size = new Vector2(40, 40);
                b.laserBaseCollider.isTrigger = true;
                b.laserToScale = Obj("Laser", b.gameObject).transform;
                // A layer mask with only the LayerHostile bit set. If that layer were 9, the mask
                // would be 1 << 9 = 512.
                b.layerToRayCast = 1 << LayerHostile;
                b.lifeTime = 1f; b.life = 99; b.destroysSelfOnCollide = false;
            });
            BulletPrefab<ColaBullet>("Cola", 0.6f, b =>
            {
                b.shakeAnimation = b.gameObject.AddComponent<Animation>();
                b.burstFX = StatusFX("Critical");
                // The bottle cap is animated through a UIPlayTween added to the tweened child
                // "BottleCap". The TrampolineShield setup builds its disappearing animation the
                // same way.
                b.bottleCapTween = Tweened(Obj("BottleCap", b.gameObject)).AddComponent<UIPlayTween>();
            });
            BulletPrefab<TrampolineShieldBullet>("TrampolineShield", 1.5f, b =>
            {
                b.disappearingAnimation = Tweened(Obj("Disappearing", b.gameObject)).AddComponent<UIPlayTween>();
                b.life = 5; b.lifeTime = 3;
            });
            BulletPrefab<ProxyMineBullet>("ProxyMine", 0.5f, b =>
            {
                b.explosion = LoadBullet<Bullet>("Explosion");
                b.armingSequenceObject = Obj("Arming", b.gameObject, false);
                b.lifeTime = 6;
            });
            BulletPrefab<SpiderWebBullet>("SpiderWeb", 1f, b => { b.life = 3; b.lifeTime = 5; });
            // Spider names SpiderWeb, the prefab registered just above.
            BulletPrefab<SpiderBullet>("Spider", 0.6f, b => { b.spiderWeb = LoadBullet<Bullet>("SpiderWeb"); b.lifeTime = 8; });
            BulletPrefab<RangedDroneBodyBullet>("RangedDrone", 0.8f, b =>
            {
                b.explosion = LoadBullet<Bullet>("Explosion");
                // The drone carries its own Sidearm weapon on the bullet object, firing Homing
                // bullets. With isActive back on and delayBetweenFire 0.8, it fires about 10 times
                // over its lifeTime of 8 (8 / 0.8).
                b.weapon = Sidearm<AimedWeapon>(b.gameObject, "Homing");
                b.weapon.isActive = true;
                b.weapon.delayBetweenFire = 0.8f;
                b.lifeTime = 8; b.life = 5;
            });

            // Turrets: one for each weapon entry of the game data.
            TurretPrefab<StartingWeapon>("Starter", "Plain", w => { w.delayBetweenFire = 0.2f; w.magazineSize = 12; });
            // AutoBlaster and AutoSeeker differ only in bullet and delay: AutoBlaster fires Plain
            // with 0.25 between shots, and AutoSeeker fires Homing with 0.5.
            TurretPrefab<AutofireBasicWeapon>("AutoBlaster", "Plain", w => w.delayBetweenFire = 0.25f);
            TurretPrefab<AutofireBasicWeapon>("AutoSeeker", "Homing", w => w.delayBetweenFire = 0.5f);
            TurretPrefab<AimedWeapon>("Sniper", "Homing", w => { w.delayBetweenFire = 0.4f; w.firePosition = new Vector3(9, 7); });
            // Three shots 0.08 apart put 0.16 between the first and last shots of a burst, and
            // delayBetweenBurst 0.6 separates one burst from the next.
            TurretPrefab<BurstFireWeapon>("BurstCannon", "Plain", w => { w.burstSize = 3; w.delayBetweenFire = 0.08f; w.delayBetweenBurst = 0.6f; });
            // A magazine of 18 holds six bursts of 3.
            TurretPrefab<MagazinedBurstFireWeapon>("MagazineBurst", "Plain", w => { w.burstSize = 3; w.delayBetweenFire = 0.08f; w.delayBetweenBurst = 0.5f; w.magazineSize = 18; });
            // These three fire Plain and swap in another bullet by chance: CriticalPunch at 0.3,
            // Hanzo at 0.3 and SleepExplosion at 0.5.
            TurretPrefab<MagazinedModifierBurstFireWeapon>("ModifierBurst", "Plain", w => { w.modifiedBullet = LoadBullet<Bullet>("CriticalPunch"); w.modifiedBulletChance = 0.3f; });
            TurretPrefab<OneFreeBurstFireWeapon>("LuckyBurst", "Plain", w => { w.bonusBullet = LoadBullet<Bullet>("Hanzo"); w.bonusBulletChance = 0.3f; });
            TurretPrefab<LastModifyingBurstFireWeapon>("LastShotBurst", "Plain", w => { w.modifiedBullet = LoadBullet<Bullet>("SleepExplosion"); w.modifiedBulletChance = 0.5f; });
            TurretPrefab<MultishotWeapon>("TripleShot", "Plain", w => { w.centerBullet = LoadBullet<Bullet>("Spinning"); w.delayBetweenFire = 0.3f; });
            TurretPrefab<MagazinedMultishotWeapon>("MagazineTriple", "Plain", w => { w.centerBullet = LoadBullet<Bullet>("Spinning"); w.delayBetweenFire = 0.3f; });
            TurretPrefab<PyramidShotWeapon>("Pyramid", "Plain", w => { w.centerBullet = LoadBullet<Bullet>("Wave"); w.delayBetweenFire = 0.08f; });
            TurretPrefab<JokerShotWeapon>("Joker", "Plain", w =>
            {
                w.centerBullet = LoadBullet<Bullet>("Banana");
                w.criticalBullet = LoadBullet<Bullet>("CriticalPunch");
                w.plainBullets = new[] { LoadBullet<Bullet>("Plain"), LoadBullet<Bullet>("Physical"), LoadBullet<Bullet>("Hanzo") };
            });
            TurretPrefab<HoldingSprayWeapon>("Spray", "AutoFacing", w => w.delayBetweenFire = 0.15f);
            TurretPrefab<AlternatingBasicWeapon>("TwinCannon", "Plain", w => w.alternativeBulletToFire = LoadBullet<Bullet>("Explosive"));
            TurretPrefab<AlternatingSidearmWeapon>("TwinSidearm", "Plain", w =>
            {
                w.alternativeBulletToFire = LoadBullet<Bullet>("Poison");
                // The sidearm goes on the weapon's parent object rather than under the weapon. The
                // weapon must therefore have a parent when setup runs, or reading
                // transform.parent.gameObject throws a NullReferenceException. The other sidearm
                // setups and the SleepField effect below do the same.
                w.sidearm = Sidearm<BasicWeapon>(w.transform.parent.gameObject, "ProxyMine");
                w.sidearmFireChance = 0.2f;
            });
            TurretPrefab<SidearmWeapon>("SidearmGun", "Plain", w => { w.sidearm = Sidearm<BasicWeapon>(w.transform.parent.gameObject, "ProxyMine"); w.sidearmFireChance = 0.25f; });
            TurretPrefab<MagazinedSidearmWeapon>("MagazineSidearm", "Plain", w => { w.sidearm = Sidearm<BasicWeapon>(w.transform.parent.gameObject, "TrampolineShield"); w.sidearmFireChance = 0.2f; });
            TurretPrefab<ShotCountingSidearmWeapon>("SleepCounter", "Plain", w =>
            {
                w.sidearm = Sidearm<BasicWeapon>(w.transform.parent.gameObject, "HomingSleepy");
                var effect = Add<SleepFieldEffect>("SleepField", w.transform.parent.gameObject);
                effect.statusFX = StatusFX("Sleep");
                w.specialEffect = effect;
                w.specialEffectPerShots = 20;
            });
            // Damage and fire speed each run between a min and a max. ChargeCannon uses 10 to 40
            // damage and 30 to 45 speed, the three inflaters 10 to 30 and 30 to 45, and Bubble 5
            // to 15 and 20 to 35.
            TurretPrefab<ChargingBasicWeapon>("ChargeCannon", "Explosive", w => { w.chargeShieldBullet = LoadBullet<Bullet>("TrampolineShield"); w.minDamage = 10; w.maxDamage = 40; w.minFireSpeed = 30; w.maxFireSpeed = 45; });
            TurretPrefab<ChargingScalerWeapon>("Scaler", "SelfScaling", w => w.chargeShieldBullet = LoadBullet<Bullet>("TrampolineShield"));
            TurretPrefab<ChargingMultishotWeapon>("ChargeMulti", "Plain", w => { w.centerBullet = LoadBullet<Bullet>("FrozenOrb"); w.chargeShieldBullet = LoadBullet<Bullet>("TrampolineShield"); });
            TurretPrefab<ChargingInflaterWeapon>("Inflater", "SeparatedExplosive", w => { w.minDamage = 10; w.maxDamage = 30; w.minFireSpeed = 30; w.maxFireSpeed = 45; });
            TurretPrefab<MagazinedChargingInflaterWeapon>("MagazineInflater", "DelayedExplosive", w => { w.minDamage = 10; w.maxDamage = 30; w.minFireSpeed = 30; w.maxFireSpeed = 45; });
            TurretPrefab<MagazinedChargingInflaterWeapon2>("MagazineInflater2", "Cola", w => { w.minDamage = 10; w.maxDamage = 30; w.minFireSpeed = 30; w.maxFireSpeed = 45; });
            TurretPrefab<ChargingBlenderWeapon>("Blender", "Cola", w => w.bulletToBlend = LoadBullet<Bullet>("Banana"));
            TurretPrefab<ChargingBubbleWeapon>("Bubble", "Physical", w => { w.minDamage = 5; w.maxDamage = 15; w.minFireSpeed = 20; w.maxFireSpeed = 35; });
            TurretPrefab<ChargingLockLaserWeapon>("LockLaser", "CyclopsLaser", w =>
            {
                w.homingBullet = LoadBullet<HomingBullet>("HomingSleepy");
                w.lockMarkPrefab = StatusFX("LockMark");
                // The lock marks are parented to the weapon's own transform, and the lock count
                // label is a child of the weapon object.
                w.lockMarkParent = w.transform;
                w.shotCounterText = Label("Label_LockCount", w.gameObject);
            });
            TurretPrefab<CoinLevelWeapon>("CoinLevel", "Plain", w =>
            {
                w.levelUpFX = StatusFX("LevelUp");
                // Each (requirement, bullet name, fire delay) tuple becomes a
                // WeaponPropertyModifier on a child named "Level_" plus the requirement, giving
                // Level_0, Level_5 and Level_20. ToArray runs the Select here, once, so the three
                // components are made exactly once.
                w.levelProps = new[] { (0, "Plain", 0.3f), (5, "Hanzo", 0.2f), (20, "Explosive", 0.15f) }.Select(l =>
                {
                    var m = Add<WeaponPropertyModifier>("Level_" + l.Item1, w.gameObject);
                    m.requirementValue = l.Item1; m.bulletToFire = LoadBullet<Bullet>(l.Item2); m.fireDelay = l.Item3;
                    return m;
                }).ToArray();
            });
            TurretPrefab<BasicWeapon>("FreezeRay", "Freezing", w => w.delayBetweenFire = 0.3f);
            TurretPrefab<BasicWeapon>("FreezeBlast", "FrostBomb", w => w.delayBetweenFire = 0.5f);
            TurretPrefab<BasicWeapon>("VenomBomber", "VenomBomb", w => w.delayBetweenFire = 0.3f);
            TurretPrefab<BasicWeapon>("Poison", "Poison", w => w.delayBetweenFire = 0.3f);
            TurretPrefab<BasicWeapon>("ShootingTrail", "ShootingTrail", w => w.delayBetweenFire = 0.4f);
            TurretPrefab<BasicWeapon>("Spider", "Spider", w => { w.delayBetweenFire = 1f; w.bulletSpeed = 10; });
            TurretPrefab<BasicWeapon>("Drone", "RangedDrone", w => { w.delayBetweenFire = 2f; w.bulletSpeed = 8; w.concurrentShotLimit = 2; });
            TurretPrefab<BasicWeapon>("Cyclops", "CyclopsLaser", w => w.delayBetweenFire = 0.8f);
            // Fever and Mystery are built from copies of other turret prefabs loaded by path.
            // Starter, VenomBomber and the four Mystery names must therefore be registered when
            // these builders run; a path that loads nothing makes the cast give null, and
            // Instantiate then throws.
            Resources.Register("Prefabs/Turrets/Fever", () =>
            {
                var t = Add<TransformTurret>("Turret_Fever");
                // Each copy is instantiated as a child of the new turret and read back as its
                // Turret component, which the TurretPrefab turrets carry because they are built as
                // Turret<Turret, TW>.
                t.baseTurret = UnityEngine.Object.Instantiate((GameObject)Resources.Load("Prefabs/Turrets/Starter"), t.transform).GetComponent<Turret>();
                t.feverTurret = UnityEngine.Object.Instantiate((GameObject)Resources.Load("Prefabs/Turrets/VenomBomber"), t.transform).GetComponent<Turret>();
                t.feverCounterText = Label("Label_Fever", t.gameObject);
                return t.gameObject;
            });
            Resources.Register("Prefabs/Turrets/Mystery", () =>
            {
                var t = Add<RandomTurret>("Turret_Mystery");
                // One instance of each of the four named turrets is made up front as a child of
                // the Mystery turret.
                t.randomTurrets = new[] { "AutoBlaster", "BurstCannon", "TripleShot", "FreezeRay" }
                    .Select(n => UnityEngine.Object.Instantiate((GameObject)Resources.Load("Prefabs/Turrets/" + n), t.transform).GetComponent<Turret>()).ToArray();
                return t.gameObject;
            });
        }
    }
}
