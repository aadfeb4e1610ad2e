// Stand-in for the engine's LocationService, the phone's location device behind Input.location.
// There is no device here: the host sets what it reports.
namespace UnityEngine
{
    public enum LocationServiceStatus
    {
        Stopped,
        Running,
        Failed
    }

    public struct LocationInfo
    {
        public float latitude { get; set; }
        public float longitude { get; set; }
    }

    public class LocationService
    {
        // Whether the player allows the game to use the location (set by the host).
        public bool isEnabledByUser { get; set; }

        public LocationServiceStatus status { get; set; }

        // The last fix the device reported (set by the host).
        public LocationInfo lastData { get; set; }

        // A stopped service runs at once when allowed and fails otherwise; a status the host has
        // set already is left as it is.
        public void Start()
        {
            if (status == LocationServiceStatus.Stopped)
                status = isEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
        }

        public void Stop()
        {
            status = LocationServiceStatus.Stopped;
        }
    }
}
