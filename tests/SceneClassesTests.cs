using System.Collections.Generic;
using System.Linq;
using dorveno;
using dorveno.bullets;
using dorveno.ui;
using MMO.Client.Unity;
using UnityEngine;
using UnityEngine.UI;
using WBOffline.dialogs;
using Xunit;

/// <summary>
/// The project's own classes at work in play's scenes: role params and the property
/// store of sceneobject behind damage and slows, EventManager, the base, the experience drop, the
/// dialogs, the minimap marker and the rewarded-video chain.
/// </summary>
public class SceneClassesTests
{
    /// <summary>A bullet as a weapon fires one, started inside the target (which may be driving).</summary>
    static void Fire(int bulletId, tankobject owner, Component target)
    {
        simple_bullet bullet = LevelObjects.Factory.Instance.InstanceBullet(bulletId, target.transform.position + Vector3.up).GetComponent<simple_bullet>();
        bullet.bulletID = bulletId;
        bullet.ownerCaster = owner;
        bullet.dir = Vector3.back;
    }

    /// <summary>Wave 2's boss, left alone: the other enemies are killed where they come in (as damage does).</summary>
    static enemy Boss()
    {
        Support.StartDungeon2();
        Support.RunUntil(() =>
        {
            foreach (enemy e in Support.Alive().Where(e => !e.isBoss))
                e.RoleParams.SetVal(EParamType.HP, 0);
            return game.currentWave == 2 && game.enemyCount == 1;
        }, 40);
        return Support.Alive().Single();
    }

    // ---------------------------------------------------------------- damage and slows

    [Fact]
    public void PlayerBulletLowersBossHpAndItsBarButOwnSideBulletsPass()
    {
        enemy boss = Boss();
        Slider bar = boss.HPBar.GetComponentInChildren<Slider>();
        int hp = boss.RoleParams.GetVal(EParamType.HP);

        Fire(1, boss, boss);
        Engine.Run(0.3f);
        Assert.Equal(hp, boss.RoleParams.GetVal(EParamType.HP));
        Assert.Equal(1f, bar.value);

        Fire(1, game.mplayer, boss);
        Engine.Run(0.3f);
        // ApplyDamage: the player's damage (tank 44: 20) times power 10 / 10.
        int damage = game.mplayer.RoleParams.GetVal(EParamType.DAMAGE);
        Assert.Equal(hp - damage, boss.RoleParams.GetVal(EParamType.HP));
        Assert.Equal((hp - damage) / (float)hp, bar.value, 3);
    }

    [Fact]
    public void AHeroTowersBlastTakesOneHpFromTheBossAndHitsTheEnemyListedAfterIt()
    {
        // Wave 1's enemies die as they come, so one object serves them all: wave 2's second light
        // enemy is a new one, listed after the boss.
        Support.StartDungeon2();
        Assert.True(Support.RunUntil(() =>
        {
            if (game.currentWave == 1)
                foreach (enemy e in Support.Alive())
                    e.RoleParams.SetVal(EParamType.HP, 0);
            return Support.Alive().Length == 3;
        }, 40));
        enemy boss = Support.Alive().Single(e => e.isBoss);
        enemy last = game.Instance.allenemys.Last();
        Assert.False(last.isBoss);
        Support.Type("press card(Clone)");
        Support.Type("drag tower_container(Clone) world 480 512");
        Support.Type("press btnTowerOk");
        int hp = boss.RoleParams.GetVal(EParamType.HP);
        last.transform.position = boss.transform.position + new Vector3(0, 0, 2);

        // The airstrike's shell (radius 6, power 8) as the cannon tower's (damage 15).
        Fire(10, game.Instance.plTowers[0], boss);
        Engine.Run(0.3f);
        Assert.Equal(hp - 1, boss.RoleParams.GetVal(EParamType.HP));
        Assert.Equal(60 - 15 * 8 / 10, last.RoleParams.GetVal(EParamType.HP));
    }

