// The example's host, doing SharePoint's part and no more: it hosts ASP.NET on a site folder
// (example/site unless another is given) and prints the HTML of one of its pages.
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace ExampleHost
{
    // Writes the page's bytes to the standard output as they are, whatever the locale's encoding.
    class PageRequest : SimpleWorkerRequest
    {
        readonly Stream mOutput = Console.OpenStandardOutput();

        public PageRequest(string page) : base(page, "", Console.Out) { }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            mOutput.Write(data, 0, length);
        }
    }

    /// <summary>
    /// CreateApplicationHost builds this object inside the new ASP.NET AppDomain and hands back a
    /// proxy to it, which needs MarshalByRefObject.
    /// </summary>
    public class Host : MarshalByRefObject
    {
        public void Render(string page)
        {
            HttpRuntime.ProcessRequest(new PageRequest(page));
        }

        static void Main(string[] args)
        {
            // Arguments are the page, then the site. The default site is the parent of the exe's
            // folder, which is the site when the exe sits in its bin.
            string site = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..");
            Host host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", Path.GetFullPath(site));
            host.Render(args.Length > 0 ? args[0] : "default.aspx");
        }
    }
}
