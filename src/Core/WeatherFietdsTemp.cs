/*
 * Drives a debug panel. Every frame it copies weather, location, GPS, sunrise and sunset, city,
 * booster, mood and build-version readings from the Location, GPS and GameController instances it
 * found at start into text fields. Its button handlers refetch the weather, clear cached data,
 * delete saved preference keys, or add and remove gold, diamonds and mood.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core
{
    public class WeatherFietdsTemp : MonoBehaviour
    {
        [SerializeField] private Text weatherText;
        [SerializeField] private Text temperatureText;
        [SerializeField] private Text latText;
        [SerializeField] private Text longText;
        [SerializeField] private Text weAviaText;
        [SerializeField] private Text cityText;
        [SerializeField] private Text sunSetText;
        [SerializeField] private Text sunRiseText;
        [SerializeField] private Text gpsText;
        [SerializeField] private Text gpsType;
        private Location location;
        private GPS gps;
        private GameController gameController;
        [SerializeField] private Text boosterGoldTimeIndicator;
        [SerializeField] private Text boosterMoodTimeIndicator;
        [SerializeField] private Text moodIndicator;
        [SerializeField] private Text versionIndicator;

        private void Start()
        {
            // These lookups run once, so the Update calls below depend on each of the three
            // objects existing in the scene when this component starts.
            location = FindObjectOfType<Location>();
            gps = FindObjectOfType<GPS>();
            gameController = FindObjectOfType<GameController>();
        }

        private void Update()
        {
            weatherText.text = location.CurrentWeather;
            temperatureText.text = "Temp = " + location.Temperature + "C";
            latText.text = "Latitude = " + location.Latitude;
            longText.text = "Longitude = " + location.Longitude;

            sunRiseText.text = "SunRise = " + gameController.SunRiseHour;
            sunSetText.text = "SunSet = " + gameController.SunSetHour;
            cityText.text = "City: " + gameController.City;
            // Concatenating with an empty string turns the value into text, such as a bool
            // printing as "True".
            weAviaText.text = "" + location.Weather.Available;
            gpsText.text = gps.Text;
            gpsType.text = "" + gps.GpsType;

            // Divides the stored booster time by 3600 and labels it in hours. For example, 7200
            // shows as "2h".
            boosterGoldTimeIndicator.text = (gameController.BoosterGoldTime / 3600).ToString() + "h";
            boosterMoodTimeIndicator.text = (gameController.BoosterMoodTime / 3600).ToString() + "h";
            // The "f0" format drops decimals, so a mood of 523.6 shows as "524/1000".
            moodIndicator.text = gameController.GirlMood.ToString("f0") + "/1000";
            versionIndicator.text = Application.version;
        }

        public void OnPress()
        {
            // Asks Location for a single weather fetch on demand. The Update loop shows the result
            // once Location's fields change.
            location.OnceGetWeather();
        }

        public void PressClearCache()
        {
            // Clears Unity's cache of downloaded asset bundles, not the saved preferences.
            Caching.ClearCache();
        }

        public void PressResetLanguage()
        {
            PlayerPrefs.DeleteKey("Language");
        }

        public void PressRepeatTutorial()
        {
            PlayerPrefs.DeleteKey("TutorialCompleted");
        }

        public void PressResetProgress()
        {
            // Deletes every saved preference. That includes the volume keys, the wish indicator
            // values and the day quest progress keys used elsewhere in this code.
            PlayerPrefs.DeleteAll();
        }

        public void PressGold()
        {
            // Purchaser is looked up on each press instead of being cached at start.
            var purchaser = FindObjectOfType<Purchaser>();
            purchaser.Gold += 1000;
        }

        public void PressAddMood()
        {
            gameController.GirlMood += 100;
        }

        public void PressAddDiamonds()
        {
            var purchaser = FindObjectOfType<Purchaser>();
            purchaser.Diamond += 10;
        }

        public void PressRemoveMood()
        {
            gameController.GirlMood -= 100;
        }
    }
}
