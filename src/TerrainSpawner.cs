/*
 * Keeps a row of pooled terrain tiles under this object and recycles them as the bike advances.
 * Start lays terrainNodeCount tiles offsetPos.z apart along Z. Each physics step, once the player
 * is far enough past the rearmost tile, that tile is despawned and a new one is spawned one offset
 * beyond the frontmost. The linked list holds tiles in Z order, rearmost first.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class TerrainSpawner : MonoBehaviour
{
    public string terrainPrefab;
    private SpawnPool _spawnPool;
    public int terrainNodeCount = 2;
    public Vector3 offsetPos = new Vector3(-250, 0.42f, 486);

    LinkedList<Transform> _nodes=new LinkedList<Transform>();
    // Use this for initialization
    void Start ()
    {
        _spawnPool = GetComponent<SpawnPool>();
        for (int i = 0; i < terrainNodeCount; i++)
        {
            Transform node = _spawnPool.Spawn(terrainPrefab);
            node.parent = this.transform;
            node.localPosition = new Vector3(offsetPos.x, offsetPos.y, offsetPos.z*i);

            _nodes.AddLast(node);
        }
    }

    void Update()
    {
        if(GameStateManager.state==GameState.Finished)
        {
            return;
        }
    }

    void FixedUpdate()
    {
        //FirstNode
        Transform tNode = _nodes.First.Value;
        float pos_z = tNode.localPosition.z;
        // With the default offset of 486, a tile at Z 0 is recycled once the player's Z exceeds
        // 491.
        if (playerPosZ-pos_z-5 >offsetPos.z)
        {
            _spawnPool.Despawn(tNode);

            Transform node = _spawnPool.Spawn(terrainPrefab);
            node.parent = this.transform;

            float lastlocalZ = _nodes.Last.Value.localPosition.z;

            node.localPosition = new Vector3(offsetPos.x, offsetPos.y, offsetPos.z + lastlocalZ);

            _nodes.RemoveFirst();
            _nodes.AddLast(node);
        }
        
        
    }

    private float playerPosZ
    {
        get
        {
            return BikeControlEx.instance.posZ;
        }
        
    }


}
