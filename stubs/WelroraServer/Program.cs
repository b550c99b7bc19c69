// Stand-in for the Welrora web service: self-hosts IWelroraService with WCF on localhost, at the
// address the client's App.config names, until Enter is pressed or the process is ended.
using System;
using System.IO;
using System.ServiceModel;
using System.Threading;

namespace Welrora.Server
{
    public static class Program
    {
        /// <summary>
        /// The SOAP namespace of the client's WelroraServiceSoap proxy.
        /// </summary>
        public const string Ns = "http://tempuri.org/";

        public const string DefaultAddress = "http://localhost:8733/WelroraService";

        public static void Main(string[] args)
        {
            var address = args.Length > 0 ? args[0] : DefaultAddress;
            var privateKey = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerPrivateKey.bin"));

            var binding = new BasicHttpBinding { MaxReceivedMessageSize = 64 * 1024 * 1024 };
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;

            using (var host = new ServiceHost(new WelroraService(privateKey)))
            {
                host.AddServiceEndpoint(typeof(IWelroraService), binding, address);
                host.Open();
                Console.WriteLine("Welrora service stand-in listening at " + address);

                if (Console.IsInputRedirected)
                    Thread.Sleep(Timeout.Infinite);
                Console.ReadLine();
                host.Close();
            }
        }
    }
}
