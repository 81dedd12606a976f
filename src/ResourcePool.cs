/*
 * Lazily created singleton that caches loaded prefabs by path and recycles instances. Pop hands
 * out the oldest idle instance for a path, or clones a cached prefab and loads it on first use.
 * Push parents an instance under a hidden root and deactivates it, either at once or after a delay
 * run as a coroutine on AppFacade. ReLoad loads the tile and block prefabs and preloads several
 * effect prefabs, skipping any already held.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourcePool
{
    private static ResourcePool m_Instance;
    public static ResourcePool Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new ResourcePool();
            }
            return m_Instance;
        }
    }
    private GameObject m_Root;
    private GameObject m_TiledPrefab;
    public GameObject TiledPrefab 
    {
        get
        {
            return m_TiledPrefab;
        }
    }
    private GameObject m_BaseBlockPrefab;
    public GameObject BaseBlockPrefab
    {
        get
        {
            return m_BaseBlockPrefab;
        }
    }

    private GameObject m_AreaBlockPrefab;
    public GameObject AreaBlockPrefab
    {
        get
        {
            return m_AreaBlockPrefab;
        }
    }
    /// <summary>
    /// Idle instances for each resource path, handed out first in, first out.
    /// </summary>
    private Dictionary<string, List<GameObject>> m_Pool = new Dictionary<string, List<GameObject>>();
    /// <summary>
    /// Loaded source prefab for each path; Pop clones from these when no idle instance is
    /// available.
    /// </summary>
    private Dictionary<string, GameObject> m_ResPool = new Dictionary<string, GameObject>();
    public ResourcePool()
    {
        // The constructor also sets the static field, so the first instance built by any caller
        // becomes the singleton.
        m_Instance = this;
        m_Root = new GameObject("ResPools");
    }

    public void ReLoad()
    {
        // Each prefab loads only while its field is null, so repeated calls reuse what is already
        // held.
        if(m_TiledPrefab == null)
        {
            m_TiledPrefab = ResourceManager.Instance.LoadAsset<GameObject>(GlobalResPath.TiledPath);
        }

        if(m_BaseBlockPrefab == null)
        {
            m_BaseBlockPrefab = ResourceManager.Instance.LoadAsset<GameObject>(GlobalResPath.BaseBlockPath);
        }

        if(m_AreaBlockPrefab == null)
        {
            m_AreaBlockPrefab = ResourceManager.Instance.LoadAsset<GameObject>(GlobalResPath.AreaBlockPath);
        }

        //泡泡破碎
        GameObject obj;
        string resPath = GlobalResPath.BlockDestroyPath;
        // Checking before Add keeps a second ReLoad from throwing on a duplicate key.
        if (!m_ResPool.TryGetValue(resPath, out obj))
        {
            obj = ResourceManager.Instance.LoadAsset<GameObject>(resPath);
            m_ResPool.Add(resPath, obj);
        }

        resPath = GlobalResPath.RedPacketPath;
        if (!m_ResPool.TryGetValue(resPath, out obj))
        {
            obj = ResourceManager.Instance.LoadAsset<GameObject>(resPath);
            m_ResPool.Add(resPath, obj);
        }

        resPath = GlobalResPath.FlyCorePath;
        if (!m_ResPool.TryGetValue(resPath, out obj))
        {
            obj = ResourceManager.Instance.LoadAsset<GameObject>(resPath);
            m_ResPool.Add(resPath, obj);
        }

        resPath = GlobalResPath.FlyCoinPath;
        if (!m_ResPool.TryGetValue(resPath, out obj))
        {
            obj = ResourceManager.Instance.LoadAsset<GameObject>(resPath);
            m_ResPool.Add(resPath, obj);
        }

        resPath = GlobalResPath.AreaBlockDestroyPath;
        if (!m_ResPool.TryGetValue(resPath, out obj))
        {
            obj = ResourceManager.Instance.LoadAsset<GameObject>(resPath);
            m_ResPool.Add(resPath, obj);
        }
    }

    public GameObject Pop(string name)
    {
        List<GameObject> list;
        if(m_Pool.TryGetValue(name, out list) && list.Count > 0)
        {
            GameObject obj = list[0];
            // Taking index 0 gives first in, first out reuse; a recycled object comes back
            // inactive, so callers must activate it.
            list.RemoveAt(0);
            return obj;
        }

        GameObject cacheObj;
        if (!m_ResPool.TryGetValue(name, out cacheObj))
        {
            cacheObj = ResourceManager.Instance.LoadAsset<GameObject>(name);
            m_ResPool.Add(name, cacheObj);
        }

        // A fresh clone is not tracked by the pool until it is pushed, and its active state is
        // that of the cached prefab.
        return GameObject.Instantiate(cacheObj);
    }

    public void Push(string name, GameObject obj, float delay = 0)
    {
        List<GameObject> list;
        if (!m_Pool.TryGetValue(name, out list))
        {
            list = new List<GameObject>();
            m_Pool.Add(name, list);
        }
        // A delay of zero or less recycles at once; with a longer delay the object stays active
        // and in place until the coroutine runs.
        if(delay <= 0)
        {
            list.Add(obj);
            obj.transform.SetParent(m_Root.transform, false);
            obj.SetActive(false);
        }
        else
        {
            // The list is captured now, so after the wait the object joins that same list, and Pop
            // cannot hand it out before then.
            AppFacade.Instance.StartCoroutine(DelayRecyle(list, obj, delay));
        }
    }

    IEnumerator DelayRecyle(List<GameObject> list, GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);
        list.Add(obj);
        obj.transform.SetParent(m_Root.transform, false);
        obj.SetActive(false);
    }
}
