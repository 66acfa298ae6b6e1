using System;
using System.IO;
using ServidorDespacho;
using Xunit;

namespace Despacho.Tests
{
    // Usage: [Collection("Servidor")] on a test class (ctor parameter ServidorFixture to reach RutaDatos/Carpeta) hosts the
    // server stand-in at tcp://localhost:18085/ControladorDespachoNuevo and the web API stand-in at http://localhost:18086/,
    // on a temp copy of the seed; the current directory (C:/... folders) and XDG_DATA_HOME (settings file) point into that temp folder.
    public class ServidorFixture : IDisposable
    {
        public string Carpeta { get; private set; }
        public string RutaDatos { get; private set; }
        private readonly Anfitrion anfitrion;
        private readonly string directorioAnterior = Environment.CurrentDirectory;

        public ServidorFixture()
        {
            Carpeta = Path.Combine(Path.GetTempPath(), "despacho-servidor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Carpeta);
            RutaDatos = Path.Combine(Carpeta, "DatosDespacho.xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DatosDespacho.xml"), RutaDatos);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Carpeta, "datos-usuario"));
            Environment.CurrentDirectory = Carpeta;
            anfitrion = new Anfitrion(RutaDatos, 18085, "http://localhost:18086/");
        }

        public void Dispose()
        {
            anfitrion.Dispose();
            Environment.CurrentDirectory = directorioAnterior;
            try { Directory.Delete(Carpeta, true); } catch (Exception) { }
        }
    }

    [CollectionDefinition("Servidor")]
    public class ServidorColeccion : ICollectionFixture<ServidorFixture>
    {
    }
}
