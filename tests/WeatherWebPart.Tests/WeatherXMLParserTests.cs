using System.Xml;
using WeatherWebPart.GoogleWeather;
using Xunit;

public class WeatherXMLParserTests
{
    /// <summary>
    /// The same temperature goes into both temp_f and temp_c, and moreConditions is appended inside
    /// current_conditions.
    /// </summary>
    static XmlDocument Reply(string temp, string moreConditions)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml("<xml_api_reply><weather><forecast_information><postal_code data='London'/></forecast_information>" +
            "<current_conditions><temp_f data='" + temp + "'/><temp_c data='" + temp + "'/><humidity data=''/>" +
            "<icon data=''/><wind_condition data=''/>" + moreConditions + "</current_conditions></weather></xml_api_reply>");
        return doc;
    }

    [Theory]
    [InlineData("7", "+7")]
    [InlineData("0", "0")]
    public void Temperature_GetsAPlusOnlyWhenPositive(string temp, string shown)
    {
        WeatherXMLParser parser = new WeatherXMLParser(Reply(temp, ""));
        Assert.Equal(shown, parser.GetCurrTempC());
        Assert.Equal(shown, parser.GetCurrTempF());
    }

    [Fact]
    public void NodeGivenTwiceOrMissingOrWithoutData_ThrowsWeatherException()
    {
        // A second humidity node is added.
        Assert.Throws<WeatherException>(() => new WeatherXMLParser(Reply("7", "<humidity data=''/>")));
        XmlDocument doc = Reply("7", "");
        XmlNode icon = doc.SelectSingleNode("//icon");
        // The same document is changed step by step: first icon loses its data attribute, then
        // icon is removed altogether.
        icon.Attributes.RemoveAll();
        Assert.Throws<WeatherException>(() => new WeatherXMLParser(doc));
        icon.ParentNode.RemoveChild(icon);
        Assert.Throws<WeatherException>(() => new WeatherXMLParser(doc));
    }
}
