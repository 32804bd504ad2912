/*
 * Keeps integer stats for a scene object, keyed by EParamType, each with a current, max and revive
 * value. Two dictionaries hold the same keys: m_arParams holds the base values and modifier lists,
 * and m_arModParams holds the effective values that UpdateModParams recomputes after every change.
 * Init must set Owner first, because registration and every recompute push values to it as
 * properties named after the stat and the stat plus ".max". AddRoleParam must register a type
 * before the other calls, which index the dictionaries directly and throw on a missing key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


namespace dorveno
{
    /// <summary>
    /// Used both for base and for effective values; only the base entries carry modifiers.
    /// </summary>
    public class Param
    {
        public string m_strName;
        public int m_iVal;
        public int m_iMaxVal;
        public int m_iReviveValue;

        public List<Modifier> m_arAddModifiers = new List<Modifier>();
        public List<Modifier> m_arSetModifiers = new List<Modifier>();
        public List<Modifier> m_arMultModifiers = new List<Modifier>();
    }

    public class RoleParams
    {
        #region PROPERTIES

        public sceneobject Owner
        {
            get;
            private set;
        }
        #endregion
        #region ATTRIBUTES

        /// <summary>
        /// The base values, which SetVal, SetParam and Revive change and whose modifier lists are
        /// kept here.
        /// </summary>
        private Dictionary<EParamType, Param> m_arParams = new Dictionary<EParamType, Param>();
        /// <summary>
        /// The effective values, overwritten from the base values on every recompute.
        /// </summary>
        private Dictionary<EParamType, Param> m_arModParams = new Dictionary<EParamType, Param>();
        #endregion

        public void Clear()
        {
            m_arParams.Clear();
            m_arModParams.Clear();
        }

        public virtual void Init(sceneobject owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unregistered type, whereas GetParam logs and returns
        /// null.
        /// </summary>
        public int GetVal(EParamType eType)
        {
            return m_arModParams[eType].m_iVal;
        }

        /// <summary>
        /// Returns the live effective object, which the next recompute overwrites, so any writes to
        /// it are lost.
        /// </summary>
        public Param GetParam(EParamType eType)
        {
            if (!m_arModParams.ContainsKey(eType))
            {
                Debug.LogError("GET PARAM:" + eType.ToString() + " OW:" + Owner.gameObject.name);
                return null;
            }

            return m_arModParams[eType];
        }

        #region MODIFIERS
        /// <summary>
        /// The modifier's ApplyType chooses its list. Adding the same instance twice makes it count
        /// twice.
        /// </summary>
        public void AddModifier(EParamType eType, Modifier mod)
        {
            lock (m_arParams)
            {
                Param p = m_arParams[eType];
                switch (mod.ApplyType)
                {
                    case EApplyType.ADD:
                        p.m_arAddModifiers.Add(mod);
                        break;
                    case EApplyType.SET:
                        p.m_arSetModifiers.Add(mod);
                        break;
                    case EApplyType.MULT:
                        p.m_arMultModifiers.Add(mod);
                        break;
                }
            }
            UpdateModParams();
        }

        /// <summary>
        /// List.Remove takes out one occurrence of this modifier, so the caller has to pass the
        /// instance it added.
        /// </summary>
        public void RemoveModifier(EParamType eType, Modifier mod)
        {
            lock (m_arParams)
            {
                Param p = m_arParams[eType];
                switch (mod.ApplyType)
                {
                    case EApplyType.ADD:
                        p.m_arAddModifiers.Remove(mod);
                        break;
                    case EApplyType.SET:
                        p.m_arSetModifiers.Remove(mod);
                        break;
                    case EApplyType.MULT:
                        p.m_arMultModifiers.Remove(mod);
                        break;
                }
            }
            UpdateModParams();
        }
        #endregion

        /// <summary>
        /// Clamps to the base max, not the effective one, and sets no lower bound. Example: base
        /// max 100 and a +20 MAX modifier; SetVal 150 stores 100, and the effective value is then
        /// 100.
        /// </summary>
        public void SetVal(EParamType eType, int iVal)
        {
            lock (m_arParams)
            {
                Param p = m_arParams[eType];
                p.m_iVal = iVal;
                if (p.m_iVal > p.m_iMaxVal) p.m_iVal = p.m_iMaxVal;
            }
            UpdateModParams();
        }

        /// <summary>
        /// Copies only the three numbers; the base entry keeps its own name and modifier lists.
        /// </summary>
        public void SetParam(EParamType eType, Param param)
        {
            lock (m_arParams)
            {
                Param p = m_arParams[eType];
                p.m_iVal = param.m_iVal;
                p.m_iReviveValue = param.m_iReviveValue;
                p.m_iMaxVal = param.m_iMaxVal;
            }
            UpdateModParams();
        }

        /// <summary>
        /// Returns false and changes nothing if the type is already registered. Separate base and
        /// effective objects are created so that modifiers can change the effective values without
        /// touching the base.
        /// </summary>
        public virtual bool AddRoleParam(EParamType eType, string strName, int iVal, int iMaxVal,  int iReviveVal)
        {
            {

                Param p;
                if (m_arParams.TryGetValue(eType, out p))
                    return false;

                p = new Param();
                p.m_iMaxVal = iMaxVal;
                p.m_iVal = iVal;
                p.m_strName = strName;
                p.m_iReviveValue = iReviveVal;
                m_arParams.Add(eType, p);

                p = new Param();
                p.m_iMaxVal = iMaxVal;
                p.m_iVal = iVal;
                p.m_strName = strName;
                p.m_iReviveValue = iReviveVal;
                m_arModParams.Add(eType, p);

                // Initial values are pushed directly here; later changes reach the owner through
                // TryChangePropertyInt in the recompute.
                Owner.SetPropertyValue(strName, iVal);
                Owner.SetPropertyValue(strName + ".max", iMaxVal);
                return true;
            }
        }

        /// <summary>
        /// Sets each base current value to the base revive value, and modifiers are then applied on
        /// top. The nested lock taken in UpdateModParams is re-entered by the same thread.
        /// </summary>
        public virtual void Revive()
        {
            lock (m_arParams)
            {
                foreach (KeyValuePair<EParamType, Param> kvp in m_arParams)
                {
                    kvp.Value.m_iVal = kvp.Value.m_iReviveValue;
                }
                UpdateModParams();
            }
        }
        #region IMPLEMENTATION
        #region UTILITIES



        /// <summary>
        /// For every stat the order is: copy base, add, multiply, set, clamp. Example: base max 100
        /// with ADD MAX 20 gives 120; MULT MAX 1 gives a factor of 2 and a max of 240; SET CURRENT
        /// 300 gives 300, which is then clamped to 240.
        /// </summary>
        private void UpdateModParams()
        {
            lock (m_arParams)
            {
                foreach (KeyValuePair<EParamType, Param> kvp in m_arParams)
                {
                    m_arModParams[kvp.Key].m_iVal = kvp.Value.m_iVal;
                    m_arModParams[kvp.Key].m_iMaxVal = kvp.Value.m_iMaxVal;
                    m_arModParams[kvp.Key].m_iReviveValue = kvp.Value.m_iReviveValue;
                }

                foreach (KeyValuePair<EParamType, Param> kvp in m_arParams)
                {
                    //additive
                    foreach (Modifier mod in kvp.Value.m_arAddModifiers)
                    {
                        if (mod.ValueType == EValueType.CURRENT)
                            m_arModParams[kvp.Key].m_iVal += (int)mod.Value;
                        else if (mod.ValueType == EValueType.MAX)
                            m_arModParams[kvp.Key].m_iMaxVal += (int)mod.Value;
                        else if (mod.ValueType == EValueType.REVIVE)
                            m_arModParams[kvp.Key].m_iReviveValue += (int)mod.Value;
                    }

                    // Each factor starts at 1, and each MULT modifier adds its value truncated to
                    // int. Factors therefore sum and do not compound: two MULT modifiers of 1 give
                    // ×3, and a value of 0.5 has no effect.
                    float fMultCur = 1.0f;
                    float fMultMax = 1.0f;
                    float fMultRevive = 1.0f;

                    //mult
                    foreach (Modifier mod in kvp.Value.m_arMultModifiers)
                    {
                        if (mod.ValueType == EValueType.CURRENT)
                            fMultCur += (int)mod.Value;
                        else if (mod.ValueType == EValueType.MAX)
                            fMultMax += (int)mod.Value;
                        else if (mod.ValueType == EValueType.REVIVE)
                            fMultRevive += (int)mod.Value;
                    }

                    // Casting the product to int truncates toward zero.
                    m_arModParams[kvp.Key].m_iVal = (int)(m_arModParams[kvp.Key].m_iVal * fMultCur);
                    m_arModParams[kvp.Key].m_iMaxVal = (int)(m_arModParams[kvp.Key].m_iMaxVal * fMultMax);
                    m_arModParams[kvp.Key].m_iReviveValue = (int)(m_arModParams[kvp.Key].m_iReviveValue * fMultRevive);

                    //set
                    foreach (Modifier mod in kvp.Value.m_arSetModifiers)
                    {
                        if (mod.ValueType == EValueType.CURRENT)
                            m_arModParams[kvp.Key].m_iVal = (int)mod.Value;
                        else if (mod.ValueType == EValueType.MAX)
                            m_arModParams[kvp.Key].m_iMaxVal = (int)mod.Value;
                        else if (mod.ValueType == EValueType.REVIVE)
                            m_arModParams[kvp.Key].m_iReviveValue = (int)mod.Value;
                    }


                    // Current and revive are capped at the effective max, with no lower bound.
                    if (m_arModParams[kvp.Key].m_iVal > m_arModParams[kvp.Key].m_iMaxVal) m_arModParams[kvp.Key].m_iVal = m_arModParams[kvp.Key].m_iMaxVal;
                    if (m_arModParams[kvp.Key].m_iReviveValue > m_arModParams[kvp.Key].m_iMaxVal) m_arModParams[kvp.Key].m_iReviveValue = m_arModParams[kvp.Key].m_iMaxVal;

                    // The effective current and max of every stat are pushed on every recompute,
                    // even when they have not changed.
                    Owner.TryChangePropertyInt(kvp.Value.m_strName, m_arModParams[kvp.Key].m_iVal, EPropertyOp.SET);
                    Owner.TryChangePropertyInt(kvp.Value.m_strName + ".max", m_arModParams[kvp.Key].m_iMaxVal, EPropertyOp.SET);
                }
            }
        }
        #endregion
        #endregion
    }
}
