/*
 * Boots the game through the Player harness and checks which game data wins, the first-run
 * defaults, saved progress, quest selection, scene loading, music, font and the intro-to-title
 * flow. Server tests build the Player first, because ServedData writes into its Root folder. They
 * then open a DataServer on a free port before Start, so the boot request reaches it. Calling
 * Start again on the same Player acts as a restart, so anything asserted after it must have been
 * saved. Assertions read static GLOBAL, JsonParser and manager state, so the tests depend on
 * running one at a time.
 */
using System;
using System.IO;
using System.Linq;
using ELNOVO.Global;
using ELNOVO.Manager;
using GameServer;
using Prj.Manager;
using Prj.Networks;
using UnityEngine;
using Xunit;

public class BootTests
{
    /// <summary>
    /// Copies the shipped gameinfo.json with a new data_version and with "Starter Cannon" renamed
    /// to "Served Cannon". A test can then tell served data from shipped data by weapon 26's name.
    /// The version replacement matches the exact text `"data_version": 10226`, so the shipped file
    /// must keep that spacing and value or the version stays unchanged.
    /// </summary>
    static string ServedData(Player p, int version)
    {
        string json = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets", "gameinfo.json"))
            .Replace("\"data_version\": 10226", "\"data_version\": " + version);
        string file = Path.Combine(p.Root, "served.json");
        File.WriteAllText(file, json.Replace("\"Starter Cannon\"", "\"Served Cannon\""));
        return file;
    }

    [Fact]
    public void J1_without_a_server_the_shipped_data_is_loaded_and_the_intro_follows()
    {
        // With no server address the boot falls back to the data shipped with the app, which the
        // F_DATA_LOADED event marks with DataSource=0.
        using var p = new Player().Start();
        Assert.True(p.Logged("local data get"));
        Assert.True(p.Logged("F_DATA_LOADED {DataSource=0"));
        // Each wave_config entry must become one ArrWaveConfig entry, and the weapon list must
        // hold exactly MAX_WEAPON weapons.
        Assert.Equal(JsonParser.gameInfo.wave_config.Count, JsonParser.ArrWaveConfig.Count);
        Assert.Equal(JsonParser.gameInfo.weapon_list.Count, DEFINE.MAX_WEAPON);
        Assert.Equal("IntroScene", p.Scene);
    }

    [Fact]
    public void J1_a_Korean_device_loads_its_own_shipped_data_and_goes_on_to_the_intro()
    {
        // The variable is process-wide, so the finally block clears it; otherwise every later test
        // would boot as a Korean device.
        Environment.SetEnvironmentVariable("GAME_LANGUAGE", "Korean");
        try
        {
            using var p = new Player().Start();
            Assert.True(p.Logged("gameinfo_k.dat"));
            Assert.Equal("IntroScene", p.Scene);
        }
        finally { Environment.SetEnvironmentVariable("GAME_LANGUAGE", null); }
    }

    [Fact]
    public void J2_a_newer_server_data_wins_and_is_asked_for_with_the_start_fields()
    {
        // The port is picked first because both the Player's server address and the DataServer
        // prefix must name it.
        int port = Player.FreePort();
        using var p = new Player("http://127.0.0.1:" + port + "/");
        using var server = new DataServer("http://127.0.0.1:" + port + "/", ServedData(p, 20000));
        p.Start();
        // The request carries the zip flag, device, client version 101, the stored data version
        // 10225 as dv, and the locale, in that form order.
        Assert.Equal("POST /data.php zip=1 device=android userversion=101 dv=10225 locale=English", server.LastRequest);
        Assert.True(p.Logged("server data get"));
        Assert.Equal("Served Cannon", JsonParser.gameInfo.weapon_list["26"].name);
        // Served version 20000 is above the stored 10225, so the served data replaces the shipped
        // data and its version becomes the stored one.
        Assert.Equal(20000, GLOBAL.iDataVersion);
    }

    [Fact]
    public void J2_newer_server_data_is_used_when_the_saved_data_cannot_be_read()
    {
        int port = Player.FreePort();
        using var p = new Player("http://127.0.0.1:" + port + "/");
        using var server = new DataServer("http://127.0.0.1:" + port + "/", ServedData(p, 20000));
        // Writes text that is not game data over the saved data file before boot, so the loader
        // must cope with unreadable saved data and still take the newer served data.
        File.WriteAllText(Application.persistentDataPath + "infodata", "not game data");
        p.Start();
        Assert.True(p.Logged("server data get"));
        Assert.Equal("IntroScene", p.Scene);
    }

    [Fact]
    public void Server_data_that_is_not_newer_than_the_stored_version_loses_to_the_local_data()
    {
        int port = Player.FreePort();
        using var p = new Player("http://127.0.0.1:" + port + "/");
        // 10225 equals the dv the client sends, so the served data is not newer. The response is
        // still kept in sResultData, but the local data is loaded.
        using var server = new DataServer("http://127.0.0.1:" + port + "/", ServedData(p, 10225));
        p.Start();
        Assert.NotNull(GLOBAL.sResultData);
        Assert.True(p.Logged("local data get"));
        Assert.Equal("Starter Cannon", JsonParser.gameInfo.weapon_list["26"].name);
    }

