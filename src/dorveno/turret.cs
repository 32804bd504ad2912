/*
 * Runs a stationary turret with a limited lifetime that fires the main weapon it inherits. Awake
 * turns the inspector percentages hp, damage and attackspeed into HP, DAMAGE and ATTACK_COOLDOWN
 * role params. Each Update first checks the lifetime, then picks a target by tag. An AI turret
 * always aims at the player; a PLAYER turret searches the enemy list every half second within
 * viewField. With no target the turret spins; with one it turns toward it and fires when a ray
 * along the barrel meets a tankobject of another tag.
 */
using System;
using UnityEngine;
using LevelObjects;

namespace dorveno
{
    public class turret : tankobject
    {
        public Transform explosionEffect;
        public Transform m_bulletSpawn;
        public float viewField = 20f;
        private float searchtimer = 0;
        public Transform turretView;
        private Transform target;
        public float lifetime = 180f;
        public int hp = 95;
        public int damage = 50;
        public int attackspeed = 50;
        private float starttime;

        private Vector3 toTarget = Vector3.zero;

        private Vector3 vAngl = new Vector3();

        protected override void Awake()
        {
            base.Awake();
            // Percentages become fractions: hp 95 gives 0.95 and damage 50 gives 0.5. For the
            // cooldown the fraction is inverted, so attackspeed 50 gives 0.5 and a higher
            // attackspeed moves the value toward the 500 end.
            float fhp = hp/ 100f;
            int iHP = 0;
            iHP = (int)(game.Lerp(25, 200, fhp) * 1.5f);
            float fdmg = damage / 100f;
            int iDMG = (int)game.Lerp(0, 2000, fdmg);
            float attspd = 1f - (attackspeed / 100f);
            int iCooldown = (int)game.Lerp(500, 1500, attspd);
            RoleParams.AddRoleParam(EParamType.HP, "hp", iHP, iHP, iHP);
            RoleParams.AddRoleParam(EParamType.DAMAGE, "damage", iDMG, 4000, iDMG);
            RoleParams.AddRoleParam(EParamType.ATTACK_COOLDOWN, "attack_cd", iCooldown, 10000, iCooldown);
        }

        protected override void Start()
        {
            base.Start();
            starttime = Time.time;
            searchtimer = Time.time;
            // Idle spin rate, scaled by deltaTime in Update, so 120 degrees per second around Y.
            vAngl = new Vector3(0,120,0);
        }

        protected override void OnPropertyChanged(string strName)
        {
            if (strName.Equals("hp"))
            {
                Param param = RoleParams.GetParam(EParamType.HP);
                int ihp = param.m_iVal;
                // Deactivates first so the idle spin stops at once. The explosion is placed at
                // ground height 0.1, rotated 90 degrees about X.
                if (ihp <= 0)
                {
                    gameObject.SetActive(false);
                    Factory.Instance.SpawnEffect(explosionEffect, new Vector3(transform.position.x, 0.1f, transform.position.z), Quaternion.Euler(90, 0, 0), 7f);
                    Destroy(gameObject);
                }
            }
        }

        protected override void Update()
        {
            base.Update();
            // Destroy takes effect after the current frame, so the rest of this Update still runs
            // once.
            if(starttime + lifetime < Time.time)
            {
                Factory.Instance.SpawnEffect(explosionEffect, new Vector3(transform.position.x, 0.1f, transform.position.z), Quaternion.Euler(90, 0, 0), 7f);
                Destroy(gameObject);
            }
            // AI turrets aim at the player every frame, with no range or active check.
            if (objTag == SO_TYPE.AI)
            {
                target = game.mplayer.transform;
            }
            else if(objTag == SO_TYPE.PLAYER)
            {
                // Keeps the current target until it leaves viewField or is deactivated.
                if (target != null)
                {
                    toTarget = target.position - transform.position;
                    if (toTarget.magnitude > viewField || !target.gameObject.activeSelf)
                        target = null;
                }
                // The search runs at most every 0.5 s and takes the first active enemy in list
                // order within range, not the nearest. The timer is reset even when nothing is
                // found.
                if(target == null && searchtimer + 0.5f < Time.time)
                {
                    if(game.Instance.allenemys != null)
                    foreach(enemy e in game.Instance.allenemys)
                    {
                        if(e == null || !e.gameObject.activeSelf)
                            continue;
                        toTarget = e.transform.position - transform.position;
                        if (toTarget.magnitude <= viewField)
                        {
                            target = e.transform;
                            break;
                        }
                    }
                    searchtimer = Time.time;
                }
            }
            if(target == null)
            {
                if (gameObject.activeSelf)
                    turretView.localRotation = Quaternion.Euler(turretView.localRotation.eulerAngles + vAngl * Time.deltaTime);
                return;
            }
            toTarget = target.position - transform.position;
            // Lerp with deltaTime*5 eases the barrel toward the target instead of snapping to it.
            turretView.rotation = Quaternion.Lerp(turretView.rotation, Quaternion.LookRotation(toTarget.normalized), Time.deltaTime*5f);
            attackray = new Ray(m_bulletSpawn.position, turretView.forward);
            // Firing depends on what the barrel points at, within 1.5 times viewField, not on the
            // target itself. Any tankobject whose tag differs from this turret's counts, and the
            // turret's own tag never matches.
            Hits = Physics.RaycastAll(attackray, viewField*1.5f);
            if (Hits.Length > 0)
            {
                bool bHaveEnemy = false;
                foreach (RaycastHit h in Hits)
                {
                    tankobject hitTank = h.transform.GetComponent<tankobject>();
                    if (hitTank != null)
                    {
                        if (hitTank.objTag != objTag)
                        {
                            //not my army
                            bHaveEnemy = true;
                            break;
                        }
                    }
                }
                if(bHaveEnemy)
                if (TryAttack(m_bulletSpawn.position, turretView.forward))
                {
                }
            }
        }

        private Ray attackray;
        private RaycastHit[] Hits;

        /// <summary>
        /// Turrets keep the weapon they were built with.
        /// </summary>
        public override bool TryPickUpWeapon(int iWeaponId)
        {
            return false;
        }

    }
}
