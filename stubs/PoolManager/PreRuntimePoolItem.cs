// Replacement of PathologicalGames PoolManager: PreRuntimePoolItem, on an instance placed in a pool in the
// scene. In Start it joins its pool as a spawned copy of the prefab named prefabName, and is despawned when
// despawnOnStart is set.
using UnityEngine;

namespace PathologicalGames
{
    public class PreRuntimePoolItem : MonoBehaviour
    {
        /// <summary>The pool's name; empty: the SpawnPool the item sits under.</summary>
        public string poolName = "";
        /// <summary>The prefab the item is a copy of; empty: the item's own name.</summary>
        public string prefabName = "";
        public bool despawnOnStart = true;

        void Start()
        {
            SpawnPool pool = string.IsNullOrEmpty(poolName) ? GetComponentInParent<SpawnPool>() : PoolManager.Pools[poolName];
            if (pool == null)
            {
                Debug.LogWarning("PreRuntimePoolItem " + name + " is in no pool.");
                return;
            }
            pool.AddPlaced(transform, prefabName);
            if (despawnOnStart) pool.Despawn(transform);
        }
    }
}
