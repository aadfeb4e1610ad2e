/*
 * Declares the XmlSerializer mapping for the current-weather XML that Weather downloads: Info
 * binds the root current element, and each nested class binds one child element. Fields marked
 * XmlAttribute read attributes of their own element, while XmlElement fields read child elements,
 * so field names need not match the XML names.
 */
using System;
using System.Xml.Serialization;

namespace WeatherInfo
{
	[XmlRootAttribute("current")]
	public class Info
	{
		[XmlElementAttribute("city")]
		public City City;
		[XmlElementAttribute("temperature")]
		public Temperature Temperature;
		[XmlElementAttribute("humidity")]
		public Humidity Humidity;
		[XmlElementAttribute("pressure")]
		public Pressure Pressure;
		[XmlElementAttribute("wind")]
		public Wind Wind;
		[XmlElementAttribute("clouds")]
		public Clouds Clouds;
		[XmlElementAttribute("weather")]
		public Weather Weather;
		[XmlElementAttribute("lastupdate")]
		public Lastupdate Lastupdate;
	}

	public class City
	{
		[XmlAttribute("name")]
		public string Name;
		[XmlElement("coord")]
		public Coordinates Coordinates;
		/// <summary>
		/// Country is read from a child element's text, not from an attribute of city.
		/// </summary>
		[XmlElement("country")]
		public string Country;
		[XmlElement("sun")]
		public Sun Sun;
	}

	public class Coordinates
	{
		[XmlAttribute("lat")]
		public double Latitude;
		[XmlAttribute("lon")]
		public double Longitude;
	}

	public class Sun
	{
		[XmlAttribute("rise")]
		public DateTime Rise;
		[XmlAttribute("set")]
		public DateTime Set;
	}

	public class Temperature
	{
		/// <summary>
		/// The value attribute lands in Current, in whatever units Weather requested.
		/// </summary>
		[XmlAttribute("value")]
		public double Current;
		[XmlAttribute("min")]
		public double Min;
		[XmlAttribute("max")]
		public double Max;
	}

	public class Humidity
	{
		[XmlAttribute("value")]
		public int Value;
		[XmlAttribute("unit")]
		public string Unit;
	}

	public class Pressure
	{
		[XmlAttribute("value")]
		public double Value;
		[XmlAttribute("unit")]
		public string Unit;
	}

	public class Wind
	{
		[XmlElement("speed")]
		public Speed Speed;
		[XmlElement("direction")]
		public Direction Direction;
	}

	public class Speed
	{
		[XmlAttribute("value")]
		public double Value;
		[XmlAttribute("name")]
		public string Name;
	}

	public class Direction
	{
		[XmlAttribute("value")]
		public double Value;
		[XmlAttribute("code")]
		public string Code;
		[XmlAttribute("name")]
		public string Name;
	}

	public class Clouds
	{
		[XmlAttribute("value")]
		public int Value;
		[XmlAttribute("name")]
		public string Name;
	}

	/// <summary>
	/// Within this namespace the name Weather means this element type, which Info.Weather uses, not
	/// the top-level Weather class.
	/// </summary>
	public class Weather
	{
		[XmlAttribute("number")]
		public int Number;
		[XmlAttribute("value")]
		public string Value;
		[XmlAttribute("icon")]
		public string Icon;
	}

	public class Lastupdate
	{
		[XmlAttribute("value")]
		public DateTime Value;
	}
}
