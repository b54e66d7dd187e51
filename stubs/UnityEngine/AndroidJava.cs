// Stand-in for Unity 4's AndroidJavaClass/AndroidJavaObject: own code; there is no Java here, so calls do nothing and
// return defaults (a Java object asked for is an empty AndroidJavaObject, so chained calls do nothing as well).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal AndroidJavaObject() { }

        public AndroidJavaObject(string className, params object[] args) { }

        static T Nothing<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject();
            return default(T);
        }

        // the game's Android activity has a stand-in beside the billing SDK's (stubs/Billing, AndroidActivity.Call)
        static readonly System.Reflection.MethodInfo activity = Type.GetType("AndroidActivity, Billing") == null ? null : Type.GetType("AndroidActivity, Billing").GetMethod("Call");
        public void Call(string methodName, params object[] args) { if (activity != null) activity.Invoke(null, new object[] { methodName, args }); }

        public T Get<T>(string fieldName)
        {
            return Nothing<T>();
        }

        public T GetStatic<T>(string fieldName)
        {
            return Nothing<T>();
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
