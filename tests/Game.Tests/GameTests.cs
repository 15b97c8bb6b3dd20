/*
 * Plays rounds in the game scene through the Player harness and checks touch input, spawning,
 * waves, damage, scoring, ground hits, continue offers, pausing and the tutorial. Most tests call
 * StartRound, sometimes with a setup callback that raises the ground's health so falling objects
 * cannot end the round early. They then place objects with Place and damage them with Hit or with
 * held touches. Score comes from the scene's ScoreControl, and round results come from
 * GameResult.lastGame. Timers and positions are checked after fixed "wait" steps.
 */
using System.Linq;
using ELNOVO.Global;
using Game;
using Game.Objects;
using Game.Weaponry;
using Prj.Manager;
using UnityEngine;
using Xunit;
using static Player;
using Object = UnityEngine.Object;

public class GameTests
{
    /// <summary>
    /// Reads the score from the first ScoreControl found in the loaded scene.
    /// </summary>
    static int Score => Object.FindObjectOfType<ScoreControl>().score;

    [Fact]
    public void J39_the_first_run_plays_the_whole_tutorial_and_remembers_it()
    {
        // Plays the tutorial to its end; the log shows four taps were counted when it finished.
        using var p = new Player().PlayTutorial();
        Assert.True(p.Logged("F_TUTORIAL_TAP"));
        Assert.True(p.Logged("F_TUTORIAL_FINISH {TapCount=4"));
        Assert.True(GLOBAL.bTuto);
        // Waits up to 60 × 0.5 s = 30 s for the continue popup that follows the tutorial round.
        for (int i = 0; i < 60 && !p.Logged("objName=Popup_Continue"); i++) p.Do("wait 0.5");
        Assert.Contains("button Btn_ContinueCoin", p.Do("show"));
        p.Do("click Btn_Close", "wait 1");
        Assert.Equal("LobbyScene", p.Scene);
        // Restarting must keep bTuto set, so the tutorial is not offered again.
        p.Start();
        Assert.True(GLOBAL.bTuto);
    }

    [Fact]
    public void J39_a_target_shot_while_it_falls_is_frozen_later_and_the_tutorial_goes_on()
    {
        using var p = new Player().ToShootingLesson();
        // Shooting the target while it still falls must not remove it: exactly one tutorial target
        // remains.
        p.Do("wait 1.5", "touch 360 400", "wait 1", "release");
        Assert.Single(Object.FindObjectsOfType<Game.Objects.Tutorial.TutorialHostileObject>());
        // Up to 80 half-second steps (40 s). A freeze label triggers a shot, and the tutorial
        // close button is pressed whenever it shows.
        for (int i = 0; i < 80 && !p.Logged("F_TUTORIAL_FINISH"); i++)
        {
            string screen = p.Do("wait 0.5", "show");
            if (screen.Contains("Label_Freeze")) p.Do("touch 360 400", "wait 0.3", "release");
            if (screen.Contains("Btn_CloseTutorial")) p.Do("click Btn_CloseTutorial");
        }
        Assert.True(p.Logged("F_TUTORIAL_FINISH"));
    }

    [Fact]
    public void J39_a_frozen_target_waits_for_the_players_shot()
    {
        using var p = new Player().ToShootingLesson();
        // Left alone for 10 s, the target freezes and the prompt asks for a shot. One shot is not
        // enough, because after another 10 s it is frozen again with a new prompt.
        p.Do("wait 10");
        Assert.Contains("It is frozen: now shoot it down!", p.Do("show"));
        p.Do("touch 360 400", "wait 0.3", "release", "wait 10");
        Assert.Contains("Frozen again: finish it!", p.Do("show"));
        p.Do("touch 360 400", "wait 0.3", "release", "wait 2", "click Btn_CloseTutorial");
        Assert.True(p.Logged("F_TUTORIAL_FINISH"));
    }

