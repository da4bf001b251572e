// Stand-in for Unity's Android Java bridge: plain objects. A call asking for a bridge object gets a blank
// one, other calls return default(T); a void call (what the device does, e.g. an app jump) prints
// "[android] <method> <args>".
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public void Call(string methodName, params object[] args)
        {
            StandIn.Output.WriteLine("[android] " + methodName + " " + string.Join(" ", args));
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Call<T>(methodName, args);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
