/*
 * Drives the lobby through Player.ToLobby and checks the weapon list and its sorting, buying, the
 * daily reward, the random-weapon ad, settings, the coin shop, the quit popup, and rank and share.
 * Lobby, from the Player class, is the lobby screen's controller. Most tests first call
 * PopupMgr.Inst.HidePopupNow so the popup the lobby opens on entry does not take the clicks. Slots
 * are clicked as "WeaponSlot(Clone) n", and SlotWeapon maps that 1-based slot number to the weapon
 * sorted into it in weaponSort_list, whose keys are strings.
 */
using System;
using System.Linq;
using ELNOVO.Global;
using ELNOVO.Manager;
using Prj.Manager;
using UnityEngine;
using Xunit;
using static Player;

public class LobbyTests
{
    static string SlotWeapon(int slot) => Lobby.weaponSort_list[slot.ToString()].name;

    [Fact]
    public void J12_J13_from_the_title_the_weapon_panel_opens_and_a_locked_weapon_shows_its_price()
    {
        using var p = new Player().ToLobby();
        Assert.Equal(DEFINE.LOBBY.WEAPON, Lobby.iLobbyIdx);
        Assert.Contains("button Btn_GetReward", p.Do("show"));
        // The popup flag and the popup itself are cleared before clicking slots, so the entry
        // popup cannot swallow the click.
        GLOBAL.bPopupShow = false;
        PopupMgr.Inst.HidePopupNow();
        // Slot 4 holds a locked weapon, so its panel shows a price and no Play button.
        string screen = p.Do("click WeaponSlot(Clone) 4", "show");
        Assert.Contains("label Label_WeaponName: " + SlotWeapon(4), screen);
        Assert.Contains("label Label_Price: ", screen);
        Assert.DoesNotContain("button Btn_Play", screen);
        var list = Lobby.gWeaponGrid.transform.parent;
        Assert.Equal(0f, list.localPosition.y);
        // Selecting slot 10 scrolls the list up to 324, from its start at 0.
        p.Do("click WeaponSlot(Clone) 10");
        Assert.Equal(324f, list.localPosition.y, 2);
        // Slot 1 holds an owned weapon, because owned weapons sort first, so Play replaces the
        // price.
        screen = p.Do("click WeaponSlot(Clone) 1", "show");
        Assert.Contains("button Btn_Play", screen);
        Assert.DoesNotContain("label Label_Price", screen);
    }

    [Fact]
    public void The_slots_list_owned_weapons_first_each_group_by_rarity_high_to_low()
    {
        using var p = new Player().ToLobby();
        // Ownership must run from owned to not owned, and within each group rarity must fall or
        // stay equal from slot to slot.
        var slots = Enumerable.Range(1, DEFINE.MAX_WEAPON).Select(i => Lobby.weaponSort_list[i.ToString()]).ToList();
        var owned = slots.Select(w => GLOBAL.bWeaponoPurchasedList[w.id]).ToList();
        Assert.Equal(owned.OrderByDescending(o => o), owned);
        foreach (var group in slots.GroupBy(w => GLOBAL.bWeaponoPurchasedList[w.id]))
            Assert.Equal(group.Select(w => w.rarity).OrderByDescending(r => r), group.Select(w => w.rarity));
    }

    [Fact]
    public void J13_a_selected_weapon_in_the_last_slot_is_found_again_when_the_lobby_shows_it()
    {
        using var p = new Player().ToLobby();
        // Every weapon is owned and saved, then the lobby is reloaded so the list is sorted again.
        foreach (int id in GLOBAL.bWeaponoPurchasedList.Keys.ToList()) GLOBAL.bWeaponoPurchasedList[id] = true;
        DataMgr.Inst.SaveWeaponData();
        p.ToLobby();
        // Selecting the weapon in the very last slot must still find its index, MAX_WEAPON.
        SendInfoMgr.Inst.iSelectWeaponId = Lobby.weaponSort_list[DEFINE.MAX_WEAPON.ToString()].id;
        Lobby.SelectWeapon();
        Assert.Equal(DEFINE.MAX_WEAPON, GLOBAL.iWeaponIdx);
    }

