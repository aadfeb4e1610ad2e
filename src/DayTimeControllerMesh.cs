/*
 * At start, tints an Anima2D sprite mesh by the local hour. Hours 8 to 19 are white, 21 to 6 are
 * dark, and 7 and 20 each get a separate tint.
 */
using System;
using Anima2D;
using Core;
using UnityEngine;

public class DayTimeControllerMesh : MonoBehaviour {

    [SerializeField]
    private SpriteMeshInstance sprieRenderer;
    void Start () {
		if (DateTime.Now.Hour < 20 && System.DateTime.Now.Hour > 7) {
			sprieRenderer.color = new Color(1, 1, 1, 1);
		}
		if (DateTime.Now.Hour > 20 || System.DateTime.Now.Hour < 7) {
			sprieRenderer.color = new Color(0.2f, 0.3f, 0.4f, 1);
		}
        if(DateTime.Now.Hour == 7) {
            sprieRenderer.color = new Color(0.4f, 0.15f, 0.3f, 1);
        }
        if (DateTime.Now.Hour == 20) {
            sprieRenderer.color = new Color(0.25f, 0.5f, 0.45f, 1);
        }
    }
}
