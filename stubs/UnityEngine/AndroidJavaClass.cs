// Stand-in for UnityEngine (Unity engine): AndroidJavaClass, the bridge to a Java class on Android.
// No Java VM runs here, so a static field reads as its type's default value (Build$VERSION.SDK_INT
// reads 0, no known API level).
using System;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        public AndroidJavaClass(string className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
        }

        public void Dispose()
        {
        }
    }
}
