// Stand-in for the Unity engine: calls to the Android app's Java classes, which here are loaded C#
// classes of the same full name.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaClass
    {
        private readonly string m_ClassName;

        public AndroidJavaClass(string className)
        {
            m_ClassName = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Call(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return (T)Call(methodName, args);
        }

        /// <summary>
        /// Invokes the public static method of that name and argument count; a missing class or
        /// method throws, as a failed Java call does.
        /// </summary>
        private object Call(string methodName, object[] args)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (MethodInfo method in assembly.GetType(m_ClassName)?.GetMethods(BindingFlags.Public | BindingFlags.Static) ?? new MethodInfo[0])
                {
                    if (method.Name == methodName && method.GetParameters().Length == args.Length)
                    {
                        return method.Invoke(null, BindingFlags.DoNotWrapExceptions, null, args, null);
                    }
                }
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + m_ClassName + "." + methodName);
        }
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }
}
