using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// A client for contract T, from the client endpoint configured under endpointConfigurationName,
    /// at remoteAddress.
    /// </summary>
    public class ServiceWrapper<T> : ClientBase<T> where T : class
    {
        public ServiceWrapper(string endpointConfigurationName, string remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public new T Channel
        {
            get { return base.Channel; }
        }
    }
}
