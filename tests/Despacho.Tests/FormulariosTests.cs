/*
 * Drives the settings dialog, the offline views list, the T88 ticket preview and the speed test as
 * a user would, filling controls and clicking buttons found by name. Dialog tests do their work in
 * a Shown handler, because ShowDialog blocks until the dialog closes; the settings file is then
 * read back to see what was or was not written. The offline views test builds the
 * semicolon-separated cache files the list reads, opens a dispatch screen from it and finds that
 * window among the open forms. The speed test that needs a server sits in its own class in the
 * Servidor collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Despacho;
using Xunit;

namespace Despacho.Tests
{
    /// <summary>
    /// Each test gets its own settings folder (XDG_DATA_HOME) and working folder, where the
    /// offline files live under C:/DespachoDesconectado/.
    /// </summary>
    public class FormulariosTests : EnCarpetaPropia
    {
        /// <summary>
        /// Searches nested controls too; a missing name throws IndexOutOfRangeException.
        /// </summary>
        private static T Control<T>(Form form, string nombre) where T : Control
        {
            return (T)form.Controls.Find(nombre, true)[0];
        }

        private static void EscribirConfiguracion()
        {
            // Company 7, group 1, user 123, Spanish and five dispatch minutes, enough for the
            // forms below to start.
            File.WriteAllText(RecuperarRuta.VerRuta(), "<ConfiguracionDespacho><codigoEmpresa>7</codigoEmpresa><codigoGrupo>1</codigoGrupo>" +
                "<usuario>123</usuario><idioma>es-ES</idioma><nombreImpresora>EPSON T88 USB</nombreImpresora><minutosDespacho>5</minutosDespacho></ConfiguracionDespacho>");
        }

        [Fact]
        public void LaPrimeraEjecucionEscribeLaConfiguracionQueLeeElArranque()
        {
            frmConfiguracionDespacho conf = new frmConfiguracionDespacho();
            // ShowDialog runs a modal loop, so this handler fills the open dialog and then closes
            // it with Accept.
            conf.Shown += (s, e) =>
            {
                Control<TextBox>(conf, "txtCodigoEmpresa").Text = "7";
                Control<TextBox>(conf, "txtCodigoGrupo").Text = "3";
                Control<TextBox>(conf, "txtUsuario").Text = "123";
                Control<ComboBox>(conf, "cboIdioma").SelectedItem = "en-US";
                Control<TextBox>(conf, "txtNombreImpresora").Text = "EPSON T88 USB";
                Control<Button>(conf, "btnAceptar").PerformClick();
            };
            Assert.Equal(DialogResult.OK, conf.ShowDialog());

            // Read as frmPrincipal_Load and the dispatch screens read it.
            XmlDocument doc = new XmlDocument();
            doc.Load(RecuperarRuta.VerRuta());
            Assert.Equal(7, Int32.Parse(doc.GetElementsByTagName("codigoEmpresa")[0].InnerText));
            Assert.Equal("3", doc.GetElementsByTagName("codigoGrupo")[0].InnerText);
            Assert.Equal("123", doc.GetElementsByTagName("usuario")[0].InnerText);
            Assert.Equal("en-US", doc.GetElementsByTagName("idioma")[0].InnerText);
            Assert.Equal("EPSON T88 USB", doc.GetElementsByTagName("nombreImpresora")[0].InnerText);
            // The minutes, ticket and screen values are never typed in; the dialog itself must
            // write 5, true and false for them.
            Assert.Equal(5, Int32.Parse(doc.GetElementsByTagName("minutosDespacho")[0].InnerText));
            // FirstChild.Value reads the text node directly, so an empty element would throw here
            // instead of comparing as empty.
            Assert.Equal("true", doc.SelectNodes("//imprimirTicket")[0].FirstChild.Value);
            Assert.Equal("false", doc.SelectNodes("//mostrarPantalla")[0].FirstChild.Value);
        }

        [Fact]
        public void CancelarLaConfiguracionNoEscribeNada()
        {
            frmConfiguracionDespacho conf = new frmConfiguracionDespacho();
            conf.Shown += (s, e) => Control<Button>(conf, "btnCancelar").PerformClick();
            Assert.Equal(DialogResult.Cancel, conf.ShowDialog());
            // Cancel must leave no settings file at all, not even an empty one.
            Assert.False(File.Exists(RecuperarRuta.VerRuta()));
        }

        [Fact]
        public void UnCodigoNoNumericoNoSeAceptaNiSeEscribe()
        {
            frmConfiguracionDespacho conf = new frmConfiguracionDespacho();
            // Created before the dialog so the rejection message for the bad code is closed while
            // the modal loop runs, and disposed only after the loop ends.
            Mensajes cerrarMensajes = new Mensajes();
            conf.Shown += (s, e) =>
            {
                Control<TextBox>(conf, "txtCodigoEmpresa").Text = "siete";
                Control<TextBox>(conf, "txtCodigoGrupo").Text = "3";
                Control<TextBox>(conf, "txtUsuario").Text = "123";
                Control<Button>(conf, "btnAceptar").PerformClick();
                // A rejected code keeps the dialog open, so Cancel is still needed to end
                // ShowDialog.
                Assert.True(conf.Visible);
                Control<Button>(conf, "btnCancelar").PerformClick();
            };
            Assert.Equal(DialogResult.Cancel, conf.ShowDialog());
            cerrarMensajes.Dispose();
            Assert.False(File.Exists(RecuperarRuta.VerRuta()));
        }

        [Fact]
        public void LasVistasDesconectadasListanLaVistaYAbrenElDespacho()
        {
            EscribirConfiguracion();
            string raiz = "C:/DespachoDesconectado/";
            Directory.CreateDirectory(raiz + "Lineas");
            Directory.CreateDirectory(raiz + "Vistas/Vista5");
            // Each cache file is semicolon-separated, with a header row naming its columns.
            File.WriteAllText(raiz + "Lineas/Lineas.txt", "descripcionLinea;codigoLinea;codigoLineaGenerada\nLinea 10;1;101\n");
            File.WriteAllText(raiz + "Lineas/Horarios.txt", "descripcion;codigoHorario;codigoLinea;codigoHorarioGenerado\nHabil;2;1;202\n");
            // View 5, of schedule 2, is active; its folder Vista5 holds the flags and distribution
            // types written below.
            File.WriteAllText(raiz + "Vistas/Vistas.txt", "codigoVistaEscritorio;descripcionVistaEscritorio;codigoPuntoDePasoGeneradoIda;abreviaturaPuntoDePasoIda;" +
                "descripcionPuntoDePasoIda;codigoHorario;descripcionHorario;isInactivo;codigoPuntoDePasoGeneradoVuelta;abreviaturaPuntoDePasoVuelta\n" +
                "5;Vista Centro;30;PZA;Plaza;2;Habil;false;31;TER\n");
            File.WriteAllText(raiz + "Vistas/Vista5/BandeIda.txt", "abreviaturaBandera\nIDA A\nIDA B\n");
            File.WriteAllText(raiz + "Vistas/Vista5/BandeReg.txt", "abreviaturaBandera\nREG A\n");
            File.WriteAllText(raiz + "Vistas/Vista5/TiDisHoI.txt", "descripcionTipoDistribucion\nHabil\n");
            File.WriteAllText(raiz + "Vistas/Vista5/TiDisHoR.txt", "descripcionTipoDistribucion\nHabil\n");

            frmVistasDesconectado vistas = new frmVistasDesconectado();
            vistas.Show();
            DataGridView grilla = Control<DataGridView>(vistas, "dgvVistas");
            Assert.Equal(1, grilla.Rows.Count);
            Assert.Equal("Vista Centro", grilla.Rows[0].Cells["descripcionVista"].Value);
            // The two outbound flags of BandeIda.txt are joined with a comma in a single cell.
            Assert.Equal("IDA A,IDA B", grilla.Rows[0].Cells["abreviaturaBanderasIda"].Value);

            // Without the server the dispatch screen's Load reports it in a message box.
            Mensajes cerrarMensajes = new Mensajes();
            // OnDoubleClick is protected, so it is reached by reflection to act as a double click
            // on the only row.
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grilla, new object[] { EventArgs.Empty });
            cerrarMensajes.Dispose();

            // Nothing returns the dispatch window, so it is found among the open forms by its
            // type.
            Form despacho = Mensajes.Abiertas().FirstOrDefault(f => f is frmDespachoPrincipal);
            Assert.NotNull(despacho);
            Assert.StartsWith("Vista Centro", despacho.Text);
            despacho.Close();
            vistas.Close();
        }

        [Fact]
        public void ElTicketT88MuestraCadaPuntoConSuHora()
        {
            EscribirConfiguracion();
            frmImpresionT88 ida = new frmImpresionT88(10, 10, "IDA CENTRO", "REG BARRIO", 12, "PEREZ",
                new List<string> { "08:00", "08:15" }, new List<string> { "09:00" },
                new List<string> { "TERMINAL", "PLAZA" }, new List<string> { "HOSPITAL" }, false, true, false);
            ida.Show();
            string texto = Control<Label>(ida, "lblTicket").Text;
            Assert.Contains("IDA CENTRO", texto);
            Assert.Contains("PEREZ", texto);
            // A stop and its time share a line, separated by spaces.
            Assert.Matches("PLAZA +08:15", texto);
            // The return flag heads its own block, and its stop follows, possibly on a later line.
            Assert.Matches("REG BARRIO(.|\n|\r)*HOSPITAL +09:00", texto);
            ida.Close();

            // A one-way trip passes "" and no return lists.
            frmImpresionT88 soloIda = new frmImpresionT88(10, 10, "IDA CENTRO", "", 12, "PEREZ",
                new List<string> { "08:00" }, null, new List<string> { "TERMINAL" }, null, false, true, false);
            soloIda.Show();
            // With an empty return flag and null lists, the ticket has no return section.
            Assert.DoesNotContain("Regreso", Control<Label>(soloIda, "lblTicket").Text);
            soloIda.Close();
        }

        [Fact]
        public void ElTestDeVelocidadSinServidorInformaQueNoHayConexion()
        {
            frmTestVelocidad test = new frmTestVelocidad();
            test.Show();
            Control<Button>(test, "btnIniciar").PerformClick();
            // The click runs synchronously, so the result label is already set when PerformClick
            // returns.
            Assert.Equal("No existe conexión con el servidor de despacho.", Control<Label>(test, "lblResultado").Text);
            test.Close();
        }
    }

    /// <summary>
    /// xUnit never runs tests of one collection in parallel, so this test and the other Servidor
    /// tests use the server one at a time.
    /// </summary>
    [Collection("Servidor")]
    public class TestVelocidadConServidorTests
    {
        [Fact]
        public void ElTestDeVelocidadConServidorMuestraLosTiempos()
        {
            frmTestVelocidad test = new frmTestVelocidad();
            test.Show();
            ((Button)test.Controls.Find("btnIniciar", true)[0]).PerformClick();
            // Five timed attempts are listed, and the average is a whole number of milliseconds.
            Assert.Equal(5, ((ListBox)test.Controls.Find("lstIntentos", true)[0]).Items.Count);
            Assert.Matches("^Tiempo promedio de respuesta: [0-9]+ ms$", ((Label)test.Controls.Find("lblResultado", true)[0]).Text);
            test.Close();
        }
    }
}
