// Stand-in for the Unity engine: the frame loop that drives the behaviours, and Time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static int m_Frame;
        private static int m_FixedSteps;

        internal static double Now => m_Frame / 60.0;

        /// <summary>
        /// One frame of 1/60 s: the due FixedUpdate steps (0.02 s each), Start, Update,
        /// coroutines, LateUpdate; then the one-frame input is cleared.
        /// </summary>
        public static void RunFrame()
        {
            m_Frame++;
            Time.time = (float)Now;
            while ((m_FixedSteps + 1) * 6 <= m_Frame * 5)
            {
                m_FixedSteps++;
                Time.deltaTime = Time.fixedDeltaTime;
                Send("FixedUpdate");
            }
            Time.deltaTime = 1f / 60;
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (!behaviour.m_Started && behaviour.IsLive)
                {
                    behaviour.m_Started = true;
                    behaviour.Message("Start");
                }
            }
            Send("Update");
            Coroutine.RunAll();
            Send("LateUpdate");
            Input.Clear();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60.0 - 0.001);
            for (int i = 0; i < frames; i++)
            {
                RunFrame();
            }
        }

        private static void Send(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.m_Started && behaviour.IsLive)
                {
                    behaviour.Message(message);
                }
            }
        }

        /// <summary>
        /// A snapshot, so that behaviours added during a phase are safe.
        /// </summary>
        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject.m_Scene)
            {
                behaviours.AddRange(go.GetComponents<MonoBehaviour>());
            }
            return behaviours;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; } = 1f / 60;

        public static float fixedDeltaTime => 0.02f;
    }
}
