// Stand-in for the Unity engine: GameObject and the scene's list of objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        /// <summary>
        /// Every scene object, children included; assets that Resources holds are not here.
        /// </summary>
        internal static readonly List<GameObject> m_Scene = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_InScene = true;
        public int layer;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Attach(typeof(Transform));
            m_Scene.Add(this);
        }

        public Transform transform => (Transform)m_Components[0];

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy => m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // This stub sends only Awake when an object becomes active, whereas Unity also sends
            // OnEnable and OnDisable as an object turns on and off.
            m_ActiveSelf = value;
            AwakeTree();
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Attach(typeof(T));
            AwakeTree();
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in m_Components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component component in m_Components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            return found.ToArray();
        }

        public static GameObject Find(string name)
        {
            // Only an exact name among active scene objects is matched here, whereas Unity also
            // reads a name containing '/' as a path through the hierarchy.
            return m_Scene.Find(go => go.name == name && go.activeInHierarchy);
        }

        /// <summary>
        /// Calls the method of that name (public or private) on every behaviour of this object.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in m_Components.ToArray())
            {
                (component as MonoBehaviour)?.Receive(methodName, value);
            }
        }

        /// <summary>
        /// Creates a component; a Transform type replaces the current Transform, keeping its place.
        /// </summary>
        internal Component Attach(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.m_GameObject = this;
            // In this stub anchoredPosition is just the local x and y, keeping z, whereas Unity
            // measures it from the anchor reference point to the pivot.
            if (component is Transform transform && m_Components.Count > 0)
            {
                transform.TakeOver(this.transform);
                m_Components[0] = transform;
            }
            else
            {
                m_Components.Add(component);
            }
            return component;
        }

        /// <summary>
        /// Awake for the behaviours not yet awoken, once this scene object is active in the hierarchy.
        /// </summary>
        internal void AwakeTree()
        {
            if (!m_InScene || !activeInHierarchy)
            {
                return;
            }
            foreach (Component component in m_Components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.m_Awoken)
                {
                    behaviour.m_Awoken = true;
                    behaviour.Message("Awake");
                }
            }
            foreach (Transform child in transform.m_Children.ToArray())
            {
                child.gameObject.AwakeTree();
            }
        }

        internal void LeaveScene()
        {
            m_InScene = false;
            m_Scene.Remove(this);
            foreach (Transform child in transform.m_Children)
            {
                child.gameObject.LeaveScene();
            }
        }

        internal void DestroyTree()
        {
            foreach (Transform child in transform.m_Children.ToArray())
            {
                child.gameObject.DestroyTree();
            }
            foreach (Component component in m_Components)
            {
                (component as MonoBehaviour)?.Kill();
            }
            LeaveScene();
            transform.Attach(null);
        }
    }
}
