using UnityEngine;

/// <summary>
/// The tutorial window. Its close button marks the tutorial seen, hides it and calls onEnd.
/// </summary>
public class UINewBie : MonoBehaviour
{
    public System.Action onEnd;

    public void OnClose()
    {
        PlayerData.instance.newBie = false;
        gameObject.SetActive(false);
        if (onEnd != null)
        {
            onEnd();
        }
    }
}
