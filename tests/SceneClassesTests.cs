using System.Collections.Generic;
using System.Linq;
using dorveno;
using dorveno.bullets;
using dorveno.ui;
using gartavio;
using LevelObjects;
using MMO.Client.Unity;
using UI.Battle;
using UI.MiniMap;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Utils.Joystick;
using WBOffline.dialogs;
using Xunit;

/// <summary>
/// The project's own classes (issue 3) at work in the scripts that use them: role params and the
/// property store of sceneobject behind damage and slows, EventManager, the base, the experience
/// drop, the dialogs, the minimap marker, the rewarded-video chain and the buy dialog.
/// </summary>
public class SceneClassesTests
{
    static readonly Vector3 BasePosition = new Vector3(0, 0, -30);
    static readonly Vector3 EnemyPosition = new Vector3(60, 0, 0);

    // ---------------------------------------------------------------- damage and slows

    [Fact]
    public void PlayerBulletLowersBossHpAndItsBarButOwnSideBulletsPass()
    {
        Battle b = LoadBattle();
        enemy boss = SpawnEnemy(3, EnemyPosition);
        Slider bar = boss.HPBar.GetComponentInChildren<Slider>();
        int hp = boss.RoleParams.GetVal(EParamType.HP);

        Fire(1, boss, boss);
        Engine.Run(0.3f);
        Assert.Equal(hp, boss.RoleParams.GetVal(EParamType.HP));
        Assert.Equal(1f, bar.value);

        Fire(1, b.player, boss);
        Engine.Run(0.3f);
        // ApplyDamage: the player's damage (tank 44: 20) times power 10 / 10.
        int damage = b.player.RoleParams.GetVal(EParamType.DAMAGE);
        Assert.Equal(hp - damage, boss.RoleParams.GetVal(EParamType.HP));
        Assert.Equal((hp - damage) / (float)hp, bar.value, 3);
    }

    [Fact]
    public void SlowAndFreezeChangeTankSpeedUntilTheyEnd()
    {
        Battle b = LoadBattle();
        enemy e = SpawnEnemy(1, EnemyPosition);
        float speed = e.tankspeed;

        // Slow (bullet 13, power 50) sets the speed to half the revive speed, truncated.
        Fire(13, b.player, e);
        Engine.Run(0.3f);
        Assert.Equal((int)(speed - speed * 50 / 100f), e.tankspeed);
        Assert.Equal(e.tankspeed, e.GetComponent<NavMeshAgent>().speed);
        Engine.Run(StaticDb.Instance.interactor[9].max_time.Value);
        Assert.Equal(speed, e.tankspeed);

        Fire(11, b.player, e);
        Engine.Run(0.3f);
        Assert.Equal(0f, e.tankspeed);
        Engine.Run(StaticDb.Instance.interactor[7].max_time.Value);
        Assert.Equal(speed, e.tankspeed);
    }

    [Fact]
    public void WeaponCooldownFollowsTheTanksAttackSpeedAndAwakeLogsNothing()
    {
        LoadBattle();

        // The weapon is built in Awake, before the tank has ATTACK_COOLDOWN.
        enemy e = SpawnEnemy(1, EnemyPosition);

        // Wave 1: attackspeed 20 gives a cooldown of Lerp(500, 1500, 0.8) = 1300 per mille.
        Assert.Equal(1300, e.RoleParams.GetVal(EParamType.ATTACK_COOLDOWN));
        Assert.Equal(StaticDb.Instance.weapon[1].cooldown.Value * 1.3f, e.CurrWeapon.Cooldown, 4);
        Assert.DoesNotContain(Engine.Errors, err => err.Contains("GET PARAM"));
    }

