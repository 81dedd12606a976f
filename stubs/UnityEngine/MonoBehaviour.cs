// Stand-in for the Unity engine: behaviours, the messages sent to them by name, and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string), MethodInfo> m_Messages = new Dictionary<(Type, string), MethodInfo>();
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_Destroyed;

        internal bool IsLive => !m_Destroyed && gameObject.m_InScene && gameObject.activeInHierarchy;

        /// <summary>
        /// Runs the routine's first step at once, then one step each time what it yields is done.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            Coroutine.m_Running.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in Coroutine.m_Running)
            {
                if (coroutine.m_Owner == this)
                {
                    coroutine.m_Done = true;
                }
            }
        }

        /// <summary>
        /// An engine message (Awake, Start, Update, ...): a method without parameters, public or
        /// private, declared on the class or a base.
        /// </summary>
        internal void Message(string name)
        {
            Type type = GetType();
            if (!m_Messages.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(name, Flags, null, Type.EmptyTypes, null);
                }
                m_Messages[(type, name)] = method;
            }
            Call(method, null);
        }

        /// <summary>
        /// SendMessage: the method of that name with no parameter or one (given the value).
        /// </summary>
        internal void Receive(string name, object value)
        {
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(Flags))
                {
                    if (method.Name == name && method.GetParameters().Length <= 1)
                    {
                        Call(method, method.GetParameters().Length == 0 ? null : new[] { value });
                        return;
                    }
                }
            }
        }

        internal void Kill()
        {
            if (m_Awoken && !m_Destroyed)
            {
                Message("OnDestroy");
            }
            m_Destroyed = true;
        }

        private void Call(MethodInfo method, object[] args)
        {
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Every operation here has finished before it is handed out.
        /// </summary>
        public bool isDone => true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> m_Running = new List<Coroutine>();
        internal readonly MonoBehaviour m_Owner;
        internal bool m_Done;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private object m_Wait;
        private double m_ResumeTime;
        private int m_Frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal static void RunAll()
        {
            foreach (Coroutine coroutine in m_Running.ToArray())
            {
                coroutine.m_Done |= coroutine.m_Owner.m_Destroyed;
                if (!coroutine.m_Done && coroutine.Ready())
                {
                    coroutine.Step();
                }
            }
            m_Running.RemoveAll(coroutine => coroutine.m_Done);
        }

        /// <summary>
        /// Resumes no earlier than the next frame: after the seconds of a WaitForSeconds, once a
        /// yielded Coroutine or AsyncOperation is done, else (null or anything else) at once.
        /// </summary>
        private bool Ready()
        {
            if (EngineLoop.m_Frame <= m_Frame)
            {
                return false;
            }
            if (m_Wait is WaitForSeconds)
            {
                return EngineLoop.Now + 1e-5 >= m_ResumeTime;
            }
            if (m_Wait is Coroutine coroutine)
            {
                return coroutine.m_Done;
            }
            return !(m_Wait is AsyncOperation operation) || operation.isDone;
        }

        /// <summary>
        /// Steps until the routine yields something to wait for. A yielded IEnumerator is run to
        /// its end first. An exception is logged and ends the coroutine.
        /// </summary>
        internal void Step()
        {
            try
            {
                while (!m_Done)
                {
                    IEnumerator top = m_Stack.Peek();
                    if (!top.MoveNext())
                    {
                        m_Stack.Pop();
                        m_Done = m_Stack.Count == 0;
                        continue;
                    }
                    if (top.Current is IEnumerator nested)
                    {
                        m_Stack.Push(nested);
                        continue;
                    }
                    m_Wait = top.Current;
                    m_Frame = EngineLoop.m_Frame;
                    m_ResumeTime = EngineLoop.Now + ((m_Wait as WaitForSeconds)?.m_Seconds ?? 0);
                    return;
                }
            }
            catch (Exception e)
            {
                m_Done = true;
                Debug.LogException(e);
            }
        }
    }
}
