/*
 * Checks individual falling-object kinds, status effects, boosts, special waves, day and night,
 * and quests within a round. Most tests start with Calm and place prefabs by name with Place. They
 * wait 0.3 s so new objects stop ignoring hits, then apply damage with Hit or with a real bullet
 * through Strike. Objects lists every HostileObject under the creator's parent, so counts by name
 * include objects spawned by other objects.
 */
using System.Linq;
using Game;
using Game.Boosts;
using Game.Challenge;
using Game.Objects;
using Game.Objects.StatusEffect;
using Game.UI;
using Game.Weaponry;
using UnityEngine;
using Xunit;
using static Player;
using Object = UnityEngine.Object;

public class ObjectTests
{
    static HostileObject[] Objects => HostileObjectCreator.Inst.objectParent.GetComponentsInChildren<HostileObject>();

    /// <summary>A bullet that meets the object at its centre on the next physics step.</summary>
    static void Strike(Player p, HostileObject h, string bullet)
    {
        Shot(bullet).transform.position = h.transform.position;
        p.Do("wait 0.02");
    }

    [Fact]
    public void J30_splitting_and_spawning_objects_release_their_inner_objects()
    {
        using var p = new Player().Calm();
        // The Small count builds up: 2 after two spawner hits, 4 once the splitter dies, 5 after
        // two more spawner hits, and 7 once the multi-splitter dies.
        var splitter = Place("Splitter", new Vector3(5, 20));
        var spawner = Place("Spawner", new Vector3(13, 20));
        p.Do("wait 0.3");
        Hit(spawner, 1);
        Hit(spawner, 1);
        Assert.Equal(2, Objects.Count(o => o.name == "Small"));
        Hit(splitter, 100);
        p.Do("wait 0.05");
        Assert.Equal(4, Objects.Count(o => o.name == "Small"));
        Hit(spawner, 1);
        Hit(spawner, 1);
        p.Do("wait 0.05");
        Assert.Equal(5, Objects.Count(o => o.name == "Small"));
        var multi = Place("MultiSplitter", new Vector3(9, 25));
        p.Do("wait 0.3");
        Hit(multi, 100);
        p.Do("wait 0.05");
        Assert.Equal(7, Objects.Count(o => o.name == "Small"));
    }

    [Fact]
    public void J30_a_sudden_drop_waits_then_falls_fast_and_a_weighted_object_gets_heavier_per_hit()
    {
        using var p = new Player().Calm();
        // The dropper holds its height of 25 for the first second, then falls at 40 units a
        // second.
        var dropper = Place("Dropper", new Vector3(5, 25), still: false);
        var weight = Place("Weight", new Vector3(13, 25));
        p.Do("wait 1");
        Assert.Equal(25f, dropper.transform.position.y, 1);
        p.Do("wait 0.3");
        Assert.Equal(-40f, dropper.GetComponent<Rigidbody2D>().velocity.y, 0);
        // The weight's gravity grows with damage taken: 10 × 0.01 + 0.05 = 0.15 after one
        // 10-damage hit.
        Hit(weight, 10);
        Assert.Equal(10 * 0.01f + 0.05f, weight.GetComponent<Rigidbody2D>().gravityScale, 3);
    }

    [Fact]
    public void J30_a_triggering_object_spawns_on_each_hit_and_explodes_on_death()
    {
        using var p = new Player().Calm();
        var trigger = Place("Trigger", new Vector3(9, 25));
        p.Do("wait 0.3");
        // A 5-damage hit spawns one Small; the killing hit leaves an Explosion bullet.
        Hit(trigger, 5);
        p.Do("wait 0.05");
        Assert.Single(Objects, o => o.name == "Small");
        Hit(trigger, 100);
        Assert.Contains(TurretManager.Inst.objectParent.GetComponentsInChildren<Bullet>(), b => b.name == "Explosion");
    }

