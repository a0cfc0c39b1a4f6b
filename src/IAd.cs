/// <summary>
/// An ad service: banner, interstitials, rewarded videos and native ads.
/// </summary>
public interface IAd
{
    void Init();
    void HideBanner();
    bool HasInterstitial(string page);
    void ShowInterstitial(string page, int type, int customVal);
    bool HasVideo();
    void ShowVideo(int customVal);
    void HideNative();
}
