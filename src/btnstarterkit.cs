/*
 * Shows a sale button with a live countdown to GData.saleEndDT, and hides the button once that
 * time has passed. OnEnable subscribes to E_SaleStart and starts the once-per-second timer
 * coroutine. The subscription is only removed in OnDestroy, so a hidden button can still be turned
 * back on by a sale start, which runs OnEnable again.
 */
using System;
using System.Collections;
using dorveno;
using static dorveno.wboglobal;
using UnityEngine;
using UnityEngine.UI;
using wbotanklist;

public class btnstarterkit : MonoBehaviour
{
    public Text timer = null;
    private scene_tankselector SceneTankSel;

    void Start()
    {
        // Stores the tank selector scene object in a field.
        SceneTankSel = FindObjectOfType<scene_tankselector>();

        // Hides the button at once if the sale has already ended, which also stops its coroutines
        // through OnDisable.
        if (GData.saleEndDT <= DateTime.Now)
        {
            this.gameObject.SetActive(false);
            return;
        }

        if (GData.currentSale < 0) return;
    }

    void OnEnable()
    {
        // Adds the listener on every enable; OnDestroy is the only place that removes it.
        Singleton<EventManager>.Instance.AddListener<E_SaleStart>(SaleStart);
        StartCoroutine(timerUpdate());
    }

    void SaleStart(E_SaleStart evt)
    {
        this.gameObject.SetActive(true);
    }

    IEnumerator timerUpdate()
    {
        if (GData.saleEndDT <= DateTime.Now)
        {
            this.gameObject.SetActive(false);
            yield break;
        }

        while (true)
        {
            DateTime nowDT = System.DateTime.Now;
            // Remaining time is taken before the end check. A sale ending 90 seconds from now
            // shows Time2Str(90), and the label refreshes once per second.
            TimeSpan timeLeft = GData.saleEndDT.Subtract(nowDT);

            if (GData.saleEndDT <= nowDT)
            {
                // Deactivating the object ends the countdown; a later E_SaleStart can reactivate
                // it and start a new one.
                this.gameObject.SetActive(false);
                yield break;
            }

            timer.text = GData.Time2Str((int)timeLeft.TotalSeconds);
            yield return new WaitForSeconds(1.0f);
        }
    }

    void OnDisable()
    {
        // Stops the countdown while hidden; OnEnable starts a fresh one.
        StopAllCoroutines();
    }

    private void OnDestroy()
    {
        if (Singleton<EventManager>.Instance != null)
        {
            Singleton<EventManager>.Instance.RemoveListener<E_SaleStart>(SaleStart);
        }
        StopAllCoroutines();
    }

}
