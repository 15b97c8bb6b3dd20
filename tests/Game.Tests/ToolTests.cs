/*
 * Tests the scenes used as tools rather than in normal play: the game scene booted alone, the
 * bounce demo and the turret tester. Each test boots the named scene directly through Player.Start
 * and then checks its labels, objects and turrets after host commands. The bounce demo tests aim
 * their taps by predicting where the ball will be when the wire fired from below reaches it.
 */
using System.Linq;
using Game;
using Game.Test;
using Game.Weaponry;
using Game.Weaponry.Weapons;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ToolTests
{
    [Fact]
    public void J40_the_game_scene_alone_runs_its_own_waves_quests_and_test_script()
    {
        // Booted without the lobby, the scene uses its own setup: two fixed quests, the first test
        // wave config with its label, and a BasicWeapon on the first turret.
        using var p = new Player().Start("Game_Scene_Beta", 2);
        var gc = Player.Control;
        Assert.Equal(new[] { "Hit balls 10 times", "Survive for 30 seconds" }, gc.challengeControl.activeChallenges.Select(c => c.challengeConfig.description));
        Assert.Same(gc.levelControl.testWaveConfigs[0], LevelControl.getCurrentWaveConfig());
        Assert.StartsWith("Wave 0", gc.levelControl.testLabel.text);
        Assert.IsType<BasicWeapon>(TurretManager.Inst.turrets[0].GetComponentInChildren<Weapon>());
        p.Do("wait 1.6");
        // After 1.6 seconds the scene's own script must have fired a TrampolineShield, found by
        // name among the turrets' bullets.
        Assert.Contains(TurretManager.Inst.objectParent.GetComponentsInChildren<Bullet>(), b => b.name == "TrampolineShield");
        p.Do("back");
        // Log holds every Debug message since the Player was made, so leaving the scene must not
        // have logged a NullReferenceException.
        Assert.False(p.Logged("NullReferenceException"));
    }

    /// <summary>
    /// Found anew on each use, since each test boots its own scene.
    /// </summary>
    static Game.Demo.GameControl Demo => Object.FindObjectOfType<Game.Demo.GameControl>();

    /// <summary>A tap under where the ball will be when the wire gets there.</summary>
    static void FireUnderBall(Player p)
    {
        var ball = Demo.ballObject;
        // t is the time the wire needs to climb from y = -11 to the ball, at wireSpeed scaled by
        // the square root of the ball's gravity scale. x is where the ball's horizontal speed
        // carries it in that time. 360 is the pixel at world x 0 and one pixel is 0.01875 units,
        // so x = 3 gives a tap at 360 + 160 = 520.
        float t = (ball.transform.position.y + 11) / (Demo.wireSpeed * Mathf.Sqrt(ball.gravityScale));
        float x = ball.transform.position.x + ball.velocity.x * t;
        p.Do("touch " + (int)(360 + x / 0.01875f) + " 640", "release");
    }

    [Fact]
    public void J41_the_bounce_demo_scores_hits_and_ends_when_the_spikes_took_every_life()
    {
        // Run for only 0.1 seconds: the demo waits with timeScale at 0 until Btn_Start.
        using var p = new Player().Start("BounceDemo", 0.1f);
        Assert.Equal(0f, Time.timeScale);
        p.Do("click Btn_Start", "wait 0.2");
        // Each star is one life; a fresh game shows three.
        Assert.Equal("***", Demo.livesText.text);
        FireUnderBall(p);
        p.Do("wait 0.6");
        Assert.NotEqual("0", Demo.scoreText.text);
        // After the first hit, the ball's gravity scale is 1.1 and the multiplier still reads x1.
        Assert.Equal(1.1f, Demo.ballObject.gravityScale, 3);
        Assert.Contains("text Text_Multiplier: x1", p.Do("show"));
        // At most forty half-second waits, 20 seconds in all, for the spikes to take every life;
        // the loop stops early once the game has set timeScale to 0.
        for (int i = 0; i < 40 && Time.timeScale > 0; i++) p.Do("wait 0.5");
        Assert.Equal("", Demo.livesText.text);
        Assert.Contains("button Btn_Start", p.Do("show"));
    }

    [Fact]
    public void The_demo_multiplier_grows_as_lives_are_lost_and_a_missed_wire_comes_back()
    {
        using var p = new Player().Start("BounceDemo", 0.1f);
        // With no starting speed the ball drops straight onto the spikes, losing lives without
        // scoring.
        Demo.ballObject.GetComponent<Game.RigidbodySetup>().initialVelocity = Vector3.zero;
        p.Do("click Btn_Start", "wait 0.1");
        // Polls every 0.1 seconds, for up to 15 seconds, until one life is left.
        for (int i = 0; i < 150 && Demo.livesText.text != "*"; i++) p.Do("wait 0.1");
        Assert.Equal("*", Demo.livesText.text);
        Assert.Equal("0", Demo.scoreText.text);
        // A tap at the left edge sends the wire away from the ball. After a second the wire must
        // be back at -11 and at rest, ready to fire again.
        p.Do("touch 0 640", "release", "wait 1");
        Assert.Equal(-11f, Demo.wireObject.transform.localPosition.y, 1);
        Assert.Equal(0f, Demo.wireObject.velocity.y);
        FireUnderBall(p);
        p.Do("wait 0.6");
        // With two lives lost, a hit shows a multiplier of x3.
        Assert.Contains("text Text_Multiplier: x3", p.Do("show"));
    }

    [Fact]
    public void J42_the_turret_tester_switches_turrets_groups_and_pans_the_view()
    {
        using var p = new Player().Start("TurretTester", 1);
        var tester = Object.FindObjectOfType<TurretTester>();
        var groups = Object.FindObjectsOfType<TurretGroup>();
        // A group button puts that group's first turret in place; an index button picks another
        // turret within the current group.
        p.Do("click Btn_Group_1");
        Assert.Same(groups[1].turrets[0], TurretManager.Inst.turrets[0]);
        p.Do("click Btn_Index_2");
        Assert.Same(groups[1].turrets[2], TurretManager.Inst.turrets[0]);
        p.Do("click Btn_Turret_Joker");
        Assert.IsType<JokerShotWeapon>(TurretManager.Inst.turrets[0].GetComponentInChildren<Weapon>());
        var stage = Player.Control.screenShakerTarget;
        p.Do("click Btn_Pan_50");
        // Pan_50 moves the stage left by 600 pixels and Pan_100 by 1200 pixels, each turned into
        // world units through PixelsPerUnit.
        Assert.Equal(-600f / Scenes.PixelsPerUnit, stage.position.x, 3);
        p.Do("click Btn_Pan_100");
        Assert.Equal(-1200f / Scenes.PixelsPerUnit, stage.position.x, 3);
    }
}
