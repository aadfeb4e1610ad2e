/*
 * At start, tints a mesh material and toggles an optional light by the local hour: white with the
 * light on for hours 8 to 19, dark with it off for 21 to 6.
 */
using System;
using Core;
using UnityEngine;

public class DayTimeControllerMaterial : MonoBehaviour {

    [SerializeField]
    private MeshRenderer sprieRenderer;
    [SerializeField]
    private GameObject lightObj;
    void Start () {
		if (DateTime.Now.Hour < 20 && System.DateTime.Now.Hour > 7) {
			// Going through .material changes this renderer's own material instance, not the
			// shared asset.
			sprieRenderer.material.color = new Color(1, 1, 1, 1);
            if(lightObj != null) {
                lightObj.SetActive(true);
            }
		}
		if (DateTime.Now.Hour > 20 || System.DateTime.Now.Hour < 7) {
			sprieRenderer.material.color = new Color(0.15f, 0.15f, 0.3f, 1);
            if (lightObj != null) {
                lightObj.SetActive(false);
            }
        }
        // At hours 7 and 20 only the tint changes, and the light keeps its scene state.
        if(DateTime.Now.Hour == 7) {
            sprieRenderer.material.color = new Color(0.4f, 0.15f, 0.3f, 1);
        }
        if (DateTime.Now.Hour == 20) {
            sprieRenderer.material.color = new Color(0.2f, 0.2f, 0.4f, 1);
        }
    }
}
