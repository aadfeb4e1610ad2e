/*
 * Returns to girl selection: a press activates the SelectGirlMenu object and hides the window
 * assigned as thisWindow.
 */
using UnityEngine;

namespace Core
{
    public class ButtonBackToLogScreen : MonoBehaviour
    {
        [SerializeField]
        private SelectGirlMenu selectGirl;
        [SerializeField]
        private GameObject thisWindow;

        public void OnPress()
        {
            selectGirl.gameObject.SetActive(true);
            thisWindow.SetActive(false);
        }

    }
}
