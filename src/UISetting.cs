/*
 * Settings screen backed by GameStateManager's static flags. The sound and music buttons flip
 * their flag and ON/OFF label, and an operation page picks the controller type from two toggles.
 * The type is always derived from the touch toggle: on gives BUTTONS, otherwise GSensor. The enum
 * value indexes both sprite arrays, so their order must match ControllerType.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISetting : MonoBehaviour {
    public GameObject mainPage;
    public GameObject oprationPage;
    public Toggle touch;
    public Toggle gravity;
    public Sprite[] operationTypeSprites;
    public Sprite[] operationPreviewSprites;
    public Image operationIcon;
    public Image operationPreview;
    public Text txtSound;
    public Text txtMusic;
    public Text operationTxt;

    // Use this for initialization
    void Start () 
    {              
        operationIcon.sprite = operationTypeSprites[(int)GameStateManager.controllerType];
        txtSound.text = GameStateManager.enableSound ? "ON" : "OFF";
        txtMusic.text = GameStateManager.enableMusic ? "ON" : "OFF";

        // The saved type turns its toggle on, so the type rederived from touch.isOn below keeps it.
        if (GameStateManager.controllerType == ControllerType.BUTTONS)
        {
            touch.isOn = true;            
        }
        else
        {
            gravity.isOn = true;
        }
        // Called directly so the preview image and text are filled when the screen opens, even if
        // no toggle event fires.
        OnChangeTouchType(true);        

    }
	
    // Update is called once per frame
    void Update () {
        
    }

    public void OnClickOperation()
    {
        mainPage.SetActive(false);
        oprationPage.SetActive(true);
    }
    
    public void OnChangeTouchType(bool val)
    {
        Debug.Log("touchtype:" + val.ToString());
        // The argument is only logged. Reading touch.isOn gives the same result whichever toggle
        // raised the event.
        GameStateManager.controllerType = touch.isOn?ControllerType.BUTTONS:ControllerType.GSensor;
        operationPreview.sprite = operationPreviewSprites[(int)GameStateManager.controllerType];
        operationTxt.text = GameStateManager.controllerType == ControllerType.BUTTONS ? Language.instance.GetText(56) : Language.instance.GetText(55);
    }

    public void OnSelect()
    {
        // Re-derives the type before returning, so the main-page icon matches the toggles.
        GameStateManager.controllerType = touch.isOn?ControllerType.BUTTONS:ControllerType.GSensor;
        mainPage.SetActive(true);
        oprationPage.SetActive(false);
        operationIcon.sprite = operationTypeSprites[(int)GameStateManager.controllerType];
    }

    public void OnToggleSound()
    {
        GameStateManager.enableSound = !GameStateManager.enableSound;
        txtSound.text = GameStateManager.enableSound ? "ON" : "OFF";
    }
    
    public void OnToggleMusic()
    {
        GameStateManager.enableMusic = !GameStateManager.enableMusic;
        txtMusic.text = GameStateManager.enableMusic ? "ON" : "OFF";

        if (!GameStateManager.enableMusic)
        {
            // Music is stopped or restarted immediately to match the new flag.
            MusicManager.instance.StopMusic();
        }
        else
        {
            MusicManager.instance.PlayMusic();
        }
    }
}
