using System;
using UnityEngine;

namespace LevelObjects
{
    /// <summary>
    /// Named prefab of Factory.m_arObjects, made by Factory.InstanceObject(name).
    /// </summary>
    [Serializable]
    public class ObjectInfo
    {
        public string m_strName;
        public Transform m_prefab;
    }
}
