/*
 * Builds an endless road from 15 pooled ground pieces laid along local z, 20 units apart. Start
 * lays them out. LateUpdate moves pieces that fall behind the player to the front, or extends the
 * road backward while reversing. FixedUpdate places a finish flag once per level id. The first and
 * last active pieces are found by scanning the node list through properties.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;

public class RoadSpawner : MonoBehaviour {

    public const int ROAD_NODE_COUNT = 15;
    public const int NODE_OFFSET_X = 20;
    public const float Y_POS = 0;

    

    public string groundTrans;
    public Transform destinationFlag;
    

    private Transform _playerTrans;
    [HideInInspector]
    public BikeControlEx playerControl;
    public Transform groundTransPrefab;

    private List<int> _spawnDestinationFlags = new List<int>();
    

    
    private List<Transform> _nodes = new List<Transform>();
    private SpawnPool spawnPool;
    private bool _spawnDestination;

    // Use this for initialization
    void Start()
    {
        playerControl = BikeControlEx.instance;
        _playerTrans = playerControl.transform;
        spawnPool = GetComponent<SpawnPool>();
        for(int i=0; i<ROAD_NODE_COUNT; i++)
        {
            Transform node = spawnPool.Spawn(groundTrans);
            node.parent = transform;
            // (i - 1) * 20 puts the first piece at z -20 and the last at 260, so one piece lies
            // behind the origin.
            node.localPosition = new Vector3(0, Y_POS, (i - 1) * NODE_OFFSET_X);
            node.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
            StaticBatchingUtility.Combine(node.gameObject);
            _nodes.Add(node);
        }
        StaticBatchingUtility.Combine(gameObject);
    }
	
	// Update is called once per frame
	void Update () {
        if (GameStateManager.state == GameState.Finished)
            return;

       
	}

    void FixedUpdate()
    {
        LevelInfo curLevel = LevelManager.instance.curLevel;
        // Only level types other than Endless and Gold get a flag. _spawnDestinationFlags keeps it
        // to one flag per level id for the life of this component, and Reset does not clear it.
        if(curLevel.levelType != LevelType.Endless && curLevel.levelType != LevelType.Gold)
        {
            float subDistance = LevelManager.instance.subDistance;
            if (!_spawnDestinationFlags.Contains(curLevel.id))
            {
                // The flag appears once the player is within 250 units of subDistance and sits 5
                // units before it. With subDistance 1000, it is spawned when z passes 750 and
                // placed at z 995.
                if ((_playerTrans.position.z + 250.0f) > subDistance)
                {
                    Transform flagTrans = Instantiate(destinationFlag);
                    flagTrans.parent = transform;
                    flagTrans.localPosition = new Vector3(0, 6, (subDistance - 5.0f));
                    flagTrans.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                    _spawnDestination = true;
                    _spawnDestinationFlags.Add(curLevel.id);
                }
            }
        }
    }

    void LateUpdate()
    {
        if (playerControl.accel < 0.0f)
        {
            // While reversing, if the nearest active piece is still above -20 and the player is
            // within 20 of it, the farthest piece moves to 20 behind it.
            if (minOffset > -20.0f)
            {
                float offset = _playerTrans.position.z - minOffset;
                if (Mathf.Abs(offset) < 20f)
                {
                    maxOffsetTrans.localPosition = new Vector3(0, 0, minOffset - 20);
                }
            }
        }
        else
        { 
             // A piece more than 20 behind the player is despawned and replaced 20 past the
             // current farthest piece. With pieces at 0..280 and the player at 21, the piece at 0
             // is replaced at 300. Because _nodes[i] is updated before the next iteration, several
             // replacements in one frame line up one after another.
             for (int i = 0; i < _nodes.Count; i++)
             {
                 float nodeOffset = _nodes[i].localPosition.z;
                 if (_playerTrans.position.z - nodeOffset > 20f)
                 {
                     spawnPool.Despawn(_nodes[i]);
                     Transform node = spawnPool.Spawn(groundTrans);
                     StaticBatchingUtility.Combine(node.gameObject);
                     node.parent = transform;
                     node.localPosition = new Vector3(0, Y_POS, maxOffset + NODE_OFFSET_X);
                     node.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                     _nodes[i] = node;
                 }
             }
        }
    }

    Transform maxOffsetTrans
    {
        get
        {
            // Starting at -21 means pieces at or below -21 are never chosen. Returns null when
            // none qualify, and maxOffset then reads 0.
            float maxOffset = -(NODE_OFFSET_X + 1);
            Transform maxOffsetKey = null;
            for (int i = 0; i < _nodes.Count; i++)
            {
                Transform trans = _nodes[i];
                if (!trans.gameObject.activeSelf)
                    continue;
                if(trans.localPosition.z > maxOffset)
                {
                    maxOffset = trans.localPosition.z;
                    maxOffsetKey = trans;
                }
            }
            return maxOffsetKey;
        }
    }

    float maxOffset
    {
        get
        {
            return maxOffsetTrans == null ? 0 : maxOffsetTrans.localPosition.z;
        }
    }

    float minOffset
    {
        get
        {
            // Returns float.MaxValue when no piece is active.
            float offset = float.MaxValue;
            for (int i = 0; i < _nodes.Count; i++)
            {
                Transform trans = _nodes[i];
                if (!trans.gameObject.activeSelf)
                    continue;
                if (trans.localPosition.z < offset)
                {
                    offset = trans.localPosition.z;
                }
            }
            return offset;
        }
    }

    public void Reset()
    {
        // Reactivates every piece and restores the starting layout from Start.
        for(int i=0; i<_nodes.Count; i++)
        {
            Transform node = _nodes[i];
            node.gameObject.SetActive(true);
            node.localPosition = new Vector3(0, Y_POS, (i - 1) * NODE_OFFSET_X);
        }
    }

    
}
