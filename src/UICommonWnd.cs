/*
 * A reusable confirm dialog. Show activates it, sets its text and stores the confirm callback, and
 * the two button handlers either run that callback or dismiss the dialog through the Hide
 * animation trigger.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UICommonWnd : MonoBehaviour
{
    public Text txtContent;
    private static UICommonWnd _instance;
    public Action onSure;
    public Action onClose;
    public AnimationTools animation;

    void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
       
    }
	
    // Update is called once per frame
    void Update()
    {
	
    }

    public void Show(string content, Action doSth)
    {
        gameObject.SetActive(true);
        // Each call replaces any callback stored earlier.
        onSure = doSth;
        if (txtContent != null)
        {
            txtContent.text = content;
        }
    }

    public void Show(int txtId, Action doSth)
    {
        string content = Language.instance.GetText(txtId);
        Show(content, doSth);
    }

    public void OnDoSth()
    {
        // With no callback stored, the confirm button does nothing and the window stays open.
        if (onSure != null)
        {
            onSure();
            animation.Trigger("Hide");           
        }
    }

    public void OnCancle()
    {
        animation.Trigger("Hide");
        // Cancelling also hides the current ad's native view.
        AdManager.instance.curAd.HideNative();

    }
}
