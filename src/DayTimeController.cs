/*
 * Tints a sprite by the local hour at start and shows snow objects by matching GameController's
 * weather description.
 */
using System;
using Core;
using UnityEngine;

public class DayTimeController : MonoBehaviour {

    [SerializeField]
    private SpriteRenderer sprieRenderer;
    [SerializeField]
    private GameObject snowSmall;
    [SerializeField]
    private GameObject snowBig;
	void Start () {
        GameController gameController = FindObjectOfType<GameController>();
		// Hours 8 to 19 get white and hours 21 to 6 a dark blue-grey. Neither range includes 7 or
		// 20, which get their own tints below.
		if (DateTime.Now.Hour < 20 && System.DateTime.Now.Hour > 7) {
			sprieRenderer.color = new Color(1, 1, 1, 1);
		}
		if (DateTime.Now.Hour > 20 || System.DateTime.Now.Hour < 7) {
			sprieRenderer.color = new Color(0.2f, 0.25f, 0.3f, 1);
		}
        if(DateTime.Now.Hour == 7) {
            sprieRenderer.color = new Color(0.4f, 0.2f, 0.3f, 1);
        }
        if (DateTime.Now.Hour == 20) {
            sprieRenderer.color = new Color(0.25f, 0.3f, 0.4f, 1);
        }
        if(snowSmall != null) {
            // The description must match exactly. Any other text turns this object off, so at most
            // one snow object ends up active.
            snowSmall.SetActive(gameController.CurrentWeatherDescription == "небольшой снегопад");
        }
        if (snowBig != null) {
            snowBig.SetActive(gameController.CurrentWeatherDescription == "снег");
        }
    }
}
