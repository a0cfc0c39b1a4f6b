using UnityEngine;

public class TestAddMoney : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Developer key: A adds 1000 gold and logs this object's viewport position.
        if(Input.GetKeyDown(KeyCode.A))
        {
            PlayerData.instance.gold += 1000;

            Vector2 v2=RectTransformUtility.WorldToScreenPoint(null, this.transform.position);
            Vector3 w = Camera.main.ScreenToViewportPoint(v2);
            Debug.Log("worldPos:"+w);
        }
        if (GlobalConfig.DEBUG && Input.GetKeyDown(KeyCode.D))
        {
            // In debug builds only, D clears all saved PlayerPrefs.
            PlayerPrefs.DeleteAll();
        }
	}
}
