/*
 * Shows the level's progress texts and bar, and runs the end of a run. Most Show methods set one
 * object's active state and also format its text, so an element can be hidden and still be
 * updated. InitProgress creates one flag text per stage under the progress bar, and RefreshFlag
 * and UpdateCursor label and place them against the bar's width. GameOver either starts a revive
 * countdown, which Update ticks each frame and OnRevive can cut short, or calls EndRun at once.
 * The _waitRevive flag ensures that a single countdown leads either to EndRun or to the revive
 * video, and never to both.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The level's display on the UI/Canvas prefab. LevelManager fills it every frame while Running;
/// a crash or a failed goal ends here with the revive panel, the fail panel or, for Endless, the
/// settlement.
/// </summary>
public class HUD : MonoBehaviour
{
    public Sprite[] countDownSprites;
    public UISettlement settlement;
    public GameObject remainTimeGO;
    public GameObject distanceGO;
    public GameObject goldGO;
    public GameObject levelInfoGO;
    public GameObject questTipGO;
    public GameObject progressGO;
    public GameObject extraInfoGO;
    public GameObject bestDistanceGO;
    public GameObject speedTimeGO;
    public GameObject windGO;
    public GameObject coinEffectGO;
    public GameObject crashEffectGO;
    public GameObject revivePanel;
    public GameObject failPanel;
    public Text txtGold;
    public Text txtQuestTip;
    public Text txtRemainTime;
    public Text txtDistance;
    public Text txtLevel;
    public Text txtExtraInfo;
    public Text txtBestDistance;
    public Text txtSpeedTime;
    public Text txtCursor;
    public Text txtReviveTime;

    /// <summary>
    /// Flag texts made by InitProgress; _flagStages holds their shares of the bar, index for index.
    /// </summary>
    private List<Text> _flags = new List<Text>();
    private List<float> _flagStages = new List<float>();
    /// <summary>
    /// Seconds left on the revive countdown, only read while _waitRevive is true.
    /// </summary>
    private float _reviveTime;
    private bool _waitRevive;

    public void ShowQuestTip()
    {
        questTipGO.SetActive(true);
    }

    public void ShowProgressPanel()
    {
        questTipGO.SetActive(false);
        progressGO.SetActive(true);
    }

    public void ShowExtraInfo(bool show, string title, string value)
    {
        extraInfoGO.SetActive(show);
        // The text is set even when hidden, e.g. title "SPEED" and value "80" give "SPEED 80".
        txtExtraInfo.text = title + " " + value;
    }

    /// <summary>
    /// Places one flag per stage (a share 0..1 of the bar); null stages keep the current flags.
    /// </summary>
    public void InitProgress(bool show, List<float> stages)
    {
        progressGO.SetActive(show);
        if (stages == null) {
            return;
        }
        // Old flags are destroyed first, so calling again replaces them instead of stacking new
        // ones on top.
        for (int i = 0; i < _flags.Count; i++) {
            Destroy(_flags[i].gameObject);
        }
        _flags.Clear();
        _flagStages = new List<float>(stages);
        for (int i = 0; i < stages.Count; i++) {
            GameObject flag = new GameObject("Flag" + (i + 1));
            flag.transform.SetParent(progressGO.transform, false);
            Text txt = flag.AddComponent<Text>();
            // Stage 0.25 on the 400-wide bar built for the canvas lands at x 100.
            txt.rectTransform.anchoredPosition = new Vector2(stages[i] * BarWidth(), 0);
            _flags.Add(txt);
        }
        // Starts with no flag reached and the cursor at 0%.
        RefreshFlag(0);
        UpdateCursor(0);
    }

    /// <summary>
    /// Flags before index are the sections already ridden through.
    /// </summary>
    public void RefreshFlag(int index)
    {
        for (int i = 0; i < _flags.Count; i++) {
            // With stages 0.25, 0.5 and 1, index 1 gives "25% reached", "50%" and "100%".
            _flags[i].text = string.Format("{0:0}%{1}", _flagStages[i] * 100, i < index ? " reached" : string.Empty);
        }
    }

    public void UpdateCursor(float ratio)
    {
        // Clamped, so ratios beyond either end pin the cursor there; 0.456 shows 46% at x 182.4 on
        // a 400-wide bar.
        ratio = Mathf.Clamp01(ratio);
        txtCursor.rectTransform.anchoredPosition = new Vector2(ratio * BarWidth(), 0);
        txtCursor.text = Mathf.RoundToInt(ratio * 100) + "%";
    }

    float BarWidth()
    {
        // Read on every call, so resizing the bar affects every later placement.
        return progressGO.GetComponent<RectTransform>().sizeDelta.x;
    }

    public void ShowLevelInfo(bool show, int group)
    {
        levelInfoGO.SetActive(show);
        txtLevel.text = "LEVEL " + group;
    }

    public void ShowDistance(bool show, float km)
    {
        distanceGO.SetActive(show);
        txtDistance.text = km.ToString("0.00") + " km";
    }

    public void ShowRemainTime(bool show, float seconds)
    {
        remainTimeGO.SetActive(show);
        // Rounded up so the clock reads 00:00 only at zero: 61.2 s becomes 62 and shows 01:02.
        int s = Mathf.CeilToInt(seconds);
        txtRemainTime.text = string.Format("{0:00}:{1:00}", s / 60, s % 60);
    }

    public void ShowBestDistance(bool show, float km)
    {
        bestDistanceGO.SetActive(show);
        txtBestDistance.text = "BEST " + km.ToString("0.00") + " km";
    }

    public void ShowSpeedTime(bool show, float seconds, bool reached)
    {
        speedTimeGO.SetActive(show);
        txtSpeedTime.text = seconds.ToString("0.0") + " s" + (reached ? " reached" : string.Empty);
    }

    public void ShowWind(bool show)
    {
        windGO.SetActive(show);
    }

    public void PlayGoldEffect(Vector3 screenPos)
    {
        coinEffectGO.GetComponent<RectTransform>().anchoredPosition = new Vector2(screenPos.x, screenPos.y);
        // The gold count comes from LevelManager, not from a parameter.
        txtGold.text = LevelManager.instance.goldCollection + string.Empty;
        Flash(coinEffectGO, 0.5f);
    }

    public void PlayCrashEffect()
    {
        Flash(crashEffectGO, 1f);
    }

    void Flash(GameObject effect, float seconds)
    {
        // Coroutines cannot start on an inactive object, so the flash is skipped while the HUD is
        // hidden.
        if (gameObject.activeInHierarchy) {
            StartCoroutine(FlashRoutine(effect, seconds));
        }
    }

    IEnumerator FlashRoutine(GameObject effect, float seconds)
    {
        effect.SetActive(true);
        yield return new WaitForSeconds(seconds);
        effect.SetActive(false);
    }

    /// <summary>
    /// A crash offers a revive while videos are left; otherwise the run ends.
    /// </summary>
    public void GameOver(bool crash)
    {
        windGO.SetActive(false);
        // A non-crash end, or a crash after PLAY_VIDEO_REVIVE_COUNT revives, goes straight to
        // EndRun.
        if (crash && PlayerData.instance.reviveCount < GlobalConfig.PLAY_VIDEO_REVIVE_COUNT) {
            revivePanel.SetActive(true);
            _reviveTime = GlobalConfig.REVIVE_WAIT_TIME;
            _waitRevive = true;
            txtReviveTime.text = GlobalConfig.REVIVE_WAIT_TIME + string.Empty;
        } else {
            EndRun();
        }
    }

    void Update()
    {
        if (!_waitRevive) {
            return;
        }
        _reviveTime -= Time.deltaTime;
        // Rounded up and never below 0: 2.3 s left shows 3.
        txtReviveTime.text = Mathf.CeilToInt(Mathf.Max(_reviveTime, 0)) + string.Empty;
        if (_reviveTime <= 0) {
            _waitRevive = false;
            revivePanel.SetActive(false);
            EndRun();
        }
    }

    /// <summary>
    /// The wait stops while the video plays; the bike rides on once it has been watched.
    /// </summary>
    public void OnRevive()
    {
        if (!_waitRevive) {
            return;
        }
        // Cleared before the video starts so Update stops counting and cannot call EndRun while
        // the video plays.
        _waitRevive = false;
        AdManager.instance.PlayVideo(AdManager.REVIVE_TYPE, (val) => {
            // Unity's == reports a destroyed object as null, so this skips the callback if the HUD
            // was destroyed, for example by a scene change, before the video finished.
            if (this == null || val != AdManager.REVIVE_TYPE) {
                return;
            }
            // Counting the revive here means GameOver offers no more revives once the count
            // reaches PLAY_VIDEO_REVIVE_COUNT.
            PlayerData.instance.reviveCount++;
            LevelManager.instance.AddTime(GlobalConfig.REVIVE_ADD_TIME);
            BikeControlEx.instance.ResetCamera();
            BikeControlEx.instance.Reset();
            revivePanel.SetActive(false);
        });
    }

    /// <summary>
    /// Endless pays its distance through the settlement; other levels show the fail panel.
    /// </summary>
    void EndRun()
    {
        if (LevelManager.instance.curLevel.levelType != LevelType.Endless) {
            failPanel.SetActive(true);
            return;
        }
        // posZ is divided by 1000, so 2500 gives 2.5.
        float km = BikeControlEx.instance.posZ / 1000;
        if (km > PlayerData.instance.bestDistance) {
            PlayerData.instance.bestDistance = km;
        }
        // Gold is km times KM_TO_GOLD, truncated toward zero by the int cast.
        settlement.Show(true, (int)(km * GlobalConfig.KM_TO_GOLD), km);
    }
}
