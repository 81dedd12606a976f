// Stand-in for the Unity engine: the UI components (no drawing, no layout) and UnityEvent.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// There is no layout here, so there is nothing to rebuild.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Listeners.Add(call);
        }

        /// <summary>
        /// Only the first matching listener is removed here, so one added twice still runs once;
        /// Unity's RemoveListener removes every match.
        /// </summary>
        public void RemoveListener(UnityAction call)
        {
            m_Listeners.Remove(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in m_Listeners.ToArray())
            {
                call();
            }
        }
    }
}
