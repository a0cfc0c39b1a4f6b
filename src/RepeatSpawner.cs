/*
 * Drops a pooled bridge each time the bike moves more than repeatDistance along Z since the last
 * drop, picking a short or long bridge at random and placing it at the bike's current Z.
 */
using UnityEngine;
using PathologicalGames;

public class RepeatSpawner : MonoBehaviour
{
    public SpawnPool spawnPool;
    private bool _created = false;

    private float _lastSpawnPosZ;
    public int repeatDistance=500;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (BikeControlEx.instance.posZ - _lastSpawnPosZ > repeatDistance)
        {
            int prefabIndex = UnityEngine.Random.Range(0, 2);
            Transform bridgeTrans = spawnPool.Spawn(prefabIndex == 0 ? "ShortBridge" : "LongBridge");
            _lastSpawnPosZ = BikeControlEx.instance.posZ;
            bridgeTrans.position = new Vector3(0, 0, _lastSpawnPosZ);
            bridgeTrans.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
            // Index 1 is the long bridge, which keeps full X scale.
            bridgeTrans.localScale = prefabIndex == 1 ? new Vector3(1, 0.7f, 1) : new Vector3(0.5f, 0.7f, 1);

        }
	}
}
