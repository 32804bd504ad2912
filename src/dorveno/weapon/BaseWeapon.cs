/*
 * Per-tank weapon state built from a StaticDb weapon record: ammo, cooldown timing and the
 * spawning of shots. Each TryAttack overload checks the cooldown and then branches on
 * weapon_type_id: 2 places a turret at vFrom, 3 drops bullets from above around vFrom, and any
 * other type fires bullets_per_attack bullets from vFrom along vTo with optional scatter. Under
 * the owner's DOUBLEGUN effect, ordinary weapons also fire a backward bullet from the tank. A
 * successful attack deducts ammo and records the attack time that the cooldown and its progress
 * are measured from. The three-argument overload also hands a target point to each bullet and
 * scatters within a 3D cone rather than in the ground plane.
 */
using UnityEngine;
using StaticData;
using LevelObjects;

namespace dorveno.weapon
{
    public class BaseWeapon
    {
        /// <summary>
        /// Time of the last successful attack; IsInCooldown and CooldownProgress measure from it.
        /// </summary>
        float m_fOldAttackTime = 0;
        StaticData.weapon m_record;
        int m_iCurrBulletsCount;
        /// <summary>
        /// A value of 0 or less means unlimited ammo, as IsHaveBullets and the attack checks show.
        /// </summary>
        public int MaxBulletsCount { get { return m_record.bullets_count.Value; } }
        /// <summary>
        /// is_alt 1 marks an alt weapon and 2 a special one; any other value is neither.
        /// </summary>
        public bool IsAlt
        {
            get
            {
                if (m_record.is_alt.Value == 1)
                    return true;
                return false;
            }
        }

        public bool isSpecial
        {
            get
            {
                if (m_record.is_alt.Value == 2)
                    return true;
                return false;
            }
        }

        public int CurrBulletsCount { get { return m_iCurrBulletsCount; } }


        /// <summary>
        /// Owner.AttackSpeed acts as a multiplier in thousandths: cooldown 2 with AttackSpeed 1000
        /// gives 2 s, with 500 gives 1 s, and DOUBLESPEEDGUN halves that to 0.5 s. The value is
        /// recomputed on every read, so changes to the owner's effect apply at once.
        /// </summary>
        public float Cooldown { get 
            {
                if (Owner.tankeffect == tankobject.Effects.DOUBLESPEEDGUN)
                    return m_record.cooldown.Value * (Owner.AttackSpeed / 1000.0f) / 2; // times
                return m_record.cooldown.Value * (Owner.AttackSpeed / 1000.0f); // times
            } 
        }
        public int Id { get { return m_record.id.Value; } }
        public int TypeId { get { return m_record.weapon_type_id.Value; } }
        public int BulletId { get { return m_record.bullet_id.Value; } }
        /// <summary>
        /// Reads 0 right after an attack and 1 when the cooldown has elapsed; it is not clamped, so
        /// it keeps growing past 1.
        /// </summary>
        public float CooldownProgress { get { return ((Time.time - m_fOldAttackTime) / Cooldown); } }

        public tankobject Owner { get; private set; }

        /// <summary>
        /// Scratch vectors reused for each falling bullet's spawn point in type 3 attacks.
        /// </summary>
        Vector2 tmpv2;
        Vector3 tmpv3;

        public BaseWeapon(int iId, tankobject owner, float startTime)
        {
            m_record = StaticDb.Instance.weapon[iId];
            Owner = owner;
            // Owner must be set before this point because Cooldown reads it.
            m_iCurrBulletsCount = MaxBulletsCount;
            // Backdating the last attack by one cooldown makes the weapon ready exactly at
            // startTime.
            m_fOldAttackTime = startTime - Cooldown;
        }

        public virtual bool IsHaveBullets()
        {
            if (MaxBulletsCount <= 0) return true;
            // For example, 3 bullets per attack with 2 left returns false.
            return m_record.bullets_per_attack.Value <= m_iCurrBulletsCount;
        }

