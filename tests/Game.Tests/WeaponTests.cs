/*
 * Tests the weapons that a round's turret can carry. Most tests start a calm round with a chosen
 * weapon id, so no waves or falling objects disturb the count. They then fire by touch, or place
 * objects and bullets by hand, and count what Bullets returns. Where an outcome is left to chance
 * or takes long, the test sets the field on the live object (fever charge, critical chance,
 * sidearm chance, unlimited magazine) so the result is certain.
 */
using System.Linq;
using ELNOVO.Global;
using Game;
using Game.Boosts;
using Game.Weaponry;
using Game.Weaponry.Bullets;
using Game.Weaponry.Turrets;
using Game.Weaponry.Weapons;
using Prj.Lobby;
using Prj.Manager;
using UnityEngine;
using Xunit;
using static Player;
using Object = UnityEngine.Object;

public class WeaponTests
{
    /// <summary>The bullets of the chosen weapon (not of the rarity's auto turret).</summary>
    static Bullet[] Bullets => TurretManager.Inst.objectParent.GetComponentsInChildren<Bullet>()
        .Where(b => b.firedWeapon == null || Under(b.firedWeapon.transform, TurretManager.Inst.turrets[0].transform)).ToArray();

    /// <summary>
    /// Walks up the parent chain from t; a transform counts as under itself, and reaching the top
    /// without meeting root gives false.
    /// </summary>
    static bool Under(Transform t, Transform root)
    {
        for (; t != null; t = t.parent) if (t == root) return true;
        return false;
    }

    /// <summary>No more waves and nothing falling: only what the test places.</summary>
    static T Weapon<T>() where T : Weapon => TurretManager.Inst.turrets[0].GetComponentInChildren<T>();

    [Fact]
    public void J28_J33_a_weapon_bought_in_the_lobby_is_the_turret_of_the_next_round()
    {
        using var p = new Player().ToLobby();
        PopupMgr.Inst.HidePopupNow();
        var lobby = GameObject.Find("Lobby").GetComponent<LobbyMgr>();
        // Finds the lobby slot showing weapon id 1 by searching slots 1 to MAX_WEAPON; First
        // throws if no slot holds it.
        int slot = Enumerable.Range(1, DEFINE.MAX_WEAPON).First(i => lobby.weaponSort_list[i.ToString()].id == 1);
        // Gives enough coins for Btn_BuyCoin to buy the weapon before play starts.
        GLOBAL.iCoin = 500;
        p.Do("click WeaponSlot(Clone) " + slot, "click Btn_BuyCoin", "click Btn_Play", "wait 1", "click GameStartSlide", "wait 1.5");
        Assert.IsType<BurstFireWeapon>(Weapon<Weapon>());
        Assert.Equal(1, TurretManager.Inst.turrets[0].weaponID);
        Assert.Equal(2, TurretManager.Inst.turrets.Length);
        // The bought weapon sits on turret 0, and a second turret, the rarity's auto turret, is
        // added after it.
        Assert.Same(TurretManager.Inst.autoRareTurret, TurretManager.Inst.turrets[1]);
        var ball = Place(new Vector3(9, 14));
        p.Do("wait 0.3", "touch 360 400", "wait 1", "release");
        // weaponsHitData is keyed by weapon id, so hits on the placed ball must be counted under
        // id 1.
        Assert.True(GameResult.lastGame.weaponsHitData[1].hits > 0);
    }

    [Fact]
    public void A_burst_fires_its_shots_one_fire_delay_apart_then_waits_for_the_next_burst()
    {
        using var p = new Player().Calm(weapon: 1);
        // Shots come one fire delay apart: two bullets after 0.06 seconds, three after 0.16. A tap
        // during the pause adds none, and a tap 0.4 seconds later starts a new burst, giving 6.
        p.Do("touch 360 400", "release", "wait 0.06");
        Assert.Equal(2, Bullets.Length);
        p.Do("wait 0.1");
        Assert.Equal(3, Bullets.Length);
        p.Do("touch 360 400", "release", "wait 0.2");
        Assert.Equal(3, Bullets.Length);
        p.Do("wait 0.4", "touch 360 400", "release", "wait 0.2");
        Assert.Equal(6, Bullets.Length);
    }

