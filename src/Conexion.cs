using System;
using System.Configuration;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using BibliotecaDespacho;

namespace Despacho
{
    public class Conexion
    {
        private static readonly object bloqueo = new object();

        /// <summary>
        /// The proxy of the dispatch server named by the setting urlServidorDespacho. Creating it does
        /// not contact the server, and a failure gives null.
        /// </summary>
        public ControladorDespachoNuevo ConexionesDespachoDinamicoGIT()
        {
            try
            {
                lock (bloqueo)
                {
                    if (ChannelServices.GetChannel("ConexionDespacho") == null)
                        ChannelServices.RegisterChannel(new TcpClientChannel("ConexionDespacho", null), false);
                }
                return (ControladorDespachoNuevo)Activator.GetObject(typeof(ControladorDespachoNuevo), ConfigurationManager.AppSettings["urlServidorDespacho"]);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Whether the server behind ctrl answers; false for null or any failure.
        /// </summary>
        public bool ExisteConexion(ControladorDespachoNuevo ctrl)
        {
            if (ctrl == null)
                return false;
            try
            {
                ctrl.GetLifetimeService();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
