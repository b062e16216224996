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

        /// <param name="pStServidor">Servidor de aplicaciones, host:puerto</param>
        /// <param name="pStServicio">Nombre del servicio</param>
        public ServiceWrapper(string pStServidor, string pStServicio)
        {
            // The client and the test server both use Transport security on net.tcp; if one side
            // changes, the channel cannot connect.
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), new EndpointAddress("net.tcp://" + pStServidor + "/" + pStServicio));
            Channel = factory.CreateChannel();
        }
    }
}