    [Fact]
    public void A_charged_shot_deals_more_damage_the_longer_it_was_held()
    {
        using var p = new Player().Calm(weapon: 19);
        // Held 0.3 seconds, the shot deals 10 damage; held 2.5 seconds, it deals 40 and flies
        // upward faster.
        p.Do("touch 360 400", "wait 0.3", "release", "wait 0.04");
        var quick = Bullets.Single();
        Assert.Equal(10f, quick.damage);
        p.Do("wait 1", "touch 360 400", "wait 2.5", "release", "wait 0.04");
        // Leaving out the quick bullet and keeping only ExplosiveBullet picks the fully charged
        // shot.
        var full = Bullets.Where(b => b != quick && b is ExplosiveBullet).Single();
        Assert.Equal(40f, full.damage);
        Assert.True(full.getBulletVelocity().y > quick.getBulletVelocity().y);
    }

    [Fact]
    public void A_multishot_fans_its_shots_evenly_around_straight_up()
    {
        using var p = new Player().Calm(weapon: 2);
        p.Do("touch 360 400", "release");
        // Angle from straight up is atan2(-vx, vy) in degrees, so a bullet moving up and to the
        // left has a positive angle; sorted, the three shots must read -10, 0 and 10.
        var angles = Bullets.Select(b => Mathf.Atan2(-b.getBulletVelocity().x, b.getBulletVelocity().y) * Mathf.Rad2Deg).OrderBy(a => a).ToArray();
        Assert.Equal(3, angles.Length);
        Assert.Equal(-10f, angles[0], 1);
        Assert.Equal(0f, angles[1], 1);
        Assert.Equal(10f, angles[2], 1);
        Assert.Single(Bullets.OfType<SpinningBullet>());
    }

    [Fact]
    public void A_homing_shot_turns_toward_the_nearest_object()
    {
        // The ball sits to the right at x 15 while the tap fires straight up, so after 0.15
        // seconds a horizontal speed above 1 shows the shot has turned.
        using var p = new Player().Calm(weapon: 5);
        Place(new Vector3(15, 20));
        p.Do("wait 0.3", "touch 360 600", "release", "wait 0.15");
        var shot = Bullets.OfType<HomingBullet>().First();
        Assert.True(shot.getBulletVelocity().x > 1f);
    }

    [Fact]
    public void An_explosion_damages_what_is_within_its_radius_only()
    {
        using var p = new Player().Calm(weapon: 6);
        var near = Place(new Vector3(9, 14));
        var beside = Place(new Vector3(10.5f, 14));
        var far = Place(new Vector3(16, 14));
        p.Do("wait 0.3");
        // The explosion is placed by hand at the near ball's position. The beside ball is 1.5
        // units away and the far one 7, so a rise of exactly 2 in the summed hits means only the
        // first two were reached.
        var explosion = Object.Instantiate((GameObject)Resources.Load("Prefabs/Bullets/Explosion"), TurretManager.Inst.objectParent.transform);
        explosion.transform.position = new Vector3(9, 14);
        int before = GameResult.lastGame.objectsHitData.Values.Sum(h => h.hits);
        p.Do("wait 0.06");
        var hits = GameResult.lastGame.objectsHitData.Values.Sum(h => h.hits) - before;
        Assert.Equal(2, hits);
    }

    [Fact]
    public void A_magazine_runs_dry_and_reloads_when_unlimited_ammo_is_off()
    {
        using var p = new Player().Calm();
        var magazine = Object.FindObjectOfType<Game.UI.MagazineDisplay>();
        // Turns the unlimited magazine off, so holding fire for 3 seconds empties exactly one
        // magazine and shows the reload warning.
        UnlimitedMagazineBoost.setTutorialState(false);
        var weapon = Weapon<StartingWeapon>();
        p.Do("touch 360 400", "wait 3", "release");
        int fired = Bullets.Length;
        Assert.Equal(weapon.magazineSize, fired);
        Assert.True(magazine.reloadWarningObject.activeSelf);
        // Invariant culture keeps a decimal point in the wait time whatever the machine's locale.
        p.Do("wait " + (weapon.reloadTime + 0.1f).ToString(System.Globalization.CultureInfo.InvariantCulture), "touch 360 400", "release");
        Assert.False(magazine.reloadWarningObject.activeSelf);
        // Bullets whose remaining lifetime is still above 3.95 were fired just now, so exactly one
        // must have left after the reload.
        Assert.Equal(1, Bullets.Length - Bullets.Count(b => b.getRemainingLifetime() < 4f - 0.05f));
    }

