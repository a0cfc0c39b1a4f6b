/*
 * Shows one upgrade row for a vehicle attribute. When info is given, it shows the gold cost and
 * level-up controls; when info is null, it shows the max marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleUpgradeItem : MonoBehaviour
{
    public Text txtConsume;
    public GameObject btnLevelUp;
    public GameObject upArrow;
    public GameObject textMax;
    public GameObject levelUpTip;

    // Use this for initialization
    void Start()
    {
	
    }

    // Update is called once per frame
    void Update()
    {
	
    }

    public void SetLevelUpInfo(VehicleLevelUpInfo info, int attrIndex)
    {
        if (info != null)
        {
            txtConsume.text = info.consumeGold[attrIndex] + string.Empty;
            upArrow.SetActive(true);
            textMax.SetActive(false);
            btnLevelUp.SetActive(true);
            // The tip shows only when the player can pay; for example, a cost of 500 with 499 gold
            // hides it.
            levelUpTip.SetActive(PlayerData.instance.gold >= info.consumeGold[attrIndex]);
        }
        else
        {
            // txtConsume keeps whatever text it had before.
            upArrow.SetActive(false);
            textMax.SetActive(true);
            btnLevelUp.SetActive(false);
            levelUpTip.SetActive(false);
        }
    }
}
