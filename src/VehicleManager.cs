using System.Collections.Generic;

/// <summary>
/// One vehicle's configuration: price and each attribute's value at level 0 and at level 10.
/// </summary>
public class VehicleCfgInfo
{
    public int id { get; set; }
    public int price { get; set; }
    public int[] startAttr { get; set; }
    public int[] topAttr { get; set; }

    /// <summary>
    /// Linear from startAttr at level 0 to topAttr at level 10, as UIEnergyBar shows it.
    /// </summary>
    public int GetAttr(int index, int level)
    {
        return startAttr[index] + level * (topAttr[index] - startAttr[index]) / 10;
    }

    public VehicleInfo CreateVehicle()
    {
        VehicleInfo info = new VehicleInfo(id);
        for (int i = 0; i < info.attr.Length; i++)
        {
            info.attr[i] = GetAttr(i, 1);
        }
        return info;
    }
}

/// <summary>
/// The gold each attribute costs to go from level to level + 1.
/// </summary>
public class VehicleLevelUpInfo
{
    public int level { get; set; }
    public int[] consumeGold { get; set; }
}

public class VehicleManager
{
    static private VehicleManager _instance;
    static public VehicleManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new VehicleManager();
                _instance.Load();
            }
            return _instance;
        }
    }

    public List<VehicleCfgInfo> vehicleList = new List<VehicleCfgInfo>();
    private List<VehicleLevelUpInfo> _levelUpList = new List<VehicleLevelUpInfo>();

    public void Load()
    {
        vehicleList = Utils.LoadXML<VehicleCfgInfo>("Cfg/Vehicle");
        _levelUpList = Utils.LoadXML<VehicleLevelUpInfo>("Cfg/VehicleLevelUp");
    }

    public VehicleCfgInfo GetVehicleInfo(int id)
    {
        for (int i = 0; i < vehicleList.Count; i++)
        {
            if (vehicleList[i].id == id)
                return vehicleList[i];
        }
        return null;
    }

    /// <summary>
    /// Null when there is no next level (level 10 and above).
    /// </summary>
    public VehicleLevelUpInfo GetLevelUpInfo(int level)
    {
        for (int i = 0; i < _levelUpList.Count; i++)
        {
            if (_levelUpList[i].level == level)
                return _levelUpList[i];
        }
        return null;
    }
}
