/*
 * Recycles board pieces and their prefab objects in two pools per type, so objects returned after
 * use are handed out again. Build picks the type from the id, takes the last pooled Blocker or
 * makes a new one, then initialises it for the tile. Callers return pieces through PushBlocker and
 * their objects through PushBlockerPrefab. PopBlockerPrefab reuses a returned object or
 * instantiates one from ResourcePool.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lazily created singleton that pools Blocker objects and their prefab instances by blocker type.
/// Pooled prefab instances are kept inactive.
/// </summary>
public class BlockerManager
{
    private static BlockerManager m_Instance;
    public static BlockerManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new BlockerManager();
            }
            return m_Instance;
        }
    }

    public const int AREA_BLOCKER_ID = 101;
    /// <summary>
    /// The constructor gives both dictionaries an entry for every ENBlockerType, so indexing by
    /// type never misses.
    /// </summary>
    private Dictionary<ENBlockerType, List<Blocker>> m_Blockers = new Dictionary<ENBlockerType, List<Blocker>>();
    private Dictionary<ENBlockerType, List<GameObject>> m_Prefabs = new Dictionary<ENBlockerType, List<GameObject>>();

    public BlockerManager()
    {
        m_Instance = this;
        m_Blockers.Add(ENBlockerType.enBase, new List<Blocker>());
        m_Blockers.Add(ENBlockerType.enArea, new List<Blocker>());
        m_Prefabs.Add(ENBlockerType.enBase, new List<GameObject>());
        m_Prefabs.Add(ENBlockerType.enArea, new List<GameObject>());
    }

    /// <summary>
    /// Builds the piece with this id on the tile and links the tile to it.
    /// </summary>
    public Blocker Build(int id, Tiled tiled)
    {
        // Only AREA_BLOCKER_ID selects an area piece: id 101 gives enArea, and any other id,
        // including 0 or a negative one, gives enBase.
        ENBlockerType type = id == AREA_BLOCKER_ID ? ENBlockerType.enArea : ENBlockerType.enBase;
        List<Blocker> list = m_Blockers[type];
        Blocker blocker;
        if (list.Count > 0)
        {
            // Taking from the end makes removal cheap, so each pool behaves as a stack.
            blocker = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
        }
        else if (type == ENBlockerType.enArea)
        {
            blocker = new AreaBlocker();
        }
        else
        {
            blocker = new Blocker();
        }
        blocker.Init(id);
        blocker.Create(tiled);
        tiled.Blocker = blocker;
        return blocker;
    }

    public GameObject PopBlockerPrefab(ENBlockerType type)
    {
        List<GameObject> list = m_Prefabs[type];
        if (list.Count > 0)
        {
            GameObject obj = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            return obj;
        }
        if (type == ENBlockerType.enArea)
        {
            return GameObject.Instantiate(ResourcePool.Instance.AreaBlockPrefab);
        }
        return GameObject.Instantiate(ResourcePool.Instance.BaseBlockPrefab);
    }

    public void PushBlockerPrefab(GameObject obj, ENBlockerType type)
    {
        // Pooled objects are deactivated, and PopBlockerPrefab does not reactivate them, so
        // activating a popped object is left to the caller.
        obj.SetActive(false);
        m_Prefabs[type].Add(obj);
    }

    public void PushBlocker(Blocker blocker)
    {
        // The pool is chosen by the blocker's own BlockerType, not by its id.
        m_Blockers[blocker.BlockerType].Add(blocker);
    }
}