    [Fact]
    public void J14_a_weapon_is_bought_with_enough_coins_and_refused_with_too_few()
    {
        using var p = new Player().ToLobby();
        PopupMgr.Inst.HidePopupNow();
        // Picks the first slot whose weapon is not yet owned.
        int slot = Enumerable.Range(1, DEFINE.MAX_WEAPON).First(i => !GLOBAL.bWeaponoPurchasedList[Lobby.weaponSort_list[i.ToString()].id]);
        var weapon = Lobby.weaponSort_list[slot.ToString()];
        p.Do("click WeaponSlot(Clone) " + slot);
        // One coin short of the price: the purchase is refused and ownership stays false.
        GLOBAL.iCoin = weapon.price_in_coins - 1;
        p.Do("click Btn_BuyCoin");
        Assert.False(GLOBAL.bWeaponoPurchasedList[weapon.id]);

        // Price plus 10 buys it and leaves exactly 10 coins.
        GLOBAL.iCoin = weapon.price_in_coins + 10;
        Assert.Contains("button Btn_Play", p.Do("click Btn_BuyCoin", "show"));
        Assert.Equal(10, GLOBAL.iCoin);
        // bTuto is set so Play starts a normal round instead of the tutorial. The round is then
        // left through pause and Home, which logs Finished_Play with the bought weapon's id.
        GLOBAL.bTuto = true;
        p.Do("click Btn_Play", "wait 1", "click GameStartSlide", "wait 1.5", "back", "click Btn_Home", "wait 1");
        Assert.True(p.Logged("Finished_Play {WeaponID=" + weapon.id + ","));
        p.Start();
        Assert.True(GLOBAL.bWeaponoPurchasedList[weapon.id]);
    }

    [Fact]
    public void J19_the_daily_bonus_draws_on_day_one_pays_coins_on_day_two_and_only_once_a_day()
    {
        using var p = new Player().ToLobby();
        // On day one the reward button opens the daily draw panel, sets the day to 1, and clears
        // the flag that shows the button.
        p.Do("click Btn_GetReward", "wait 1.5");
        Assert.Equal(DEFINE.LOBBY.DAILYGACHA, Lobby.iLobbyIdx);
        Assert.Equal(1, GLOBAL.iRewardDay);
        Assert.False(GLOBAL.bDailyRewardShow);
        p.Do("click Btn_Comeback");
        Assert.Equal(DEFINE.LOBBY.WEAPON, Lobby.iLobbyIdx);
        // Twenty draws from RandomRange(500, 1000) must give more than 10 distinct values.
        Assert.True(Enumerable.Range(0, 20).Select(_ => ELNOVO.util.Utils.RandomRange(500, 1000)).Distinct().Count() > 10);

        // Moving the saved date back one day makes the next lobby visit offer the reward again;
        // day two pays 200 coins.
        GLOBAL.sNowdate = DateTime.Now.AddDays(-1).ToString("yyyy/MM/dd");
        DataMgr.Inst.SaveData();
        p.ToLobby();
        int coins = GLOBAL.iCoin;
        p.Do("click Btn_GetReward", "wait 1.5");
        Assert.Equal(coins + 200, GLOBAL.iCoin);
        Assert.Equal(2, GLOBAL.iRewardDay);
        // After collecting, leaving and coming back the same day, the reward button is gone.
        p.Do("click Btn_Close", "click Btn_Back", "wait 0.5", "click Btn_Start", "wait 0.5");
        Assert.DoesNotContain("Btn_GetReward", p.Do("show"));
    }

    [Fact]
    public void The_daily_count_wraps_after_the_seventh_day()
    {
        using var p = new Player().ToLobby();
        PopupMgr.Inst.HidePopupNow();
        // Day 6 is the last; collecting it wraps the count to 0 and resets the reward to 20 coins.
        GLOBAL.iRewardDay = 6;
        Lobby.TouchGoGacha(true);
        Assert.Equal(0, GLOBAL.iRewardDay);
        Assert.Equal(20, GLOBAL.iRewardCoin);
    }

    [Fact]
    public void J21_J43_the_random_weapon_ad_offers_a_weapon_not_owned_for_one_run()
    {
        using var p = new Player().ToLobby();
        PopupMgr.Inst.HidePopupNow();
        // Finds the slot that holds starter weapon 46, wherever the sort placed it.
        int slot46 = Enumerable.Range(1, DEFINE.MAX_WEAPON).First(i => Lobby.weaponSort_list[i.ToString()].id == 46);
        string screen = p.Do("click WeaponSlot(Clone) " + slot46, "click Btn_WatchAd", "show");
        Assert.True(p.Logged("The ad was successfully shown."));
        // The ad's weapon is neither 46 nor an owned weapon, and its Chinese name from the weapon
        // table is shown.
        Assert.NotEqual(46, GLOBAL.iWeaponRandomIdx);
        Assert.False(GLOBAL.bWeaponoPurchasedList[GLOBAL.iWeaponRandomIdx]);
        Assert.Contains("label Label_WeaponName: " + Game.TableBaseMgr.Singleton._Weapon_Table.GetItemByID(GLOBAL.iWeaponRandomIdx).m_name_zh, screen);
        // Play starts the round with the ad's weapon, without buying it.
        p.Do("click Btn_Play", "wait 0.2");
        Assert.Equal("Game_Scene_Beta", p.Scene);
        Assert.Equal(GLOBAL.iWeaponRandomIdx, SendInfoMgr.Inst.iSelectWeaponId);
    }

