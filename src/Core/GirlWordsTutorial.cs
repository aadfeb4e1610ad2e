using UnityEngine;

namespace Core {

    /// <summary>
    /// The girl's tutorial lines, one table per girl (girl name + textAssetName): column 0 holds
    /// the step, columns 1, 2 and 3 the Rus, Eng and Chi text.
    /// </summary>
    public class GirlWordsTutorial : LoaderCsv {
        [SerializeField]
        private string textAssetName = "Tutorial";

        private GameController gameController;
        private string loadedFileName = string.Empty;

        private void Start() {
            LoadGirlTable();
        }

        /// <summary>
        /// The line of tutorial step `line` in the current language; an empty string when missing.
        /// </summary>
        public string GetWords(int line) {
            LoadGirlTable();
            string result = Box(langColumn, line);
            if (result == null) return string.Empty;
            return result;
        }

        // The table is read again only when another girl is chosen.
        private void LoadGirlTable() {
            if (gameController == null) gameController = FindObjectOfType<GameController>();
            string fileName = gameController.GirlName + textAssetName;
            if (fileName == loadedFileName) return;
            loadedFileName = fileName;
            UpdateCsv(fileName);
        }

        private int langColumn {
            get {
                int language = gameController.CurrentLanguage;
                if (language >= 1 && language <= 3) return language;
                Debug.LogError("Error: Uncorrect language");
                // Unknown language codes fall back to Russian after logging.
                return 1;
            }
        }
    }
}
