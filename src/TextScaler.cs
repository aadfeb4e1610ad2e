/*
 * Resizes UI widths once at start from the screen aspect (height over width): at 1.33 widths stay
 * 1000, text widths 970, and scaleObject keeps x scale 1.
 */
using UnityEngine;

public class TextScaler : MonoBehaviour {

    [SerializeField] Transform scaleObject;
    [SerializeField] RectTransform[] scaleRectTransforms = new RectTransform[0];
    [SerializeField] RectTransform[] scaleTextRectTransforms = new RectTransform[0];

	void Start () {

        float currentAspect = (float) Screen.height / Screen.width;

        // Example: 1080×1920 portrait gives aspect 1.778 and delta (1.778 − 1.33) × 580 ≈ 260, so
        // widths become about 740, text 710, and x scale 0.74.
        float aspectDelta = (currentAspect - 1.33f) * 580;

        foreach (var itemScaleRectTransforms in scaleRectTransforms)
        {
            float sizeDelta = 1000 - aspectDelta;
            itemScaleRectTransforms.sizeDelta = new Vector2(sizeDelta, itemScaleRectTransforms.sizeDelta.y);
        }

        foreach (var itemScaleTextRectTransforms in scaleTextRectTransforms)
        {
            float sizeDelta = 1000 - aspectDelta - 30;
            itemScaleTextRectTransforms.sizeDelta = new Vector2(sizeDelta, itemScaleTextRectTransforms.sizeDelta.y);
        }

        scaleObject.localScale = new Vector3((1000 - aspectDelta) / 1000, 1,1);
    }
}
