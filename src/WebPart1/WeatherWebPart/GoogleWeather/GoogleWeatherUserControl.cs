/*
 * Fetches and renders current weather for one or more locations. The hosting web part sets the
 * public properties first. CreateChildControls then splits Location on semicolons and downloads
 * one XML reply per entry through a WebClient, using a proxy with credentials when UseProxyFile is
 * set. It pairs each reply with the text that requested it and hands the list to GetTableView,
 * which parses each one with WeatherXMLParser and emits one table row per location. A download or
 * XML load error for any location stops the whole render and leaves only the error text; a parse
 * error affects just that location's row.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml;
using System.Net.NetworkInformation;
using Microsoft.SharePoint;
using System.IO;
using System.Xml.XPath;
using Microsoft.SharePoint.Utilities;



namespace WeatherWebPart.GoogleWeather
{
    public class GoogleWeatherUserControl : UserControl
    {
        string mLocation;
        string mLanguage;
        bool mShowImage;
        bool mUseCelsius;
        bool mShowHumidity;
        bool mShowWind;

        /// <summary>
        /// CreateChildControls reads the proxy fields below only when mUseProxyFile is true.
        /// </summary>
        bool mUseProxyFile;
        string mWebProxyAddress;
        int mWebProxyPort;
        string mUserNameForProxy;
        string mUserPasswordForProxy;
        string mUserNameDomainForProxy;

        public string Location
        {
            get { return mLocation; }
            set { mLocation = value; }
        }
        public string Language
        {
            get { return mLanguage; }
            set { mLanguage = value; }
        }
        public bool ShowImage
        {
            get { return mShowImage; }
            set { mShowImage = value; }
        }
        public bool UseCelsius
        {
            get { return mUseCelsius; }
            set { mUseCelsius = value; }
        }

        public bool ShowHumidity
        {
            get { return mShowHumidity; }
            set { mShowHumidity = value; }
        }

        public bool ShowWind
        {
            get { return mShowWind; }
            set { mShowWind = value; }
        }
        public bool UseProxyFile
        {
            get { return mUseProxyFile; }
            set { mUseProxyFile = value; }
        }
        public string WebProxyAddress
        {
            get { return mWebProxyAddress; }
            set { mWebProxyAddress = value; }
        }
        /// <summary>
        /// The web part passes 0 here when the port attribute in proxy.xml is empty.
        /// </summary>
        public int WebProxyPort
        {
            get { return mWebProxyPort; }
            set { mWebProxyPort = value; }
        }
        public string UserNameForProxy
        {
            get { return mUserNameForProxy; }
            set { mUserNameForProxy = value; }
        }
        public string UserPasswordForProxy
        {
            get { return mUserPasswordForProxy; }
            set { mUserPasswordForProxy = value; }
        }
        public string UserNameDomainForProxy
        {
            get { return mUserNameDomainForProxy; }
            set { mUserNameDomainForProxy = value; }
        }
        /// <summary>
        /// Example: location "New York" with Language "en" gives
        /// ...?weather=New+York&amp;oe=utf-8&amp;hl=en. Only the location is URL-encoded; Language
        /// is appended as is.
        /// </summary>
        string ConstructURL(string location)
        {
            return "http://www.google.com/ig/api?weather=" +
                HttpUtility.UrlEncode(location) + "&oe=utf-8&hl=" + Language;
        }

        /// <summary>
        /// Appends a 7-pixel red notice after whatever children already exist, which here means
        /// after the table.
        /// </summary>
        void AddRegControls(WebClient webClient)
        {
            Label l = new Label();
            l.ForeColor = System.Drawing.Color.Red;
            l.Font.Size = new FontUnit(Unit.Pixel(7));
            l.Text = "Unregistered version";
            this.Controls.Add(l);
        }



        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            try
            {
                WebClient wClient = new WebClient();
                if (UseProxyFile)
                {
                    // The address and port form the proxy endpoint, and the three strings build
                    // the credentials attached to it.
                    WebProxy proxy = new WebProxy(WebProxyAddress, WebProxyPort);
                    proxy.Credentials = 
                        new NetworkCredential(UserNameForProxy,UserPasswordForProxy,UserNameDomainForProxy);
                    wClient.Proxy = proxy;
                }
                // A null or empty Location renders nothing, not even the notice.
                if (!String.IsNullOrEmpty(Location))
                {
                    // Split drops empty entries but keeps spaces. "Paris;;London; " yields
                    // "Paris", "London" and " ", and the last one is still requested.
                    string[] locations = Location.Split(new char[] { ';' },StringSplitOptions.RemoveEmptyEntries );
                    List<WeatherXMLDocument> aDocs = new List<WeatherXMLDocument>();
                    foreach (string loc in locations)
                    {
                        wClient.Encoding = System.Text.Encoding.GetEncoding("utf-8");
                        // Downloads run one after another on the same WebClient. A WebException
                        // here leaves the loop, so no table is added and the catch shows the
                        // message.
                        MemoryStream ms = new MemoryStream(wClient.DownloadData(this.ConstructURL(loc)));
                        XmlTextReader xReader = new XmlTextReader(ms);
                        // With no resolver, the reader does not fetch external DTDs or entities
                        // that the reply refers to.
                        xReader.XmlResolver = null;
                        WeatherXMLDocument xDoc = new WeatherXMLDocument();
                        xDoc.Xml.Load(xReader);
                        // The requested text is kept so that a row can still name the location
                        // when its reply cannot be parsed.
                        xDoc.Location = loc;
                        aDocs.Add(xDoc);
                    }
                    // The table is added only after every download and load has succeeded.
                    this.Controls.Add(GetTableView(aDocs));
                    AddRegControls(wClient);
                }
            }
            catch (Exception ex)
            {
                Label l = new Label();
                l.Text = HttpUtility.HtmlEncode(ex.Message);
                this.Controls.Add(l);
            }
        }
        protected HtmlTable GetTableView(List<WeatherXMLDocument> documents)
        {
            HtmlTable tbl = new HtmlTable();
            HtmlTableRow tr = new HtmlTableRow();
            HtmlTableCell tdl = new HtmlTableCell();
            Label l = new Label();
            l.Text = "Название";
            tdl.Controls.Add(l);
            tr.Controls.Add(tdl);
            tdl = new HtmlTableCell();
            l = new Label();
            l.Text = "Погода";
            tdl.Controls.Add(l);
            tr.Controls.Add(tdl);

            // Each document gets its own row and its own try, so one bad reply does not stop the
            // others.
            foreach (WeatherXMLDocument doc in documents)
            {
                tr = new HtmlTableRow(); 
                tdl = new HtmlTableCell(); 
                try
                {
                    // The constructor throws WeatherException when any expected node is missing or
                    // repeated, which sends this row to the catch.
                    WeatherXMLParser parser = new WeatherXMLParser(doc.Xml);
                    l = new Label();
                    l.Text = HttpUtility.HtmlEncode(parser.GetLocation());
                    l.Font.Size = new FontUnit(Unit.Pixel(9));
                    tdl.Controls.Add(l);
                    tr.Controls.Add(tdl);
                    tdl = new HtmlTableCell();
                    l = new Label();
                    if (UseCelsius)
                    {
                        // A reading of "12" shows "+12 C", and "-3" shows "-3 C".
                        l.Text = HttpUtility.HtmlEncode(parser.GetCurrTempC())+" C";
                    }
                    else
                    {
                        l.Text = HttpUtility.HtmlEncode(parser.GetCurrTempF())+" F";
                    }
                    tdl.Controls.Add(l);
                    tr.Controls.Add(tdl);
                    if (ShowImage)
                    {
                        System.Web.UI.WebControls.Image img = new Image();
                        // The parser has already rewritten this URL to point at the site's local
                        // copy of the icon.
                        img.ImageUrl = parser.GetImageUrl();
                        tdl = new HtmlTableCell();
                        tr.Controls.Add(tdl);
                        tdl.Controls.Add(img);
                    }
                    if (ShowHumidity)
                    {
                        l = new Label();
                        l.Text = HttpUtility.HtmlEncode(parser.GetHumidity());
                        tdl = new HtmlTableCell();
                        tr.Controls.Add(tdl);
                        tdl.Controls.Add(l);
                    }
                    if (ShowWind)
                    {
                        l = new Label();
                        l.Text = HttpUtility.HtmlEncode(parser.GetWindInfo());
                        tdl = new HtmlTableCell();
                        tr.Controls.Add(tdl);
                        tdl.Controls.Add(l);
                    }
                }
                catch (Exception)
                { 
                    // Cells added before the failure stay in the row, and the row then gets the
                    // location as typed followed by "..not found".
                    l = new Label();
                    l.Text = HttpUtility.HtmlEncode(doc.Location)+"..not found";
                    tdl.Controls.Add(l);
                    tr.Controls.Add(tdl);
                }
                tbl.Controls.Add(tr);
            }
            return tbl;
        }
    }
}
