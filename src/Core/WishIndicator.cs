/*
 * Shows one need level, such as food, cosmetic or shampoo, as a coloured fill bar from 0 to 100.
 * The level is stored per girl under her name plus the key. Buying or adding raises the level. The
 * game controller's consumption event matching the key lowers it. Each change is clamped, saved,
 * redrawn, and shown as an animated "+" or "-" label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Core
{
    public class WishIndicator : MonoBehaviour
    {
        [SerializeField] private Purchaser purchaser;
        [SerializeField] private string key = "food";
        [SerializeField] private Image filled;
        [SerializeField] private Text addText;
        [SerializeField] private Animator addTextAnimator;
        [SerializeField] private GameObject zeroIndicator;
        private GameController gameController;

        public event Action OnBuy;

        private void Awake()
        {
            gameController = FindObjectOfType<GameController>();
            // Subscribes in Awake so that consumption events raised before Start still reach this
            // indicator. OnDestroy removes the same handler.
            if (key == "food") gameController.OnConsumptionFood += OnConsumptionFood;
            if (key == "cosmetic") gameController.OnConsumptionCosmetic += OnConsumptionCosmetic;
            if (key == "shampoo") gameController.OnConsumptionShampoo += OnConsumptionShampoo;
        }

        public void Start()
        {
            // Re-clamps and re-saves the stored level on start, which also draws the bar. A girl
            // with no saved value starts at 0.
            SetValue(PlayerPrefs.GetFloat(gameController.GirlName + key));
        }

        private void OnDestroy()
        {
            if (key == "food") gameController.OnConsumptionFood -= OnConsumptionFood;
            if (key == "cosmetic") gameController.OnConsumptionCosmetic -= OnConsumptionCosmetic;
            if (key == "shampoo") gameController.OnConsumptionShampoo -= OnConsumptionShampoo;
        }

        private void SetValue(float value)
        {
            // Clamping keeps both the saved value and the fill amount within 0 to 100.
            value = Mathf.Clamp(value, 0f, 100f);
            PlayerPrefs.SetFloat(gameController.GirlName + key, value);
            DrawIndicator(value);
            // The empty marker shows for any level below 1, not only for exactly 0.
            zeroIndicator.SetActive(value < 1);
        }

        private void DrawIndicator(float value)
        {
            filled.fillAmount = value / 100f;
            // At exactly 40 or exactly 20, none of the three tests match, so the bar keeps its
            // previous colour.
            if (value > 40) filled.color = Color.green;
            if (value < 40 & value > 20) filled.color = Color.yellow;
            if (value < 20) filled.color = Color.red;
        }

        private float GetValue
        {
            get
            {
                if (gameController == null) Start();
                if (PlayerPrefs.HasKey(gameController.GirlName + key))
                    return PlayerPrefs.GetFloat(gameController.GirlName + key);
                return 0f;
            }
        }

        /// <summary>
        /// OnBuy fires before the level changes, so listeners see the old value. Buying 5 adds 5 to
        /// the level but shows "+50", because the label is the amount times ten.
        /// </summary>
        public void Buy(int _value)
        {
            OnBuy?.Invoke();
            SetValue(GetValue + _value);
            purchaser.NecessaryThanks = true;
            addText.text = "+" + _value * 10;
            addTextAnimator.SetTrigger("Start");
        }

        public void AddValue(int _value)
        {
            SetValue(GetValue + _value);
            addText.text = "+" + _value * 10;
            addTextAnimator.SetTrigger("Start");
        }

        private void OnConsumptionFood(float _value)
        {
            if (key == "food")
            {
                // Consumption labels show the raw amount without the ×10 used for gains. The level
                // cannot go below 0 because SetValue clamps it.
                SetValue(GetValue - _value);
                addText.text = "-" + _value;
                addTextAnimator.SetTrigger("Start");
            }
        }

        private void OnConsumptionCosmetic(float _value)
        {
            if (key == "cosmetic")
            {
                SetValue(GetValue - _value);
                addText.text = "-" + _value;
                addTextAnimator.SetTrigger("Start");
            }
        }

        private void OnConsumptionShampoo(float _value)
        {
            if (key == "shampoo")
            {
                SetValue(GetValue - _value);
                addText.text = "-" + _value;
                addTextAnimator.SetTrigger("Start");
            }
        }
    }
}
