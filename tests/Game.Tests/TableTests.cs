using System;
using System.Collections.Generic;
using Game;
using Game.Challenge;
using Prj.Data;
using UnityEngine;
using Xunit;

public class TableTests
{
    static TableBaseMgr LoadTables()
    {
        Engine.Reset();
        return new GameObject("TableBaseMgr").AddComponent<TableBaseMgr>();
    }

    [Fact]
    public void TableBaseMgr_loads_both_tables_and_challenges_take_their_text_from_them()
    {
        var tables = LoadTables();
        Assert.Equal("Starter Cannon", tables._Weapon_Table.GetItemByID(26).m_name_zh);
        Assert.False(string.IsNullOrEmpty(tables._Weapon_Table.GetItemByID(46).m_description_zh));

        var config = ChallengeConfig.deserialize(new BaseChallengeConfig
        {
            id = 3, type = 2, description = "from the data, ignored", quota = 20, wave_config_id = -1, objects = ""
        });
        Assert.Equal("Destroy 20 falling objects", config.description);
        Assert.Equal(ChallengeConfig.ChallengeType.DESTROY, config.type);
    }

    [Fact]
    public void A_missing_table_row_reads_as_null()
    {
        Assert.Null(LoadTables()._Challenge_Table.GetItemByID(999));
    }

    [Fact]
    public void TimeMgr_fires_due_events_in_time_order()
    {
        var time = new TimeMgr();
        var fired = new List<int>();
        time.AddOnceEvent(3.0, t => fired.Add(3));
        time.AddOnceEvent(1.0, t => fired.Add(1));
        time.AddOnceEvent(20.0, t => fired.Add(20));
        time.AddOnceEvent(2.0, t => fired.Add(2));
        time.SetTime(DateTime.Now.AddSeconds(10));
        time.Update();
        Assert.Equal(new[] { 1, 2, 3 }, fired);
    }
}
