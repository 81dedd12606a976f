using System.Collections.Generic;

/// <summary>
/// Lazily created singleton that runs one turn as a chain of states: destroy, falling, check end,
/// and game end when no tap can clear anything. No running state means the board takes taps.
/// </summary>
public class FSManager
{
    private static FSManager m_Instance;
    public static FSManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new FSManager();
            }
            return m_Instance;
        }
    }

    private Dictionary<FSStateType, FSBase> m_States = new Dictionary<FSStateType, FSBase>();
    private FSBase m_CurState = null;

    /// <summary>
    /// Set while the reconnection dialog is up; taps and guides wait for it. Init leaves it alone.
    /// </summary>
    private bool m_IsReconnection = false;
    public bool IsReconnection
    {
        get { return m_IsReconnection; }
        set { m_IsReconnection = value; }
    }

    public FSManager()
    {
        m_Instance = this;
    }

    /// <summary>
    /// Builds the states on the first call; every call leaves no state running.
    /// </summary>
    public void Init()
    {
        if (m_States.Count == 0)
        {
            m_States.Add(FSStateType.FSDestroyBlockers, new FSDestroyBlockers());
            m_States.Add(FSStateType.FSFalling, new FSFalling());
            m_States.Add(FSStateType.FSCheckEnd, new FSCheckEnd());
            m_States.Add(FSStateType.FSGameEnd, new FSGameEnd());
        }
        m_CurState = null;
    }

    public void Start(FSStateType type)
    {
        m_CurState = m_States[type];
        m_CurState.Reset();
        m_CurState.Start();
    }

    /// <summary>
    /// Called by each state's Finish. FSCheckEnd does nothing of its own, so it is finished at once.
    /// When the turn ends with the level still open, the match hints start again.
    /// </summary>
    public void CheckNextState()
    {
        switch (m_CurState.StateType)
        {
            case FSStateType.FSDestroyBlockers:
                Start(FSStateType.FSFalling);
                break;
            case FSStateType.FSFalling:
                Start(FSStateType.FSCheckEnd);
                m_CurState.Finish();
                break;
            case FSStateType.FSCheckEnd:
                if (LevelManager.Instance.Map.CheckEnd() == -1)
                {
                    Start(FSStateType.FSGameEnd);
                }
                else
                {
                    m_CurState = null;
                    MatchTipsManager.Instance.Start();
                }
                break;
            case FSStateType.FSGameEnd:
                m_CurState = null;
                break;
        }
    }

    public bool IsFinish()
    {
        return m_CurState == null;
    }
}
