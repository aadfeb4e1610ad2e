/*
 * Keeps a latitude and longitude pair for the game, starting from the last fix saved in
 * PlayerPrefs and replacing it with the device's location once the location service runs. Start
 * restores the saved pair and starts the service if the user allows it. Update then copies each
 * changed device reading into the fields and saves it as invariant-culture strings for the next
 * start. GpsType tells which source the numbers came from, and Text is rebuilt every frame from
 * the service status and the current pair.
 */
using System.Globalization;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// Reads the device location. Until the device has a fix, the last saved fix is used.
    /// </summary>
    public class GPS : MonoBehaviour
    {
        public enum GpsFix
        {
            None,
            Device,
            Saved
        }

        private double latitude;
        private double longitude;
        private GpsFix gpsType = GpsFix.None;
        private string text = string.Empty;

        public double Latitude
        {
            get { return latitude; }
        }

        public double Longitude
        {
            get { return longitude; }
        }

        /// <summary>
        /// Where the coordinates came from.
        /// </summary>
        public GpsFix GpsType
        {
            get { return gpsType; }
        }

        public bool HasLocation
        {
            get { return gpsType != GpsFix.None; }
        }

        /// <summary>
        /// Status and coordinates for the debug panel.
        /// </summary>
        public string Text
        {
            get { return text; }
        }

        private void Start()
        {
            if (PlayerPrefs.HasKey("GpsLatitude") && PlayerPrefs.HasKey("GpsLongitude"))
            {
                // TryParse leaves 0 in the field when a saved string is not a number, but the type
                // still becomes Saved.
                double.TryParse(PlayerPrefs.GetString("GpsLatitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out latitude);
                double.TryParse(PlayerPrefs.GetString("GpsLongitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out longitude);
                gpsType = GpsFix.Saved;
            }

            // With location disabled the service is never started, so Update never sees Running
            // and a saved fix stays in use.
            if (Input.location.isEnabledByUser)
                Input.location.Start();

            UpdateText();
        }

        private void Update()
        {
            if (Input.location.status == LocationServiceStatus.Running)
            {
                LocationInfo data = Input.location.lastData;
                double lat = ToDouble(data.latitude);
                double lon = ToDouble(data.longitude);
                // PlayerPrefs is written only on the first device fix or when the coordinates
                // change, not on every frame.
                if (gpsType != GpsFix.Device || lat != latitude || lon != longitude)
                {
                    latitude = lat;
                    longitude = lon;
                    gpsType = GpsFix.Device;
                    PlayerPrefs.SetString("GpsLatitude", latitude.ToString(CultureInfo.InvariantCulture));
                    PlayerPrefs.SetString("GpsLongitude", longitude.ToString(CultureInfo.InvariantCulture));
                }
            }
            UpdateText();
        }

        // The device gives floats: keep their shortest decimal form, so 55.7558f stays 55.7558.
        private double ToDouble(float value)
        {
            return double.Parse(value.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        private void UpdateText()
        {
            string status = Input.location.isEnabledByUser ? Input.location.status.ToString() : "Disabled by user";
            text = "GPS: " + status;
            // The coordinates are appended only with a Device or Saved fix; with None the text
            // shows just the status.
            if (HasLocation)
                text += "; " + latitude.ToString(CultureInfo.InvariantCulture) + ", " + longitude.ToString(CultureInfo.InvariantCulture);
        }
    }
}
