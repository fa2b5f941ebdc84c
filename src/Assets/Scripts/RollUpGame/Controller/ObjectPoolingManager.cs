/*
 * Reuses scene objects by name: SpawnPooling hands back a pooled inactive copy, moved and switched
 * on, or else instantiates the listPrefab entry whose name equals the id; DespawnPool switches an
 * object off and files it under its own name. The object's name is the key that links the two
 * calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolingManager : Singleton<ObjectPoolingManager>
{
    public List<GameObject> listPrefab = new List<GameObject>();   // the scene's prefabs (items, tiles, UI, VFX)
    public List<GameObject> listPrefabOn = new List<GameObject>(); // the online prefabs, spawned through FishNet
    private readonly Dictionary<string, List<GameObject>> m_pools = new Dictionary<string, List<GameObject>>();

    public GameObject SpawnPooling(string id, Vector3 pos) => SpawnPooling(id, pos, Quaternion.identity);

    public GameObject SpawnPooling(string id, Vector3 pos, Quaternion rot)
    {
        GameObject go = null;
        if (m_pools.TryGetValue(id, out List<GameObject> pool))
        {
            // Drops entries destroyed since their despawn or switched on again elsewhere, so
            // neither is handed out.
            pool.RemoveAll(x => !x || x.activeSelf);
            if (pool.Count > 0)
            {
                go = pool[0];
                pool.RemoveAt(0);
                go.transform.position = pos;
                go.transform.rotation = rot;
                go.SetActive(true);
                return go;
            }
        }
        GameObject prefab = listPrefab.Find(x => x && x.name == id);
        if (!prefab)
        {
            Debug.LogError("ObjectPooling: no prefab named " + id);
            return null;
        }
        go = Instantiate(prefab, pos, rot);
        // Instantiate adds "(Clone)" to the name; resetting it to the id makes DespawnPool file
        // the copy under the key SpawnPooling looks up.
        go.name = id;
        return go;
    }

    public void DespawnPool(GameObject go)
    {
        if (!go) return;
        go.SetActive(false);
        if (!m_pools.TryGetValue(go.name, out List<GameObject> pool)) m_pools[go.name] = pool = new List<GameObject>();
        if (!pool.Contains(go)) pool.Add(go);
    }

    public GameObject GetPrefabOnByName(string id) => listPrefabOn.Find(x => x && x.name == id);
}
