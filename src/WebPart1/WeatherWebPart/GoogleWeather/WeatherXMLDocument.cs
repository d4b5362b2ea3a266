/*
 * Declares the exception the parser raises for malformed replies. Also declares a holder that
 * pairs a downloaded XML document with the location text that requested it.
 */
using System;
using System.Xml;

namespace WeatherWebPart.GoogleWeather
{
    public class WeatherException : Exception
    {
        public WeatherException() { }
        public WeatherException(string message)
            : base(message)
        { }
        public WeatherException(string message, Exception innerException)
            : base(message, innerException)
        { }
        /// <summary>
        /// Serialization constructor, used when the exception is deserialized.
        /// </summary>
        public WeatherException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }
    }
    public class WeatherXMLDocument
    {
        /// <summary>
        /// Created empty up front so that callers can Load into it directly.
        /// </summary>
        private XmlDocument mXml= new XmlDocument();
        string mLocation;
        public string Location
        {
            get { return mLocation; }
            set{mLocation = value;}
        }
        public XmlDocument Xml
        {
            get { return mXml; }
            set { mXml = value; }
        }
    }
}
