/*
 * Base class for the states FSManager runs. Finish asks FSManager.CheckNextState to advance, so an
 * override must call base.Finish. m_Interval is a shared 0.06-second wait that subclass coroutines
 * reuse.
 */
using UnityEngine;


public class FSBase
{
    protected WaitForSeconds m_Interval = new WaitForSeconds(0.06f);
    private FSStateType m_StateType;
    public FSStateType StateType { get { return m_StateType; } }
    public FSBase(FSStateType stateType)
    {
        m_StateType = stateType;
    }

    public virtual void Reset()
    {

    }

    public virtual void Start()
    {
    }

    public virtual void Finish()
    {
        FSManager.Instance.CheckNextState();
    }
}