    [Fact]
    public void J29_J32_the_drone_of_a_wave_change_flies_in_over_the_field_and_counts_as_a_drone_kill()
    {
        // Falling objects pass through each other here, so none can knock the drone off its course.
        using var p = new Player().StartRound(gc =>
        {
            // Ground health is raised so nothing that lands ends the round before the wave
            // changes.
            gc.groundControl.maxHealth = 100000;
            // Hostile objects on the hostile layer stop colliding with each other for the rest of
            // this test.
            Physics2D.IgnoreLayerCollision(Host.Scenes.LayerHostile, Host.Scenes.LayerHostile);
        });
        // Waits up to 40 × 0.5 s = 20 s for the first wave change, which sends the bonus drone.
        for (int i = 0; i < 40 && LevelControl.getCurrentWave() < 1; i++) p.Do("wait 0.5");
        p.Do("wait 1");
        var drone = HostileObjectCreator.Inst.objectParent.GetComponentsInChildren<BonusDroneHostileObject>().Single();
        // One second after the change the drone is above the field between heights 20 and 28, on
        // the positive x side.
        Assert.InRange(drone.transform.position.y, 20f, 28f);
        Assert.True(drone.transform.position.x > 0);
        // Killing it must count in the drone kill total of the current round's result.
        Hit(drone, 1000f);
        Assert.Equal(1, GameResult.lastGame.objectKillData.droneKills);
    }

    [Fact]
    public void J27_a_round_shows_the_three_quests_then_the_cut_in_then_starts_with_the_chosen_turret()
    {
        using var p = new Player();
        // The callback runs while the round is being set up, so it sees the quest slide before
        // play starts.
        p.StartRound(gc => Assert.Contains("label Label_Quest_2: Destroy 20 falling objects", p.Do("show")));
        Assert.True(GameControl.isPlayingGame());
        Assert.Equal(26, TurretManager.Inst.turrets[0].weaponID);
        Assert.Equal(new[] { 1, 2, 3 }, GameResult.lastGame.challenges.Select(c => c.challengeConfig.challengeID));
        Assert.False(GameResult.lastGame.isTutorialPlay);

        var slide = Control.gameStartSlide;
        ChallengeMgr.Inst.CompleteChallenges(new System.Collections.Generic.List<int> { 1 });
        // Showing the slide again after quest 1 is completed marks the first quest slot as
        // cleared.
        slide.show(GameResult.lastGame.challenges);
        Assert.True(slide.gQuestClear[0].activeSelf);
        var hud = Control.inGameHUD;
        // A score above the best score shows the best-score title and hides the personal-best one.
        hud.updateScoreCounter(GLOBAL.iBestScore + 100);
        hud.reset(0, 0, GLOBAL.iBestScore + 100);
        Assert.True(hud.bestScoreTitle.gameObject.activeSelf);
        Assert.False(hud.bestScorePBTitle.gameObject.activeSelf);
    }

    [Fact]
    public void J28_a_touch_moves_the_character_and_fires_bullets_upward()
    {
        using var p = new Player().StartRound();
        // A touch at x = 160 moves the character to world x = 4 within 0.5 s. The bullets fired so
        // far share that x and all move upward.
        p.Do("touch 160 400", "wait 0.5");
        Assert.Equal(4f, Control.playerCharacter.transform.position.x, 2);
        var bullets = TurretManager.Inst.objectParent.GetComponentsInChildren<Bullet>();
        Assert.NotEmpty(bullets);
        Assert.All(bullets, b => { Assert.Equal(4f, b.transform.position.x, 2); Assert.True(b.getBulletVelocity().y > 0); });
        // A touch at the screen's left edge stops the character at the leftmost wall.
        p.Do("touch 0 400");
        Assert.Equal(Control.leftmostWall, Control.playerCharacter.transform.position.x, 2);
    }

    [Fact]
    public void J29_waves_spawn_from_their_regions_and_advance()
    {
        using var p = new Player().StartRound(gc => gc.groundControl.maxHealth = 100000);
        p.Do("wait 3");
        var spawned = HostileObjectCreator.Inst.objectParent.GetComponentsInChildren<HostileObject>();
        Assert.NotEmpty(spawned);
        // After 28 s in total the round has passed at least one wave, and the result records it as
        // cleared.
        p.Do("wait 25");
        Assert.True(LevelControl.getCurrentWave() >= 1);
        Assert.True(GameResult.lastGame.clearedWaves >= 1);
    }

