namespace KactusDiscovery
{
    using System.ServiceModel;

    /// <summary>
    /// Connects to the Kactus application server that serves contract T over net.tcp:
    /// valueA is the server's host name, valueB its TCP port.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            string name = typeof(T).Name.Substring(1);
            var factory = new ChannelFactory<T>(
                new NetTcpBinding(SecurityMode.Transport),
                new EndpointAddress(string.Format("net.tcp://{0}:{1}/{2}", valueA, valueB, name)));
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
