using UnityEngine;

public class TestMusic : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Needs an AudioSource on this object. It plays once on start.
        GetComponent<AudioSource>().Play();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