    [Fact]
    public void J30_J31_bullets_damage_and_kill_an_object_for_coins_and_score()
    {
        using var p = new Player().StartRound();
        var ball = Place(new Vector3(9, 14), 30);
        // Holding a touch at x = 360 for 1.5 s keeps firing at the placed object. A destroyed
        // Unity object compares as false, so Assert.False checks it is gone.
        p.Do("wait 0.3", "touch 360 400", "wait 1.5", "release");
        Assert.False(ball);
        Assert.True(GameResult.lastGame.rewardCoins >= 1);
        Assert.True(Score > 0);
        // The label uses thousands separators: a score of 1234 shows as "1,234" under a culture
        // that uses commas.
        Assert.Contains("label Label_Score: " + string.Format("{0:n0}", Score), p.Do("show"));
    }

    [Fact]
    public void Damage_is_reduced_by_resistances_and_ignored_while_an_object_is_new()
    {
        using var p = new Player().StartRound();
        var ball = Place(new Vector3(3, 20));
        ball.damageRatioResist = 0.5f;
        ball.damageFixedResist = 2f;
        var bullet = Object.Instantiate((GameObject)Resources.Load("Prefabs/Bullets/Plain")).GetComponent<Bullet>();
        var body = ball.GetComponent<Rigidbody2D>();
        int before = Score;
        // This hit lands right after Place, while the object is still new, so the score does not
        // change.
        ball.onHitBy(bullet, body, Vector2.zero, 10f);
        Assert.Equal(before, Score);
        // 0.3 s is long enough for the object to stop ignoring hits.
        p.Do("wait 0.3");
        ball.onHitBy(bullet, body, Vector2.zero, 10f);
        // floor(10 * 0.5 - 2) = 3 damage: 100 a hit plus 10 a damage point, at wave 0.
        Assert.Equal(before + 130, Score);
        ball.onHitBy(bullet, body, Vector2.zero, 4.5f);
        // 4.5 * 0.5 - 2 = 0.25 rounds up to the minimum of 1.
        Assert.Equal(before + 130 + 110, Score);
    }

