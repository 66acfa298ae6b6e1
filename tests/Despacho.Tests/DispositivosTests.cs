using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace Despacho.Tests
{
    /// <summary>
    /// The program with what stands in for the devices this machine lacks: espeak-ng for the voices,
    /// the 3G link stand-in, and a CUPS queue of cups-pdf for the label printer (added by .ci/run).
    /// </summary>
    public class DispositivosTests : EnCarpetaPropia
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from a settings file
        /// with no voice, five dispatch minutes and audioDespacho 3.
        /// </summary>
        public DispositivosTests()
        {
            GuardarConfiguracion("Sin voz");
        }

        public override void Dispose()
        {
            // The announcement test points ESPEAK_NG at a script in its own folder; clearing it
            // keeps later tests in the same process from speaking through that script.
            Environment.SetEnvironmentVariable("ESPEAK_NG", null);
            base.Dispose();
        }

        /// <summary>
        /// Overwrites the whole settings file, so any element written by an earlier step is lost;
        /// only the voice varies.
        /// </summary>
        private static void GuardarConfiguracion(string voz)
        {
            File.WriteAllText(RecuperarRuta.VerRuta(), "<ConfiguracionDespacho><idioma>es-ES</idioma><minutosDespacho>5</minutosDespacho>" +
                "<imprimirIdaVuelta>false</imprimirIdaVuelta><mostrarPantalla>false</mostrarPantalla><audioDespacho>3</audioDespacho>" +
                "<vozDespacho>" + voz + "</vozDespacho></ConfiguracionDespacho>");
        }

        /// <summary>
        /// Searches all nested controls and takes the first match; a missing name ends in
        /// IndexOutOfRangeException and a control of another type in InvalidCastException.
        /// </summary>
        private static T Buscar<T>(Control formulario, string nombre) where T : Control
        {
            return (T)formulario.Controls.Find(nombre, true)[0];
        }

        private static object Llamar(object objeto, string metodo, params object[] argumentos)
        {
            // Only private instance methods are found; a misspelt name makes GetMethod return null
            // and the call fail with NullReferenceException.
            return objeto.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(objeto, argumentos);
        }

        [Fact]
        public void MinutosDespachoListaLasVocesDeEspeakYGuardaLaElegida()
        {
            using (frmMinutosDespacho formulario = new frmMinutosDespacho())
            {
                formulario.Show();
                ComboBox cmbVoz = Buscar<ComboBox>(formulario, "cmbVoz");
                // The no-voice choice comes first, ahead of the voices listed from espeak-ng.
                Assert.Equal("Sin voz", cmbVoz.Items[0]);
                Assert.Contains("Spanish (Spain)", cmbVoz.Items.Cast<string>());
                // The saved audioDespacho 3 is expected to show as the three-minute box ticked.
                Assert.True(Buscar<CheckBox>(formulario, "chkTresMinutos").Checked);
                cmbVoz.SelectedItem = "Spanish (Spain)";
                Buscar<Button>(formulario, "btnAceptar").PerformClick();
            }
            XmlDocument configuracion = new XmlDocument();
            configuracion.Load(RecuperarRuta.VerRuta());
            Assert.Equal("Spanish (Spain)", configuracion.SelectSingleNode("//vozDespacho").InnerText);
            // Accepting must replace the voice while keeping the audio and minutes values.
            Assert.Equal("3", configuracion.SelectSingleNode("//audioDespacho").InnerText);
            Assert.Equal("5", configuracion.SelectSingleNode("//minutosDespacho").InnerText);
        }

        [Fact]
        public void MinutosDespachoGuardaElAudioEnUnaConfiguracionNueva()
        {
            // The settings file starts with no audioDespacho element, where Leer would give null,
            // so reading 3 at the end proves the form adds the element.
            Principal.EscribirConfiguracion("");
            using (frmMinutosDespacho formulario = new frmMinutosDespacho())
            {
                formulario.Show();
                Buscar<CheckBox>(formulario, "chkAudio").Checked = true;
                Buscar<CheckBox>(formulario, "chkTresMinutos").Checked = true;
                Buscar<Button>(formulario, "btnAceptar").PerformClick();
            }
            Assert.Equal("3", Principal.Leer("audioDespacho"));
        }

        [Fact]
        public void ElTableroAnunciaLaSalidaConEspeakNg()
        {
            // espeak-ng through a wrapper that notes its arguments and speaks to a file.
            string programa = Principal.EspeakQueAnota(carpeta);
            Environment.SetEnvironmentVariable("ESPEAK_NG", programa);
            GuardarConfiguracion("Spanish (Spain)");

            // A message box of the board would block: it is closed.
            Mensajes.Durante(() =>
            {
                Thread vista = null;
                // The thread is passed by reference as null; the board is never shown and its
                // handlers are called directly.
                using (frmDespachoPrincipalNuevo tablero = new frmDespachoPrincipalNuevo(1, 1, "Vista 1", 0, "Linea 1", "Horario 1", "", 1, 1, 1, "1", "Empresa", "usuario", ref vista, 0, "", false, 0))
                {
                    Llamar(tablero, "cargarCheck");
                    DataTable despachadas = new DataTable();
                    despachadas.Columns.Add("fechaHoraSalida", typeof(DateTime));
                    despachadas.Columns.Add("codigoEstadoDespacho", typeof(int));
                    despachadas.Columns.Add("codigoVistaEscritorio", typeof(int));
                    despachadas.Columns.Add("identificadorVehiculo", typeof(string));
                    // One half-trip leaving 3.5 minutes from now with vehicle 012. The expected
                    // text below speaks it as Coche 12 and 3 minutos: the leading zero is dropped
                    // and the wait comes out as whole minutes below 3.5.
                    despachadas.Rows.Add(DateTime.Now.AddMinutes(3.5), 1, 1, "012");
                    Buscar<DataGridView>(tablero, "dgvMediasVueltasDespachadas").DataSource = new DataView(despachadas);
                    // The tick handler is called by hand, with a null sender, instead of waiting
                    // for the timer.
                    Llamar(tablero, "timerSonido_Tick", null, EventArgs.Empty);
                }
            });
            // The wrapper's log must show espeak-ng called with voice roa/es for the chosen
            // Spanish (Spain).
            Assert.Contains("-v roa/es ATENCION, Coche 12, saliendo a trabajar en, 3 minutos", File.ReadAllText(programa + ".txt"));
            // A WAV over 10000 bytes shows that speech was really synthesised, not just a header
            // written.
            Assert.True(new FileInfo(programa + ".wav").Length > 10000);
        }

        [Fact]
        public void SinServidorHorariosAvisaYReconectaElEnlace3g()
        {
            // Nothing listens on the tests' port: Mono's Remoting throws RemotingException
            // ("Connection refused"), the form shows mensaje3G and calls conecta().
            int reconexiones = Conexion3g.Reconexiones;
            List<string> avisos = Mensajes.Durante(() =>
            {
                using (frmHorarios horarios = new frmHorarios(1, "1", "es-ES"))
                {
                    horarios.Show();
                }
            });
            // Exactly one notice is expected, and the static reconnect counter must grow by one.
            // Reading it first makes the check hold whatever earlier tests did.
            Assert.Single(avisos);
            Assert.Equal(reconexiones + 1, Conexion3g.Reconexiones);
        }

        [Fact]
        public void ElTicketDeEtiquetaSaleEnPdfPorLaColaZebra()
        {
            // cups-pdf writes the jobs of this user to ~/PDF.
            string pdfs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            // A missing ~/PDF folder counts as no files, so the first print may create it.
            Func<string[]> listar = () => Directory.Exists(pdfs) ? Directory.GetFiles(pdfs, "*.pdf") : new string[0];
            string[] antes = listar();
            // On a thread of its own: the label window (top-most)
            // would otherwise upset the dialogs that later tests open on the test thread.
            Exception fallo = null;
            Thread hilo = new Thread(() =>
            {
                try
                {
                    using (TicketDespacho.TicketDespacho ticket = new TicketDespacho.TicketDespacho(20, 600, 0, "Ida Centro", "12",
                        new List<string> { "12:30", "12:52", "13:10" }, "Zebra_2824", true, true))
                    {
                        ticket.Show();
                    }
                }
                catch (Exception e)
                {
                    // An exception on this thread would not fail the test by itself, so it is
                    // carried back and asserted null after Join.
                    fallo = e;
                }
            });
            // Windows Forms windows need a single-threaded apartment.
            hilo.SetApartmentState(ApartmentState.STA);
            hilo.Start();
            hilo.Join();
            Assert.Null(fallo);
            string[] nuevos = new string[0];
            // Polls every 500 ms for at most 60 tries, about 30 seconds, until a PDF that was not
            // there before appears.
            for (int intento = 0; intento < 60 && nuevos.Length == 0; intento++)
            {
                Thread.Sleep(500);
                nuevos = listar().Except(antes).ToArray();
            }
            Assert.NotEmpty(nuevos);
            // Waits one more second so cups-pdf can finish writing before the header is read.
            Thread.Sleep(1000);
            Assert.StartsWith("%PDF", File.ReadAllText(nuevos[0]));
        }
    }
}
