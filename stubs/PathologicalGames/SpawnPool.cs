// Stand-in for PathologicalGames PoolManager's SpawnPool: own code, only the members the game calls.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    /// <summary>
    /// Named prefabs (set by the scene) whose instances are reused: Despawn deactivates an
    /// instance, Spawn activates a despawned one or makes a new one under the pool.
    /// </summary>
    public class SpawnPool : MonoBehaviour
    {
        public List<Transform> prefabs = new List<Transform>();
        private Dictionary<string, List<Transform>> _instances = new Dictionary<string, List<Transform>>();

        public Transform Spawn(string prefabName)
        {
            Transform prefab = null;
            for (int i = 0; i < prefabs.Count; i++)
            {
                if (prefabs[i] != null && prefabs[i].name == prefabName)
                {
                    prefab = prefabs[i];
                    break;
                }
            }
            if (prefab == null)
            {
                Debug.LogError("SpawnPool " + name + ": no prefab " + prefabName);
                return null;
            }

            List<Transform> list;
            if (!_instances.TryGetValue(prefabName, out list))
            {
                list = new List<Transform>();
                _instances[prefabName] = list;
            }
            list.RemoveAll(t => t == null);

            Transform inst = null;
            for (int i = 0; i < list.Count; i++)
            {
                if (!list[i].gameObject.activeSelf)
                {
                    inst = list[i];
                    break;
                }
            }
            if (inst == null)
            {
                inst = Instantiate(prefab);
                inst.name = prefab.name;
                list.Add(inst);
            }
            inst.SetParent(transform, false);
            inst.localPosition = prefab.localPosition;
            inst.localRotation = prefab.localRotation;
            inst.localScale = prefab.localScale;
            inst.gameObject.SetActive(true);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            if (instance != null)
            {
                instance.gameObject.SetActive(false);
            }
        }
    }
}
