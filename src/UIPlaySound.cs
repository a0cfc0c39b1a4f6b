/*
 * Plays the assigned AudioSource only while sound is enabled in GameStateManager. If no source is
 * assigned, nothing plays.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIPlaySound : MonoBehaviour
{
    public AudioSource sound;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PlaySound()
    {
        if (GameStateManager.enableSound && sound != null)
        {
            sound.Play();
        }
    }
}
