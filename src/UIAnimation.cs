/*
 * Animates a UI image by stepping its material's main texture vertical offset through four values,
 * one step every playSpeed seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAnimation : MonoBehaviour
{
    public Image image;
    public float[] offset = new float[4];
    public float playSpeed = 0.5f;

    private float _runTime = 0;
    private int _animationIndex;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        _runTime += Time.deltaTime;
        if (_runTime >= playSpeed)
        {
            // The modulo cycles through the first four offsets, so the sixth step (index 5) uses
            // offset[1].
            image.material.SetTextureOffset("_MainTex", new Vector2(0, offset[_animationIndex % 4]));
            _animationIndex++;
            _runTime = 0;
        }
    }
}
