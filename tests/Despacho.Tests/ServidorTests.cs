using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BibliotecaDespacho;
using Xunit;

namespace Despacho.Tests
{
    /// <summary>
    /// Makes xUnit build the one ServidorFixture before these tests and dispose it after them; the
    /// class takes no constructor parameter, as it needs neither the folder nor the data path.
    /// </summary>
    [Collection("Servidor")]
    public class ServidorTests
    {
        /// <summary>
        /// Reads one column's cell values as text, one per grid row in display order; a cell whose
        /// Value is null would throw at ToString.
        /// </summary>
        private static List<string> Columna(DataGridView grilla, string columna)
        {
            return grilla.Rows.Cast<DataGridViewRow>().Select(f => f.Cells[columna].Value.ToString()).ToList();
        }

        private static ControladorDespachoNuevo Proxy()
        {
            return new Conexion().ConexionesDespachoDinamicoGIT();
        }

        [Fact]
        public void LaLicenciaSiempreSeNiega()
        {
            Conexion conexion = new Conexion();
            ControladorDespachoNuevo ctrl = conexion.ConexionesDespachoDinamicoGIT();
            // The connection check passes, so the refusal on the next line comes from the
            // validation itself and not from an unreachable server.
            Assert.True(conexion.ExisteConexion(ctrl));
            Assert.False(ctrl.ValidarUsuarioAplicacionDespacho(1, "Despacho", 1, 1));
        }

        [Fact]
        public void HorariosListaLosHorariosDeLaLineaElegida()
        {
            using (var form = new frmHorarios(1, "1", "es-ES"))
            {
                // Load only runs once the form is shown and the message queue is pumped; before
                // that the grid is empty.
                form.Show();
                Application.DoEvents();
                DataGridView grilla = Principal.Campo<DataGridView>(form, "dgvHorarios");
                Assert.Equal(new[] { "Hábil", "Sábado" }, Columna(grilla, "descripcion"));
                // The form hides the other columns it names; codigoLinea (the view pickers filter on it) stays.
                Assert.Equal(new[] { "descripcion", "codigoLinea" }, grilla.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.Name));
                // The description column must take most of the grid's width; this is checked again
                // after the line changes, because the grid is filled anew.
                Assert.True(grilla.Columns["descripcion"].Width > grilla.Width / 2);
                // Choosing the second line refilters the grid at once, through the combo's change
                // event, down to that line's single schedule.
                Principal.Campo<ComboBox>(form, "cboLineas").SelectedIndex = 1;
                Assert.Equal(new[] { "Hábil Norte" }, Columna(grilla, "descripcion"));
                Assert.True(grilla.Columns["descripcion"].Width > grilla.Width / 2);
            }
        }

        [Fact]
        public void DistribucionesMuestraLasDuracionesDeLaBanderaYElTipo()
        {
            // The arguments frmHorarios passes for schedule "Hábil" (100) of line 1 (10).
            using (var form = new frmDistribucionesHorarias(100, 10, 1, "1"))
            {
                form.Show();
                Application.DoEvents();
                DataGridView grilla = Principal.Campo<DataGridView>(form, "dgvDistribucionesHorarias");
                Assert.Equal("IC", Principal.Campo<ComboBox>(form, "cboBandera").Text);
                Assert.Equal("Valle", Principal.Campo<ComboBox>(form, "cboTipoDeDistribucionesHorarias").Text);
                // Rows of flag IC and type Valle, in duration order, with their CEN column on the
                // next line.
                Assert.Equal(new[] { "55", "60", "80" }, Columna(grilla, "duracion"));
                Assert.Equal(new[] { "20", "22", "30" }, Columna(grilla, "CEN"));
                Assert.False(grilla.Columns["codigoDistribucionHoraria"].Visible);
                // Type "Nocturno" only has trips of flag IC: switching to VC offers VC's types.
                ComboBox tipos = Principal.Campo<ComboBox>(form, "cboTipoDeDistribucionesHorarias");
                ComboBox banderas = Principal.Campo<ComboBox>(form, "cboBandera");
                // Setting SelectedIndex raises the change event synchronously, so the grid can be
                // read without pumping.
                tipos.SelectedIndex = tipos.FindStringExact("Nocturno");
                Assert.Equal(new[] { "90" }, Columna(grilla, "duracion"));
                banderas.SelectedIndex = banderas.FindStringExact("VC");
                // FindStringExact gives -1 when no item matches: the type list has been refilled
                // for VC.
                Assert.Equal(-1, tipos.FindStringExact("Nocturno"));
                Assert.Equal(new[] { "50" }, Columna(grilla, "duracion"));
            }
        }