    [Fact]
    public void First_run_defaults_own_only_the_two_starter_weapons()
    {
        using var p = new Player().Start();
        Assert.Equal(0, GLOBAL.iCoin);
        Assert.True(GLOBAL.bFirst);
        Assert.Equal(20, GLOBAL.iRewardCoin);
        Assert.True(GLOBAL.bDailyRewardShow);
        // The client group is only checked to fall in 0 to 9.
        Assert.InRange(GLOBAL.iClientGroup, 0, 9);
        // Of every weapon id, only 26 and 46 are marked as bought on a first run.
        Assert.Equal(new[] { 26, 46 }, GLOBAL.bWeaponoPurchasedList.Where(w => w.Value).Select(w => w.Key).OrderBy(i => i));
    }

    [Fact]
    public void J3_coins_and_progress_survive_a_restart()
    {
        using var p = new Player().Start();
        GLOBAL.iCoin = 700;
        GLOBAL.iBestScore = 1234;
        GLOBAL.bWeaponoPurchasedList[1] = true;
        // Start reloads from saved data, so both saves are needed: SaveData keeps coins and best
        // score, and SaveWeaponData keeps weapon ownership.
        DataMgr.Inst.SaveData();
        DataMgr.Inst.SaveWeaponData();

        p.Start();
        Assert.Equal(700, GLOBAL.iCoin);
        Assert.Equal(1234, GLOBAL.iBestScore);
        Assert.True(GLOBAL.bWeaponoPurchasedList[1]);
    }

    [Fact]
    public void J4_three_quests_are_chosen_in_order_and_kept_across_restarts()
    {
        using var p = new Player().Start();
        Assert.Equal(new[] { 1, 2, 3 }, GLOBAL.iSelectChallengeList);
        // Same checks identity: GLOBAL and SendInfoMgr share one list, so changing either changes
        // both.
        Assert.Same(GLOBAL.iSelectChallengeList, SendInfoMgr.Inst.iSelectChallengeId);
        Assert.Equal(5, GLOBAL.ChallengeShuffleListIdx.Count);

        // Completing quest 1 and then running the all-clear check drops it and shifts the next
        // quest in, giving 2, 3, 4.
        ChallengeMgr.Inst.CompleteChallenges(new System.Collections.Generic.List<int> { 1 });
        ChallengeMgr.Inst.CheckAllClearChallenges();
        Assert.Equal(new[] { 2, 3, 4 }, GLOBAL.iSelectChallengeList);
        p.Start();
        Assert.Equal(new[] { 2, 3, 4 }, GLOBAL.iSelectChallengeList);
        Assert.True(GLOBAL.bChallengeList[1]);
    }

    [Fact]
    public void J4_once_every_quest_is_cleared_new_ones_are_cloned_with_their_base_quest_text()
    {
        using var p = new Player().Start();
        // Completing every configured quest leaves no fresh quest, so each of the three slots gets
        // a clone. A clone's id is 10000 or more, and id % 10000 is its base quest: 10003 maps to
        // 3 and carries quest 3's description.
        ChallengeMgr.Inst.CompleteChallenges(JsonParser.ArrChallengeConfig.Keys.ToList());
        ChallengeMgr.Inst.CheckAllClearChallenges();
        var ids = GLOBAL.iSelectChallengeList.ToList();
        Assert.Equal(3, ids.Count);
        Assert.All(ids, id => Assert.True(id >= 10000));
        Assert.All(ids, id => Assert.Equal(JsonParser.ArrChallengeConfig[id % 10000].description, JsonParser.ArrChallengeConfig[id].description));
        // After a restart the same clone ids come back, and their configs exist again in
        // ArrChallengeConfig.
        p.Start();
        Assert.Equal(ids, GLOBAL.iSelectChallengeList);
        Assert.All(ids, id => Assert.True(JsonParser.ArrChallengeConfig.ContainsKey(id)));
        // Two clones of the same base quest with the same argument must still get different ids.
        Assert.NotEqual(JsonParser.ArrChallengeConfig[1].clone(9).challengeID, JsonParser.ArrChallengeConfig[1].clone(9).challengeID);
    }

    [Fact]
    public void J4_an_empty_slot_with_every_open_quest_already_chosen_is_filled_by_a_clone()
    {
        using var p = new Player().Start();
        // Quests below 7 are completed and 7 and 8 fill two slots. SetChallenges must keep them in
        // place and fill the third slot with a clone.
        ChallengeMgr.Inst.CompleteChallenges(JsonParser.ArrChallengeConfig.Keys.Where(id => id < 7).ToList());
        GLOBAL.iSelectChallengeList.Clear();
        GLOBAL.iSelectChallengeList.AddRange(new[] { 7, 8 });
        ChallengeMgr.Inst.SetChallenges();
        Assert.Equal(new[] { 7, 8 }, GLOBAL.iSelectChallengeList.Take(2));
        Assert.True(GLOBAL.iSelectChallengeList[2] >= 10000);
    }

