// STAND-IN: hosts the dispatch server stand-in (BibliotecaDespacho.ControladorDespachoNuevo) over a Remoting
// TcpChannel on this machine and starts the web API stand-in (ApiWeb). Used by Program and by the tests.
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using BibliotecaDespacho;

namespace ServidorDespacho
{
    public class Anfitrion : IDisposable
    {
        public ControladorDespachoNuevo Controlador { get; private set; }
        private TcpChannel canal;
        private ApiWeb api;

        /// <summary>
        /// Publishes the controller on data file rutaDatos as tcp://localhost:puerto/ControladorDespachoNuevo
        /// and the web API on prefijoWeb (e.g. "http://localhost:8086/").
        /// </summary>
        public Anfitrion(string rutaDatos, int puerto, string prefijoWeb)
        {
            Controlador = new ControladorDespachoNuevo(rutaDatos);
            IDictionary propiedades = new Hashtable();
            propiedades["port"] = puerto;
            propiedades["name"] = "tcp";
            canal = new TcpChannel(propiedades, null, new BinaryServerFormatterSinkProvider { TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full });
            ChannelServices.RegisterChannel(canal, false);
            RemotingServices.Marshal(Controlador, "ControladorDespachoNuevo");
            api = new ApiWeb(rutaDatos, prefijoWeb);
        }

        public void Dispose()
        {
            api.Detener();
            RemotingServices.Disconnect(Controlador);
            ChannelServices.UnregisterChannel(canal);
        }
    }
}
