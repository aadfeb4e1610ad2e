using System.Collections;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Requests the ground height for one coordinate pair, stores the result in the inherited fields
/// and announces it through the static events.
/// </summary>
public class Elevation : ElevationProps
{
    public delegate void ElevationAvailable();
    public delegate void ElevationFailed();

    /// <summary>
    /// These events are static and shared by every instance, so a handler hears completions from
    /// all of them and has to unsubscribe itself.
    /// </summary>
    public static event ElevationAvailable OnElevationAvailable;
    public static event ElevationFailed OnElevationFailed;

    private bool debugging;
    private MonoBehaviour monoBehaviour;
    private string apiKey;
    private string elevationUrl = "https://maps.googleapis.com/maps/api/elevation/json?locations=##LAT##,##LNG##&key=##APIKEY##";

    /// <summary>
    /// Init Elevation
    /// </summary>
    /// <param name="debugging">Debugging Mode True/False</param>
    /// <param name="monoBehaviour">Your GameObject that holds your Script that uses this Method e.g use the following Code: this</param>
    /// <param name="apiKey">Your Google MAPS Elevation API Key</param>
    public Elevation(bool debugging, MonoBehaviour monoBehaviour, string apiKey)
    {
        Debugging = debugging;
        MonoBehaviour = monoBehaviour;
        ApiKey = apiKey;
    }

    /// <summary>
    /// Start Elevation Search
    /// </summary>
    /// <param name="latitude">The Latitude where to get the Elevation for</param>
    /// <param name="longitude">The Longitude where to get the Elevation for</param>
    public void Refresh(double latitude, double longitude)
    {
        // Clearing first keeps Available false and removes old values while the request is in
        // flight, and after any failure.
        Reset();
        Latitude = latitude;
        Longitude = longitude;
        // The coroutine runs on the given MonoBehaviour. If that object is destroyed or
        // deactivated, the request stops and neither event fires.
        MonoBehaviour.StartCoroutine(GetElevation());
    }

    /// <summary>
    /// Execute Search Query
    /// </summary>
    private IEnumerator GetElevation()
    {
        if (Debugging)
        {
            //Starting the search
            Debug.Log("#LWI# Getting Elevation");
        }

        //Get Elevation
        WWW www = new WWW(GenerateElevationUrl());
        yield return www;

        // A transport error or an empty body counts as failure. A body that does arrive must still
        // pass the status check.
        if (www.error == null && www.text != string.Empty)
        {
            ElevationResponse = www.text;
            DeserializeElevation(ElevationResponse);
        }
        else
        {
            if (Debugging)
            {
                //Something went wrong while requesting or deserializing the information
                Debug.LogWarning("#LWI# Something went wrong when trying to get the Elevation");
                Debug.LogWarning("#LWI# GetElevation Error: " + www.error);
            }
            //Call downloaded info failed event
            if (OnElevationFailed != null) OnElevationFailed();
        }
        www.Dispose();
    }

    /// <summary>
    /// Generate an Elevation URL based on the Params of this Class
    /// </summary>
    /// <returns>Generated Elevation URL as String</returns>
    private string GenerateElevationUrl()
    {
        string url = ElevationUrl;
        // Invariant culture keeps the dot as decimal separator, for example "52.52" rather than
        // "52,52" under a German locale, which would break the query.
        url = url.Replace("##LAT##", Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
        url = url.Replace("##LNG##", Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
        // The key is inserted as it is, without URL escaping.
        url = url.Replace("##APIKEY##", ApiKey);

        return url;
    }

    /// <summary>
    /// Deserializes the object returned from the Elevation Request
    /// </summary>
    /// <param name="jsonObj">The Elevation JSON response as String</param>
    private void DeserializeElevation(string jsonObj)
    {
        JSONNode node = JSON.Parse(jsonObj);
        // Any status other than "OK" fires the failure event and leaves the fields in their reset
        // state.
        if (node["status"].Value != "OK")
        {
            if (Debugging)
            {
                Debug.LogWarning("#LWI# Something went wrong when trying to get the Elevation");
                Debug.LogWarning("#LWI# GetElevation Error: " + ElevationResponse);
            }
            //Call downloaded elevation failed event
            if (OnElevationFailed != null) OnElevationFailed();

            return;
        }

        if (Debugging)
        {
            //Successfully downloaded Elevation
            Debug.Log("#LWI# Successfully pulled Elevation");
        }

        // Only the first result is read.
        JSONNode results = node["results"][0];
        Elevation = results["elevation"].AsDouble;
        Resolution = results["resolution"].AsDouble;

        // This is set before the event fires, so handlers see Available as true.
        Available = true;

        if (Debugging)
        {
            //Elevation available
            Debug.Log("#LWI# Elevation is now available");
        }

        //Call downloaded info event
        if (OnElevationAvailable != null) OnElevationAvailable();
    }

    /// <summary>
    /// Reset Class Properties to Beginning State
    /// </summary>
    private void Reset()
    {
        Available = false;
        ElevationResponse = string.Empty;
        Elevation = 0;
        Resolution = 0;
    }

    //Getter and Setter Properties for Base Class with some Access Control

    public bool Debugging
    {
        get { return debugging; }
        set { debugging = value; }
    }

    public MonoBehaviour MonoBehaviour
    {
        get { return monoBehaviour; }
        set { monoBehaviour = value; }
    }

    public string ApiKey
    {
        get { return apiKey; }
        set { apiKey = value; }
    }

    public string ElevationUrl
    {
        get { return elevationUrl; }
        set { elevationUrl = value; }
    }
}
