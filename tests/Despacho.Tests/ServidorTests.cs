using System;
using BibliotecaDespacho;
using Xunit;

namespace Despacho.Tests
{
    [Collection("Servidor")]
    public class ServidorTests
    {
        [Fact]
        public void LaLicenciaSiempreSeNiega()
        {
            Conexion conexion = new Conexion();
            ControladorDespachoNuevo ctrl = conexion.ConexionesDespachoDinamicoGIT();
            Assert.True(conexion.ExisteConexion(ctrl));
            Assert.False(ctrl.ValidarUsuarioAplicacionDespacho(1, "Despacho", 1, 1));
        }
    }
}
