/*
 * Fills a starter-pack offer panel. The coroutine Start places a preview of the tank prefab
 * premiumtank_dbid under tankview and shows goldcubecount. It then polls every 0.3 seconds until
 * IAP is initialized and shows the store price of GOLDS_STARTTER_PACK. buyStarterKIT requests a
 * purchase of that same product.
 */
using System.Collections;
using LevelObjects;
using Utils;
using dorveno;
using UnityEngine;
using UnityEngine.UI;

public class buystarterkit : MonoBehaviour
{
    public GameObject tankview;
    public Text goldcubes;
    public Text price;

    public int premiumtank_dbid = 50;
    public int goldcubecount = 500;

    private IEnumerator Start()
    {
        // The id indexes Factory.Instance.m_tanks directly, so it must be a valid index there.
        TankView tmptankview = Instantiate(Factory.Instance.m_tanks[premiumtank_dbid]);
        tmptankview.transform.SetParent(tankview.transform);
        // Resets local position, scale and rotation so the preview fits the tankview slot.
        tmptankview.transform.localPosition = Vector3.zero;
        tmptankview.transform.localScale = Vector3.one;
        tmptankview.transform.localRotation = Quaternion.identity;
        tmptankview.EnableParticles(false);

        goldcubes.text = goldcubecount.ToString();
        // Placeholder shown until the store reports a price.
        price.text = "...";

        while (true)
        {
            if (IAP.Instance.IsInitialized())
            {
                price.text = IAP.Instance.GetPrice(IAP.Instance.GOLDS_STARTTER_PACK);
                break;
            }

            yield return new WaitForSeconds(0.3f);
        }
    }

    public void buyStarterKIT()
    {
        // Only sends the purchase request.
        IAP.Instance.BuyProductID(IAP.Instance.GOLDS_STARTTER_PACK);
    }
}
