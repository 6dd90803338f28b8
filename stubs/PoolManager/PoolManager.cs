// Stand-in for Pool Manager (PathologicalGames): a scene's SpawnPool reuses despawned instances of
// its prefabs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        public List<GameObject> prefabs = new List<GameObject>();
        List<Transform> spawned = new List<Transform>(), despawned = new List<Transform>();

        void Awake() { PoolManager.Pools[poolName] = this; }
        void OnDestroy() { if (PoolManager.Pools.TryGetValue(poolName, out var p) && p == this) PoolManager.Pools.Remove(poolName); }

        public Transform Spawn(string prefabName, Vector3 position, Quaternion rotation)
        {
            var t = despawned.FirstOrDefault(d => d && d.name == prefabName);
            if (t != null)
            {
                despawned.Remove(t);
                t.position = position;
                t.rotation = rotation;
                t.gameObject.SetActive(true);
            }
            else
            {
                var prefab = prefabs.First(p => p.name == prefabName);
                t = ((GameObject)Instantiate(prefab, position, rotation)).transform;
                t.name = prefabName;
                t.parent = transform;
            }
            spawned.Add(t);
            t.gameObject.SendMessage("OnSpawned", null, SendMessageOptions.DontRequireReceiver);
            return t;
        }

        public void Despawn(Transform t)
        {
            if (!spawned.Remove(t)) return;
            despawned.Add(t);
            t.gameObject.SendMessage("OnDespawned", null, SendMessageOptions.DontRequireReceiver);
            t.gameObject.SetActive(false);
        }
    }
}
