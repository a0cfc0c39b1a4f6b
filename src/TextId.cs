using UnityEngine;
using UnityEngine.UI;

public class TextId : MonoBehaviour
{
    public int id;

    private Text _text;
	// Use this for initialization
    void Awake()
    {
        _text = GetComponent<Text>();
        _text.text=Language.instance.GetText(id);
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
