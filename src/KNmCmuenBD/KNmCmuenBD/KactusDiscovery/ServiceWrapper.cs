namespace KactusDiscovery
{
    using System.ServiceModel;

    /// <summary>
    /// Connects to the Kactus application server that serves contract T over net.tcp at host:port.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string host, string port)
        {
            // The contract name minus its first letter gives the endpoint path, e.g. IKNmCmuenWCF
            // serves at KNmCmuenWCF.
            string name = typeof(T).Name.Substring(1);
            var factory = new ChannelFactory<T>(
                new NetTcpBinding(SecurityMode.Transport),
                new EndpointAddress(string.Format("net.tcp://{0}:{1}/{2}", host, port, name)));
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
