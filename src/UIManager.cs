/*
 * Scene-wide singleton holding the shared windows and the HUD, which UIAdapater.Init assigns at
 * runtime. instance is set in Awake, so it is null before that.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    private static UIManager _instance;
    public Transform loadingPanel;
    public GameObject settingWindow;
    public UICommonWnd freeGoldsWnd;
    public UICommonWnd commonWnd;
    public UICommonWnd exitWnd;
    [HideInInspector]
    public HUD hud;

    public static UIManager instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    void Destroy()
    {
        Debug.LogError("Destroy UIMnager");
    }
}
