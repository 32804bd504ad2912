/*
 * A pool of reusable prefab instances keyed by prefab name. ObjectsPool.Instantiate finds or
 * creates the list for a name, reuses the first unused instance or clones a new one, sets its pose
 * and marks it Used. The Used setter activates or deactivates the GameObject and reports to the
 * pool, so ObjectsUsed tracks the live instances. An object goes back to the pool through
 * SetNoUse, immediately or after a delay, or on its own after m_fAvtoDeleteTime seconds. While in
 * use it can follow a transform every LateUpdate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Описывает класс для управления пулом.
/// </summary>
namespace Utils
{
    //--------------------------------------------------------------------------------

    /// <summary>
    /// Описывает один объект в пуле.
    /// </summary>
    public class ObjectInPool : MonoBehaviour
    {
        /// <summary>
        /// Seconds after being taken from the pool at which LateUpdate releases the object; 0 or
        /// less turns auto-release off.
        /// </summary>
        public float m_fAvtoDeleteTime = 0;
        protected bool m_bUsed = false;
        protected Transform m_transformParent = null;
        /// <summary>
        /// When true, only the position is copied from m_transformParent; otherwise the rotation
        /// follows too.
        /// </summary>
        protected bool m_bParentPosOnly = true;
        /// <summary>
        /// IncreasePool assigns this before Used can change, and the Used setter reports every
        /// change through it.
        /// </summary>
        protected WPtr<ObjectsPool> m_parentPool = null;
        /// <summary>
        /// The Time.time of the latest take-out, read by the auto-release timer.
        /// </summary>
        protected float m_fCreationTime = 0.0f;
        // Действие при использовании объекта.
        public System.Action<bool> onAwake = null;

        /// <summary>
        /// Side effects run only on a real change, so setting the same value twice neither
        /// activates the object again nor changes the pool's count twice.
        /// </summary>
        public bool Used
        {
            get { return m_bUsed; }
            set
            {
                bool bOld = m_bUsed;
                m_bUsed = value;

                if (bOld != m_bUsed)
                {
                    if (m_bUsed)
                    {
                        // The timer is reset before activation, so auto-release counts from this
                        // take-out and not from an earlier one.
                        m_fCreationTime = Time.time;
                        gameObject.SetActive(true);
                        m_parentPool.Obj.OnUsed(this);
                        // OnAwakeFromPool clears any follow target, so SetTransformParent has to
                        // be called after Instantiate returns, not before.
                        OnAwakeFromPool();
                    }
                    else
                    {
                        m_transformParent = null;
                        gameObject.SetActive(false);
                        m_parentPool.Obj.OnNotUsed(this);
                    }
                }
            }
        }

        public WPtr<ObjectsPool> Pool
        {
            get { return m_parentPool; }
            set { m_parentPool = value; }
        }

        /// <summary>
        /// bPosOnly defaults to false here, so by default the rotation follows as well, even though
        /// the field starts as true.
        /// </summary>
        public void SetTransformParent(Transform target, bool bPosOnly = false)
        {
            m_transformParent = target;
            m_bParentPosOnly = bPosOnly;
        }

        // реимплементация тех.действий при пробуждении объекта из пула.
        protected virtual void OnAwakeFromPool()
        {
            m_bParentPosOnly = false;
            m_transformParent = null;
            if (onAwake != null)
                onAwake(true);
        }

        /// <summary>
        /// Delays of 0.01 s or less count as immediate. The delayed path calls Invoke by method
        /// name, so renaming SetNotUseDelayImpl silently stops delayed release. An immediate release
        /// cancels a pending delayed one. onAwake(false) fires after the object is already inactive.
        /// </summary>
        public void SetNoUse(float fTimeDelay = 0.0f)
        {
            if (fTimeDelay > 0.01f)
            {
                Invoke("SetNotUseDelayImpl", fTimeDelay);
            }
            else
            {
                CancelInvoke("SetNotUseDelayImpl");
                Used = false;
                m_transformParent = null;
                if (onAwake != null)
                    onAwake(false);
            }
        }

        private void SetNotUseDelayImpl()
        {
            SetNoUse();
        }

        /// <summary>
        /// Inactive objects get no LateUpdate, so this runs only while the object is used. Example:
        /// with m_fAvtoDeleteTime 2 and a take-out at time 10, the first LateUpdate after time 12
        /// releases it. The release clears the follow target, so a released object is not moved
        /// afterwards.
        /// </summary>
        void LateUpdate()
        {
            if (m_fAvtoDeleteTime > 0)
            {
                if (Time.time - m_fCreationTime > m_fAvtoDeleteTime)
                    SetNoUse();
            }

            // Copying the target's pose in LateUpdate picks it up after the target has moved in
            // Update that frame.
            if (m_transformParent != null)
            {
                transform.position = m_transformParent.position;
                if (!m_bParentPosOnly)
                    transform.rotation = m_transformParent.rotation;
            }

            OnLateUpdate();
        }

        protected virtual void OnLateUpdate()
        {
        }

        void OnDestroy()
        {
        }
    }
    //--------------------------------------------------------------------------------

    /// <summary>
    /// Описывает пул объектов.
    /// </summary>
    public class ObjectsPool
    {
        /// <summary>
        /// The parent for every clone; the fields here are the prefab cache by Resources path, one
        /// list per prefab name holding both used and free instances, and the count of instances in
        /// use.
        /// </summary>
        protected Transform m_parentForAll = null;                              // указатель на предка
        protected Dictionary<string, ObjectInPool> m_arPrefabs = null;          // префабы объктов
        protected Dictionary<string, List<ObjectInPool>> m_arPool = null;       // пул объктов
        protected int m_iObjectsUsed = 0;                                       // количество объектов в обработке

        //--------------------------------------------------------------------------------

        /// <summary>
        /// Конструктор.
        /// </summary>
        public ObjectsPool(Transform parentForAll)
        {
            m_parentForAll = parentForAll;
            m_arPrefabs = new Dictionary<string, ObjectInPool>();
            m_arPool = new Dictionary<string, List<ObjectInPool>>();
            m_iObjectsUsed = 0;
        }

        //--------------------------------------------------------------------------------

        public int ObjectsUsed
        {
            get { return m_iObjectsUsed; }
        }

        //--------------------------------------------------------------------------------

        public Dictionary<string, List<ObjectInPool>> Pool
        {
            get { return m_arPool; }
        }

        //--------------------------------------------------------------------------------

        /// <summary>
        /// Завершает работу менеджера.
        /// </summary>
        public void Cleanup()
        {
            if (m_arPool != null)
            {
                foreach (KeyValuePair<string, List<ObjectInPool>> pair in m_arPool)
                {
                    foreach (ObjectInPool obj in pair.Value)
                        if (obj != null)
                            if (obj.gameObject != null)
                            {
                                GameObject.Destroy(obj.gameObject);
                            }
                }
                m_arPool.Clear();
            }

            m_arPool = null;
            m_arPrefabs = null;
        }

        //--------------------------------------------------------------------------------

        public ObjectInPool Instantiate(ObjectInPool prefab, Vector3 vPos, Quaternion qRol)
        {
            if (prefab == null)
            {
                Debug.LogError("Instantiate: prefab = null");
                return null;
            }

            if (!m_arPool.ContainsKey(prefab.name))
            {
                // CreatePool seeds the list with one inactive instance, which FindFree then
                // returns straight away.
                CreatePool(prefab);
            }

            List<ObjectInPool> obj_pool = m_arPool[prefab.name];
            ObjectInPool obj = FindFree(obj_pool);
            if (obj == null)
            {
                obj = IncreasePool(prefab, obj_pool);
            }

            obj.transform.position = vPos;
            obj.transform.rotation = qRol;
            // Used is set last, so the object becomes active already at its new pose, and
            // OnAwakeFromPool and onAwake see that pose.
            obj.Used = true;

            return obj;
        }

        //--------------------------------------------------------------------------------

        public ObjectInPool Instantiate(ObjectInPool prefab, Transform where)
        {
            // The pose is read from where at call time; the object does not follow it afterwards.
            return Instantiate(prefab, where.position, where.rotation);
        }

        /// <summary>
        /// The name is a Resources path. If no prefab loads, the error is logged and null is
        /// returned.
        /// </summary>
        public ObjectInPool Instantiate(string strPrefabName, Transform where)
        {
            ObjectInPool prefab = FindPrefab(strPrefabName);
            if (prefab == null)
            {
                Debug.LogError("Cant find prefab:" + strPrefabName);
                return null;
            }

            return Instantiate(prefab, where);
        }
        //--------------------------------------------------------------------------------

        public ObjectInPool Instantiate(string strPrefabName, Vector3 vPos, Quaternion qRol)
        {
            ObjectInPool prefab = FindPrefab(strPrefabName);

            if (prefab == null)
            {
                Debug.LogError("Cant find prefab:" + strPrefabName);
                return null;
            }

            return Instantiate(prefab, vPos, qRol);
        }

        /// <summary>
        /// The counter changes only through the Used setter, once for each real transition.
        /// </summary>
        internal void OnNotUsed(ObjectInPool obj)
        {
            m_iObjectsUsed--;
        }

        internal void OnUsed(ObjectInPool obj)
        {
            m_iObjectsUsed++;
        }

        //--------------------------------------------------------------------------------

        /// <summary>
        /// Создаёт журнал объектов и добавляет ему объекты по умолчанию.
        /// </summary>
        /// <param name="prefab">Прообраз объекта, который необходимо создавать.</param>
        void CreatePool(ObjectInPool prefab)
        {
            // The pool starts with a single instance, and more are added one at a time on demand.
            List<ObjectInPool> pool = new List<ObjectInPool>();
            IncreasePool(prefab, pool);
            m_arPool.Add(prefab.name, pool);
        }

        //--------------------------------------------------------------------------------

        ObjectInPool IncreasePool(ObjectInPool prefab, List<ObjectInPool> pool)
        {
            // The clone is parented under the shared parent and left inactive and unused; the
            // caller decides whether to take it.
            ObjectInPool new_obj = null;
            new_obj = GameObject.Instantiate(prefab);
            new_obj.Pool = new WPtr<ObjectsPool>(this);
            new_obj.transform.parent = m_parentForAll;
            new_obj.Used = false;
            new_obj.gameObject.SetActive(false);
            pool.Add(new_obj);

            return new_obj;
        }

        /// <summary>
        /// A linear scan that returns the first unused instance, or null when every instance is in
        /// use.
        /// </summary>
        ObjectInPool FindFree(List<ObjectInPool> pool)
        {
            ObjectInPool obj = null;
            foreach (ObjectInPool o in pool)
            {
                if (!o.Used)
                {
                    obj = o;
                    break;
                }
            }

            return obj;
        }

        /// <summary>
        /// Successful loads are cached. A failed load is not cached, so every later call for that
        /// name tries Resources.Load again.
        /// </summary>
        ObjectInPool FindPrefab(string strPrefabName)
        {
            if (m_arPrefabs.ContainsKey(strPrefabName))
                return m_arPrefabs[strPrefabName];

            ObjectInPool prefab = Resources.Load<ObjectInPool>(strPrefabName);
            if (prefab == null)
            {
                Debug.Log("Cant find prefab '" + strPrefabName + "'");
                return null;
            }

            m_arPrefabs.Add(strPrefabName, prefab);
            return prefab;
        }
        //--------------------------------------------------------------------------------
    }

    //--------------------------------------------------------------------------------
}
