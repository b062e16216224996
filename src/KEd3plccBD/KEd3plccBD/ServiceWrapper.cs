using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Abre el canal WCF hacia un servicio del servidor de aplicaciones Kactus.
    /// </summary>
    /// <typeparam name="T">Contrato del servicio</typeparam>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// Canal del servicio; es un IClientChannel.
        /// </summary>
        public T Channel { get; private set; }

        /// <param name="valueA">Servidor de aplicaciones, host:puerto</param>
        /// <param name="valueB">Nombre del servicio</param>
        public ServiceWrapper(string valueA, string valueB)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }
    }
}
