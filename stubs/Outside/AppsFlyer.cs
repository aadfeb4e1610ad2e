// Stand-in for the AppsFlyer attribution plugin (legacy global API): the setup calls are kept in memory.
using UnityEngine;

public class AppsFlyer : MonoBehaviour
{
    public static string AppsFlyerKey { get; private set; }
    public static string AppId { get; private set; }
    public static string InitDevKey { get; private set; }
    public static string CallbackObjectName { get; private set; }
    public static bool Initialized { get; private set; }

    public static void setAppsFlyerKey(string key)
    {
        AppsFlyerKey = key;
    }

    public static void setAppID(string appleAppId)
    {
        AppId = appleAppId;
    }

    public static void init(string devKey, string callbackObject)
    {
        InitDevKey = devKey;
        CallbackObjectName = callbackObject;
        Initialized = true;
    }

    public static void Clear()
    {
        AppsFlyerKey = null;
        AppId = null;
        InitDevKey = null;
        CallbackObjectName = null;
        Initialized = false;
    }
}
