/*
 * Opens the menu scenes from a fresh save and works them through typed commands, the way a player
 * uses them. The checks cover buying towers, editing the tower pack, locked dungeons, experience
 * and video rewards, options, training, the coin store, the starter kit and moving between menus.
 * Results are read from wboglobal.GData, PlayerPrefs, Time.timeScale and the state of the named UI
 * objects. Shown tests visibility through activeInHierarchy. Tests that change shared static data,
 * the tower table or the UI culture put it back in a finally block.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using dorveno;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu jobs, driven through play's scenes the way a player types them.
/// </summary>
public class MenuTests
{
    /// <summary>The live object of that name, an active one if there is one, as the typed commands find it.</summary>
    static bool Shown(string name)
    {
        // activeInHierarchy is false when any parent is inactive, so an object inside a closed
        // dialog does not count as shown.
        return Support.Obj(name).activeInHierarchy;
    }

    [Fact]
    public void BuyingATowerWithEnoughCoinsFlipsBuyToStartAndOwnsIt()
    {
        Support.FreshSave();
        Support.Load("selecttowerset");
        // The starter kit opens on a fresh save's first visit and is closed first.
        Support.Type("press CloseStarterKit");
        // One 300-pixel scroll moves the carousel from tower 1 to tower 2; the wait lets it settle
        // on that selection.
        Support.Type("scroll TowerCarousel -300");
        Support.Type("wait 0.1");
        Assert.Equal(2, wboglobal.GData.selectedTowerDBID);
        Assert.True(Shown("Buy"));
        Assert.False(Shown("Start"));
        Assert.Equal("150", Support.Obj("Buy").transform.FindChild("Text").GetComponent<Text>().text);

        Support.Type("press Buy");

        Assert.Contains(2, wboglobal.GData.avaliableTowersDBID);
        // The 150-silver price comes off the 200 at the start.
        Assert.Equal(50, wboglobal.GData.silvercoin);
        Assert.False(Shown("Buy"));
        Assert.True(Shown("Start"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheTowerCarouselKeepsTheLastRightSpacerAndUnturnedTowerViews()
    {
        Support.FreshSave();
        // Tower 6 hidden: five towers shown, one fewer than the vehicles.
        StaticDb.Instance.tower[6].show_in_game.Value = 0;
        try
        {
            Support.Load("selecttowerset");
        }
        finally
        {
            StaticDb.Instance.tower[6].show_in_game.Value = 1;
        }

        towerlist_item[] items = Support.Obj("TowerCarousel").GetComponentsInChildren<towerlist_item>();
        Assert.Equal(5, items.Length);
        // With five items the last is index 4; its right spacer is kept active.
        Assert.True(items[4].transform.FindChild("rightspacer").gameObject.activeSelf);
        // The tower views stand unturned, not on an all-zero (invalid) quaternion.
        Assert.Equal(Quaternion.identity, items[4].towerpref.transform.rotation);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void NotEnoughCubesRefusesTheBuy()
    {
        Support.FreshSave();
        Support.Load("selecttowerset");
        // Two scroll steps select tower 3.
        Support.Type("scroll TowerCarousel -600");
        Support.Type("wait 0.1");
        Assert.Equal(3, wboglobal.GData.selectedTowerDBID);

        Support.Type("press Buy");

        Assert.DoesNotContain(3, wboglobal.GData.avaliableTowersDBID);
        Assert.Equal(10, wboglobal.GData.goldcube);
        Assert.True(Shown("Buy"));
        // A tower not owned cannot be put into the pack.
        Assert.False(Support.Obj("AddRemove").GetComponent<Button>().interactable);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AddRemoveChangesThePackAndItsCards()
    {
        Support.FreshSave();
        wboglobal.GData.avaliableTowersDBID.Add(2);
        Support.Load("selecttowerset");
        Support.Type("scroll TowerCarousel -300");
        Support.Type("wait 0.1");
        var cards = Support.Obj("TowerPack").GetComponentsInChildren<towercard>();
        Assert.False(cards[1].towerImage.gameObject.activeSelf);

        Support.Type("press AddRemove");
        // The pack has six slots, with -1 for an empty one. Tower 2 goes into the first empty slot
        // next to the starting tower 1.
        Assert.Equal(new List<int> { 1, 2, -1, -1, -1, -1 }, wboglobal.GData.activeTowerPack);
        Assert.True(cards[1].towerImage.gameObject.activeSelf);
        Assert.True(Shown("RemoveText"));

        Support.Type("press AddRemove");
        // Removing it puts -1 back in its slot; nothing after it shifts.
        Assert.Equal(new List<int> { 1, -1, -1, -1, -1, -1 }, wboglobal.GData.activeTowerPack);
        Assert.False(cards[1].towerImage.gameObject.activeSelf);
        Assert.True(Shown("AddText"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PressingACardTakesItsTowerOutOfThePack()
    {
        Support.FreshSave();
        Support.Load("selecttowerset");
        Support.Type("wait 0.1");
        Assert.True(Shown("RemoveText"));

        // Pressing the only filled card takes tower 1 out of the pack.
        Support.Type("press Card(Clone)");

        Assert.Equal(new List<int> { -1, -1, -1, -1, -1, -1 }, wboglobal.GData.activeTowerPack);
        Assert.False(Support.Obj("TowerPack").GetComponentsInChildren<towercard>()[0].towerImage.gameObject.activeSelf);
        // The selected tower is now out of the pack, so the button offers Add.
        Assert.True(Shown("AddText"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ALockedDungeonsStartIsNotInteractable()
    {
        Support.FreshSave();
        wboglobal.GData.selectedDungeonDBID = 3;
        CultureInfo culture = CultureInfo.CurrentUICulture;
        // Under a Polish locale the names come from the text table's pl column.
        CultureInfo.CurrentUICulture = new CultureInfo("pl-PL");
        try
        {
            Support.Load("selectdungeon");
            Support.Type("wait 0.1");
        }
        finally
        {
            // The culture matters only while the scene loads; the finally block restores it even
            // if loading fails.
            CultureInfo.CurrentUICulture = culture;
        }

        // Dungeon 3 is not unlocked on a fresh save, so Start is disabled and the press leaves the
        // scene as it is.
        Support.Type("press Start");

        Assert.False(Support.Obj("Start").GetComponent<Button>().interactable);
        Assert.Equal("Kamienna przełęcz", Support.Obj("DungeonName").GetComponent<Text>().text);
        Assert.Equal("selectdungeon", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ClaimingAnExperienceRewardPaysItOnce()
    {
        Support.FreshSave();
        wboglobal.GData.expirience = 20;
        Support.Load("selectcharacter");
        Support.Type("press ExpRating");
        // 20 experience does not reach the third reward.
        Assert.False(Support.Obj("ClaimReward3").GetComponent<Button>().interactable);

        Support.Type("press ClaimReward1");
        // The second press of the same reward pays nothing: 200 + 50 = 250 silver, and reward 1 is
        // listed once.
        Support.Type("press ClaimReward1");

        Assert.Equal(250, wboglobal.GData.silvercoin);
        Assert.Equal(new List<int> { 1 }, wboglobal.GData.givedExpReward);
        Assert.False(Shown("ClaimReward1"));
        Assert.Equal("50", Support.Obj("ExpReward1").GetComponent<expratingitem>().silverReward.text);
        // Once the experience reaches it, the row is claimable when the dialog opens again.
        Support.Type("press CloseRating");
        wboglobal.GData.expirience = 30;
        Support.Type("press ExpRating");
        Assert.True(Support.Obj("ClaimReward3").GetComponent<Button>().interactable);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AWatchedRewardedVideoPaysAndLocksTheStepForEightHours()
    {
        Support.FreshSave();
        Support.Load("selecttowerset");
        Support.Type("press FreeMoney");
        // The second video step stays locked until the first one has been watched.
        Assert.False(Support.Obj("WatchVideo2").GetComponent<Button>().interactable);

        // A skipped video pays nothing and leaves the step watchable.
        Advertisement.ResultForTest = ShowResult.Skipped;
        Support.Type("press WatchVideo1");
        // Put back to Finished straight away so the next press plays a full video.
        Advertisement.ResultForTest = ShowResult.Finished;
        Assert.Equal(10, wboglobal.GData.goldcube);
        Assert.True(Support.Obj("WatchVideo1").GetComponent<Button>().interactable);

        Support.Type("press WatchVideo1");
        // The short wait lets the finished video's payment and timer arrive.
        Support.Type("wait 0.1");

        // A finished video pays 1 gold and 50 silver and locks its step, showing a full 8-hour
        // timer.
        Assert.Equal(11, wboglobal.GData.goldcube);
        Assert.Equal(250, wboglobal.GData.silvercoin);
        Assert.False(Support.Obj("WatchVideo1").GetComponent<Button>().interactable);
        Assert.Equal("8:00:00", Support.Obj("WatchVideo1").transform.FindChild("Timer").GetComponent<Text>().text);
        Assert.True(Support.Obj("WatchVideo2").GetComponent<Button>().interactable);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OptionsApplyStoresAndAppliesTheChoices()
    {
        Support.FreshSave();
        Support.Load("selectseason");
        Support.Type("press Options");
        Assert.False(Shown("SeasonMenu"));
        Support.Type("pick SoundList 1");
        // Picking entry 9 of the quality list stores quality level 2.
        Support.Type("pick QualityList 9");
        Support.Type("toggle ShowFps on");

        Support.Type("press OptionsApply");
        Support.Type("wait 0.1");

        Assert.Equal(1, wboglobal.GData.m_sound);
        Assert.Equal(2, wboglobal.GData.m_qualityLevel);
        // Sound entry 1 is stored as 1 and mutes the listener.
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("show_fps"));
        Assert.False(Shown("OptionsDlg"));
        Assert.True(Shown("SeasonMenu"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TrainingPausesTheGameAndWalksItsLessons()
    {
        Support.FreshSave();
        Support.Load("selectdungeon");
        Support.Type("press Training");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Shown("Lesson1"));

        Support.Type("press TrainingNext");
        // Two presses reach the third and last lesson, where Next is hidden and Last takes its
        // place.
        Support.Type("press TrainingNext");
        Assert.True(Shown("Lesson3"));
        Assert.False(Shown("TrainingNext"));
        Support.Type("press TrainingLast");

        Assert.False(Shown("TrainingDlg"));
        // Closing the training sets time running again.
        Assert.Equal(1f, Time.timeScale);
        // The show event still reopens it after that close.
        Singleton<EventManager>.Instance.TriggerEvent(new E_HideShowDlg_Training(true));
        Assert.True(Shown("Lesson1"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheBuyCoinsDialogOpensInPlaceOfTheMenuAndCloses()
    {
        Support.FreshSave();
        Support.Load("selecttowerset");
        Support.Type("press CloseStarterKit");

        Support.Type("press BuyCubes");
        Assert.True(Shown("BuySmallPack"));
        // The coins dialog hides the header while it is open.
        Assert.False(Shown("Header"));
        // The store stand-in answers unpaid: a pack buys nothing and the dialog stays.
        int gold = wboglobal.GData.goldcube;
        Support.Type("press BuySmallPack");
        Assert.Equal(gold, wboglobal.GData.goldcube);
        Assert.True(Shown("BuyCoinsDlg"));
        // Closing it brings back the header and the tower menu.
        Support.Type("press CloseBuyCoins");

        Assert.False(Shown("BuyCoinsDlg"));
        Assert.True(Shown("Header"));
        Assert.True(Shown("TowerMenu"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheStarterKitOpensOnTheFirstEntryOnly()
    {
        Support.FreshSave();
        Support.Load("selecttowerset");
        Assert.True(Shown("StarterKitDlg"));
        Support.Type("press CloseStarterKit");
        // The kit shows the tank that the pack grants.
        Assert.Equal("tank_106(Clone)", Support.Obj("StarterTank").transform.GetChild(0).name);

        // Loading the scene a second time must not show the kit, since the first entry cleared
        // isafirstenter.
        Support.Load("selecttowerset");

        Assert.False(Shown("StarterKitDlg"));
        Assert.False(wboglobal.GData.isafirstenter);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheMainMenusStarterKitShowsTheTankThePackGrants()
    {
        Support.FreshSave();
        // A sale end one hour ahead keeps the starter-kit offer open in the main menu.
        wboglobal.GData.saleEndDT = System.DateTime.Now.AddHours(1);
        Support.Load("selectcharacter");

        Support.Type("press StarterKit");

        Assert.Equal("tank_106(Clone)", Support.Obj("KitTank").transform.GetChild(0).name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackAndStartLeadThroughTheMenus()
    {
        Support.FreshSave();
        // Dungeon 2 is selected so that Start on the dungeon screen can go on to the tower set.
        wboglobal.GData.selectedDungeonDBID = 2;
        Support.Load("selectseason");
        var visited = new List<string>();
        foreach (string button in new[] { "Start", "Start", "Back", "Seasons", "Back" })
        {
            // The short wait lets the scene reached by the last press finish loading before the
            // next press.
            Support.Type("wait 0.1");
            Support.Type("press " + button);
            visited.Add(SceneManager.GetActiveScene().name);
        }
        Support.Load("selecttowerset");
        Support.Type("press MainMenu");
        visited.Add(SceneManager.GetActiveScene().name);

        // Start leads forward twice, Back goes back to the dungeons, Seasons opens the season
        // screen, and Back there returns to the main menu, as MainMenu does from the tower set.
        Assert.Equal(new[] { "selectdungeon", "selecttowerset", "selectdungeon", "selectseason", "selectcharacter", "selectcharacter" }, visited);
        Assert.Empty(Engine.Errors);
    }
}