    [Fact]
    public void SceneryCountsOneDamageFrameAHitAndNoneAtStart()
    {
        destroyableobject tree = null;
        Battle b = LoadBattle(extra: () =>
        {
            GameObject go = new GameObject("tree");
            go.transform.position = new Vector3(0, 0, 15);
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 1, 0);
            box.size = new Vector3(2, 2, 2);
            tree = go.AddComponent<destroyableobject>();
            tree.objTag = SO_TYPE.ENV;
            tree.hp = 3;
            tree.hpMax = 3;
            tree.m_eDamageAnimMode = EDamageAnimMode.FRAMES;
            tree.m_damageEffect = Factory.Instance.treedeath;
            tree.m_hpFrames = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                tree.m_hpFrames[i] = Play.Build.Node("frame" + i, go.transform, Vector3.zero).transform;
                tree.m_hpFrames[i].gameObject.SetActive(false);
            }
        });

        Assert.Equal(3, tree.hp);

        Fire(1, b.player, tree);
        Engine.Run(0.3f);

        Assert.Equal(2, tree.hp);
        Assert.Equal(new[] { false, false, true }, tree.m_hpFrames.Select(f => f.gameObject.activeSelf).ToArray());
    }

    // ---------------------------------------------------------------- the base

    [Fact]
    public void EnemyHitsShowOnTheBaseBarAndItsFallShowsGameOver()
    {
        Battle b = LoadBattle(baseHp: 5);
        enemy e = SpawnEnemy(1, EnemyPosition);
        Assert.False(b.gameover.activeSelf);

        Fire(1, b.player, b.pbase);
        Engine.Run(0.3f);
        Assert.Equal(1f, b.bar.fillAmount);

        // The enemy's damage is 3: 5 -> 2, then 2 -> -1, shown as 0.
        Fire(1, e, b.pbase);
        Engine.Run(0.3f);
        Assert.Equal(0.4f, b.bar.fillAmount, 4);
        Assert.False(gameoverdlg.isActive);

        Fire(1, e, b.pbase);
        Engine.Run(0.3f);
        Assert.Equal(0f, b.bar.fillAmount);
        Assert.True(b.gameover.activeSelf);
        Assert.True(gameoverdlg.isActive);
    }

    [Fact]
    public void BaseButtonFollowsThePlayersTankComingAndGoing()
    {
        Battle b = LoadBattle(playerPosition: BasePosition + new Vector3(0, 0, 2));
        Assert.True(b.btnBase.activeSelf);

        Drive(0, 1, 2f);
        Assert.False(b.btnBase.activeSelf);

        Drive(0, -1, 2f);
        Assert.True(b.btnBase.activeSelf);
    }

    // ---------------------------------------------------------------- the drop

    [Fact]
    public void KilledEnemysDropPaysThePlayerOnceAndIsSaved()
    {
        Battle b = LoadBattle();
        // Wave 3 is a boss that always drops 3 experience.
        enemy boss = SpawnEnemy(3, EnemyPosition);
        for (int i = 0; i < 10 && boss.gameObject.activeSelf; i++)
        {
            Fire(1, b.player, boss);
            Engine.Run(0.3f);
        }
        Assert.False(boss.gameObject.activeSelf);
        dropexp drop = Engine.FindAll<dropexp>().Single();
        Assert.Equal(0, game.expcount);

        // The tank has two colliders (root and model): both touch the drop in the same step.
        b.player.transform.position = new Vector3(drop.transform.position.x, 0, drop.transform.position.z);
        Engine.Run(0.1f);

        int count = StaticDb.Instance.waves[3].dropexp_count.Value;
        Assert.Equal(count, game.expcount);
        Assert.Equal(count, wboglobal.GData.expirience);
        Assert.Contains("<expirience>" + count + "</expirience>", PlayerPrefs.GetString("save", ""));
        Assert.Empty(Engine.FindAll<dropexp>());
    }

    // ---------------------------------------------------------------- events and dialogs

    [Fact]
    public void EventsReachOnlyTheirTypeAndListenerChangesWaitForTheNextEvent()
    {
        Support.FreshSave();
        EventManager events = Singleton<EventManager>.Instance;
        var calls = new List<string>();
        System.Action<E_WaveStart> second = evt => calls.Add("second");
        System.Action<E_WaveStart> third = evt => calls.Add("third");
        System.Action<E_FirstWaveStart> other = evt => calls.Add("other");
        System.Action<E_WaveStart> first = evt =>
        {
            calls.Add("first");
            events.RemoveListener(second);
            events.AddListener(third);
        };
        events.AddListener(first);
        events.AddListener(second);
        events.AddListener(other);
        try
        {
            events.TriggerEvent(new E_WaveStart());
            Assert.Equal(new[] { "first", "second" }, calls);

            calls.Clear();
            events.RemoveListener(first);
            events.TriggerEvent(new E_WaveStart());
            Assert.Equal(new[] { "third" }, calls);
        }
        finally
        {
            events.RemoveListener(first);
            events.RemoveListener(third);
            events.RemoveListener(other);
        }
    }

    [Fact]
    public void HomeBaseDialogFollowsBattleUiAndLeavesWithItsScene()
    {
        Battle b = LoadBattle();
        EventManager events = Singleton<EventManager>.Instance;
        Assert.False(b.homebase.activeSelf);
        Assert.False(homebasedlg.isActive);

        b.ui.OnHomeBaseOpen();
        Assert.True(b.homebase.activeSelf);
        Assert.True(homebasedlg.isActive);

        b.ui.OnHomeBaseClose();
        Assert.False(b.homebase.activeSelf);
        Assert.False(homebasedlg.isActive);

        LoadScene(() => { });
        Singleton<EventManager>.Instance.TriggerEvent(new E_HideShowDlg_Homebase(true));
        Assert.Same(events, Singleton<EventManager>.Instance);
        Assert.Empty(Engine.Errors);
    }

    // ---------------------------------------------------------------- minimap

    [Fact]
    public void MinimapMarkerFollowsItsObject()
    {
        Support.FreshSave();
        Prefabs();
        View view = null;
        SimpleElement tank = null;
        LoadScene(() =>
        {
            Transform canvas = Play.Build.Canvas();
            view = Play.Build.Picture("minimap", canvas).gameObject.AddComponent<View>();
            view.m_arPrefabs = s_markers;
            view.m_layers = new[] { (RectTransform)Play.Build.Ui("layer", view.transform).transform };
            GameObject go = new GameObject("tank");
            go.transform.position = new Vector3(25, 0, 35);
            tank = go.AddComponent<SimpleElement>();
            tank.m_eType = SimpleElement.EType.ENEMY;
            tank.m_color = Color.red;
        });
        RectTransform layer = view.m_layers[0];
        Transform marker = layer.GetChild(0);

        Assert.Equal(1, layer.childCount);
        Assert.Equal("enemy(Clone)", marker.name);
        Assert.Equal(Color.red, marker.GetComponent<Image>().color);
        // Cell size 10: x 25 is cell 2 (UI y -20), z 35 is cell 3 (UI x 30).
        Assert.Equal(new Vector3(30, -20, 0), marker.localPosition);

        tank.transform.position = new Vector3(55, 0, 35);
        Engine.Step();
        Assert.Equal(new Vector3(30, -50, 0), marker.localPosition);

        tank.gameObject.SetActive(false);
        Assert.False(marker.gameObject.activeSelf);
        tank.gameObject.SetActive(true);
        Assert.True(marker.gameObject.activeSelf);

        // The View destroys the marker when the object is destroyed (at the end of a frame).
        Object.Destroy(tank.gameObject);
        Engine.Step();
        Engine.Step();
        Assert.True(marker == null);
    }

    // ---------------------------------------------------------------- menus

    [Fact]
    public void RewardedVideoLockCarriesOverARestartUntilItsEightHoursPass()
    {
        // The first step was watched 3 hours before this start: locked, the second one watchable.
        Support.FreshSave();
        PlayerPrefs.SetInt("adsbtnstate1", (int)VideoAdsBtn.EState.TIME_LOCK);
        PlayerPrefs.SetString("adsbtntime1", System.DateTime.Now.AddHours(-3).ToString());
        PlayerPrefs.SetInt("adsbtnstate2", (int)VideoAdsBtn.EState.READY);
        VideoAdsBtn[] steps = LoadVideoButtons();

        Assert.Equal(VideoAdsBtn.EState.TIME_LOCK, steps[0].State);
        Assert.False(steps[0].m_button.interactable);
        Assert.Matches(@"^(5:00:00|4:59:5\d)$", steps[0].m_timer.text);
        Assert.Equal(VideoAdsBtn.EState.READY, steps[1].State);
        Assert.True(steps[1].m_button.interactable);

        // Watched 9 hours before: the first step is watchable again and the second one waits.
        PlayerPrefs.SetString("adsbtntime1", System.DateTime.Now.AddHours(-9).ToString());
        steps = LoadVideoButtons();

        Assert.Equal((int)VideoAdsBtn.EState.READY, PlayerPrefs.GetInt("adsbtnstate1", -1));
        Assert.True(steps[0].m_button.interactable);
        Assert.Equal((int)VideoAdsBtn.EState.WAIT, PlayerPrefs.GetInt("adsbtnstate2", -1));
        Assert.False(steps[1].m_button.interactable);
    }

    [Fact]
    public void BuyingCubesOpensTheMoneyPageWhoseStorelessPackBuysNothing()
    {
        // Only the parts of the tower menu that open the dialog; no frame runs (its Start and
        // Update need the whole screen).
        Support.FreshSave();
        LoadScene(() => { });
        Transform canvas = Play.Build.Canvas();
        scene_towerselector menu = new GameObject("menu").AddComponent<scene_towerselector>();
        menu.selectorui = Play.Build.Ui("selectorui", canvas).transform;
        menu.headerui = Play.Build.Ui("headerui", canvas).transform;
        GameObject dlgObject = Play.Build.Ui("buymoneyDlg", canvas);
        BuyCoinsDlg dlg = dlgObject.AddComponent<BuyCoinsDlg>();
        dlg.goldPage = Play.Build.Ui("goldPage", dlgObject.transform).transform;
        dlg.moneyPage = Play.Build.Ui("moneyPage", dlgObject.transform).transform;
        menu.buymoneyDlg = dlgObject.transform;
        dlgObject.SetActive(false);

        menu.OnPressShowBuyGoldCubesDlg();
        Assert.True(dlg.moneyPage.gameObject.activeSelf);
        Assert.False(dlg.goldPage.gameObject.activeSelf);

        int gold = wboglobal.GData.goldcube;
        dlg.OnPressBuyPack(IAP.Instance.GOLDS_PACK_SMALL);
        Assert.Equal(gold, wboglobal.GData.goldcube);
        Assert.True(dlgObject.activeSelf);
    }

    [Fact]
    public void LocalizedTextIsEnglishElseTheKey()
    {
        Assert.Equal("Flamer", LocalizedText.GetText("TOWER.NAME_2"));
        Assert.Equal("Frozen Fort", LocalizedText.GetText("DUNGEON.NAME_4"));
        Assert.Equal("TOWER.NAME_99", LocalizedText.GetText("TOWER.NAME_99"));
    }

    [Fact]
    public void BulletViewFollowsItsItem()
    {
        Support.FreshSave();
        LoadScene(() => { });
        GameObject go = new GameObject("bullet");
        // Added before its ObjectInPool: in the stand-in a sibling already destroyed with the
        // object is gone for OnDestroy, where Bullet.OnEnd reads it.
        LevelObjects.Bullet view = go.AddComponent<LevelObjects.Bullet>();
        go.AddComponent<ObjectInPool>();
        Engine.Step();

        Item item = new Item();
        item.Rotation = Mathf.PI / 2;
        view.AttachTo(item);
        Assert.Equal(90f, view.transform.rotation.eulerAngles.y, 3);

        item.Position = new Vector3(5, 0, 7);
        item.Moved(item, null);
        Assert.Equal(new Vector3(5, 0, 7), view.transform.position);
    }

    // ---------------------------------------------------------------- scenes and prefabs

    class Battle
    {
        public player player;
        public playerbase pbase;
        public Image bar;
        public GameObject btnBase;
        public GameObject homebase;
        public GameObject gameover;
        public BattleUi ui;
    }

    static RectTransform[] s_markers;
    static Transform s_hpBar;

    /// <summary>The minimap's markers and the boss HP bar, as the battle scene's prefabs.</summary>
    static void Prefabs()
    {
        if (s_hpBar != null)
            return;
        Engine.BuildingAssets = true;
        s_hpBar = Play.Build.Ui("hpbar", null).transform;
        Play.Build.Ui("slider", s_hpBar).AddComponent<Slider>();
        s_markers = new[] { "player", "enemy", "tower", "base" }
            .Select(n => (RectTransform)Play.Build.Picture(n, null).transform)
            .ToArray();
        Engine.BuildingAssets = false;
    }

    static void LoadScene(System.Action build)
    {
        Engine.RegisterScene("issue3", build);
        Support.Load("issue3");
    }

    /// <summary>
    /// A small battle with no waves: camera, game, the player's tank (44), the base with its
    /// trigger, and the battle UI with the base bar, the base button and the dialogs.
    /// </summary>
    static Battle LoadBattle(int baseHp = 100, Vector3? playerPosition = null, System.Action extra = null)
    {
        Support.FreshSave();
        wboglobal.GData.selectedDBID = 44;
        wboglobal.GData.selectedDungeonDBID = 2;
        Joystick.SetValue("move", Vector4.zero);
        Joystick.SetValue("attack", Vector4.zero);
        Prefabs();
        Battle b = new Battle();
        LoadScene(() =>
        {
            GameObject cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.transform.position = new Vector3(15, 30, 0);

            new GameObject("game").AddComponent<game>().botspawnpoints = new BotSpawnPoint[0];

            GameObject tank = new GameObject("player");
            tank.tag = "Player";
            tank.transform.position = playerPosition ?? Vector3.zero;
            tank.AddComponent<Rigidbody>();
            tank.AddComponent<AudioSource>();
            b.player = tank.AddComponent<player>();

            GameObject home = new GameObject("base");
            home.transform.position = BasePosition;
            BoxCollider area = home.AddComponent<BoxCollider>();
            area.isTrigger = true;
            area.center = new Vector3(0, 2, 0);
            area.size = new Vector3(10, 4, 10);
            b.pbase = home.AddComponent<playerbase>();
            b.pbase.hp = baseHp;

            Transform canvas = Play.Build.Canvas();
            b.ui = canvas.gameObject.AddComponent<BattleUi>();
            b.ui.hpBarsTransform = Play.Build.Ui("hpbars", canvas).transform;
            b.ui.hpBarPattern = s_hpBar;
            b.ui.hpBarBossPattern = s_hpBar;

            b.bar = Play.Build.Picture("basehp", canvas);
            b.bar.gameObject.AddComponent<basehp>().baseHPBar = b.bar;
            b.btnBase = Play.Build.Button("btnBase", canvas, b.ui.OnHomeBaseOpen).gameObject;
            b.btnBase.AddComponent<btnbase>();
            b.homebase = Play.Build.Ui("homebasedlg", canvas);
            b.homebase.AddComponent<homebasedlg>();
            b.gameover = Play.Build.Ui("gameoverdlg", canvas);
            b.gameover.AddComponent<gameoverdlg>();

            if (extra != null)
                extra();
        });
        return b;
    }

    /// <summary>An enemy of a wave row, made and set up as game.SpawnEnemy does.</summary>
    static enemy SpawnEnemy(int waveId, Vector3 position)
    {
        StaticData.waves row = StaticDb.Instance.waves[waveId];
        int vehicleId = row.vehicleid.Value;
        enemy e = Factory.Instance.InstanceObject("enemy", position).GetComponent<enemy>();
        e.FirstInit(vehicleId, Factory.Instance.InstanceTankView(vehicleId, e.transform));

        int hp = row.hardness.Value;
        int damage = row.damage.Value;
        int speed = (int)game.Lerp(7, 14, row.speed.Value / 100f);
        int cooldown = (int)game.Lerp(500, 1500, 1 - row.attackspeed.Value / 100f);
        e.RoleParams.AddRoleParam(EParamType.HP, "hp", hp, hp, hp);
        e.RoleParams.AddRoleParam(EParamType.MOVE_SPEED, "move_speed", speed, 100, speed);
        e.tankspeed = speed;
        e.RoleParams.AddRoleParam(EParamType.DAMAGE_MULT, "damage_mult", 100, 1000, 100);
        e.RoleParams.AddRoleParam(EParamType.DAMAGE, "damage", damage, 4000, damage);
        e.RoleParams.AddRoleParam(EParamType.ATTACK_COOLDOWN, "attack_cd", cooldown, 10000, cooldown);
        e.ChangeBaseWeapon(row.weaponid.Value);

        e.behaviorType = row.behavior.Value;
        e.isBoss = row.boss.Value == 1;
        e.reward_ingoldecube = row.oneenemy_reward_ingoldcube.Value;
        e.reward_insilvercoin = row.oneenemy_reward_insilvercoin.Value;
        e.reward_inenergy = row.energy_eachbot.Value;
        e.waveID = waveId;
        e.objTag = SO_TYPE.AI;
        e.ReRun();
        return e;
    }

    /// <summary>A bullet fired as BaseWeapon fires one, 4 units in front of the target, at it.</summary>
    static void Fire(int bulletId, tankobject owner, Component target)
    {
        Vector3 from = target.transform.position + new Vector3(0, 1, 4);
        simple_bullet bullet = Factory.Instance.InstanceBullet(bulletId, from).GetComponent<simple_bullet>();
        bullet.bulletID = bulletId;
        bullet.ownerCaster = owner;
        bullet.dir = Vector3.back;
    }

    /// <summary>Holds the move stick (screen x, y) for that long, then lets go.</summary>
    static void Drive(float x, float y, float seconds)
    {
        Joystick.SetValue("move", new Vector4(x, y, 0, 0));
        Engine.Run(seconds);
        Joystick.SetValue("move", Vector4.zero);
        Engine.Step();
    }

    /// <summary>The main menu's two chained rewarded-video buttons.</summary>
    static VideoAdsBtn[] LoadVideoButtons()
    {
        VideoAdsBtn[] steps = new VideoAdsBtn[2];
        LoadScene(() =>
        {
            Transform canvas = Play.Build.Canvas();
            for (int i = 0; i < 2; i++)
            {
                Button button = Play.Build.Button("videoads" + (i + 1), canvas, null);
                VideoAdsBtn step = button.gameObject.AddComponent<VideoAdsBtn>();
                step.m_stepId = i + 1;
                step.m_button = button;
                step.m_timer = Play.Build.Label("timer", button.transform);
                step.m_rewardCobe = Play.Build.Label("cubes", button.transform);
                step.m_rewardSilver = Play.Build.Label("silver", button.transform);
                step.m_addCubeForWatch = 2;
                step.m_addSilverForWatch = 50;
                steps[i] = step;
            }
            steps[0].m_nextStep = steps[1];
        });
        return steps;
    }
}
