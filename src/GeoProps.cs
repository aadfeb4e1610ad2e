/*
 * Holds the state of one reverse-geocoding lookup as plain read/write properties with no checks.
 * GeoInfo derives from it: Refresh resets the strings to empty and Available to false, sets the
 * coordinates, then fills the rest from the response. Before the first Refresh the strings are
 * null.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

public class GeoProps
{
    /// <summary>
    /// Set to true only after a response with status OK has been parsed, so check it before reading
    /// the address fields.
    /// </summary>
    private bool available;
    private string geoResponse;
    private double latitude;
    private double longitude;
    private string fullAddress;
    private string country;
    private string countryShort;
    private string locality;
    private string localityShort;
    private string subLocality;
    private string subLocalityShort;
    private string postalCode;
    private string street;
    private string streetShort;
    private string streetNumber;
    private string state;
    private string stateShort;

    //Public Getter and Setter with some Access Control

    public bool Available
    {
        get { return available; }
        set { available = value; }
    }

    /// <summary>
    /// Raw response text, kept even when the status check fails.
    /// </summary>
    public string GeoResponse
    {
        get { return geoResponse; }
        set { geoResponse = value; }
    }

    /// <summary>
    /// Formatted with the invariant culture when the URL is built, so 52.5 stays 52.5 and not 52,5.
    /// </summary>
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

    public string FullAddress
    {
        get { return fullAddress; }
        set { fullAddress = value; }
    }

    /// <summary>
    /// Each address field takes long_name and its Short twin takes short_name from a component
    /// whose types match. A field with no match stays empty.
    /// </summary>
    public string Country
    {
        get { return country; }
        set { country = value; }
    }

    public string CountryShort
    {
        get { return countryShort; }
        set { countryShort = value; }
    }

    public string Locality
    {
        get { return locality; }
        set { locality = value; }
    }

    public string LocalityShort
    {
        get { return localityShort; }
        set { localityShort = value; }
    }

    public string SubLocality
    {
        get { return subLocality; }
        set { subLocality = value; }
    }

    public string SubLocalityShort
    {
        get { return subLocalityShort; }
        set { subLocalityShort = value; }
    }

    public string PostalCode
    {
        get { return postalCode; }
        set { postalCode = value; }
    }

    public string Street
    {
        get { return street; }
        set { street = value; }
    }

    public string StreetShort
    {
        get { return streetShort; }
        set { streetShort = value; }
    }

    public string StreetNumber
    {
        get { return streetNumber; }
        set { streetNumber = value; }
    }

    public string State
    {
        get { return state; }
        set { state = value; }
    }

    public string StateShort
    {
        get { return stateShort; }
        set { stateShort = value; }
    }
}
