/*
 * Runs an enemy tank in a wave-based battle and a UI label that shows how many enemies remain.
 * FirstInit attaches a tank model once, and ReRun resets the enemy for each spawn. Each frame,
 * Update places a boss HP bar and calls AiUpdate. AiUpdate picks a navigation destination by
 * behaviorType every 1.5 seconds, scans for targets every 0.5 seconds, turns the cannon and tries
 * to fire. When an "hp" change drops HP to zero, OnPropertyChanged pays rewards and calls Death.
 * Death updates the counters and raises E_ChangeEnemyCount, which enemyscount_update listens for
 * to refresh its text.
 */
using System;
using System.Linq;
using UI.Battle;
using UnityEngine;
using UnityEngine.UI;
using dorveno;

/// <summary>
/// Shows game.enemyCount as red rich text on the Text component of the same object. The label only
/// changes when E_ChangeEnemyCount fires, so it keeps its previous content until the first event.
/// </summary>
public class enemyscount_update : MonoBehaviour
{
    private Text m_tx;
    // Use this for initialization
    void Start ()
    {
        m_tx = this.GetComponent<Text>();

        // This subscription is paired with the removal in OnDestroy.
        Singleton<EventManager>.Instance.AddListener<E_ChangeEnemyCount>(OnChangeEnemyCount);
    }

    void OnDestroy()
    {
        // Skips unsubscribing when no manager instance is returned.
        if (Singleton<EventManager>.Instance != null)
        {
            Singleton<EventManager>.Instance.RemoveListener<E_ChangeEnemyCount>(OnChangeEnemyCount);
        }
    }

    void OnChangeEnemyCount (E_ChangeEnemyCount evt)
    {
        // The event's fields are not read here; the value shown comes from the static counter that
        // Death decrements before raising the event.
        m_tx.text = "<color=red>" + dorveno.game.enemyCount.ToString () +"</color>";
    }
}

namespace dorveno
{ 
// Controls a simple enemy AI
    public class enemy : tankobject
    {
        // Keeps track of how many enemies currently exist
        public static int Count = 0;
        public int vehicleID {get;set;}
        public int behaviorType { get; set; }
        /// <summary>
        /// These three rewards are paid when HP reaches zero, and are doubled while the player's
        /// tank has the DOUBLEMONEY effect.
        /// </summary>
        public int reward_ingoldecube { get; set; }
        public int reward_insilvercoin { get; set; }
        public int reward_inenergy { get; set; }
    // The distance the enemy can view
        public float viewField = 20f;

    // The amount of speed the enemy has to rotate
        const float rotationAmount = 1.5f;

        public float rDistance = 1f;
        public float rSpeed = 1f;

        /// <summary>
        /// Static, so every enemy overwrites it in FirstInit; it holds the local position of the
        /// most recently initialised enemy.
        /// </summary>
        public static Vector3 epositon {get;set;}
        /// <summary>
        /// Set once this enemy has died, so the HP handler pays rewards and calls Death only once
        /// per life; ReRun clears it.
        /// </summary>
        public bool isdeath { get; set; }
        public bool isBoss { get; set; }
        public int waveID { get; set; }

        /// <summary>
        /// delegates
        /// </summary>
        public System.Action<float> onChangeHP;
        public System.Action<Vector3> onChangePosition;

        /// <summary>
        /// effect prefabs.
        /// </summary>
        public Transform explosionEffect;

        /// <summary>
        /// audio files
        /// </summary>
        public AudioClip audioIdle;
        public AudioClip audioMove;
   
        public GameObject targetObject;
        private Slider m_HPBarSlider;
        private BattleUi m_bUI;
        private Camera m_camera;
        public Transform HPBar { get; set; }

        private Vector3 cannon_pos;
        private float cannon_recoildist;

        private AudioSource eaudio;

