/*
 * Makes a scene object with hit points. Awake registers HP with RoleParams, and each "hp" property
 * change can step a frame display and spawn a damage effect. Disabling the object swaps in a
 * static replacement copy, and enabling it again removes that copy. The editor shows its bound as
 * a red box.
 */
namespace dorveno
{
    using System;
    using UnityEngine;

    public class destroyableobject : sceneobject
    {
        /// <summary>
        /// Size of the box drawn as a gizmo; gameplay code here does not use it.
        /// </summary>
        public Vector3 bound;
        /// <summary>
        /// Used as the starting value when registering HP. Afterwards this class keeps its own
        /// count, which drops by one per "hp" change.
        /// </summary>
        public int hp;
        public int hpMax;
        public bool isDead;
        public Transform[] m_hpFrames;
        public Transform m_damageEffect;
        public Transform m_destroyEffect;
        public EDamageAnimMode m_eDamageAnimMode;
        public Transform m_replaceObject;
        private Transform m_replaceObjInstance;
        public int teamId;

        protected override void Awake()
        {
            // HP is registered with hp as both current and start value and hpMax as the maximum.
            base.RoleParams.AddRoleParam(EParamType.HP, "hp", this.hp, this.hpMax, this.hp);
        }

        private void Update()
        {
        }

        public void OnDrawGizmos()
        {
            Gizmos.color = new Color(1f, 0.3f, 0.3f, 0.6f);
            Gizmos.DrawCube(base.transform.position, new Vector3(this.bound.x, this.bound.y, this.bound.z));
        }

        protected override void OnPropertyChanged(string strName)
        {
            // The whole reaction, frames included, runs only if m_damageEffect is assigned.
            if ((this.m_damageEffect != null) && (strName == "hp"))
            {
                // Drops by one per change, whatever the size of the damage.
                this.hp--;
                if (this.m_eDamageAnimMode == EDamageAnimMode.FRAMES)
                {
                    // With 4 frames and hp going from 3 to 2, every frame is hidden and frame 2 is
                    // shown. Out-of-range hp only disables the object if isDead is already set.
                    if ((this.m_hpFrames.Length > this.hp) && (this.hp >= 0))
                    {
                        foreach (Transform frame in this.m_hpFrames)
                        {
                            if (frame != null)
                            {
                                frame.gameObject.SetActive(false);
                            }
                        }
                        if (this.m_hpFrames[this.hp] != null)
                        {
                            this.m_hpFrames[this.hp].gameObject.SetActive(true);
                        }
                    }
                    else if (this.isDead)
                    {
                        base.Enabled = false;
                    }
                }
                LevelObjects.Factory.Instance.SpawnEffect(this.m_damageEffect, base.transform.position, base.transform.rotation, 4f);
            }
        }

        protected override void OnEnabledChanged()
        {
            // Any earlier replacement is removed first, so at most one copy exists and enabling
            // the object clears it.
            if (this.m_replaceObjInstance != null)
            {
                Destroy(this.m_replaceObjInstance.gameObject);
            }
            if (!this.Enabled && (this.m_replaceObject != null))
            {
                this.m_replaceObjInstance = UnityEngine.Object.Instantiate<Transform>(this.m_replaceObject, base.transform.position, base.transform.rotation);
                this.m_replaceObjInstance.gameObject.isStatic = true;
            }
        }
    }
}
