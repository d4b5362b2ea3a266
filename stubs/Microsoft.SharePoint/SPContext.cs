// Stand-in for SharePoint's Microsoft.SharePoint.SPContext: only what the web part calls.
using System;
using System.Web;

namespace Microsoft.SharePoint
{
    public class SPContext
    {
        public static SPContext Current
        {
            // Gives a new context on every call, even outside a request. SharePoint's Current
            // gives null when there is no HTTP context.
            get { return new SPContext(); }
        }

        public SPSite Site
        {
            get { return new SPSite(); }
        }
    }

    public class SPSite
    {
        // The URL of the current site, taken from the current request.
        public string Url
        {
            get
            {
                HttpRequest request = HttpContext.Current.Request;
                return request.Url.GetLeftPart(UriPartial.Authority) + request.ApplicationPath.TrimEnd('/');
            }
        }
    }
}
