// Stand-in for the iGoogle weather API (http://www.google.com/ig/api), which is gone.
// It is reached as the web part's HTTP proxy, so the requests it takes carry the API's own URL,
// and it answers them from weather.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace WeatherService
{
    class Program
    {
        static void Main(string[] args)
        {
            // Place names match in any case, so ?weather=london finds London.
            Dictionary<string, string[]> places = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
            // Each line is place;tempC;icon;humidity;wind direction;wind speed in m/s. Lines
            // starting with # are skipped. A repeated place keeps its last line.
            foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "weather.txt")))
            {
                string[] data = line.Split(';');
                if (!line.StartsWith("#"))
                    places[data[0]] = data;
            }
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://*:8089/");
            listener.Start();
            Console.WriteLine("iGoogle weather API stand-in listening on port 8089");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string place = context.Request.QueryString["weather"] ?? "";
                string[] data;
                places.TryGetValue(place, out data);
                // Only hl=ru gives Russian text. Any other value, or none, gives English.
                byte[] body = Encoding.UTF8.GetBytes(Reply(place, data, context.Request.QueryString["hl"] == "ru").ToString());
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        static XElement Reply(string place, string[] data, bool russian)
        {
            XElement weather = new XElement("weather");
            if (data == null)
            {
                // An unknown place gets only problem_cause and no conditions.
                weather.Add(Data("problem_cause", ""));
            }
            else
            {
                int tempC = Convert.ToInt32(data[1]);
                string wind = russian
                    ? "Ветер: " + data[4].Replace('N', 'С').Replace('S', 'Ю').Replace('E', 'В').Replace('W', 'З') + ", " + data[5] + " м/с"
                    : "Wind: " + data[4] + " at " + Math.Round(Convert.ToInt32(data[5]) * 2.237) + " mph";
                weather.Add(new XElement("forecast_information", Data("postal_code", place)),
                    new XElement("current_conditions",
                        Data("temp_f", Math.Round(tempC * 9 / 5.0 + 32).ToString()),
                        Data("temp_c", data[1]),
                        Data("humidity", (russian ? "Влажность: " : "Humidity: ") + data[3] + "%"),
                        Data("icon", data[2] == "" ? "" : "/ig/images/weather/" + data[2] + ".gif"),
                        Data("wind_condition", wind)));
            }
            return new XElement("xml_api_reply", new XAttribute("version", "1"), weather);
        }

        static XElement Data(string name, string value)
        {
            return new XElement(name, new XAttribute("data", value));
        }
    }
}
