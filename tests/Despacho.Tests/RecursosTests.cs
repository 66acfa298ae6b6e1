/*
 * Checks that text, layout and images come from the compiled resources. It also checks that an
 * English UI culture, set before the main window is created, gives English menus and messages. The
 * culture is restored in a finally block so later tests keep theirs.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Despacho;
using Xunit;

namespace Despacho.Tests
{
    public class RecursosTests : EnCarpetaPropia
    {
        [Fact]
        public void TextoImagenYDisenoSeLeenDeLosRecursos()
        {
            // Same base name as the program's string table; cartelAtencion is read in the Spanish
            // text.
            ResourceManager textos = new ResourceManager("Despacho.Resources.Resources", typeof(frmHorarios).Assembly);
            Assert.Equal("Atención", textos.GetString("cartelAtencion"));

            using (frmHorarios form = new frmHorarios(1, "1", "es-ES"))
            {
                Button btnSalir = (Button)form.Controls.Find("btnSalir", true)[0];
                Assert.Equal("Horarios", form.Text);
                Assert.Equal("Salir", btnSalir.Text);
                // The layout comes from frmHorarios.resx (Mono then scales it to its font).
                Point enResx = (Point)new System.ComponentModel.ComponentResourceManager(typeof(frmHorarios)).GetObject("btnSalir.Location");
                // The designer position stored for btnSalir; scaling may only shift the button
                // right or down from it.
                Assert.Equal(new Point(532, 16), enResx);
                Assert.True(btnSalir.Location.X >= enResx.X && btnSalir.Location.Y >= enResx.Y);
                // The button image keeps its 24 by 24 size.
                Assert.Equal(new Size(24, 24), btnSalir.Image.Size);
            }
        }

        [Fact]
        public void ConIdiomaInglesElMenuYLosMensajesSalenEnIngles()
        {
            CultureInfo anterior = Thread.CurrentThread.CurrentUICulture;
            Principal.EscribirConfiguracion("<idioma>en-US</idioma>");
            // As Program.Main does for idioma en-US, before the main window is created.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            try
            {
                frmPrincipal principal = new frmPrincipal();
                Mensajes.Durante(principal.Show);
                MenuStrip menu = Principal.Campo<MenuStrip>(principal, "menuStrip1");
                // The whole top menu, in order, must come from the English resources.
                Assert.Equal(new[] { "Dispatch", "Call-ups", "Schedules", "Parameters", "Speed test", "About", "Exit" },
                    menu.Items.Cast<ToolStripItem>().Select(i => i.Text));

                // Offline, with no cached files: Dispatch offline says so, in English.
                List<string> mensajes = Mensajes.Durante(() => Principal.Invocar(principal, "despacharDesconectadoToolStripMenuItem_Click"));
                // With no cached offline files, the menu reports the missing data file instead of
                // opening a form.
                Assert.Contains("The local data file does not exist. Connect to download the data.", mensajes);
                principal.Dispose();
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = anterior;
            }
        }
    }
}
