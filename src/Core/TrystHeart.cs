/*
 * Shows the girl's mood on a heart: Start caches GameController and sets the background fill to
 * GirlMood divided by 1000, so a mood of 500 fills half. PressHeart pops up the current mood,
 * while AddMood raises mood by addMoodForLevel and pops up "+" with that amount; both reuse one
 * animated text that HideMoodText hides two seconds later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Core
{
    public class TrystHeart : MonoBehaviour
    {
        [SerializeField] GameObject heart;
        [SerializeField] Animator addMoodTextAnimator;
        [SerializeField] Image bgFill;

        [SerializeField] float addMoodForLevel = 20;

        GameController gameController;
        void Start()
        {
            gameController = FindObjectOfType<GameController>();
            bgFill.fillAmount = gameController.GirlMood / 1000;
        }

        public void PressHeart()
        {
            ShowMood();
        }

        public void AddMood()
        {
            gameController.GirlMood += addMoodForLevel;

            addMoodTextAnimator.gameObject.SetActive(true);
            addMoodTextAnimator.GetComponent<Text>().text = "+" + addMoodForLevel.ToString();
            addMoodTextAnimator.SetTrigger("Start");
            StartCoroutine(HideMoodText());
        }

        private void ShowMood()
        {
            addMoodTextAnimator.gameObject.SetActive(true);
            addMoodTextAnimator.GetComponent<Text>().text =  gameController.GirlMood.ToString();
            addMoodTextAnimator.SetTrigger("Start");
            StartCoroutine(HideMoodText());
        }

        private IEnumerator HideMoodText()
        {
            yield return new WaitForSeconds(2);
            addMoodTextAnimator.gameObject.SetActive(false);
        }
    }
}