        public bool IsInCooldown()
        {
            return ((Time.time - m_fOldAttackTime) < Cooldown);
        }
        public virtual bool TryAttack(Vector3 vFrom, Vector3 vTo)
        {
            // Cooldown blocks every weapon type, including turret placement.
            if (IsInCooldown()) return false;

            if (m_record.weapon_type_id.Value == 2)
            {
                turret newTurret;
                newTurret =  Factory.Instance.InstanceObject("turret", vFrom).GetComponent<turret>();
			newTurret.objTag=Owner.objTag;

            }
            else
            {

                if (m_record.weapon_type_id.Value == 3)
                {

                    StaticData.bullet blt = StaticDb.Instance.bullet[m_record.bullet_id.Value];
                    if (blt == null) return false;


                    // Ammo is checked only for weapons with a positive maximum.
                    if (MaxBulletsCount > 0 && m_record.bullets_per_attack.Value > m_iCurrBulletsCount) return false;

                    // Spawns the firedownexplosion effect lying flat at height 0.1 under vFrom.
                    Factory.Instance.SpawnEffect(Factory.Instance.firedownexplosion, new Vector3(vFrom.x, 0.1f, vFrom.z), Quaternion.Euler(90, 0, 0), 7f);
                    for (int bulletIndex = 0; bulletIndex < m_record.bullets_per_attack.Value; bulletIndex++)
                    {
                  
                        // Each bullet starts at height 10 above a random point within 10 units of
                        // vFrom in the ground plane, then moves straight down.
                        tmpv2 = UnityEngine.Random.insideUnitCircle * 10;
                        tmpv3.Set(tmpv2.x + vFrom.x, 10, tmpv2.y + vFrom.z);

                        dorveno.bullets.simple_bullet bullet = Factory.Instance.InstanceBullet(m_record.bullet_id.Value, tmpv3).GetComponent<dorveno.bullets.simple_bullet>();

                          

                        if (bullet != null)
                        {
                            bullet.bulletID = m_record.bullet_id.Value;
                            bullet.ownerCaster = Owner;
                            bullet.dir = Vector3.down;
                            // Delays are staggered across a 6.0 span: with 4 bullets the minimum
                            // delays are 0, 1.5, 3 and 4.5, and each bullet adds up to 0.5 at
                            // random.
                            float minDelay = 0 + ((60.0f / 10) / m_record.bullets_per_attack.Value) * bulletIndex;
                            bullet.delay = UnityEngine.Random.Range(minDelay, minDelay + 0.5f);
                        }
                    }
                }
                else
                {
                    StaticData.bullet blt = StaticDb.Instance.bullet[m_record.bullet_id.Value];
                    if (blt == null) return false;


                    if (MaxBulletsCount > 0 && m_record.bullets_per_attack.Value > m_iCurrBulletsCount) return false;


                    for (int bulletIndex = 0; bulletIndex < m_record.bullets_per_attack.Value; bulletIndex++)
                    {
                        Vector3 vDist = vTo;
                        // Scatter turns the ground-plane heading of vTo by a uniform random angle
                        // within plus or minus scatter degrees; for example, scatter 10 allows
                        // ±10°. The y part of vTo is dropped here, but without scatter vTo is used
                        // as given.
                        if (m_record.scatter.Value > 0)
                        {
                            float heading = Mathf.Atan2(vDist.x, vDist.z);
                            float range = m_record.scatter.Value * Mathf.Deg2Rad;
                            heading += range * ((UnityEngine.Random.value - 0.5f) * 2);
                            vDist = new Vector3(Mathf.Sin(heading), 0, Mathf.Cos(heading));
                            vDist.Normalize();
                        }

                        dorveno.bullets.simple_bullet bullet = Factory.Instance.InstanceBullet(m_record.bullet_id.Value, vFrom).GetComponent<dorveno.bullets.simple_bullet>();

                        if (bullet != null)
                        {
                            bullet.bulletID = m_record.bullet_id.Value;
                            bullet.ownerCaster = Owner;
                            bullet.dir = vDist.normalized;


                        }

                        // DOUBLEGUN adds a second bullet from the tank's own position at vFrom's
                        // height, flying the opposite way; alt and special weapons skip it.
                        if (Owner.tankeffect == tankobject.Effects.DOUBLEGUN)
                        {
                            if (!IsAlt && !isSpecial)
                            {
                                Vector3 vPosOftank = new Vector3(Owner.transform.position.x, vFrom.y, Owner.transform.position.z);
                                bullet = Factory.Instance.InstanceBullet(m_record.bullet_id.Value, vPosOftank).GetComponent<dorveno.bullets.simple_bullet>();

                                if (bullet != null)
                                {
                                    bullet.bulletID = m_record.bullet_id.Value;
                                    bullet.ownerCaster = Owner;
                                    bullet.dir = (-1.0f) * vDist.normalized;
                                }
                            }
                        }
                    }
                }
            }


            // Runs for every branch that gets this far. For unlimited weapons the count goes
            // negative, but it is only consulted when MaxBulletsCount is positive.
            m_iCurrBulletsCount -= m_record.bullets_per_attack.Value;

            // Restarts the cooldown from now.
            m_fOldAttackTime = Time.time;

            return true;
        }


