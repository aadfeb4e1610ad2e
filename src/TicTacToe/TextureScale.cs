using UnityEngine;

namespace TicTacToe
{
    /// <summary>
    /// Marks the spawned marks and finish lines, so that TicTacToeField.Restart can clear them.
    /// </summary>
    public class TextureScale : MonoBehaviour
    {
    }
}
