/*
 * Loads the daily prize list from the Cfg/Daily XML once, in the first instance's Awake. It
 * reports each prize's state from a PlayerPrefs flag under DAILY_PRIZE_PREFIX plus its id,
 * compared with PlayerData's continueStartDay. Taking a prize sets that flag and raises
 * onGetPrize.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DailyPrizeManager : MonoBehaviour
{
    private static DailyPrizeManager _instance;

    public const string DAILY_PRIZE_PREFIX = "DailyPrize";

    public System.Action onGetPrize;

    public static DailyPrizeManager instance
    {
        get { return _instance;}
    }

    private List<DailyPrizeItem> _dailyPrizeList = new List<DailyPrizeItem>();

    public List<DailyPrizeItem> dailyPrizeList
    {
        get { return _dailyPrizeList; }
        set { _dailyPrizeList = value; }
    }

    void Awake()
    {
        if (_instance == null ) {
            _instance = this;
            _dailyPrizeList = Utils.LoadXML<DailyPrizeItem>("Cfg/Daily");
        }
    }

    /// <summary>
    /// Returns 0 if the prize is already taken and 1 if its id is the day after continueStartDay;
    /// any other id returns 2. For example, with continueStartDay 2, id 3 returns 1.
    /// </summary>
    public int CanTakeDailyPrize(int id)
    {
        string daliyPerfixKey = DAILY_PRIZE_PREFIX + id;
        if (PlayerPrefs.HasKey(daliyPerfixKey)) {
            return 0;
        }

        int curDay = PlayerData.instance.continueStartDay;
        if (curDay + 1 == id) {
            return 1;
        } else {
            return 2;
        }
    }

    public void TakeDailyPrize(int id)
    {
        string daliyPerfixKey = DAILY_PRIZE_PREFIX + id;
        PlayerPrefs.SetInt(daliyPerfixKey, 1);

        if (onGetPrize != null) {
            onGetPrize();
        }
    }

    /// <summary>
    /// Scans the list in order and returns the first non-zero result, so it returns 0 only when
    /// every prize has been taken or the list is empty.
    /// </summary>
    public int haveDailyPrize
    {
        get{ 
            for (int i = 0; i < _dailyPrizeList.Count; ++i)
            {
                int result = CanTakeDailyPrize(_dailyPrizeList[i].id);
                if (result == 1) {
                    return 1;
                } else if (result == 2) {
                    return 2;
                }
            }
            return 0;
        }
    }
}
