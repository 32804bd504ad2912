/*
 * Tower card button that is clickable only while the player has enough energy coins for
 * setupPrice. A click checks the cost again before passing towerID to CardTower_ClickEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UI;
using UnityEngine.Events;
using dorveno;

public class btntower : MonoBehaviour
{
    public Image towerImage;
    public int towerID;
    public Action<int> CardTower_ClickEvent;
    public Text priceText;
    public int setupPrice;
    public Transform priceImage;
    public ButtonContentAnimator button;
    public Transform help_finger;

    // Use this for initialization
    void Start()
    {
        Global.Instance.MoneyChangeEvent += MoneyChange;
        GetComponentInChildren<ButtonContentAnimator>().onClick.AddListener(() => { TowerClick(); });
    }
    void OnDestroy()
    {
        Global.Instance.MoneyChangeEvent -= MoneyChange;
    }
    void MoneyChange()
    {
        // Re-checked only on money change events; until the first one, interactable keeps its
        // initial state.
        GetComponentInChildren<ButtonContentAnimator>(true).interactable = dorveno.wboglobal.GData.isEnoughEnergyCoins(setupPrice);
    }
    public void TowerClick()
    {
        if (!dorveno.wboglobal.GData.isEnoughEnergyCoins(setupPrice))
            return;
        if (CardTower_ClickEvent != null)
        {
            CardTower_ClickEvent(towerID);
        }
    }
}
