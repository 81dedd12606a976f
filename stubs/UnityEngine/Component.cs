// Stand-in for the Unity engine: Component, Transform and RectTransform. A position is the parent's
// position plus the local position; rotation and scale do not move children here.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;

        public Transform transform => m_GameObject.transform;

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();

        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
    }

    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public Transform root => m_Parent == null ? this : m_Parent.root;

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public int childCount => m_Children.Count;

        public Transform GetChild(int index) => m_Children[index];

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>
        /// Only the world position is kept here when worldPositionStays is true; localRotation and
        /// localScale stay unchanged, unlike Unity, which also keeps the world rotation and scale.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            Attach(parent);
            if (worldPositionStays)
            {
                position = world;
            }
            gameObject.AwakeTree();
        }

        /// <summary>
        /// Finds a child by name, or a descendant by a path such as "a/b".
        /// </summary>
        public Transform Find(string n)
        {
            Transform found = this;
            foreach (string part in n.Split('/'))
            {
                found = found.m_Children.Find(child => child.name == part);
                if (found == null)
                {
                    return null;
                }
            }
            return found;
        }

        internal void Attach(Transform parent)
        {
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            parent?.m_Children.Add(this);
        }

        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition;
            localScale = old.localScale;
            localRotation = old.localRotation;
            m_Parent = old.m_Parent;
            if (m_Parent != null)
            {
                m_Parent.m_Children[m_Parent.m_Children.IndexOf(old)] = this;
            }
            m_Children.AddRange(old.m_Children);
            foreach (Transform child in m_Children)
            {
                child.m_Parent = this;
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        /// <summary>
        /// Here this is simply the local x and y, with no anchors or pivot, unlike Unity, where it
        /// is measured from the anchors' reference point.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
