/*
 * Tests location, weather, geocoding, elevation, day-and-night looks and the debug panel against
 * Responder, a loopback HTTP server whose replies echo the query coordinates, so each expected
 * value can be derived from the request. Place builds the GPS and Location components and points
 * the weather address at the server. Controller supplies the active GameController that they
 * report into, and Shown reads a Text by object name. Failures are driven by requests to an
 * unknown path, which the server answers with status 500, or by an error status in the reply.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Anima2D;
using Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit makes one instance per test, so each test gets its own server, which Dispose closes.
    /// </summary>
    public class PlaceTests : GameTest, IDisposable
    {
        private readonly Responder web = new Responder();

        void IDisposable.Dispose()
        {
            web.Dispose();
            Dispose();
        }

        [Fact]
        public void WeatherForTheDeviceFixIsReadIntoLocationAndGameController()
        {
            GameController game = Controller();
            // GPS is reported as enabled with a fixed fix, so the weather request carries latitude
            // 55.75.
            Input.location.isEnabledByUser = true;
            Input.location.lastData = new LocationInfo { latitude = 55.75f, longitude = 37.62f };
            Place();
            // City starts empty and is set once the reply has been read.
            RunUntil(() => game.City != "");

            // The server names the city after the latitude and appends the language to the sky
            // text, so ru shows the language that was sent.
            Assert.Equal("Place 55.75", game.City);
            Assert.Equal("sky ru", game.CurrentWeatherDescription);
            Assert.Equal("Snow", game.WeatherPath);
            // The fix is saved as text in PlayerPrefs.
            Assert.Equal("55.75", PlayerPrefs.GetString("GpsLatitude"));
        }

        [Fact]
        public void AddressAndElevationAreReadAndFailedRepliesRaiseTheFailureEvents()
        {
            int geoFailed = 0, elevationFailed = 0;
            // The handlers are kept in locals so that the static events can be unsubscribed at the
            // end and do not count in other tests.
            GeoInfo.GeoFailed onGeoFailed = () => geoFailed++;
            Elevation.ElevationFailed onElevationFailed = () => elevationFailed++;
            GeoInfo.OnGeoFailed += onGeoFailed;
            Elevation.OnElevationFailed += onElevationFailed;
            Host host = Part<Host>("Host");
            GeoInfo geo = new GeoInfo(false, host, "key");
            Elevation elevation = new Elevation(false, host, "key");
            // The ##LAT##, ##LNG## and ##APIKEY## markers are replaced before the request, and the
            // server reads latlng and locations back from the query.
            geo.GeoUrl = web.Url + "geo?latlng=##LAT##,##LNG##&key=##APIKEY##";
            elevation.ElevationUrl = web.Url + "elevation?locations=##LAT##,##LNG##";
            // For elevation the server answers with the latitude as the elevation and the
            // longitude as the resolution, so 46.5 and 8.25 come back.
            geo.Refresh(48.85, 2.35);
            elevation.Refresh(46.5, 8.25);
            RunUntil(() => geo.Available && elevation.Available);

            // The street_address result is read, not the first one.
            Assert.Equal("Near 48.85,2.35", geo.FullAddress);
            // Lane 48.85 is the route component of the street_address result, named after the
            // latitude.
            Assert.Equal("Lane 48.85", geo.Street);
            Assert.Equal(46.5, elevation.Elevation);
            Assert.Equal(8.25, elevation.Resolution);

            // An error status and an HTTP error.
            geo.GeoUrl += "&status=ZERO_RESULTS";
            elevation.ElevationUrl = web.Url + "down";
            geo.Refresh(48.85, 2.35);
            elevation.Refresh(46.5, 8.25);
            // Each failure raises its static event once.
            RunUntil(() => geoFailed == 1 && elevationFailed == 1);

            // A failed refresh clears what the earlier success had read.
            Assert.False(geo.Available);
            Assert.Equal("", geo.Street);
            Assert.False(elevation.Available);
            Assert.Equal(0, elevation.Elevation);
            GeoInfo.OnGeoFailed -= onGeoFailed;
            Elevation.OnElevationFailed -= onElevationFailed;
        }

        [Fact]
        public void DayAndNightLooksAndSnowFollowTheHourAndWeather()
        {
            GameController game = Controller();
            game.CurrentWeatherDescription = "снег";
            // The expected looks are chosen by the current hour, so the test checks whichever band
            // it runs in.
            int hour = DateTime.Now.Hour;
            // 7, 20, day (8-19), night (21-6).
            int band = hour == 7 ? 0 : hour == 20 ? 1 : hour > 7 && hour < 20 ? 2 : 3;

            GameObject room = Make("Room");
            SpriteRenderer back = Part<SpriteRenderer>("Back");
            MeshRenderer wall = Part<MeshRenderer>("Wall");
            SpriteMeshInstance body = Part<SpriteMeshInstance>("Body");
            GameObject light = Make("Light"), snowSmall = new GameObject("SnowSmall"), snowBig = Make("SnowBig");
            GameObject clouds = new GameObject("Clouds"), day = new GameObject("Day"), night = Make("Night");
            Add<DayTimeController>(room, "sprieRenderer", back, "snowSmall", snowSmall, "snowBig", snowBig);
            Add<DayTimeControllerMaterial>(room, "sprieRenderer", wall, "lightObj", light);
            Add<DayTimeControllerMesh>(room, "sprieRenderer", body);
            Add<DayTimeChangeOnNight>(room, "nightPrefab", Engine.Prefab("NightSky"), "normWeather", clouds);
            Add<DayTimeActivator>(room, "day", day, "night", night);
            // Both boundary hours count as day.
            game.SunRiseHour = hour;
            game.SunSetHour = hour;
            room.SetActive(true);
            // One frame lets every controller apply its look.
            Engine.Frame();

            // Each table holds the tints for the 7 o'clock, 20 o'clock, day and night bands,
            // indexed by band; colours are compared as text.
            Assert.Equal(new[] { ColorText(.4f, .2f, .3f), ColorText(.25f, .3f, .4f), ColorText(1, 1, 1), ColorText(.2f, .25f, .3f) }[band], back.color.ToString());
            Assert.Equal(new[] { ColorText(.4f, .15f, .3f), ColorText(.2f, .2f, .4f), ColorText(1, 1, 1), ColorText(.15f, .15f, .3f) }[band], wall.material.color.ToString());
            Assert.Equal(new[] { ColorText(.4f, .15f, .3f), ColorText(.25f, .5f, .45f), ColorText(1, 1, 1), ColorText(.2f, .3f, .4f) }[band], body.color.ToString());
            // The light is on only in the day band, and only at night is the night sky spawned and
            // the clouds hidden.
            Assert.Equal(band == 2, light.activeSelf);
            Assert.Equal(band == 3, GameObject.Find("NightSky(Clone)") != null);
            Assert.Equal(band != 3, clouds.activeSelf);
            Assert.False(snowSmall.activeSelf);
            // Snow follows the weather description, not the hour.
            Assert.True(snowBig.activeSelf);
            Assert.True(day.activeSelf);
            Assert.False(night.activeSelf);

            // After sunset the activator shows the night view.
            game.SunSetHour = hour - 1;
            // A new activator reads the earlier sunset when it starts, so the current hour is past
            // it and night is shown.
            GameObject street = Make("Street");
            Add<DayTimeActivator>(street, "day", day, "night", night);
            street.SetActive(true);
            Engine.Frame();

            Assert.False(day.activeSelf);
            Assert.True(night.activeSelf);
        }

        [Fact]
        public void DebugPanelShowsTheReadoutsAndItsButtonsResetAndGrant()
        {
            Controller();
            // The Purchaser's indicators show the gold and diamonds granted later by the panel.
            GameObject shop = Make("Purchaser");
            Add<Purchaser>(shop, "goldIndicator", Part<Text>("Gold"), "diamondIndicator", Part<Text>("Diamonds"));
            shop.SetActive(true);
            // Saved coordinates feed the latitude and longitude readouts and the GPS line, since
            // location is not enabled in this test.
            PlayerPrefs.SetString("GpsLatitude", "55.75");
            PlayerPrefs.SetString("GpsLongitude", "37.62");
            // BoosterGold holds seconds since a fixed reference time; 7300 seconds ahead is 2 h 1
            // min 40 s, which is shown as 2h.
            PlayerPrefs.SetString("BoosterGold", ((int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds + 7300).ToString());
            Application.version = "1.2.3";
            Location location = Place();

            // Pairs of Text field names and expected texts; the sun times are the local hours of
            // the reply's 05:00 and 15:00 UTC.
            string[] shown = { "weatherText", "sky ru", "temperatureText", "Temp = -3.5C", "latText", "Latitude = 55.75",
                "longText", "Longitude = 37.62", "weAviaText", "True", "cityText", "City: Place 55.75", "sunSetText", "SunSet = " + LocalHour(15),
                "sunRiseText", "SunRise = " + LocalHour(5), "gpsText", "GPS: Disabled by user; 55.75, 37.62", "gpsType", "Saved",
                "boosterGoldTimeIndicator", "2h", "boosterMoodTimeIndicator", "0h", "moodIndicator", "500/1000", "versionIndicator", "1.2.3" };
            object[] fields = new object[shown.Length];
            // The same names, each paired with a new Text, become the panel's inspector fields.
            for (int i = 0; i < shown.Length; i += 2)
            {
                fields[i] = shown[i];
                fields[i + 1] = Part<Text>(shown[i]);
            }
            GameObject panel = Make("Panel");
            Add<WeatherFietdsTemp>(panel, fields);
            panel.SetActive(true);
            // The panel is read one frame after the weather becomes available.
            RunUntil(() => location.Weather.Available);
            Engine.Frame();
            for (int i = 0; i < shown.Length; i += 2)
                Assert.Equal(shown[i + 1], Shown(shown[i]));

            // A failed refresh keeps the last weather.
            location.Weather.WeatherUrl = web.Url + "down";
            // Pressing the panel refreshes the weather from the path that answers 500.
            Tap("Panel", "OnPress");
            RunUntil(() => Engine.Logs.Contains("#LWI# Weather failed; the last values stay"));
            // Availability turns False, while the city text keeps the last reply.
            Assert.Equal("False", Shown("weAviaText"));
            Assert.Equal("City: Place 55.75", Shown("cityText"));

            Tap("Panel", "PressGold");
            Tap("Panel", "PressAddDiamonds");
            // The gold and diamond grants set 1000 and 10.
            Assert.Equal("1000", Shown("Gold"));
            Assert.Equal("10", Shown("Diamonds"));
            Tap("Panel", "PressAddMood");
            Tap("Panel", "PressAddMood");
            Tap("Panel", "PressRemoveMood");
            Engine.Frame();
            // Mood starts at 500/1000; two additions and one removal leave 600, so each step is
            // 100.
            Assert.Equal("600/1000", Shown("moodIndicator"));

            // Once the cache is cleared the deleted file is fetched again.
            string file = Path.Combine(StreamingAssets, "cached.txt");
            File.WriteAllText(file, "data");
            // Version 1 stores the file in the cache before the file is deleted.
            WWW www = WWW.LoadFromCacheOrDownload("file://" + file, 1);
            RunUntil(() => www.isDone);
            File.Delete(file);
            Tap("Panel", "PressClearCache");
            www = WWW.LoadFromCacheOrDownload("file://" + file, 1);
            RunUntil(() => www.isDone);
            // With the cache cleared and the file gone, the second load fails.
            Assert.NotNull(www.error);

            PlayerPrefs.SetInt("Language", 1);
            PlayerPrefs.SetInt("TutorialCompleted", 0);
            Tap("Panel", "PressResetLanguage");
            Tap("Panel", "PressRepeatTutorial");
            // Each reset deletes its key rather than writing a default.
            Assert.False(PlayerPrefs.HasKey("Language"));
            Assert.False(PlayerPrefs.HasKey("TutorialCompleted"));
            Tap("Panel", "PressResetProgress");
            Assert.False(PlayerPrefs.HasKey("Gold"));
        }

        /// <summary>
        /// A bare component shared by the geocoding and elevation services.
        /// </summary>
        private class Host : MonoBehaviour { }

        /// <summary>
        /// Made and activated so that its start-up runs before the test uses it.
        /// </summary>
        private static GameController Controller()
        {
            GameController controller = Make("GameController").AddComponent<GameController>();
            controller.gameObject.SetActive(true);
            return controller;
        }

        // GPS and Location, the weather address pointed at the responder.
        private Location Place()
        {
            GameObject go = Make("Location");
            Add<GPS>(go);
            Location location = Add<Location>(go);
            go.SetActive(true);
            // The weather code fills the latitude, longitude and language placeholders, and the
            // server reads lat, lon and lang back.
            location.Weather.WeatherUrl = web.Url + "weather?lat=##LAT##&lon=##LNG##&lang=##LANGUAGE##";
            return location;
        }

        private static string Shown(string name)
        {
            return GameObject.Find(name).GetComponent<Text>().text;
        }

        private static string ColorText(float r, float g, float b)
        {
            // Opaque colour text in Unity's format, for comparison with the renderers' colours.
            return new Color(r, g, b, 1).ToString();
        }

        private static int LocalHour(int hour)
        {
            // Converts a UTC hour on the reply's day to local time, as the panel shows it; using
            // that day keeps any daylight offset the same.
            return new DateTime(2025, 1, 10, hour, 0, 0, DateTimeKind.Utc).ToLocalTime().Hour;
        }

        // Loopback weather, geocoding and elevation services answering from the query.
        private sealed class Responder : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            public readonly string Url;

            public Responder()
            {
                // Binding port 0 lets the system pick a free loopback port, which is released and
                // then claimed by the HttpListener.
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
                listener.Prefixes.Add(Url);
                listener.Start();
                // Requests are served on a background task for as long as the listener runs.
                Task.Run(Serve);
            }

            private async Task Serve()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // Closing the listener makes GetContextAsync throw, which ends the loop.
                    try { context = await listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    var query = context.Request.QueryString;
                    string path = context.Request.Url.AbsolutePath, body = "";
                    // Geocoding sends latlng and elevation sends locations; either one is split
                    // into latitude and longitude.
                    string[] coordinates = (query["latlng"] ?? query["locations"] ?? "").Split(',');
                    // Each reply echoes the query: the city carries the latitude, the sky text
                    // carries the language, and sunrise and sunset are fixed at 05:00 and 15:00.
                    if (path == "/weather")
                        body = "<current><city name='Place " + query["lat"] + "'><coord lat='" + query["lat"] + "' lon='" + query["lon"]
                            + "'/><sun rise='2025-01-10T05:00:00' set='2025-01-10T15:00:00'/></city><temperature value='-3.5'/>"
                            + "<weather number='600' value='sky " + query["lang"] + "'/></current>";
                    else if (path == "/geo")
                        body = "{'status':'" + (query["status"] ?? "OK") + "','results':[{'types':['route']},"
                            + "{'types':['street_address'],'formatted_address':'Near " + query["latlng"] + "','address_components':["
                            + "{'long_name':'Lane " + coordinates[0] + "','short_name':'Ln','types':['route']}]}]}";
                    else if (path == "/elevation")
                        body = "{'status':'OK','results':[{'elevation':" + coordinates[0] + ",'resolution':" + coordinates[1] + "}]}";
                    else
                        context.Response.StatusCode = 500;
                    // The single quotes become double quotes so that the JSON is valid; an unknown
                    // path sends an empty body with status 500.
                    byte[] data = Encoding.UTF8.GetBytes(body.Replace('\'', '"'));
                    context.Response.OutputStream.Write(data, 0, data.Length);
                    // Closing the response sends it.
                    context.Response.Close();
                }
            }

            public void Dispose()
            {
                // Closing the listener also stops the serving loop.
                listener.Close();
            }
        }
    }
}