    [Fact]
    public void J5_a_scene_change_shows_the_loading_overlay_until_the_scene_is_in()
    {
        using var p = new Player().Start();
        // Two taps finish the intro, so the restart below opens on the title instead of the intro.
        p.Do("click Btn_Next", "click Btn_Next");
        p.Start();
        // bTouch is cleared before the change to prove the scene load turns it back on.
        GLOBAL.bTouch = false;
        SceneMgr.Inst.ChangeScene(DEFINE.SCENE.LOBBY);
        // After 0.02 s the overlay already reads 100%, and it stays up until the lobby is in.
        Assert.Contains("label Label_Loading: 加载中...100%", p.Do("wait 0.02", "show"));
        p.Do("wait 0.5");
        Assert.False(EffMgr.Inst.gLoading.activeSelf);
        Assert.Equal("LobbyScene", p.Scene);
        Assert.Equal(DEFINE.SCENE.MAIN, GLOBAL.PreviousSceneIdx);
        Assert.True(GLOBAL.bTouch);
    }

    [Fact]
    public void J7_title_music_plays_unless_music_is_off_and_button_sounds_are_cleared()
    {
        using var p = new Player().Start();
        Assert.Equal("bgm_title", SoundMgr.Inst.bgmAudio.clip.name);
        Assert.True(SoundMgr.Inst.bgmAudio.isPlaying);
        p.Do("click Btn_Next");
        // A button click creates one sound-effect object, which is gone again within 1.1 s.
        Assert.Single(SoundMgr.Inst.sfxObjects);
        p.Do("wait 1.1");
        Assert.Empty(SoundMgr.Inst.sfxObjects);

        // Music turned off and saved means the next boot creates no BGM audio source at all.
        SoundMgr.Inst.SetBGM_ON(false);
        DataMgr.Inst.SaveOption();
        p.Start();
        Assert.Null(SoundMgr.Inst.bgmAudio);
    }

    [Fact]
    public void J8_the_device_language_sets_the_font_and_the_tables_are_read()
    {
        using var p = new Player().Start();
        Assert.Equal("NanumGothic", LocalizationMgr.Inst.GetFont().name);
        Assert.Equal("Survive for 60 seconds", JsonParser.ArrChallengeConfig[1].description);
    }

    [Fact]
    public void J10_first_run_two_taps_on_the_intro_start_the_tutorial_game()
    {
        // First run: the intro starts on cut 0, and one tap shows cut 1. A second tap logs
        // F_COMPLETED_INTRO and opens the game scene for the tutorial, with bFirst cleared and
        // bTuto still false.
        using var p = new Player().Start();
        Assert.Contains("label Label_Cut0", p.Do("show"));
        p.Do("click Btn_Next");
        Assert.Contains("label Label_Cut1", p.Do("show"));
        p.Do("click Btn_Next", "wait 0.1");
        Assert.True(p.Logged("F_COMPLETED_INTRO"));
        Assert.Equal("Game_Scene_Beta", p.Scene);
        Assert.False(GLOBAL.bFirst);
        Assert.False(GLOBAL.bTuto);
    }

    [Fact]
    public void J11_later_runs_show_the_title_with_its_version_and_a_tap_asks_for_the_lobby()
    {
        using var p = new Player().Start();
        // Finishing the intro once makes the restarted game open on MainScene, showing the client
        // version label and logging App_Launched.
        p.Do("click Btn_Next", "click Btn_Next");
        p.Start();
        Assert.Equal("MainScene", p.Scene);
        Assert.Contains("label Label_Version: Ver 1.0.1", p.Do("show"));
        Assert.True(p.Logged("App_Launched"));
        p.Do("click Btn_Start", "wait 0.1");
        Assert.Equal("LobbyScene", p.Scene);
    }
}

/// <summary>
/// Checks that both binary data files shipped with the app equal gameinfo.json. Each pair goes
/// through the JsonFx writer and the resulting strings are compared, so equality covers every
/// serialized field, not object identity.
/// </summary>
public class ShippedDataTests
{
    [Fact]
    public void The_shipped_gameinfo_dat_holds_the_data_the_server_serves()
    {
        string dir = Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets");
        var json = JsonFx.Json.JsonReader.Deserialize<Prj.Data.GAMEINFO_DATA>(File.ReadAllText(Path.Combine(dir, "gameinfo.json")));
        foreach (var name in new[] { "gameinfo.dat", "gameinfo_k.dat" })
        {
            using var file = File.OpenRead(Path.Combine(dir, name));
#pragma warning disable SYSLIB0011
            // BinaryFormatter is marked obsolete, so warning SYSLIB0011 is silenced around this
            // one call.
            var dat = (Prj.Data.GAMEINFO_DATA)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(file);
#pragma warning restore SYSLIB0011
            Assert.Equal(JsonFx.Json.JsonWriter.Serialize(json), JsonFx.Json.JsonWriter.Serialize(dat));
        }
    }
}
