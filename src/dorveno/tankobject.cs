/*
 * Gives a tank three weapon slots (main, alternative and special) and at most one timed effect.
 * Awake builds the main weapon from the default id 1. Each Update replaces an empty main weapon
 * with a fresh default one, clears empty alt and special slots, and ends an expired effect.
 * AddEffect and OnPropertyChanged scale tankspeed by the current effect: halved for DOUBLESLOW,
 * doubled for DOUBLESPEED. Update later restores tankspeed from the MOVE_SPEED param. The attack
 * methods pass straight to the weapon in their slot.
 */
using System;
using UnityEngine;
using LevelObjects;
using System.Xml.Serialization;
namespace dorveno
{
    public class tankobject : sceneobject
    {
        /// <summary>
        /// Main slot. Awake fills it, and every later assignment in this class stores a new weapon,
        /// so it is only null before Awake.
        /// </summary>
        private weapon.BaseWeapon m_currWeapon = null;
        public int currUpgrade_HP { get; set; }
        public int currUpgrade_DAMAGE { get; set; }
        private weapon.BaseWeapon m_altWeapon = null;
        private weapon.BaseWeapon m_specWeapon = null;
        
        public TankView View { get { return tank;} }
        /// <summary>
        /// Only one effect is held at a time. Start resets it to NULL, and Update resets it when
        /// effecttime passes.
        /// </summary>
        public Effects tankeffect { get; private set; }
        public enum Effects
        {
            NULL = 0,
            DOUBLEGUN = 1,
            DOUBLESPEEDGUN = 2,
            DOUBLESPEED = 3,
            REVIVE = 4,
            DOUBLEMONEY = 5,
            ENEMYSLOW = 6,
            DOUBLESLOW = 7
        }

        private Transform effectParticle;
        protected TankView tank = null;
        /// <summary>
        /// Absolute Time.time at which the current effect ends. It is read only while tankeffect is
        /// not NULL.
        /// </summary>
        private float effecttime = 0f;
        /// <summary>
        /// Current move speed with the effect factor already applied.
        /// </summary>
        public float tankspeed = 0f;
        private float originaltankspeed = 0f;

        public weapon.BaseWeapon CurrWeapon { get { return m_currWeapon; } }
        public weapon.BaseWeapon AltWeapon { get { return m_altWeapon; } }
        public weapon.BaseWeapon SpecWeapon { get { return m_specWeapon; } }
        // ATTACK_COOLDOWN, per mille; 1000 until the param is added (the main weapon is built in Awake).
        // Freeze sets it to -1: no attack while frozen, so the cooldown never ends.
        public int AttackSpeed { get { try { int v = RoleParams.GetVal(EParamType.ATTACK_COOLDOWN); return v < 0 ? int.MaxValue : v; } catch { return 1000; } } }
        public void AnimateShoot()
        {

        }

        /// <summary>
        /// Id used to rebuild the main weapon when it runs dry. ChangeWeapon and ChangeBaseWeapon
        /// update it, but TryPickUpWeapon does not, so a picked-up main weapon reverts to this id
        /// once empty.
        /// </summary>
        private int m_defaultWeaponID;

        protected tankobject() : base()
        {
        }

        public void HideFromRadar(bool bHide)
        {

        }

