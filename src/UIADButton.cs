/*
 * Keeps an ad button enabled only while the current ad reports a video, and rechecks about every
 * three seconds. Clicking opens the free-gold window with text 59, and confirming that window
 * plays an ADDMONEY_TYPE video.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIADButton : MonoBehaviour
{
    public MultiImageButton button;
    private float _runtime = 0;

    void Start()
    {
        button.interactable = AdManager.instance.curAd.HasVideo();
        button.onClick.AddListener(() => UIManager.instance.freeGoldsWnd.Show(59, () => AdManager.instance.PlayVideo(AdManager.ADDMONEY_TYPE, null)));
    }

    // Update is called once per frame
    void Update()
    {
        _runtime += Time.deltaTime;
        if (_runtime > 3)
        {
            button.interactable = AdManager.instance.curAd.HasVideo();
            _runtime = 0;
        }
    }
}