    [Fact]
    public void ABulletWithoutAnAudioSourceBurstsOnTheGroundAndGoes()
    {
        Support.StartDungeon2();
        // The cannon's shell as a prefab without its sound.
        Engine.BuildingAssets = true;
        Transform prefab = Object.Instantiate(LevelObjects.Factory.Instance.m_bullets[1]);
        Engine.BuildingAssets = false;
        Object.Destroy(prefab.GetComponent<AudioSource>());
        Engine.Step();

        // Started just above the ground, beside the player.
        simple_bullet bullet = Object.Instantiate(prefab, game.mplayer.transform.position + new Vector3(0, 0.2f, 5), Quaternion.identity).GetComponent<simple_bullet>();
        bullet.ownerCaster = game.mplayer;
        bullet.dir = Vector3.back;
        Engine.Run(0.3f);
        Assert.Empty(Engine.Errors);
        Assert.NotNull(GameObject.Find("bullet_1_explosion(Clone)"));
        Assert.True(bullet == null);
    }

    [Fact]
    public void SlowAndFreezeChangeTankSpeedUntilTheyEnd()
    {
        Support.StartDungeon2();
        Support.Type("wait 6");
        enemy e = game.Instance.allenemys[0];
        float speed = e.tankspeed;

        // Slow (bullet 13, power 50) sets the speed to half the revive speed, truncated.
        Fire(13, game.mplayer, e);
        Engine.Run(0.3f);
        Assert.Equal((int)(speed - speed * 50 / 100f), e.tankspeed);
        Assert.Equal(e.tankspeed, e.GetComponent<NavMeshAgent>().speed);
        Engine.Run(StaticDb.Instance.interactor[9].max_time.Value);
        Assert.Equal(speed, e.tankspeed);

        Fire(11, game.mplayer, e);
        Engine.Run(0.3f);
        Assert.Equal(0f, e.tankspeed);
        // Nor does it fire: its weapon stays in cooldown while frozen.
        Engine.Run(1.5f);
        Assert.True(e.CurrWeapon.IsInCooldown());
        Engine.Run(StaticDb.Instance.interactor[7].max_time.Value - 1.5f);
        Assert.Equal(speed, e.tankspeed);
    }

