/*
 * One daily-reward entry. Init binds a DailyPrizeItem and sets the button state from the manager's
 * status code, and OnTake records the claim, credits the gold and closes the enclosing panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDailyItem : MonoBehaviour
{
    public Text txtHeader;
    public Text txtGold;
    public GameObject takenFlag;
    public GameObject btnTake;
    private DailyPrizeItem _prizeItem;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnTake()
    {
        // OnTake needs Init to have run first, or it only logs an error.
        if (_prizeItem == null)
        {
            Debug.LogError("Error");
            return;
        }
        DailyPrizeManager.instance.TakeDailyPrize(_prizeItem.id);

        takenFlag.SetActive(true);
        btnTake.SetActive(false);
        // The item's gold is added to PlayerData here, after the manager has recorded the claim.
        PlayerData.instance.gold += _prizeItem.gold;
        // Hides the object two levels up in the hierarchy.
        transform.parent.parent.gameObject.SetActive(false);
    }

    public void Init(DailyPrizeItem item)
    {
        _prizeItem = item;
        txtHeader.text = item.title;
        txtGold.text = item.gold + "";

        // Code 0 shows the taken flag, 1 shows an active claim button, and 2 shows a visible but
        // disabled button. Any other code leaves the objects as they were.
        int result = DailyPrizeManager.instance.CanTakeDailyPrize(item.id);
        if (result == 0)
        {
            btnTake.SetActive(false);
            takenFlag.SetActive(true);
        }
        else if (result == 1)
        {
            btnTake.SetActive(true);
            takenFlag.SetActive(false);
            btnTake.GetComponent<Button>().interactable = true;
        }
        else if (result == 2)
        {
            btnTake.SetActive(true);
            takenFlag.SetActive(false);
            btnTake.GetComponent<Button>().interactable = false;
        }


    }

}
