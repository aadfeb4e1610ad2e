/*
 * Fetches current weather for a latitude and longitude from the OpenWeatherMap XML endpoint and
 * stores the parsed result in the inherited Info and Available members. Refresh clears the
 * previous result, records the coordinates, and starts the download coroutine on the supplied
 * MonoBehaviour, so that object must be active for the request to run. The coroutine fills the URL
 * template, waits for the response, deserializes it into WeatherInfo.Info, then raises
 * OnWeatherAvailable or OnWeatherFailed. Both events are static, so every Weather instance
 * notifies the same subscribers.
 */
using System;
using System.Globalization;
using System.IO;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using WeatherInfo;
using UnityEngine;

public class Weather : WeatherProps
{
	private bool debugging;
	private MonoBehaviour monoBehaviour;

	private string apiKey;
	private string language;
	private string units;
	/// <summary>
	/// GetWeatherUrl swaps each ##-wrapped placeholder for a real value; mode=xml makes the
	/// response fit the XmlSerializer used below.
	/// </summary>
	private string weatherUrl = "http://api.openweathermap.org/data/2.5/weather?lat=##LAT##&lon=##LNG##&mode=xml&lang=##LANGUAGE##&units=##UNITS##&appid=##APIKEY##";

	public Weather(bool debugging, MonoBehaviour monoBehaviour, string apiKey, string language, string units)
	{
		this.Debugging = debugging;
		this.MonoBehaviour = monoBehaviour;
		this.ApiKey = apiKey;
		this.Language = language;
		this.Units = units;
	}

	public delegate void WeatherAvailable();
	public static event WeatherAvailable OnWeatherAvailable;

	public delegate void WeatherFailed();
	public static event WeatherFailed OnWeatherFailed;

	public void Refresh(double latitude, double longitude)
	{
		// Reset the weather data
		Reset();

		// Assign the provided coordinates
		this.Latitude = latitude;
		this.Longitude = longitude;

		// Initiate the weather data extraction
		MonoBehaviour.StartCoroutine(GetWeatherData());
	}

	private IEnumerator GetWeatherData()
	{
		// Extract the weather data from the provided URL
		WWW www = new WWW(GetWeatherUrl());
		yield return www;

		// An empty body counts as failure just like a transport error, so Info keeps the null set
		// by Reset.
		if(www.error == null && www.text != string.Empty)
		{
			// Prepare the XML serializer
			XmlSerializer serializer = new XmlSerializer(typeof(WeatherInfo.Info));

			// Load the string response into the serializer
			using(TextReader textReader = new StringReader(www.text))
			using(XmlReader xmlReader = XmlReader.Create(textReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
			{
				Info = (WeatherInfo.Info)serializer.Deserialize(xmlReader);
			}

			// Mark the weather data as available
			this.Available = true;

			if(Debugging)
				Debug.Log("#LWI# The Weather Info is now available");
			
			// Execute the OnWeatherAvailable event
			if(OnWeatherAvailable != null)
				OnWeatherAvailable();
		}
		else
		{
			if(Debugging)
			{
				Debug.Log("#LWI# Something went wrong when trying to get the Weather Info");
				Debug.Log("#LWI# GetWeatherData Error: " + www.error);
			}

			// Execute the OnWeatherFailed event
			if(OnWeatherFailed != null)
				OnWeatherFailed();
		}
		www.Dispose();
	}

	private string GetWeatherUrl()
	{
		string url = this.WeatherUrl;
		// Invariant culture keeps a dot as the decimal separator, so 51.5 becomes "51.5" and not
		// "51,5" under a comma-decimal locale.
		url = url.Replace("##LAT##", Latitude.ToString(CultureInfo.InvariantCulture));
		url = url.Replace("##LNG##", Longitude.ToString(CultureInfo.InvariantCulture));
		url = url.Replace("##LANGUAGE##", Language);
		url = url.Replace("##UNITS##", Units);
		url = url.Replace("##APIKEY##", ApiKey);

		return url;
	}

	private void Reset()
	{
		// Reset the weather data
		this.Available = false;
		this.Info = null;
	}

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
	public string Language
	{
		get { return language; }
		set { language = value; }
	}
	public string Units
	{
		get { return units; }
		set { units = value; }
	}
	public string WeatherUrl
	{
		get { return weatherUrl; }
		set { weatherUrl = value; }
	}
}
