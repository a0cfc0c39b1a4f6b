/*
 * Scatters trees, stones and optional houses on both sides of a road piece once, in Start, and
 * then statically batches the result. Slots come from a fixed grid, with right slots at positive z
 * and the left side mirrored to negative z. Each Spawn takes a random free slot and removes it, so
 * no two objects share a slot. Once a side runs out of slots, Spawn returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreeSpawner : MonoBehaviour {
    public Transform treePrefab;
    public Transform stonePrefab;
    public Transform housePrefab;
    public int houseProb = 100;

    public int ROW = 4;
    public int COL = 4;
    public int minXSpan = 5;
    public int minYSpan = 5;

    public int minTreeCount = 8;
    public int maxTreeCount = 25;

    public int minStoneCount = 1;
    public int maxStoneCount = 1;

    private int _count;
    private Transform _trans;
    
    private Vector2 _xOffset = new Vector2(-7, 7);
    private Vector2 _yOffset = new Vector2(13, 80);

    private List<Vector3> _rightPositionTable = new List<Vector3>();
    private List<Vector3> _leftPositionTable = new List<Vector3>();
    
    // Use this for initialization
    void Start () {
        int count = ROW * COL;
        for(int i=0; i<count; i++)
        {
            // With ROW and COL both 4, x is -7, -3.5, 0 or 3.5 and z is 13, 25.5, 38 or 50.5,
            // giving 16 slots per side.
            float x = _xOffset.x + 14f/ROW * (i / COL);
            float z = _yOffset.x + 50f/COL*(i%COL);
            _rightPositionTable.Add(new Vector3(x,0.65f,z));
            _leftPositionTable.Add(new Vector3(x,0.65f,-z));
        }

        // The integer Random.Range excludes its maximum, so there are 8 to 24 attempts. Each
        // attempt places a left and right pair with a 50% chance. treeList stays null where the
        // coin fails or a side has no slots left.
        int treeCount = Random.Range(minTreeCount,maxTreeCount);
        GameObject[] treeList = new GameObject[treeCount*2];
        for (int i = 0; i < treeCount; i++) {
            if (Random.Range (0, 2) == 1) {
                treeList[i*2] = Spawn(true,treePrefab,0.65f);
                treeList[i*2+1] = Spawn(false,treePrefab,0.65f);
            }
        }

        int stoneCount=Random.Range(minStoneCount,maxStoneCount);
        for(int i=0; i<stoneCount; i++) {
            if (Random.Range (0, 2) == 1) {
                Spawn(true,stonePrefab,0f);
                Spawn(false,stonePrefab,0f);
            }
        }

        if (housePrefab!=null) {
            // Each side rolls on its own. Because the maximum is exclusive, houseProb at or above
            // MAX_PROB_VALUE - 1 always places a house.
            if (Random.Range (0, GlobalConfig.MAX_PROB_VALUE) <=houseProb) {
                Spawn(true,housePrefab,0f);
            }
            if (Random.Range (0, GlobalConfig.MAX_PROB_VALUE) <=houseProb) {
                Spawn(false,housePrefab,0f);
            }
        }

        StaticBatchingUtility.Combine(transform.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    
    GameObject Spawn(bool isRight,Transform prefab,float y)
    {
        Vector3 offset=isRight?RandomRightPosition(y):RandomLeftPosition(y);
        // Returns before instantiating when the chosen side has no free slot left.
        if ((isRight ? _rightPositionTable.Count : _leftPositionTable.Count) == 0)
            return null;
        Transform trans = Instantiate(prefab);
        trans.parent = transform;
        int randomIndex = Random.Range(0, isRight ? _rightPositionTable.Count : _leftPositionTable.Count);
        Vector3 finalPosition=isRight ? _rightPositionTable[randomIndex] : _leftPositionTable[randomIndex];
        // The y argument replaces the slot's 0.65 height.
        trans.localPosition = new Vector3(finalPosition.x, y, finalPosition.z);
        if(isRight)
        {
            _rightPositionTable.RemoveAt(randomIndex);
        }
        else
        {
            _leftPositionTable.RemoveAt(randomIndex);
        }
        return trans.gameObject;
    }
    
    Vector3 RandomRightPosition(float y)
    {
        float x = Random.Range(_xOffset.x, _xOffset.y);
        float z = Random.Range(_yOffset.x, _yOffset.y);
        return new Vector3(x, y, z);
    }
    
    Vector3 RandomLeftPosition(float y)
    {
        float x = Random.Range(_xOffset.x, _xOffset.y);
        float z = Random.Range(-_yOffset.y, -_yOffset.x);
        return new Vector3(x, y, z);
    }
}
