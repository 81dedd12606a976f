using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Wraps an enumerator (a coroutine): an exception thrown by it goes to every registered catch
/// block and ends the enumeration instead of escaping.
/// </summary>
public class InterceptableEnumerator : IEnumerator
{
    private IEnumerator m_Enumerator;
    private List<Action<Exception>> m_CatchBlocks = new List<Action<Exception>>();

    public InterceptableEnumerator(IEnumerator enumerator)
    {
        m_Enumerator = enumerator;
    }

    public object Current
    {
        get { return m_Enumerator.Current; }
    }

    public void RegisterCatchBlock(Action<Exception> catchBlock)
    {
        m_CatchBlocks.Add(catchBlock);
    }

    public bool MoveNext()
    {
        try
        {
            return m_Enumerator.MoveNext();
        }
        catch (Exception e)
        {
            for (int i = 0; i < m_CatchBlocks.Count; i++)
            {
                m_CatchBlocks[i](e);
            }
            return false;
        }
    }

    public void Reset()
    {
        m_Enumerator.Reset();
    }
}
