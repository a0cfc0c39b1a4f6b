/*
 * Fills the daily-reward panel by pairing its child UIDailyItem components with the manager's
 * prize list by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIDailyPanel : MonoBehaviour
{
    public GameObject itemsPanel;

    void Start()
    {
        UIDailyItem[] items = itemsPanel.GetComponentsInChildren<UIDailyItem>();
        List<DailyPrizeItem> itemList = DailyPrizeManager.instance.dailyPrizeList;
        // Child order follows the hierarchy, so the first child gets the first prize. If the
        // counts differ, no item is initialised.
        if (itemList.Count != items.Length)
        {
            Debug.LogError("Cfg Error!");
            return;
        }

        for (int i = 0; i < items.Length; i++)
        {
            items[i].Init(itemList[i]);
        }
    }

    //调试专用，按 A 键清除所有 PlayerPrefs 记录
    void Update()
    {
        if (GlobalConfig.DEBUG && Input.GetKeyDown(KeyCode.A))
            PlayerPrefs.DeleteAll();
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }
}
