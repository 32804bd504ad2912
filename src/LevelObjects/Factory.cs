/*
 * Serves as a central asset catalog: a ScriptableObject loaded once on first access that hands out
 * instances of named objects, bullets, drops, interactors, tanks and towers. Bullets and effects
 * come from two ObjectsPool instances parented under one container object that persists across
 * scene loads, while the rest use plain Instantiate. Effect spawns beyond 80 units from the player
 * are skipped, and callers get null back.
 */
using UnityEngine;
using System.Collections.Generic;
using Utils;
using System.Linq;
using System;

namespace LevelObjects
{
    [Serializable]
    public class TowerItem
    {
        /// <summary>
        /// Looked up by InstanceTowerView through this id, not by list position.
        /// </summary>
        public int id;
        public tower prefab;
        public Sprite img;
    }

    public class Factory : ScriptableObject
    {
        private static Factory s_factory = null;

		public Transform treedeath;
		public Transform sheepdeath;
        public Transform firedownexplosion;
        public ObjectInfo[] m_arObjects;
        public Sprite[] m_effectsSprites;
        public Sprite[] m_weaponSprites;
        public Transform[] m_bullets;
        public InteractorView[] m_interactors;
        public TankView[] m_tanks;
        public dropexp[] m_drops;

        public AudioClip m_audioButton;
        public Transform m_respShieldEffect;

        public Transform[] m_dungeonSprites;
		public List<TowerItem> m_towers = new List<TowerItem>();
		public List<Transform> saleKITs = new List<Transform>();

        /// <summary>
        /// Filled by Init from m_arObjects and used by InstanceObject for lookups by name.
        /// </summary>
        private Dictionary<string, ObjectInfo> m_arName2Obj = new Dictionary<string, ObjectInfo>();

        private GameObject poolContainer;
        private ObjectsPool m_effectsPool;
        private ObjectsPool m_bulletsPool;

        public static Factory Instance
        {
            get
            {
                if (s_factory == null)
                {
                    // Falls back to an empty instance when the asset is absent, so every catalog
                    // array and list may then be empty.
                    s_factory = Resources.Load("ObjectsFactory") as Factory;
					if (s_factory == null) {
						s_factory = ScriptableObject.CreateInstance<Factory>();
					}
                    s_factory.Init();
                }

                return s_factory;
            }
        }

        /// <summary>
        /// Must run before any pool use. Instance calls it right after loading the asset.
        /// </summary>
        protected void Init()
        {
            poolContainer = new GameObject("$pool");
            DontDestroyOnLoad(poolContainer);

            m_effectsPool = new ObjectsPool(poolContainer.transform);
            m_bulletsPool = new ObjectsPool(poolContainer.transform);

            if (m_towers == null) {
				m_towers = new List<TowerItem> ();
			}
            if (m_arObjects == null) {
				m_arObjects = new ObjectInfo[0];
			}

            // The first entry with a given name wins; later duplicates are only logged.
            foreach (var info in m_arObjects)
            {
                if (m_arName2Obj.ContainsKey(info.m_strName))
                    Debug.LogError("Dublicate object name! - " + info.m_strName);
                else
                    m_arName2Obj.Add(info.m_strName, info);
            }
        }

        /// <summary>
        /// Cleans both pools, then replaces them with fresh pools under the same container, so
        /// spawning keeps working afterward.
        /// </summary>
        public void Cleanup()
        {
            if (m_effectsPool != null)
                m_effectsPool.Cleanup();
            if (m_bulletsPool != null)
                m_bulletsPool.Cleanup();

            m_effectsPool = new ObjectsPool(poolContainer.transform);
            m_bulletsPool = new ObjectsPool(poolContainer.transform);
        }

        /// <summary>
        /// Cleans the pools but keeps the same pool objects, unlike Cleanup.
        /// </summary>
        public void Cleanup2()
        {
            if (m_effectsPool != null)
                m_effectsPool.Cleanup();
            if (m_bulletsPool != null)
                m_bulletsPool.Cleanup();
        }

        public Sprite GetWeaponSprite(int iWeaponId)
        {
            return m_weaponSprites[iWeaponId];
        }

        public Transform GetDungeonSprite(int dungeonId)
        {
            return m_dungeonSprites[dungeonId];
        }

        public void DumpPoolInfo()
        {
            // Diagnostic for the bullets pool only: logs the used count and any pooled entry that
            // is null or has no ItemView.
            Debug.Log("Count:" + m_bulletsPool.ObjectsUsed);
            foreach (var prefabName in m_bulletsPool.Pool.Keys)
                foreach (var pooled in m_bulletsPool.Pool[prefabName])
                {
                    if (pooled == null)
                        Debug.Log("NULLABLE OBJECT FOUND!");
                    else
                    {
                        var itemView = pooled.GetComponent<LevelObjects.ItemView>();
                        if (itemView == null)
                            Debug.Log("LevelObjects.ItemView = null OBJECT FOUND!");
                    }
                }
        }

