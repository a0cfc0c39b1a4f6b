/*
 * Home-screen garage button that shows the selected vehicle's sprite and loads the Garage scene
 * asynchronously when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISelectGarage : MonoBehaviour
{
    public Sprite[] vehicleSprites;
    public Image selectGarage;
    /// <summary>
    /// Static, so it survives scene loads and the start interstitial is shown only once per run.
    /// </summary>
    public static bool showStartInterstitial = false;
	// Use this for initialization
	void Start () {
	    if (!showStartInterstitial)
	    {
	        AdManager.instance.curAd.ShowInterstitial(AlneNorAd.PAGE_HOME, 0, 0);
	        Debug.Log("Show Start Interstitial");
	        showStartInterstitial = true;
	    }
	    // Vehicle numbers start at 1, so vehicle 1 uses vehicleSprites[0].
	    selectGarage.sprite = vehicleSprites[PlayerData.instance.curUseVehicle - 1];
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnClick()
    {
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Garage");
    }
}
