// Stand-in for Unity's AndroidJavaClass and AndroidJavaObject on a machine with no Android device:
// every call answers a default value, and an AndroidJavaObject result an empty object. Nothing here
// can make EndGame.ComPare pass.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private static T Answer<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default;

        public T Call<T>(string methodName, params object[] args) => Answer<T>();
        public T Get<T>(string fieldName) => Answer<T>();
        public T GetStatic<T>(string fieldName) => Answer<T>();
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
