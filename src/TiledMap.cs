using UnityEngine;

/// <summary>
/// The 10 x 10 board. A tile's guid is row * COL + col. The root and the tiles are built once and
/// reused by every level; only the blockers are made again on each Create.
/// </summary>
public class TiledMap
{
    public const int ROW = 10;
    public const int COL = 10;

    private LevelData m_LevelData;
    private GameObject m_Root;
    private GameObject m_BlockersRoot;
    private Tiled[] m_TiledArray = new Tiled[ROW * COL];

    public Tiled[] TiledArray
    {
        get { return m_TiledArray; }
    }

    public GameObject BlockersRoot
    {
        get { return m_BlockersRoot; }
    }

    public Vector3 Position
    {
        get { return m_Root.transform.position; }
    }

    public void Init(LevelData levelData)
    {
        m_LevelData = levelData;
    }

    /// <summary>
    /// BlockersRoot is found before any blocker is built, because Blocker.Create parents to it.
    /// </summary>
    public void Create()
    {
        if (m_Root == null)
        {
            m_Root = GameObject.Instantiate(ResourceManager.Instance.LoadAsset<GameObject>(GlobalResPath.TiledMapPath));
            m_BlockersRoot = m_Root.transform.Find("BlockersRoot").gameObject;
        }

        for (int row = 0; row < ROW; row++)
        {
            for (int col = 0; col < COL; col++)
            {
                int guid = row * COL + col;
                if (m_TiledArray[guid] == null)
                {
                    m_TiledArray[guid] = new Tiled();
                    m_TiledArray[guid].Create(guid, this, m_Root, row, col, "Tiled_" + guid);
                }
                m_TiledArray[guid].InitData(m_LevelData.GetTiledData(guid));
                m_TiledArray[guid].CreateBlocker();
            }
        }
    }

    public Tiled GetTiled(int row, int col)
    {
        if (row < 0 || row >= ROW || col < 0 || col >= COL)
            return null;

        return m_TiledArray[row * COL + col];
    }

    public Tiled GetTiled(int guid)
    {
        if (guid < 0 || guid >= m_TiledArray.Length)
            return null;

        return m_TiledArray[guid];
    }

    /// <summary>
    /// Returns the guid of the first tile, in guid order, that a tap can clear: an area piece, or a
    /// piece with the same ID as one of its four neighbours. -1 means the level is over.
    /// </summary>
    public int CheckEnd()
    {
        for (int i = 0; i < m_TiledArray.Length; i++)
        {
            Tiled tiled = m_TiledArray[i];
            if (tiled == null || tiled.Blocker == null)
                continue;

            if (tiled.Blocker.IsAreaBlocker() ||
                IsSameBlocker(tiled, tiled.GetNeighborTop()) ||
                IsSameBlocker(tiled, tiled.GetNeighborBottom()) ||
                IsSameBlocker(tiled, tiled.GetNeighborLeft()) ||
                IsSameBlocker(tiled, tiled.GetNeighborRight()))
            {
                return tiled.Guid;
            }
        }
        return -1;
    }

    private bool IsSameBlocker(Tiled tiled, Tiled other)
    {
        return other != null && other.Blocker != null && other.Blocker.ID == tiled.Blocker.ID;
    }

    /// <summary>
    /// Returns every piece left on the board to the pools; OnDestroyObj also unlinks its tile.
    /// </summary>
    public void OnDestroy()
    {
        for (int i = 0; i < m_TiledArray.Length; i++)
        {
            if (m_TiledArray[i] != null && m_TiledArray[i].Blocker != null)
            {
                m_TiledArray[i].Blocker.OnDestroyObj();
            }
        }
    }
}
