using UnityEngine;

public class DevCommond : MonoBehaviour
{
    public int level = 0;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Unlocks the inspector-set level once per A key press.
        if(Input.GetKeyDown(KeyCode.A))
        {
            PlayerData.instance.UnlockLevel(level);
        }
    }
}