        /// <summary>
        /// Opens the call-up form for one driver in es-ES culture, runs accion while the form is
        /// still open, then disposes it; the finally puts the culture back even when an assertion
        /// inside throws.
        /// </summary>
        private static void EnCitaciones(Action<frmCitaciones> accion, string chofer = "5")
        {
            CultureInfo cultura = Thread.CurrentThread.CurrentCulture;
            // The dispatcher's culture, as the README's start command sets it: day-first dates.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("es-ES");
            try
            {
                using (var form = new frmCitaciones(1, 1, "Transportes del Sur", "1"))
                {
                    form.Show();
                    Application.DoEvents();
                    // Driver "5" has the open call-up 06:00 of today; its last trip not cut arrives 13:40.
                    ComboBox choferes = Principal.Campo<ComboBox>(form, "cboChoferes");
                    // Clearing the selection first makes the next assignment a real change, so the
                    // change event fires even if the driver was already selected.
                    choferes.SelectedIndex = -1;
                    // Picking the driver must load the call-up without showing any message box.
                    Assert.Empty(Mensajes.Durante(() => choferes.SelectedIndex = choferes.FindStringExact(chofer)));
                    accion(form);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultura;
            }
        }

        [Fact]
        public void CitacionSeCierraConLaHoraElegida()
        {
            EnCitaciones(form =>
            {
                DateTimePicker fin = Principal.Campo<DateTimePicker>(form, "dtpFinalizacion");
                Assert.Equal(DateTime.Today.AddHours(13).AddMinutes(40), fin.Value);
                // 14:00 is later than the 13:40 last arrival, so the save is accepted and the
                // call-up combo is disabled afterwards.
                fin.Value = DateTime.Today.AddHours(14);
                Assert.Empty(Mensajes.Durante(() => Principal.Campo<Button>(form, "btnGuardar").PerformClick()));
                Assert.False(Principal.Campo<ComboBox>(form, "cboCitaciones").Enabled);
            });
            // Call-up 1 is driver 5's; it is read back after the form has been disposed.
            DataRow citacion = Proxy().RecuperarCitacionPorCodigo(1, 1).Tables["tablaCitacionActiva"].Rows[0];
            Assert.Equal(DateTime.Today.AddHours(14), citacion["fechaHoraFin"]);
        }

        // The end the form proposes is saved as it is: driver "23"'s call-up starts at 04:40:20 and its last trip
        // arrives at 05:40:30; the newer call-up of driver "25" has only a cut trip, so now is proposed.
        [Theory]
        [InlineData("23", 4)]
        [InlineData("25", 6)]
        public void CitacionSeCierraConElFinPropuesto(string chofer, int citacion)
        {
            // Set inside the callback and asserted only after the form is closed, against the
            // value stored on the server.
            DateTime fin = DateTime.MinValue;
            EnCitaciones(form =>
            {
                fin = Principal.Campo<DateTimePicker>(form, "dtpFinalizacion").Value;
                Assert.Empty(Mensajes.Durante(() => Principal.Campo<Button>(form, "btnGuardar").PerformClick()));
            }, chofer);
            // Compared to the exact picker value, seconds included, so the proposed end must be
            // stored unchanged.
            Assert.Equal(fin, Proxy().RecuperarCitacionPorCodigo(1, citacion).Tables["tablaCitacionActiva"].Rows[0]["fechaHoraFin"]);
        }

        [Fact]
        public void CitacionNoSeCierraAntesDeLaUltimaLlegada()
        {
            // Taken before the attempt, so the check holds whatever earlier tests stored for this
            // call-up.
            object finAntes = Proxy().RecuperarCitacionPorCodigo(1, 1).Tables["tablaCitacionActiva"].Rows[0]["fechaHoraFin"];
            EnCitaciones(form =>
            {
                // 13:30 is ten minutes before the 13:40 last arrival, so the save must be refused
                // with that message and the stored end left as it was.
                Principal.Campo<DateTimePicker>(form, "dtpFinalizacion").Value = DateTime.Today.AddHours(13).AddMinutes(30);
                var mensajes = Mensajes.Durante(() => Principal.Campo<Button>(form, "btnGuardar").PerformClick());
                Assert.Contains(mensajes, m => m.Contains("debe ser mayor a la ultima media vuelta"));
            });
            Assert.Equal(finAntes, Proxy().RecuperarCitacionPorCodigo(1, 1).Tables["tablaCitacionActiva"].Rows[0]["fechaHoraFin"]);
        }

        private static frmVistas AbrirVistas()
        {
            // The splash thread is never started; the constructor only needs one passed by ref.
            Thread splash = new Thread(() => { });
            var form = new frmVistas(1, "1", "Transportes del Sur", "1", ref splash, true, 501);
            form.Show();
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void VistasReescribeLosArchivosDesconectados()
        {
            string banderasIda = "C:/DespachoDesconectado/Vistas/Vista1/BandeIda.txt";
            // The first opening writes the disconnected files; one is deleted and the second
            // opening must write it again. These C:/ paths are relative, so they land in the
            // fixture's folder, which is the current directory.
            using (AbrirVistas()) { }
            File.Delete(banderasIda);
            using (AbrirVistas()) { }
            Assert.Contains("IC", File.ReadAllText(banderasIda));
            Assert.True(File.Exists("C:/DespachoDesconectado/Vistas/Vista4/TiDisHoR.txt"));
        }

        [Fact]
        public void VistasListaSoloLasVistasDelHorario()
        {
            using (frmVistas form = AbrirVistas())
            {
                Principal.Campo<ComboBox>(form, "cboLineas").SelectedIndex = 0;
                ComboBox horarios = Principal.Campo<ComboBox>(form, "cboHorarios");
                // Line 1 is shown from the start: only its schedules are offered.
                Assert.Equal(new[] { "Hábil", "Sábado" }, horarios.Items.Cast<object>().Select(horarios.GetItemText));
                horarios.SelectedIndex = horarios.FindStringExact("Hábil");
                // Pumped so the views of the chosen schedule are loaded before the grid is read.
                Application.DoEvents();
                DataGridView grilla = Principal.Campo<DataGridView>(form, "dgvVistas");
                Assert.Equal(new[] { "Centro mañana", "Centro tarde" }, Columna(grilla, "descripcionVista"));
                Assert.Equal(new[] { "IC", "IC" }, Columna(grilla, "abreviaturaBanderasIda"));
            }
        }

        [Fact]
        public void DespachoEnviadoApareceEnLasMediasVueltasDeLaVista()
        {
            // The half-trip table as the board builds it: text columns, dates in its es-ES culture.
            DateTime salida = DateTime.Now.AddMinutes(20);
            // Drops seconds and milliseconds, e.g. 10:37:42.5 becomes 10:37:00, so the value
            // stored from the minute-only text compares equal below.
            salida = new DateTime(salida.Year, salida.Month, salida.Day, salida.Hour, salida.Minute, 0);
            DataTable mediasVueltas = new DataTable();
            // Columns added without a type hold strings, as on the board, so dates travel as es-ES
            // text.
            foreach (string c in new[] { "codigoMediaVueltaDespacho", "codigoMediaVueltaPlantilla", "fechaHoraDesde", "codigoBanderaGenerada", "codigoTipoDistribucionHorariaGenerada", "duracion", "fechaHoraHasta", "orden" })
                mediasVueltas.Columns.Add(c);
            CultureInfo es = new CultureInfo("es-ES");
            // View 4 (line 2) with vehicle 24 and driver 15, which no other test uses.
            mediasVueltas.Rows.Add("0", "0", salida.ToString(es), "1003", "2004", "40", salida.AddMinutes(40).ToString(es), "1");
            // The second half-trip leaves at +45, five minutes after the first arrives at +40, and
            // arrives at +85.
            mediasVueltas.Rows.Add("0", "0", salida.AddMinutes(45).ToString(es), "1004", "2004", "40", salida.AddMinutes(85).ToString(es), "2");
            ControladorDespachoNuevo ctrl = Proxy();
            string resultado = ctrl.InsertarActualizarDespachoYCitacion(1, 1, 0, 1200, 4005, 6, 6, mediasVueltas, 0, 3, 4, salida.AddMinutes(-30));
            // The result is the dispatch code and a status separated by '|'; only "ok" means it
            // was saved.
            Assert.Equal("ok", resultado.Split('|')[1]);

            DataSet ds = ctrl.RecuperarMediasVueltasDespachoEscritorio2(1, 1, 1200, 4, false, false);
            // Exactly one outbound row must belong to the new dispatch; Single throws on none or
            // several.
            DataRow ida = ds.Tables[0].Select("codigoDespacho=" + resultado.Split('|')[0]).Single();
            Assert.Equal(salida, ida["fechaHoraSalida"]);
            Assert.Equal(3008, ida["codigoDistribucionHorariaGenerada"]);
            Assert.Equal("Ida Norte - Normal", ida["banderaDistribucionHoraria"]);
            Assert.Equal(15, ida["minutosSectorComun"]);
            Assert.Equal(1, ida["codigoEstadoDespacho"]);
            // The second table holds the return half-trip of the same dispatch, with its own
            // generated distribution.
            Assert.Equal(3009, ds.Tables[1].Select("codigoDespacho=" + resultado.Split('|')[0]).Single()["codigoDistribucionHorariaGenerada"]);
            // Driver 15 had no call-up: one is opened at the given start and holds the trip.
            DataSet citacion = ctrl.RecuperarCitacionActivaYMediasVueltasPorChofer(1, 6);
            Assert.Equal(salida.AddMinutes(-30), citacion.Tables["tablaCitacionActiva"].Rows[0]["fechaHoraInicio"]);
            // The call-up's half-trips include the return's +85 arrival, so the new dispatch is
            // part of it.
            Assert.Contains(salida.AddMinutes(85), citacion.Tables["tablaMediasVueltas"].AsEnumerable().Select(r => (DateTime)r["fechaHoraLlegada"]));
        }

        [Fact]
        public void DespachoConDuracionSinDistribucionNoSeGuarda()
        {
            DataTable mediasVueltas = new DataTable();
            // Only the columns this rejection needs; the dispatch and template codes are left out.
            foreach (string c in new[] { "fechaHoraDesde", "codigoBanderaGenerada", "codigoTipoDistribucionHorariaGenerada", "duracion", "fechaHoraHasta", "orden" })
                mediasVueltas.Columns.Add(c);
            mediasVueltas.Rows.Add(DateTime.Now.ToString(new CultureInfo("es-ES")), "1003", "2004", "57", DateTime.Now.AddMinutes(57).ToString(new CultureInfo("es-ES")), "1");
            // The flag and type match the previous test, but 57 minutes is a duration with no
            // distribution, so any status but "ok" passes.
            Assert.NotEqual("ok", Proxy().InsertarActualizarDespachoYCitacion(1, 1, 0, 1200, 4006, 6, 6, mediasVueltas, 0, 3, 1, DateTime.MinValue).Split('|')[1]);
        }

        [Fact]
        public void TableroRecibeCheckInsYNovedadesDeLaEntidad()
        {
            Thread splash = new Thread(() => { });
            // As frmVistas opens the board for view 1 with the entity code 501 of company 1.
            using (var form = new frmDespachoPrincipalNuevo(1, 1100, "Centro mañana", 2, "Linea 1", "Hábil", "CEN", 110, 100, 1, "1", "Transportes del Sur", "1", ref splash, 2, "CEN", true, 501))
            {
                // The constructor loads the notices; only the one still in force is kept.
                Assert.Equal(new[] { "9" }, Principal.Campo<List<NovedadChofer>>(form, "listaNovedadesChoferes").Select(n => n.Chofer));
                // The method is private, so it is called through reflection; it fills
                // listaCheckIn, read on the next line.
                form.GetType().GetMethod("ActualizarListadoCheckIn", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
                var checkIns = Principal.Campo<List<CheckIn>>(form, "listaCheckIn");
                // Each check-in as driver/vehicle, in list order.
                Assert.Equal(new[] { "5/12", "7/15" }, checkIns.Select(c => c.Chofer + "/" + c.Vehiculo));
            }
        }
    }
}