    [Fact]
    public void J36_an_object_reaching_the_ground_ends_the_round_and_offers_to_continue()
    {
        using var p = new Player().StartRound();
        var stage = Control.screenShakerTarget;
        var still = stage.localPosition;
        // The second shake starts while the first is still running. Once both end, the stage must
        // be back exactly at its resting position, with no leftover offset.
        Control.screenShaker.shake(stage, 0.3f, new Vector3(0f, 0.5f, 0f));
        p.Do("wait 0.02");
        Control.screenShaker.shake(stage, 0.3f, new Vector3(0f, 0.5f, 0f));
        p.Do("wait 0.5");
        Assert.Equal(still, stage.localPosition);
        // An object with gravity placed just above the ground lands within 2 s. That ends the
        // round, opens the continue popup and pauses time.
        Place(new Vector3(9, 1.5f)).GetComponent<Rigidbody2D>().gravityScale = 1;
        p.Do("wait 2");
        Assert.False(GameControl.isPlayingGame());
        Assert.True(p.Logged("objName=Popup_Continue"));
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void J37_continue_costs_250_coins_and_without_them_goes_to_the_lobby()
    {
        using var p = new Player().StartRound();
        // Continuing costs 250 coins, so 300 leaves 50 and the round resumes at normal speed.
        GLOBAL.iCoin = 300;
        Place(new Vector3(9, 1.5f)).GetComponent<Rigidbody2D>().gravityScale = 1;
        p.Do("wait 2", "click Btn_ContinueCoin");
        Assert.Equal(50, GLOBAL.iCoin);
        Assert.True(GLOBAL.bRevived);
        Assert.True(GameControl.isPlayingGame());
        Assert.Equal(1f, Time.timeScale);

        // A second landing after the revive ends in the lobby on the result panel within 3 s, with
        // no click needed.
        Place(new Vector3(9, 1.5f)).GetComponent<Rigidbody2D>().gravityScale = 1;
        p.Do("wait 3");
        Assert.Equal("LobbyScene", p.Scene);
        Assert.Equal(DEFINE.LOBBY.RESULT, GameObject.Find("Lobby").GetComponent<Prj.Lobby.LobbyMgr>().iLobbyIdx);
    }

    [Fact]
    public void J37_continue_by_ad_revives_and_an_unanswered_offer_times_out_to_the_lobby()
    {
        using var p = new Player().StartRound();
        Place(new Vector3(9, 1.5f)).GetComponent<Rigidbody2D>().gravityScale = 1;
        p.Do("wait 2", "click Btn_ContinueAd");
        Assert.True(GameControl.isPlayingGame());
        Assert.True(p.Logged("Attempted_Continue"));

        // A second Player in the same test lets the continue offer go unanswered. After 13 s the
        // game has moved to the lobby by itself.
        using var q = new Player().StartRound();
        Place(new Vector3(9, 1.5f)).GetComponent<Rigidbody2D>().gravityScale = 1;
        q.Do("wait 13");
        Assert.Equal("LobbyScene", q.Scene);
    }

    [Fact]
    public void J38_back_pauses_the_round_resume_counts_down_and_home_goes_to_the_lobby()
    {
        using var p = new Player().StartRound();
        // Back pauses the round. Sound effects are turned off from the pause panel, and Resume
        // starts a countdown, so time is still stopped 1 s later and running 3.5 s after Resume.
        p.Do("back");
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("button Btn_Resume", p.Do("show"));
        p.Do("click Btn_Sfx", "click Btn_Resume", "wait 1");
        Assert.False(GLOBAL.bSFX);
        Assert.Equal(0f, Time.timeScale);
        p.Do("wait 2.5");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GameControl.isPlayingGame());
        // A second pause and resume shows the countdown label and again keeps time stopped until
        // it ends.
        p.Do("back", "click Btn_Resume", "wait 1");
        Assert.Contains("Label_Countdown", p.Do("show"));
        Assert.Equal(0f, Time.timeScale);
        p.Do("wait 2.5");
        Assert.Equal(1f, Time.timeScale);
        p.Do("back", "click Btn_Home", "wait 1");
        Assert.Equal("LobbyScene", p.Scene);
    }

    [Fact]
    public void A_hit_scores_more_on_later_waves_and_double_under_the_score_boost()
    {
        using var p = new Player().StartRound(gc => gc.groundControl.maxHealth = 100000);
        // 28 s of play reaches at least wave 1, where a hit scores more than at wave 0.
        p.Do("wait 28");
        int wave = LevelControl.getCurrentWave();
        Assert.True(wave >= 1);
        var ball = Place(new Vector3(3, 20));
        var bullet = Object.Instantiate((GameObject)Resources.Load("Prefabs/Bullets/Plain")).GetComponent<Bullet>();
        p.Do("wait 0.3");
        int before = Score;
        ball.onHitBy(bullet, ball.GetComponent<Rigidbody2D>(), Vector2.zero, 10f);
        // 10 damage at wave 0 is worth 100 + 10 × 10 = 200, scaled by 1 + 0.2 per wave and rounded
        // down: at wave 1, floor(200 × 1.2) = 240.
        Assert.Equal(before + Mathf.FloorToInt(200 * (1 + 0.2f * wave)), Score);
        // With the score boost active the same hit scores twice that amount.
        Game.Boosts.GameBoostStates.addScoreBoost(5f);
        before = Score;
        ball.onHitBy(bullet, ball.GetComponent<Rigidbody2D>(), Vector2.zero, 10f);
        Assert.Equal(before + 2 * Mathf.FloorToInt(200 * (1 + 0.2f * wave)), Score);
    }

    [Fact]
    public void Objects_of_a_wave_above_its_level_get_more_health()
    {
        using var p = new Player().StartRound();
        var wave = WaveConfig.items[1];
        // Wave 1 is added with 5 as its last argument; a Ball generated afterwards must have 45
        // maximum health.
        HostileObjectCreator.Inst.addCurrentWave(wave, null, true, 5);
        var h = HostileObjectCreator.Inst.generateHostileObject((GameObject)Resources.Load("Prefabs/Objects/Ball")).GetComponent<HostileObject>();
        Assert.Equal(45f, h.maxHealth);
    }
}
