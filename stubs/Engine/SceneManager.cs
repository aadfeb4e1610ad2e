// Stand-in for UnityEngine.SceneManagement.SceneManager: scene loads are recorded; no scene is loaded.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Every scene asked for, in order: the build index as its number, or the name.
        public static readonly List<string> LoadedScenes = new List<string>();

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadedScenes.Add(sceneBuildIndex.ToString());
        }

        public static void LoadScene(string sceneName)
        {
            LoadedScenes.Add(sceneName);
        }
    }
}
