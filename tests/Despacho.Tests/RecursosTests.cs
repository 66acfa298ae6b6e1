using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Despacho;
using Xunit;

namespace Despacho.Tests
{
    public class RecursosTests
    {
        [Fact]
        public void TextoImagenYDisenoSeLeenDeLosRecursos()
        {
            ResourceManager textos = new ResourceManager("Despacho.Resources.Resources", typeof(frmHorarios).Assembly);
            Assert.Equal("Atención", textos.GetString("cartelAtencion"));

            using (frmHorarios form = new frmHorarios(1, "1", "es-ES"))
            {
                Button btnSalir = (Button)form.Controls.Find("btnSalir", true)[0];
                Assert.Equal("Horarios", form.Text);
                Assert.Equal("Salir", btnSalir.Text);
                // The layout comes from frmHorarios.resx (Mono then scales it to its font).
                Point enResx = (Point)new System.ComponentModel.ComponentResourceManager(typeof(frmHorarios)).GetObject("btnSalir.Location");
                Assert.Equal(new Point(532, 16), enResx);
                Assert.True(btnSalir.Location.X >= enResx.X && btnSalir.Location.Y >= enResx.Y);
                Assert.Equal(new Size(24, 24), btnSalir.Image.Size);
            }
        }
    }
}
