/*
 * Blinks a UI behaviour forever by toggling its enabled flag in a coroutine started when the
 * component starts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameObjectBlink : MonoBehaviour
{
    public Behaviour target;
    public int blinkCount = 3;
    public int waitTime = 5;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(StartBlink());
    }

    IEnumerator StartBlink()
    {
        while (true)
        {
            // Each blink is 0.12 s off then 0.12 s on, so the defaults take 0.72 s for three
            // blinks and then pause 5 s.
            for (int i = 0; i < blinkCount; i++)
            {
                target.enabled = false;
                yield return new WaitForSeconds(0.12f);
                target.enabled = true;
                yield return new WaitForSeconds(0.12f);
            }

            // Nothing exits the outer loop, so it runs until the coroutine is stopped.
            yield return new WaitForSeconds(waitTime);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
