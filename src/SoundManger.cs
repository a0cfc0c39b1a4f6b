/*
 * Plays the engine loops, crossfaded by bike speed, plus one-shot effects gated by
 * GameStateManager.enableSound. instance is set in Start, so it is null before then. When the game
 * is finished, Update mutes all three engine loops every frame.
 */
using UnityEngine;

public class SoundManger : MonoBehaviour {

    public AudioSource idleEngine;
    public AudioSource lowEngine;
    public AudioSource highEngine;
    public AudioSource crashSound;
    public AudioSource coinSound;
    public AudioSource startSound;
    public AudioSource countDownSound;
    private BikeControlEx _bikeControl;

    public float idleSpeed;
    public float shiftUpSpeed;

    private static SoundManger _instance;

    public static SoundManger instance
    {
        get
        {
            return _instance;
        }

    }

	// Use this for initialization
	void Start () {
        _instance = this;
	}
	
	// Update is called once per frame
	void Update () {
       if(GameStateManager.state == GameState.Finished)
        {
            idleEngine.volume = 0;
            lowEngine.volume = 0;
            highEngine.volume = 0;
            return;
        }
        // With sound disabled, the engine volumes and pitches keep their last values.
        if(!GameStateManager.enableSound)
            return;
        
        _bikeControl = BikeControlEx.instance;
        float curSpeed = _bikeControl.moveSpeed;
        // There are three bands: above shiftUpSpeed the high loop plays, between idleSpeed and
        // shiftUpSpeed the low loop plays, otherwise the idle loop. Each frame moves every volume
        // 10% toward its target, so the fade speed depends on frame rate.
        if(curSpeed > shiftUpSpeed)
        {
            idleEngine.volume = Mathf.Lerp(idleEngine.volume, 0, 0.1f);
            lowEngine.volume = Mathf.Lerp(lowEngine.volume, 0, 0.1f);
            highEngine.volume = Mathf.Lerp(highEngine.volume, 1, 0.1f);
        }
        else if(curSpeed > idleSpeed)
        {
            idleEngine.volume = Mathf.Lerp(idleEngine.volume, 0, 0.1f);
            lowEngine.volume = Mathf.Lerp(lowEngine.volume, 1, 0.1f);
            highEngine.volume = Mathf.Lerp(highEngine.volume, 0, 0.1f);
        }
        else
        {
            idleEngine.volume = Mathf.Lerp(idleEngine.volume, 1, 0.1f);
            lowEngine.volume = Mathf.Lerp(lowEngine.volume, 0, 0.1f);
            highEngine.volume = Mathf.Lerp(highEngine.volume, 0, 0.1f);
        }
        // With idleSpeed 10, shiftUpSpeed 30 and speed 20, the value is 1.2 + 0.5 = 1.7, and
        // divided by 3 it gives about 0.57. The clamp keeps pitch between 1/3 and 10/3.
        float pitch = Mathf.Clamp(1.2f + (_bikeControl.moveSpeed - idleSpeed) / (shiftUpSpeed - idleSpeed),
                                  1, 10f)/3;
        idleEngine.pitch = pitch;
        highEngine.pitch = pitch;
        lowEngine.pitch = pitch;
	}

    public void PlayCrashSound()
    {
        if(GameStateManager.enableSound)
        crashSound.GetComponent<AudioSource>().Play();
    }

    public void PlayEatCoinSound()
    {
        if(GameStateManager.enableSound)
        coinSound.GetComponent<AudioSource>().Play();
    }

    public void PlayStartSound()
    {
        if(GameStateManager.enableSound)
        startSound.GetComponent<AudioSource>().Play();
    }

    public void PlayCountDownSound(bool bPlay)
    {
        // Starting does not restart a countdown that is already playing. Stopping happens
        // regardless of enableSound.
        if (bPlay)
        {
            if (GameStateManager.enableSound && !countDownSound.isPlaying)
            {
                countDownSound.Play();
            }
        }
        else
        {
            countDownSound.Stop();
        }
    }
}
