/*
 * Runs one battle scene. Awake resets the static battle state and adds the scenery pool; Start
 * finds the player and base, seeds the battle's energy from the dungeon's start value, and
 * subscribes to their callbacks and to the wave events. A wave start picks the wave rows of the
 * current dungeon and number, sets enemyCount to their summed counts and runs one spawning
 * coroutine per row. CheckWaveEnd closes the wave only once every row has finished spawning and
 * enemyCount is zero. Update steps the registered interactors and removes ended ones together with
 * their views. Other scripts read and write the static fields, as dropexp adds to expcount.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LevelObjects;
using dorveno.Interactors;

namespace dorveno
{
    /// <summary>
    /// One per battle scene: spawns the waves, ends them when their last enemy dies, notices the
    /// death of the player and the loss of the base, and runs the bullets' interactors.
    /// </summary>
    public class game : MonoBehaviour
    {
        public enum GameMode
        {
            Normal,
            TowerSetup,
            TowerUpgrade,
            Training
        }

        /// <summary>
        /// The level grid: 100 x 100 cells of 10 units, as DestructibleEnvPoolObj lays it out.
        /// </summary>
        public class MapInfo
        {
            public int width = 100;
            public int height = 100;
            public int cellSize = 10;
        }

        /// <summary>
        /// Set in Awake, so it refers to the most recently awakened game.
        /// </summary>
        public static game Instance;
        public static MapInfo map = new MapInfo();
        public static player mplayer;
        public static playerbase pbase;
        public static Vector3 playerPosition;
        /// <summary>
        /// StartWave sets it to the wave's total. CheckWaveEnd ends the wave only once it is zero,
        /// so enemies leaving the battle must lower it.
        /// </summary>
        public static int enemyCount;
        /// <summary>
        /// Starts at 1 in Awake. CheckWaveEnd advances it, and the next StartWave reads it.
        /// </summary>
        public static int currentWave;
        public static int dungeonID;
        public static int expcount;
        public static bool playerdie;
        public static float playerHPprogress;

        /// <summary>
        /// Set by the scene: the player's spawn point, the bonuses and the enemies' spawn points.
        /// </summary>
        public Transform spawnpoint;
        public bonus[] currbonuses;
        public BotSpawnPoint[] botspawnpoints;

        public GameMode gameMode = GameMode.Normal;
        public System.Action OnGameModeChange_Event;
        public List<tower> plTowers = new List<tower>();
        public List<enemy> allenemys = new List<enemy>();

        /// <summary>
        /// Kill rewards of the current wave; endwavedlg pays and zeroes them.
        /// </summary>
        public int reward_ingoldcube;
        public int reward_insilvercoin;
        public int reward_inenergy;

        public DestructibleEnvPoolObj DestructibleEnvPool;
        public bool DestructibleEnvPoolObjReleased;

        private List<Interactor> m_interactors = new List<Interactor>();
        /// <summary>
        /// Wave rows still spawning.
        /// </summary>
        private int m_spawningRows;
        /// <summary>
        /// Cleared by CheckWaveEnd, so later enemy-count events cannot end the same wave twice.
        /// </summary>
        private bool m_waveRunning;
        /// <summary>
        /// The base keeps reporting HP shares below zero as damage continues; this flag makes the
        /// game-over handling run once.
        /// </summary>
        private bool m_baseLost;

        void Awake()
        {
            Instance = this;
            enemyCount = 0;
            currentWave = 1;
            expcount = 0;
            playerdie = false;
            playerHPprogress = 1;
            // Read here because Start uses it for the start energy and StartWave uses it to pick
            // wave rows.
            dungeonID = wboglobal.GData.selectedDungeonDBID;
            DestructibleEnvPool = gameObject.AddComponent<DestructibleEnvPoolObj>();
            DestructibleEnvPoolObjReleased = false;
        }

        void Start()
        {
            mplayer = FindObjectOfType<player>();
            pbase = FindObjectOfType<playerbase>();

            // Clearing before adding makes the battle start with exactly the dungeon's
            // startenergy, whatever was left before.
            wboglobal.GData.ClearEnergy();
            wboglobal.GData.AddEnergyCoins(StaticDb.Instance.dungeon[dungeonID].startenergy.Value);

            mplayer.onChangeHP += OnPlayerChangeHP;
            mplayer.onChangePosition += OnPlayerChangePosition;
            mplayer.onChangeMoveVector += OnPlayerChangeMoveVector;
            pbase.onChangeHP += OnBaseChangeHP;

            Singleton<EventManager>.Instance.AddListener<E_FirstWaveStart>(OnFirstWaveStart);
            Singleton<EventManager>.Instance.AddListener<E_WaveStart>(OnWaveStart);
            Singleton<EventManager>.Instance.AddListener<E_ChangeEnemyCount>(OnChangeEnemyCount);

            // Only shows the begin-wave dialog. No enemies spawn until E_FirstWaveStart arrives.
            Singleton<EventManager>.Instance.TriggerEvent(new E_HideShowDlg_Beginwave(true));
        }

        void OnDestroy()
        {
            // The pool goes with this object; DestructibleEnv.OnDestroy reads this during teardown.
            DestructibleEnvPoolObjReleased = true;
            if (Singleton<EventManager>.Instance != null)
            {
                Singleton<EventManager>.Instance.RemoveListener<E_FirstWaveStart>(OnFirstWaveStart);
                Singleton<EventManager>.Instance.RemoveListener<E_WaveStart>(OnWaveStart);
                Singleton<EventManager>.Instance.RemoveListener<E_ChangeEnemyCount>(OnChangeEnemyCount);
            }
        }

        void Update()
        {
            // Walks backward so RemoveAt does not shift an unvisited interactor into the slot just
            // handled.
            for (int i = m_interactors.Count - 1; i >= 0; i--)
            {
                Interactor it = m_interactors[i];
                it.Update();
                if (!it.IsEnd)
                    continue;

                // End runs while the interactor's targets are still listed in itobjs.
                it.End();
                m_interactors.RemoveAt(i);
                // Removes the views Factory.InstanceInteractor hung under the targets.
                foreach (sceneobject so in it.itobjs)
                {
                    if (so == null)
                        continue;
                    foreach (InteractorView view in so.GetComponentsInChildren<InteractorView>())
                    {
                        // Matching the id keeps the views of other interactors on the same target.
                        if (view.InstanceId == it.InstanceId)
                            Destroy(view.gameObject);
                    }
                }
            }
        }

        void OnPlayerChangeHP(float progress)
        {
            playerHPprogress = progress;
            if (progress <= 0)
            {
                playerdie = true;
                mplayer.gameObject.SetActive(false);
                Singleton<EventManager>.Instance.TriggerEvent(new E_HideShowDlg_Endgame(true));
            }
        }

        void OnPlayerChangePosition(Vector3 position)
        {
            playerPosition = position;
        }

        void OnPlayerChangeMoveVector(Vector3 move)
        {
            // Nothing in the battle uses it; player.FixedUpdate invokes it unchecked.
        }

        void OnBaseChangeHP(float progress)
        {
            if (progress <= 0 && !m_baseLost)
            {
                m_baseLost = true;
                // A zero time scale also stops the spawning, since WaitForSeconds uses scaled
                // time.
                Time.timeScale = 0;
                Singleton<EventManager>.Instance.TriggerEvent(new E_HideShowDlg_Gameover(true));
            }
        }

        void OnFirstWaveStart(E_FirstWaveStart evt)
        {
            StartWave();
        }

        void OnWaveStart(E_WaveStart evt)
        {
            StartWave();
        }

        void OnChangeEnemyCount(E_ChangeEnemyCount evt)
        {
            CheckWaveEnd();
        }

        void StartWave()
        {
            // Copied so the coroutines keep this wave's number after CheckWaveEnd increments
            // currentWave.
            int wave = currentWave;
            var rows = StaticDb.Instance.waves.Where(w => w.Value.dungeonid.Value == dungeonID && w.Value.number.Value == wave).ToList();
            m_waveRunning = true;
            // Two rows with counts 5 and 3 give m_spawningRows 2 and enemyCount 8. A wave number
            // with no rows gives 0 and 0.
            m_spawningRows = rows.Count;
            enemyCount = rows.Sum(w => w.Value.count.Value);
            // The game listens for this event too, so OnChangeEnemyCount calls CheckWaveEnd from
            // here.
            Singleton<EventManager>.Instance.TriggerEvent(new E_ChangeEnemyCount());
            foreach (var row in rows)
            {
                // The key of the waves table is the wave id that enemies are tagged with and
                // SpawnRow looks up.
                StartCoroutine(SpawnRow((int)row.Key, wave));
            }
        }

        /// <summary>
        /// Spawns the row's enemies one every spawntimer seconds, waiting while spawnlimit of
        /// them are alive.
        /// </summary>
        IEnumerator SpawnRow(int waveId, int wave)
        {
            StaticData.waves row = StaticDb.Instance.waves[waveId];
            // A spawn point with an empty allowedWaves list serves every wave.
            List<BotSpawnPoint> points = botspawnpoints.Where(p => p.allowedWaves.Count == 0 || p.allowedWaves.Contains(wave)).ToList();
            for (int i = 0; i < row.count.Value; i++)
            {
                // The first enemy spawns at once and the rest are spaced out: count 3 and
                // spawntimer 2 spawn at 0, 2 and 4 seconds, plus any limit wait.
                if (i > 0)
                    yield return new WaitForSeconds(row.spawntimer.Value);
                // A spawnlimit of 0 or less means no limit. Otherwise the row waits while that
                // many of its own active enemies are alive.
                while (row.spawnlimit.Value > 0 &&
                       allenemys.Count(e => e.waveID == waveId && e.gameObject.activeSelf) >= row.spawnlimit.Value)
                    yield return null;
                SpawnEnemy(row, waveId, points[Random.Range(0, points.Count)].transform.position);
            }
            // Finishing a row can end the wave if its enemies were already all killed.
            m_spawningRows--;
            CheckWaveEnd();
        }

        void SpawnEnemy(StaticData.waves row, int waveId, Vector3 pos)
        {
            int vehicleId = row.vehicleid.Value;
            // An inactive enemy of the same vehicle is reused before a new one is instantiated.
            enemy e = allenemys.FirstOrDefault(x => !x.gameObject.activeSelf && x.vehicleID == vehicleId);
            if (e == null)
            {
                e = Factory.Instance.InstanceObject("enemy", pos).GetComponent<enemy>();
                e.FirstInit(vehicleId, Factory.Instance.InstanceTankView(vehicleId, e.transform));
                allenemys.Add(e);
            }
            else
            {
                e.transform.position = pos;
                // Cleared so the AddRoleParam calls below start from an empty set, as on a fresh
                // enemy.
                e.RoleParams.Clear();
            }

            // Mapped as player.Start maps a vehicle's stats.
            int hp = row.hardness.Value;
            int damage = row.damage.Value;
            // The speed column is a percentage: 50 gives Lerp(7, 14, 0.5) = 10.5, truncated to 10.
            int speed = (int)Lerp(7, 14, row.speed.Value / 100f);
            // A higher attackspeed gives a shorter cooldown: 100 gives 500, 0 gives 1500, and 50
            // gives 1000.
            int cooldown = (int)Lerp(500, 1500, 1 - row.attackspeed.Value / 100f);
            e.RoleParams.AddRoleParam(EParamType.HP, "hp", hp, hp, hp);
            e.RoleParams.AddRoleParam(EParamType.MOVE_SPEED, "move_speed", speed, 100, speed);
            e.tankspeed = speed;
            e.RoleParams.AddRoleParam(EParamType.DAMAGE_MULT, "damage_mult", 100, 1000, 100);
            e.RoleParams.AddRoleParam(EParamType.DAMAGE, "damage", damage, 4000, damage);
            e.RoleParams.AddRoleParam(EParamType.ATTACK_COOLDOWN, "attack_cd", cooldown, 10000, cooldown);
            e.ChangeBaseWeapon(row.weaponid.Value);

            e.behaviorType = row.behavior.Value;
            // Only a column value of exactly 1 makes a boss.
            e.isBoss = row.boss.Value == 1;
            e.reward_ingoldecube = row.oneenemy_reward_ingoldcube.Value;
            e.reward_insilvercoin = row.oneenemy_reward_insilvercoin.Value;
            e.reward_inenergy = row.energy_eachbot.Value;
            // This tag is what SpawnRow counts against spawnlimit.
            e.waveID = waveId;
            e.objTag = SO_TYPE.AI;
            // Called last, after every param and field above is set.
            e.ReRun();
        }

        void CheckWaveEnd()
        {
            // The wave stays open while it has not started, any row is still spawning, or enemies
            // remain.
            if (!m_waveRunning || m_spawningRows > 0 || enemyCount > 0)
                return;
            m_waveRunning = false;
            // Incremented before the end-wave dialog, so the next E_WaveStart spawns the following
            // wave.
            currentWave++;
            Singleton<EventManager>.Instance.TriggerEvent(new E_HideShowDlg_Endwave(true));
        }

        public void AddInteractor(Interactor interactor)
        {
            // The interactor is started before it is queued, then Update steps it each frame until
            // IsEnd.
            interactor.Start();
            m_interactors.Add(interactor);
        }

        public void AddReward(int gold, int silver, int energy)
        {
            // The rewards accumulate over the wave until endwavedlg pays them.
            reward_ingoldcube += gold;
            reward_insilvercoin += silver;
            reward_inenergy += energy;
        }

        /// <summary>
        /// The number of distinct wave numbers of the dungeon.
        /// </summary>
        public int getWaveCount(int dungeonId)
        {
            // Rows numbered 1, 1, 2 and 3 count as 3 waves.
            return StaticDb.Instance.waves.Values.Where(w => w.dungeonid.Value == dungeonId).Select(w => w.number.Value).Distinct().Count();
        }

        /// <summary>
        /// A random ground point (y = 0) within 5 units of p.
        /// </summary>
        public Vector3 getRandomNearbyPoint(Vector3 p)
        {
            // insideUnitCircle has radius at most 1, so the offset is within 5 units. The y of p
            // is dropped.
            Vector2 offset = Random.insideUnitCircle * 5f;
            return new Vector3(p.x + offset.x, 0, p.z + offset.y);
        }

        /// <summary>
        /// The prices row whose itemname is name, or null.
        /// </summary>
        public static StaticData.prices getPriceByName(string name)
        {
            // When several rows share the name, the first in the table's enumeration order wins.
            return StaticDb.Instance.prices.Values.FirstOrDefault(p => p.itemname.Value == name);
        }

        /// <summary>
        /// Linear interpolation with no clamping, as player.Lerp.
        /// </summary>
        public static float Lerp(float fMin, float fMax, float fProgress)
        {
            // The result is not clamped: Lerp(7, 14, 1.5) = 17.5.
            return fMin + (fMax - fMin) * fProgress;
        }

        /// <summary>
        /// Adds a box collider to destination with the original's center, size and trigger flag;
        /// player and enemy move their model's collider onto their root this way.
        /// </summary>
        public static void CopyComponent(BoxCollider original, GameObject destination)
        {
            // The center is copied as-is, so it is taken in the destination's local space.
            BoxCollider copy = destination.AddComponent<BoxCollider>();
            copy.center = original.center;
            copy.size = original.size;
            copy.isTrigger = original.isTrigger;
        }
    }
}
