using System;
using UnityEngine;

/// <summary>
/// Buy dialog of the menus, with a gold page and a money page; each OnPressBuy* shows its page
/// and hides the other. Closing hides the dialog and calls onExit.
/// </summary>
public class BuyCoinsDlg : MonoBehaviour
{
    public Transform goldPage;
    public Transform moneyPage;

    public Action onExit;

    public void OnPressBuyGold()
    {
        goldPage.gameObject.SetActive(true);
        moneyPage.gameObject.SetActive(false);
    }

    public void OnPressBuyMoney()
    {
        moneyPage.gameObject.SetActive(true);
        goldPage.gameObject.SetActive(false);
    }

    /// <summary>
    /// A pack button passes one of Utils.IAP's product ids.
    /// </summary>
    public void OnPressBuyPack(string productId)
    {
        Utils.IAP.Instance.BuyProductID(productId);
    }

    public void OnPressClose()
    {
        gameObject.SetActive(false);
        if (onExit != null)
            onExit();
    }
}
