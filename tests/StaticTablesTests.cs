/*
 * Checks the save held by wboglobal.GData against the StaticDb tables: which currency a dungeon or
 * tower costs, what buying does to a fresh save's 10 gold cubes and 200 silver coins, how wins
 * unlock dungeons and seasons, and what BonusDb lists. Each save test first calls
 * Support.FreshSave, which clears stored prefs and resets the singleton so the next GData read
 * builds a new save; tests run one at a time because they share that global state.
 */
using System.Collections.Generic;
using dorveno;
using StaticData.Bonuses;
using Xunit;

/// <summary>
/// The save rules that rest on the static tables: prices, buying, unlocking by wins, and
/// BonusDb's list.
/// </summary>
public class StaticTablesTests
{
    [Fact]
    public void PricesTakeGoldFirstThenSilverElseFree()
    {
        Support.FreshSave();
        var data = wboglobal.GData;

        var dungeon4 = data.GetDungeonPrice(4);
        data.selectedTowerDBID = 2;
        // GetTowerPrice reads selectedTowerDBID rather than taking an argument, so the id must be
        // set before each call.
        var tower2 = data.GetTowerPrice();
        data.selectedTowerDBID = 1;
        var tower1 = data.GetTowerPrice();

        Assert.Equal(wboglobal.ptype.GOLDCUBE, dungeon4.type);
        Assert.Equal(StaticDb.Instance.dungeon[4].price_goldcube.Value, dungeon4.count);
        Assert.Equal(wboglobal.ptype.SILVERCOIN, tower2.type);
        Assert.Equal(StaticDb.Instance.tower[2].price_silvercoin.Value, tower2.count);
        Assert.Equal(wboglobal.ptype.SILVERCOIN, tower1.type);
        // Tower 1 is already owned in a fresh save, and its price comes back as silver with a
        // count of 0.
        Assert.Equal(0, tower1.count);
    }

    [Fact]
    public void TryBuyTowerOfAnOwnedTowerCostsNothing()
    {
        Support.FreshSave();
        var data = wboglobal.GData;
        data.selectedTowerDBID = 1;

        // Buying an owned tower still reports success, and both currencies stay untouched.
        Assert.True(data.TryBuyTower());
        Assert.Equal(10, data.goldcube);
        Assert.Equal(200, data.silvercoin);
    }

    [Fact]
    public void TryBuyDungeonPaysWhatIsAffordableAndRefusesTheRest()
    {
        Support.FreshSave();
        var data = wboglobal.GData;

        Assert.True(data.TryBuyDungeon(3));
        // Dungeon 4 is priced in gold cubes, and the 10 cubes held don't cover it, so it is
        // refused without charging anything.
        Assert.False(data.TryBuyDungeon(4));

        // Dungeon 2 is open in a fresh save, and each purchase is appended after it.
        Assert.Equal(new List<int> { 2, 3 }, data.avaliableDungeonsDBID);
        Assert.Equal(200 - StaticDb.Instance.dungeon[3].price_silvercoin.Value, data.silvercoin);
        Assert.Equal(10, data.goldcube);
    }

    [Fact]
    public void UnlockDungeonsOpensTheNextDungeonOnceThePreviousHasItsWins()
    {
        Support.FreshSave();
        var data = wboglobal.GData;

        data.UnlockDungeons();
        Assert.Equal(new List<int> { 2 }, data.avaliableDungeonsDBID);

        data.incDungeonWins(2);
        data.UnlockDungeons();
        Assert.Equal(new List<int> { 2, 3 }, data.avaliableDungeonsDBID);

        // Dungeon 3 asks for two wins before dungeon 4 opens.
        data.incDungeonWins(3);
        data.UnlockDungeons();
        Assert.DoesNotContain(4, data.avaliableDungeonsDBID);
        data.incDungeonWins(3);
        data.UnlockDungeons();
        Assert.Contains(4, data.avaliableDungeonsDBID);
    }

    [Fact]
    public void ASeasonIsFinishedWhenEveryShownDungeonOfItHasAWin()
    {
        Support.FreshSave();
        var data = wboglobal.GData;

        data.incDungeonWins(2);
        // A single win in dungeon 2 isn't enough to finish season 1; a win in dungeon 3 is also
        // needed.
        Assert.False(data.isSeasonFinish(1));

        data.incDungeonWins(3);
        Assert.True(data.isSeasonFinish(1));
        Assert.False(data.isSeasonFinish(2));
    }

    [Fact]
    public void UnlockSeasonsOpensTheFirstSeasonAndTheNextOneWhenItsPreviousIsFinished()
    {
        Support.FreshSave();
        var data = wboglobal.GData;

        data.UnlockSeasons();
        Assert.Equal(new List<int> { 1 }, data.avaliableSeasonsDBID);

        data.incDungeonWins(2);
        data.incDungeonWins(3);
        data.UnlockSeasons();
        Assert.Equal(new List<int> { 1, 2 }, data.avaliableSeasonsDBID);
    }

    [Fact]
    public void BonusDbFindsEveryBonusWeaponAndAutoUsesTheReviveBonus()
    {
        Assert.Equal(9, BonusDb.m_bonuses.Count);
        Assert.DoesNotContain(null, BonusDb.m_bonuses);
        Assert.Equal("base", BonusDb.m_bonuses[0].m_recordWeapon.name.Value);

        // Assert.Single fails unless exactly one fixed bonus exists, and then returns that bonus.
        var fixedBonus = Assert.Single(BonusDb.m_fixedBonuses);
        Assert.True(fixedBonus.m_bAutoUse);
        Assert.Equal("alt_revive_objects", fixedBonus.m_recordWeapon.name.Value);
    }
}
