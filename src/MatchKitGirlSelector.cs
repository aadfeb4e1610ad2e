/*
 * On start, shows the happy girl object once the puzzle manager's last selected level is 15 or
 * higher and the normal object below that, so exactly one of the two is active.
 */
using UnityEngine;
using GameVanilla.Game.Common;

public class MatchKitGirlSelector : MonoBehaviour
{
    [SerializeField] GameObject normal;
    [SerializeField] GameObject happy;

    void Start()
    {
        SetGirl();   
    }

    void SetGirl()
    {
        PuzzleMatchManager manager = FindObjectOfType<PuzzleMatchManager>();
        //levels in game
        bool levelNotFound = manager.lastSelectedLevel >= 15;
        happy.SetActive(levelNotFound);
        normal.SetActive(!levelNotFound);
    }
}