    [Fact]
    public void The_unlimited_magazine_of_every_round_never_runs_dry()
    {
        using var p = new Player().Calm();
        // Calm rounds keep the unlimited magazine on, so 3 seconds of fire must pass the magazine
        // size.
        Assert.True(UnlimitedMagazineBoost.isEnabled);
        p.Do("touch 360 400", "wait 3", "release");
        Assert.True(Bullets.Length > Weapon<StartingWeapon>().magazineSize);
    }

    [Fact]
    public void Hits_charge_the_fever_which_changes_the_turret_for_a_while()
    {
        using var p = new Player().Calm(weapon: 30);
        var fever = (TransformTurret)TurretManager.Inst.turrets[0];
        // A charge limit of 50, with a ball too strong to die, lets one second of hits fill the
        // fever.
        fever.maxFeverCharge = 50;
        Place(new Vector3(9, 14), 100000);
        p.Do("wait 0.3", "touch 360 400", "wait 1", "release");
        HostileObjectCreator.Inst.destroyAllObjects();
        p.Do("wait 0.5", "touch 360 400", "release", "wait 0.05");
        // The newest bullet has the longest remaining lifetime, so sorting by it picks the shot
        // fired after the fever filled.
        Assert.Equal("VenomBomb", Bullets.OrderBy(b => b.getRemainingLifetime()).Last().name);
        Assert.EndsWith("%", fever.feverCounterText.text);
        p.Do("wait " + fever.feverTransformDuration, "touch 360 400", "release", "wait 0.05");
        Assert.IsType<PlainBullet>(Bullets.OrderBy(b => b.getRemainingLifetime()).Last());
        Assert.Equal("0%", fever.feverCounterText.text);
    }

    [Fact]
    public void Coins_earned_in_the_round_level_the_coin_weapon_up()
    {
        using var p = new Player().Calm(weapon: 29);
        var weapon = Weapon<CoinLevelWeapon>();
        Assert.IsType<PlainBullet>(weapon.bulletToFire);
        // Five balls with 5 health, stacked from height 14 to 18, are killed for at least 5 coins,
        // which must switch the bullet from PlainBullet to HanzoBullet. Enabling the weapon again
        // must keep the level.
        for (int i = 0; i < 5; i++) Place(new Vector3(9, 14 + i), 5);
        p.Do("wait 0.3", "touch 360 400", "wait 3", "release", "touch 360 400", "release");
        Assert.True(GameResult.lastGame.rewardCoins >= 5);
        Assert.IsType<HanzoBullet>(weapon.bulletToFire);
        weapon.onWeaponEnabled(Vector3.zero, 0);
        Assert.IsType<HanzoBullet>(weapon.bulletToFire);
    }

    [Fact]
    public void A_pyramid_volley_of_two_has_one_centre_bullet()
    {
        using var p = new Player().Calm(weapon: 13);
        p.Do("touch 360 400", "release", "wait 0.3");
        Assert.Equal(3, Bullets.OfType<PlainBullet>().Count());
        Assert.Equal(3, Bullets.OfType<WaveBullet>().Count());
    }

