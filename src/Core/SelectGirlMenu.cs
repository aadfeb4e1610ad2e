/*
 * Drives a girl-selection screen: each entry in girlProretries holds the localized line numbers
 * for one girl, and UpdateGirlInfo pushes those numbers into the seven text fields, shows only the
 * matching portrait and stores the index on GameController as ShownGirl. The same index addresses
 * girlProretries and girlPortraits, so both arrays must be ordered alike. PressDown starts
 * tracking a press from the current pointer position, and Update ends it once the pointer has
 * moved more than 100 pixels sideways.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core
{
    /// <summary>
    /// Per-girl data edited in the Inspector; each int is a line number handed to
    /// LocalizedText.ChangeLine, 48 for the character text and 58 for every other field unless
    /// overridden.
    /// </summary>
    [System.Serializable]
    public class GirlProretries
    {
        public string GirlName;
        public Sprite GirlSprite;

        public int CharactertLine = 48;
        public int MainInfotLine = 58;
        public int HeightLine = 58;
        public int WeightLine = 58;
        public int BustLine = 58;
        public int BodyLine = 58;
        public int HobbyLine = 58;
    }

    public class SelectGirlMenu : MonoBehaviour
    {

        [SerializeField] Image[] girlPortraits;
        public GirlProretries[] girlProretries;

        [SerializeField] Text MainInfoText;
        [SerializeField] Text HeightIndicator;
        [SerializeField] Text WeightIndicator;
        [SerializeField] Text BustIndicator;
        [SerializeField] Text BodyIndicator;
        [SerializeField] Text CharacterText;
        [SerializeField] Text HobbyIndicator;

        /// <summary>
        /// Press state set by PressDown and cleared by Update when a horizontal drag passes 100
        /// pixels either way.
        /// </summary>
        bool isPressed;
        float pressedTime;
        Vector3 startTouchMousePosition = Vector3.zero;

        void Update()
        {
            if (isPressed)
            {
                pressedTime += Time.deltaTime;

                Vector3 currentTouchMousePos = Input.mousePosition;

                // Example: a press starting at x 300 ends once the pointer reaches x 401 or x 199;
                // exactly 100 pixels away keeps it going.
                if (currentTouchMousePos.x - startTouchMousePosition.x > 100)
                {
                    isPressed = false;
                    return;
                }

                if (Input.mousePosition.x - startTouchMousePosition.x < -100)
                {
                    isPressed = false;
                    return;
                }
            }
        }

        /// <summary>
        /// currentGirl must be a valid index into both girlProretries and girlPortraits; every
        /// portrait is hidden before the chosen one is shown, so exactly one stays active.
        /// </summary>
        public void UpdateGirlInfo(int currentGirl)
        {
            MainInfoText.GetComponent<LocalizedText>().ChangeLine(girlProretries[currentGirl].MainInfotLine);
            HeightIndicator.GetComponent<LocalizedText>().ChangeLine(girlProretries[currentGirl].HeightLine);
            WeightIndicator.GetComponent<LocalizedText>().ChangeLine(girlProretries[currentGirl].WeightLine);
            BustIndicator.GetComponent<LocalizedText>().ChangeLine(girlProretries[currentGirl].BustLine);
            BodyIndicator.GetComponent<LocalizedText>().ChangeLine(girlProretries[currentGirl].BodyLine);
            CharacterText.GetComponent<LocalizedText>().ChangeLine(girlProretries[currentGirl].CharactertLine);
            HobbyIndicator.GetComponent<LocalizedText>().ChangeLine(girlProretries[currentGirl].HobbyLine);

            foreach (var image in girlPortraits)
            {
                image.gameObject.SetActive(false);
            }

            girlPortraits[currentGirl].gameObject.SetActive(true);
            FindObjectOfType<GameController>().ShownGirl = currentGirl;
        }

        public void PressDown()
        {
            isPressed = true;
            startTouchMousePosition = Input.mousePosition;
            pressedTime = 0;
        }
    }
}
