using System;
using System.IO;
using System.Threading;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

namespace Tests
{
    // Each test starts from an empty scene, empty PlayerPrefs, fresh outside stand-ins and its own StreamingAssets folder.
    public abstract class GameTest : IDisposable
    {
        protected readonly string StreamingAssets;

        protected GameTest()
        {
            Engine.Reset();
            Billing.Reset();
            UTNotifications.Manager.Reset();
            GameAnalytics.Clear();
            AppsFlyer.Clear();
            Analytics.CustomEvents.Clear();
            Caching.ClearCache();
            StreamingAssets = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(StreamingAssets);
            // On the phone the streaming assets are an address inside the package, read by request.
            Application.streamingAssetsPath = "file://" + StreamingAssets;
            Application.persistentDataPath = Directory.CreateDirectory(Path.Combine(StreamingAssets, "Data")).FullName;
        }

        public void Dispose()
        {
            Directory.Delete(StreamingAssets, true);
        }

        // An inactive object, as a scene file holds it before it is loaded; activate it once its fields are set.
        protected static GameObject Make(string name, GameObject parent = null)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
                go.transform.SetParent(parent.transform);
            return go;
        }

        // Adds a component and sets its inspector fields from name/value pairs.
        protected static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            T component = go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2)
                Inspector.Set(component, (string)fields[i], fields[i + 1]);
            return component;
        }

        // An active object holding one component of type T, e.g. a Text or an Image.
        protected static T Part<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        protected static void Run(float seconds)
        {
            Engine.Run(seconds);
        }

        // Runs frames until a download or another outside answer has arrived.
        protected static void RunUntil(Func<bool> done, float realSeconds = 10f)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(realSeconds);
            while (!done())
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("The condition was not met in time.");
                Engine.Frame();
                Thread.Sleep(1);
            }
        }

        protected static void Tap(string objectName, string method, object argument = null)
        {
            GameObject go = GameObject.Find(objectName);
            if (argument == null)
                go.SendMessage(method);
            else
                go.SendMessage(method, argument);
        }

        // Writes a text table where LoaderCsv reads it on the phone.
        protected void WriteTable(string name, params string[] lines)
        {
            File.WriteAllLines(Path.Combine(StreamingAssets, name + ".csv"), lines);
        }
    }
}
