/*
 * Shows a segmented bar with one Image per child of barTrans. It fills the first curLevel segments
 * and prints the value reached at that level against the maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEnergyBar : MonoBehaviour
{
    public Sprite emptySprite;
    public Sprite fullSprite;
    public Text txtDesc;
    public Transform barTrans;
    private Image[] _items;
    private int _itemCount;

    void Awake()
    {
        // Every child of barTrans must carry an Image, because the children are cached only once,
        // here.
        _itemCount = barTrans.childCount;
        _items = new Image[_itemCount];
        Transform trans;
        for (int i = 0; i < _itemCount; ++i)
        {
            trans = barTrans.GetChild(i);
            _items[i] = trans.GetComponent<Image>();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Show(int curLevel, int initVal, int maxVal)
    {
        for (int i = 0; i < _itemCount; ++i)
        {
            _items[i].sprite = emptySprite;
            if (i < curLevel)
            {
                _items[i].sprite = fullSprite;
            }
        }

        // Integer math over ten levels. For example, initVal 100, maxVal 200 and curLevel 3 give
        // 100 + 300 / 10 = 130, shown as 130/200, and level 10 reaches maxVal.
        int real = initVal + curLevel * (maxVal - initVal) / 10;
        txtDesc.text = "<color=#FEB201FF>" + real + "</color>/" + maxVal;
    }
}
