/*
 * Initializes the AppsFlyer SDK once at start, setting the key and app ID before calling init.
 */
using UnityEngine;


public class AppsFlyerController : MonoBehaviour {

	void Start () {
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
    }
	
}