        public InteractorView InstanceInteractor(int iInteratorId, int iInstanceId, Transform parent)
        {
			// Returns null for an id past the array or an empty slot. Returns null too if the
			// parent already has a child interactor with that id, so a parent holds at most one
			// per id.
			if (m_interactors.Length <= iInteratorId || m_interactors [iInteratorId] == null) {
				return null;
			}

			InteractorView ivInstance = parent.GetComponentsInChildren<InteractorView>().FirstOrDefault(
				                            ivc => ivc.InteractorId == iInteratorId);
			if (ivInstance != null) {
				return null;
			}

            InteractorView ivNew = Instantiate(m_interactors[iInteratorId], parent.position, parent.rotation);
            ivNew.transform.parent = parent;
            ivNew.InstanceId = iInstanceId;
            ivNew.InteractorId = iInteratorId;
            return ivNew;
        }

        public Transform InstanceBullet(int iBulletId, Vector3 vPos)
        {
            return InstanceBullet(iBulletId, vPos, Quaternion.identity);
        }

        public dropexp InstanceDrop(int iDropId, Vector3 vPos)
        {
            return Instantiate(m_drops[iDropId], vPos, Quaternion.identity);
        }

        public Transform InstanceBullet(int iBulletId, Vector3 vPos, Quaternion qRol)
        {
            // A bullet prefab needs an ObjectInPool component for the pool to accept it.
            var bullet = m_bulletsPool.Instantiate(m_bullets[iBulletId].GetComponent<ObjectInPool>(),
                vPos, qRol);

            return bullet.transform;
        }

        public Transform InstanceObject(string strName, Vector3 vPos)
        {
            return InstanceObject(strName, vPos, Quaternion.identity);
        }

        public Transform InstanceObject(string strName, Vector3 vPos, Quaternion qRol)
        {
            // An unknown name throws KeyNotFoundException from the dictionary indexer.
            ObjectInfo oi = m_arName2Obj[strName];
            return Instantiate(oi.m_prefab, vPos, qRol);
        }

        

        public Utils.ObjectInPool SpawnEffect(string strPrefabName, Transform where)
        {
            // Squared comparison: an effect 90 units away gives 8100, which is over 6400, so null
            // is returned and nothing spawns.
            if (Vector3.SqrMagnitude(where.position - dorveno.game.playerPosition) > 80*80)
                return null;
            
            ObjectInPool objectInPool = m_effectsPool.Instantiate(strPrefabName, where);
            var psArray = objectInPool.GetComponentsInChildren<ParticleSystem>();
            foreach(var system in psArray)
            {
                system.Play();
            }
            return objectInPool;
        }

        public Utils.ObjectInPool SpawnEffect(Transform prefab, Transform where)
        {
            if (Vector3.SqrMagnitude(where.position - dorveno.game.playerPosition) > 80 * 80)
                return null;
            
            ObjectInPool objectInPool = m_effectsPool.Instantiate(prefab.GetComponent<ObjectInPool>(), where);
            var psArray = objectInPool.GetComponentsInChildren<ParticleSystem>();
            foreach (var system in psArray)
            {
                system.Play();
            }
            return objectInPool;
        }

        public Utils.ObjectInPool SpawnEffect(Transform prefab,
            Vector3 vPos,
            Quaternion qRol,
            float fNotUseTime)
        {
            if (Vector3.SqrMagnitude(vPos - dorveno.game.playerPosition) > 80 * 80)
                return null;

            ObjectInPool objectInPool =
                m_effectsPool.Instantiate(prefab.GetComponent<ObjectInPool>(), vPos, qRol);
            var psArray = objectInPool.GetComponentsInChildren<ParticleSystem>();
            foreach (var system in psArray)
            {
                system.Play();
            }
            // A positive time is passed on to SetNoUse. Zero or a negative value leaves the pooled
            // object as it is.
            if (fNotUseTime > 0)
                objectInPool.SetNoUse(fNotUseTime);

            return objectInPool;
        }
        
        public TankView InstanceTankView(int iId, Transform parent)
        {
            TankView prefab = null;
            // An id past the array or an empty slot falls back to the first tank.
            if (m_tanks.Length <= iId)
                prefab = m_tanks[0];
            else if (m_tanks[iId] == null)
                prefab = m_tanks[0];
            else
                prefab = m_tanks[iId];
            

            // The view is reparented and its local position and rotation are zeroed, so it sits
            // exactly on the parent.
            TankView tv = Instantiate(prefab, parent.position, parent.rotation);
            tv.transform.parent = parent;
            tv.transform.localPosition = Vector3.zero;
            tv.transform.localRotation = Quaternion.identity;
            return tv;
        }

        public tower InstanceTowerView(int iId, Transform parent)
        {
            tower prefab = null;

			// Returns null when no tower entry has the id. When ids repeat, the first matching
			// entry is used.
			TowerItem found = m_towers.FirstOrDefault (item => item.id.Equals(iId));

			if (found != null) {
				prefab = found.prefab;
				
				tower instance = Instantiate (prefab, parent.position, parent.rotation);
				instance.transform.parent = parent;
				instance.transform.localPosition = Vector3.zero;
				instance.transform.localRotation = Quaternion.identity;

				return instance;
			} else {
				return null;
			}
        }
    }
}
