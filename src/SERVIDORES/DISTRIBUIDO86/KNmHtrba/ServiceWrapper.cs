/*
 * Opens a WCF client channel for contract T over net.tcp with transport security, at the given
 * host and port and a path taken from T's name.
 */
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string servidor, string puerto)
        {
            // The first character is dropped, so IKNmHtrbaWCF gives the path KNmHtrbaWCF.
            string servicio = typeof(T).Name.Substring(1);
            ChannelFactory<T> fabrica = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), new EndpointAddress("net.tcp://" + servidor + ":" + puerto + "/" + servicio));
            Channel = fabrica.CreateChannel();
        }
    }
}
