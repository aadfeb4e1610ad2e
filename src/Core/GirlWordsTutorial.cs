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

        /// <summary>
        /// The line of tutorial step `line` in the current language; an empty string when missing.
        /// </summary>
        public string GetWords(int line) {
            LoadGirlTable();
            string result = Box(gameController.CurrentLanguage, line);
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
    }
}
