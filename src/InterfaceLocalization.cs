using Core;
using UnityEngine;

/// <summary>
/// Interface text table: column 0 holds the line id, columns 1, 2 and 3 the Rus, Eng and Chi text.
/// </summary>
public class InterfaceLocalization : LoaderCsv {

    [SerializeField]
    private string textAssetName = "Interface";

    private GameController gameController;

    void Awake() {
        UpdateCsv(textAssetName);
    }

    /// <summary>
    /// The cell of the current language; an empty string when the line is missing.
    /// </summary>
    public string GetWords(int line) {
        if (gameController == null) gameController = FindObjectOfType<GameController>();
        string result = Box(gameController.CurrentLanguage, line);
        if (result == null) return string.Empty;
        return result;
    }
}
