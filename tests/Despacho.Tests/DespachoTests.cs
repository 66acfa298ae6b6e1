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
    // Jobs of the current dispatch board (frmDespachoPrincipalNuevo), of the late board (frmDespachoVencido) and of
    // the older board (frmDespachoPrincipal), opened the way the view pickers open them (double-click on the view row).
    [Collection("Servidor")]
    public class DespachoTests : IDisposable
    {
        private readonly ServidorFixture servidor;
        private readonly Mensajes cerrador = new Mensajes();
        private Form vistas;
        private Form tablero;

        public DespachoTests(ServidorFixture servidor)
        {
            this.servidor = servidor;
            foreach (string carpeta in new[] { "C:/local", "C:/tickets", "C:/DespachoDesconectado" })
                if (Directory.Exists(carpeta)) Directory.Delete(carpeta, true);
            Directory.CreateDirectory("C:/local");
        }

        public void Dispose()
        {
            foreach (Form f in new[] { tablero, vistas })
                if (f != null) { f.Close(); f.Dispose(); }
            cerrador.Dispose();
        }

        private void Configurar(bool imprimirTicket, string impresora = "local", bool mostrarPantalla = false)
        {
            var opciones = new Dictionary<string, string>
            {
                { "codigoEmpresa", "1" }, { "codigoGrupo", "1" }, { "usuario", "1" }, { "idioma", "es-ES" },
                { "nombreImpresora", impresora }, { "minutosDespacho", "5" }, { "membreteImpresionTitulo", "Transportes del Sur" },
                { "membreteImpresionSubTitulo1", "-" }, { "membreteImpresionSubTitulo2", "-" }, { "duracionAutomatica", "false" },
                { "sectorComun", "false" }, { "imprimirTicket", imprimirTicket ? "true" : "false" }, { "validarDiaProximo", "false" },
                { "completarSalida", "false" }, { "validarFrecuenciaMaxima", "false" }, { "imprimirIdaVuelta", "false" },
                { "mostrarPantalla", mostrarPantalla ? "true" : "false" }, { "imprimirCabecera", "false" }, { "vozDespacho", "Sin voz" },
                { "verDespachosCortados", "false" }, { "audioDespacho", "0" }, { "soloIdas", "false" }, { "horaProxima", "false" },
            };
            new XDocument(new XElement("ConfiguracionDespacho", opciones.Select(o => new XElement(o.Key, o.Value)))).Save(RecuperarRuta.VerRuta());
        }

        // Opens the picker, selects the view (1 unless given) of "Linea 1" / "Hábil" and double-clicks it, as the user does.
        private T Abrir<T>(Form picker, string vista = "1") where T : Form
        {
            vistas = picker;
            vistas.Show();
            Application.DoEvents();
            Principal.Campo<ComboBox>(vistas, "cboLineas").Text = "Linea 1";
            Principal.Campo<ComboBox>(vistas, "cboHorarios").Text = "Hábil";
            DataGridView grilla = Principal.Campo<DataGridView>(vistas, "dgvVistas");
            DataGridViewRow fila = grilla.Rows.Cast<DataGridViewRow>().First(r => r.Cells["codigoVista"].Value.ToString() == vista);
            grilla.CurrentCell = fila.Cells.Cast<DataGridViewCell>().First(c => c.Visible);
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grilla, new object[] { EventArgs.Empty });
            Application.DoEvents();
            tablero = Mensajes.Abiertas().OfType<T>().Single();
            return (T)tablero;
        }

        private frmDespachoPrincipalNuevo AbrirNuevo(bool imprimirTicket = false, string impresora = "local", bool mostrarPantalla = false, bool usaCitacion = false)
        {
            Configurar(imprimirTicket, impresora, mostrarPantalla);
            // The dispatcher's culture, as the README's start command sets it: day-first dates.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("es-ES");
            Thread t = null;
            return Abrir<frmDespachoPrincipalNuevo>(new frmVistas(1, "1", "Transportes del Sur", "1", ref t, usaCitacion, 501));
        }

        private frmDespachoVencido AbrirVencido(string vista = "1", string impresora = "local")
        {
            Configurar(false, impresora);
            Thread t = null;
            return Abrir<frmDespachoVencido>(new frmVistasDespachoVencido(1, "1", "Transportes del Sur", "1", ref t), vista);
        }

        private static object Invocar(object o, string nombre, params object[] args)
        {
            FieldInfo campo = o.GetType().GetField(nombre, BindingFlags.NonPublic | BindingFlags.Instance);
            if (campo != null)
                return campo.FieldType.GetMethod(args[0].ToString(), Type.EmptyTypes).Invoke(campo.GetValue(o), null);
            return o.GetType().GetMethod(nombre, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        // Fills vehicle, driver, service and departure as the user types them (Validating runs on Tab).
        private void Llenar(Form f, string coche, string chofer, string sale)
        {
            Principal.Campo<TextBox>(f, "txtIdentificador").Text = coche;
            Invocar(f, "txtIdentificador_Validating", null, new System.ComponentModel.CancelEventArgs());
            Principal.Campo<ComboBox>(f, "cboChofer").Text = chofer;
            Principal.Campo<ComboBox>(f, "cboServicios").SelectedIndex = 0;
            Principal.Campo<MaskedTextBox>(f, "txtSale").Text = sale;
            Invocar(f, "txtSale_Validating", null, new System.ComponentModel.CancelEventArgs());
        }

        // Fills the entry as Llenar does and presses Crear.
        private void Despachar(Form f, string coche, string chofer, string sale)
        {
            Llenar(f, coche, chofer, sale);
            Invocar(f, "btnCrearMV_Click", null, EventArgs.Empty);
            Application.DoEvents();
        }

        // Turns on one of the board's options in the settings file, which the boards read at each use.
        private static void Activar(string opcion)
        {
            XDocument opciones = XDocument.Load(RecuperarRuta.VerRuta());
            opciones.Root.Element(opcion).Value = "true";
            opciones.Save(RecuperarRuta.VerRuta());
        }

        // A departure typed as "HHmm"; one that falls tomorrow with "Seleccionar fecha" ticked, as the dispatcher types it near midnight.
        private void Despachar(Form f, string coche, string chofer, DateTime sale)
        {
            Principal.Campo<CheckBox>(f, "checkSeleccionFecha").Checked = sale.Date > DateTime.Today;
            Despachar(f, coche, chofer, sale.ToString("HHmm"));
        }

        // The seed's trips (coach 12 with driver 5, 15 with 7, 06:30 to 14:55) would overlap the tests' at some hours of
        // the day, so the boards' tests dispatch coaches 18, 24, 27 and 33 with drivers 9, 11, 15, 17 and 19.
        // The minute that is the given minutes from now.
        private static DateTime Dentro(int minutos)
        {
            DateTime hora = DateTime.Now.AddMinutes(minutos);
            return hora.Date.AddHours(hora.Hour).AddMinutes(hora.Minute);
        }

        // Departure for coach 18 / driver 11, clear of the trip ServidorTests sends for them (now+20 to now+130).
        private static DateTime Luego()
        {
            return Dentro(150);
        }

        private static string[] Pendientes(string patron)
        {
            return Directory.GetFiles("C:/local", patron);
        }

        // Calls the send timer's handler.
        private static void Enviar(Form f)
        {
            Invocar(f, "timerADespachar_Tick", null, EventArgs.Empty);
        }

        private IEnumerable<XElement> DespachosEnServidor(string codigoVehiculo)
        {
            return XDocument.Load(servidor.RutaDatos).Root.Elements("despachos").Where(d => (string)d.Attribute("codigoVehiculo") == codigoVehiculo);
        }

        [Fact]
        public void AbrirTableroEscribeLaCacheDeLaVistaYLlenaLasListas()
        {
            frmDespachoPrincipalNuevo f = AbrirNuevo();

            Assert.True(File.Exists("C:/DespachoDesconectado/Vistas/Vista1/RangHor.txt"));
            Assert.True(File.Exists("C:/DespachoDesconectado/Choferes/Choferes.txt"));
            Assert.Equal("Ida Centro", Principal.Campo<ComboBox>(f, "cboBanderaPorVista").GetItemText(Principal.Campo<ComboBox>(f, "cboBanderaPorVista").SelectedItem));
            Assert.Empty(cerrador.Textos);
        }

        [Fact]
        public void CrearDespachoEscribeElPendienteYLaFila()
        {
            frmDespachoPrincipalNuevo f = AbrirNuevo();
            Despachar(f, "18", "11", Luego());

            Assert.Empty(cerrador.Textos);
            Assert.Single(Pendientes("vista1-*.xml"));
            Assert.Contains(Principal.Campo<DataGridView>(f, "dgvMediasVueltasDespachadas").Rows.Cast<DataGridViewRow>(),
                r => r.Cells["identificadorVehiculo"].Value.ToString().Trim() == "18");
        }

        // With the return leg ticked and no outbound duration yet, the departure's lookup finds the duration (55 minutes)
        // and the return leaves after it and the wait.
        [Fact]
        public void ElRegresoSaleTrasLaDuracionQueBuscaLaSalida()
        {
            frmDespachoPrincipalNuevo f = AbrirNuevo();
            Principal.Campo<CheckBox>(f, "chkRegreso").Checked = true;
            Principal.Campo<TextBox>(f, "txtDuracion").Text = "";
            Principal.Campo<TextBox>(f, "txtEspera").Text = "5";
            Llenar(f, "33", "5", "1000");

            Assert.Equal("11:00", Principal.Campo<MaskedTextBox>(f, "txtSalidaReg").Text);
        }

        [Fact]
        public void ElPendienteSeEnviaYLlegaAlServidor()
        {
            frmDespachoPrincipalNuevo f = AbrirNuevo();
            int antes = DespachosEnServidor("8").Count();
            Despachar(f, "33", "19", Dentro(20));
            Assert.Single(Pendientes("vista1-*.xml"));

            Enviar(f);

            Assert.Empty(cerrador.Textos);
            Assert.Empty(Pendientes("vista1-*.xml"));
            Assert.Equal(antes + 1, DespachosEnServidor("8").Count());
        }

        [Fact]
        public void ConImpresoraLocalElTicketQuedaEnUnArchivo()
        {
            frmDespachoPrincipalNuevo f = AbrirNuevo(imprimirTicket: true);
            Despachar(f, "18", "11", Luego());

            string ticket = Directory.GetFiles("C:/tickets", "Ticket_Despacho*.txt").Single();
            string[] lineas = File.ReadAllLines(ticket);
            Assert.StartsWith("18, 11, Ida Centro, Linea 1,S1," + Luego().ToString("dd/MM/yyyy"), lineas[0]);
            Assert.Contains(lineas, l => l.StartsWith("CEN - "));
        }

        [Fact]
        public void ConImpresoraT88ElTicketMuestraLasHorasDelDespacho()
        {
            frmDespachoPrincipalNuevo f = AbrirNuevo(impresora: "T88", mostrarPantalla: true);
            DateTime sale = Luego();
            Despachar(f, "27", "17", sale);

            Assert.Empty(cerrador.Textos);
            frmImpresionT88 ticket = Mensajes.Abiertas().OfType<frmImpresionT88>().Single();
            string texto = ticket.Controls.Find("lblTicket", true)[0].Text;
            ticket.Close();
            Assert.Contains("Ida Centro", texto);
            // The departure is the time of the first checkpoint.
            Assert.Matches("Chofer: 17\\s+TER +" + sale.ToString("HH:mm"), texto);
        }

        [Fact]
        public void DosTicketsDeEtiquetaSeguidosDejanElTableroAbierto()
        {
            frmDespachoPrincipalNuevo f = AbrirNuevo(imprimirTicket: true, impresora: "Zebra_2824");
            Despachar(f, "18", "11", Luego());
            Despachar(f, "33", "19", Dentro(170));

            Assert.Empty(cerrador.Textos);
            Assert.False(f.IsDisposed);
        }

        [Fact]
        public void UnChoferConNovedadVigenteNoSePuedeDespachar()
        {
            frmDespachoPrincipalNuevo f = AbrirNuevo();
            Despachar(f, "21", "9", Luego());

            Assert.Equal(new[] { "No se permite despachar al chofer 9 porque tiene una novedad con motivo Licencia medica" }, cerrador.Textos);
            Assert.Empty(Pendientes("vista1-*.xml"));
        }

        // Driver "25"'s older call-up has no trips: Finalizar closes it.
        [Fact]
        public void FinalizarCitacionSinMediasVueltasLaCierra()
        {
            frmDespachoPrincipalNuevo f = AbrirNuevo(usaCitacion: true);
            Principal.Campo<ComboBox>(f, "cboChofer").Text = "25";
            Invocar(f, "btnFinalizarCitacion_Click", null, EventArgs.Empty);

            Assert.Equal(new[] { "Citacion finalizada con exito" }, cerrador.Textos);
            Assert.NotNull((string)XDocument.Load(servidor.RutaDatos).Root.Elements("citaciones").Single(c => (string)c.Attribute("codigoCitacion") == "5").Attribute("fechaHoraFin"));
        }

        [Fact]
        public void EliminarUnDespachoNoIniciadoLoBorraDelServidor()
        {
            frmDespachoPrincipalNuevo f = AbrirNuevo();
            int antes = DespachosEnServidor("3").Count();
            Despachar(f, "18", "11", Luego());
            Enviar(f);
            Assert.Equal(antes + 1, DespachosEnServidor("3").Count());

            DataGridView grilla = Principal.Campo<DataGridView>(f, "dgvMediasVueltasDespachadas");
            DataGridViewRow fila = grilla.Rows.Cast<DataGridViewRow>().Where(r => r.Cells["identificadorVehiculo"].Value.ToString().Trim() == "18")
                .OrderBy(r => Convert.ToDateTime(r.Cells["fechaHoraSalida"].Value)).Last();
            grilla.CurrentCell = fila.Cells.Cast<DataGridViewCell>().First(c => c.Visible);
            Invocar(f, "btnEliminarDespachadas_Click", null, EventArgs.Empty);

            Assert.Empty(cerrador.Textos);
            Assert.Equal(antes, DespachosEnServidor("3").Count());
            Assert.Single(Directory.GetFiles("C:/tickets", "Ticket_Despacho_Eliminado*.txt"));
        }

        // The deletion ticket of a trip not started names that trip, not the row after it, and no error follows
        // when it was the grid's last row: a sent trip on the current board, a pending one on the late board.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ElTicketDeEliminacionNombraElDespachoEliminado(bool vencido)
        {
            Form f = vencido ? (Form)AbrirVencido() : AbrirNuevo();
            DateTime sale = vencido ? DateTime.Now.AddHours(-2) : Dentro(60);
            if (vencido)
                Despachar(f, "24", "15", sale.ToString("ddMMyyyyHHmm"));
            else
            {
                Despachar(f, "24", "15", sale);
                Enviar(f);
            }
            Seleccionar(f, "24", sale.ToString("HHmm"));
            Invocar(f, "btnEliminarDespachadas_Click", null, EventArgs.Empty);

            Assert.Empty(cerrador.Textos);
            string linea = File.ReadAllLines(Directory.GetFiles("C:/tickets", "Ticket_*Eliminado*.txt").Single())[0];
            Assert.StartsWith("24, 15, ", linea);
            Assert.Contains(sale.ToString("HH:mm"), linea);
        }

        // The option boxes store what they show: "ver día completo" leaves sectorComun alone, "solo idas" is kept,
        // and options stored false stay false when another option is ticked (the older board has only the last box;
        // it keeps the "solo idas" that another board stored, read as it opens, and takes a second option while the
        // settings hold no company name).
        [Theory]
        [InlineData("nuevo")]
        [InlineData("vencido")]
        [InlineData("anterior")]
        public void OpcionesDelTableroSeGuardanComoSeMarcan(string cual)
        {
            Form f = cual == "vencido" ? AbrirVencido() : cual == "anterior" ? (Form)AbrirAnterior() : AbrirNuevo();
            if (cual != "anterior")
            {
                Principal.Campo<CheckBox>(f, "chkVerDiaCompleto").Checked = true;
                Principal.Campo<CheckBox>(f, "checkSoloIdas").Checked = true;
            }
            else
            {
                Activar("soloIdas");
                tablero.Close();
                vistas.Close();
                f = Abrir<frmDespachoPrincipal>(new frmVistasDesconectado());
                Principal.Campo<CheckBox>(f, "checkFrecuenciaMaxima").Checked = true;
            }
            Principal.Campo<CheckBox>(f, "checkCompletarSalida").Checked = true;

            XElement opciones = XDocument.Load(RecuperarRuta.VerRuta()).Root;
            Assert.Equal(new[] { "false", "true", "false", "false", "false" },
                new[] { "sectorComun", "soloIdas", "duracionAutomatica", "imprimirTicket", "horaProxima" }.Select(o => (string)opciones.Element(o)));
        }

        // Selects the vehicle's row leaving at sale (HHmm) on the board's grid.
        private static void Seleccionar(Form f, string coche, string sale)
        {
            DataGridView grilla = Principal.Campo<DataGridView>(f, "dgvMediasVueltasDespachadas");
            grilla.CurrentCell = grilla.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["identificadorVehiculo"].Value.ToString().Trim() == coche
                && r.Cells["salida"].Value.ToString() == sale.Insert(2, ":")).Cells.Cast<DataGridViewCell>().First(c => c.Visible);
        }

        [Fact]
        public void EditarYCrearActualizaElDespachoEnElServidor()
        {
            frmDespachoPrincipalNuevo f = AbrirNuevo();
            Func<IEnumerable<XElement>> enVista1 = () => DespachosEnServidor("6").Where(d => (string)d.Attribute("codigoVistaEscritorio") == "1");
            int antes = enVista1().Count();
            DateTime sale = Dentro(200);
            Despachar(f, "24", "15", sale);
            Enviar(f);
            Seleccionar(f, "24", sale.ToString("HHmm"));
            Invocar(f, "btnEditar_Click", null, EventArgs.Empty);
            DateTime nueva = Dentro(210);
            Principal.Campo<CheckBox>(f, "checkSeleccionFecha").Checked = nueva.Date > DateTime.Today;
            Principal.Campo<MaskedTextBox>(f, "txtSale").Text = nueva.ToString("HHmm");
            Invocar(f, "txtSale_Validating", null, new System.ComponentModel.CancelEventArgs());
            Invocar(f, "btnCrearMV_Click", null, EventArgs.Empty);
            Enviar(f);

            Assert.Empty(cerrador.Textos);
            Assert.Equal(antes + 1, enVista1().Count());
            string codigo = (string)enVista1().Last().Attribute("codigoDespacho");
            Assert.Contains(XDocument.Load(servidor.RutaDatos).Root.Elements("mediasVueltasDespacho"),
                m => (string)m.Attribute("codigoDespacho") == codigo && (DateTime)m.Attribute("fechaHoraDesde") == nueva);
        }

        [Fact]
        public void UnPendienteSeAnunciaConEspeakNg()
        {
            // espeak-ng through a wrapper that notes its arguments.
            string programa = Principal.EspeakQueAnota(servidor.Carpeta);
            frmDespachoPrincipalNuevo f = AbrirNuevo();
            DateTime sale = Dentro(5);
            Despachar(f, "24", "15", sale);

            // The announcement minutes that put the pending departure in the window of this tick.
            int minutos = (int)(sale - DateTime.Now).TotalMinutes;
            typeof(frmDespachoPrincipalNuevo).GetField("CKaudioDespacho", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, minutos.ToString());
            typeof(frmDespachoPrincipalNuevo).GetField("CKvozDespacho", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, "Spanish (Spain)");
            Environment.SetEnvironmentVariable("ESPEAK_NG", programa);
            Invocar(f, "timerSonido_Tick", null, EventArgs.Empty);
            Environment.SetEnvironmentVariable("ESPEAK_NG", null);

            Assert.Empty(cerrador.Textos);
            Assert.Contains("ATENCION, Coche 24, saliendo a trabajar en, " + minutos + " minutos", File.ReadAllText(programa + ".txt"));
        }

        // Deleting a pending row removes that row (not another) and its pending file, so the send does not dispatch it.
        [Fact]
        public void EliminarUnPendienteQuitaSuFilaYSuArchivo()
        {
            frmDespachoPrincipalNuevo f = AbrirNuevo(impresora: "T88");
            Despachar(f, "18", "11", Luego());
            Thread.Sleep(1000); // pending files are named after the second they are created in
            Despachar(f, "33", "19", Dentro(170));
            DataGridView grilla = Principal.Campo<DataGridView>(f, "dgvMediasVueltasDespachadas");
            Func<List<string>> filas = () => grilla.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["identificadorVehiculo"].Value + " " + r.Cells["fechaHoraSalida"].Value).ToList();
            // The first of the two pending rows (code 0), so not the last row of the grid.
            DataGridViewRow fila = grilla.Rows.Cast<DataGridViewRow>().First(r => r.Cells["codigoDespacho"].Value.ToString() == "0");
            List<string> quedan = filas().Where((x, i) => i != fila.Index).ToList();
            grilla.CurrentCell = fila.Cells.Cast<DataGridViewCell>().First(c => c.Visible);
            Invocar(f, "btnEliminarDespachadas_Click", null, EventArgs.Empty);

            Assert.Empty(cerrador.Textos);
            Assert.Equal(quedan, filas());
            Assert.Single(Pendientes("vista1-*.xml"));
        }

        [Fact]
        public void CrearDespachoVencidoEscribeElPendienteYLaFila()
        {
            frmDespachoVencido f = AbrirVencido();
            // A file where the pending folder should be: the write fails, the board says so and keeps the entry.
            Directory.Delete("C:/local");
            File.WriteAllText("C:/local", "");
            try { Despachar(f, "18", "11", DateTime.Now.AddHours(-2).ToString("ddMMyyyyHHmm")); }
            finally { File.Delete("C:/local"); Directory.CreateDirectory("C:/local"); }
            Assert.Single(cerrador.Textos);
            Assert.Equal("18", Principal.Campo<TextBox>(f, "txtIdentificador").Text);
            cerrador.Textos.Clear();

            Despachar(f, "18", "11", DateTime.Now.AddHours(-2).ToString("ddMMyyyyHHmm"));

            Assert.Empty(cerrador.Textos);
            Assert.Single(Pendientes("vista1-Vencido-*.xml"));
            Assert.Contains(Principal.Campo<DataGridView>(f, "dgvMediasVueltasDespachadas").Rows.Cast<DataGridViewRow>(),
                r => r.Cells["identificadorVehiculo"].Value.ToString().Trim() == "18");
        }

        [Fact]
        public void EliminarUnVencidoPendienteBorraSuArchivo()
        {
            frmDespachoVencido f = AbrirVencido();
            DateTime sale = DateTime.Now.AddHours(-2);
            Despachar(f, "18", "11", sale.ToString("ddMMyyyyHHmm"));
            Seleccionar(f, "18", sale.ToString("HHmm"));
            Invocar(f, "btnEliminarDespachadas_Click", null, EventArgs.Empty);

            Assert.Empty(cerrador.Textos);
            Assert.Empty(Pendientes("vista1-Vencido-*.xml"));
        }

        [Fact]
        public void ElVencidoSeEnviaYQuedaEnElServidor()
        {
            frmDespachoVencido f = AbrirVencido();
            Despachar(f, "18", "11", DateTime.Now.AddHours(-3).ToString("ddMMyyyyHHmm"));
            Enviar(f);

            Assert.Empty(cerrador.Textos);
            Assert.Empty(Pendientes("vista1-Vencido-*.xml"));
            Assert.Contains(DespachosEnServidor("3"), d => (string)d.Attribute("esVencido") == "true");
        }

        [Fact]
        public void UnVencidoQueSeSuperponeConOtroDelMismoCocheNoSeCrea()
        {
            frmDespachoVencido f = AbrirVencido();
            DateTime sale = DateTime.Now.AddHours(-4);
            Despachar(f, "18", "11", sale.ToString("ddMMyyyyHHmm"));
            Despachar(f, "18", "11", sale.AddMinutes(15).ToString("ddMMyyyyHHmm"));

            Assert.Equal(new[] { "El coche o el chofer ya tiene una vuelta vigente que se superpone con este horario." }, cerrador.Textos);
            Assert.Single(Pendientes("vista1-Vencido-*.xml"));
        }

        // Editar fills the departure box in its own format, from a trip not started (state 1: pending) and from one under way
        // (state 2: sent, and back from the server on reload).
        [Fact]
        public void EditarUnVencidoCargaSuSalida()
        {
            frmDespachoVencido f = AbrirVencido();
            Despachar(f, "18", "11", DateTime.Now.AddHours(-5).ToString("ddMMyyyyHHmm"));
            Enviar(f);
            Invocar(f, "btnNuevo_Click", null, EventArgs.Empty);
            Despachar(f, "24", "15", DateTime.Now.AddHours(-2).ToString("ddMMyyyyHHmm"));
            DataGridView grilla = Principal.Campo<DataGridView>(f, "dgvMediasVueltasDespachadas");
            foreach (string estado in new[] { "1", "2" })
            {
                DataGridViewRow fila = grilla.Rows.Cast<DataGridViewRow>().First(r => r.Cells["codigoEstadoDespacho"].Value.ToString() == estado);
                string sale = Convert.ToDateTime(fila.Cells["fechaHoraSalida"].Value).ToString("dd/MM/yyyy HH:mm");
                grilla.CurrentCell = fila.Cells.Cast<DataGridViewCell>().First(c => c.Visible);
                Invocar(f, "btnEditar_Click", null, EventArgs.Empty);

                Assert.Empty(cerrador.Textos);
                Assert.Equal(sale, Principal.Campo<MaskedTextBox>(f, "txtSale").Text);
            }
        }

        // Reprint from the grid's menu on the "Local" printer saves the ticket file, also when none was saved before.
        [Fact]
        public void ReimprimirUnVencidoEnLaImpresoraLocalGuardaElTicket()
        {
            frmDespachoVencido f = AbrirVencido(impresora: "Local");
            DateTime sale = DateTime.Now.AddHours(-2);
            Despachar(f, "18", "11", sale.ToString("ddMMyyyyHHmm"));
            // A click on the grid with no row selected.
            Principal.Campo<DataGridView>(f, "dgvMediasVueltasDespachadas").ClearSelection();
            Invocar(f, "dgvMediasVueltasDespachadas_CellMouseClick", null, new DataGridViewCellMouseEventArgs(0, 0, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
            Seleccionar(f, "18", sale.ToString("HHmm"));
            Invocar(f, "dgvMediasVueltasDespachadas_CellMouseClick", null, new DataGridViewCellMouseEventArgs(0, 0, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
            Invocar(f, "tsmi_Click", null, EventArgs.Empty);

            Assert.Equal(new[] { "El ticket se guardo correctamente en C:/tickets/" }, cerrador.Textos);
            Assert.Single(Directory.GetFiles("C:/tickets", "Ticket_Despacho*.txt"));
        }

        [Fact]
        public void UnVencidoPendienteSigueEnLaGrillaSiElServidorNoTieneVencidosDeLaVista()
        {
            // No test dispatches on view 2, so the server has no late dispatches for it.
            frmDespachoVencido f = AbrirVencido("2");
            Despachar(f, "18", "11", DateTime.Now.AddHours(-2).ToString("ddMMyyyyHHmm"));
            Invocar(f, "btnNuevo_Click", null, EventArgs.Empty);

            Assert.Empty(cerrador.Textos);
            Assert.Single(Pendientes("vista2-Vencido-*.xml"));
            Assert.Contains(Principal.Campo<DataGridView>(f, "dgvMediasVueltasDespachadas").Rows.Cast<DataGridViewRow>(),
                r => r.Cells["identificadorVehiculo"].Value.ToString().Trim() == "18");
        }

        private frmDespachoPrincipal AbrirAnterior()
        {
            Configurar(false);
            Thread t = null;
            // "Despachar" (frmVistas) writes the offline files that "Despachar desconectado" lists.
            using (Form conectado = new frmVistas(1, "1", "Transportes del Sur", "1", ref t, false, 501)) { conectado.Show(); Application.DoEvents(); }
            return Abrir<frmDespachoPrincipal>(new frmVistasDesconectado());
        }

        [Fact]
        public void ElTableroAnteriorCargaLasDespachadasDelServidor()
        {
            frmDespachoPrincipal f = AbrirAnterior();

            DataGridView grilla = Principal.Campo<DataGridView>(f, "dgvMediasVueltasDespachadas");
            Assert.Empty(cerrador.Textos);
            Assert.Equal("Servicio", grilla.Columns["descripcionServicio"].HeaderText);
            // Every column left visible has its header renamed; the rest are hidden.
            Assert.All(grilla.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible), c => Assert.NotEqual(c.DataPropertyName, c.HeaderText));
        }

        // The older board checks a departure against every trip on its grid and on the server, so its tests dispatch
        // tomorrow ("Sel. fecha" ticked), where neither the seed's trips nor the other tests' are.
        private static frmDespachoPrincipal Manana(frmDespachoPrincipal f)
        {
            Principal.Campo<CheckBox>(f, "checkSeleccionFecha").Checked = true;
            return f;
        }

        // With "duración automática" (on in a fresh settings file) a departure whose time range has another
        // distribution type than the one shown takes the range's type and duration, and reaches the server.
        [Fact]
        public void ElTableroAnteriorCreaConElTipoYLaDuracionDelRango()
        {
            frmDespachoPrincipal f = Manana(AbrirAnterior());
            Activar("duracionAutomatica");
            int antes = DespachosEnServidor("7").Count();
            // View 1's ranges for Ida Centro: Pico 05-10 and 17-24, Valle 10-17; the other type is shown.
            Principal.Campo<ComboBox>(f, "cboTipoDeDistribucionHorariaVista").Text = "Pico";
            Despachar(f, "27", "9", "1530");

            Assert.Empty(cerrador.Textos);
            Assert.Equal(antes + 1, DespachosEnServidor("7").Count());
        }

        // With "validar día próximo" on the outbound leaves tomorrow; one that arrives after midnight has its return leg
        // the day after tomorrow, after the wait.
        [Fact]
        public void ElTableroAnteriorPoneElRegresoTrasLaLlegadaDeMadrugada()
        {
            frmDespachoPrincipal f = AbrirAnterior();
            Activar("validarDiaProximo");
            Llenar(f, "33", "5", "2330");
            Principal.Campo<CheckBox>(f, "chkRegreso").Checked = true;
            Principal.Campo<TextBox>(f, "txtEspera").Text = "5";
            Invocar(f, "txtEspera_Validating", null, new System.ComponentModel.CancelEventArgs());
            Invocar(f, "btnCrearMV_Click", null, EventArgs.Empty);

            Assert.Empty(cerrador.Textos);
            // 23:30 plus 55 minutes arrives at 00:25; the return leaves at 00:30.
            List<DateTime> salidas = XDocument.Load(servidor.RutaDatos).Root.Elements("mediasVueltasDespacho").Select(m => (DateTime)m.Attribute("fechaHoraDesde")).ToList();
            Assert.Contains(DateTime.Today.AddDays(1).AddHours(23).AddMinutes(30), salidas);
            Assert.Contains(DateTime.Today.AddDays(2).AddMinutes(30), salidas);
        }

        // With "sector común" on, a second coach that would pass the common sector in the same minute is refused. Today, as
        // the grid gives its common-sector times as HH:mm, read as today's: 40 minutes back, or 90 minutes ahead just after
        // midnight, clear of the other trips of coach 33 and driver 17 (now+20, now+150, now+170).
        [Fact]
        public void ElTableroAnteriorNoCreaDosCochesEnElSectorComunAlMismoMinuto()
        {
            frmDespachoPrincipal f = AbrirAnterior();
            Activar("sectorComun");
            string sale = (Dentro(-40) < DateTime.Today ? Dentro(90) : Dentro(-40)).ToString("HHmm");
            Despachar(f, "33", "17", sale);
            Invocar(f, "timerDespachadas_Tick", null, EventArgs.Empty);
            cerrador.Textos.Clear();
            int antes = DespachosEnServidor("7").Count();
            Despachar(f, "27", "9", sale);

            // The departure's check only asks; Crear's says no.
            Assert.Equal("La media vuelta se superpone en el sector común con otra ya despachada y no puede despacharse.", cerrador.Textos.Last());
            Assert.Equal(antes, DespachosEnServidor("7").Count());
        }

        // With "completar salida" on, picking a driver fills the departure with the time now.
        [Fact]
        public void ElTableroAnteriorCompletaLaSalidaConLaHora()
        {
            frmDespachoPrincipal f = AbrirAnterior();
            Activar("completarSalida");
            DateTime antes = Dentro(0);
            Principal.Campo<ComboBox>(f, "cboChofer").Text = "9";

            Assert.Empty(cerrador.Textos);
            Assert.Contains(Principal.Campo<MaskedTextBox>(f, "txtSale").Text, new[] { antes, Dentro(0) }.Select(h => h.ToString("HH:mm")));
        }

        // Double-click on a dispatch not started, new departure, Crear: the dispatch keeps its own vehicle.
        [Fact]
        public void EditarEnElTableroAnteriorConservaElCoche()
        {
            frmDespachoPrincipal f = Manana(AbrirAnterior());
            string sale = "1000";
            Despachar(f, "33", "5", sale);
            Despachar(f, "27", "9", "1110");
            Invocar(f, "timerDespachadas_Tick", null, EventArgs.Empty);
            DataGridView grilla = Principal.Campo<DataGridView>(f, "dgvMediasVueltasDespachadas");
            grilla.CurrentCell = grilla.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["identificadorVehiculo"].Value.ToString() == "33"
                && Convert.ToDateTime(r.Cells["fechaHoraSalida"].Value).ToString("HHmm") == sale).Cells.Cast<DataGridViewCell>().First(c => c.Visible);
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grilla, new object[] { EventArgs.Empty });
            // Crear with the duration left empty is refused and leaves the dispatch on the server.
            Principal.Campo<TextBox>(f, "txtDuracion").Text = "";
            Invocar(f, "btnCrearMV_Click", null, EventArgs.Empty);
            Assert.Single(cerrador.Textos);
            Assert.Contains(XDocument.Load(servidor.RutaDatos).Root.Elements("mediasVueltasDespacho"), m => (DateTime)m.Attribute("fechaHoraDesde") == DateTime.Today.AddDays(1).AddHours(10));
            cerrador.Textos.Clear();
            DateTime nueva = DateTime.Today.AddDays(1).AddHours(10).AddMinutes(5);
            Principal.Campo<MaskedTextBox>(f, "txtSale").Text = nueva.ToString("HHmm");
            Invocar(f, "txtSale_Validating", null, new System.ComponentModel.CancelEventArgs());
            Invocar(f, "btnCrearMV_Click", null, EventArgs.Empty);

            Assert.Empty(cerrador.Textos);
            XElement datos = XDocument.Load(servidor.RutaDatos).Root;
            string codigo = (string)datos.Elements("mediasVueltasDespacho").Single(m => (DateTime)m.Attribute("fechaHoraDesde") == nueva).Attribute("codigoDespacho");
            Assert.Equal("8", (string)datos.Elements("despachos").Single(d => (string)d.Attribute("codigoDespacho") == codigo).Attribute("codigoVehiculo"));
        }

        // Double-click on a trip under way, new departure, Crear: the server keeps the edited trip, once, and not the old one.
        [Fact]
        public void EditarEnElTableroAnteriorUnDespachoEnCursoLoConserva()
        {
            frmDespachoPrincipal f = AbrirAnterior();
            // Under way: 50 minutes ago, or since midnight (the board types no departure of yesterday).
            DateTime sale = Dentro(-50);
            if (sale < DateTime.Today) sale = DateTime.Today;
            Despachar(f, "18", "11", sale.ToString("HHmm"));
            Invocar(f, "timerDespachadas_Tick", null, EventArgs.Empty);
            DataGridView grilla = Principal.Campo<DataGridView>(f, "dgvMediasVueltasDespachadas");
            grilla.CurrentCell = grilla.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["identificadorVehiculo"].Value.ToString() == "18"
                && Convert.ToDateTime(r.Cells["fechaHoraSalida"].Value) == sale).Cells.Cast<DataGridViewCell>().First(c => c.Visible);
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grilla, new object[] { EventArgs.Empty });
            DateTime nueva = sale.AddMinutes(5);
            Principal.Campo<MaskedTextBox>(f, "txtSale").Text = nueva.ToString("HHmm");
            Invocar(f, "txtSale_Validating", null, new System.ComponentModel.CancelEventArgs());
            Invocar(f, "btnCrearMV_Click", null, EventArgs.Empty);

            Assert.Empty(cerrador.Textos);
            XElement datos = XDocument.Load(servidor.RutaDatos).Root;
            List<DateTime> salidas = DespachosEnServidor("3").SelectMany(d => datos.Elements("mediasVueltasDespacho")
                .Where(m => (string)m.Attribute("codigoDespacho") == (string)d.Attribute("codigoDespacho"))).Select(m => (DateTime)m.Attribute("fechaHoraDesde")).ToList();
            Assert.Equal(new[] { 0, 1 }, new[] { sale, nueva }.Select(s => salidas.Count(x => x == s)));
        }
    }
}
