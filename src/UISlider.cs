/*
 * Page indicator: SetIndex gives the dot at idx pointSprites[0] and every other dot
 * pointSprites[1].
 */
using UnityEngine;
using UnityEngine.UI;

public class UISlider : MonoBehaviour
{
    private int _index;
    public Sprite[] pointSprites;
    public Image[] imgPoints;

    void Awake()
    {
        
    }

    // Use this for initialization
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
	
    }

    public void SetIndex(int idx)
    {
        _index = 0;
        for (int i = 0; i < imgPoints.Length; i++)
        {
            // With four dots and idx 2, only dot 2 is highlighted. An idx outside the range
            // highlights none.
            imgPoints[i].sprite = i == idx ? pointSprites[0] : pointSprites[1];
        }
    }
}
