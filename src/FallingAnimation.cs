/*
 * Moves one blocker between tiles. Start gives the blocker to the destination tile at once, and
 * Tick then slides its LocalPosition toward that tile at 20 units per second. On arrival, vertical
 * mode keeps going to Nextiled while that tile exists and is empty, and column mode steps to the
 * left neighbour until moveTimes moves are done. IsFinish is true once movement stops.
 */
using UnityEngine;

public class FallingAnimation {//方块下落动画（非物理方式物体不下落）

    const float SPEED = 20;
    Tiled m_StartTiled;
    Tiled m_DestTiled;
    bool m_Falling;
    bool m_IsMoveCol;
    int m_MoveTimes;
    Vector3 m_Dir;

    public void Start(Tiled start,Tiled dest,bool moveCol,int moveTimes)
    {
        m_Falling = true;
        m_IsMoveCol = moveCol;
        m_MoveTimes = moveTimes;
        m_StartTiled = start;
        m_DestTiled = dest;
        // Ownership moves before any visual movement, so board logic sees the blocker on the
        // destination tile immediately.
        m_DestTiled.Blocker = m_StartTiled.Blocker;
        m_DestTiled.Blocker.SelfTiled = m_DestTiled;
        m_StartTiled.Blocker = null;

        // The direction is computed once per step and reused every frame.
        m_Dir = (m_DestTiled.LocalPosition - m_StartTiled.LocalPosition).normalized;
    }

    public void Tick()
    {
        if (!m_Falling)
            return;

        // If the destination loses its blocker mid-fall, the animation stops.
        if(m_DestTiled.Blocker == null)
        {
            m_Falling = false;
            return;
        }
        var pos = m_DestTiled.Blocker.LocalPosition;
        var distance = Vector2.Distance(pos, m_DestTiled.LocalPosition);
        if(!Utils.IsZero(distance))
        {
            var dis = SPEED * Time.deltaTime;
            var newpos = pos + m_Dir * dis;
            // At a deltaTime of 0.02 a step is 0.4 units; when that would overshoot, the blocker
            // snaps to the tile.
            if(dis >= distance)
            {
                newpos = m_DestTiled.LocalPosition;
            }
            m_DestTiled.Blocker.LocalPosition = newpos;
        }
        else 
        {
            m_DestTiled.Blocker.LocalPosition = m_DestTiled.LocalPosition;
        }

        distance = Vector2.Distance(m_DestTiled.Blocker.LocalPosition, m_DestTiled.LocalPosition);
        if (Utils.IsZero(distance))
        {
            TryFallingNext();
        }
    }

    void TryFallingNext()
    {
        Tiled nextTiled = m_DestTiled.Nextiled;
        if (m_IsMoveCol)
        {
            // The count includes the move just finished: with moveTimes 2, one more move to the
            // left follows, and then the count reaches 0.
            m_MoveTimes--;
            if (m_MoveTimes <= 0)
            {
                m_Falling = false;
                return;
            }
            else {
                nextTiled = m_DestTiled.GetNeighborLeft();
            }
        }
        else {
            // Vertical falling stops at the last tile or at an occupied tile.
            if (nextTiled == null || nextTiled.Blocker != null)
            {
                m_Falling = false;
                return;
            }
        }
        
        Start(m_DestTiled,nextTiled,m_IsMoveCol,m_MoveTimes);
    }

    public bool IsFinish()
    {
        return !m_Falling;
    }
}
