using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The end-of-level panel on the UI/Canvas prefab: it pays the prize and leads to the next level,
/// a retry or the menu.
/// </summary>
public class UISettlement : MonoBehaviour
{
    public Text txtPrize;
    public Text txtDistance;

    public void Show(bool show, int prize, float km)
    {
        gameObject.SetActive(show);
        if (!show) {
            return;
        }
        txtPrize.text = "+" + prize + " gold";
        txtDistance.text = km.ToString("0.00") + " km";
        PlayerData.instance.gold += prize;
        AdManager.instance.ShowInterstitial(AlneNorAd.PAGE_MAIN, AdManager.INTERSECT_CUSTOM_ENDLEVEL, null);
    }

    public void OnNext()
    {
        LevelManager.instance.GoToNextLevel();
    }

    public void OnRetry()
    {
        LevelManager.instance.ResetLevel();
    }

    /// <summary>
    /// Back to the menu; enterGame makes it open on the main panel instead of the start screen.
    /// </summary>
    public static void GoHome()
    {
        PlayerData.instance.enterGame = true;
        SceneManager.LoadSceneAsync("Entry");
    }
}
