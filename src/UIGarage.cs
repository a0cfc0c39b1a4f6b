/*
 * Shows the garage one configured vehicle at a time, chosen by _index into VehicleManager's
 * vehicleList, and lets the player step through the vehicles and buy, upgrade or select the shown
 * one. Each button handler changes PlayerData, saves wherever gold is spent, then calls Refresh.
 * Refresh redraws every widget from PlayerData and records the gold it drew, so Update redraws
 * only when gold changes elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The garage screen: one vehicle at a time, with its attributes, upgrades, buy and use.
/// </summary>
public class UIGarage : MonoBehaviour
{
    public UISlider slider;
    public Image imgVehicle;
    public Sprite[] vehicleSprites;
    public Text txtGold;
    public UIEnergyBar[] energyBars;
    public VehicleUpgradeItem[] upgradeItems;
    public GameObject btnBuy;
    public Text txtPrice;
    public GameObject btnUse;
    public GameObject inUseFlag;
    /// <summary>
    /// A position in vehicleList, not a vehicle id; it stays 0 when no entry matches curUseVehicle.
    /// </summary>
    private int _index;
    private int _shownGold;

    void Start()
    {
        // Opens on the vehicle in use.
        for (int i = 0; i < VehicleManager.instance.vehicleList.Count; i++)
        {
            if (VehicleManager.instance.vehicleList[i].id == PlayerData.instance.curUseVehicle)
            {
                _index = i;
            }
        }
        Refresh();
    }

    void Update()
    {
        // Gold can change from outside the screen (the developer key), so it is watched here.
        if (PlayerData.instance.gold != _shownGold)
        {
            Refresh();
        }
    }

    VehicleCfgInfo curCfg
    {
        get { return VehicleManager.instance.vehicleList[_index]; }
    }

    public void OnPrev()
    {
        Move(-1);
    }

    public void OnNext()
    {
        Move(1);
    }

    void Move(int step)
    {
        int count = VehicleManager.instance.vehicleList.Count;
        // Adding count before the modulo keeps the index from going negative when stepping back
        // from 0: with 5 vehicles, (0 - 1 + 5) % 5 = 4, so it wraps to the last one.
        _index = (_index + step + count) % count;
        Refresh();
    }

    public void OnLevelUp(int attr)
    {
        VehicleInfo vehicle = PlayerData.instance.GetBoughtVehicle(curCfg.id);
        if (vehicle == null)
        {
            return;
        }
        // The cost is looked up by the attribute's current level; a null info means there is no
        // next level, so nothing is spent.
        VehicleLevelUpInfo info = VehicleManager.instance.GetLevelUpInfo(vehicle.attrLevel[attr]);
        if (info == null || PlayerData.instance.gold < info.consumeGold[attr])
        {
            return;
        }
        PlayerData.instance.gold -= info.consumeGold[attr];
        vehicle.attrLevel[attr]++;
        // The stored value is recomputed from the new level, not incremented: with start 100 and
        // top 200, level 3 gives 100 + 3 * 100 / 10 = 130.
        vehicle.attr[attr] = curCfg.GetAttr(attr, vehicle.attrLevel[attr]);
        PlayerData.instance.Save();
        Refresh();
    }

    public void OnBuy()
    {
        // Buying a vehicle already owned, or with too little gold, returns without any change.
        if (PlayerData.instance.GetBoughtVehicle(curCfg.id) != null || PlayerData.instance.gold < curCfg.price)
        {
            return;
        }
        PlayerData.instance.gold -= curCfg.price;
        PlayerData.instance.Buy(curCfg);
        PlayerData.instance.Save();
        Refresh();
    }

    public void OnUse()
    {
        if (PlayerData.instance.GetBoughtVehicle(curCfg.id) != null)
        {
            PlayerData.instance.curUseVehicle = curCfg.id;
            Refresh();
        }
    }

    public void OnBack()
    {
        PlayerData.instance.enterGame = true;
        SceneManager.LoadSceneAsync("Entry");
    }

    void Refresh()
    {
        VehicleCfgInfo cfg = curCfg;
        VehicleInfo vehicle = PlayerData.instance.GetBoughtVehicle(cfg.id);
        // Recording the gold drawn here stops Update from calling Refresh again until gold
        // changes.
        _shownGold = PlayerData.instance.gold;
        txtGold.text = _shownGold + string.Empty;
        slider.SetIndex(_index);
        // Sprites are indexed by id - 1, so vehicle ids must start at 1 and follow the sprite
        // order.
        imgVehicle.sprite = vehicleSprites[cfg.id - 1];
        for (int i = 0; i < energyBars.Length; i++)
        {
            // An unowned vehicle's bars show level 1.
            int level = vehicle != null ? (int)vehicle.attrLevel[i] : 1;
            energyBars[i].Show(level, cfg.startAttr[i], cfg.topAttr[i]);
            // An unowned vehicle shows neither the cost nor MAX.
            upgradeItems[i].SetLevelUpInfo(vehicle != null ? VehicleManager.instance.GetLevelUpInfo(level) : null, i);
            // This line can only switch textMax off: it stays on only when the vehicle is owned
            // and SetLevelUpInfo left it on.
            upgradeItems[i].textMax.SetActive(vehicle != null && upgradeItems[i].textMax.activeSelf);
        }
        // Exactly one of buy, use and the in-use flag shows: buy when unowned, use when owned but
        // not selected, the flag when owned and selected.
        bool inUse = vehicle != null && cfg.id == PlayerData.instance.curUseVehicle;
        btnBuy.SetActive(vehicle == null);
        txtPrice.text = cfg.price + string.Empty;
        btnUse.SetActive(vehicle != null && !inUse);
        inUseFlag.SetActive(inUse);
    }
}
