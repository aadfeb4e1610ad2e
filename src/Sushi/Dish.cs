using UnityEngine;

namespace Sushi
{
    /// <summary>
    /// One dish of the memory game. Its collider lets a click find it; the cover hides the skin
    /// while the dish is closed.
    /// </summary>
    public class Dish : MonoBehaviour
    {
        [SerializeField] private Sprite[] skins;
        [SerializeField] private SpriteRenderer skinRenderer;
        [SerializeField] private GameObject cover;

        int skinIndex;
        bool isOpened;

        public int SkinIndex
        {
            get { return skinIndex; }
        }

        public bool IsOpened
        {
            get { return isOpened; }
        }

        public void SetSkin(int index)
        {
            skinIndex = index;
            if (skinRenderer != null && skins != null && index >= 0 && index < skins.Length)
            {
                skinRenderer.sprite = skins[index];
            }
        }

        /// <summary>
        /// Opens the dish now; with a time above zero it closes again after that many seconds.
        /// </summary>
        public void Open(float time)
        {
            CancelInvoke();
            SetOpened(true);
            if (time > 0f) Invoke("CloseNow", time);
        }

        /// <summary>
        /// Closes the dish after the given seconds.
        /// </summary>
        public void Close(float time)
        {
            CancelInvoke();
            if (time > 0f) Invoke("CloseNow", time);
            else CloseNow();
        }

        void CloseNow()
        {
            SetOpened(false);
        }

        void SetOpened(bool opened)
        {
            isOpened = opened;
            if (cover != null) cover.SetActive(!opened);
        }
    }
}
