/*
 * Holds process-wide static settings: the run state that the bike and camera scripts check, the
 * chosen controller type with its change callback, and sound and music switches stored in
 * PlayerPrefs as 1 or 0.
 */
using UnityEngine;

public class GameStateManager
{
    /// <summary>
    /// The game starts Finished, so the bike stays idle until the level's countdown sets Running.
    /// </summary>
    public static GameState state = GameState.Finished;

    public static System.Action onChangeControllerType;

    private static ControllerType _controllerType = ControllerType.GSensor;

    public static ControllerType controllerType {
        get { return _controllerType; }
        // The callback fires on every assignment, even when the value does not change.
        set { _controllerType = value;
            if(onChangeControllerType!= null)
            {
                onChangeControllerType();
            }
        }
    }

    private static string ENABLE_SOUND_KEY = "EnableSound";
    private static string ENABLE_MUSIC_KEY = "EnableMusic";
    public static bool enableSound
    {
        get {
            // With no stored key, the switch counts as on.
            if (!PlayerPrefs.HasKey(ENABLE_SOUND_KEY)) { 
                return true; 
            } else {
                return PlayerPrefs.GetInt(ENABLE_SOUND_KEY) == 1;
            }
        }
        set { 
            PlayerPrefs.SetInt(ENABLE_SOUND_KEY, value ? 1 : 0);
        }
    }

    public static bool enableMusic
    {
        get {
            if (!PlayerPrefs.HasKey(ENABLE_MUSIC_KEY)) { 
                return true; 
            } else {
                return PlayerPrefs.GetInt(ENABLE_MUSIC_KEY) == 1;
            }
        }
        set { 
            PlayerPrefs.SetInt(ENABLE_MUSIC_KEY, value ? 1 : 0);
        }
    }
}

public enum GameState { Running, Finished }

public enum ControllerType { GSensor, BUTTONS, GYROSCOPE }
