using System;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// Gets the weather for the GPS coordinates and hands the city, sun hours and weather to
    /// GameController. A failed fetch leaves the last values.
    /// </summary>
    public class Location : MonoBehaviour
    {
        [SerializeField] private bool debugging;
        [SerializeField] private string apiKey = string.Empty;
        // DayTimeController compares the description with the service's Russian wording.
        [SerializeField] private string language = "ru";
        [SerializeField] private string units = "metric";

        private GPS gps;
        private GameController gameController;
        private Weather weather;
        private bool waitingForGps;
        private bool waitingForWeather;

        private string currentWeather = string.Empty;
        private float temperature;
        private double latitude;
        private double longitude;

        public Weather Weather
        {
            get { return weather; }
        }

        public string CurrentWeather
        {
            get { return currentWeather; }
        }

        public float Temperature
        {
            get { return temperature; }
        }

        public double Latitude
        {
            get { return latitude; }
        }

        public double Longitude
        {
            get { return longitude; }
        }

        private void Awake()
        {
            weather = new Weather(debugging, this, apiKey, language, units);
            Weather.OnWeatherAvailable += OnWeatherAvailable;
            Weather.OnWeatherFailed += OnWeatherFailed;
        }

        private void Start()
        {
            gps = FindObjectOfType<GPS>();
            gameController = FindObjectOfType<GameController>();
            OnceGetWeather();
        }

        private void OnDestroy()
        {
            Weather.OnWeatherAvailable -= OnWeatherAvailable;
            Weather.OnWeatherFailed -= OnWeatherFailed;
        }

        /// <summary>
        /// Asks for the weather now, or as soon as GPS has a location.
        /// </summary>
        public void OnceGetWeather()
        {
            if (gps == null) gps = FindObjectOfType<GPS>();
            if (gps == null || !gps.HasLocation)
            {
                waitingForGps = true;
                return;
            }
            waitingForGps = false;
            waitingForWeather = true;
            weather.Refresh(gps.Latitude, gps.Longitude);
        }

        private void Update()
        {
            if (waitingForGps && gps != null && gps.HasLocation)
                OnceGetWeather();
        }

        // The weather events are static: only the reply this component asked for is taken.
        private void OnWeatherAvailable()
        {
            if (!waitingForWeather || !weather.Available)
                return;
            waitingForWeather = false;

            WeatherInfo.Info info = weather.Info;
            latitude = weather.Latitude;
            longitude = weather.Longitude;
            temperature = (float)info.Temperature.Current;
            currentWeather = info.Weather.Value;
            gameController.CurrentWeatherDescription = info.Weather.Value;
            string group = WeatherGroup(info.Weather.Number);
            if (group != null)
                gameController.WeatherPath = group;
            gameController.City = info.City.Name;
            gameController.SunRiseHour = LocalHour(info.City.Sun.Rise);
            gameController.SunSetHour = LocalHour(info.City.Sun.Set);

            if (debugging)
                Debug.Log("#LWI# Weather: " + currentWeather + ", " + temperature + " in " + gameController.City);
        }

        private void OnWeatherFailed()
        {
            if (!waitingForWeather)
                return;
            waitingForWeather = false;
            Debug.LogWarning("#LWI# Weather failed; the last values stay");
        }

        // The service gives the sun times in UTC without a zone mark.
        private int LocalHour(DateTime time)
        {
            return DateTime.SpecifyKind(time, DateTimeKind.Utc).ToLocalTime().Hour;
        }

        // The service's condition groups by condition number; null for a number outside them.
        private string WeatherGroup(int number)
        {
            if (number >= 200 && number < 300) return "Thunderstorm";
            if (number >= 300 && number < 400) return "Drizzle";
            if (number >= 500 && number < 600) return "Rain";
            if (number >= 600 && number < 700) return "Snow";
            if (number >= 700 && number < 800) return "Atmosphere";
            if (number == 800) return "Clear";
            if (number > 800 && number < 900) return "Clouds";
            return null;
        }
    }
}