    [Fact]
    public void ARenewedSlowEffectKeepsItsParticleAndTheNextEffectUndoesIt()
    {
        Support.StartDungeon2();
        Support.Type("wait 6");
        enemy e = game.Instance.allenemys[0];
        float speed = e.tankspeed;

        // The DOUBLESLOW an ENEMYSLOW owner's hits give, twice.
        e.AddEffect(tankobject.Effects.DOUBLESLOW, 2f);
        e.AddEffect(tankobject.Effects.DOUBLESLOW, 2f);
        Engine.Step();
        Assert.Equal(speed / 2, e.tankspeed);
        Assert.NotNull(e.transform.Find("sloweffect(Clone)"));

        e.AddEffect(tankobject.Effects.DOUBLEGUN, 1f);
        Assert.Equal(speed, e.tankspeed);
        Engine.Run(1.1f);
        Assert.Equal(tankobject.Effects.NULL, e.tankeffect);
        Assert.Equal(speed, e.tankspeed);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WeaponCooldownFollowsTheTanksAttackSpeedAndAwakeLogsNothing()
    {
        // The weapon is built in Awake, before the tank has ATTACK_COOLDOWN.
        Support.StartDungeon2();
        Support.Type("wait 6");
        enemy e = game.Instance.allenemys[0];

        // Wave 1: attackspeed 20 gives a cooldown of Lerp(500, 1500, 0.8) = 1300 per mille.
        Assert.Equal(1300, e.RoleParams.GetVal(EParamType.ATTACK_COOLDOWN));
        Assert.Equal(StaticDb.Instance.weapon[1].cooldown.Value * 1.3f, e.CurrWeapon.Cooldown, 4);
        Assert.DoesNotContain(Engine.Errors, err => err.Contains("GET PARAM"));
    }

    [Fact]
    public void SceneryCountsOneDamageFrameAHitAndNoneAtStart()
    {
        Support.StartDungeon2();
        destroyableobject barrel = GameObject.Find("barrel").GetComponent<destroyableobject>();
        Assert.Equal(3, barrel.hp);

        Fire(1, game.mplayer, barrel);
        Engine.Run(0.3f);

        Assert.Equal(2, barrel.hp);
        Assert.Equal(new[] { false, false, true }, barrel.m_hpFrames.Select(f => f.gameObject.activeSelf).ToArray());

        // Frames 1 and 0 (an empty slot: no frame shows), then the last hit puts the ruins in its
        // place and shots pass where it stood.
        barrel.m_hpFrames[0] = null;
        for (int i = 0; i < 3; i++)
        {
            Fire(1, game.mplayer, barrel);
            Engine.Run(0.3f);
        }
        Assert.False(barrel.gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("barrelRuins(Clone)"));
        Fire(1, game.mplayer, barrel);
        Engine.Run(0.3f);
        Assert.Equal(-1, barrel.hp);
        Assert.Empty(Engine.Errors);
    }

    // ---------------------------------------------------------------- the base

    [Fact]
    public void EnemyHitsShowOnTheBaseBarAndItsFallShowsGameOver()
    {
        Support.StartDungeon2();
        Image bar = GameObject.Find("baseHpFill").GetComponent<Image>();
        Fire(1, game.mplayer, game.pbase);
        Engine.Run(0.3f);
        Assert.Equal(1f, bar.fillAmount);

        // Out of the way of wave 1, which drives at the base and shoots it.
        Support.Type("stick move 1 0");
        Engine.Run(3);
        Support.Type("stick move off");
        Assert.True(Support.RunUntil(() => bar.fillAmount < 1, 30));
        int hit = StaticDb.Instance.waves[1].damage.Value;
        Assert.Equal((300 - hit) / 300f, bar.fillAmount, 4);
        Assert.False(gameoverdlg.isActive);

        // Less than one hit left: it goes below 0, shown as 0.
        game.pbase.RoleParams.SetVal(EParamType.HP, hit - 2);
        Assert.True(Support.RunUntil(() => gameoverdlg.isActive, 10));
        Assert.True(game.pbase.RoleParams.GetVal(EParamType.HP) < 0);
        Assert.Equal(0f, bar.fillAmount);
        Assert.NotNull(GameObject.Find("gameOverDlg"));
    }

    [Fact]
    public void BaseButtonFollowsTheTankAndOpensTheHomeBaseDialogWhichLeavesWithItsScene()
    {
        Support.StartDungeon2();
        EventManager events = Singleton<EventManager>.Instance;
        GameObject btnBase = GameObject.Find("btnBase");
        // The base is 10 units east of the spawn: screen down.
        Support.Type("stick move 0 -1");
        Engine.Run(0.6f);
        Support.Type("stick move 0 1");
        Engine.Run(1.5f);
        Support.Type("stick move off");
        Assert.False(btnBase.activeSelf);

        Support.Type("stick move 0 -1");
        Engine.Run(1.5f);
        Support.Type("stick move off");
        Assert.True(btnBase.activeSelf);

        Assert.False(homebasedlg.isActive);
        Support.Type("press btnBase");
        Assert.True(homebasedlg.isActive);
        Support.Type("press homeBaseClose");
        Assert.False(homebasedlg.isActive);

        Support.Type("press btnMenu");
        Support.Type("press menuExit");
        Singleton<EventManager>.Instance.TriggerEvent(new E_HideShowDlg_Homebase(true));
        Assert.Same(events, Singleton<EventManager>.Instance);
        Assert.Empty(Engine.Errors);
    }

    // ---------------------------------------------------------------- the drop

    [Fact]
    public void KilledEnemysDropPaysThePlayerOnceAndIsSaved()
    {
        // The boss always drops 3 experience.
        enemy boss = Boss();
        List<dropexp> before = Engine.FindAll<dropexp>().ToList();
        boss.RoleParams.SetVal(EParamType.HP, 0);
        dropexp drop = Engine.FindAll<dropexp>().Except(before).Single();
        Assert.Equal(0, game.expcount);

        // The tank has two colliders (root and model): both touch the drop in the same step.
        game.mplayer.transform.position = new Vector3(drop.transform.position.x, 0, drop.transform.position.z);
        Engine.Run(0.1f);

        int count = StaticDb.Instance.waves[boss.waveID].dropexp_count.Value;
        Assert.Equal(count, game.expcount);
        Assert.Equal(count, wboglobal.GData.expirience);
        Assert.Contains("<expirience>" + count + "</expirience>", PlayerPrefs.GetString("save", ""));
        Assert.True(drop == null);
    }

    // ---------------------------------------------------------------- events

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

    // ---------------------------------------------------------------- minimap

    [Fact]
    public void MinimapMarkerFollowsItsObject()
    {
        Support.StartDungeon2();
        Support.Type("wait 6");
        Transform layer = GameObject.Find("minimapMarks").transform;

        // The tower being placed stands on a container that carries the tower's mark.
        Support.Type("press card(Clone)");
        Transform marker = layer.GetChild(layer.childCount - 1);
        Assert.Equal("markerTower(Clone)", marker.name);
        Assert.Equal(Color.green, marker.GetComponent<Image>().color);

        // Cells of 10 units, 2 pixels each: x 485 is cell 48 (UI y -96), z 515 is cell 51 (UI x 102).
        Support.Type("drag tower_container(Clone) world 485 515");
        Engine.Step();
        Assert.Equal(new Vector3(102, -96, 0), marker.localPosition);

        // The container is destroyed, and its mark with it (at the end of a frame).
        Support.Type("press btnTowerCancel");
        Engine.Step();
        Assert.True(marker == null);

        Transform player = layer.Find("markerPlayer(Clone)");
        game.mplayer.RoleParams.SetVal(EParamType.HP, 0);
        Engine.Step();
        Assert.False(player.gameObject.activeSelf);
        Support.RunUntil(() => Time.timeScale == 0, 3);
        Support.Type("press btnContinue");
        Assert.True(player.gameObject.activeSelf);
    }

    // ---------------------------------------------------------------- menus

    [Fact]
    public void RewardedVideoLockCarriesOverARestartUntilItsEightHoursPass()
    {
        // The first start makes the save, which clears the prefs. The first step was watched 3 hours
        // before the next start: locked, the second one watchable.
        Support.FreshSave();
        Support.Load("selecttowerset");
        PlayerPrefs.SetInt("adsbtnstate1", (int)VideoAdsBtn.EState.TIME_LOCK);
        PlayerPrefs.SetString("adsbtntime1", System.DateTime.Now.AddHours(-3).ToString());
        PlayerPrefs.SetInt("adsbtnstate2", (int)VideoAdsBtn.EState.READY);
        VideoAdsBtn[] steps = OpenFreeMoney();

        Assert.Equal(VideoAdsBtn.EState.TIME_LOCK, steps[0].State);
        Assert.False(steps[0].m_button.interactable);
        Assert.Matches(@"^(5:00:00|4:59:5\d)$", steps[0].m_timer.text);
        Assert.Equal(VideoAdsBtn.EState.READY, steps[1].State);
        Assert.True(steps[1].m_button.interactable);

        // Watched 9 hours before: the first step is watchable again and the second one waits.
        PlayerPrefs.SetString("adsbtntime1", System.DateTime.Now.AddHours(-9).ToString());
        steps = OpenFreeMoney();

        Assert.Equal((int)VideoAdsBtn.EState.READY, PlayerPrefs.GetInt("adsbtnstate1", -1));
        Assert.True(steps[0].m_button.interactable);
        Assert.Equal((int)VideoAdsBtn.EState.WAIT, PlayerPrefs.GetInt("adsbtnstate2", -1));
        Assert.False(steps[1].m_button.interactable);
    }

    /// <summary>The tower menu's free-money dialog, opened: its chained video steps.</summary>
    static VideoAdsBtn[] OpenFreeMoney()
    {
        Support.Load("selecttowerset");
        Support.Type("press FreeMoney");
        return new[] { "WatchVideo1", "WatchVideo2" }.Select(n => GameObject.Find(n).GetComponent<VideoAdsBtn>()).ToArray();
    }

    [Fact]
    public void LocalizedTextIsEnglishUnderOtherLanguagesElseTheKey()
    {
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentUICulture;
        System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            Assert.Equal("Flamer", LocalizedText.GetText("TOWER.NAME_2"));
            Assert.Equal("TOWER.NAME_99", LocalizedText.GetText("TOWER.NAME_99"));
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void BulletViewFollowsItsItem()
    {
        // No scene of the game holds this view (it belongs to the network code): one is made in the battle.
        Support.StartDungeon2();
        GameObject go = new GameObject("bullet");
        // Bullet reads the ObjectInPool beside it in Start and OnDestroy.
        LevelObjects.Bullet view = go.AddComponent<LevelObjects.Bullet>();
        go.AddComponent<Utils.ObjectInPool>();
        Engine.Step();

        Item item = new Item();
        item.Rotation = Mathf.PI / 2;
        view.AttachTo(item);
        Assert.Equal(90f, view.transform.rotation.eulerAngles.y, 3);

        item.Position = new Vector3(5, 0, 7);
        item.Moved(item, null);
        Assert.Equal(new Vector3(5, 0, 7), view.transform.position);
    }
}
