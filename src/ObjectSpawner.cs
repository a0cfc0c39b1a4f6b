using UnityEngine;

public class ObjectSpawner : MonoBehaviour {

    public Transform treeTrans;
    public int prob = 3000;//刷树概率
	// Use this for initialization
	void Start () {
        // Range's upper bound is exclusive, so prob is a chance out of 10000: 3000 gives 30%.
        if (prob > Random.Range(0, GlobalConfig.MAX_PROB_VALUE)) {
            gameObject.SetActive(true);
        } else {
            gameObject.SetActive(false);
        }
        StaticBatchingUtility.Combine(transform.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
