using System;
using UnityEngine;
using dorveno;

/// <summary>
/// The player's base that the enemies attack. Its HP comes from hp; onChangeHP gets the HP share
/// on every hp change (below 0 once damage passes the HP). The player's tank coming into or leaving
/// its trigger raises E_PlayerNearBase.
/// </summary>
public class playerbase : sceneobject
{
    public int hp;

    public Action<float> onChangeHP;

    protected override void Awake()
    {
        base.Awake();
        RoleParams.AddRoleParam(EParamType.HP, "hp", hp, hp, hp);
    }

    protected override void OnPropertyChanged(string strName)
    {
        if (strName.Equals("hp"))
        {
            Param param = RoleParams.GetParam(EParamType.HP);
            if (onChangeHP != null)
                onChangeHP((float)param.m_iVal / param.m_iMaxVal);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (IsPlayer(col))
            Singleton<EventManager>.Instance.TriggerEvent(new E_PlayerNearBase(true));
    }

    void OnTriggerExit(Collider col)
    {
        if (IsPlayer(col))
            Singleton<EventManager>.Instance.TriggerEvent(new E_PlayerNearBase(false));
    }

    /// <summary>
    /// The player's tank has its collider on its root and on the tank model below it.
    /// </summary>
    bool IsPlayer(Collider col)
    {
        if (col.GetComponent<player>() != null)
            return true;
        return col.transform.parent != null && col.transform.parent.GetComponent<player>() != null;
    }
}
