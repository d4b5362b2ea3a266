using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

// Runs the iGoogle weather API stand-in for the page tests, on the port that proxy.xml names.
public class WeatherServiceFixture : IDisposable
{
    /// <summary>
    /// Five folders above the test binaries. The relative paths of the service, the host and the
    /// site folders below are all resolved from here.
    /// </summary>
    public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../"));
    readonly Process mService;

    public WeatherServiceFixture()
    {
        mService = Process.Start(new ProcessStartInfo("mono", "stubs/WeatherService/bin/Debug/net48/WeatherService.exe")
            { WorkingDirectory = Root, UseShellExecute = false, RedirectStandardOutput = true });
        // Polls the port up to 100 times, 100 ms apart, which is about ten seconds. If the port
        // never opens, the constructor still returns and the tests fail on their own.
        for (int i = 0; i < 100; i++)
        {
            try { new TcpClient("127.0.0.1", 8089).Close(); return; }
            catch (SocketException) { Thread.Sleep(100); }
        }
    }

    public void Dispose()
    {
        mService.Kill();
    }
}

public class PageTests : IClassFixture<WeatherServiceFixture>
{
    const string WeatherService = "http://127.0.0.1:8089";
    /// <summary>
    /// A local port where nothing is expected to listen, so that connecting to it is refused;
    /// Failures_ShowTheErrorMessageInsteadOfATable looks for "refused".
    /// </summary>
    const string Unreachable = "http://127.0.0.1:9";

    // Renders a page through the example's host, with the system proxy set to systemProxy.
    static string Render(string site, string page, string systemProxy)
    {
        // The host's Main takes the page as its first argument and the site folder as its second,
        // and makes the folder absolute. Because the working directory is Root, the site is
        // resolved from there.
        ProcessStartInfo start = new ProcessStartInfo("mono", "example/site/bin/ExampleHost.exe " + page + " " + site)
            { WorkingDirectory = WeatherServiceFixture.Root, UseShellExecute = false, RedirectStandardOutput = true,
              StandardOutputEncoding = Encoding.UTF8 };
        start.EnvironmentVariables["http_proxy"] = systemProxy;
        using (Process host = Process.Start(start))
        {
            // Reading all of the output before WaitForExit keeps the host from blocking on a full
            // pipe.
            string html = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            return html;
        }
    }

    [Fact]
    public void WeatherTable_ShowsARowForEachPlaceAndTheUnregisteredLabel()
    {
        string html = Render("example/site", "default.aspx", WeatherService);
        Assert.Contains("London</span></td><td><span>+7 C</span>", html);
        Assert.Contains("Moscow</span></td><td><span>-3 C</span>", html);
        Assert.Contains("Oslo</span></td><td><span>0 C</span>", html);
        // The unregistered label must come after the table, not before it.
        Assert.True(html.IndexOf("Unregistered version") > html.IndexOf("</table>"));
    }

    [Fact]
    public void Fahrenheit_WhenUseCelsiusIsOff()
    {
        Assert.Contains("<span>+45 F</span>", Render("tests/site", "options.aspx", WeatherService));
    }

    [Fact]
    public void OptionalCells_ShowImageHumidityAndWind()
    {
        string html = Render("example/site", "default.aspx", WeatherService);
        Assert.Contains("<img src=\"http://127.0.0.1/_controltemplates/WeatherWebPart/GoogleWeather/Images/rain.gif\"", html);
        Assert.Contains("Oslo</span></td><td><span>0 C</span></td><td><img src=\"http://127.0.0.1/_controltemplates/WeatherWebPart/GoogleWeather/Images/mostly_sunny.gif\"", html);
        // A wind of 5 m/s, shown as such in the Russian reply, becomes round(5 × 2.237) =
        // round(11.185) = 11 mph in English.
        Assert.Contains("<td><span>Humidity: 80%</span></td><td><span>Wind: SW at 11 mph</span></td>", html);
    }

    [Fact]
    public void Language_GoesToTheServiceAndItsTextComesBack()
    {
        Assert.Contains("<span>Влажность: 80%</span></td><td><span>Ветер: ЮЗ, 5 м/с</span>", Render("tests/site", "options.aspx", WeatherService));
    }

    [Fact]
    public void Mistakes_UnknownPlaceGetsItsRowAndEmptyLocationShowsNothing()
    {
        string html = Render("example/site", "default.aspx", WeatherService);
        Assert.Contains("<td><span>Atlantis..not found</span></td>", html);
        Assert.Contains("+7 C", html);
        Assert.DoesNotContain("<span", Render("tests/site", "empty.aspx", WeatherService));
    }

    [Fact]
    public void ProxyFile_OnTakesProxyXmlOffTakesTheSystemProxy()
    {
        // example/site's proxy.xml leads to the service, so an unreachable system proxy does not
        // stop the rows. tests/site takes the system proxy instead, so it gets no reply.
        Assert.Contains("+7 C", Render("example/site", "default.aspx", Unreachable));
        Assert.DoesNotContain("+45 F", Render("tests/site", "options.aspx", Unreachable));
    }

    [Fact]
    public void Failures_ShowTheErrorMessageInsteadOfATable()
    {
        string unreachable = Render("tests/site", "options.aspx", Unreachable);
        Assert.Contains("refused", unreachable);
        Assert.DoesNotContain("<table", unreachable);
        // A site with no proxy.xml shows a message that names the file, in place of the table.
        string noProxyFile = Render("tests/site-without-proxy", "options.aspx", WeatherService);
        Assert.Contains("proxy.xml", noProxyFile);
        Assert.DoesNotContain("<table", noProxyFile);
    }

    [Fact]
    public void ToolPane_ShowsThirdToolPartFirst()
    {
        string html = Render("example/site", "default.aspx", WeatherService);
        int copyright = html.IndexOf(">Copyright © 2004-2011</a>");
        int group = html.IndexOf(">WelreTia development group</a>");
        int version = html.IndexOf(">Version 1.0</a>");
        int unregistered = html.IndexOf("<span style=\"color:Red;\">Unregistered</span>");
        Assert.True(html.IndexOf("</div>") < copyright && copyright < group && group < version && version < unregistered);
    }
}
