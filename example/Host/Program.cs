// The example's host, doing SharePoint's part and no more: it hosts ASP.NET on a site folder
// (example/site unless another is given) and prints the HTML of one of its pages.
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace ExampleHost
{
    public class Host : MarshalByRefObject
    {
        public void Render(string page, TextWriter output)
        {
            HttpRuntime.ProcessRequest(new SimpleWorkerRequest(page, "", output));
        }

        static void Main(string[] args)
        {
            string site = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..");
            Host host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", Path.GetFullPath(site));
            TextWriter output = new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false));
            host.Render(args.Length > 0 ? args[0] : "default.aspx", output);
            output.Flush();
        }
    }
}
