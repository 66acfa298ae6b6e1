// STAND-IN: console host of the dispatch server stand-in and the web API stand-in (settings in App.config).
using System;
using System.Configuration;
using System.IO;
using System.Threading;

namespace ServidorDespacho
{
    class Program
    {
        static void Main()
        {
            string carpeta = AppDomain.CurrentDomain.BaseDirectory;
            string rutaDatos = Path.Combine(carpeta, ConfigurationManager.AppSettings["archivoDatos"]);
            int puerto = int.Parse(ConfigurationManager.AppSettings["puertoServidorDespacho"]);
            string prefijoWeb = ConfigurationManager.AppSettings["prefijoApiWeb"];
            if (!File.Exists(rutaDatos))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(rutaDatos));
                File.Copy(Path.Combine(carpeta, "DatosDespacho.xml"), rutaDatos);
            }
            using (new Anfitrion(rutaDatos, puerto, prefijoWeb))
            {
                Console.WriteLine("Servidor de despacho listo: tcp://localhost:" + puerto + "/ControladorDespachoNuevo, " + prefijoWeb + ", datos " + rutaDatos);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
