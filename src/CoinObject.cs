/*
 * Returns a coin to the coin pool once the player is more than 20 units past it along z, and
 * batches the coin's parent for static rendering when it starts.
 */
using UnityEngine;
using PathologicalGames;

public class CoinObject : MonoBehaviour
{
	private Transform _trans;

	private SpawnPool _spawner;

	private Transform _playerTrans;
	// Use this for initialization
	void Start ()
	{
		_trans = transform;
		_playerTrans = BikeControlEx.instance.transform;
		_spawner = VehicleSpawner.instance.coinPool;
		StaticBatchingUtility.Combine(_trans.parent.gameObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if((_playerTrans.position - _trans.position).z > 20.0f && _spawner != null)
		{
			_spawner.Despawn(_trans);
		}
	}
}
