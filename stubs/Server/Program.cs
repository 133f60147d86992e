// Stand-in for the remote app server, which is not here: hosts KNmPsudoService at
// net.tcp://127.0.0.1:PORT/KNmPsudoWCF and runs until it is stopped.
using System;
using System.ServiceModel;
using System.Threading;
using KNmPsudoBD.ServiceReference;

namespace Server
{
    public static class Program
    {
        public static ServiceHost Start(int port)
        {
            var host = new ServiceHost(typeof(KNmPsudoService), new Uri("net.tcp://127.0.0.1:" + port + "/"));
            host.AddServiceEndpoint(typeof(IKNmPsudoWCF), new NetTcpBinding(SecurityMode.None), "KNmPsudoWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            var host = Start(int.Parse(args[0]));
            Console.WriteLine("Listening on " + host.BaseAddresses[0] + "KNmPsudoWCF");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