        /// <summary>
        /// Reloads the speed from MOVE_SPEED, or uses 5 if the lookup throws, then reapplies the
        /// active factor. For example, a param of 8 under DOUBLESLOW gives 4, and under DOUBLESPEED
        /// gives 16.
        /// </summary>
        protected override void OnPropertyChanged(string strName)
        {
            if(strName.Equals("move_speed"))
            {
                try
                {
                    tankspeed = RoleParams.GetVal(EParamType.MOVE_SPEED);
                }
                catch
                {
                    tankspeed = 5;
                }
                if(tankeffect == Effects.DOUBLESLOW)
                {
                    tankspeed /= 2f;
                }
                if (tankeffect == Effects.DOUBLESPEED)
                {
                    tankspeed *= 2f;
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
            m_defaultWeaponID = 1;
            m_currWeapon = new weapon.BaseWeapon(m_defaultWeaponID, this, Time.time);
        }

        protected override void Start()
        {
            base.Start();
            tankeffect = Effects.NULL;
        }

        protected virtual void Update()
        {
            // Only the two speed effects have speed and a particle to undo. Any other effect
            // simply drops back to NULL here.
            if (tankeffect != Effects.NULL && effecttime < Time.time)
            {
                if(tankeffect == Effects.DOUBLESLOW)
                {
                    // refresh tankspeed
                    tankspeed = RoleParams.GetVal(EParamType.MOVE_SPEED);
                    // delete particle effect
                    GameObject.Destroy(effectParticle.gameObject);
                }
                if (tankeffect == Effects.DOUBLESPEED)
                {
                    tankspeed = RoleParams.GetVal(EParamType.MOVE_SPEED);
                    GameObject.Destroy(effectParticle.gameObject);
                }
                tankeffect = Effects.NULL;
            }
            if(m_altWeapon != null && !m_altWeapon.IsHaveBullets())
            {
                m_altWeapon = null;
            }
            // The main slot is never left empty: a new default-id weapon replaces it, created with
            // the current time.
            if (m_currWeapon != null && !m_currWeapon.IsHaveBullets())
            {
                m_currWeapon = new weapon.BaseWeapon(m_defaultWeaponID, this, Time.time);
            }
            if (m_specWeapon != null && !m_specWeapon.IsHaveBullets())
            {
                m_specWeapon = null;
            }
        }

        public bool TryAttack(Vector3 vSpawnPos, Vector3 vDir)
        {
            // There is no null check, so this relies on Awake having built the main weapon.
            return m_currWeapon.TryAttack(vSpawnPos, vDir);
        }

        public bool TryAttack(Vector3 vSpawnPos, Vector3 vDir, Vector3 vTarget)
        {
            return m_currWeapon.TryAttack(vSpawnPos, vDir, vTarget);
        }

        public bool TryAltAttack(Vector3 vSpawnPos, Vector3 vDir)
        {
            if (m_altWeapon != null)
                return m_altWeapon.TryAttack(vSpawnPos, vDir);
            return false;
        }

        public bool TrySpecAttack(Vector3 vSpawnPos, Vector3 vDir)
        {
            if (m_specWeapon != null)
                return m_specWeapon.TryAttack(vSpawnPos, vDir);
            return false;
        }

        /// <summary>
        /// The new weapon's own flags pick the slot. IsAlt is tested before isSpecial, so a weapon
        /// with both flags goes to the alt slot. The method returns true in every case.
        /// </summary>
        public virtual bool TryPickUpWeapon(int iWeaponId)
        {
            weapon.BaseWeapon newWeapon = new weapon.BaseWeapon(iWeaponId, this, Time.time);
            if (newWeapon.IsAlt)
            {
                m_altWeapon = newWeapon;
                return true;
            }
            else if(newWeapon.isSpecial)
            {
                m_specWeapon = newWeapon;
                return true;
            }
            else
            {
                m_currWeapon = newWeapon;
                return true;
            }
        }

        /// <summary>
        /// Works like TryPickUpWeapon, except that a main weapon also becomes the default. Refills
        /// after it runs dry therefore keep this id.
        /// </summary>
        public virtual bool ChangeWeapon(int iWeaponId)
        {
            weapon.BaseWeapon newWeapon = new weapon.BaseWeapon(iWeaponId, this, Time.time);
            if (newWeapon.IsAlt)
            {
                m_altWeapon = newWeapon;
                return true;
            }
            else if (newWeapon.isSpecial)
            {
                m_specWeapon = newWeapon;
                return true;
            }
            else
            {
                m_defaultWeaponID = iWeaponId;
                m_currWeapon = new weapon.BaseWeapon(m_defaultWeaponID, this, Time.time);
                return true;
            }
        }

        /// <summary>
        /// Ignores the alt and special flags: the weapon always goes into the main slot and becomes
        /// the default.
        /// </summary>
        public virtual bool ChangeBaseWeapon(int iWeaponId)
        {
            weapon.BaseWeapon newWeapon = new weapon.BaseWeapon(iWeaponId, this, Time.time);
            m_defaultWeaponID = iWeaponId;
            m_currWeapon = newWeapon;
            return true;
        }

        /// <summary>
        /// The particle of an effect other than the given one is destroyed first, even when the
        /// call then does nothing. With time of zero or less only REVIVE acts; it returns true.
        /// </summary>
        public bool AddEffect(Effects effect, float time = 0)
        {
            if(effectParticle != null && tankeffect != effect)
            {   //delete 
                GameObject.Destroy(effectParticle.gameObject);
            }
            if (time <= 0)
            {
                if (effect == Effects.REVIVE)
                {
                    RoleParams.Revive();
                    return true;
                }
                return false;
            }
            // Reapplying the same effect only extends its end time and keeps its particle, and
            // returns true, so the speed factor is not applied twice.
            effecttime = Time.time + time;
            if (tankeffect != Effects.NULL && tankeffect == effect)
                return true;
            // A new effect first undoes the speed factor of the one it replaces.
            if (tankeffect == Effects.DOUBLESLOW)
                tankspeed *= 2f;
            if (tankeffect == Effects.DOUBLESPEED)
                tankspeed /= 2f;
            tankeffect = effect;
            if(tankeffect != Effects.NULL && effect == Effects.DOUBLESLOW)
            {
                // The old factor was already undone above, so the factors never stack. For
                // example, at speed 6 with DOUBLESPEED active, tankspeed is 12;
                // AddEffect(DOUBLESLOW, 3) divides back to 6 and then halves it to 3.
                tankspeed /= 2f;
                // The particle is parented to the tank and zeroed locally, so it follows the
                // tank's pivot.
                effectParticle = Factory.Instance.InstanceObject("sloweffect", transform.position, Quaternion.Euler(Vector3.zero));
                effectParticle.SetParent(transform);
                effectParticle.localPosition = Vector3.zero;
                effectParticle.localRotation = Quaternion.Euler(Vector3.zero);
            }
            if (tankeffect != Effects.NULL && effect == Effects.DOUBLESPEED)
            {
                tankspeed *= 2f;
                effectParticle = Factory.Instance.InstanceObject("fasteffect", transform.position, Quaternion.Euler(Vector3.zero));
                effectParticle.SetParent(transform);
                effectParticle.localPosition = Vector3.zero;
                effectParticle.localRotation = Quaternion.Euler(Vector3.zero);
            }
            return false;
        }
    }
}
