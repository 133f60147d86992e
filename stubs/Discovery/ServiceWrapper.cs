// Replacement for the discovery wrapper that KNmPsudo.Set_Appserver calls: a WCF client channel of
// T over net.tcp without security, at the service serviceName under the base address baseAddress.
using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(String baseAddress, String serviceName)
        {
            var address = new EndpointAddress(new Uri(new Uri(baseAddress), serviceName));
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