        /// <summary>
        /// Same flow as the two-argument overload, except that every spawned bullet also gets
        /// vTarget as supposedTarget and scatter uses a 3D cone.
        /// </summary>
        public virtual bool TryAttack(Vector3 vFrom, Vector3 vTo, Vector3 vTarget)
        {
            if (IsInCooldown()) return false;

            if (m_record.weapon_type_id.Value == 2)
            {
                turret newTurret;
                newTurret = Factory.Instance.InstanceObject("turret", vFrom).GetComponent<turret>();
			newTurret.objTag = Owner.objTag;
            }
            else
            {

                if (m_record.weapon_type_id.Value == 3)
                {

                    StaticData.bullet blt = StaticDb.Instance.bullet[m_record.bullet_id.Value];
                    if (blt == null) return false;


                    if (MaxBulletsCount > 0 && m_record.bullets_per_attack.Value > m_iCurrBulletsCount) return false;


                    Factory.Instance.SpawnEffect(Factory.Instance.firedownexplosion, new Vector3(vFrom.x, 0.1f, vFrom.z), Quaternion.Euler(90, 0, 0), 7f);
                    for (int bulletIndex = 0; bulletIndex < m_record.bullets_per_attack.Value; bulletIndex++)
                    {
                        tmpv2 = UnityEngine.Random.insideUnitCircle * 10;
                        tmpv3.Set(tmpv2.x + vFrom.x, 10, tmpv2.y + vFrom.z);
              
                          
                        dorveno.bullets.simple_bullet bullet = Factory.Instance.InstanceBullet(m_record.bullet_id.Value, tmpv3).GetComponent<dorveno.bullets.simple_bullet>();


                        if (bullet != null)
                        {
                            bullet.bulletID = m_record.bullet_id.Value;
                            bullet.ownerCaster = Owner;
                            bullet.dir = Vector3.down;
                            // Falling bullets also carry the target point.
                            bullet.supposedTarget = vTarget;
                            float minDelay = 0 + ((60.0f / 10) / m_record.bullets_per_attack.Value) * bulletIndex;
                            bullet.delay = UnityEngine.Random.Range(minDelay, minDelay + 0.5f);
                        }
                    }
                }
                else
                {
                    StaticData.bullet blt = StaticDb.Instance.bullet[m_record.bullet_id.Value];
                    if (blt == null) return false;


                    if (MaxBulletsCount > 0 && m_record.bullets_per_attack.Value > m_iCurrBulletsCount) return false;


                    for (int bulletIndex = 0; bulletIndex < m_record.bullets_per_attack.Value; bulletIndex++)
                    {
                        Vector3 vDist = vTo;
                        if (m_record.scatter.Value > 0)
                        {
                            // выбираем случайный 3д вектор
                            float angleRad = m_record.scatter.Value * Mathf.Deg2Rad * 0.5f;
                            // The offset radius is tan(half angle) * 5 around a point 5 units
                            // along vTo, so for a unit vTo the deviation stays within half of
                            // scatter. For example, scatter 20 gives a 10° half angle and a radius
                            // of about 0.88. The offset is spherical, so bullets can also tilt up
                            // or down.
                            float mag = Mathf.Tan(angleRad) * 5;

                            Vector3 offsetVec = UnityEngine.Random.insideUnitSphere * mag;

                            vDist = (vDist * 5) + offsetVec;
                            vDist.Normalize();
                        }

                        dorveno.bullets.simple_bullet bullet = Factory.Instance.InstanceBullet(m_record.bullet_id.Value, vFrom).GetComponent<dorveno.bullets.simple_bullet>();

                        if (bullet != null)
                        {
                            bullet.bulletID = m_record.bullet_id.Value;
                            bullet.ownerCaster = Owner;
                            bullet.dir = vDist.normalized;
                            bullet.supposedTarget = vTarget;
                        }
                        if (Owner.tankeffect == tankobject.Effects.DOUBLEGUN)
                        {
                            if (!IsAlt && !isSpecial)
                            {


                                // The backward bullet starts at the tank's own position and keeps
                                // the target point like the main bullet.
                                Vector3 vPosOftank = new Vector3(Owner.transform.position.x, vFrom.y, Owner.transform.position.z);
                                bullet = Factory.Instance.InstanceBullet(m_record.bullet_id.Value, vPosOftank).GetComponent<dorveno.bullets.simple_bullet>();

                                if (bullet != null)
                                {
                                    bullet.bulletID = m_record.bullet_id.Value;
                                    bullet.ownerCaster = Owner;
                                    bullet.supposedTarget = vTarget;
                                    bullet.dir = (-1.0f) * vDist.normalized;
                                }

                            }
                        }
                    }
                }
            }


            // Deducted the same way as in the other overload; unlimited weapons are unaffected.
            m_iCurrBulletsCount -= m_record.bullets_per_attack.Value;

            m_fOldAttackTime = Time.time;

            return true;
        }

    }
}
