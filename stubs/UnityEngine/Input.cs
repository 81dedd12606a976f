// Stand-in for the Unity engine: input that the Player sets for one frame, layers, 2D colliders
// and the orthographic camera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Touch, key and left-click input set here lasts one frame until EngineLoop clears it; the
    /// camera maps screen to world by orthographic size over screen height.
    /// </summary>
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        private static bool m_Touched;
        private static readonly HashSet<KeyCode> m_Keys = new HashSet<KeyCode>();

        public static int touchCount => m_Touched ? 1 : 0;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Ignores the index and always reports phase Began, unlike Unity, which gives each tracked
        /// touch its real phase.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch { phase = TouchPhase.Began, position = mousePosition };

        public static bool GetMouseButtonDown(int button) => m_Touched && button == 0;

        public static bool GetKeyDown(KeyCode key) => m_Keys.Contains(key);

        /// <summary>
        /// A touch (and left mouse button press) at that screen point, for the next frame only.
        /// </summary>
        public static void SetTouch(Vector2 screenPos)
        {
            m_Touched = true;
            mousePosition = screenPos;
        }

        public static void SetKeyDown(KeyCode key)
        {
            m_Keys.Add(key);
        }

        internal static void Clear()
        {
            m_Touched = false;
            m_Keys.Clear();
        }
    }

    public struct LayerMask
    {
        private static readonly string[] m_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Block" };

        public static int NameToLayer(string layerName) => Array.IndexOf(m_Names, layerName);
    }

    public class Collider2D : Component
    {
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public static class Physics2D
    {
        /// <summary>
        /// The first box of an active object on a layer of the mask that holds the point; the box
        /// is centred on the object's position plus the offset, its size scaled by localScale.
        /// </summary>
        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            foreach (GameObject go in GameObject.m_Scene)
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (BoxCollider2D box in go.GetComponents<BoxCollider2D>())
                {
                    Vector2 centre = go.transform.position + (Vector3)box.offset;
                    Vector3 scale = go.transform.localScale;
                    if (Math.Abs(point.x - centre.x) <= box.size.x * scale.x / 2 && Math.Abs(point.y - centre.y) <= box.size.y * scale.y / 2)
                    {
                        return box;
                    }
                }
            }
            return null;
        }
    }

    public class Camera : Component
    {
        public bool orthographic;
        public float orthographicSize = 5f;

        /// <summary>
        /// The active scene camera whose object is tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.m_Scene.Find(o => o.tag == "MainCamera" && o.activeInHierarchy && o.GetComponent<Camera>() != null);
                return go?.GetComponent<Camera>();
            }
        }

        private float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        /// <summary>
        /// Always maps orthographically, even when orthographic is false, unlike Unity, which then
        /// uses perspective.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (position.x - Screen.width / 2f) * UnitsPerPixel,
                eye.y + (position.y - Screen.height / 2f) * UnitsPerPixel, eye.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3((position.x - eye.x) / UnitsPerPixel + Screen.width / 2f,
                (position.y - eye.y) / UnitsPerPixel + Screen.height / 2f, position.z - eye.z);
        }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Always returns true and ignores the rect's rotation and scale, unlike Unity, which
            // returns false when the screen ray misses the rect's plane.
            localPoint = cam.ScreenToWorldPoint(screenPoint) - rect.position;
            return true;
        }
    }
}