        /// <summary>
        /// AiUpdate returns at once while this is true; ReRun clears it.
        /// </summary>
        private bool die;
        /// <summary>
        /// Set when behavior 3 has claimed a bonus, which stops further bonus searches until ReRun
        /// clears it.
        /// </summary>
        private bool findbonus;
        /// <summary>
        /// Position stored on the previous AI update, used to estimate velocity for the tread
        /// animation.
        /// </summary>
        Vector3 m_vStartFrameRbPos;
        Vector3 m_vSpeed;
        int m_iPhysFrameId;
        int m_iCurrPhysFrameId;
        /// <summary>
        /// Time of the last target scan; scans run when more than 0.5 seconds have passed since it.
        /// </summary>
        float rayCheckTime;
        NavMeshAgent agent;
        /// <summary>
        /// Cached from game.pbase in FirstInit; every base-seeking branch sends the agent here.
        /// </summary>
        Vector3 basePosition;
        Transform m_destTarget;
        bool m_isflying;
        bool m_hasTarget;
        /// <summary>
        /// Grid written by fillNext.
        /// </summary>
        public int[,] playerFind;

        /// <summary>
        /// Adopts the model as a child and zeroes its transform. It moves the model's BoxCollider
        /// onto this object by copying it and then destroying the original. It puts every
        /// descendant not tagged FxTemporaire on the "enemy" layer, and caches the agent, the
        /// collider and the base position. ReRun and AiUpdate use tank, m_bc, agent and cannon_pos,
        /// so this must run first.
        /// </summary>
        public void FirstInit(int vehID, LevelObjects.TankView model)
        {
          this.tank = model;
          vehicleID = vehID;
          tank.transform.parent = this.transform;
          tank.transform.position = Vector3.zero;
          tank.transform.localPosition = Vector3.zero;
          tank.transform.localRotation = Quaternion.identity;
          cannon_pos = tank.m_cannon.localPosition;
          dorveno.game.CopyComponent(tank.GetComponent<BoxCollider>(), this.gameObject);
          // The copy must happen before this destroy, or there is nothing left to copy.
          Destroy(tank.GetComponent<BoxCollider>());
          int enemy_layer = LayerMask.NameToLayer("enemy");
          foreach (Transform t in this.gameObject.GetComponentsInChildren<Transform>())
          {
            if (!t.tag.Equals("FxTemporaire"))
            {
              t.gameObject.layer = enemy_layer;
            }
          }
         epositon = transform.localPosition;
         agent = this.GetComponent<NavMeshAgent>();
         m_bc = this.GetComponent<BoxCollider>();
         basePosition = game.pbase.transform.position;
        }

        /// <summary>
        /// Caches the audio source, the battle UI and the main camera. isBoss is forced false here,
        /// so it must be set after Awake and before ReRun for a boss HP bar to appear.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();



            eaudio = this.GetComponent<AudioSource> ();
            isBoss = false;
            m_bUI = GameObject.FindObjectOfType<BattleUi>();
            m_camera = Camera.main;
        }
        void OnDestroy(){
        }

        /// <summary>
        /// Writes val into a cell only if it still holds 0, then recurses into the four neighbours
        /// with val + 1. The bounds test accepts x equal to game.map.width and y equal to
        /// game.map.height, so playerFind must be at least (width + 1) by (height + 1).
        /// </summary>
        void fillNext(int x, int y, int val = 0)
        {
          if (x<0 || x > game.map.width || y < 0 || y > game.map.height)
          {
            return;
          }

          if (playerFind[x,y] == 0)
          {
            playerFind[x, y] = val;
          }
          fillNext(x + 1, y, val + 1);
          fillNext(x - 1, y, val + 1);
          fillNext(x, y + 1, val + 1);
          fillNext(x, y - 1, val + 1);

        }

        protected override void Start ()
        {
            base.Start();
        }

