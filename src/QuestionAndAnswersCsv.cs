/*
 * Loads single-column question and answer CSV files and returns their lines. Each file name joins
 * GirlName, a folder or asset name, a language code and a number. Awake and ResetCsv load the
 * Dummy file, for which Box logs nothing when a line is out of range.
 */
using Core;
using UnityEngine;

public class QuestionAndAnswersCsv : LoaderCsv {

    private string[] moods = new string[5] { "Angry", "Sad", "Middle", "Fun", "Happy" };

    private GameController gameController;
    void Awake() {
        // Set before UpdateCsv so that the grid is built with one column, which GetWords reads as
        // column 0.
        columnsCount = 1;
        string loadFileName = "Dummy";// Кривой CSV
        // Контроллер
        gameController = FindObjectOfType<GameController>();
        // Бузим CSV
        UpdateCsv(loadFileName);
    }
    public void LoadQaCsv(int _number) {
        string loadFileName = gameController.GirlName + gameController.FolderName + lang + _number;
        UpdateCsv(loadFileName);
    }
    public void LoadThisCsv(string _textAssetName, int _index) {
        string loadFileName = gameController.GirlName + _textAssetName + lang + _index.ToString();
        UpdateCsv(loadFileName);
    }
    public void ResetCsv() {
        string loadFileName = "Dummy";          // Кривой CSV
        UpdateCsv(loadFileName);
    }

    public string GetWords(int line) {
        string result = Box(0, line);
        // An empty cell gives "0", and so does an out-of-range line, since Box returns an empty
        // string for it.
        if (result == string.Empty) return "0";
        return result;
    }

    private string GetMood() {
        int rnd = (int)(Random.value * 5);
        return moods[rnd];
    }

    private string lang {
        get {
            // Languages 1, 2 and 3 map to file-name codes. Any other value logs an error and falls
            // back to the code for 1.
            if (gameController.CurrentLanguage == 1) return "Rus";
            if (gameController.CurrentLanguage == 2) return "Eng";
            if (gameController.CurrentLanguage == 3) return "Chi";
            Debug.LogError("Error: Uncorrect language");
            return "Rus";
        }
    }
}
