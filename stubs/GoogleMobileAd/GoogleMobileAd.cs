// Stand-in for the GoogleMobileAd plugin's static class (global namespace). Not the vendor's code: a plain
// stand-in written from the scripts' calls. An interstitial is always ready; showing and loading only log.
public static class GoogleMobileAd
{
    public static bool IsInterstitialReady
    {
        get { return true; }
    }

    public static void ShowInterstitialAd()
    {
        UnityEngine.Debug.Log("GoogleMobileAd: ShowInterstitialAd");
    }

    public static void LoadInterstitialAd()
    {
        UnityEngine.Debug.Log("GoogleMobileAd: LoadInterstitialAd");
    }
}
