/*
 * Checks that RecuperarRuta.VerRuta gives a settings path whose parent folder already exists and
 * is named Despacho.
 */
using System.IO;
using Despacho;
using Xunit;

namespace Despacho.Tests
{
    public class ArranqueTests
    {
        [Fact]
        public void LaRutaDeConfiguracionQuedaEnLaCarpetaDespacho()
        {
            string ruta = RecuperarRuta.VerRuta();
            Assert.True(Directory.Exists(Path.GetDirectoryName(ruta)));
            Assert.Equal("Despacho", Path.GetFileName(Path.GetDirectoryName(ruta)));
        }
    }
}
