// Stand-in for the Unity engine: the base of engine objects, with Instantiate (a deep copy as Unity
// serialises it) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = "";

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Copies the GameObject (or the component's GameObject) with its children and components.
        /// References to objects of the copied hierarchy point at the copy's own objects; others
        /// are shared.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            copy.name = source.name + "(Clone)";
            copy.AwakeTree();
            return (T)map[original];
        }

        public static void Destroy(Object obj)
        {
            // Destruction happens at once here, whereas Unity delays it until after the current
            // Update loop, so in Unity the object is still reachable until then.
            if (obj is GameObject go)
            {
                go.DestroyTree();
            }
            else if (obj is Component component)
            {
                (component as MonoBehaviour)?.Kill();
                component.gameObject.m_Components.Remove(component);
            }
        }

        /// <summary>
        /// Empty in this stub, whereas Unity keeps the target's root GameObject alive through scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>
        /// Only components are collected, so T = GameObject gives an empty array here, whereas
        /// Unity returns the active GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in GameObject.m_Scene)
            {
                if (go.activeInHierarchy)
                {
                    found.AddRange(go.GetComponents<T>());
                }
            }
            return found.ToArray();
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.m_ActiveSelf = source.activeSelf;
            copy.layer = source.layer;
            copy.tag = source.tag;
            map[source] = copy;
            foreach (Component component in source.m_Components)
            {
                map[component] = copy.Attach(component.GetType());
            }
            foreach (Transform child in source.transform.m_Children)
            {
                CloneTree(child.gameObject, map).transform.Attach(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Copies the fields Unity serialises: public ones and [SerializeField] private ones.
        /// </summary>
        private static void CopyFields(object source, object copy, Dictionary<object, object> map)
        {
            for (Type type = source.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsInitOnly
                        && !field.IsDefined(typeof(NonSerializedAttribute), false) && Serialisable(field.FieldType))
                    {
                        field.SetValue(copy, Remap(field.GetValue(source), map));
                    }
                }
            }
        }

        private static bool Serialisable(Type type)
        {
            if (type.IsArray)
            {
                return Serialisable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serialisable(type.GetGenericArguments()[0]);
            }
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (type.IsClass && !type.IsGenericType && type.Assembly != typeof(object).Assembly
                    && type.IsDefined(typeof(SerializableAttribute), false));
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out object copy) ? copy : obj;
            }
            if (value is Array array)
            {
                Array copyArray = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    copyArray.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copyArray;
            }
            if (value is IList list)
            {
                IList copyList = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copyList.Add(Remap(item, map));
                }
                return copyList;
            }
            object copyObject = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, copyObject, map);
            return copyObject;
        }
    }
}
