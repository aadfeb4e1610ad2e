/// <summary>
/// Plain holder for one weather reply. Available is true only after a reply has been fully read.
/// </summary>
public class WeatherProps
{
    private bool available;
    private double latitude;
    private double longitude;
    private WeatherInfo.Info info;

    public bool Available
    {
        get { return available; }
        set { available = value; }
    }

    public double Latitude
    {
        get { return latitude; }
        set { latitude = value; }
    }

    public double Longitude
    {
        get { return longitude; }
        set { longitude = value; }
    }

    /// <summary>
    /// The parsed reply; null until one arrives.
    /// </summary>
    public WeatherInfo.Info Info
    {
        get { return info; }
        set { info = value; }
    }
}
