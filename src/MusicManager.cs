/*
 * Plays the menu music from the music AudioSource when this object starts and again whenever Entry
 * or Garage loads. It plays only if music is enabled and the track is not already playing.
 * StopMusic halts it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Menu music on Global: plays in the Entry and Garage scenes, stops when a level loads.
/// </summary>
public class MusicManager : MonoBehaviour
{
    private static MusicManager _instance;
    public AudioSource music;

    public static MusicManager instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void Start()
    {
        PlayMusic();
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Unity's overloaded == makes this null once the object is destroyed while the sceneLoaded
        // handler is still subscribed, so the call returns early.
        if (this == null)
            return;
        if (scene.name == "Entry" || scene.name == "Garage")
        {
            PlayMusic();
        }
    }

    public void PlayMusic()
    {
        // The isPlaying check keeps a reload of Entry or Garage from restarting a track already
        // running.
        if (music != null && GameStateManager.enableMusic && !music.isPlaying)
        {
            music.Play();
        }
    }

    public void StopMusic()
    {
        if (music != null)
        {
            music.Stop();
        }
    }
}
