/*
 * Moves a projectile and applies its effect on hit. Start loads the bullet record for bulletID
 * from StaticDb, turns the bullet toward dir and picks a motion by bullet_type_id. Type 4 flies in
 * an arc, type 2 stays put and blinks, and the other types fly straight. Update moves the bullet
 * until the record's life_time ends. OnTriggerEnter turns hits into calls to Explosion, which
 * gathers targets, builds an interactor chosen by interactor_id, registers it with the game and
 * spawns effects. Explosion sets m_bExplosion, and the next Update after the delay has passed
 * destroys the bullet.
 */
namespace dorveno.bullets
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class simple_bullet : MonoBehaviour
    {
        [HideInInspector]
        public int bulletID = 1;
        [HideInInspector]
        public tankobject ownerCaster;
        [HideInInspector]
        public Vector3 dir;
        [HideInInspector]
        public float delay;
        [HideInInspector]
        public Vector3 supposedTarget;
        /// <summary>
        /// Set by Explosion. Once true, Update destroys the bullet and OnTriggerEnter hits are
        /// ignored by Explosion.
        /// </summary>
        private bool m_bExplosion;
        private AudioSource m_audio;
        private StaticData.bullet m_bulletRecord;
        private Vector3 m_correctionVector;
        /// <summary>
        /// Set only in Awake; Update compares it with delay.
        /// </summary>
        private float m_fOldUpdateTime;
        private float m_fStartTime;
        private Rigidbody m_rb;
        private Vector3 m_vOldPos;
        public Transform m_explosionEffect;
        public Transform m_hitExplosionEffect;
        public Transform m_mineBipBipView;
        private Vector3 m_nullY_Start;
        private Vector3 m_nullY_Target;
        private Vector3 m_vStartPos;
        /// <summary>
        /// Counts Explosion calls for type 5 bullets, which can hit more than once.
        /// </summary>
        private int m_targetCounter;
        private Vector3 setpos = Vector3.zero;

        private void Awake()
        {
            this.m_bExplosion = false;
            this.m_fStartTime = Time.time;
            this.m_fOldUpdateTime = Time.time;
            this.m_targetCounter = 0;
            this.m_rb = base.GetComponent<Rigidbody>();
            if (this.m_rb != null)
            {
                this.m_rb.angularVelocity = Vector3.zero;
                this.m_rb.velocity = Vector3.zero;
            }
        }

        private void Explosion(Vector3 vPos, sceneobject hitObj)
        {
            if (!this.m_bExplosion)
            {
                // A type 5 bullet survives hits. With counter values 0 to 5 it keeps flying, so
                // the seventh call, or the first call after life_time, sets m_bExplosion. Each
                // call still applies its effect.
                if (this.m_bulletRecord.bullet_type_id.Value == 5)
                {
                    if (((Time.time - this.m_fStartTime) >= this.m_bulletRecord.life_time.Value) || (this.m_targetCounter > 5))
                    {
                        this.m_bExplosion = true;
                    }
                    this.m_targetCounter++;
                }
                else
                {
                    this.m_bExplosion = true;
                }
                List<sceneobject> targets = new List<sceneobject>();
                // A positive radius hits every sceneobject in range except the owner's team and
                // bonuses. A radius of zero hits only the object struck, if any. A negative radius
                // targets the owner itself.
                if (this.m_bulletRecord.explosion_radius.Value > 0f)
                {
                    Collider[] colliderArray = Physics.OverlapSphere(vPos, this.m_bulletRecord.explosion_radius.Value);
                    for (int i = 0; i < colliderArray.Length; i++)
                    {
                        Collider collider = colliderArray[i];
                        sceneobject target = collider.GetComponent<sceneobject>();
                        if (((target != null) && (target.objTag != this.ownerCaster.objTag)) && (target.objTag != SO_TYPE.BONUS))
                        {
                            targets.Add(target);
                        }
                    }
                }
                else if (this.m_bulletRecord.explosion_radius.Value == 0f)
                {
                    if (hitObj != null)
                    {
                        targets.Add(hitObj);
                    }
                }
                else
                {
                    targets.Add(this.ownerCaster);
                }
                dorveno.Interactors.Interactor interactor = null;
                // Unknown interactor ids leave interactor null, so no interactor is created, but the
                // explosion effect still spawns.
                switch (this.m_bulletRecord.interactor_id.Value)
                {
                    case 1:
                        interactor = new dorveno.Interactors.ApplyDamage();
                        break;

                    case 2:
                        interactor = new dorveno.Interactors.Interactor();
                        break;

                    case 3:
                        interactor = new dorveno.Interactors.AddSpeed();
                        break;

                    case 4:
                        interactor = new dorveno.Interactors.AddHp();
                        break;

                    case 5:
                        interactor = new dorveno.Interactors.ReviveObjects();
                        break;

                    case 6:
                        interactor = new dorveno.Interactors.AddDamageMult();
                        break;

                    case 7:
                        interactor = new dorveno.Interactors.Freeze();
                        break;

                    case 8:
                        interactor = new dorveno.Interactors.Invisible();
                        break;

                    case 9:
                        interactor = new dorveno.Interactors.Slow();
                        break;

                    case 10:
                        interactor = new dorveno.Interactors.EverySecondDOT();
                        break;
                }
                if (interactor != null)
                {
                    // The interactor gets the collected targets and this bullet, and the game
                    // takes it over through AddInteractor.
                    interactor.Init(this.m_bulletRecord.interactor_id.Value, targets, this);
                    game.Instance.AddInteractor(interactor);
                    foreach (sceneobject target in targets)
                    {
                        if ((target.objTag == SO_TYPE.AI) || (target.objTag == SO_TYPE.PLAYER))
                        {
                            // Attaches a visual for the interactor, keyed by its InstanceId, to
                            // each AI or player target.
                            LevelObjects.Factory.Instance.InstanceInteractor(this.m_bulletRecord.interactor_id.Value, interactor.InstanceId, target.transform);
                        }
                    }
                    // An owner with ENEMYSLOW adds a 2f DOUBLESLOW to enemy tanks it hits, unless
                    // the interactor id is 7 or the tank already has DOUBLESLOW.
                    if ((this.ownerCaster.tankeffect == tankobject.Effects.ENEMYSLOW) && (this.m_bulletRecord.interactor_id.Value != 7))
                    {
                        foreach (sceneobject target in targets)
                        {
                            if ((target.objTag != this.ownerCaster.objTag) && ((target.objTag == SO_TYPE.AI) || (target.objTag == SO_TYPE.PLAYER)))
                            {
                                // This assumes every AI or PLAYER sceneobject is a tankobject. If
                                // one is not, tank is null and the next line throws.
                                tankobject tank = target as tankobject;
                                if (tank.tankeffect != tankobject.Effects.DOUBLESLOW)
                                {
                                    tank.AddEffect(tankobject.Effects.DOUBLESLOW, 2f);
                                }
                            }
                        }
                    }
                }
                // Flat ground effect at height 0.1, rotated 90 degrees about X. It spawns on every
                // call that reaches here, including each hit of a type 5 bullet.
                LevelObjects.Factory.Instance.SpawnEffect(this.m_explosionEffect, new Vector3(base.transform.position.x, 0.1f, base.transform.position.z), Quaternion.Euler(90f, 0f, 0f), 7f);
            }
        }

        private IEnumerator AnimateMine()
        {
            // Skips one frame before blinking starts.
            yield return null;

            while (true)
            {
                yield return new WaitForSeconds(0.4f);
                bool state = this.m_mineBipBipView.gameObject.activeInHierarchy;
                this.m_mineBipBipView.gameObject.SetActive(!state);
            }
        }

        private void OnEnable()
        {
            // Resets the hit counter so a re-enabled type 5 bullet gets its full count of hits
            // again.
            m_targetCounter = 0;
        }

        private void OnTriggerEnter(Collider col)
        {
            Vector3 point = col.ClosestPointOnBounds(transform.position);
            // Hits before Start has loaded the record are ignored.
            if (this.m_bulletRecord != null)
            {
                if (((this.m_bulletRecord.bullet_type_id.Value == 1) || (this.m_bulletRecord.bullet_type_id.Value == 5)) || (this.m_bulletRecord.bullet_type_id.Value == 4))
                {
                    Vector3 backward;
                    if (col.gameObject.name.Equals("Map"))
                    {
                        // The hit effect is placed one unit back along the bullet's flattened
                        // heading. A bullet pointing straight up or down flattens to a zero
                        // vector, so the effect gets no rotation instead of LookRotation.
                        backward = -base.transform.forward;
                        backward.y = 0f;
                        backward.Normalize();
                        if (this.m_hitExplosionEffect != null)
                        {
                            if (backward.Equals(Vector3.zero))
                            {
                                LevelObjects.Factory.Instance.SpawnEffect(this.m_hitExplosionEffect, point + backward, Quaternion.Euler(Vector3.zero), 5f);
                            }
                            else
                            {
                                LevelObjects.Factory.Instance.SpawnEffect(this.m_hitExplosionEffect, point + backward, Quaternion.LookRotation(backward), 5f);
                            }
                            if (this.m_audio != null)
                            {
                                this.m_audio.Play();
                            }
                        }
                        // A "Map" hit explodes with no target object, then the code still runs the
                        // sceneobject checks below.
                        this.Explosion(point, null);
                    }
                    if (col.gameObject.layer == LayerMask.NameToLayer("Ignore Raycast"))
                    {
                        return;
                    }
                    sceneobject hitObj = col.GetComponent<sceneobject>();
                    if ((hitObj == null) && (col.gameObject.transform.parent != null))
                    {
                        // Looks for the sceneobject on the collider's parent when the collider is
                        // a child object.
                        hitObj = col.gameObject.transform.parent.GetComponent<sceneobject>();
                    }
                    if (hitObj == null)
                    {
                        return;
                    }
                    if (hitObj != null)
                    {
                        // Hits on the owner's own team are ignored and the bullet keeps flying.
                        if (hitObj.objTag == this.ownerCaster.objTag)
                        {
                            return;
                        }
                        backward = -base.transform.forward;
                        backward.y = 0f;
                        backward.Normalize();
                        if (this.m_hitExplosionEffect != null)
                        {
                            LevelObjects.Factory.Instance.SpawnEffect(this.m_hitExplosionEffect, point + backward, Quaternion.LookRotation(backward), 5f);
                        }
                    }
                    this.Explosion(point, hitObj);
                }
                else if (this.m_bulletRecord.bullet_type_id.Value == 2)
                {
                    // Type 2 only goes off on an object that is not on the owner's team and is not
                    // a bonus or environment object. It explodes at its own position, not at the
                    // contact point.
                    sceneobject hitObj = col.GetComponent<sceneobject>();
                    if ((hitObj == null) && (col.transform.parent != null))
                    {
                        hitObj = col.transform.parent.GetComponent<sceneobject>();
                    }
                    if (((hitObj != null) && (hitObj.objTag != this.ownerCaster.objTag)) && ((hitObj.objTag != SO_TYPE.BONUS) && (hitObj.objTag != SO_TYPE.ENV)))
                    {
                        this.Explosion(base.transform.position, hitObj);
                    }
                }
            }
        }

        private void Start()
        {
            this.m_vStartPos = base.transform.position;
            base.transform.rotation = Quaternion.LookRotation(this.dir);
            this.m_bulletRecord = StaticDb.Instance.bullet[this.bulletID];
            this.m_audio = base.GetComponent<AudioSource>();
            if ((this.dir != Vector3.down) && (this.m_audio != null))
            {
                this.m_audio.Play();
            }
            if (this.m_bulletRecord.bullet_type_id.Value == 2)
            {
                base.StartCoroutine(this.AnimateMine());
            }
        }

        private void Update()
        {
            // Until delay has passed since Awake, the bullet does nothing but reset its life
            // timer.
            if ((Time.time - this.m_fOldUpdateTime) > this.delay)
            {
                if (this.m_bExplosion)
                {
                    // Every branch destroys the bullet at once, with or without an AudioSource.
                    if (this.m_audio != null)
                    {
                        if (!this.m_audio.isPlaying)
                        {
                            Destroy(base.gameObject);
                        }
                        else
                        {
                            Destroy(base.gameObject);
                        }
                    }
                    else
                    {
                        Destroy(base.gameObject);
                    }
                }
                else
                {
                    if (this.m_bulletRecord == null)
                    {
                        return;
                    }
                    // Nothing moves while there is no player object.
                    if (game.mplayer == null)
                    {
                        return;
                    }
                    if ((Time.time - this.m_fStartTime) < this.m_bulletRecord.life_time.Value)
                    {
                        if (!this.m_bExplosion)
                        {
                            // Straight movement at the record's speed along the facing set in
                            // Start.
                            base.transform.position += (base.transform.forward * this.m_bulletRecord.speed.Value) * Time.deltaTime;
                        }
                        if (this.m_bulletRecord.bullet_type_id.Value == 4)
                        {
                            this.m_correctionVector = base.transform.position;
                            this.m_correctionVector.y = 0f;
                            this.m_nullY_Start = this.m_vStartPos;
                            this.m_nullY_Start.y = 0f;
                            this.m_nullY_Target = this.supposedTarget;
                            this.m_nullY_Target.y = 0f;
                            float targetDistance = Vector3.Distance(this.m_nullY_Start, this.m_nullY_Target);
                            float travelled = Vector3.Distance(this.m_correctionVector, this.m_nullY_Start);
                            float arcFactor = 0.06f;
                            // Parabola that is zero at the start and at the target distance D,
                            // with peak a·D²/4 at D/2. With D = 10 and a = 0.06, travelled 5 gives
                            // -1.5 + 3 = 1.5 above the start height.
                            float height = ((-1f * arcFactor) * (travelled * travelled)) + ((arcFactor * targetDistance) * travelled);
                            this.m_correctionVector = base.transform.position;
                            this.m_correctionVector.y = height + this.m_vStartPos.y;
                            base.transform.position = this.m_correctionVector;
                            // A type 4 bullet explodes once its height falls to ground level,
                            // which happens at or beyond the target distance when it starts above
                            // ground.
                            if (this.m_correctionVector.y <= 0f)
                            {
                                this.Explosion(base.transform.position, null);
                            }
                        }
                    }
                    else
                    {
                        // When life_time ends with no hit, the bullet explodes where it is, with
                        // no target object.
                        this.Explosion(base.transform.position, null);
                    }
                    if (this.m_bulletRecord.bullet_type_id.Value == 2)
                    {
                        // Type 2 is put back each frame at its start x and z at height 0.25, which
                        // undoes the forward step above.
                        this.setpos.Set(this.m_vStartPos.x, 0.25f, this.m_vStartPos.z);
                        base.transform.position = this.setpos;
                    }
                }
            }
            else
            {
                this.m_fStartTime = Time.time;
            }
        }

        /// <summary>
        /// Null until Start has run.
        /// </summary>
        public StaticData.bullet Record
        {
            get
            {
                return this.m_bulletRecord;
            }
        }
    }
}
