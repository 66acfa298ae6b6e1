using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace Despacho.Tests
{
    // Jobs of the current dispatch board (frmDespachoPrincipalNuevo) and of the late board (frmDespachoVencido),
    // opened on view 1 the way the view pickers open them (double-click on the view row).
    [Collection("Servidor")]
    public class DespachoTests : IDisposable
    {
        private readonly ServidorFixture servidor;
        private readonly List<string> mensajes = new List<string>();
        private readonly System.Windows.Forms.Timer cerrador = new System.Windows.Forms.Timer { Interval = 300 };
        private Form vistas;
        private Form tablero;

        public DespachoTests(ServidorFixture servidor)
        {
            this.servidor = servidor;
            foreach (string carpeta in new[] { "C:/local", "C:/tickets", "C:/DespachoDesconectado" })
                if (Directory.Exists(carpeta)) Directory.Delete(carpeta, true);
            Directory.CreateDirectory("C:/local");
            // A message box would block: note its text and close it.
            cerrador.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                {
                    mensajes.Add(f.Text + ": " + f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f));
                    f.Close();
                }
            };
            cerrador.Start();
        }

        public void Dispose()
        {
            cerrador.Stop();
            foreach (Form f in new[] { tablero, vistas })
                if (f != null) { f.Close(); f.Dispose(); }
        }

        private void Configurar(bool imprimirTicket)
        {
            var opciones = new Dictionary<string, string>
            {
                { "codigoEmpresa", "1" }, { "codigoGrupo", "1" }, { "usuario", "1" }, { "idioma", "es-ES" },
                { "nombreImpresora", "local" }, { "minutosDespacho", "5" }, { "membreteImpresionTitulo", "Transportes del Sur" },
                { "membreteImpresionSubTitulo1", "-" }, { "membreteImpresionSubTitulo2", "-" }, { "duracionAutomatica", "false" },
                { "sectorComun", "false" }, { "imprimirTicket", imprimirTicket ? "true" : "false" }, { "validarDiaProximo", "false" },
                { "completarSalida", "false" }, { "validarFrecuenciaMaxima", "false" }, { "imprimirIdaVuelta", "false" },
                { "mostrarPantalla", "false" }, { "imprimirCabecera", "false" }, { "vozDespacho", "Sin voz" },
                { "verDespachosCortados", "false" }, { "audioDespacho", "0" }, { "soloIdas", "false" }, { "horaProxima", "false" },
            };
            new XDocument(new XElement("ConfiguracionDespacho", opciones.Select(o => new XElement(o.Key, o.Value)))).Save(RecuperarRuta.VerRuta());
        }

        // Opens the picker, selects view 1 of "Linea 1" / "Hábil" and double-clicks it, as the user does.
        private T Abrir<T>(Form picker) where T : Form
        {
            vistas = picker;
            vistas.Show();
            Application.DoEvents();
            Campo<ComboBox>(vistas, "cboLineas").Text = "Linea 1";
            Campo<ComboBox>(vistas, "cboHorarios").Text = "Hábil";
            DataGridView grilla = Campo<DataGridView>(vistas, "dgvVistas");
            DataGridViewRow fila = grilla.Rows.Cast<DataGridViewRow>().First(r => r.Cells["codigoVista"].Value.ToString() == "1");
            grilla.CurrentCell = fila.Cells.Cast<DataGridViewCell>().First(c => c.Visible);
            Invocar(vistas, "dataGridView1_DoubleClick", null, EventArgs.Empty);
            Application.DoEvents();
            tablero = Application.OpenForms.OfType<T>().Single();
            return (T)tablero;
        }

        private frmDespachoPrincipalNuevo AbrirNuevo(bool imprimirTicket = false)
        {
            Configurar(imprimirTicket);
            // Mono's DateTimePicker parses Text with its custom format ("dd/MM/yyyy HH:mm"), not freely as .NET does:
            // the board's constructor sets DateTime.Now.ToString(), so the culture must print dates that way.
            var cultura = (System.Globalization.CultureInfo)new System.Globalization.CultureInfo("es-ES").Clone();
            cultura.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy";
            cultura.DateTimeFormat.LongTimePattern = "HH:mm";
            Thread.CurrentThread.CurrentCulture = cultura;
            Thread t = null;
            return Abrir<frmDespachoPrincipalNuevo>(new frmVistas(1, "1", "Transportes del Sur", "1", ref t, false, 501));
        }

        private frmDespachoVencido AbrirVencido()
        {
            Configurar(false);
            Thread t = null;
            return Abrir<frmDespachoVencido>(new frmVistasDespachoVencido(1, "1", "Transportes del Sur", "1", ref t));
        }

        private static T Campo<T>(object o, string nombre)
        {
            return (T)o.GetType().GetField(nombre, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        private static object Invocar(object o, string nombre, params object[] args)
        {
            FieldInfo campo = o.GetType().GetField(nombre, BindingFlags.NonPublic | BindingFlags.Instance);
            if (campo != null)
                return campo.FieldType.GetMethod(args[0].ToString(), Type.EmptyTypes).Invoke(campo.GetValue(o), null);
            return o.GetType().GetMethod(nombre, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        // Fills vehicle, driver, service and departure as the user types them (Validating runs on Tab) and presses Crear.
        private void Despachar(Form f, string coche, string chofer, string sale)
        {
            Campo<TextBox>(f, "txtIdentificador").Text = coche;
            Invocar(f, "txtIdentificador_Validating", null, new System.ComponentModel.CancelEventArgs());
            Campo<ComboBox>(f, "cboChofer").Text = chofer;
            Campo<ComboBox>(f, "cboServicios").SelectedIndex = 0;
            Campo<MaskedTextBox>(f, "txtSale").Text = sale;
            Invocar(f, "txtSale_Validating", null, new System.ComponentModel.CancelEventArgs());
            Invocar(f, "btnCrearMV_Click", null, EventArgs.Empty);
            Application.DoEvents();
        }

        private static string[] Pendientes(string patron)
        {
            return Directory.GetFiles("C:/local", patron);
        }

        private IEnumerable<XElement> DespachosEnServidor(string codigoVehiculo)
        {
            return XDocument.Load(servidor.RutaDatos).Root.Elements("despachos").Where(d => (string)d.Attribute("codigoVehiculo") == codigoVehiculo);
        }

        [Fact]
        public void J14_AbrirTableroEscribeLaCacheDeLaVistaYLlenaLasListas()
        {
            frmDespachoPrincipalNuevo f = AbrirNuevo();

            Assert.True(File.Exists("C:/DespachoDesconectado/Vistas/Vista1/RangHor.txt"));
            Assert.True(File.Exists("C:/DespachoDesconectado/Choferes/Choferes.txt"));
            Assert.Equal("Ida Centro", Campo<ComboBox>(f, "cboBanderaPorVista").GetItemText(Campo<ComboBox>(f, "cboBanderaPorVista").SelectedItem));
            Assert.True(mensajes.Count == 0, string.Join("|", mensajes));
        }

        [Fact]
        public void J17_CrearDespachoEscribeElPendienteYLaFila()
        {
            frmDespachoPrincipalNuevo f = AbrirNuevo();
            Despachar(f, "18", "11", DateTime.Now.AddMinutes(20).ToString("HHmm"));

            Assert.True(mensajes.Count == 0, string.Join("|", mensajes));
            Assert.Single(Pendientes("vista1-*.xml"));
            Assert.Contains(Campo<DataGridView>(f, "dgvMediasVueltasDespachadas").Rows.Cast<DataGridViewRow>(),
                r => r.Cells["identificadorVehiculo"].Value.ToString().Trim() == "18");
        }
    }
}