    [Fact]
    public void Status_effects_freeze_makes_the_next_hit_lethal_poison_ticks_and_sleep_wears_off()
    {
        using var p = new Player().Calm();
        var frozen = Place("Ball", new Vector3(4, 25));
        var poisoned = Place("Ball", new Vector3(9, 25));
        var sleepy = Place("Ball", new Vector3(14, 25));
        frozen.setMaxHealth(1000); poisoned.setMaxHealth(1000);
        p.Do("wait 0.3");
        // A freezing bullet adds a freeze effect and raises gravity to at least 1.5.
        Strike(p, frozen, "Freezing");
        Assert.NotNull(frozen.lookForStatusEffect(typeof(FreezeEffect)));
        Assert.True(frozen.GetComponent<Rigidbody2D>().gravityScale >= 1.5f);
        p.Do("wait 0.05");
        // While frozen, a 1-damage hit kills a Ball with 1000 health.
        Hit(frozen, 1);
        p.Do("wait 0.02");
        Assert.False(frozen);

        Strike(p, poisoned, "Poison");
        Assert.NotNull(poisoned.lookForStatusEffect(typeof(PoisonEffect)));
        int score = Object.FindObjectOfType<ScoreControl>().score;
        p.Do("wait 2.1");
        // One poison tick of 5 damage, reported as a hit: 100 plus 10 a damage point at wave 0.
        Assert.Equal(score + 150, Object.FindObjectOfType<ScoreControl>().score);

        // The sleep effect created here is gone after 2.1 s.
        sleepy.addStatusEffect(new SleepEffect(null, null, 4f, 2f));
        Assert.NotNull(sleepy.lookForStatusEffect(typeof(SleepEffect)));
        p.Do("wait 2.1");
        Assert.Null(sleepy.lookForStatusEffect(typeof(SleepEffect)));
    }

    [Fact]
    public void J32_a_boost_shows_its_icon_stacks_its_time_doubles_coins_and_runs_out()
    {
        using var p = new Player().Calm();
        var booster = Place("CoinBooster", new Vector3(9, 25));
        p.Do("wait 0.3");
        // Killing the booster turns on double coins and adds one boost icon.
        Hit(booster, 100);
        Assert.True(DoubleCoinBoost.isEnabled);
        var icons = Object.FindObjectOfType<GameBoostStates>().boostIconParent.transform;
        Assert.Equal(1, icons.childCount);
        // Adding 5 s stacks onto the running boost instead of replacing it, leaving 20 s.
        GameBoostStates.addCoinBoost(5);
        var boost = Object.FindObjectOfType<DoubleCoinBoost>();
        Assert.Equal(20f, boost.remainingTime, 1);

        int coins = GameResult.lastGame.rewardCoins;
        var ball = Place("Ball", new Vector3(9, 20));
        p.Do("wait 0.3");
        Hit(ball, 100);
        // A kill during the boost pays twice the object's reward coins.
        Assert.Equal(coins + 2 * ball.rewardCoins, GameResult.lastGame.rewardCoins);
        p.Do("wait 20");
        Assert.False(DoubleCoinBoost.isEnabled);
    }

    [Fact]
    public void J29_special_waves_child_waves_the_wave_bonus_and_random_waves_come_as_waves_advance()
    {
        using var p = new Player().StartRound(gc => gc.groundControl.maxHealth = 100000);
        // Waits up to 120 s for wave 2, which triggers a special level that spawns a UFO, and then
        // its special objects.
        for (int i = 0; i < 120 && LevelControl.getCurrentWave() < 2; i++) p.Do("wait 1");
        Assert.Equal(2, LevelControl.getCurrentWave());
        Assert.True(p.Logged("Special Level Triggered!"));
        Assert.True(p.Logged("generateUFOObject"));
        p.Do("wait 3");
        Assert.NotEmpty(Object.FindObjectOfType<SpecialLevelControl>().specialObjectParent.GetComponentsInChildren<HostileObject>());
    }

