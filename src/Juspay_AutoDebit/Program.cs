/*
 * Serves Service1 as a web service at the configured baseAddress and keeps the process running.
 */
using System;
using System.Configuration;
using System.ServiceModel.Web;
using System.Threading;

namespace Juspay_AutoDebit
{
    public class Program
    {
        public static void Main()
        {
            WebServiceHost host = new WebServiceHost(typeof(Service1), new Uri(ConfigurationManager.AppSettings["baseAddress"]));
            host.Open();
            Console.WriteLine("Listening on " + ConfigurationManager.AppSettings["baseAddress"]);
            // Blocks the main thread forever so the host keeps serving; it is never closed.
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
