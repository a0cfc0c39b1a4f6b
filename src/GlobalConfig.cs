/*
 * Holds shared tuning constants. BikeControlEx uses the speed factor and the terrain borders; the
 * other values are read elsewhere.
 */
using UnityEngine;

public class GlobalConfig
{
	public const float OVERTAKE_VEC_DIST = 5.0f;

	public const float OVERTAKE_HOR_DIST = 1.5f;

	/// <summary>
	/// Turns the bike's moveSpeed into km/h (BikeControlEx.speedKmh) and a top speed in km/h back.
	/// </summary>
	public const float MS_TO_KMH_FACTOR = 3.0f; 

	/// <summary>
	/// BikeControlEx keeps posX between these two borders. At or below crashSpeed it clamps the
	/// bike back onto the border, and above it it crashes.
	/// </summary>
	public const float RIGHT_BORDER_TERRAIN = 7.26f;

	public const float LEFT_BORDER_TERRAIN = -7.26f;

	public const float MAX_SPAWN_COUNT = 12.0f;

	public const float MIN_VEHICLE_DISTANCE = 14.0f;

	public const int MAX_LEVEL_COUNT_PET_PAGE = 10;

    public const int VIEW_RANGE = 250;

	public const bool DEBUG = false;

	public const int KM_TO_GOLD = 10;

	public const int REVIVE_ADD_TIME = 10;

	public const int REVIVE_WAIT_TIME = 5;

	public const int  PLAY_VIDEO_REVIVE_COUNT = 2;

	public const int MAX_PROB_VALUE = 10000;

	public const string UMENG_APP_KEY = "YOUR_UMENG_APP_KEY";

	public const int RATE_INTERVAL = 5;

	public const int SHOW_BANNER_LEVEL_GROUP = 3;

    public const int SHOW_WIND_SPEED_KMH = 90;

    public const int INTESECT_PAUSE_SPAN = 90;

    public const int INTESECT_ENDLEVEL_SPAN = 120;
}