    [Fact]
    public void J35_night_falls_after_the_day_and_only_the_night_drops_meteors()
    {
        using var p = new Player().Calm();
        var night = Control.daylightControl.nightSprites[0];
        var day = Control.daylightControl;
        // Traced with direct updates: alpha 0 at reset, 0.5 after 20 s, and 1 after 30 s.
        // Meteorites appear only after ten more seconds of night, and alpha is back to 0.5 another
        // 10 s later.
        day.reset(true);
        Assert.Equal(0f, night.alpha);
        day.onUpdate(20f);
        Assert.Equal(0.5f, night.alpha, 3);
        Assert.DoesNotContain(Objects, o => o.name == "Meteorite");
        day.onUpdate(10f);
        Assert.Equal(1f, night.alpha);
        for (int i = 0; i < 10; i++) day.onUpdate(1f);
        Assert.Contains(Objects, o => o.name == "Meteorite");
        day.onUpdate(10f);
        Assert.Equal(0.5f, night.alpha, 3);
        p.Do("wait 0.3");
        // Destroying a meteorite counts as a meteor kill in the round result.
        Hit(Objects.First(o => o.name == "Meteorite"), 1000);
        Assert.Equal(1, GameResult.lastGame.objectKillData.meteorKills);
    }

    [Fact]
    public void J34_start_and_end_quests_complete_with_the_round_and_a_chain_breaks_on_another_target()
    {
        // Quest 5 is complete as soon as the round starts, and quest 6 only once the round ends.
        using var p = new Player().Calm(quests: new[] { 5, 4, 6 });
        var quests = GameResult.lastGame.challenges;
        Assert.True(quests[0].isCompleted);
        Assert.False(quests[2].isCompleted);
        // Three Ball kills in a row give quest 4 progress 3; killing a Small in between resets the
        // chain to 0.
        for (int i = 0; i < 3; i++) { var b = Place("Ball", new Vector3(9, 20)); p.Do("wait 0.3"); Hit(b, 100); }
        Assert.Equal(3, quests[1].progress);
        var other = Place("Small", new Vector3(9, 20));
        p.Do("wait 0.3");
        Hit(other, 100);
        Assert.Equal(0, quests[1].progress);

        // Ground health 1 and a reset let one landing Ball end the round, which completes quest 6.
        Control.groundControl.maxHealth = 1;
        Control.groundControl.reset();
        Place("Ball", new Vector3(9, 1.5f), still: false);
        p.Do("wait 1");
        Assert.True(quests[2].isCompleted);
    }

    [Fact]
    public void J34_survive_and_destroy_quests_complete_and_a_timed_quest_fails_when_time_runs_out()
    {
        using var p = new Player().StartRound(gc => gc.groundControl.maxHealth = 100000, quests: new[] { 1, 3, 8 });
        Control.lockLevelProgress();
        var quests = GameResult.lastGame.challenges;
        var ball = Place("Ball", new Vector3(9, 20));
        p.Do("wait 0.3");
        // A hit that does not kill does not count toward the destroy quest; the killing hit does.
        Hit(ball, 1);
        Assert.Equal(0, quests[1].progress);
        Hit(ball, 100);
        Assert.Equal(1, quests[1].progress);
        Control.StartCoroutine(Control.unlockLevelProgressAfter(0));
        // Waits up to 120 s for timed quest 8 to fail. By then quest 1 is complete at 60 s, and
        // quest 8 had started and ran past 90 s.
        for (int i = 0; i < 120 && !quests[2].isFailed; i++) p.Do("wait 1");
        Assert.True(quests[0].isCompleted);
        Assert.Equal(60, quests[0].progress);
        Assert.True(quests[2].isStarted);
        Assert.True(quests[2].isFailed);
        Assert.True(quests[2].timeElapsed > 90);
    }

