<%@ Page Language="C#" %>
<%@ Register TagPrefix="gw" Namespace="WeatherWebPart.GoogleWeather" Assembly="WeatherWebPart" %>
<gw:GoogleWeather runat="server" Location="" />
