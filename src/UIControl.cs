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
        // Skips the start screen when the player is returning to the menu from a game.
        if (PlayerData.instance.enterGame)
        {
            ClickStart();
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ClickStart()
    {
        mainPanel.SetActive(true);
        startLabel.SetActive(false);
    }

    public void ClickBack()
    {

    }
}
