/*
 * Runs a step-by-step gamble for the current girl. StartRoulette succeeds with the chance
 * configured for the current step and mood, advancing the step up to 3 and raising mood, or fails,
 * setting a timed ban and resetting to step 0. Settings come from Configurator, indexed by
 * GirlName parsed as an integer. A ban is a future time in seconds since a fixed epoch, saved
 * under the girl name plus "Ban" and checked by EnterInRoom and OnAddMood before showing buttons.
 * Every ban also restarts a repeating timer that asks the Room for a free phrase at random
 * intervals.
 */
using System.Collections;
using UnityEngine;
using Core;
using UnityEngine.UI;
using System;

public class Roulette : MonoBehaviour
{

    [SerializeField] private Room room;

    [SerializeField] GameObject[] buttons;
    [SerializeField] Image[] chanceImages;

    private GameController gameController;
    private Configurator configurator;

    [SerializeField] float freePhraseIntervalMin = 10;
    [SerializeField] float freePhraseIntervalMax = 30;

    private bool canFreePhrase = false;
    private int currentStep;

    void Start()
    {
        gameController = FindObjectOfType<GameController>();
        configurator = gameController.GetComponent<Configurator>();

        gameController.OnAddMood += OnAddMood;

        // Index 0 is skipped, so the first image keeps its Inspector fill; image i shows the
        // chance of step i.
        for (int i = 1; i < chanceImages.Length; i++)
        {
            float chanceValue = configurator.GirlPropetries[Convert.ToInt32(gameController.GirlName)].MoodPropetries[gameController.GirlMoodIndex()].Chances[i];
            chanceImages[i].fillAmount = chanceValue;
        }
    }

    void OnDestroy()
    {
        gameController.OnAddMood -= OnAddMood;
    }

    public void EnterInRoom()
    {
        int ban = gameController.ConvertPlayerPrefs(gameController.GirlName + "Ban");
        // The ban is active while the stored time is still ahead of now, both counted in seconds
        // since the epoch SetBan uses.
        bool isBan = ban > (System.DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds;
        buttons[0].SetActive(!isBan);
    }

    private void OnAddMood(float _value)
    {
        int ban = gameController.ConvertPlayerPrefs(gameController.GirlName + "Ban");
        bool isBan = ban > (System.DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds;

        if (currentStep == 1 && !isBan)
        {
            buttons[0].SetActive(false);
            buttons[1].SetActive(true);
        }
    }

    public void StartRoulette(int _step)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].SetActive(false);
        }

        float chanceValue = configurator.GirlPropetries[Convert.ToInt32(gameController.GirlName)].MoodPropetries[gameController.GirlMoodIndex()].Chances[currentStep];

        // Random.value lies in 0..1, so success has probability chanceValue: with 0.3 the roll
        // must exceed 0.7.
        if (UnityEngine.Random.value > 1 - chanceValue)
        {
            currentStep = Mathf.Min(3, currentStep += 1);
            buttons[currentStep].SetActive(true);
            ChangeMood(true);
            Debug.Log("Sucs " + chanceValue);
        }
        else
        {
            // SetBan runs before the step is reset so the ban length comes from the step that
            // failed.
            SetBan();
            currentStep = 0;
            Debug.Log("Lose ");
        }
    }

    public void ChangeMood(bool _up)
    {
        int currentMoodIndex = gameController.GirlMoodIndex((int)gameController.GirlMood);
        // Actions hold percentages and the change is a fraction of current mood: mood 400, action
        // 10 and factor 1.5 give 400 × 0.1 × 1.5 = 60. After a win currentStep has already
        // advanced, so the new step's action applies.
        float actionValue = (configurator.GirlPropetries[Convert.ToInt32(gameController.GirlName)].MoodPropetries[currentMoodIndex].Actions[currentStep] * 0.01f);

        if (!_up)
        {
            actionValue = -actionValue;
            SetBan();
        }

        float moodFactor = configurator.GirlPropetries[Convert.ToInt32(gameController.GirlName)].MoodPropetries[currentMoodIndex].MoodFactor;

        Debug.Log("Настроение изменено на: " + gameController.GirlMood * actionValue * moodFactor);
        gameController.GirlMood += gameController.GirlMood * actionValue * moodFactor;
    }

    private void SetBan()
    {
        int banTime = configurator.GirlPropetries[Convert.ToInt32(gameController.GirlName)].BanTimes[currentStep];
        banTime += (int)(System.DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds;
        PlayerPrefs.SetString(gameController.GirlName + "Ban", banTime.ToString());
        SetFreePhrase();
    }

    #region Free phrase

    public void SetFreePhrase()
    {
        StopAllCoroutines();
        // StopAllCoroutines cancels any pending phrase timer so only one runs; the delay is drawn
        // between the min and max fields.
        StartCoroutine(TrySayFreePhrase(UnityEngine.Random.Range(freePhraseIntervalMin, freePhraseIntervalMax)));
    }

    public IEnumerator TrySayFreePhrase(float _time)
    {
        canFreePhrase = true;

        yield return new WaitForSeconds(_time);

        if (canFreePhrase && !room.IsQuestion)
        {
            room.NewPhrase(gameController.FolderName);
            canFreePhrase = false;
        }

        // Reschedules every time, so the loop continues until PressBackToRegime stops all
        // coroutines.
        SetFreePhrase();
    }
    public void PressBackToRegime()
    {
        StopAllCoroutines();
    }

    #endregion
}