        /// <summary>
        /// Resets stats, transform, flags and navigation for a new spawn, then reactivates the
        /// object that Death deactivated.
        /// </summary>
        public void ReRun()
        {
            m_iPhysFrameId = 0;
            RoleParams.Revive();
            m_destTarget = null;
            tank.transform.position = Vector3.zero;
            tank.transform.localPosition = Vector3.zero;
            tank.transform.localRotation = Quaternion.identity;
            // A value of 1 sets m_isflying; any other value leaves it as it was.
            if (StaticDb.Instance.vehicle[vehicleID].isflying.Value == 1)
            {
                m_isflying = true;
            }
            if (m_isflying)
            {
              // A flying enemy gets a trigger collider and a taller agent lifted by the gap
              // between the agent height and the collider height. For example, a collider 2 units
              // tall gives a base offset of 8 - 2 = 6.
              m_bc.isTrigger = true;
              agent.height = 8;
              agent.baseOffset = agent.height - m_bc.bounds.size.y;
            }
            else
            {
              // A ground enemy gets a solid collider, an agent height of 3 and no offset.
              m_bc.isTrigger = false;
              agent.height = 3;
              agent.baseOffset = 0;
            }
            m_attackTarget = null;

            IsDestroyed = false;

            this.die = false;

            isdeath = false;

            // Count goes up at each (re)spawn and down at each Death, so it tracks enemies that
            // have not yet died, not objects that exist.
            Count++;

            findbonus = false;

            this.gameObject.SetActive(true); 
            agent.speed = RoleParams.GetVal(EParamType.MOVE_SPEED);
            // This starting destination lasts until AiUpdate's first path update replaces it by
            // behaviour.
            agent.destination = dorveno.game.Instance.getRandomNearbyPoint(transform.position);
            // With the default viewField of 20, the agent stops about 13.3 units away, inside the
            // 20-unit scan radius.
            agent.stoppingDistance = viewField/1.5f;
            // A bar is created only for bosses, and only when the UI provides both a container and
            // a bar pattern.
            if (isBoss && m_bUI.hpBarsTransform != null && m_bUI.hpBarBossPattern != null)
            {
                HPBar = Instantiate(m_bUI.hpBarBossPattern);

                // Passing false keeps the pattern's local layout instead of its world position.
                HPBar.SetParent(m_bUI.hpBarsTransform, false);

                m_HPBarSlider = HPBar.GetComponentInChildren<Slider>();

                m_HPBarSlider.value = 1f;

                HPBar.gameObject.SetActive(true);
            }
        }

        protected override void Update ()
        {
            if (HPBar != null)
            {
                // Projects the enemy into screen space and lifts the bar 50 pixels above it.
                Vector3 fHpPos = m_camera.WorldToScreenPoint(transform.position);

                fHpPos.y += 50;

                HPBar.position = fHpPos;
            }

            base.Update();
            AiUpdate ();
        }

        protected override void OnPropertyChanged(string strName)
        {
            base.OnPropertyChanged(strName);
            // Once dead, later property changes are ignored, so rewards are not paid twice.
            if (isdeath) return;
            if (strName.Equals("hp"))
            {
                Param param = RoleParams.GetParam(EParamType.HP);
                // The float cast makes the division real. For example, an HP of 30 with a revive
                // value of 120 gives 3000 / 120 / 100 = 0.25.
                float hpFraction = (float)param.m_iVal * 100 / param.m_iReviveValue/100;
                // Negative HP is clamped to an empty bar.
                hpFraction = hpFraction <= 0 ? 0 : hpFraction;
                if (m_HPBarSlider != null)
                {
                    m_HPBarSlider.value = hpFraction;
                }



                int hp = param.m_iVal;
                if ( hp <= 0)
                {
                        eaudio.Stop();
                  
                   // The explosion is placed just above ground level at the enemy's x and z,
                   // rotated 90 degrees about x.
                   LevelObjects.Factory.Instance.SpawnEffect(explosionEffect, new Vector3(transform.position.x, 0.1f, transform.position.z), Quaternion.Euler(90, 0f, 0f), 7f);

 if (game.mplayer.tankeffect == tankobject.Effects.DOUBLEMONEY)
                        {
                            dorveno.game.Instance.AddReward(reward_ingoldecube * 2, reward_insilvercoin * 2, reward_inenergy * 2);

                        }
                        else
                        {
                            dorveno.game.Instance.AddReward(reward_ingoldecube, reward_insilvercoin, reward_inenergy);

                        }
// This energy grant is separate from AddReward and is never doubled.
wboglobal.GData.AddEnergyCoins(reward_inenergy);
                        Death();
                        // Set after Death, which has already deactivated the object and
                        // decremented the counters.
                        isdeath = true;
                        if (HPBar != null)
                        {
                        Destroy(HPBar.gameObject);
                        }
                }
            }
            if (strName.Equals("move_speed"))
            {
                // A "move_speed" change copies tankspeed into the agent.
                GetComponent<NavMeshAgent>().speed = this.tankspeed;
            }
        }

