/*
 * Checks that a listener which unregisters itself while EventDispatcher.Notify is running does not
 * make the dispatcher skip the listener registered after it.
 */
using System.Collections.Generic;
using Xunit;

public class EventDispatcherTests
{
    public class Listener
    {
        private readonly string m_EventName;
        private readonly List<string> m_Calls;
        private readonly string m_Name;

        public Listener(string eventName, List<string> calls, string name)
        {
            m_EventName = eventName;
            m_Calls = calls;
            m_Name = name;
        }

        /// <summary>
        /// Records this listener's name and then unregisters this same method by name, so each
        /// instance answers at most once and the listener list changes while Notify is still
        /// walking it.
        /// </summary>
        public void OnEventOnce()
        {
            m_Calls.Add(m_Name);
            EventDispatcher.RemoveListener(m_EventName, this, "OnEventOnce");
        }
    }

    [Fact]
    public void HandlerThatRemovesItselfDoesNotSkipTheNext()
    {
        const string eventName = "Events_Test_RemoveItself";
        List<string> calls = new List<string>();
        Listener first = new Listener(eventName, calls, "first");
        Listener second = new Listener(eventName, calls, "second");
        EventDispatcher.AddListener(eventName, first, "OnEventOnce");
        EventDispatcher.AddListener(eventName, second, "OnEventOnce");

        EventDispatcher.Notify(eventName);

        Assert.Equal(new[] { "first", "second" }, calls);
    }
}
