using UnityEngine;

namespace Core
{
    /// <summary>
    /// The room's interaction buttons, hidden while the girl is speaking.
    /// </summary>
    public class InteractionMenu : MonoBehaviour
    {
        [SerializeField] private GameObject[] buttons = null;

        public void Hide()
        {
            SetVisible(false);
        }

        public void Show()
        {
            SetVisible(true);
        }

        private void SetVisible(bool visible)
        {
            foreach (var button in buttons)
            {
                button.SetActive(visible);
            }
        }
    }
}
