using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Core
{
    /// <summary>
    /// Downloads the asset bundles of rooms, skins and mini-games and creates their assets in the
    /// room. Bundle names follow DownloaderAllRooms: girl + room (+ language prefix), "game" + game,
    /// and the skin's name, all in lower case.
    /// </summary>
    public class LoadBundle : MonoBehaviour
    {
        // A folder (file://) or a loopback address; empty means the StreamingAssets folder.
        [SerializeField] private string bundlesAddress = string.Empty;
        [SerializeField] private int bundleVersion = 1;
        [SerializeField] private Transform graphicsParent = null;
        [SerializeField] private Transform weatherParent = null;

        private Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();
        // Bundle key -> the skin's name, under which ButtonSkin saves its "On" flag.
        private Dictionary<string, string> skins = new Dictionary<string, string>();

        public int BundleVersion { get { return bundleVersion; } }

        public string BundlePath(string bundleName)
        {
            string address = string.IsNullOrEmpty(bundlesAddress) ? Application.streamingAssetsPath : bundlesAddress;
            if (!address.Contains("://"))
            {
                address = "file://" + address;
            }
            return address.TrimEnd('/') + "/" + bundleName;
        }

        /// <summary>
        /// Loads the room's bundle and its language bundle, then shows the room's window from them.
        /// </summary>
        public void ShowWindow(string bundleName, bool b)
        {
            GameController gameController = FindObjectOfType<GameController>();
            string roomBundle = (gameController.GirlName + bundleName).ToLower();
            string langBundle = roomBundle + gameController.LangPrefix.ToLower();
            Load(roomBundle, loaded =>
            {
                if (loaded)
                {
                    Load(langBundle, langLoaded => UpdateRoom());
                }
            });
        }

        /// <summary>
        /// Loads a skin's bundle; while the skin is on (ButtonSkin saves skinName + "On") its graphics
        /// replace the room's own.
        /// </summary>
        public void LoadSkin(string skinName, Action<bool> onLoaded)
        {
            skins[skinName.ToLower()] = skinName;
            Load(skinName, onLoaded);
        }

        public GameObject CreateFromPrefab(string prefabPath, PrefabType prefabType)
        {
            return CreateFromPrefab(prefabPath, prefabType, null);
        }

        /// <summary>
        /// Creates the asset from the given bundle, or when bundleName is null from the skins that
        /// are on and then the other bundles. Returns null when no loaded bundle has it.
        /// </summary>
        public GameObject CreateFromPrefab(string prefabPath, PrefabType prefabType, string bundleName)
        {
            GameObject prefab = null;
            foreach (var bundle in bundles)
            {
                string skinName;
                bool isSkin = skins.TryGetValue(bundle.Key, out skinName);
                bool skinOn = isSkin && PlayerPrefs.GetInt(skinName + "On") == 1;
                bool allowed = bundleName == null ? !isSkin || skinOn : bundle.Key == bundleName.ToLower();
                GameObject asset = allowed ? bundle.Value.LoadAsset<GameObject>(prefabPath) : null;
                if (asset != null && (prefab == null || skinOn))
                {
                    prefab = asset;
                }
            }
            if (prefab == null)
            {
                Debug.LogWarning("Prefab " + prefabPath + " is not in the loaded bundles");
                return null;
            }
            GameObject created = Instantiate(prefab);
            Transform parent = prefabType == PrefabType.Weather ? weatherParent : graphicsParent;
            if (parent != null)
            {
                created.transform.SetParent(parent, false);
            }
            return created;
        }

        /// <summary>
        /// The voice clip from the loaded bundles, or null when it is not there.
        /// </summary>
        public AudioClip GetGirlsPhrase(string prefabName, bool b)
        {
            foreach (var bundle in bundles.Values)
            {
                AudioClip clip = bundle.LoadAsset<AudioClip>(prefabName);
                if (clip != null)
                {
                    return clip;
                }
            }
            return null;
        }

        /// <summary>
        /// Downloads the mini-game's bundle and loads its scene; a failed download leaves the room.
        /// </summary>
        public void DownloadGame(string gameName)
        {
            Load("game" + gameName, loaded =>
            {
                if (loaded)
                {
                    PlayerPrefs.SetString("LastMiniGame", gameName);
                    PlayerPrefs.SetInt("LastMiniGameTimeStart", (int)Time.time);
                    SceneManager.LoadScene(gameName);
                }
            });
        }

        private void Load(string bundleName, Action<bool> onLoaded)
        {
            bundleName = bundleName.ToLower();
            if (bundles.ContainsKey(bundleName))
            {
                onLoaded(true);
                return;
            }
            StartCoroutine(Download(bundleName, onLoaded));
        }

        private IEnumerator Download(string bundleName, Action<bool> onLoaded)
        {
            string url = BundlePath(bundleName);
            WWW www = WWW.LoadFromCacheOrDownload(url, BundleVersion);
            yield return www;
            if (!string.IsNullOrEmpty(www.error) || www.assetBundle == null)
            {
                Debug.LogWarning("Bundle " + url + " was not loaded: " + www.error);
                onLoaded(false);
                yield break;
            }
            // Another request for the same bundle may have finished first.
            if (!bundles.ContainsKey(bundleName))
            {
                bundles.Add(bundleName, www.assetBundle);
            }
            onLoaded(true);
        }

        private void UpdateRoom()
        {
            // During the tutorial it puts its own pictures and lines once the room's bundles are there.
            Tutorial tutorial = FindObjectOfType<Tutorial>();
            if (tutorial != null && !PlayerPrefs.HasKey("TutorialCompleted"))
            {
                tutorial.StartTutorial();
                return;
            }
            Room room = FindObjectOfType<Room>();
            if (room != null)
            {
                room.UpdateWindow();
            }
        }
    }
}