    [Fact]
    public void J22_back_from_the_weapon_panel_returns_to_the_title()
    {
        using var p = new Player().ToLobby();
        PopupMgr.Inst.HidePopupNow();
        p.Do("click Btn_Back", "wait 0.2");
        Assert.Equal("MainScene", p.Scene);
    }

    [Fact]
    public void J9_J23_J44_settings_toggle_music_for_good_like_and_rate_open_their_pages_and_the_rate_count_is_kept()
    {
        using var p = new Player().ToLobby();
        PopupMgr.Inst.HidePopupNow();
        // Turning music off removes the BGM source at once. Like and Rate open their pages, and
        // the rating visit is logged with the client version.
        p.Do("click Btn_Config", "click Btn_Bgm", "click Btn_Sfx", "click Btn_Like", "click Btn_Rate");
        Assert.True(SoundMgr.Inst.bgmAudio == null);
        Assert.True(p.Logged("OpenURL " + URLs.FACEBOOK));
        Assert.True(p.Logged("OpenURL " + URLs.RATE_AND));
        Assert.True(p.Logged("Analytics Accessed_App_Rating {ClientVersion=101"));
        // After a restart, both sound options stay off and the rate count is 1.
        p.Start();
        Assert.False(GLOBAL.bBGM);
        Assert.False(GLOBAL.bSFX);
        Assert.Equal(1, ELNOVO.Game.SaveData.Inst.rate);
    }

    [Fact]
    public void J24_the_coin_shop_pays_for_an_ad_and_a_cash_tier_stays_unpaid()
    {
        using var p = new Player().ToLobby();
        PopupMgr.Inst.HidePopupNow();
        // Watching the ad in the coin shop pays 100 coins, starting from 0.
        p.Do("click Btn_CoinShop", "click Btn_Ad");
        Assert.Equal(100, GLOBAL.iCoin);
        Assert.Contains("label Label_Tier_4: 200,000", p.Do("show"));
        // Choosing cash tier 2 records the tier but pays nothing.
        p.Do("click 2");
        Assert.Equal(2, GLOBAL.iIapIdx);
        Assert.Equal(100, GLOBAL.iCoin);
    }

    [Fact]
    public void J6_J26_the_back_key_opens_the_quit_popup_over_a_blur_and_closing_it_removes_both()
    {
        using var p = new Player().ToLobby();
        PopupMgr.Inst.HidePopupNow();
        // The blur on the NGUI camera is on exactly while the quit popup is open.
        var blur = GameObject.Find("NGUI Camera").GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>();
        Assert.Contains("label Label_Question: Quit the game?", p.Do("back", "show"));
        Assert.True(blur.enabled);
        Assert.True(GLOBAL.bPopupShow);
        p.Do("click Btn_Close", "wait 0.1");
        Assert.DoesNotContain("Quit the game?", p.Do("show"));
        Assert.False(blur.enabled);
        Assert.False(GLOBAL.bPopupShow);
        // Back followed by Exit asks the engine to quit.
        p.Do("back", "click Btn_Exit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void J25_rank_and_share_record_the_visit_and_the_share_panels_toggle()
    {
        // The round is left through pause and Home so the lobby opens where Rank is reachable.
        using var p = new Player().StartRound();
        p.Do("back", "click Btn_Home", "wait 1");
        p.Do("click Btn_Rank");
        Assert.True(p.Logged("Analytics Accessed_Leaderboards"));
        Assert.Equal(1, ELNOVO.Game.SaveData.Inst.ranking);
        Assert.Contains("button Btn_ShareScore", p.Do("click Btn_ShareScoreOpen", "show"));
        p.Do("click Btn_ShareScore");
        Assert.Equal(1, ELNOVO.Game.SaveData.Inst.share);
        // The newline matches the whole Btn_ShareScore line, so the still-shown Btn_ShareScoreOpen
        // line does not count.
        Assert.DoesNotContain("button Btn_ShareScore\n", p.Do("show"));
    }
}
