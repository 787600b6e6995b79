namespace KactusDiscovery
{
    using System.ServiceModel;

    // Opens the channel to a service published over net.tcp on the application server.
    public class ServiceWrapper<T>
    {
        // serverAddress: the application server's host:port; serviceName: the name the service is published under.
        public ServiceWrapper(string serverAddress, string serviceName)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport),
                new EndpointAddress("net.tcp://" + serverAddress + "/" + serviceName));
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
