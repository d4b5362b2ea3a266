// Stand-in for SharePoint's Microsoft.SharePoint.Utilities: only what the web part calls.
using System.Web;

namespace Microsoft.SharePoint.Utilities
{
    public static class SPUtility
    {
        // SharePoint's root folder on disk; here the folder of the web application that hosts the page.
        public static string GetGenericSetupPath(string subPath)
        {
            return HttpRuntime.AppDomainAppPath.TrimEnd('/') + subPath;
        }
    }
}
