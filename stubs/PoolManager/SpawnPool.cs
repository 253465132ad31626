// Replacement of PathologicalGames PoolManager: SpawnPool, a pool of instances per prefab. Spawn reuses a
// despawned instance of the prefab or instantiates one, parents it under the pool, places and activates it,
// then broadcasts OnSpawned; Despawn broadcasts OnDespawned, then deactivates the instance and keeps it.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        /// <summary>The name in PoolManager.Pools; empty: the GameObject's name with "Pool" taken out.</summary>
        public string poolName = "";
        /// <summary>The prefabs Spawn(string) finds by name (a scene builder adds them here).</summary>
        public List<Transform> prefabs = new List<Transform>();

        /// <summary>The instances of one prefab.</summary>
        class Group
        {
            public Transform prefab;
            public string name;
            public readonly List<Transform> spawned = new List<Transform>();
            public readonly List<Transform> despawned = new List<Transform>();
        }
        readonly List<Group> groups = new List<Group>();
        readonly Dictionary<Transform, Group> owners = new Dictionary<Transform, Group>(ReferenceEqualityComparer.Instance);
        readonly HashSet<Transform> placed = new HashSet<Transform>(ReferenceEqualityComparer.Instance);

        void Awake() => Register();

        internal void Register()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = gameObject.name.Replace("Pool", "");
            PoolManager.Pools.Add(this);
        }

        void OnDestroy() => PoolManager.Pools.Remove(this);

        // ---- spawning ----
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot) => Spawn(prefab, pos, rot, null);
        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot) => Spawn(prefabName, pos, rot, null);
        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
        {
            Transform prefab = FindPrefab(prefabName);
            if (prefab == null)
            {
                Debug.LogWarning("SpawnPool " + poolName + " has no prefab named '" + prefabName + "'.");
                return null;
            }
            return Spawn(prefab, pos, rot, parent);
        }

        /// <summary>Spawns a copy of the prefab (an instance of this pool stands for its own prefab).</summary>
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            if (prefab == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": Spawn was given no prefab.");
                return null;
            }
            Group group = GroupOf(prefab);
            Transform instance = TakeDespawned(group);
            if (instance == null)
            {
                var copy = (GameObject)Object.Instantiate(group.prefab.gameObject, pos, rot);
                copy.name = group.name;
                instance = copy.transform;
                owners[instance] = group;
            }
            instance.parent = parent != null ? parent : transform;
            instance.position = pos;
            instance.rotation = rot;
            group.spawned.Add(instance);
            instance.gameObject.SetActive(true);
            instance.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return instance;
        }

        // ---- despawning ----
        public void Despawn(Transform instance)
        {
            if (instance == null || !owners.TryGetValue(instance, out Group group) || !RemoveFrom(group.spawned, instance))
            {
                Debug.LogWarning("SpawnPool " + poolName + " did not spawn " + (instance == null ? "null" : instance.name) + "; not despawned.");
                return;
            }
            instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            if (instance.parent != transform) instance.parent = transform;
            group.despawned.Add(instance);
        }

        public void DespawnAll()
        {
            var all = new List<Transform>();
            foreach (Group g in groups) all.AddRange(g.spawned);
            foreach (Transform t in all)
                if (IsSpawned(t)) Despawn(t);
        }

        /// <summary>Despawns every instance; destroyInstances also destroys the despawned copies (not the
        /// instances placed in the scene), so the pool holds none for reuse and later spawns make new ones.</summary>
        public void DespawnAll(bool destroyInstances)
        {
            DespawnAll();
            if (!destroyInstances) return;
            foreach (Group g in groups)
            {
                foreach (Transform t in g.despawned.ToArray())
                {
                    if (placed.Contains(t)) continue;
                    g.despawned.Remove(t);
                    owners.Remove(t);
                    if (t != null) Destroy(t.gameObject);
                }
            }
        }

        public bool IsSpawned(Transform instance) =>
            instance != null && owners.TryGetValue(instance, out Group group) && group.spawned.Exists(t => ReferenceEquals(t, instance));

        // ---- instances placed in the scene (PreRuntimePoolItem) ----
        /// <summary>Takes an instance placed in the pool in the scene as spawned, as a copy of the prefab of that name.</summary>
        internal void AddPlaced(Transform instance, string prefabName)
        {
            if (owners.ContainsKey(instance)) return;
            string name = string.IsNullOrEmpty(prefabName) ? instance.name : prefabName;
            Transform prefab = FindPrefab(name);
            Group group = prefab != null ? GroupOf(prefab) : NewGroup(instance, name);
            owners[instance] = group;
            group.spawned.Add(instance);
            placed.Add(instance);
        }

        // ---- bookkeeping ----
        Transform FindPrefab(string prefabName)
        {
            foreach (Transform p in prefabs)
                if (p != null && p.name == prefabName) return p;
            foreach (Group g in groups)
                if (g.prefab != null && g.name == prefabName) return g.prefab;
            return null;
        }

        Group GroupOf(Transform prefab)
        {
            if (owners.TryGetValue(prefab, out Group own)) return own;
            foreach (Group g in groups)
                if (ReferenceEquals(g.prefab, prefab)) return g;
            return NewGroup(prefab, prefab.name);
        }

        Group NewGroup(Transform prefab, string name)
        {
            var g = new Group { prefab = prefab, name = name };
            groups.Add(g);
            return g;
        }

        /// <summary>A despawned instance to reuse (ones destroyed meanwhile are dropped), or null.</summary>
        Transform TakeDespawned(Group group)
        {
            while (group.despawned.Count > 0)
            {
                Transform t = group.despawned[0];
                group.despawned.RemoveAt(0);
                if (t != null) return t;
                owners.Remove(t);
            }
            return null;
        }

        static bool RemoveFrom(List<Transform> list, Transform t)
        {
            int i = list.FindIndex(x => ReferenceEquals(x, t));
            if (i < 0) return false;
            list.RemoveAt(i);
            return true;
        }
    }
}
