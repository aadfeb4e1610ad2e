// Stand-in for the AppsFlyer attribution plugin (legacy global API): init's callback object is kept in memory;
// the key and app id are dropped.
using UnityEngine;

public class AppsFlyer : MonoBehaviour
{
    public static string CallbackObjectName { get; private set; }
    public static bool Initialized { get; private set; }

    public static void setAppsFlyerKey(string key)
    {
    }

    public static void setAppID(string appleAppId)
    {
    }

    public static void init(string devKey, string callbackObject)
    {
        CallbackObjectName = callbackObject;
        Initialized = true;
    }

    public static void Clear()
    {
        CallbackObjectName = null;
        Initialized = false;
    }
}
