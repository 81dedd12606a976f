using System.Collections.Generic;

/// <summary>
/// Lazily created singleton that moves the pieces after a clear. First every piece with an empty
/// tile below it falls; then the columns right of an empty column move left. All animations start
/// in the same tick and move at one speed, so they reach their tiles together; they are ticked in
/// start order, lowest and leftmost first, so a piece always finds the tile ahead already left.
/// </summary>
public class FallingManager
{
    private static FallingManager m_Instance;
    public static FallingManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new FallingManager();
            }
            return m_Instance;
        }
    }

    private List<Tiled> m_TiledCache = new List<Tiled>();
    private List<FallingAnimation> m_Animations = new List<FallingAnimation>();
    private FSFalling m_State = null;
    private bool m_IsMoveCol = false;

    public FallingManager()
    {
        m_Instance = this;
    }

    /// <summary>
    /// Tiles emptied this turn; only their columns are checked for falling.
    /// </summary>
    public void AddTiledCache(Tiled tiled)
    {
        if (!m_TiledCache.Contains(tiled))
        {
            m_TiledCache.Add(tiled);
        }
    }

    public void RemoveTiledCache(Tiled tiled)
    {
        m_TiledCache.Remove(tiled);
    }

    public void OnStart(FSFalling state)
    {
        m_State = state;
        m_IsMoveCol = false;
        m_Animations.Clear();

        TiledMap map = LevelManager.Instance.Map;
        for (int col = 0; col < TiledMap.COL; col++)
        {
            if (!m_TiledCache.Exists(t => t.Col == col))
                continue;

            for (int row = TiledMap.ROW - 2; row >= 0; row--)
            {
                Tiled tiled = map.GetTiled(row, col);
                if (tiled.Blocker != null && tiled.Nextiled.Blocker == null)
                {
                    StartAnimation(tiled, tiled.Nextiled, false, 0);
                }
            }
        }
        m_TiledCache.Clear();
    }

    /// <summary>
    /// Called every FixedUpdate. Finish is called once, after the falling and the column shift.
    /// </summary>
    public void Tick()
    {
        if (m_State == null)
            return;

        for (int i = 0; i < m_Animations.Count; i++)
        {
            m_Animations[i].Tick();
        }
        for (int i = 0; i < m_Animations.Count; i++)
        {
            if (!m_Animations[i].IsFinish())
                return;
        }
        m_Animations.Clear();

        if (!m_IsMoveCol)
        {
            m_IsMoveCol = true;
            StartMoveCol();
            if (m_Animations.Count > 0)
                return;
        }

        FSFalling state = m_State;
        m_State = null;
        state.Finish();
    }

    /// <summary>
    /// A column is empty when its bottom tile is. Columns are started left to right, so each
    /// column's first step goes into a column that is empty or has just been left.
    /// </summary>
    private void StartMoveCol()
    {
        TiledMap map = LevelManager.Instance.Map;
        int emptyCols = 0;
        for (int col = 0; col < TiledMap.COL; col++)
        {
            if (map.GetTiled(TiledMap.ROW - 1, col).Blocker == null)
            {
                emptyCols++;
                continue;
            }
            if (emptyCols == 0)
                continue;

            for (int row = TiledMap.ROW - 1; row >= 0; row--)
            {
                Tiled tiled = map.GetTiled(row, col);
                if (tiled.Blocker != null)
                {
                    StartAnimation(tiled, tiled.GetNeighborLeft(), true, emptyCols);
                }
            }
        }
    }

    private void StartAnimation(Tiled start, Tiled dest, bool moveCol, int moveTimes)
    {
        FallingAnimation animation = new FallingAnimation();
        animation.Start(start, dest, moveCol, moveTimes);
        m_Animations.Add(animation);
    }
}
