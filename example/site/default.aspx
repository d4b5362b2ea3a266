<%@ Page Language="C#" %>
<%@ Register TagPrefix="gw" Namespace="WeatherWebPart.GoogleWeather" Assembly="WeatherWebPart" %>
<%@ Import Namespace="Microsoft.SharePoint.WebPartPages" %>
<script runat="server">
    // Edit mode, as SharePoint shows it: the web part's tool parts, in the order it gives them.
    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);
        foreach (ToolPart part in Weather.GetToolParts())
            ToolPane.Controls.Add(part);
    }
</script>
<html>
<body>
<gw:GoogleWeather ID="Weather" runat="server" Location="London;Moscow;Oslo;Atlantis"
    UseProxyFile="true" ShowImage="true" ShowHumidity="true" ShowWind="true" />
<asp:PlaceHolder ID="ToolPane" runat="server" />
</body>
</html>
