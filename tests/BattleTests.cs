/*
 * Plays dungeon 2 through typed commands, engine steps and direct edits of enemy and player stats,
 * then checks the game state, the save data in wboglobal.GData, UI text and Time.timeScale.
 * StartDungeon2 clears two static collections shared by the tests. Fight fills them while the
 * battle runs, and AllCameAt checks and empties them. A test that calls Fight or AllCameAt must
 * therefore start through StartDungeon2, or spawns left over from an earlier test would spoil its
 * counts. The other tests set up their own save and scene with Support.FreshSave, Support.Type and
 * Support.Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using dorveno;
using dorveno.bullets;
using dorveno.ui;
using LevelObjects;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The battle: dorveno.game with the scripts it joins, in play's "dungeon02" scene,
/// played through typed commands. Dungeon 2: wave 1 is three light enemies (60 hp, spawnlimit 2),
/// wave 2 two light ones and a boss; the start energy is 100 and the cannon tower costs 30.
/// </summary>
public class BattleTests
{
    /// <summary>
    /// Clears the spawn list and the seen set after the scene starts. Both are static and outlive a
    /// single test, so without this a wave's spawn count would include another test's enemies.
    /// </summary>
    static void StartDungeon2()
    {
        Support.StartDungeon2();
        s_spawns.Clear();
        s_seen.Clear();
    }

    /// <summary>
    /// GameObject.Find only returns active objects, so a missing or hidden name gives null here and
    /// a NullReferenceException on .transform.
    /// </summary>
    static Vector3 At(string name)
    {
        return GameObject.Find(name).transform.position;
    }

    /// <summary>
    /// Where each enemy first showed up, in the order Fight saw them; AllCameAt empties it.
    /// </summary>
    static readonly List<Vector3> s_spawns = new List<Vector3>();
    /// <summary>
    /// The enemies already recorded, so one that stays alive over many checks adds a single entry
    /// to s_spawns.
    /// </summary>
    static readonly HashSet<enemy> s_seen = new HashSet<enemy>();

    /// <summary>Runs the battle noting where each enemy comes in and, with kill, killing it there (as damage does).</summary>
    static bool Fight(float seconds, bool kill, Func<bool> done)
    {
        // The callback is Support.RunUntil's condition, and its bool is returned. The tests treat
        // true as done() having held within the time limit; with () => false the battle simply
        // runs the full time.
        return Support.RunUntil(() =>
        {
            // Dropping inactive enemies first means an enemy object that is later reactivated is
            // recorded again as a new arrival.
            s_seen.RemoveWhere(e => !e.gameObject.activeSelf);
            foreach (enemy e in Support.Alive())
            {
                // HashSet.Add is false for an enemy already in the set, so each arrival is
                // recorded once.
                if (s_seen.Add(e))
                    s_spawns.Add(e.transform.position);
                if (kill)
                {
                    // An HP of 0 is enough to end the enemy; the wave waits shown in the tests
                    // rely on it leaving Alive() and the enemy count dropping.
                    e.RoleParams.SetVal(EParamType.HP, 0);
                    // Forgetting it here lets the same object count as a fresh arrival if it comes
                    // back active.
                    s_seen.Remove(e);
                }
            }
            return done();
        }, seconds);
    }

    static void AllCameAt(params string[] points)
    {
        // Each recorded spawn must lie within 1 unit of one of the named points. An empty list
        // passes, so the tests check the count separately where it matters.
        Assert.All(s_spawns, p => Assert.Contains(points, n => Vector3.Distance(p, At(n)) < 1));
        // Cleared so the next wave's check sees only that wave's arrivals.
        s_spawns.Clear();
    }

    [Fact]
    public void WavesSpawnAtTheirPointsEndWithRewardsAndTheLastOneWinsTheDungeon()
    {
        StartDungeon2();
        Assert.True(beginwavedlg.isActive);
        Assert.Equal(100, wboglobal.GData.energycoin);

        // The first 4.5 s belong to the begin-wave dialog, with no enemy yet; the first one
        // appears within the next second.
        Engine.Run(4.5f);
        Assert.Empty(game.Instance.allenemys);
        Assert.True(Fight(1, false, () => game.Instance.allenemys.Count > 0));
        Assert.False(beginwavedlg.isActive);
        Assert.Equal(3, game.enemyCount);
        Assert.Equal("<color=red>3</color>", GameObject.Find("enemyCount").GetComponent<Text>().text);
        // Eight more seconds without killing still leave only two enemies up at once, the wave's
        // spawn limit.
        Fight(8, false, () => false);
        Assert.Equal(2, Support.Alive().Length);

        // Killing on sight until the wave counter reaches 2 brings in all three wave-1 enemies,
        // one after another.
        Assert.True(Fight(10, true, () => game.currentWave == 2));
        Assert.Equal(3, s_spawns.Count);
        AllCameAt("botSpawnA", "botSpawnB");
        Assert.Equal(2, game.Instance.allenemys.Count);
        Assert.True(endwavedlg.isActive);
        // Each kill pays 5 silver and 5 energy, as the single-kill test shows. With 200 silver and
        // 100 energy at the start, the wave end adds 30 silver and 20 energy, giving 245 and 135.
        Assert.Equal(200 + 30 + 3 * 5, wboglobal.GData.silvercoin);
        Assert.Equal(100 + 3 * 5 + 20, wboglobal.GData.energycoin);

        // Wave 2 counts three: two light enemies and the boss.
        Assert.True(Support.RunUntil(() => game.enemyCount == 3, 11));
        Assert.False(endwavedlg.isActive);
        // The per-wave silver tally starts again at 0 when the new wave begins.
        Assert.Equal(0, game.Instance.reward_insilvercoin);
        // One step lets the boss's HP bar be created before it is looked up.
        Engine.Step();
        Assert.NotNull(GameObject.Find("bossHpBar(Clone)"));
        Assert.True(Fight(15, true, () => game.currentWave == 3));
        AllCameAt("botSpawnA", "botSpawnC");
        // One more step lets the end-of-dungeon dialog appear.
        Engine.Step();

        Assert.True(endwavedlg.isActive);
        Assert.NotNull(GameObject.Find("dungeonSuccess"));
        Assert.Equal(1, wboglobal.GData.getDungeonWins(2));
        Assert.Contains(3, wboglobal.GData.avaliableDungeonsDBID);
        Assert.Equal(10 + 1 + 1 + 5, wboglobal.GData.goldcube);
        // 245 + 40 + 30 + 100 = 415 silver in all after the win.
        Assert.Equal(245 + 40 + 30 + 100, wboglobal.GData.silvercoin);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ADeadPlayerMayPayToContinueAndALostBaseEndsTheBattle()
    {
        StartDungeon2();
        Engine.Run(1);
        // Driving east for a second moves the tank away from playerSpawn, so the respawn check
        // after Continue shows a real move back.
        Support.Type("stick move 1 0");
        Engine.Run(1);
        Support.Type("stick move off");
        Engine.Run(0.1f);

        // Damage past the HP leaves the share below 0; the bar shows it as empty.
        game.mplayer.RoleParams.SetVal(EParamType.HP, -2);
        Engine.Step();
        Assert.Equal(0f, GameObject.Find("playerHpFill").GetComponent<Image>().fillAmount);
        Assert.True(game.playerdie);
        Assert.False(game.mplayer.gameObject.activeSelf);
        Assert.True(endgamedlg.isActive);
        // The end-game dialog brings time to 0 within 3 s, not on the frame of death.
        Assert.True(Support.RunUntil(() => Time.timeScale == 0, 3));
        Assert.Equal("5", GameObject.Find("continueGoldPrice").transform.Find("Text").GetComponent<Text>().text);

        // Continue puts the player back at playerSpawn with 100 HP, restarts time and costs the 5
        // gold shown on the button: 10 - 5 = 5 left.
        Support.Type("press btnContinue");
        Assert.False(endgamedlg.isActive);
        Assert.False(game.playerdie);
        Assert.True(game.mplayer.gameObject.activeSelf);
        Assert.Equal(At("playerSpawn"), game.mplayer.transform.position);
        Assert.Equal(100, game.mplayer.RoleParams.GetVal(EParamType.HP));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(10 - 5, wboglobal.GData.goldcube);

        Assert.True(Support.RunUntil(() => Support.Alive().Length > 0, 10));
        // Losing the base opens the game-over dialog at once, with no step in between.
        game.pbase.RoleParams.SetVal(EParamType.HP, 0);
        Assert.True(gameoverdlg.isActive);
        Assert.Equal(0f, GameObject.Find("baseHpFill").GetComponent<Image>().fillAmount);
        // The battle stops behind the dialog: nothing moves until Exit leaves with time running.
        Assert.Equal(0f, Time.timeScale);
        Vector3 at = Support.Alive()[0].transform.position;
        Engine.Run(1);
        Assert.Equal(at, Support.Alive()[0].transform.position);
        Support.Type("press gameOverExit");
        // A step lets the selectcharacter scene finish loading before its name is read.
        Engine.Step();
        Assert.Equal("selectcharacter", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ThePlayersTurretShootsEnemyAfterEnemy()
    {
        Support.FreshSave();
        // Tank 50 has to be in the owned list before "choose tank 50" can pick it.
        wboglobal.GData.avaliableTanksDBID.Add(50);
        Support.Type("choose tank 50");
        Support.Type("choose dungeon 2");
        Support.Load("dungeon02");
        // Tank 50's special weapon places a turret where the tank stands, here 10 units east of its spawn.
        Support.Type("stick move 1 0");
        Engine.Run(1);
        Support.Type("stick move off");
        Support.Type("press btnSpecFire");
        Assert.True(Support.RunUntil(() => GameObject.Find("turret(Clone)") != null, 1));
        Vector3 t = GameObject.Find("turret(Clone)").transform.position;
        // It spins looking for a target, but not while the big map pauses the game.
        Transform head = GameObject.Find("turretHead").transform;
        Quaternion r = head.rotation;
        // The first press opens the big map and pauses; the press after the 1 s check closes it
        // again so the turret can work.
        Support.Type("press minimap");
        Engine.Run(1);
        Assert.True(Quaternion.Angle(r, head.rotation) < 0.1f);
        Support.Type("press minimap");

        // Wave 1 drives at the base, into the turret's range. Of its last two, once the turret kills
        // one, the other stands across the turret from the wreck: the turret turns to it and kills it.
        Assert.True(Support.RunUntil(() => game.enemyCount == 2 && Support.Alive().Length == 2, 60));
        enemy[] lastTwo = Support.Alive();
        Assert.True(Support.RunUntil(() => game.enemyCount == 1, 30));
        // Single throws unless exactly one of the pair has gone inactive, so this also checks that
        // the turret's kill took only one.
        enemy wreck = lastTwo.Single(e => !e.gameObject.activeSelf);
        // The survivor is mirrored through the turret at 2t - wreck. For example, a turret at
        // (10,0,0) and a wreck at (14,0,2) put it at (6,0,-2), behind the turret, which must turn
        // round to hit it.
        lastTwo.Single(e => e.gameObject.activeSelf).transform.position = t - (wreck.transform.position - t);
        Assert.True(Support.RunUntil(() => game.enemyCount == 0, 20));
    }

    [Fact]
    public void ATowersFreezeStopsAnEnemyAndItsSlowHalvesItAndTheSpecialWeaponHidesThePlayer()
    {
        Support.FreshSave();
        foreach (int id in new[] { 5, 6 })
        {
            // Towers 5 and 6 are owned and packed after the starting tower, so they fill the
            // second and third cards.
            wboglobal.GData.avaliableTowersDBID.Add(id);
            wboglobal.GData.AddTowerToPack(id);
        }
        Support.Type("choose tank 44");
        Support.Type("choose dungeon 2");
        Support.Load("dungeon02");

        // Tank 44's special weapon makes the player invisible for the interactor's time.
        Support.Type("press btnSpecFire");
        Assert.True(Support.RunUntil(() => game.mplayer.invisible, 1));
        // The wait is capped at interactor 8's max_time plus a second of slack.
        Assert.True(Support.RunUntil(() => !game.mplayer.invisible, StaticDb.Instance.interactor[8].max_time.Value + 1));

        // The freezer (second card) and the slower (third) on wave 1's way.
        Support.Type("press card(Clone)#2");
        Support.Type("drag tower_container(Clone) world 480 512");
        Support.Type("press btnTowerOk");
        Support.Type("press card(Clone)#3");
        Support.Type("drag tower_container(Clone) world 480 488");
        Support.Type("press btnTowerOk");
        Assert.Equal(2, game.Instance.plTowers.Count);

        enemy frozen = null;
        // The assignment inside the lambda keeps the first enemy found with tankspeed 0, which
        // stands for frozen.
        Assert.True(Support.RunUntil(() => (frozen = Support.Alive().FirstOrDefault(e => e.tankspeed == 0)) != null, 20));
        // Frozen, it neither drives nor fires until the freeze ends.
        Vector3 at = frozen.transform.position;
        Engine.Run(1.5f);
        Assert.Equal(at, frozen.transform.position);
        Assert.True(frozen.CurrWeapon.IsInCooldown());
        // The revive value of MOVE_SPEED is taken as the full speed.
        float full = frozen.RoleParams.GetParam(EParamType.MOVE_SPEED).m_iReviveValue;
        // The slowed speed is compared after an int cast, so an odd full speed such as 15 expects
        // 7.
        Assert.True(Support.RunUntil(() => Support.Alive().Any(e => e.tankspeed == (int)(full / 2)), 20));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ThePlayersShotsKillAnEnemyForItsRewardAndAPlacedTowerShootsToo()
    {
        StartDungeon2();
        // Six seconds of waiting bring wave 1 onto the field.
        Support.Type("wait 6");
        Assert.Equal(3, game.enemyCount);

        Support.Type("stick attack 0 1");
        // The first entry in allenemys is the target of the upward shots.
        enemy first = game.Instance.allenemys[0];
        Assert.True(Support.RunUntil(() => first.RoleParams.GetVal(EParamType.HP) < 60, 10));
        // The hit's ApplyDamage interactor hangs its view under the target until it expires (0.5 s).
        Assert.Single(first.GetComponentsInChildren<InteractorView>());
        Assert.NotNull(GameObject.Find("firedownexplosion(Clone)"));
        Engine.Run(0.6f);
        Assert.Empty(first.GetComponentsInChildren<InteractorView>());
        // Setting 20 HP lets the next 20-damage shot (see the x2 test) finish the enemy.
        first.RoleParams.SetVal(EParamType.HP, 20);
        Assert.True(Support.RunUntil(() => !first.gameObject.activeSelf, 3));
        Assert.Equal(5, game.Instance.reward_insilvercoin);
        Assert.Equal(105, wboglobal.GData.energycoin);
        Support.Type("stick attack off");

        Support.Type("press card(Clone)");
        Assert.Equal(game.GameMode.TowerSetup, game.Instance.gameMode);
        // Tower setup pauses the game until OK or Cancel.
        Assert.Equal(0f, Time.timeScale);
        Support.Type("drag tower_container(Clone) world 480 512");
        Support.Type("press btnTowerOk");
        Assert.Equal(game.GameMode.Normal, game.Instance.gameMode);
        Assert.Equal(1f, Time.timeScale);
        // The tower's 30 energy comes off the 105 left after the kill.
        Assert.Equal(105 - 30, wboglobal.GData.energycoin);
        tower t = Assert.Single(game.Instance.plTowers);
        // The tower stands on the dragged world point, at height 0.
        Assert.True(Vector3.Distance(new Vector3(480, 0, 512), t.transform.position) < 0.01f);

        // The player holds fire now: a drop in an enemy's hp is the tower's doing.
        Dictionary<enemy, int> hp = game.Instance.allenemys.ToDictionary(e => e, e => e.gameObject.activeSelf ? e.RoleParams.GetVal(EParamType.HP) : 60);
        // The bullet's ownerCaster proves that the tower itself fired.
        Assert.True(Support.RunUntil(() => Engine.FindAll<simple_bullet>().Any(b => b.ownerCaster == t), 5));
        // Enemies that spawned after the snapshot are measured against 60.
        Assert.True(Support.RunUntil(() => Support.Alive().Any(e => e.RoleParams.GetVal(EParamType.HP) < (hp.ContainsKey(e) ? hp[e] : 60)), 5));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TowersGoOnlyWhereNothingStandsAndATappedTowerUpgrades()
    {
        Support.FreshSave();
        wboglobal.GData.avaliableTowersDBID.Add(2);
        wboglobal.GData.AddTowerToPack(2);
        Support.Type("choose tank 44");
        Support.Type("choose dungeon 2");
        Support.Load("dungeon02");
        // Pressed right after loading, the card does not enter tower setup. After the 6 s wait
        // below, the same press does.
        Support.Type("press card(Clone)");
        Assert.Equal(game.GameMode.Normal, game.Instance.gameMode);

        Support.Type("wait 6");
        Support.Type("press card(Clone)");
        // Something stands at (500, 500), so OK stays disabled there.
        Support.Type("drag tower_container(Clone) world 500 500");
        Assert.False(GameObject.Find("btnTowerOk").GetComponent<Button>().interactable);
        Support.Type("press btnTowerCancel");
        Assert.Empty(game.Instance.plTowers);
        Assert.Equal(1f, Time.timeScale);
        // Cancelling costs nothing: energy stays at the starting 100.
        Assert.Equal(100, wboglobal.GData.energycoin);

        Support.Type("press card(Clone)");
        Support.Type("drag tower_container(Clone) world 480 512");
        Support.Type("press btnTowerOk");
        Support.Type("tap tower_1(Clone)");
        Assert.Equal(game.GameMode.TowerUpgrade, game.Instance.gameMode);
        // The first upgrade costs 50 silver, paid out of the 200 at the start.
        Assert.Equal("50", GameObject.Find("upgradePrice").GetComponent<Text>().text);
        Support.Type("press btnTowerUpgrade");
        Assert.Equal(1, game.Instance.plTowers[0].upgradeLevel);
        Assert.Equal(200 - 50, wboglobal.GData.silvercoin);
        Assert.Equal(game.GameMode.Normal, game.Instance.gameMode);

        // At its top level tower 1 shows its own repair price, not that of tower 2 shown before.
        Support.Type("tap tower_1(Clone)");
        // A second upgrade takes tower 1 to its top level, where its dialog offers a repair
        // instead.
        Support.Type("press btnTowerUpgrade");
        Support.Type("press card(Clone)#2");
        Support.Type("drag tower_container(Clone) world 480 488");
        Support.Type("press btnTowerOk");
        // Opening tower 2's dialog and closing it through the background loads its prices into the
        // shared panel before tower 1 is tapped again.
        Support.Type("tap tower_2(Clone)");
        Support.Type("press towerCancelBg");
        Support.Type("tap tower_1(Clone)");
        Assert.Equal("20", GameObject.Find("repairPrice").GetComponent<Text>().text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DrivingOverABonusGivesItsWeaponForTheAltFireButton()
    {
        StartDungeon2();
        // At 40 HP the pickup's 50 HP heal is visible, since the result of 90 is checked exactly.
        game.mplayer.RoleParams.SetVal(EParamType.HP, 40);
        // bonusHp, 12 units south and 10 west of the spawn, always grows the "hp" pickup.
        Support.Type("stick move -1 0");
        Engine.Run(1.2f);
        Support.Type("stick move 0 1");
        Engine.Run(1);
        Support.Type("stick move off");
        Assert.Equal("alt_add_hp", StaticDb.Instance.weapon[game.mplayer.AltWeapon.Id].name.Value);
        // Taking the pickup empties its slot.
        Assert.False(game.Instance.currbonuses[0].haveBonus);

        Support.Type("press btnAltFire");
        Engine.Run(0.1f);
        Assert.Equal(40 + 50, game.mplayer.RoleParams.GetVal(EParamType.HP));
        // The pickup's weapon is used up by a single alt fire.
        Assert.Null(game.mplayer.AltWeapon);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheX2PickupDoublesThePlayersHits()
    {
        StartDungeon2();
        Support.Type("wait 6");
        enemy first = game.Instance.allenemys[0];
        Support.Type("stick attack 0 1");
        Assert.True(Support.RunUntil(() => first.RoleParams.GetVal(EParamType.HP) < 60, 10));
        Support.Type("stick attack off");
        // One plain hit takes 20 off the enemy's 60 HP.
        int plain = 60 - first.RoleParams.GetVal(EParamType.HP);
        Assert.Equal(20, plain);

        first.RoleParams.SetVal(EParamType.HP, 60);
        // Equips the damage-multiplier pickup directly instead of driving to a bonus, looking its
        // weapon id up by name.
        Assert.True(game.mplayer.TryPickUpWeapon(StaticData.Bonuses.BonusDb.getByWeaponName("alt_add_damage_mult").m_recordWeapon.id.Value));
        Support.Type("press btnAltFire");
        // Half a second lets the multiplier take effect before the shooting starts again.
        Engine.Run(0.5f);
        Support.Type("stick attack 0 1");
        Assert.True(Support.RunUntil(() => first.RoleParams.GetVal(EParamType.HP) < 60, 10));
        // RunUntil stops at the first drop, so this is one doubled hit: 60 - 40 = 20.
        Assert.Equal(60 - 2 * plain, first.RoleParams.GetVal(EParamType.HP));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ARegrowingBonusRollsEveryType()
    {
        StartDungeon2();
        // A fixedBonusId of -1 marks the bonus that rolls a random type; its cooldown is zeroed so
        // it regrows at once.
        bonus b = game.Instance.currbonuses.First(x => x.fixedBonusId == -1);
        b.cooldown = 0;
        HashSet<string> rolled = new HashSet<string>();
        // Taken as soon as it grows: the next frame grows a new one.
        Support.RunUntil(() =>
        {
            if (b.haveBonus)
                rolled.Add(b.m_types.Single(t => t.gameObject.activeSelf).name);
            b.haveBonus = false;
            return rolled.Count == b.m_types.Length;
        }, 30);
        // Checked again because RunUntil's own result is not asserted here.
        Assert.Equal(b.m_types.Length, rolled.Count);
    }

    [Fact]
    public void TheMinimapAndItsMarksComeBackInPlaceAfterTheBigMap()
    {
        StartDungeon2();
        // A second of play lets the player's marker be placed on the minimap.
        Engine.Run(1);
        Transform marker = GameObject.Find("markerPlayer(Clone)").transform;
        Vector3 small = marker.position;
        Assert.InRange(small.y, 0, Screen.height);

        Support.Type("press minimap");
        Assert.Equal(0f, Time.timeScale);
        // The big map doubles the small one around the screen's centre, where the base stands.
        Assert.Equal(new Vector3(640, 364, 0), marker.position);
        // Nor does the cannon turn to the stick while the game is paused.
        Transform cannon = game.mplayer.View.m_cannon;
        Quaternion aim = cannon.rotation;
        Support.Type("stick attack 0 1");
        Engine.Run(0.5f);
        Support.Type("stick attack off");
        Assert.True(Quaternion.Angle(aim, cannon.rotation) < 0.1f);
        Support.Type("press minimap");

        Assert.Equal(1f, Time.timeScale);
        // Closing the big map restores the marker's exact earlier position and the time scale.
        Assert.Equal(small, marker.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void APressedButtonHoldsTheCardHintUntilTheFieldIsTapped()
    {
        StartDungeon2();
        // The hint finger sits under the first tower card.
        Transform finger = GameObject.Find("towerCards").transform.GetChild(0).Find("helpFinger");
        Support.Type("press btnAltFire");
        // Eleven seconds after a button press the hint is still hidden.
        Engine.Run(11);
        Assert.False(finger.gameObject.activeSelf);

        // A tap on the field at (640, 400) lets the hint come back within the next 11 s.
        Support.Type("tap 640 400");
        Engine.Run(11);

        Assert.True(finger.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ABattleStartedFromANewSaveIsRefusedWithTheWayToIt()
    {
        Support.FreshSave();
        // The fresh save is written out so that Play.Program.Main, started next, reads it.
        PlayerPrefs.Save();
        // Empty input gives Main no commands to read.
        Console.SetIn(new System.IO.StringReader(""));
        string output = Support.Printed(() =>
            Assert.Equal(1, Play.Program.Main(new[] { "dungeon02", Application.persistentDataPath })));
        // The printed refusal names the scene where the player has to go first.
        Assert.Contains("selecttowerset", output);
        Assert.Empty(Engine.Errors);
    }
}
