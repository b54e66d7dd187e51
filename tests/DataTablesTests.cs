/*
 * Checks the game's data tables after a fresh load. Every table reads, and lookups by id, map and
 * key return the expected entries. An unknown id falls back to entry 0 and an unknown text key
 * reads as itself. A Chinese system language picks the third value of each text.
 */
using UnityEngine;
using Xunit;

public class DataTablesTests : PlayerTest
{
    // as the menu scene does: the GameServer (whose ip the asset addresses use) comes first
    public DataTablesTests() { new GameObject("GameServer", typeof(GameServer)).GetComponent<GameServer>().ip = "127.0.0.1"; }

    [Fact]
    public void LoadAllDataReadsEveryShippedTable()
    {
        Assert.True(DataMgr.loadAllData());
        DataMgr.LoadLevelsData();

        Assert.Equal("Light Tank", DataMgr.prop(1000).localName);
        Assert.NotNull(DataMgr.tank(1000, 2000));
        Assert.Equal(2, DataMgr.getFPSMaps().Count);
        Assert.NotNull(DataMgr.getLevelInfo("BrickWalls", 1));
        Assert.EndsWith(".assetbundle", DataMgr.gav("item_shop").assetPath);
        Assert.Equal("cn", DataMgr.lan.ctryFlag("cn").name);
        Assert.Equal("level3", DataMgr.lan.rankIcon("level3").name);
        Assert.NotNull(DataMgr.lan.skin());
    }

    [Fact]
    public void UnknownTmplFallsBackToZeroAndUnknownKeyReadsAsItself()
    {
        DataMgr.loadAllData();
        // Assert.Same shows that the fallback hands back the very object stored for id 0, not an
        // equal one.
        Assert.Same(DataMgr.prop(0), DataMgr.prop(987654));
        Assert.Equal("no such key", DataMgr.lan.str("no such key"));
    }

    [Fact]
    public void ChinesePhoneReadsTheThirdValue()
    {
        // The finally clears the variable, so later tests in the same process read the default
        // language again.
        System.Environment.SetEnvironmentVariable("SYSTEM_LANGUAGE", "Chinese");
        try
        {
            DataMgr.loadAllData();
            Assert.Equal(2, DataMgr.lan.lanIndex);
            Assert.Equal("关于", DataMgr.lan.str("About"));
        }
        finally { System.Environment.SetEnvironmentVariable("SYSTEM_LANGUAGE", null); }
    }
}
