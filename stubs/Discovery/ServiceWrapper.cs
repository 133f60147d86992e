// Replacement for the discovery wrapper that KNmPsudo.Set_Appserver calls: a WCF client channel of
// T over net.tcp without security, at the service valueB under the base address valueA.
using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(String valueA, String valueB)
        {
            var address = new EndpointAddress(new Uri(new Uri(valueA), valueB));
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
