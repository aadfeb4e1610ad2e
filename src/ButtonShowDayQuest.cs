/*
 * Opens the daily quest window on press. Before the tutorial is completed, it first calls
 * Tutorial.PressDayQuest. On start it hides the exclamation mark and border when every daily quest
 * is already complete; HideEffects is public so other code can hide them later.
 */
using UnityEngine;
using Core;

public class ButtonShowDayQuest : MonoBehaviour
{
    public GameObject CupReward;
    [SerializeField] GameObject exclamationMark;
    [SerializeField] GameObject border;
    DayQuestController dayQuestController;

    void Start()
    {
        dayQuestController = FindObjectOfType<DayQuestController>();
        if (dayQuestController.AllQuestsComplete)
        {
            HideEffects();
        }
    }

    public void OnPress()
    {
        if(PlayerPrefs.HasKey("TutorialCompleted") == false)
        {
            FindObjectOfType<Tutorial>().PressDayQuest();
        }
        dayQuestController.ShowWindow(true);
    }

    public void HideEffects()
    {
        exclamationMark.SetActive(false);
        border.SetActive(false);
    }
}
