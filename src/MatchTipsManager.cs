/*
 * Shows idle match hints. After Start, each Tick adds frame time, and every 3 seconds it asks the
 * map for a tile, collects that tile's same-ID group once and replays the tips animation on it.
 * Stop, called on each tap by LevelManager.TryDestroy or when a guide becomes active, ends the
 * cycle.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatchTipsManager
{
    private static MatchTipsManager m_Instance = null;
    public static MatchTipsManager Instance
    {
        get
        {
            if (m_Instance == null)
                m_Instance = new MatchTipsManager();

            return m_Instance;
        }
    }

    private const float TIPS_TIME = 3f;
    private float m_TmpTime = 0;
    private List<Blocker> m_TipsBlockers = new List<Blocker>();
    private List<int> m_Cols = new List<int>();
    private bool m_IsStart = false;

    public MatchTipsManager()
    {
        m_Instance = this;
        m_IsStart = false;
    }

    public void Start()
    {
        m_IsStart = true;
        m_TmpTime = 0;
        m_TipsBlockers.Clear();
        m_Cols.Clear();
    }

    public void Stop()
    {
        m_IsStart = false;
    }

    public void Tick()
    {
        if (!m_IsStart)
            return;

        // An active guide stops hints for later ticks, but this tick still runs to the end.
        if (User.Instance.GuideType != ENGuideType.enNone)
        {
            Stop();
        }

        if (m_TmpTime >= TIPS_TIME)
        {
            m_TmpTime = 0;

            int tiledid = LevelManager.Instance.Map.CheckEnd();
            if (tiledid != -1)
            {
                Tiled tiled = LevelManager.Instance.Map.GetTiled(tiledid);
                if (tiled == null || tiled.Blocker == null)
                    return;

                // The group is collected once per Start and then reused. A different tile from
                // CheckEnd later does not replace it.
                if (m_TipsBlockers.Count == 0)
                {
                    LevelManager.Instance.CheckSameTiled(tiled, m_TipsBlockers, m_Cols);
                }
                for (int i = 0; i < m_TipsBlockers.Count; i++)
                {
                    m_TipsBlockers[i].PlayAnimation(ENBlockerAnima.enTips);
                }
            }
        }
        else
        {
            m_TmpTime += Time.deltaTime;
        }
    }
}
