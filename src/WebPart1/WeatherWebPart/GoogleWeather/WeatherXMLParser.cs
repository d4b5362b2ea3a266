/*
 * Reads one weather reply eagerly. The constructor runs Parse, which takes six values from the
 * data attributes of fixed nodes and throws WeatherException at the first missing or repeated one,
 * so an instance exists only when all six were found. The getters then return these values, adding
 * a plus to positive temperatures and mapping the icon to the site's local images folder.
 */
using System.Xml;
using Microsoft.SharePoint;

namespace WeatherWebPart.GoogleWeather
{
    class WeatherXMLParser
    {
        const string weatherImagesPath = @"/_controltemplates/WeatherWebPart/GoogleWeather/Images/";

        XmlDocument mDoc;

        string mLocation;
        string mCurrTempC;
        string mCurrTempF;
        string mImgUrl;
        string mHumidity;
        string mWindInfo;

        public WeatherXMLParser(XmlDocument doc)
        {
            this.mDoc = doc;
            this.Parse();
        }

        void Parse()
        {
            // The shown location name comes from the postal_code node's data, not from the text
            // the user entered.
            ParseSingleNode(out mLocation,"/xml_api_reply/weather/forecast_information/", "postal_code");
            ParseSingleNode(out mCurrTempC,"/xml_api_reply/weather/current_conditions/", "temp_c");
            ParseSingleNode(out mCurrTempF,"/xml_api_reply/weather/current_conditions/", "temp_f");
            ParseSingleNode(out mImgUrl,"/xml_api_reply/weather/current_conditions/", "icon");
            // ParseSingleNode already throws when the attribute is missing, so this default
            // applies only when the icon's data is present but empty.
            if (string.IsNullOrEmpty(mImgUrl))
            {
                mImgUrl = "/ig/images/weather/mostly_sunny.gif";
            }
            ParseSingleNode(out mHumidity, "/xml_api_reply/weather/current_conditions/", "humidity");
            ParseSingleNode(out mWindInfo, "/xml_api_reply/weather/current_conditions/", "wind_condition");
        }
        /// <summary>
        /// Example: parent ".../current_conditions/" with node "temp_c" selects &lt;temp_c
        /// data="12"/&gt; and gives "12". Zero or two matches, or a match with no data attribute,
        /// throw.
        /// </summary>
        void ParseSingleNode(out string value,string parent_node,string node)
        {
            XmlNodeList nodes = mDoc.SelectNodes(parent_node+node);
            if (nodes.Count != 1 || nodes[0].Attributes["data"] == null)
            {
                throw new WeatherException("Wrong XML "+node+" data");
            }
            value = nodes[0].Attributes["data"].Value;
        }
        public string GetLocation()
        {
            return mLocation;
        }
        /// <summary>
        /// "12" becomes "+12", while "0" and "-3" stay unchanged. Text that is not an integer makes
        /// Convert throw FormatException, which GetTableView catches.
        /// </summary>
        public string GetCurrTempC()
        {
            if (System.Convert.ToInt32(mCurrTempC) > 0)
            {
                return "+" + mCurrTempC;
            }
            else
            {
                return mCurrTempC;
            }
        }
        public string GetCurrTempF()
        {
            if (System.Convert.ToInt32(mCurrTempF) > 0)
            {
                return "+" + mCurrTempF;
            }
            else
            {
                return mCurrTempF;
            }
        }
        /// <summary>
        /// "/ig/images/weather/sunny.gif" becomes the current site URL plus
        /// "/_controltemplates/WeatherWebPart/GoogleWeather/Images/sunny.gif". This needs an
        /// SPContext, and an icon path without that prefix comes back unchanged.
        /// </summary>
        public string GetImageUrl()
        {
            return mImgUrl.Replace("/ig/images/weather/",
                SPContext.Current.Site.Url + weatherImagesPath);
        }
        public string GetHumidity()
        {
            return mHumidity;
        }
        public string GetWindInfo()
        {
            return mWindInfo;
        }
    }
}
