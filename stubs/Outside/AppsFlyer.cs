// Stand-in for the AppsFlyer attribution plugin (legacy global API): the setup calls are kept in memory.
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
