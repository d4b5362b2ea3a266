<%@ Page Language="C#" %>
<%@ Register TagPrefix="gw" Namespace="WeatherWebPart.GoogleWeather" Assembly="WeatherWebPart" %>
<gw:GoogleWeather runat="server" Location="London" UseCelsius="false" Language="ru" ShowHumidity="true" ShowWind="true" />
