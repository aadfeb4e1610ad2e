using System.IO;
using UnityEngine;

/// <summary>
/// Loads a semicolon-separated table into a grid indexed as [column, line]; line 0 is left empty so
/// table rows are addressed from 1.
/// </summary>
public class LoaderCsv : MonoBehaviour {
    [SerializeField]
    protected int columnsCount = 4;
    [HideInInspector]
    public int LinesCount;
    private string file = string.Empty;
    private string fileName = string.Empty;
    /// <summary>
    /// Starts empty so Box returns an empty string for any cell before a file has been parsed.
    /// </summary>
    private string[,] allBoxes = new string[0, 0];
    /// <summary>
    /// The grid is rebuilt only on WebGL, Android, iOS and Windows players. WebGL and Android read
    /// the table through a request, so a missing file there gives an empty table; on iOS and
    /// Windows a missing file, and on other platforms any file, leaves the previous table in place.
    /// </summary>
    public void UpdateCsv(string textAssetName) {
        fileName = textAssetName;
        // WEB GL (build) or Android: streaming assets lie inside the package, so they are read by request
        if(Application.platform == RuntimePlatform.WebGLPlayer || Application.platform == RuntimePlatform.Android)
        {
            string srcPath = Path.Combine(Application.streamingAssetsPath, textAssetName + ".csv");
            // The loop below spins on the main thread until the request completes, so this call
            // blocks the frame.
            WWW www = new WWW(srcPath);
            // loading
            while (!www.isDone) { } // load in the project bundle
            // new path
            string dstPath = Application.persistentDataPath + "/" + textAssetName;
            // Write
            File.WriteAllBytes(dstPath, www.bytes);
            www.Dispose();
            // Set filename
            file = dstPath;
            // Parse
            if (File.Exists(file))
            {
                WriteAllBoxes();
            }
        }

        // IOS
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            file = Path.Combine(Application.streamingAssetsPath, textAssetName + ".csv");
            if (File.Exists(file)) {
                WriteAllBoxes();
            }
        }
        // WIN
        if (Application.platform == RuntimePlatform.WindowsPlayer) {
            file = Application.dataPath + "/StreamingAssets/" + textAssetName + ".csv";
            if (File.Exists(file)) {
                WriteAllBoxes();
            }
        }
    }
    /// <summary>
    /// A line with more separators than columnsCount throws IndexOutOfRange; cells that are never
    /// filled stay null, not empty.
    /// </summary>
    private void WriteAllBoxes() {
        string[] allLines = File.ReadAllLines(file);
        // One extra line so the first file line lands at index 1, e.g. a 3-line file gives lines 1
        // to 3.
        allBoxes = new string[columnsCount, allLines.Length + 1];
        // Перебор строк
        for (int indexLine = 0; indexLine < allLines.Length; indexLine++) {
            string box = string.Empty;
            int column = 0;
            // перебор символов
            for (int indexChar = 0; indexChar < allLines[indexLine].Length; indexChar++) {
                string curChar = allLines[indexLine].Substring(indexChar, 1);
                // A trailing ';' closes the cell and opens no new one, so "a;b;" yields two cells.
                if (curChar == ";") {
                    allBoxes[column, indexLine + 1] = box;
                    box = string.Empty;
                    column++;
                    continue;
                }
                box += curChar;
                // The last cell on a line has no terminating ';', so it is stored when the final
                // character is reached.
                if (indexChar == allLines[indexLine].Length - 1) {
                    allBoxes[column, indexLine + 1] = box;
                }
            }
        }
        LinesCount = allLines.Length;
    }

    /// <summary>
    /// Out-of-range requests return an empty string; the log is suppressed for the "Dummy" table.
    /// </summary>
    protected string Box(int column, int line) {
        if (column >= allBoxes.GetLength(0) || line >= allBoxes.GetLength(1)) {
            if(fileName != "Dummy")
                Debug.LogError("Error: Строка не существует: file = " + fileName + "; столбец: " + column + "; строка: " + line);
            return string.Empty;
        }
        return allBoxes[column, line];
    }
}
