/*
 * Shows weather as a SharePoint web part. Its shared, editor-visible properties hold the settings.
 * On render, CreateChildControls loads proxy.xml from the SharePoint setup folder and loads the
 * user control from its virtual path. It copies every setting onto that control and, when
 * UseProxyFile is on, also copies the proxy host, port and credentials from the file's config
 * element. Any exception during that build leaves only a label with the encoded message.
 * GetToolParts puts a custom information tool part ahead of the standard editors.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;
using System.ComponentModel;
using Microsoft.SharePoint.Utilities;
using System.Xml;

namespace WeatherWebPart.GoogleWeather
{
    [ToolboxItemAttribute(false)]
    public class GoogleWeather : Microsoft.SharePoint.WebPartPages.WebPart
    {
        /// <summary>
        /// Page.LoadControl resolves this virtual path; the ascx must inherit
        /// GoogleWeatherUserControl, or the cast after loading throws into the catch.
        /// </summary>
        private const string _ascxPath =
            @"~/_CONTROLTEMPLATES/WeatherWebPart/GoogleWeather/GoogleWeatherUserControl.ascx";
        /// <summary>
        /// GetGenericSetupPath returns the setup root, and this path is joined straight after it,
        /// so the path supplies its own leading separator.
        /// </summary>
        const string xmlPath = "/TEMPLATE/CONTROLTEMPLATES/WeatherWebPart/GoogleWeather/";

        string mLocation;
        /// <summary>
        /// Shared storage and personalization keep one value for every user. The user control
        /// splits the text on semicolons, so "Paris;London" produces two rows.
        /// </summary>
        [WebBrowsable(true),
        Browsable(true),
        WebDisplayName("Weather locations"),
        Category("GoogleWeather properties"),
        DefaultValue(""),
        WebPartStorage(Storage.Shared),FriendlyName("Location"),
        Description("Location"),Personalizable(PersonalizationScope.Shared)]
        public string Location
        {
            get { return mLocation; }
            set { mLocation = value; }
        }

        /// <summary>
        /// The field initializers here and on mUseCelsius match the DefaultValue attributes.
        /// DefaultValue assigns nothing itself, so changing one without the other makes the
        /// editor's default and the real starting value differ.
        /// </summary>
        string mLanguage="en";
        /// <summary>
        /// The user control appends this unencoded as the hl query parameter of the request URL.
        /// </summary>
        [WebBrowsable(true),
        Browsable(true),
        WebDisplayName("Language code"),
        Category("GoogleWeather properties"),
        DefaultValue("en"),
        WebPartStorage(Storage.Shared),FriendlyName("Language"),
        Description("Language"),Personalizable(PersonalizationScope.Shared)]
        public string Language
        {
            get { return mLanguage; }
            set { mLanguage = value; }
        }

        bool mShowImage;
        [WebBrowsable(true),
        Browsable(true),
        WebDisplayName("Show weather images"),
        Category("GoogleWeather properties"),
        DefaultValue(false),
        WebPartStorage(Storage.Shared),FriendlyName("ShowImage"),
        Description("ShowImage"),Personalizable(PersonalizationScope.Shared)]
        public bool ShowImage
        {
            get { return mShowImage; }
            set { mShowImage = value; }
        }

        bool mUseCelsius=true;
        [WebBrowsable(true),
        Browsable(true),
        WebDisplayName("Use celsius"),
        Category("GoogleWeather properties"),
        DefaultValue(true),
        WebPartStorage(Storage.Shared),FriendlyName("UseCelsius"),
        Description("UseCelsius"),Personalizable(PersonalizationScope.Shared)]
        public bool UseCelsius
        {
            get { return mUseCelsius; }
            set { mUseCelsius = value; }
        }

        bool mShowHumidity;
        [WebBrowsable(true),
        Browsable(true),
        WebDisplayName("Show humidity condition"),
        Category("GoogleWeather properties"),
        DefaultValue(false),
        WebPartStorage(Storage.Shared),FriendlyName("ShowHumidity"),
        Description("ShowHumidity"),Personalizable(PersonalizationScope.Shared)]
        public bool ShowHumidity
        {
            get { return mShowHumidity; }
            set { mShowHumidity = value; }
        }

        bool mShowWind;
        [WebBrowsable(true),
        Browsable(true),
        WebDisplayName("Show wind condition"),
        Category("GoogleWeather properties"),
        DefaultValue(false),
        WebPartStorage(Storage.Shared),FriendlyName("ShowWind"),
        Description("ShowWind"),Personalizable(PersonalizationScope.Shared)]
        public bool ShowWind
        {
            get { return mShowWind; }
            set { mShowWind = value; }
        }

        string mLicenseKey;

        bool mUseProxyFile;
        /// <summary>
        /// When true, the proxy values from proxy.xml are copied to the user control. When false,
        /// the file is still loaded but its values are not used.
        /// </summary>
        [WebBrowsable(true),
        Browsable(true),
        WebDisplayName("Use proxy.xml file"),
        Category("GoogleWeather properties"),
        DefaultValue(false),
        WebPartStorage(Storage.Shared),FriendlyName("UserProxyFile"),
        Description("UserProxyFile"),Personalizable(PersonalizationScope.Shared)]
        public bool UseProxyFile
        {
            get { return mUseProxyFile; }
            set { mUseProxyFile = value; }
        }
       
        /// <summary>
        /// Kept on the instance and reused between calls; Load replaces any earlier content.
        /// </summary>
        XmlDocument mProxyFile;
        private void ReadProxySettings()
        {
            if (mProxyFile==null)
                mProxyFile=new XmlDocument();
            string filePath = SPUtility.GetGenericSetupPath(@"") +xmlPath+ @"proxy.xml";
            // Load throws if the file is missing or is not well-formed XML. The caller runs this
            // before checking UseProxyFile, so such an error reaches its catch even when the proxy
            // is off.
            mProxyFile.Load(filePath);
        }

        protected override void CreateChildControls()
        {
            try
            {
                ReadProxySettings();
                GoogleWeatherUserControl wct =
                           (GoogleWeatherUserControl)Page.LoadControl(_ascxPath);
                // Every setting is copied before the control is added to the tree, where it reads
                // them while building its own children.
                wct.Location = Location;
                wct.Language = Language;
                wct.ShowImage = ShowImage;
                wct.UseCelsius = UseCelsius;
                wct.ShowHumidity = ShowHumidity;
                wct.ShowWind = ShowWind;
                wct.UseProxyFile = UseProxyFile;
                if (wct.UseProxyFile)
                {
                    // The root element must be named config. Otherwise proxyNode is null and the
                    // lines below throw into the catch, as they also do for any missing attribute.
                    XmlNode proxyNode = mProxyFile.SelectSingleNode("/config");

                    wct.WebProxyAddress=proxyNode.Attributes["webProxyAddress"].Value;
                    // An empty port becomes 0. Otherwise the text must be a decimal integer, e.g.
                    // "8080" gives 8080, while "80a" throws FormatException into the catch.
                    wct.WebProxyPort=proxyNode.Attributes["webProxyPort"].Value == "" ? 0 :
                    System.Convert.ToInt32(proxyNode.Attributes["webProxyPort"].Value);
                    wct.UserNameForProxy = proxyNode.Attributes["userNameForProxy"].Value;
                    wct.UserPasswordForProxy=proxyNode.Attributes["userPasswordForProxy"].Value;
                    wct.UserNameDomainForProxy=proxyNode.Attributes["userNameDomainForProxy"].Value;
               
                }
                this.Controls.Add(wct);

                
            }
            catch (Exception ex)
            {
                // The label becomes the only child, so a failed build shows the error text and no
                // weather.
                Label l = new Label();
                l.Text = HttpUtility.HtmlEncode(ex.Message);
                this.Controls.Add(l);
            }
        }
        /// <summary>
        /// The editor pane lists tool parts in array order: the information part, then the standard
        /// web part settings, then the custom-property part, which lists this class's WebBrowsable
        /// properties.
        /// </summary>
        public override ToolPart[] GetToolParts()
        {
            ToolPart[] toolParts = new ToolPart[3];
            WebPartToolPart webPartToolPart = new WebPartToolPart();
            CustomPropertyToolPart customPropertyToolPart = new CustomPropertyToolPart();
            ThirdToolPart thirdToolPart = new ThirdToolPart(this);
            toolParts[0] = thirdToolPart;

            toolParts[1] = webPartToolPart;
            toolParts[2] = customPropertyToolPart;
            return toolParts;
        }
        /// <summary>
        /// Gives the same text on every call, whatever the properties hold.
        /// </summary>
        public string CheckRegistration()
        {
            return "Wrong license key";
        }

    }
}
