using UnityEngine;

public class UIAdapater : MonoBehaviour
{
    public UISettlement settlement;
    public HUD hud;

    // Use this for initialization
    void Start()
    {
        Init();
    }

    /// <summary>
    /// Registers this adapter's HUD with the UIManager, so UIManager.Awake must have run before
    /// this is called.
    /// </summary>
    public void Init()
    {
        UIManager.instance.hud = hud;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
