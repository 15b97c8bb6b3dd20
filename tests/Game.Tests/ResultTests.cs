/*
 * Tests what a finished round leaves behind: coins and best score on the result panel, the quest
 * draw, a revive paid in coins followed by a quest skipped by ad, and daily ad coins. Each test
 * makes a fresh Player with its own save folder and drives the game through host commands. It then
 * reads GLOBAL, GameResult.lastGame and the manager singletons directly. Several tests check a
 * value once right away and again after p.Start() reboots on the same saves, so a value kept only
 * in memory fails the second check.
 */
using System.Collections.Generic;
using System.Linq;
using ELNOVO.Global;
using Game;
using Game.Objects;
using Prj.Manager;
using UnityEngine;
using Xunit;
using static Player;
using Object = UnityEngine.Object;

public class ResultTests
{
    /// <summary>
    /// Places a ball with the prefab's own health, since Place only sets health when it is above 0,
    /// then holds a touch at the centre for 1.5 seconds so the turret can hit it.
    /// </summary>
    static void KillABall(Player p)
    {
        Player.Place("Ball", new Vector3(9, 14));
        p.Do("wait 0.3", "touch 360 400", "wait 1.5", "release");
    }

    [Fact]
    public void J12_J16_after_a_round_the_result_pays_the_coins_and_keeps_the_best_score()
    {
        using var p = new Player().StartRound();
        KillABall(p);
        // Read while still in the round, because these are the figures that the result screen and
        // the global totals must match.
        int coins = GameResult.lastGame.rewardCoins, score = GameResult.lastGame.score;
        p.Do("back", "click Btn_Home", "wait 1");
        Assert.Equal(DEFINE.LOBBY.RESULT, Lobby.iLobbyIdx);
        // The score is formatted with formatNumber2, so the expected text matches the label
        // whatever the size of the number.
        Assert.Contains("label Label_Score: " + ELNOVO.util.Utils.formatNumber2(score), p.Do("show"));
        Assert.Equal(coins, GLOBAL.iCoin);
        // Rebooting on the same save folder proves the coins and best score were written out, not
        // only set in GLOBAL.
        p.Start();
        Assert.Equal(coins, GLOBAL.iCoin);
        Assert.Equal(score, GLOBAL.iBestScore);
    }

    [Fact]
    public void J15_play_starts_a_round_with_the_selected_weapon()
    {
        using var p = new Player().ToLobby();
        PopupMgr.Inst.HidePopupNow();
        p.Do("click Btn_Play", "wait 0.5");
        Assert.Equal("Game_Scene_Beta", p.Scene);
        // Player collects every Debug message in Log, so the logged start event shows which weapon
        // the round began with; 26 is also StartRound's default.
        Assert.True(p.Logged("START_SECOND_GAME {WeaponID=26"));
        p.Start();
        Assert.Equal(26, SendInfoMgr.Inst.iSelectWeaponId);
    }

    [Fact]
    public void J18_three_cleared_quests_open_the_draw_which_gives_a_new_weapon_and_new_quests()
    {
        using var p = new Player().StartRound();
        // Completing quests 1, 2 and 3 through ChallengeMgr fills the quest counter without
        // playing them, which makes Btn_Reward lead to the draw.
        ChallengeMgr.Inst.CompleteChallenges(new List<int> { 1, 2, 3 });
        p.Do("back", "click Btn_Home", "wait 1.5");
        Assert.Contains("label Label_QuestCount: 3 / 3", p.Do("show"));
        p.Do("click Btn_Reward");
        Assert.Equal(DEFINE.LOBBY.GACHA, Lobby.iLobbyIdx);
        // The draw leaves the weapon it gave as the selected weapon, so the prize is read from
        // there.
        int won = SendInfoMgr.Inst.iSelectWeaponId;
        Assert.DoesNotContain(won, new[] { 26, 46 });
        Assert.True(Prj.Networks.JsonParser.gameInfo.weapon_list[won.ToString()].rarity < 3);
        Assert.True(GLOBAL.bWeaponoPurchasedList[won]);
        Assert.Equal(new[] { 4, 5, 6 }, GLOBAL.iSelectChallengeList);
        // Once the player returns from the draw, the counter starts again at 0 for the new quests
        // 4, 5 and 6.
        p.Do("click Btn_Comeback");
        Assert.Contains("label Label_QuestCount: 0 / 3", p.Do("show"));
    }

    [Fact]
    public void The_draw_never_gives_an_epic_weapon_and_pays_coins_for_a_duplicate()
    {
        using var p = new Player().ToLobby();
        PopupMgr.Inst.HidePopupNow();
        var weapons = Prj.Networks.JsonParser.gameInfo.weapon_list.Values;
        // Forty draws give a rarity-3 weapon many chances to appear; none of them may end up
        // owned.
        for (int i = 0; i < 40; i++) Lobby.TouchGoGacha(true);
        Assert.All(weapons.Where(w => w.rarity == 3), w => Assert.False(GLOBAL.bWeaponoPurchasedList[w.id]));

        // With every weapon owned, any draw is a duplicate, which must pay between 500 and 1000
        // coins.
        foreach (var w in weapons) GLOBAL.bWeaponoPurchasedList[w.id] = true;
        int coins = GLOBAL.iCoin;
        Lobby.TouchGoGacha(true);
        Assert.InRange(GLOBAL.iCoin - coins, 500, 1000);
    }

    [Fact]
    public void J17_after_a_revive_a_quest_can_be_skipped_by_watching_an_ad()
    {
        using var p = new Player().StartRound();
        // Sets the coins that the revive behind Btn_ContinueCoin is paid from.
        GLOBAL.iCoin = 250;
        var ball = (GameObject)Resources.Load("Prefabs/Objects/Ball");
        // A ball placed low, at height 1.5, is meant to end the round and bring up the continue
        // offer; the second ball does the same after the revive and leads to the result panel.
        HostileObjectCreator.Inst.generateHostileObject(ball, Vector2.zero, new Vector3(9, 1.5f));
        p.Do("wait 2", "click Btn_ContinueCoin");
        HostileObjectCreator.Inst.generateHostileObject(ball, Vector2.zero, new Vector3(9, 1.5f));
        p.Do("wait 3");
        Assert.Equal(DEFINE.LOBBY.RESULT, Lobby.iLobbyIdx);
        // Clicking 1 on the result panel skips a quest by ad; it is expected to be set in
        // bChallengeList[2] and to count as one cleared quest.
        p.Do("click 1");
        Assert.True(GLOBAL.bChallengeList[2]);
        Assert.Contains("label Label_QuestCount: 1 / 3", p.Do("wait 1", "show"));
    }

    [Fact]
    public void J20_free_coins_come_from_ads_until_the_daily_count_runs_out()
    {
        using var p = new Player().StartRound();
        p.Do("back", "click Btn_Home", "wait 1");
        // Two rewards left for the day: each click pays 100 coins, giving coins + 200 after two.
        // With none left the button is gone, and the total must survive a reboot.
        GLOBAL.iRewardCoin = 2;
        int coins = GLOBAL.iCoin;
        p.Do("click Btn_FreeCoin", "click Btn_FreeCoin");
        Assert.Equal(coins + 200, GLOBAL.iCoin);
        Assert.DoesNotContain("Btn_FreeCoin", p.Do("show"));
        p.Start();
        Assert.Equal(coins + 200, GLOBAL.iCoin);
    }
}
