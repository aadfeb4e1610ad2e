/*
 * Downloads room and game asset bundles into the cache in three sequential passes: rooms with the
 * language suffix, rooms without it, then games. Each Download run starts the next one, so i, step
 * and loadedBundle carry progress between runs. A bundle is skipped when PlayerPrefs already
 * records the current BundleVersion for its name. Skipped and failed items still advance the
 * counter.
 */
using System.Collections;
using Core;
using UnityEngine;
using UnityEngine.UI;

public class DownloaderAllRooms : MonoBehaviour {
    [SerializeField]
    private Text loadingText;
    [SerializeField]
    private GameObject textLoadingIsComplete;
    private LoadBundle loadBundle;
    [SerializeField]
    private string[] bundleNameRooms = new string[12];
    [SerializeField]
    private string[] bundleGames = new string[5];
    /// <summary>
    /// Kept so that the next run can unload this bundle and dispose of the request before starting
    /// another.
    /// </summary>
    private WWW www;
    /// <summary>
    /// i indexes the list the current step uses; step goes 0, 1, 2 and picks which list that is.
    /// </summary>
    private int i;
    private int step;
    private int loadedBundle;
    private GameController gameController;
	void Start () {
        loadBundle = FindObjectOfType<LoadBundle>();
        gameController = FindObjectOfType<GameController>();
	}

    public void PressStartDownloadAll() {
        i = 0;
        step = 0;
        loadedBundle = 0;
        // Stopping running coroutines first keeps a repeated press from running two chains at
        // once.
        StopAllCoroutines();
        StartCoroutine(Download(bundleNameRooms[i]));
        loadingText.gameObject.SetActive(true);
    }

    IEnumerator Download(string _roomName) {
        string _bundleName = string.Empty;
        if (step == 0) {
            _bundleName = gameController.GirlName + _roomName.ToLower() + gameController.LangPrefix.ToLower();
        }
        if (step == 1) {
            _bundleName = gameController.GirlName + _roomName.ToLower();
        }
        if(step == 2) {
            _bundleName = "game" + _roomName;
        }
        while (!Caching.ready) {
            yield return null;
        }
        if (www != null && www.assetBundle != null) {
            // Unload(false) drops the bundle's data but keeps assets already loaded from it.
            www.assetBundle.Unload(false);
        }
        if (www != null) www.Dispose();
        www = null;
        Resources.UnloadUnusedAssets();
        // A missing key reads as 0, so a bundle never recorded gets downloaded.
        if (PlayerPrefs.GetInt("Download_" + _bundleName) != loadBundle.BundleVersion) {
            string sceneURL = loadBundle.BundlePath(_bundleName.ToLower());
            Debug.Log("Try download " + sceneURL);
            www = WWW.LoadFromCacheOrDownload(sceneURL, loadBundle.BundleVersion);
            while (!www.isDone) {
                yield return new WaitForSeconds(0.1f);
            }
            yield return www;
            // Only a success records the version, so a failed bundle is tried again on the next
            // press.
            if (string.IsNullOrEmpty(www.error)) {
                PlayerPrefs.SetInt("Download_" + _bundleName, loadBundle.BundleVersion);
            } else {
                Debug.LogWarning(sceneURL + " " + www.error);
            }
        } else {
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);
        i++;
        loadedBundle++;
        // Rooms are fetched in two passes, games in one.
        loadingText.text = "Loading " + loadedBundle + "/" + (bundleNameRooms.Length * 2 + bundleGames.Length);
        int count = step == 2 ? bundleGames.Length : bundleNameRooms.Length;
        if (i < count) {
            if (step == 2) {
                StartCoroutine(Download(bundleGames[i]));
            } else {
                StartCoroutine(Download(bundleNameRooms[i]));
            }
        } else {
            i = 0;
            // The checks run from step 2 down to 0 so that a pass advances only once. Checking 0
            // first would set step 1 and then match step 1 too, starting two runs.
            if(step == 2) {
                loadingText.gameObject.SetActive(false);
                textLoadingIsComplete.SetActive(true);
            }
            if (step == 1) {
                step = 2;
                StartCoroutine(Download(bundleGames[i]));
            }
            if (step == 0) {
                step = 1;
                StartCoroutine(Download(bundleNameRooms[i]));
            }
        }
    }
    /// <summary>
    /// Reports each problem found through ShowError: a request error, a null request, a null
    /// bundle, or a bundle that lists no assets.
    /// </summary>
    private void CheckWWW(WWW _www, string _bundleName) {
        if(_www != null && !string.IsNullOrEmpty(_www.error)) {
            ShowError(_www.error);
        }
        if (_www == null) {
            ShowError("Error: " + _bundleName + " was not loaded. == null");
        } else {
            string[] items = new string[0];
            if (_www.assetBundle != null) {
                items = _www.assetBundle.GetAllAssetNames();
            } else {
                ShowError("Error: Load room. wwwRoom.assetBundle " + _bundleName + " == null");
            }
            if (items.Length == 0) {
                ShowError("Error: Load " + _bundleName + "; Length = 0");
            } else {
                Debug.Log("Load in list " + items.Length + " файлов успешно.");

                if (!string.IsNullOrEmpty(_www.error)) {
                    ShowError("Error: loading: " + _bundleName + " " + _www.error);
                }
            }
        }
    }

    private void ShowError(string _text) {
        Debug.LogWarning(_text);
    }
}
