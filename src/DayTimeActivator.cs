/*
 * At start, switches from the day object to the night object when the local hour is after
 * GameController's SunSetHour or before its SunRiseHour; otherwise both keep their scene state.
 */
using Core;
using UnityEngine;

public class DayTimeActivator : MonoBehaviour {
    [SerializeField]
    private GameObject day;
    [SerializeField]
    private GameObject night;
    void Start() {
        GameController gameController = FindObjectOfType<GameController>();
        int currentHour = System.DateTime.Now.Hour;
        if(currentHour > gameController.SunSetHour || System.DateTime.Now.Hour < gameController.SunRiseHour) {
            day.SetActive(false);
            night.SetActive(true);
        }
	}
}
