// Replacement of PathologicalGames PoolManager: PoolManager.Pools, the spawn pools by name
// (PoolManager.Pools["Enemies"]). A SpawnPool registers itself in its Awake and leaves when destroyed.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPools Pools = new SpawnPools();
    }

    /// <summary>The spawn pools by poolName; destroyed pools are not found.</summary>
    public class SpawnPools
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string poolName]
        {
            get
            {
                if (TryGetValue(poolName, out SpawnPool pool)) return pool;
                throw new KeyNotFoundException("There is no SpawnPool named '" + poolName + "'.");
            }
        }

        public bool TryGetValue(string poolName, out SpawnPool pool)
        {
            if (poolName != null && pools.TryGetValue(poolName, out pool) && pool != null) return true;
            // a pool of the running scene whose Awake has not come yet
            foreach (SpawnPool p in Object.FindObjectsOfType<SpawnPool>()) p.Register();
            if (poolName != null && pools.TryGetValue(poolName, out pool) && pool != null) return true;
            pool = null;
            return false;
        }

        internal void Add(SpawnPool pool) => pools[pool.poolName] = pool;

        internal void Remove(SpawnPool pool)
        {
            if (pools.TryGetValue(pool.poolName, out SpawnPool p) && ReferenceEquals(p, pool)) pools.Remove(pool.poolName);
        }
    }
}
