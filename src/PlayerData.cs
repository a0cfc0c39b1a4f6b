/*
 * Holds the player's progress as a lazily created singleton. Scalar values such as gold, best
 * distance, streaks and one-shot flags are read from and written to PlayerPrefs on every access.
 * Unlocked level groups and bought vehicles live in two lists. Save writes those lists to save.dat
 * under persistentDataPath, and Load reads them back. The first access to instance buys vehicle 1
 * and then calls Load, which replaces both lists whenever a save file exists.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.IO;

public class PlayerData {
    public static string FIRST_START_TIME_KEY = "firstStartTime";
    public static string LAST_START_TIME_KEY = "lastStartTime";
    public static string CONTINUE_START_DAY = "continueStartDay";
    public static string USE_VEHICLE_KEY = "UseVehicle";
    public static string GOLD_KEY = "GoldKey";
    public static string BEST_DISTANCE_KEY = "BetDistanceKey";
    public static string NEW_BIE_KEY = "NewBieKey";
    public static string FINISH_LEVEL_KEY = "FinishLevelKey";
    public static string RATE_SPAN_PASSDAYS_KEY = "RateSpanPassDaysKey";    //给app打评分的 间隔天数
    public static string COMBO_WIN_COUNT_KEY = "ComboWinCount";            //连赢次数
    public static string FIRST_INTERSTITIAL_KEY = "FirstInterstitial";
    public static string TRACK_LEVEL_FIRST_KEY = "TRACK_LEVEL_KEY";          //跟踪1层级
    public static string TRACK_LEVEL_TWICE_KEY = "TRACK_LEVEL_ONCE_KEY";     //跟踪2层级
    public static string REVIVE_COUNT_KEY = "ReviveCount";
    private static PlayerData _instance;

    private int _curUseVehicle;
    private ObscuredInt _gold;
    public System.Action<int> onChangeGold;
    private ObscuredFloat _bestDistance;
    private List<VehicleInfo> _boughtVehicles = new List<VehicleInfo>();
    private bool _newBie = true;
    private List<int> _unlockLevel = new List<int>();
    /// <summary>
    /// After Save or Load this holds the last group id in list order. It stays 1 until then.
    /// </summary>
    public int curUnlockLevelGroup = 1;


    public bool enterGame = false;

    public bool startLevel = false;


    /// <summary>
    /// The order matters. Vehicle 1 is bought before Load, so it is kept only when no save file
    /// exists. Otherwise Load clears the list and uses the saved vehicles instead.
    /// </summary>
    public static PlayerData instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new PlayerData();
                _instance.Buy(VehicleManager.instance.GetVehicleInfo(1));
                _instance.Load();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Returns the new VehicleInfo only when no bought vehicle has that id. A duplicate id returns
    /// null and leaves the list unchanged. Gold is not charged and nothing is saved here.
    /// </summary>
    public VehicleInfo Buy(VehicleCfgInfo vehicleCfg)
    {
        if(GetBoughtVehicle(vehicleCfg.id) == null)
        {
            VehicleInfo vehicle = vehicleCfg.CreateVehicle();
            _boughtVehicles.Add(vehicle);
            return vehicle;
        }
        return null;
    }

    /// <summary>
    /// Linear search by id. Returns null when that id was never bought.
    /// </summary>
    public VehicleInfo GetBoughtVehicle(int id)
    {
        for(int i=0; i<_boughtVehicles.Count; i++)
        {
            if(_boughtVehicles[i].id == id)
            {
                return _boughtVehicles[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Null when the stored current vehicle id is not in the bought list.
    /// </summary>
    public VehicleInfo curVehicle
    {
        get
        {
            return GetBoughtVehicle(curUseVehicle);
        }
    }

    public DateTime firstStartTime
    {
        // Writes only when no first start time is stored yet, and seeds the last start time with
        // the same moment so the day streak starts from it. Later assignments are ignored.
        set
        {
            if (!PlayerPrefs.HasKey(FIRST_START_TIME_KEY))
            {
                PlayerPrefs.SetFloat(FIRST_START_TIME_KEY, value.ToFileTimeUtc());
                PlayerPrefs.SetFloat(LAST_START_TIME_KEY, value.ToFileTimeUtc());
            }
            
        }

        // Falls back to the current UTC time when nothing is stored. The file time is stored with
        // SetFloat and cast back to long when read.
        get
        {
            if (PlayerPrefs.HasKey(FIRST_START_TIME_KEY))
            {
                Single data = PlayerPrefs.GetFloat(FIRST_START_TIME_KEY);
                return System.DateTime.FromFileTimeUtc((long)data);
            }
            else
            {
                return DateTime.UtcNow;
            }
        }
    }

    /* 设置当天启动时间 */
    public DateTime lastPlayDay
    {
        set
        {
            // Only whole 24-hour spans count. With 10:00 stored, a value of 09:00 the next day
            // gives Days 0 and is not stored.
            int days = (value - lastPlayDay).Days;
            if (days > 0)
            {
                PlayerPrefs.SetFloat(LAST_START_TIME_KEY, value.ToFileTimeUtc());     
            }
        }

        get
        {
            if (PlayerPrefs.HasKey(LAST_START_TIME_KEY))
            {
                Single data = PlayerPrefs.GetFloat(LAST_START_TIME_KEY);
                return System.DateTime.FromFileTimeUtc((long)data);
            }
            else
            {
                return DateTime.UtcNow;
            }
        }

    }
    //计算当天启动的连续次数
    public void CalcContinueStartDay()
    {
        // A passDay of 0 changes nothing. A passDay of exactly 1 extends the streak, and 2 or more
        // resets it to 0. For example, last play at 10:00 and now 11:00 the next day gives passDay
        // 1, so the streak goes up.
        DateTime curTime = DateTime.UtcNow;
        int passDay = (curTime - lastPlayDay).Days;
        if (passDay > 0)
        {
            lastPlayDay = curTime;
            if (passDay == 1)
            {
                continueStartDay++;
            }
            else
            {
                continueStartDay = 0;
            }
        }
    }

    public int continueStartDay
    {
        set
        {
            PlayerPrefs.SetInt(CONTINUE_START_DAY, value);
        }

        get
        {
            return PlayerPrefs.HasKey(CONTINUE_START_DAY) ? PlayerPrefs.GetInt(CONTINUE_START_DAY) : 0;
        }
    }

    /// <summary>
    /// Defaults to id 1, the vehicle that instance buys on first access.
    /// </summary>
    public int curUseVehicle
    {
        get
        {
            return PlayerPrefs.HasKey(USE_VEHICLE_KEY) ? PlayerPrefs.GetInt(USE_VEHICLE_KEY) : 1;
        }
        set
        {
            PlayerPrefs.SetInt(USE_VEHICLE_KEY, value);
        }
    }

    public int gold
    { 
        get
        {
            // Re-reads PlayerPrefs on every get. A fresh player starts with 10 gold.
            _gold =  PlayerPrefs.HasKey(GOLD_KEY) ? PlayerPrefs.GetInt(GOLD_KEY) : 10;
            return _gold;
        }
        set
        {
            // Stores whatever value it is given and passes the new total to onChangeGold
            // listeners, if any are registered.
            _gold = value;
            PlayerPrefs.SetInt(GOLD_KEY, _gold);
            if (onChangeGold != null)
            {
                onChangeGold(_gold);
            }
        }
    }

    public float bestDistance
    {
        get
        {
            _bestDistance = PlayerPrefs.HasKey(BEST_DISTANCE_KEY) ? PlayerPrefs.GetFloat(BEST_DISTANCE_KEY) : 0;
            return _bestDistance;
        }
        // Does not compare with the old value, so callers decide whether a distance is a new best.
        set
        {
            _bestDistance = value;
            PlayerPrefs.SetFloat(BEST_DISTANCE_KEY, _bestDistance);
        }
    }

    public bool newBie
    {
        set
        {
            // Stored as 1 or 0. The getter reports true until false is stored.
            PlayerPrefs.SetInt(NEW_BIE_KEY, value?1:0);
        }

        get
        {
            return (PlayerPrefs.HasKey(NEW_BIE_KEY) ? PlayerPrefs.GetInt(NEW_BIE_KEY) == 1 : true);
        }
        
    }

    public int rateFinishLevelCount
    {
        get
        {
            return PlayerPrefs.HasKey(FINISH_LEVEL_KEY) ? PlayerPrefs.GetInt(FINISH_LEVEL_KEY) : 0;
        }
        set
        {
            PlayerPrefs.SetInt(FINISH_LEVEL_KEY, value);
        }
    }

    public int rateSpanPassDays
    {
        get
        {
            return PlayerPrefs.HasKey(RATE_SPAN_PASSDAYS_KEY) ? PlayerPrefs.GetInt(RATE_SPAN_PASSDAYS_KEY) : 0;
        }
        set
        {
            PlayerPrefs.SetInt(RATE_SPAN_PASSDAYS_KEY, value);
        }
    }

    public int comboWinCount
    {
        get
        {
            return PlayerPrefs.HasKey(COMBO_WIN_COUNT_KEY) ? PlayerPrefs.GetInt(COMBO_WIN_COUNT_KEY) : 0;
        }
        set
        {
            PlayerPrefs.SetInt(COMBO_WIN_COUNT_KEY, value);
        }
    }

    /// <summary>
    /// This flag and the two below are presence flags. Any assignment, even false, writes 1, and
    /// the getter is true once the key exists. They cannot be cleared through these setters.
    /// </summary>
    public bool firstInterst
    {
        set
        {
            PlayerPrefs.SetInt(FIRST_INTERSTITIAL_KEY, 1);
        }
        get
        {
            return PlayerPrefs.HasKey(FIRST_INTERSTITIAL_KEY) ? true : false;
        }
    }
    public bool trackLevelFirst
    {
        set
        {
            PlayerPrefs.SetInt(TRACK_LEVEL_FIRST_KEY, 1);
        }
        get
        {
            return PlayerPrefs.HasKey(TRACK_LEVEL_FIRST_KEY) ? true : false;
        }
    }
    public bool trackLevelTwice
    {
        set
        {
            PlayerPrefs.SetInt(TRACK_LEVEL_TWICE_KEY, 1);
        }
        get
        {
            return PlayerPrefs.HasKey(TRACK_LEVEL_TWICE_KEY) ? true : false;
        }
    }

    /// <summary>
    /// Held in memory only, not in PlayerPrefs, so it starts at 0 on every run.
    /// </summary>
    public int reviveCount
    {
        get;
        set;
    }

    public void UnlockLevel(int groupId)
    {
        // Ignores a group that is already unlocked. Otherwise it appends the group and rewrites
        // the whole save file, including the vehicles.
        if (_unlockLevel.Contains(groupId))
            return;
        _unlockLevel.Add(groupId);
        Save();
    }

    public bool IsUnlock(int groupId)
    {
        return _unlockLevel.Contains(groupId);
    }

    /// <summary>
    /// The layout is: an int count of unlocked groups, each group id, an int count of bought
    /// vehicles, then each vehicle's own Save data. Load reads in exactly this order, so any change
    /// must be mirrored there and in VehicleInfo.Save and VehicleInfo.Load.
    /// </summary>
    public void Save()
    {
        string savefile = Application.persistentDataPath + "/save.dat";
        FileStream stream = new FileStream(savefile, FileMode.OpenOrCreate);
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(_unlockLevel.Count);
        for(int i=0; i<_unlockLevel.Count; i++)
        {
            curUnlockLevelGroup = _unlockLevel[i];
            writer.Write(_unlockLevel[i]);
        }
        writer.Write(_boughtVehicles.Count);
        for(int i=0; i<_boughtVehicles.Count; i++)
        {
            _boughtVehicles[i].Save(writer);
        }
        stream.Flush();
        stream.Close();
    }

    public void Load()
    {
        string savefile=Application.persistentDataPath +"/save.dat";
        if (System.IO.File.Exists(savefile))
        {
            // Both lists are cleared before reading, so the saved data replaces anything added
            // earlier, such as vehicle 1 from instance.
            _unlockLevel.Clear();
            _boughtVehicles.Clear();
            FileStream stream = new FileStream(savefile, FileMode.OpenOrCreate);
            BinaryReader binReader = new BinaryReader(stream);
            int unlockCount = binReader.ReadInt32();
            for(int i=0; i<unlockCount; i++)
            {
                curUnlockLevelGroup = binReader.ReadInt32();
                _unlockLevel.Add(curUnlockLevelGroup);
            }
            int boughtCount = binReader.ReadInt32();
            for(int i=0; i<boughtCount; i++)
            {
                _boughtVehicles.Add(VehicleInfo.Load(binReader));
            }
            stream.Close();
        }
        else
        {
            // Without a save file, only group 1 is unlocked. This is not written to disk until
            // Save runs.
            _unlockLevel.Add(1);
        }
    }

}
