using System.Collections.Generic;
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Static dispatch by event name. Handlers are public instance methods found by name through
/// reflection.
/// </summary>
public class EventDispatcher
{
    struct EventData
    {
        public object obj;
        public string funName;
        public MethodInfo callback;
    }
    static Dictionary<string, List<EventData>> m_events = new Dictionary<string, List<EventData>>();

    /// <summary>
    /// A repeated (obj, funName) pair is ignored. If no public method has that name, callback is
    /// null and every Notify to it logs an error. An overloaded name makes GetMethod throw, and a
    /// null obj throws.
    /// </summary>
    public static void AddListener(string eventName, object obj, string funName)
    {
        List<EventData> listeners;
        if (!m_events.TryGetValue(eventName, out listeners))
        {
            listeners = new List<EventData>();
            m_events.Add(eventName, listeners);
        }
        else
        {
            for (int i = 0; i < listeners.Count; i++)
            {
                EventData l = listeners[i];
                // Reference equality on obj.
                if (l.obj == obj && l.funName == funName) return;
            }
        }
        EventData newl = new EventData();
        newl.obj = obj;
        newl.funName = funName;
        newl.callback = obj.GetType().GetMethod(funName);
        listeners.Add(newl);
    }

    public static void RemoveListener(string eventName, object obj, string funName)
    {
        List<EventData> listeners;
        if (m_events.TryGetValue(eventName, out listeners))
        {
            for (int i = 0; i < listeners.Count; i++)
            {
                EventData l = listeners[i];
                if (l.obj == obj && l.funName == funName)
                {
                    listeners.RemoveAt(i);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// args must match the handler's parameters. Mismatches and handler exceptions are logged, and
    /// the other handlers still run. The loop runs over a copy, so a handler may add or remove
    /// listeners.
    /// </summary>
    public static void Notify(string eventName, params object[] args)
    {
        List<EventData> listeners;
        if (m_events.TryGetValue(eventName, out listeners))
        {
            listeners = new List<EventData>(listeners);
            for (int i = 0; i < listeners.Count; i++)
            {
                EventData l = listeners[i];
                try
                {
                    l.callback.Invoke(l.obj, args);
                }
                catch (Exception e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
        }
    }
}
