// Stand-in for the match-3 kit's PuzzleMatchManager: holds the level the player last picked.
using UnityEngine;

namespace GameVanilla.Game.Common
{
    public class PuzzleMatchManager : MonoBehaviour
    {
        public int lastSelectedLevel;
    }
}