        /// <summary>
        /// Drops experience when IsLucky returns true for the wave's drop chance, and decrements
        /// both counters before raising the event so listeners read the new value. The object is
        /// deactivated rather than destroyed, which lets ReRun reactivate it.
        /// </summary>
        void Death()
        {
            var isopendrop = wboglobal.GData.IsLucky(StaticDb.Instance.waves[waveID].dropexp_chance.Value);
            if (isopendrop)
            {
                // The drop is spawned at a fixed height of 0.6 below the enemy and given the
                // wave's drop count.
                var oexp = LevelObjects.Factory.Instance.InstanceDrop(0, new Vector3(this.transform.position.x, 0.6f, this.transform.position.z));
                oexp.Init(StaticDb.Instance.waves [waveID].dropexp_count.Value);
                
            }

            IsDestroyed = true;
            Count--;
            game.enemyCount--;
            Singleton<EventManager>.Instance.TriggerEvent(new E_ChangeEnemyCount());
            this.gameObject.SetActive (false);
        }


        protected void Rotate ()
        {
        }

        /// <summary>
        /// Does nothing while die is set. Each call estimates velocity, scrolls the tread texture,
        /// refreshes the path by behaviorType on a timer, rescans for targets, aims and fires the
        /// cannon, and eases the recoil back.
        /// </summary>
        void AiUpdate ()
        {
            if (die) return;
            agent.speed = tankspeed;
            m_iPhysFrameId++;
            Vector3 transformPosition = this.transform.position;
            // Velocity is the displacement since the stored position divided by the frame time.
            // For example, 0.5 units over 0.02 s gives 25 units per second.
            Vector3 distMove = transformPosition - m_vStartFrameRbPos;
            if (m_iPhysFrameId != m_iCurrPhysFrameId)
            {
                m_vStartFrameRbPos = transformPosition;
                m_vSpeed = distMove * 1 / Time.deltaTime;
                m_iCurrPhysFrameId = m_iPhysFrameId;
            }
          
            float fSpeedMag = m_vSpeed.magnitude;
            // Tread textures scroll by the distance moved this frame, forward or backward
            // depending on whether the velocity points along the tank's forward axis; speeds of
            // 0.1 or less leave them still.
            if (tank.m_bodyRenderer != null && fSpeedMag > 0.1f)
            {
                Material[] feMats = tank.m_bodyRenderer.materials;
                for (int i = 0; i < feMats.Length; i++)
                {
                    Vector2 fOffset = feMats[i].GetTextureOffset("_MainTex");
                    if (Vector3.Dot(m_vSpeed.normalized, tank.transform.forward) > 0f)
                    {
                        fOffset.y += fSpeedMag * Time.deltaTime;
                    }
                    else
                    {
                        fOffset.y -= fSpeedMag * Time.deltaTime;
                    }
                    feMats[i].SetTextureOffset("_MainTex", fOffset);
                }
            }

          // setPathTimer starts at 0, so the first call sets a path at once; after that paths
          // refresh every 1.5 seconds.
          if (setPathTimer <= Time.time)
            {
              setPathTimer = Time.time + 1.5f;
              if (behaviorType == 0)
              {
                agent.SetDestination(basePosition);
                agent.stoppingDistance = viewField / 1.5f;
              }
              else if (behaviorType == 1)
              {
                // Behavior 1 chases the nearest tower while any towers exist. A tower is only
                // chosen while m_destTarget is null, so an earlier target, including the player
                // transform set below, is kept.
                if (game.Instance.plTowers.Count > 0)
                {
                  if (m_destTarget == null)
                  {
                    // Aggregate keeps the closer of each pair; when the distances are equal it
                    // keeps t2.
                    m_destTarget = game.Instance.plTowers.Aggregate(
                          (tower t1, tower t2) => Vector3.Distance(transform.position, t1.transform.position) < Vector3.Distance(transform.position, t2.transform.position) ? t1 : t2).transform;
                    agent.SetDestination(m_destTarget.position);
                    agent.stoppingDistance = viewField / 1.5f;
                  }
                  
                } else
                {
                  // An invisible player is ignored, and the enemy heads for the base instead.
                  if (game.mplayer.invisible)
                  {
                    agent.SetDestination(basePosition);
                    agent.stoppingDistance = viewField / 1.5f;
                  }
                  else
                  {
                    m_destTarget = game.mplayer.transform;
                    agent.SetDestination(m_destTarget.position);
                    agent.stoppingDistance = viewField/1.5f;
                  }
                }
              }
              else if(behaviorType == 2)
                      {

                if (game.mplayer.invisible)
                {
                  agent.SetDestination(basePosition);
                  agent.stoppingDistance = viewField / 1.5f;
                } else
                {
                  m_destTarget = game.mplayer.transform;
                  agent.SetDestination(m_destTarget.position);
                  agent.stoppingDistance = viewField / 1.5f;
                }

              }else if (behaviorType == 3)
                     {
                  // Behavior 3 looks for the nearest bonus that is present and not yet claimed by
                  // another enemy, claims it, and drives right onto it with a 0.1 stopping
                  // distance.
                  if (!findbonus)
                  {
                      if (game.Instance.currbonuses != null)
              {
                        // 99999 is a starting distance that any reachable bonus beats.
                        float minDist = 99999;
                        Vector3 nearestPos = Vector3.zero;
                        bonus nearest = null;
                        for (int i = 0; i < game.Instance.currbonuses.Length; i++)
                        {
                            if (game.Instance.currbonuses[i].haveBonus && !game.Instance.currbonuses[i].notmyBonus)
                            {
                                var dist = (game.Instance.currbonuses[i].transform.position - this.transform.position).magnitude;
                                if (dist < minDist)
                                {
                                    minDist = dist;
                                    nearestPos = game.Instance.currbonuses[i].transform.position;
                                    nearest = game.Instance.currbonuses[i];
                                }
                            }
                        }
                        // Vector3.zero doubles as the not-found marker, so a bonus lying exactly
                        // at the origin counts as none. With no bonus found, the enemy switches to
                        // behavior 0 or 1.
                        if (nearestPos != Vector3.zero)
                        {
                          // Only the nearest bonus is marked as claimed, so other enemies skip it.
                          nearest.notmyBonus = true;
                          agent.destination = nearestPos;
                          agent.stoppingDistance = 0.1f;
                          findbonus = true;
                        } else
                        {
                            // The integer overload of Random.Range excludes its upper bound, so
                            // this yields 0 or 1.
                            behaviorType = UnityEngine.Random.Range(0, 2);
                        }
                    }
          }


            // The enemy counts as arrived when no path is still being computed, the remaining
            // distance is within the stopping distance, and it either has no path or has stopped.
            // It then switches to behavior 0 or 1, while findbonus stays set.
            if (findbonus)
            {
                          if (!agent.pathPending)
                          {
                              if (agent.remainingDistance <= agent.stoppingDistance)
                              {
                                  if (!agent.hasPath || Mathf.Approximately(agent.velocity.sqrMagnitude, 0f))
                                  {
                                      behaviorType = UnityEngine.Random.Range(0, 2);
                                  }
                              }
                          }
              }
              }
            else if (behaviorType == 4)
            {

              agent.SetDestination(basePosition);
              agent.stoppingDistance = viewField / 1.5f;

            }
          }


            // Every target is cleared first, so a target that left the sphere is dropped at the
            // next scan.
            if ((Time.time > rayCheckTime + 0.5f))
            {
                m_hasTarget = false;
                rayCheckTime = Time.time;
                Collider[] cols = Physics.OverlapSphere(transform.position, viewField);
                tower seenTower = null;
                player seenPlayer = null;
                playerbase seenBase = null;
                m_attackTarget = null;
                // Each kind keeps the first matching collider in the array's order, which is not
                // necessarily the nearest.
                foreach (Collider c in cols)
                {
                    if (seenTower == null)
                    {
                        seenTower = c.GetComponent<tower>();
                    }
                    if (seenPlayer == null)
                    {
                        seenPlayer = c.GetComponent<player>();
                    }
                    if (seenBase == null)
                    {
                        seenBase = c.GetComponent<playerbase>();
                    }
                }
                // Priorities are: 0 attacks only the base; 1 prefers tower, then player, then
                // base; 2 prefers player, then base; 3 prefers player, then tower, then base. Any
                // other behaviorType gets no target.
                if (behaviorType == 0)
                {
                    if (seenBase != null)
                    {
                        m_attackTarget = seenBase.transform;
                        m_hasTarget = true;
                    }
                }
                else if (behaviorType == 1)
                {
                    if (seenTower == null)
                    {
                        if (seenPlayer == null)
                        {
                            if (seenBase != null)
                            {
                                m_attackTarget = seenBase.transform;
                                m_hasTarget = true;
                            }
                        }
                        else
                        {
                            m_attackTarget = seenPlayer.transform;
                            m_hasTarget = true;
                        }
                    }
                    else
                    {
                        m_attackTarget = seenTower.transform;
                        m_hasTarget = true;
                    }
                }
                else if (behaviorType == 2)
                {
                    if (seenPlayer == null)
                    {
                        if (seenBase != null)
                        {
                            m_attackTarget = seenBase.transform;
                            m_hasTarget = true;
                        }
                    }
                    else
                    {
                        m_attackTarget = seenPlayer.transform;
                        m_hasTarget = true;
                    }
                }
                else if (behaviorType == 3)
                {
                    if (seenPlayer == null)
                    {
                        if (seenTower != null)
                        {
                            m_attackTarget = seenTower.transform;
                            m_hasTarget = true;
                        }
                        else if (seenBase != null)
                        {
                            m_attackTarget = seenBase.transform;
                            m_hasTarget = true;
                        }
                    }
                    else
                    {
                        m_attackTarget = seenPlayer.transform;
                        m_hasTarget = true;
                    }
                }
            }

            if (m_attackTarget != null)
            {
                m_toTarget = m_attackTarget.position - this.transform.position;
                if (m_hasTarget)
                {
                    // The cannon turns toward the target at 1.5 times the frame time. Without a
                    // target it returns to the body's forward direction at the faster rate of 5.
                    tank.m_cannon.rotation = Quaternion.Lerp(tank.m_cannon.rotation, Quaternion.LookRotation(m_toTarget.normalized), Time.deltaTime * rotationAmount);
                }
                else
                {
                    tank.m_cannon.rotation = Quaternion.Lerp(tank.m_cannon.rotation, Quaternion.LookRotation(tank.m_body.forward.normalized), Time.deltaTime * 5f);
                }
            }
            else
            {
                tank.m_cannon.rotation = Quaternion.Lerp(tank.m_cannon.rotation, Quaternion.LookRotation(tank.m_body.forward.normalized), Time.deltaTime * 5f);
            }

            if (m_hasTarget)
            {
                // When TryAttack reports a shot, the cannon is kicked back 0.5 units along its
                // forward axis.
                if (TryAttack(tank.m_bulletSpawn.position, tank.m_cannon.forward))
                {
                    cannon_recoildist = .5f;
                    tank.m_cannon.position -= tank.m_cannon.transform.forward * cannon_recoildist;
                }
            }

            if (tank.m_cannon.localPosition != cannon_pos)
            {
                // The recoil eases back toward the rest position saved in FirstInit at 6 times the
                // frame time per frame.
                tank.m_cannon.localPosition = Vector3.Lerp(tank.m_cannon.localPosition, cannon_pos, Time.deltaTime * 6f);
            }
        }
      Vector3 m_toTarget = Vector3.zero;
      /// <summary>
      /// Time of the next path refresh in AiUpdate.
      /// </summary>
      float setPathTimer;
      Transform m_attackTarget;
      /// <summary>
      /// The collider moved over from the model in FirstInit; ReRun toggles its trigger mode and
      /// reads its height.
      /// </summary>
      BoxCollider m_bc;
    }
}
