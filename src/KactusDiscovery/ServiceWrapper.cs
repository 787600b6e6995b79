namespace KactusDiscovery
{
    using System.ServiceModel;

    // Opens the channel to a service published over net.tcp on the application server.
    public class ServiceWrapper<T>
    {
        // valueA: the application server's host:port; valueB: the name the service is published under.
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport),
                new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
