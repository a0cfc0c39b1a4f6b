/*
 * Drives the start screen. The main panel and the start label are shown one at a time, and Escape
 * opens the exit confirm window.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIControl : MonoBehaviour
{
    public GameObject mainPanel;
    public Animator levelAnimator;
    public AnimationTools animationTools;
    public GameObject startLabel;


    // Use this for initialization
    void Start()
    {
        // When PlayerData.enterGame is set, the start label is skipped and the main panel opens at
        // once.
        if (PlayerData.instance.enterGame)
        {
            ClickStart();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Confirming text 58 in the exit window shows the custom-exit interstitial on the main
            // page.
            UIManager.instance.exitWnd.Show(58, () => AdManager.instance.ShowInterstitial(AlneNorAd.PAGE_MAIN, AdManager.INTERSECT_CUSTOM_EXIT, null));
        }
    }

    public void ClickStart()
    {
        mainPanel.SetActive(true);
        startLabel.SetActive(false);
    }

    public void ClickBack()
    {
        mainPanel.SetActive(false);
        startLabel.SetActive(true);
    }
}
