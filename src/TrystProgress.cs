/*
 * Fills a progress bar from the puzzle manager's last selected level: level 1 gives 0, level 16
 * gives 1, level 8 about 0.47.
 */
using GameVanilla.Game.Common;
using UnityEngine;
using UnityEngine.UI;

public class TrystProgress : MonoBehaviour
{
    [SerializeField] Image progressBar;

    PuzzleMatchManager puzzleMatchManager;
    void Start()
    {
        puzzleMatchManager = FindObjectOfType<PuzzleMatchManager>();
        progressBar.fillAmount = (puzzleMatchManager.lastSelectedLevel - 1) / 15.0f;
    }
}
