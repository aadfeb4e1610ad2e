// Stand-in for UnityEngine.AssetBundle: a zip archive whose entry names are the asset names.
// A loaded asset is a blank placeholder named after the asset: an AudioClip when one is asked for, else a prefab;
// nothing of the entry's art is read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        private readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private bool unloaded;

        private AssetBundle()
        {
        }

        // Null when the bytes are not a zip archive.
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null || binary.Length == 0)
                return null;
            AssetBundle bundle = new AssetBundle();
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        if (entry.FullName.EndsWith("/"))
                            continue;
                        using (Stream s = entry.Open())
                        using (MemoryStream m = new MemoryStream())
                        {
                            s.CopyTo(m);
                            bundle.entries[entry.FullName] = m.ToArray();
                        }
                    }
                }
            }
            catch (InvalidDataException)
            {
                return null;
            }
            return bundle;
        }

        // Entry names in lower case, as Unity lists asset paths.
        public string[] GetAllAssetNames()
        {
            List<string> names = new List<string>();
            if (!unloaded)
                foreach (string key in entries.Keys)
                    names.Add(key.ToLowerInvariant());
            return names.ToArray();
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        public Object LoadAsset(string name, Type type)
        {
            string key = Find(name);
            if (key == null)
                return null;
            string cacheKey = key + "|" + type.FullName;
            Object asset;
            if (loaded.TryGetValue(cacheKey, out asset) && asset != null)
                return asset;
            asset = Placeholder(Path.GetFileNameWithoutExtension(key), type, entries[key]);
            loaded[cacheKey] = asset;
            return asset;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            unloaded = true;
            loaded.Clear();
        }

        // The entry whose path, or file name with or without extension, matches (case ignored).
        private string Find(string name)
        {
            if (unloaded || string.IsNullOrEmpty(name))
                return null;
            foreach (string key in entries.Keys)
            {
                if (string.Equals(key, name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileName(key), name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileNameWithoutExtension(key), name, StringComparison.OrdinalIgnoreCase))
                    return key;
            }
            return null;
        }

        private static Object Placeholder(string name, Type type, byte[] content)
        {
            if (type == typeof(AudioClip))
            {
                float seconds;
                string text = Encoding.UTF8.GetString(content).Trim();
                if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds <= 0f)
                    seconds = 1f;
                return AudioClip.Placeholder(name, seconds);
            }
            // A prefab: kept out of the scene until instantiated.
            return Engine.Prefab(name);
        }
    }
}
