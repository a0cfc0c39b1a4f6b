/*
 * On the first pass, when LevelManager.instance is still null, this starts Umeng analytics, keeps
 * the screen from sleeping and spawns a persistent "Global" object. It then initialises ads and
 * records the player's start time. The start canvas is shown on every pass.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Bootstrap : MonoBehaviour
{ 
    public Transform globalTrans; 
    public GameObject startCanvas;
    // Start is called before the first frame update
    void Start()
    {
        // A null LevelManager.instance is taken as the first pass, so coming back to this scene
        // does not repeat the one-time setup.
        if (LevelManager.instance == null)
        {
            Umeng.Analytics.StartWithAppKeyAndChannelId(GlobalConfig.UMENG_APP_KEY, "Google Play");
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Transform trans = Instantiate(globalTrans);
            trans.name = "Global";
            DontDestroyOnLoad(trans);
            AdManager.instance.Init();
            PlayerData.instance.firstStartTime = System.DateTime.UtcNow;
            PlayerData.instance.CalcContinueStartDay();
        }
        startCanvas.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
