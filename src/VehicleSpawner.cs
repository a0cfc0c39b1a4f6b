using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// The level's traffic, on the VehicleManager prefab; the newest one is the instance. While
/// Running it keeps vehicles ahead of the bike in four lanes, lays rows of coins, drops vehicles
/// left behind and reports each close overtake. On a two-way track the lanes left of the centre
/// line carry oncoming traffic.
/// </summary>
public class VehicleSpawner : MonoBehaviour
{
	public SpawnPool vehiclePool;

	public SpawnPool coinPool;

	public string[] vehicleNames = { "Car", "Truck" };

	public string coinName = "Coin";

	static readonly float[] LANES = { -5.4f, -1.8f, 1.8f, 5.4f };

	const float FIRST_SPAWN_AHEAD = 40.0f;

	const float DROP_BEHIND = 20.0f;

	const int COINS_PER_ROW = 5;

	private static VehicleSpawner _instance;

	public static VehicleSpawner instance
	{
		get { return _instance; }
	}

	private List<VehicleObject> _vehicles = new List<VehicleObject>();

	private HashSet<VehicleObject> _judged = new HashSet<VehicleObject>();

	private bool _started;

	private float _nextZ;

	private float _nextCoinZ;

	void Awake ()
	{
		_instance = this;
	}

	void Update ()
	{
		BikeControlEx bike = BikeControlEx.instance;
		if (GameStateManager.state != GameState.Running || bike == null) {
			return;
		}
		float bikeZ = bike.posZ;
		float horizon = bikeZ + GlobalConfig.VIEW_RANGE;
		if (!_started) {
			_started = true;
			_nextZ = _nextCoinZ = bikeZ + FIRST_SPAWN_AHEAD;
		}

		for (int i = _vehicles.Count - 1; i >= 0; i--) {
			VehicleObject v = _vehicles[i];
			// An overtake is judged once, when the bike gets OVERTAKE_VEC_DIST ahead of a
			// same-direction vehicle: it counts if the bike is then at most OVERTAKE_HOR_DIST
			// beyond the vehicle's side (a close pass).
			if (v.speed > 0 && bikeZ > v.posZ + GlobalConfig.OVERTAKE_VEC_DIST && _judged.Add(v)) {
				if (Mathf.Abs(bike.posX - v.posX) <= v.halfWidth + GlobalConfig.OVERTAKE_HOR_DIST) {
					LevelManager.instance.OverTake();
				}
			}
			if (v.posZ < bikeZ - DROP_BEHIND || v.posZ > horizon + DROP_BEHIND) {
				_vehicles.RemoveAt(i);
				_judged.Remove(v);
				vehiclePool.Despawn(v.transform);
			}
		}

		// The first frame fills the view from FIRST_SPAWN_AHEAD on; later ones appear far ahead.
		while (_vehicles.Count < GlobalConfig.MAX_SPAWN_COUNT && _nextZ <= horizon) {
			if (IsClear(_nextZ)) {
				SpawnVehicle(_nextZ, bike.maxSpeed);
			}
			_nextZ += GlobalConfig.MIN_VEHICLE_DISTANCE * Random.Range(1.0f, 2.0f);
		}
		_nextZ = Mathf.Max(_nextZ, bikeZ + GlobalConfig.VIEW_RANGE * 0.5f);

		// A row of coins along one lane every 60 to 120 units; CoinObject drops the ones passed.
		while (_nextCoinZ <= horizon) {
			float x = LANES[Random.Range(twoWay ? 2 : 0, LANES.Length)];
			for (int i = 0; i < COINS_PER_ROW; i++) {
				coinPool.Spawn(coinName).position = new Vector3(x, bike.position.y, _nextCoinZ + i * 3.0f);
			}
			_nextCoinZ += Random.Range(60.0f, 120.0f);
		}
	}

	bool twoWay
	{
		get { return LevelManager.instance.curLevel.trackType == TrackType.TwoWay; }
	}

	bool IsClear (float z)
	{
		for (int i = 0; i < _vehicles.Count; i++) {
			if (Mathf.Abs(_vehicles[i].posZ - z) < GlobalConfig.MIN_VEHICLE_DISTANCE) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Each lane has its own speed, so vehicles in a lane never close up: from 40% of the bike's
	/// top speed in the left lane down to 25% in the right one; oncoming traffic at 30%.
	/// </summary>
	void SpawnVehicle (float z, float maxSpeed)
	{
		int lane = Random.Range(0, LANES.Length);
		bool oncoming = twoWay && LANES[lane] < 0;
		Transform t = vehiclePool.Spawn(vehicleNames[Random.Range(0, vehicleNames.Length)]);
		t.position = new Vector3(LANES[lane], 0.0f, z);
		t.rotation = Quaternion.Euler(0.0f, oncoming ? 180.0f : 0.0f, 0.0f);
		VehicleObject v = t.GetComponent<VehicleObject>();
		v.speed = maxSpeed * (oncoming ? -0.3f : 0.4f - 0.05f * lane);
		_vehicles.Add(v);
	}
}
