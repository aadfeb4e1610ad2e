/*
 * Connects the sushi screen controller's win and lose actions to window switching, and each frame
 * copies its round timing and remaining penalties into text fields. Button handlers show the play
 * window and then pass restart, next or repeat on to the controller. Repeat runs only when a
 * diamond can be spent. Awake subscribes to the actions before Start begins the first level.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sushi
{
    // управление всеми UI элементами
    public class UIController : MonoBehaviour
    {
        public SushiScreenController screenController;
        // текст времени сколько можно просматривать блюда перед переворачиванием
        public Text timerText;
        // текст сколько осталось возможных ошибок
        public Text availablePenaltiesText;
        public Text scoreText;
        public Text winScoreText;
        public Text loseScoreText;
        public GameObject playWindow;
        public GameObject winWindow;
        public GameObject loseWindow;

        // при включении скрипта подписываем на события
        void Awake()
        {
            // Subscribing in Awake, ahead of the level started in Start, hooks win and lose before
            // any dish can be clicked.
            screenController.win += OnLevelFinished;
            screenController.lose += OnGameOver;
        }


        // в начале сцены старт игры
        void Start()
        {
            RestartLevel();
        }

        void Update()
        {

            // обновляем UI каждый кадр
            string timerTextValue = string.Empty;
            // Preview time left; for a round started at 10 s with a 3 s timeout, at 11.2 s this is
            // 1.8 and the "0" format shows "2". At zero or below the text is blank.
            float timeLeft = screenController.RoundStartTime + screenController.ShowDishesTimeout - Time.time;
            if (timeLeft > 0)
            {
                timerTextValue = timeLeft.ToString("0");
            }
            timerText.text = timerTextValue;

            string availablePenaltiesTextValue = string.Empty;

            // The lose action fires once penalties drop below zero, so the field is blanked
            // instead of showing -1.
            if (screenController.AvailablePenalties >= 0)
            {
                availablePenaltiesTextValue = screenController.AvailablePenalties.ToString();
            }

            availablePenaltiesText.text = availablePenaltiesTextValue;
        }

        public void Exit()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(2);
        }

        public void RestartLevel()
        {
            playWindow.SetActive(true);
            screenController.RestartLevel();
        }

        public void NextLevel()
        {

            playWindow.SetActive(true);

            screenController.NextLevel();
        }
        public void RepeatLevel()
        {
            // Repeating costs one diamond; with none, the click does nothing.
            if (ControllerSaveLove.Diamond >= 1)
            {
                ControllerSaveLove.Diamond--;

                playWindow.SetActive(true);

                screenController.RepeatLevel();
            }
        }



        private void OnGameOver()
        {
            playWindow.SetActive(false);
            loseWindow.SetActive(true);
            loseScoreText.text = "0";
        }

        private void OnLevelFinished()
        {
            // показываем экран выигрыша
            playWindow.SetActive(false);
            winWindow.SetActive(true);
            // The reward is read from the current level's difficulty, so it reflects the level
            // just won until NextLevel advances it.
            ControllerSaveLove.AddCoins(screenController.GetRewardAmount());
            winScoreText.text = screenController.GetRewardAmount().ToString();
        }
    }
}
