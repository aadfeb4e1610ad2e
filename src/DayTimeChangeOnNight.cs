/*
 * At start, for local hours 21 through 6, creates the night prefab as a child of this object and
 * hides the normal weather object.
 */
using UnityEngine;

public class DayTimeChangeOnNight : MonoBehaviour {

    [SerializeField]
    private GameObject nightPrefab;
    [SerializeField]
    private GameObject normWeather;
    void Start() {
        int currentHour = System.DateTime.Now.Hour;
        if (currentHour > 20 || System.DateTime.Now.Hour < 7) {
            GameObject inst = Instantiate(nightPrefab);
            inst.transform.parent = transform;
            normWeather.SetActive(false);
        }
	}
}
