/*
 * One cell of a TiledMap. Create stores guid, row and column and builds a root object at column
 * times WIDTH and minus row times HEIGHT, with the tile prefab under it; each object is built only
 * when not yet present. InitData stores the cell's blocker id. CreateBlocker asks BlockerManager
 * to build that blocker, drawing a random colour id when the stored id is 0. Every neighbour
 * lookup goes through TiledMap.GetTiled, with rows growing downward.
 */
using System;
using UnityEngine;

public class Tiled
{
    /// <summary>
    /// Cell spacing in world units, used here for layout and by TiledMapTouchHelper to map clicks
    /// back to cells.
    /// </summary>
    public const float WIDTH = 1.04f;
    public const float HEIGHT = 1.04f;

    private GameObject m_TiledRoot;
    private GameObject m_Tiled;
    private TiledMono m_TiledMono;
    private int m_TiledData;
    private TiledMap m_TiledMap;
    private int m_Guid;
    private int m_Row;
    private int m_Col;
    private Blocker m_Blocker;

    public int Guid
    {
        get
        {
            return m_Guid;
        }
    }

    public int Row
    {
        get
        {
            return m_Row;
        }
    }

    public int Col
    {
        get
        {
            return m_Col;
        }
    }

    public Blocker Blocker
    {
        get
        {
            return m_Blocker;
        }
        set
        {
            m_Blocker = value;
        }
    }

    public Tiled PrevTiled
    {
        get
        {
            // Same lookup as GetNeighborTop: since rows grow downward, row minus one is the cell
            // above.
            return m_TiledMap.GetTiled(m_Row - 1, m_Col);
        }
    }

    public Tiled Nextiled
    {
        get
        {
            return m_TiledMap.GetTiled(m_Row + 1, m_Col);
        }
    }

    public Vector3 LocalPosition
    {
        get
        {
            return m_TiledRoot.transform.localPosition;
        }
    }

    public Vector3 Position
    {
        get
        {
            return m_TiledRoot.transform.position;
        }
    }

    public void Create(int guid, TiledMap tiledMap, GameObject parent, int row, int col, string name)
    {
        m_Guid = guid;
        m_TiledMap = tiledMap;
        m_Row = row;
        m_Col = col;
        if (m_TiledRoot == null)
        {
            m_TiledRoot = new GameObject(name);
            m_TiledRoot.transform.SetParent(parent.transform, false);
            // Rows grow downward, so y is negative; for example, row 2, column 3 sits at (3.12,
            // -2.08).
            m_TiledRoot.transform.localPosition = new Vector2(col * Tiled.WIDTH, -row * Tiled.HEIGHT);
        }
        if (m_Tiled == null)
        {
            m_Tiled = GameObject.Instantiate(ResourcePool.Instance.TiledPrefab);
            m_Tiled.transform.SetParent(m_TiledRoot.transform, false);
            m_TiledMono = m_Tiled.GetComponent<TiledMono>();
        }
    }

    public void InitData(int tiledData)
    {
        m_TiledData = tiledData;
    }

    public void CreateBlocker()
    {
        int id = m_TiledData;
        // An id of 0 means a random colour; for example, with ColorNum 4 the call passes an upper
        // bound of 5.
        if (id == 0)
        {
            id = LevelManager.Instance.RandomRange(1, User.Instance.ColorNum + 1);//随机出编号
        }
        // The built blocker replaces m_Blocker directly; Build receives this tile.
        m_Blocker = BlockerManager.Instance.Build(id, this);
    }

    public Tiled GetNeighborTop()
    {
        return m_TiledMap.GetTiled(m_Row - 1, m_Col);
    }
    public Tiled GetNeighborBottom()
    {
        return m_TiledMap.GetTiled(m_Row + 1, m_Col);
    }

    public Tiled GetNeighborLeft()
    {
        return m_TiledMap.GetTiled(m_Row, m_Col - 1);
    }

    public Tiled GetNeighborRight()
    {
        return m_TiledMap.GetTiled(m_Row, m_Col + 1);
    }

    public Tiled GetNeighborTopRight()
    {
        return m_TiledMap.GetTiled(m_Row - 1, m_Col + 1);
    }

    public Tiled GetNeighborTopLeft()
    {
        return m_TiledMap.GetTiled(m_Row - 1, m_Col - 1);
    }

    public Tiled GetNeighborBottomRight()
    {
        return m_TiledMap.GetTiled(m_Row + 1, m_Col + 1);
    }

    public Tiled GetNeighborBottomLeft()
    {
        return m_TiledMap.GetTiled(m_Row + 1, m_Col - 1);
    }

}