    [Fact]
    public void A_trail_fired_relative_to_its_bullet_follows_the_bullets_heading()
    {
        using var p = new Player().Calm();
        // Shot gives a bullet with no firing weapon, so Bullets still counts it and the trails it
        // fires.
        var shot = (ShootingTrailBullet)Shot("ShootingTrail");
        shot.trailFireAngleIsRelativeToParent = true;
        shot.trailFireAngle = shot.trailFireAngleIncrement = 0;
        shot.transform.position = new Vector3(9, 5);
        shot.setBulletVelocity(new Vector2(0, 20));
        p.Do("wait 0.3");
        // The exact type match leaves out any subclass of TrailBullet.
        var trail = Bullets.First(b => b.GetType() == typeof(TrailBullet)).getBulletVelocity();
        // With a trail angle of 0 relative to a bullet moving straight up, each trail must head
        // mostly upward, with y more than ten times its sideways speed.
        Assert.True(trail.y > 10 * Mathf.Abs(trail.x));
    }

    [Fact]
    public void A_critical_punch_plays_its_critical_sound()
    {
        using var p = new Player().Calm();
        var punch = (CriticalPunchBullet)Shot("CriticalPunch");
        // A chance of 1 makes every hit critical, and clearing sfxObjects leaves only sounds
        // played after it; the punch starts two units under the ball, moving up.
        punch.criticalChance = 1;
        punch.onCriticalSFX = "gb6";
        Place(new Vector3(9, 14));
        punch.transform.position = new Vector3(9, 12);
        punch.setBulletVelocity(new Vector2(0, 20));
        ELNOVO.Manager.SoundMgr.Inst.sfxObjects.Clear();
        p.Do("wait 0.3");
        Assert.Contains(ELNOVO.Manager.SoundMgr.Inst.sfxObjects, o => o.GetComponent<AudioSource>().clip.name == "gb6");
    }

    [Fact]
    public void The_fizz_reloads_once_its_magazine_is_too_low_for_a_new_bottle()
    {
        using var p = new Player().Calm(weapon: 24);
        UnlimitedMagazineBoost.setTutorialState(false);
        // Four long holds, with unlimited ammo off, run the magazine low. After 5 more seconds a
        // single touch must add one bullet, which shows it has reloaded.
        for (int i = 0; i < 4; i++) p.Do("touch 360 400", "wait 2.5", "release", "wait 0.5");
        p.Do("wait 5");
        int before = Bullets.Length;
        p.Do("touch 360 400", "wait 0.1");
        Assert.Equal(before + 1, Bullets.Length);
    }

    [Fact]
    public void A_spray_or_shot_counter_shot_counts_for_the_fire_quest_as_one_of_its_base_weapon()
    {
        using var p = new Player();
        // Starts a new calm round on the same Player for each weapon, with quests 5, 7 and 2.
        // Sidearm chance is set to 0 so no extra shots are added. It fires once through the weapon
        // itself and returns how far quest 1 moved.
        int Counted<T>(int weapon) where T : Weapon
        {
            p.Calm(weapon, new[] { 5, 7, 2 });
            foreach (var s in Object.FindObjectsOfType<MagazinedSidearmWeapon>()) s.sidearmFireChance = 0;
            var quest = GameResult.lastGame.challenges[1];
            int before = quest.progress;
            Weapon<T>().fire(new Vector3(9, 5));
            return quest.progress - before;
        }
        Assert.Equal(Counted<CoinLevelWeapon>(29), Counted<HoldingSprayWeapon>(15));
        Assert.Equal(Counted<MagazinedSidearmWeapon>(17), Counted<ShotCountingSidearmWeapon>(18));
    }

    [Fact]
    public void The_random_turret_changes_its_turret_as_waves_change()
    {
        using var p = new Player().StartRound(weapon: 37);
        var mystery = (RandomTurret)TurretManager.Inst.turrets[0];
        // Reads the private _currentTurret by reflection. Calling onWaveChanged for waves 1 to 20
        // must pick more than one turret, each from randomTurrets.
        var current = typeof(RandomTurret).GetField("_currentTurret", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var seen = new System.Collections.Generic.HashSet<object>();
        for (int wave = 1; wave <= 20; wave++)
        {
            TurretManager.Inst.onWaveChanged(wave);
            seen.Add(current.GetValue(mystery));
        }
        Assert.True(seen.Count > 1);
        Assert.All(seen, t => Assert.Contains(t, mystery.randomTurrets));
    }
}
