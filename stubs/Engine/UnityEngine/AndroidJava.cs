// Stands in for Unity's bridge to Android's Java (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy). There is
// no Java here: a static call that hands over a proxy is answered with the proxy's OnCancel, as a cancelled sign-in.
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T GetStatic<T>(string fieldName)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + fieldName) : default(T);
        }
        public void CallStatic(string methodName, params object[] args)
        {
            foreach (object arg in args)
                if (arg is AndroidJavaProxy proxy)
                    EngineLoop.Post(() => proxy.Invoke("OnCancel", new object[0]));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>Java calls the C# methods by name.</summary>
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            return null;
        }
    }
}
