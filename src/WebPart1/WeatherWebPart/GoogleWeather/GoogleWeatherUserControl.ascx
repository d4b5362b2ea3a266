<%@ Control Language="C#" Inherits="WeatherWebPart.GoogleWeather.GoogleWeatherUserControl" %>
