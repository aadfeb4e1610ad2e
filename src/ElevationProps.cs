/// <summary>
/// Plain holder for one elevation result. Available is true only after a reply has been fully read.
/// </summary>
public class ElevationProps
{
    private bool available;
    private string elevationResponse;
    private double latitude;
    private double longitude;
    private double elevation;
    private double resolution;

    public bool Available
    {
        get { return available; }
        set { available = value; }
    }

    /// <summary>
    /// Raw reply text, kept so callers can read parts that are not mapped to fields.
    /// </summary>
    public string ElevationResponse
    {
        get { return elevationResponse; }
        set { elevationResponse = value; }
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
    /// Height in metres.
    /// </summary>
    public double Elevation
    {
        get { return elevation; }
        set { elevation = value; }
    }

    /// <summary>
    /// Distance in metres between the points the height was interpolated from.
    /// </summary>
    public double Resolution
    {
        get { return resolution; }
        set { resolution = value; }
    }
}
