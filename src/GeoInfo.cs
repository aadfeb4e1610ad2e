using System.Collections;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Turns a coordinate pair into address parts through a request limited to street-address results
/// in English. Completion is raised on the static events.
/// </summary>
public class GeoInfo : GeoProps
{
    public delegate void GeoAvailable();
    public delegate void GeoFailed();

    /// <summary>
    /// These events are static and shared by every instance, so a handler hears completions from
    /// all of them and has to unsubscribe itself.
    /// </summary>
    public static event GeoAvailable OnGeoAvailable;
    public static event GeoFailed OnGeoFailed;

    private bool debugging;
    private MonoBehaviour monoBehaviour;
    private string apiKey;
    private string geoUrl = "https://maps.googleapis.com/maps/api/geocode/json?latlng=##LAT##,##LNG##&language=en-us&result_type=street_address&key=##APIKEY##";

    /// <summary>
    /// Init Geo
    /// </summary>
    /// <param name="debugging">Debugging Mode True/False</param>
    /// <param name="monoBehaviour">Your GameObject that holds your Script that uses this Method e.g use the following Code: this</param>
    /// <param name="apiKey">Your Google MAPS Geocoding API Key</param>
    public GeoInfo(bool debugging, MonoBehaviour monoBehaviour, string apiKey)
    {
        Debugging = debugging;
        MonoBehaviour = monoBehaviour;
        ApiKey = apiKey;
    }

    /// <summary>
    /// Start Geo Search
    /// </summary>
    /// <param name="latitude">The Latitude where to get the GEO Information for</param>
    /// <param name="longitude">The Longitude where to get the GEO Information for</param>
    public void Refresh(double latitude, double longitude)
    {
        // Resetting first keeps Available false and blanks every address field while the request
        // runs, and again after any failure.
        Reset();
        Latitude = latitude;
        Longitude = longitude;
        // The coroutine belongs to the given MonoBehaviour. If that object is destroyed or
        // deactivated, the request stops and neither event fires.
        MonoBehaviour.StartCoroutine(GetGEO());
    }

    /// <summary>
    /// Execute Search Query
    /// </summary>
    private IEnumerator GetGEO()
    {
        if (Debugging)
        {
            //Starting the search
            Debug.Log("#LWI# Getting Location Info");
        }

        //Get GeoInfo
        WWW www = new WWW(GenerateGeoUrl());
        yield return www;

        // A transport error or an empty body counts as failure. A body that does arrive must still
        // pass the status check.
        if (www.error == null && www.text != string.Empty)
        {
            GeoResponse = www.text;
            DeserializeGEO(GeoResponse);
        }
        else
        {
            if (Debugging)
            {
                //Something went wrong while requesting or deserializing the information
                Debug.LogWarning("#LWI# Something went wrong when trying to get the Location Info");
                Debug.LogWarning("#LWI# GetGeo Error: " + www.error);
            }
            //Call downloaded info failed event
            if (OnGeoFailed != null) OnGeoFailed();
        }
        www.Dispose();
    }

    /// <summary>
    /// Generate an GEO URL based on the Params of this Class
    /// </summary>
    /// <returns>Generated GEO Url as String</returns>
    private string GenerateGeoUrl()
    {
        string url = GeoUrl;
        // Invariant culture keeps the dot as decimal separator, for example "52.52" rather than
        // "52,52" under a German locale.
        url = url.Replace("##LAT##", Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
        url = url.Replace("##LNG##", Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
        // The key is inserted as it is, without URL escaping.
        url = url.Replace("##APIKEY##", ApiKey);

        return url;
    }

    /// <summary>
    /// Deserializes the place object returned from the GEO Query
    /// </summary>
    /// <param name="jsonObj">The GEO JSON respsonse from Google API as JSON String</param>
    private void DeserializeGEO(string jsonObj)
    {
        JSONNode node = JSON.Parse(jsonObj);
        // Any status other than "OK" fires the failure event and leaves every field empty from
        // Reset.
        if (node["status"].Value != "OK")
        {
            if (Debugging)
            {
                Debug.LogWarning("#LWI# Something went wrong when trying to get the Location Info");
                Debug.LogWarning("#LWI# GetGeo Error: " + GeoResponse);
            }
            //Call downloaded geo failed event
            if (OnGeoFailed != null) OnGeoFailed();

            return;
        }

        if (Debugging)
        {
            //Successfully downloaded place
            Debug.Log("#LWI# Successfully pulled Location Info");
        }

        JSONNode results = null;

        // There is no break, so when several results are tagged street_address, the last one wins.
        foreach (JSONNode result in node["results"].Childs)
        {
            foreach (JSONNode type in result["types"].AsArray)
            {
                if (type.Value == "street_address")
                {
                    results = result;
                }
            }
        }

        // When no result carries that tag, the first result is used instead.
        if (results == null)
        {
            results = node["results"][0];
        }

        FullAddress = results["formatted_address"];

        // A component may carry several labels and is matched once per label. A later component
        // with the same label overwrites an earlier one. Parts missing from the reply stay empty
        // from Reset.
        foreach (JSONNode component in results["address_components"].Childs)
        {
            //Each component carries one or more type labels
            foreach (JSONData label in component["types"].AsArray)
            {
                var labelKey = label.Value;
                if (labelKey != null)
                {
                    switch (labelKey)
                    {
                        case "country":
                            Country = component["long_name"];
                            CountryShort = component["short_name"];
                            break;
                        case "locality":
                            Locality = component["long_name"];
                            LocalityShort = component["short_name"];
                            break;
                        case "sublocality":
                            SubLocality = component["long_name"];
                            SubLocalityShort = component["short_name"];
                            break;
                        // Postal code and street number keep only the long name, so there are no
                        // short variants for them.
                        case "postal_code":
                            PostalCode = component["long_name"];
                            break;
                        case "route":
                            Street = component["long_name"];
                            StreetShort = component["short_name"];
                            break;
                        case "street_number":
                            StreetNumber = component["long_name"];
                            break;
                        case "administrative_area_level_1":
                            State = component["long_name"];
                            StateShort = component["short_name"];
                            break;
                    }
                }
            }
        }

        // This is set before the event fires, so handlers see Available as true.
        Available = true;

        if (Debugging)
        {
            //Printing full Geo String for custom purpose if needed
            Debug.Log("#LWI# Full Geo String For Custom Purpose: " + GeoResponse);
            //Loc available
            Debug.Log("#LWI# Location Info is now available");
        }

        //Call downloaded info event
        if (OnGeoAvailable != null) OnGeoAvailable();
    }

    /// <summary>
    /// Reset Class Properties to Beginning State
    /// </summary>
    private void Reset()
    {
        Available = false;
        GeoResponse = string.Empty;
        FullAddress = string.Empty;
        Country = string.Empty;
        CountryShort = string.Empty;
        Locality = string.Empty;
        LocalityShort = string.Empty;
        SubLocality = string.Empty;
        SubLocalityShort = string.Empty;
        PostalCode = string.Empty;
        Street = string.Empty;
        StreetShort = string.Empty;
        StreetNumber = string.Empty;
        State = string.Empty;
        StateShort = string.Empty;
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

    public string GeoUrl
    {
        get { return geoUrl; }
        set { geoUrl = value; }
    }
}
