/*
 * Exposes the name-input Text as a public field and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core
{
    public class CanvasWindows : MonoBehaviour
    {
        public Text InputNameText;
    }
}
