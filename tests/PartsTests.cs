using System.Linq;
using dorveno;
using LevelObjects;
using UI;
using UI.Battle;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;
using Utils.Joystick;
using Xunit;

/// <summary>
/// The smaller parts: the battle menu, the pools, the scenery's cell pool, the
/// daily reward cell, the in-battle help, the small UI parts and the purchase of a cube pack.
/// </summary>
public class PartsTests
{
    // ---------------------------------------------------------------- the battle

    [Fact]
    public void TheBattleMenuPausesContinueResumesAndExitLeavesForTheMainMenuWithTimeRunning()
    {
        Support.StartDungeon2();
        Support.Type("press btnMenu");
        float time = Time.time;
        Engine.Run(1);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(time, Time.time);
        Assert.True(Support.Obj("battleMenu").activeSelf);

        Support.Type("press menuContinue");
        Engine.Run(1);
        Assert.False(Support.Obj("battleMenu").activeSelf);
        Assert.True(Time.time > time);

        Support.Type("press btnMenu");
        Support.Type("press menuExit");
        Assert.Equal("selectcharacter", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void EffectsAndEnemiesTakenAgainAreTheSameObjectsFromTheirPools()
    {
        Support.StartDungeon2();
        Support.Type("wait 6");
        enemy first = game.Instance.allenemys[0];
        first.RoleParams.SetVal(EParamType.HP, 0);
        ObjectInPool boom = Engine.FindAll<ObjectInPool>().Single(o => o.name.StartsWith("enemy_explosion") && o.Used);

        // Wave 1's next enemy (3 s later) is the dead one again; the explosion goes back after 3 s.
        Assert.True(Support.RunUntil(() => first.gameObject.activeSelf, 4));
        Assert.Single(game.Instance.allenemys);
        Assert.True(Support.RunUntil(() => !boom.Used, 5));

        // Taken again 2 s later, it is held for its own 3 s: the first take's release at 7 s went with that take.
        Engine.Run(2);
        first.RoleParams.SetVal(EParamType.HP, 0);
        Assert.True(boom.Used);
        Engine.Run(2.5f);
        Assert.True(boom.Used);
    }

    [Fact]
    public void ScenePropsShowOnlyNearThePlayerAndATreeBreaksWhenDrivenInto()
    {
        Support.StartDungeon2();
        GameObject tree = Support.Obj("tree1");
        Engine.Run(0.5f);
        Assert.True(tree.activeSelf);

        // Tree 1 (470, 515) is 2 cells from the spawn; 10 cells north it is hidden, back near it shows.
        game.mplayer.transform.position = new Vector3(490, 0, 600);
        Engine.Run(0.5f);
        Assert.False(tree.activeSelf);
        game.mplayer.transform.position = new Vector3(490, 0, 500);
        Engine.Run(0.5f);
        Assert.True(tree.activeSelf);

        // North 15, then west into it.
        Support.Type("stick move 1 0");
        Engine.Run(1.5f);
        Support.Type("stick move 0 1");
        Assert.True(Support.RunUntil(() => tree == null, 3));
        Support.Type("stick move off");
    }

    [Fact]
    public void AfterALagTheRingShownOnRestoreAndTheThinnedCellsHideAsThePlayerMoves()
    {
        Support.StartDungeon2();
        GameObject tree1 = Support.Obj("tree1"), tree2 = Support.Obj("tree2");
        Engine.Run(0.5f);
        // Frames of 0.15 s (under 10 fps) thin the cells to every second one and hide them all.
        Engine.FrameTime = 0.15f;
        try { Engine.Run(1.5f); } finally { Engine.FrameTime = 0.02f; }
        Assert.False(tree1.activeSelf);

        // 5 s without lag restores the ring 5 to 9 cells out: tree 1 (cell 47, 51) is 6 cells north of cell 49, 45.
        game.mplayer.transform.position = new Vector3(490, 0, 455);
        Engine.Run(6.5f);
        Assert.True(tree1.activeSelf);

        // 65 units on, the update job takes over and hides it (12 cells away).
        game.mplayer.transform.position = new Vector3(490, 0, 390);
        Engine.Run(0.5f);
        Assert.False(tree1.activeSelf);

        // At cell 49, 44 tree 2, trash and sheep are near: tree 2 and sheep show. At 49, 50 tree 1 joins
        // them, so tree 2 is now the second one and hides.
        game.mplayer.transform.position = new Vector3(490, 0, 445);
        Engine.Run(0.5f);
        Assert.True(tree2.activeSelf);
        game.mplayer.transform.position = new Vector3(490, 0, 500);
        Engine.Run(0.5f);
        Assert.True(tree1.activeSelf);
        Assert.False(tree2.activeSelf);
    }

    [Fact]
    public void InBattleHelpPausesOnItsLessonAndCloseRestoresTheTime()
    {
        Support.StartDungeon2();
        Engine.Run(0.5f);
        training_ingame help = Engine.FindAll<BattleUi>().Single().ingameTraining;
        Assert.False(help.gameObject.activeSelf);
        // No lesson has id 9: no pause.
        help.ShowHelp(9);
        Assert.Equal(1f, Time.timeScale);

        help.ShowHelp(2);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(help.gameObject.activeSelf);
        Assert.True(Support.Obj("lessonTower").activeSelf);
        Assert.False(Support.Obj("lessonMove").activeSelf);
        // A second lesson takes the first one's place; the close still restores the time.
        help.ShowHelp(1);
        Assert.False(Support.Obj("lessonTower").activeSelf);

        Support.Type("press trainingClose");
        Assert.False(help.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    // ---------------------------------------------------------------- the daily reward cell

    [Fact]
    public void DailyRewardDayShowsItsAmountsItsNumberOrTheTank()
    {
        Support.FreshSave();
        Transform root = Play.Build.Ui("day", null).transform;
        dailyreward_dayitem day = root.gameObject.AddComponent<dailyreward_dayitem>();
        day.daynumber = Play.Build.Label("number", root).gameObject;
        day.rewardcontent = Play.Build.Ui("reward", root);
        day.txtGoldCubes = Play.Build.Label("gold", Play.Build.Ui("goldBlock", day.rewardcontent.transform).transform);
        day.txtSilverCoins = Play.Build.Label("silver", Play.Build.Ui("silverBlock", day.rewardcontent.transform).transform);
        day.imgVehicle = Play.Build.Picture("tank", day.rewardcontent.transform);
        var week = StaticDb.Instance.daily_reward.Values.Where(r => r.week.Value == 1).ToDictionary(r => r.day.Value);

        // Day 4: 2 gold and no silver.
        day.Init(week[4]);
        Assert.Equal("2", day.txtGoldCubes.text);
        Assert.True(day.txtGoldCubes.transform.parent.gameObject.activeSelf);
        Assert.False(day.txtSilverCoins.transform.parent.gameObject.activeSelf);
        Assert.False(day.imgVehicle.gameObject.activeSelf);
        Assert.False(day.daynumber.activeSelf);

        day.Init(week[2], false);
        Assert.False(day.rewardcontent.activeSelf);
        Assert.Equal("2", day.daynumber.GetComponent<Text>().text);

        // The tank's day: its picture, or its coins when the tank is owned.
        var tankDay = week.Values.Single(r => r.vehicle.Value > 0);
        day.Init(tankDay);
        Assert.True(day.imgVehicle.gameObject.activeSelf);
        Assert.False(day.txtGoldCubes.transform.parent.gameObject.activeSelf);
        wboglobal.GData.avaliableTanksDBID.Add(tankDay.vehicle.Value);
        day.Init(tankDay);
        Assert.False(day.imgVehicle.gameObject.activeSelf);
        Assert.Equal(tankDay.ingoldcubes.Value.ToString(), day.txtGoldCubes.text);
        Assert.True(day.txtGoldCubes.transform.parent.gameObject.activeSelf);
    }

    // ---------------------------------------------------------------- small UI parts

    [Fact]
    public void TheSocialLinksOpenTheirPagesAndTheShareButtonBlinks()
    {
        Support.FreshSave();
        Support.Load("selectcharacter");
        Image share = Support.Obj("Share").GetComponent<Image>();
        Sprite normal = share.sprite;
        Engine.Run(0.6f);
        Assert.Same(Support.Obj("Share").GetComponent<AnimateBtn>().m_animSprite, share.sprite);
        Engine.Run(0.5f);
        Assert.Same(normal, share.sprite);

        string log = Support.Printed(() =>
        {
            Support.Type("press Social");
            foreach (string page in new[] { "FacebookPage", "VkontaktePage", "InstagramPage", "YoutubePage" })
                Support.Type("press " + page);
        });
        string[] opened = log.Split('\n').Where(l => l.StartsWith("OpenURL: ")).Select(l => l.Substring(9).Trim()).ToArray();
        Assert.Equal(new[] { "https://www.facebook.com/examplegamepage/", "https://vk.com/examplegamepage",
            "https://www.instagram.com/examplegamepage/", "https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID" }, opened);
    }

    [Fact]
    public void AThimbleClicksOnlyWhenItIsTapped()
    {
        // No scene holds one: it is put on the battle's ground, under the main camera.
        Support.StartDungeon2();
        GameObject go = new GameObject("thimble");
        go.transform.position = new Vector3(490, 1, 520);
        go.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        Thimble thimble = go.AddComponent<Thimble>();
        thimble.onClick = new UnityEngine.Events.UnityEvent();
        int clicks = 0;
        thimble.onClick.AddListener(() => clicks++);

        Support.Type("tap world 490 540");
        Assert.Equal(0, clicks);
        Support.Type("tap thimble");
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void TapControlReadsTheFingerThatPressedAndAnyMouseButtonReadsTheMouse()
    {
        Support.StartDungeon2();
        JoystickPanel panel = Support.Obj("movePanel").GetComponent<JoystickPanel>();
        panel.m_bTapControll = true;
        panel.m_strName = "tap";

        // Finger 0 has lifted; finger 1, the one on the panel, is the only touch left.
        Engine.SetTouches(new Touch { fingerId = 1, position = new Vector2(100, 200) });
        panel.OnPointerDown(new PointerEventData(EventSystem.current) { pointerId = 1 });
        Engine.Step();
        Engine.SetTouches();
        Assert.Equal(new Vector4(100, 200, 1, -1), Joystick.GetValue("tap"));

        // The right button is pointer -2: the panel and the stick follow the mouse (here above the stick).
        Joystick stick = Support.Obj("attackStick").GetComponent<Joystick>();
        Engine.MouseMove(stick.transform.position + new Vector3(0, 60, 0));
        PointerEventData right = new PointerEventData(EventSystem.current) { pointerId = -2, position = Input.mousePosition };
        panel.OnPointerDown(right);
        stick.OnPointerDown(right);
        Engine.Step();
        stick.OnPointerUp(right);
        Assert.Equal(new Vector4(Input.mousePosition.x, Input.mousePosition.y, 1, -1), Joystick.GetValue("tap"));
        Assert.True(Joystick.GetValue("attack").y > 0.5f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void UniqueIdsCountFromOneAfterAReset()
    {
        UniqueId a = new GameObject("a").AddComponent<UniqueId>();
        UniqueId b = new GameObject("b").AddComponent<UniqueId>();
        UniqueId.ResetIdOffset();
        a.RebuildId();
        b.RebuildId();
        Assert.Equal(new[] { 1, 2 }, new[] { a.id, b.id });
        UniqueId.ResetIdOffset();
        b.RebuildId();
        Assert.Equal(1, b.id);
    }

    // ---------------------------------------------------------------- purchases

    [Fact]
    public void AValidatedCubePackReceiptPaysItsCubesAndAnUnknownOnePaysNothing()
    {
        Support.FreshSave();
        IAP iap = IAP.Instance;
        CrossPlatformValidator.RegisterReceiptForTest("receipt-small", iap.GOLDS_PACK_SMALL);

        Assert.Equal(PurchaseProcessingResult.Complete, iap.ProcessPurchase(Purchase(iap.GOLDS_PACK_SMALL, "receipt-small")));
        Assert.Equal(10 + 500, wboglobal.GData.goldcube);

        iap.ProcessPurchase(Purchase(iap.GOLDS_PACK_BIG, "receipt-forged"));
        Assert.Equal(10 + 500, wboglobal.GData.goldcube);
    }

    /// <summary>What the store hands ProcessPurchase for a bought product.</summary>
    static PurchaseEventArgs Purchase(string productId, string receipt)
    {
        return new PurchaseEventArgs(new Product(new ProductDefinition(productId, ProductType.Consumable), new ProductMetadata("", "", "", "", 0), receipt));
    }
}
