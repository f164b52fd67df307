// Stand-in for PoolManager (PathologicalGames): a SpawnPool registers itself in PoolManager.Pools under its poolName
// when it wakes and builds the prefab pools of its serialized list (_perPrefabPoolOptions, which a prefab or scene
// file fills); Spawn reuses a despawned instance (or instantiates one under the pool, within the pool's limit) and
// activates it, Despawn deactivates it and keeps it under the pool. Instances get the OnSpawned/OnDespawned messages.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
        static PoolManager() { EngineLoop.ResetHooks += Pools.Clear; }
    }

    [Serializable]
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        public bool limitInstances;
        public int limitAmount = 100;
        public bool limitFIFO;     // at the limit, the oldest spawned instance is despawned and reused
        public bool cullDespawned; // culling of spare despawned instances: every caller turns it off
        internal SpawnPool spawnPool;
        internal readonly List<Transform> spawned = new List<Transform>(), despawned = new List<Transform>();

        public PrefabPool() { }
        public PrefabPool(Transform prefab) { this.prefab = prefab; }

        internal void Preload()
        {
            int n = limitInstances ? Mathf.Min(preloadAmount, limitAmount) : preloadAmount;
            while (spawned.Count + despawned.Count < n)
            {
                var inst = Object.Instantiate(prefab, spawnPool.transform);
                inst.gameObject.SetActive(false);
                despawned.Add(inst);
            }
        }

        // Without a position the instance takes the prefab's local position under the parent.
        internal Transform Spawn(Transform parent, Vector3? pos, Quaternion? rot)
        {
            spawned.RemoveAll(x => !x);
            despawned.RemoveAll(x => !x);
            if (despawned.Count == 0 && limitInstances && spawned.Count >= limitAmount)
            {
                if (!limitFIFO || spawned.Count == 0) return null;
                spawnPool.Despawn(spawned[0]);
            }
            Transform inst;
            if (despawned.Count > 0)
            {
                inst = despawned[0];
                despawned.RemoveAt(0);
                inst.SetParent(parent, false);
                if (pos.HasValue) { inst.position = pos.Value; inst.rotation = rot.Value; }
                else { inst.localPosition = prefab.localPosition; inst.localRotation = prefab.localRotation; }
                inst.gameObject.SetActive(true);
            }
            else
            {
                inst = pos.HasValue ? Object.Instantiate(prefab, pos.Value, rot.Value, parent) : Object.Instantiate(prefab, parent);
                inst.gameObject.SetActive(true);
            }
            spawned.Add(inst);
            inst.BroadcastMessage("OnSpawned", null, SendMessageOptions.DontRequireReceiver);
            return inst;
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();
        public readonly Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = name;
            PoolManager.Pools[poolName] = this;
            foreach (var p in _perPrefabPoolOptions) CreatePrefabPool(p);
        }

        void OnDestroy()
        {
            if (PoolManager.Pools.TryGetValue(poolName, out var p) && p == (object)this) PoolManager.Pools.Remove(poolName);
        }

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (prefabPool?.prefab == null || prefabPools.ContainsKey(prefabPool.prefab.name)) return;
            prefabPool.spawnPool = this;
            prefabPools[prefabPool.prefab.name] = prefabPool;
            prefabPool.Preload();
        }

        PrefabPool PoolOf(Transform prefab)
        {
            foreach (var p in prefabPools.Values) if (p.prefab == prefab) return p;
            if (prefabPools.TryGetValue(prefab.name, out var byName)) return byName;
            var created = new PrefabPool(prefab);
            CreatePrefabPool(created);
            return created;
        }

        PrefabPool PoolOf(string prefabName) => prefabPools.TryGetValue(prefabName, out var p) ? p
            : throw new KeyNotFoundException($"SpawnPool {poolName}: no prefab named '{prefabName}' (has: {string.Join(", ", prefabPools.Keys)})");

        public Transform Spawn(Transform prefab) => PoolOf(prefab).Spawn(transform, Vector3.zero, Quaternion.identity);
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot) => PoolOf(prefab).Spawn(transform, pos, rot);
        public Transform Spawn(string prefabName) => PoolOf(prefabName).Spawn(transform, null, null);
        public Transform Spawn(string prefabName, Transform parent) => PoolOf(prefabName).Spawn(parent ? parent : transform, null, null);

        public void Despawn(Transform instance)
        {
            PrefabPool owner = null;
            foreach (var p in prefabPools.Values) if (p.spawned.Contains(instance)) owner = p;
            if (owner == null) { Debug.LogError($"SpawnPool {poolName}: {(instance ? instance.name : "null")} is not an instance spawned by this pool"); return; }
            owner.spawned.Remove(instance);
            owner.despawned.Add(instance);
            instance.BroadcastMessage("OnDespawned", null, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            instance.SetParent(transform, false);
        }

        public void Despawn(Transform instance, float seconds) => StartCoroutine(DespawnAfter(instance, seconds));

        IEnumerator DespawnAfter(Transform instance, float seconds)
        {
            var go = instance.gameObject;
            for (float until = Time.time + seconds; Time.time < until;)
            {
                yield return null;
                if (!go || !go.activeSelf) yield break; // despawned meanwhile
            }
            Despawn(instance);
        }
    }
}
