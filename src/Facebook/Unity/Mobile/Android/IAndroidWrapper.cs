/*
 * Calls static methods by name, either returning a typed value or taking arguments.
 */
namespace Facebook.Unity.Mobile.Android
{
    internal interface IAndroidWrapper
    {
        T CallStatic<T>(string methodName);

        void CallStatic(string methodName, params object[] args);
    }
}
