/*
 * Offers a timed wish after a random number of phrases. Each NextPrase call counts one phrase.
 * When the count reaches the chosen number, the wish and present buttons appear and a timer
 * starts. If the wish button is still showing when the timer ends, both buttons hide and the
 * girl's mood drops by 10.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core
{
    public class WishController : MonoBehaviour
    {
        [SerializeField] private Button wishButton;
        [SerializeField] private Button presentButton;
        private int prases;
        [SerializeField] private int minPrases = 3;
        [SerializeField] private int maxPrases = 10;
        [SerializeField] private float wishTime = 25;
        private int showOnPrase = 10;


        private void Start()
        {
            // Unity's integer Random.Range excludes the maximum, so the defaults pick a value from
            // 3 to 9.
            showOnPrase = Random.Range(minPrases, maxPrases);
        }

        public void NextPrase()
        {
            prases++;
            // The count is never reset and the test is equality, so the buttons appear at most
            // once in this component's lifetime.
            if (prases == showOnPrase)
            {
                wishButton.gameObject.SetActive(true);
                presentButton.gameObject.SetActive(true);
                // Invoke finds the method by its name string, so renaming EndWish would silently
                // stop the timeout.
                Invoke("EndWish", wishTime);
            }
        }

        private void EndWish()
        {
            // If the wish button was already hidden, the timeout does nothing and no mood is lost.
            if (wishButton.gameObject.activeSelf)
            {
                wishButton.gameObject.SetActive(false);
                presentButton.gameObject.SetActive(false);
                FindObjectOfType<GameController>().GirlMood -= 10;
            }
        }
    }
}