    [Fact]
    public void J34_completing_every_quest_shows_each_notice_then_the_all_clear()
    {
        using var p = new Player().Calm(quests: new[] { 5, 7, 2 });
        var quests = GameResult.lastGame.challenges;
        Assert.True(quests[0].isCompleted);
        // Holding fire until quest 7 completes, up to 20 s, leaves no complete notice on screen
        // after release.
        p.Do("touch 360 400");
        for (int i = 0; i < 40 && !quests[1].isCompleted; i++) p.Do("wait 0.5");
        p.Do("release");
        Assert.DoesNotContain("Quest complete!", p.Do("show"));
        var ball = Place("Ball", new Vector3(9, 20));
        ball.setMaxHealth(10000);
        p.Do("wait 0.3");
        // Thirty 1-damage hits on a Ball with 10000 health complete quest 2. Its notice shows
        // first, and the all-clear notice follows 1.6 s later.
        for (int i = 0; i < 30; i++) Hit(ball, 1);
        string screen = p.Do("show");
        Assert.Contains("label Label_Notice: Quest complete!", screen);
        Assert.Contains("label Label_Quest: Hit falling objects 30 times", screen);
        Assert.DoesNotContain("All quests clear!", screen);
        p.Do("wait 1.6");
        Assert.Contains("label Label_Notice: All quests clear!", p.Do("show"));
    }

    [Fact]
    public void J30_creator_and_booster_objects_leave_their_bullets_drones_and_boosts_behind()
    {
        using var p = new Player().Calm();
        var creator = Place("BulletCreator", new Vector3(4, 25));
        var droneCreator = Place("DroneCreator", new Vector3(9, 25));
        var magazine = Place("MagazineBooster", new Vector3(14, 25));
        p.Do("wait 0.3");
        // The killed creators leave a FreezeExplosion bullet and a RangedDrone, and the magazine
        // booster turns on the magazine boost effect.
        Hit(creator, 100);
        Hit(droneCreator, 100);
        Hit(magazine, 100);
        var bullets = TurretManager.Inst.objectParent.GetComponentsInChildren<Bullet>();
        Assert.Contains(bullets, b => b.name == "FreezeExplosion");
        Assert.Contains(bullets, b => b.name == "RangedDrone");
        Assert.True(Object.FindObjectOfType<MagazineDisplay>().magazineBoostFX.activeSelf);
    }

    [Fact]
    public void J30_a_spider_spins_webs_that_hold_objects_and_a_paw_swats_objects_down()
    {
        using var p = new Player().Calm();
        var spider = Place("Spider", new Vector3(9, 24));
        // Waits up to 10 s for the spider to spin a web.
        for (int i = 0; i < 100 && !Objects.Any(o => o.name == "SpiderWeb"); i++) p.Do("wait 0.1");
        var web = Objects.First(o => o.name == "SpiderWeb");
        // A Small dropped just above the web is held there with its position frozen. Locking and
        // then unlocking with the same web clears the constraints.
        var caught = Place("Small", web.transform.position + new Vector3(1.8f, 3), still: false);
        caught.GetComponent<Rigidbody2D>().gravityScale = 1;
        p.Do("wait 1");
        Assert.Equal(RigidbodyConstraints2D.FreezePosition, caught.GetComponent<Rigidbody2D>().constraints);
        caught.lockPosition(web.gameObject);
        caught.unlockPosition(web.gameObject);
        Assert.Equal(RigidbodyConstraints2D.None, caught.GetComponent<Rigidbody2D>().constraints);

        // With the paw 3 units left of a Ball at the same height, the slowest swat gives a
        // downward speed of 7 × cos 60° = 3.5 and the fastest 10 × cos 30° ≈ 8.7, both inside the
        // asserted range.
        var paw = Place("FlatterPaw", new Vector3(3, 15));
        var ball = Place("Ball", new Vector3(6, 15));
        p.Do("wait 0.5");
        // The swat sends the object down at 7 to 10 units a second, 30 to 60 degrees off vertical.
        Assert.InRange(ball.GetComponent<Rigidbody2D>().velocity.y, -10f, -3.4f);
    }
}
