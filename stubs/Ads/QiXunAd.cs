// Stand-in for the QiXun and AlneNor ad SDKs: own code, only the members the game calls.
using UnityEngine;

/// <summary>
/// Page names the game passes with its interstitial requests.
/// </summary>
public class AlneNorAd
{
    public const string PAGE_MAIN = "main", PAGE_HOME = "home";
}

/// <summary>
/// Logs each request. Interstitials close at once and videos end watched, through AdManager's
/// callbacks.
/// </summary>
public class QiXunAd : IAd
{
    public bool videoAvailable = true;

    public void Init()
    {
        Debug.Log("Ad: init");
    }

    public void HideBanner()
    {
        Debug.Log("Ad: hide banner");
    }

    public bool HasInterstitial(string page)
    {
        return true;
    }

    public void ShowInterstitial(string page, int type, int customVal)
    {
        Debug.Log("Ad: interstitial " + page + " " + customVal);
        AdManager.instance.InvokeIntersectCallback(customVal);
    }

    public bool HasVideo()
    {
        return videoAvailable;
    }

    public void ShowVideo(int customVal)
    {
        Debug.Log("Ad: video " + customVal);
        AdManager.instance.InvokeVedioCallback(customVal);
    }

    public void HideNative()
    {
        Debug.Log("Ad: hide native");
    }
}
