/*
 * Tests of the save data in wboglobal.GData: its starting values, what comes back after a reload,
 * what clearData resets, the money-change event, the tower-pack rules and the luck draw. FreshSave
 * sets up the starting state before each test. LoadAgain stands in for a later start by rereading
 * PlayerPrefs and dropping the cached instance, so reads after it must come from what was saved.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using dorveno;
using UnityEngine;
using Xunit;

/// <summary>
/// The save job: wboglobal.GData as the game reads and writes it through PlayerPrefs.
/// </summary>
public class SaveTests
{
    [Fact]
    public void FirstStartMakesTheStartingSave()
    {
        Support.FreshSave();

        var data = wboglobal.GData;

        Assert.Equal(10, data.goldcube);
        Assert.Equal(200, data.silvercoin);
        Assert.Equal(new List<int> { 44 }, data.avaliableTanksDBID);
        Assert.Equal(new List<int> { 2 }, data.avaliableDungeonsDBID);
        Assert.Equal(new List<int> { 1 }, data.avaliableTowersDBID);
        // Six pack slots: the starting tower 1 in the first and -1 in each empty one.
        Assert.Equal(new List<int> { 1, -1, -1, -1, -1, -1 }, data.activeTowerPack);
    }

    [Fact]
    public void SavedValuesComeBackOnTheNextLoad()
    {
        Support.FreshSave();
        var data = wboglobal.GData;
        data.selectedDBID = 50;
        data.selectedDungeonDBID = 3;
        data.expirience = 42;
        data.saleEndDT = new DateTime(2030, 1, 2, 3, 4, 5);
        // Tower 2 is made owned first, since AddTowerToPack refuses unowned towers.
        data.avaliableTowersDBID.Add(2);
        data.AddTowerToPack(2);
        data.setDungeonWins(2, 3);
        data.AddGoldCubes(5);

        LoadAgain();
        var loaded = wboglobal.GData;

        Assert.NotSame(data, loaded);
        // 15 is the starting 10 plus the 5 added before the reload.
        Assert.Equal(15, loaded.goldcube);
        Assert.Equal(50, loaded.selectedDBID);
        Assert.Equal(3, loaded.selectedDungeonDBID);
        Assert.Equal(42, loaded.expirience);
        Assert.Equal(data.saleEndDT, loaded.saleEndDT);
        Assert.Equal(new List<int> { 1, 2 }, loaded.avaliableTowersDBID);
        Assert.Equal(new List<int> { 1, 2, -1, -1, -1, -1 }, loaded.activeTowerPack);
        Assert.Equal(3, loaded.getDungeonWins(2));
    }

    [Fact]
    public void ClearingTheDataResetsTheProgressItSaves()
    {
        Support.FreshSave();
        var data = wboglobal.GData;
        data.energycoin = 50;
        data.expirience = 42;
        data.increaseTankUpgrade(44);
        // clearData runs before LoadAgain, so the checks read what was written to the save, not
        // just the object in memory.
        data.clearData();

        LoadAgain();
        var loaded = wboglobal.GData;
        Assert.Equal(0, loaded.energycoin);
        Assert.Equal(0, loaded.expirience);
        Assert.Equal(0, loaded.getTankUpgrade(44));
        Assert.Equal(10, loaded.goldcube);
    }

    [Fact]
    public void EveryCurrencyChangeRaisesMoneyChangeEvent()
    {
        Support.FreshSave();
        var data = wboglobal.GData;
        int raised = 0;
        // The handler is replaced outright and nulled in finally, so no other test counts into
        // this closure.
        Global.Instance.MoneyChangeEvent = () => raised++;
        try
        {
            data.AddGoldCubes(1);
            data.RemoveGoldCubes(1);
            data.AddSilverCoins(1);
            data.RemoveSilverCoins(1);
            data.AddEnergyCoins(1);
            data.RemoveEnergyCoins(1);
        }
        finally
        {
            Global.Instance.MoneyChangeEvent = null;
        }

        // Six changes, one add and one remove per currency, each expected to raise the event once.
        Assert.Equal(6, raised);
    }

    [Fact]
    public void AddTowerToPackRefusesUnownedAndDuplicateTowers()
    {
        Support.FreshSave();
        var data = wboglobal.GData;

        // Tower 3 is not owned and tower 1 is already packed, so neither call changes the pack.
        data.AddTowerToPack(3);
        data.AddTowerToPack(1);

        Assert.Equal(new List<int> { 1, -1, -1, -1, -1, -1 }, data.activeTowerPack);
    }

    [Fact]
    public void AFullPackTakesNoMoreTowers()
    {
        Support.FreshSave();
        var data = wboglobal.GData;
        data.avaliableTowersDBID.AddRange(new[] { 2, 3, 4, 5, 6, 7 });
        // Towers 2 to 6 fill the five empty slots; tower 7 is owned but finds none left.
        for (int id = 2; id <= 6; id++)
            data.AddTowerToPack(id);

        data.AddTowerToPack(7);

        Assert.Equal(new List<int> { 1, 2, 3, 4, 5, 6 }, data.activeTowerPack);
    }

    [Fact]
    public void LuckChecksInOneFrameAreEachAFreshChance()
    {
        // The drop chance of dungeon 2's light enemies, checked as enemies dying in one frame check it.
        Support.FreshSave();
        List<bool> draws = new List<bool>();
        // With twenty draws at 50, an all-true or all-false run has a chance of 2 × 0.5^20, about
        // one in 524288.
        for (int i = 0; i < 20; i++)
            draws.Add(wboglobal.GData.IsLucky(50));
        Assert.Contains(true, draws);
        Assert.Contains(false, draws);
    }

    /// <summary>A later start: PlayerPrefs read back from their file, and no GData in memory.</summary>
    static void LoadAgain()
    {
        Engine.SetPersistentDataPath(Application.persistentDataPath);
        // Clearing the private static field drops the GData in memory; the next read is expected
        // to build a new one, which Assert.NotSame checks.
        typeof(wboglobal).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }
}
