/*
 * A Windows Forms screen for dispatching trips on one view of a line, with an outbound side and an
 * optional return side. The constructor only stores the identifiers it is given and the caller's
 * thread. Load then does the setup in a fixed order: it reads printer and timing settings from an
 * XML file, sets the thread culture, builds the working tables, binds the combo boxes to them,
 * runs the bandera handlers by hand, fills the dispatched grid, and starts three timers. Any
 * failure aborts the stored thread and shows an error message. Remoting and network failures also
 * call a reconnect on a connection object that all instances share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.Remoting.Messaging;
using System.Reflection;
using System.Data;
using System.Net;
using System.Globalization;
using TicketDespacho;
using System.Xml;
using System.Runtime.InteropServices;
using BibliotecaDespacho;

namespace Despacho
{
    public partial class frmDespachoVencido : Form
    {
        /// <summary>
        /// P/Invoke declaration of the kernel32 function that sets the minimum and maximum
        /// working-set size of the process given by the handle.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool SetProcessWorkingSetSize(IntPtr proc, int min, int max);

        /// <summary>
        /// Identifiers copied from the constructor. codigoVista picks the folder that
        /// Archivo.RutaCarpetaVista gives to every file read in Load.
        /// </summary>
        int codigoVista;
        int codigoHorario;
        int codigoHorarioSinGenerar;
        int codigoSectorComun;
        int codigoVehiculo;

        string descripcionLinea;
        string descripcionHorario;

        /// <summary>
        /// Load sets this from the first row of the outbound distribution table. If that table is
        /// empty, it keeps its default of 0.
        /// </summary>
        int codigoDistribucionHoraria;
        int codigoDistribucionHorariaRegreso = 0;

        int codigoMediaVuelta;

        /// <summary>
        /// Starts true and stays true while Load binds the combo boxes. Load clears it before
        /// calling the bandera handler, sets it true again only around the Focus call, then clears
        /// it once more.
        /// </summary>
        bool inicio = true;
        /// <summary>
        /// Stays true until the very end of a successful Load. A Load that fails leaves it true.
        /// </summary>
        bool primeraVez = true;
        string abreviaturaSectorComun;
        string nombreArchivo = "";
        bool crear = false;
        bool isGeneradaPuedeDespachar = true;

        int codigoJornadaLaboralNueva = 0;
        bool actualizarDespachadas = false;
        bool isFechaCorrecta = false;
        int codigoMediaVueltaModificada = 0;
        bool isIdayVueltaimpresa = false;
        int codigoSectorComunRegreso;
        string abreviaturaSectorComunRegreso;
        bool isPuedeDespacharIgualmente;
        bool isSaleDeBandera;
        bool actualizarArchivos;
        bool isImprimeADespachar;

        bool isRangoIdaActivo;
        bool isRangoVueltaActivo;

        bool hayDespachadasNuevas;

        string varSale;
        string varLlega;
        string codigoMediaVueltaDespacho;

        /// <summary>
        /// Lower-case text literals. The CK fields below hold settings as these strings, not as
        /// bool, so a comparison must match the exact text.
        /// </summary>
        string True = "true";
        string False = "false";

        /// <summary>
        /// Each setting starts as the text "false". The two audio and voice settings start as empty
        /// strings instead.
        /// </summary>
        string CKduracionAutomatica = "false";
        string CKsectorComun = "false";
        string CKimprimirTicket = "false";
        string CKvalidarDiaProximo = "false";
        string CKcompletarSalida = "false";
        string CKvalidarFrecuenciaMaxima = "false";
        string CKhoraProxima = "false";
        string CKsoloIdas = "false";
        string CKaudioDespacho = "";
        string CKvozDespacho = "";

        int posicionTicketImpresionJuntas = 177;

        TicketDespacho.TicketDespacho ticketIDA;
        TicketDespacho.TicketDespacho ticketREG;

        /// <summary>
        /// Lookup maps keyed by string or by int code. They start empty when the form is built.
        /// </summary>
        Dictionary<string, string> relacionBanderaIdaVuelta = new Dictionary<string, string>();
        Dictionary<int, string> relacionChoferServicio = new Dictionary<int, string>();
        Dictionary<string, string> relacionCocheChofer = new Dictionary<string, string>();
        Dictionary<int, int> ultimaDuracionBanderaIda = new Dictionary<int, int>();
        Dictionary<int, int> ultimaDuracionBanderaRegreso = new Dictionary<int, int>();

        /// <summary>
        /// Parameter names written as XPath expressions. A leading "//" matches an element with
        /// that name anywhere in an XML document.
        /// </summary>
        string horarioChofer = "//horarioChofer";
        string duracionAutomatica = "//duracionAutomatica";
        string sectorComun = "//sectorComun";
        string imprimirTicket = "//imprimirTicket";
        string soloIdas = "//soloIdas";
        string imprimirCabecera = "//imprimirCabecera";
        string imprimirIdaVuelta = "//imprimirIdaVuelta";
        string validarDiaProximo = "//validarDiaProximo";
        string completarSalida = "//completarSalida";
        string validarFrecuenciaMaximaParametro = "//validarFrecuenciaMaxima";
        string mostrarPantalla = "//mostrarPantalla";
        string audioDespacho = "//audioDespacho";
        string horaProxima = "//horaProxima";

        frmImpresionT88 frm;

        BibliotecaDespacho.ControladorDespachoNuevo ctrlDespachoDinamicoGIT;

        /// <summary>
        /// Working tables. Load binds the bandera, driver, service and distribution-type tables to
        /// combo boxes, so those tables must already be filled when binding begins.
        /// </summary>
        System.Data.DataTable tablaBanderaIda;
        System.Data.DataTable tablaBanderasIda;
        System.Data.DataTable tablaTiposDeDistribucionHorariaIda;
        System.Data.DataTable tablaDistribucionesHorariasIda;
        System.Data.DataTable tablaBanderaRegreso;
        System.Data.DataTable tablaBanderasRegreso;
        System.Data.DataTable tablaTiposDeHoraRegreso;
        System.Data.DataTable tablaDistribucionesHorariasRegreso;
        System.Data.DataTable tablaDistribuciones;
        System.Data.DataTable tablaRangosHorarios;
        System.Data.DataTable tablaHorariosChofer;
        System.Data.DataTable tablaServicios;
        System.Data.DataTable tablaChoferes;
        System.Data.DataTable tblDetalleDistribucionesHorariasIdaArchivo;
        System.Data.DataTable tblDetalleDistribucionesHorariasRegresoArchivo;
        System.Data.DataTable tablaVehiculos;

        int codigoEmpresa;
        string codigoGrupo;
        string nombreEmpresa;
        string usuario;

        int codigoLinea;

        string nombreImpresora;
        string minutosDespacho;
        string idioma;

        /// <summary>
        /// The thread the caller passed in. Every error path in Load aborts it before showing its
        /// message.
        /// </summary>
        Thread tVista;
        System.Speech.Synthesis.SpeechSynthesizer synthesizer = new System.Speech.Synthesis.SpeechSynthesizer();

        Conexion conexion = new Conexion();
        /// <summary>
        /// Static, so every instance of this form uses the same connection object. Load calls its
        /// conecta method only after remoting, server, target-invocation or web errors.
        /// </summary>
        private static Conexion3g conexion3g = new Conexion3g();

        /// <summary>
        /// Set true only on the final step of a Load that succeeds. It stays false after any
        /// failure.
        /// </summary>
        bool inicioAplicacion = false;

        private System.ComponentModel.IContainer components = null;

        internal System.Windows.Forms.GroupBox GroupBox1;
        internal System.Windows.Forms.GroupBox GroupBox2;
        private System.Windows.Forms.ComboBox cboBanderaPorVistaRegreso;
        internal System.Windows.Forms.ComboBox cboTipoDeDistribucionHorariaVistaRegreso;
        internal System.Windows.Forms.MaskedTextBox txtSalidaReg;
        internal System.Windows.Forms.TextBox txtDurRegreso;
        internal System.Windows.Forms.Label lblEspera;
        internal System.Windows.Forms.Label Label12;
        internal System.Windows.Forms.CheckBox chkRegreso;
        internal System.Windows.Forms.Label Label11;
        internal System.Windows.Forms.TextBox txtEspera;
        internal System.Windows.Forms.Label Label10;
        internal System.Windows.Forms.Label Label9;
        internal System.Windows.Forms.ComboBox cboServicios;
        internal System.Windows.Forms.ComboBox cboChofer;
        internal System.Windows.Forms.TextBox txtIdentificador;
        internal System.Windows.Forms.Label Label7;
        internal System.Windows.Forms.TextBox txtDuracion;
        internal System.Windows.Forms.Button btnCrearMV;
        internal System.Windows.Forms.MaskedTextBox txtLlegada;
        internal System.Windows.Forms.Label Label6;
        internal System.Windows.Forms.MaskedTextBox txtSectorComun;
        internal System.Windows.Forms.Label Label5;
        internal System.Windows.Forms.MaskedTextBox txtSale;
        internal System.Windows.Forms.Label lblSalida;
        internal System.Windows.Forms.Label Label3;
        internal System.Windows.Forms.ComboBox cboTipoDeDistribucionHorariaVista;
        internal System.Windows.Forms.Label Label2;
        public System.Windows.Forms.ComboBox cboBanderaPorVista;
        internal System.Windows.Forms.Label lblBandera;
        internal System.Windows.Forms.Label Label8;
        internal System.Windows.Forms.GroupBox GroupBox3;
        private System.Windows.Forms.CheckBox checkFrecuenciaMaxima;
        private System.Windows.Forms.CheckBox checkCompletarSalida;
        private System.Windows.Forms.CheckBox chkImprimir;
        private System.Windows.Forms.CheckBox checkSeleccionFecha;
        private System.Windows.Forms.CheckBox ckCargaDuracionAutomatica_;
        private System.Windows.Forms.CheckBox ckValidacionMediaVuelta;
        internal System.Windows.Forms.Label lblDate;
        private System.Windows.Forms.DataGridView dgvMediasVueltasDespachadas;
        private System.Windows.Forms.DataGridViewTextBoxColumn turnoDespachadas;
        private System.Windows.Forms.DataGridViewTextBoxColumn InternoDespachadas;
        private System.Windows.Forms.DataGridViewTextBoxColumn ChoferDespachadas;
        private System.Windows.Forms.DataGridViewTextBoxColumn cBanderaDespachadas;
        private System.Windows.Forms.DataGridViewTextBoxColumn SaleDespachadas;
        private System.Windows.Forms.DataGridViewTextBoxColumn SectorComunDespachadas;
        private System.Windows.Forms.DataGridViewTextBoxColumn LlegaDespachadas;
        private System.Windows.Forms.DataGridViewTextBoxColumn DuracionDespachadas;
        private System.Windows.Forms.DataGridViewTextBoxColumn TipoDistHorariaDespachadas;
        private System.Windows.Forms.DataGridViewCheckBoxColumn reImprimirDespachadas;
        private System.Windows.Forms.Button btnEliminarDespachadas;
        private System.Windows.Forms.Timer timerReloj;
        private System.Windows.Forms.Timer timerADespachar;
        private System.Windows.Forms.Timer timerDespachadas;
        private System.Windows.Forms.CheckBox checkHoraProxima;
        private System.Windows.Forms.ContextMenuStrip cmsReimpresion;
        private System.Windows.Forms.ToolStripMenuItem tsmi;
        private System.Windows.Forms.ToolTip TTGuardar;
        private System.Windows.Forms.Button btnEditar;
        private System.Windows.Forms.Button btnNuevo;
        private System.Windows.Forms.ToolTip TTNuevo;
        private System.Windows.Forms.ToolTip TTEditar;
        private System.Windows.Forms.ToolTip TTEliminar;
        private System.Windows.Forms.Timer timerSonido;
        private System.Windows.Forms.CheckBox chkVerDiaCompleto;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox checkSoloIdas;
        private System.Windows.Forms.Label label1;

        #region fromulario

        /// <summary>
        /// Builds the components first, then copies the arguments into fields. The constructor
        /// reads no files, so a bad code shows up only when Load runs.
        /// </summary>
        public frmDespachoVencido(int _codigoVista, int _codigoHorario, string _nombreVista, int _codigoSectorComun, string _descripcionLinea,
            string _descripcionHorario, string _abreviaturaSectorComun, int _codigoLinea, int _codigoHorarioSinGenerar, int _codigoEmpresa,
            string _codigoGrupoEmpresa, string _nombreEmpresa, string _usuario, ref Thread t, int _codigoSectorComunRegreso, string _abreviaturaSectorComunRegreso)
        {
            InitializeComponent();

            codigoVista = _codigoVista;
            codigoHorario = _codigoHorario;
            codigoHorarioSinGenerar = _codigoHorarioSinGenerar;
            codigoSectorComun = _codigoSectorComun;
            descripcionLinea = _descripcionLinea;
            descripcionHorario = _descripcionHorario;
            abreviaturaSectorComun = _abreviaturaSectorComun;
            codigoLinea = _codigoLinea;
            codigoGrupo = _codigoGrupoEmpresa;
            codigoEmpresa = _codigoEmpresa;
            nombreEmpresa = _nombreEmpresa;
            usuario = _usuario;

            codigoSectorComunRegreso = _codigoSectorComunRegreso;
            abreviaturaSectorComunRegreso = _abreviaturaSectorComunRegreso;

            // The title joins the view name, user and company. For example, view "V1", user "u"
            // and company "E" give "V1 - Usuario: u - Empresa: E".
            this.Text = _nombreVista + " - Usuario: " + usuario + " - Empresa: " + nombreEmpresa;

            // Only the Thread object is stored. Aborting it from this form acts on the same thread
            // the caller created.
            tVista = t;
        }

        private void frmDespachoVencido_Load(object sender, EventArgs e)
        {
            // Date selection always starts unchecked each time the form loads.
            checkSeleccionFecha.Checked = false;

            try
            {
                // Makes sure a Despacho folder exists under the user's local application data
                // before any file work starts.
                Environment.SpecialFolder folder = Environment.SpecialFolder.LocalApplicationData;
                string dir = Environment.GetFolderPath(folder);
                DirectoryInfo direc = new DirectoryInfo(dir + @"/Despacho/");

                if (!Directory.Exists(direc.ToString()))
                {
                    Directory.CreateDirectory(direc.ToString());
                }

                XmlDocument documentoXml = new XmlDocument();
                // RecuperarRuta.VerRuta supplies the path of the settings XML. If the file is
                // missing or malformed, Load throws and the final bare catch handles it.
                documentoXml.Load(RecuperarRuta.VerRuta());

                // GetElementsByTagName returns an empty list when the tag is absent, and [0] is
                // then null. InnerText throws, and the bare catch at the end aborts the thread
                // and shows an error message.
                nombreImpresora = documentoXml.GetElementsByTagName("nombreImpresora")[0].InnerText;
                // Kept as text; it is not parsed here.
                minutosDespacho = documentoXml.GetElementsByTagName("minutosDespacho")[0].InnerText;

                // A Spanish culture with a point as the decimal separator and a comma for
                // grouping, so 1,234.5 formats and parses as in English. Long times use the
                // 24-hour HH:mm:ss pattern. Only the current UI thread gets this culture, and it
                // then governs the Int32.Parse calls below.
                System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("es-ES", true);
                ci.NumberFormat.CurrencyDecimalSeparator = ".";
                ci.NumberFormat.CurrencyGroupSeparator = ",";
                ci.NumberFormat.NumberDecimalSeparator = ".";
                ci.NumberFormat.NumberGroupSeparator = ",";
                ci.NumberFormat.PercentDecimalSeparator = ".";
                ci.NumberFormat.PercentGroupSeparator = ",";
                ci.DateTimeFormat.FullDateTimePattern = "dd/MM/yyyy HH:mm:ss";
                ci.DateTimeFormat.LongTimePattern = "HH:mm:ss";

                Thread.CurrentThread.CurrentCulture = ci;

                // Runs before the tables are built, so the settings it loads are already in place
                // when the files are written and read.
                cargarCheck();

                // Must leave tablaChoferes, tablaServicios, tablaBanderasIda and
                // tablaBanderasRegreso non-null with the columns named below. If a table is null,
                // or Columns[name] returns null for a missing column, the access throws and Load
                // ends in its catch blocks.
                this.EscribirArchivosDesconectadosYLlenarTablas();

                cboChofer.DataSource = tablaChoferes;
                cboChofer.DisplayMember = tablaChoferes.Columns["identificador"].ColumnName;
                cboChofer.ValueMember = tablaChoferes.Columns["codigoChofer"].ColumnName;
                // Clears the shown text after binding, so the box opens looking empty.
                cboChofer.Text = "";

                cboServicios.DataSource = tablaServicios;
                cboServicios.DisplayMember = tablaServicios.Columns["descripcion"].ColumnName;
                cboServicios.ValueMember = tablaServicios.Columns["codigoServicioGenerado"].ColumnName;
                cboServicios.Text = "";

                #region bandera

                cboBanderaPorVista.DataSource = tablaBanderasIda;
                cboBanderaPorVista.DisplayMember = tablaBanderasIda.Columns["descripcionBandera"].ColumnName;
                cboBanderaPorVista.ValueMember = tablaBanderasIda.Columns["codigoBandera"].ColumnName;
                cboBanderaPorVista.Text = "";

                // The return side is enabled only when there are return banderas. Otherwise it is
                // unchecked and disabled, the return combo stays unbound with empty text, and the
                // check before the return handler below then skips that handler.
                if (tablaBanderasRegreso.Rows.Count > 0)
                {
                    cboBanderaPorVistaRegreso.DataSource = tablaBanderasRegreso;
                    cboBanderaPorVistaRegreso.DisplayMember = tablaBanderasRegreso.Columns["descripcionBandera"].ColumnName;
                    cboBanderaPorVistaRegreso.ValueMember = tablaBanderasRegreso.Columns["codigoBandera"].ColumnName;
                    cboBanderaPorVistaRegreso.Text = "";
                }
                else
                {
                    chkRegreso.Checked = false;
                    GroupBox2.Enabled = false;
                }

                #endregion bandera

                #region tipoDeDistribucionHoraria

                // Both distribution-type lists are read from the same view folder: one file for
                // outbound and one for the return trip.
                tablaTiposDeDistribucionHorariaIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoTipoDistribucionIdaPorVista, Archivo.RutaCarpetaVista(codigoVista));
                cboTipoDeDistribucionHorariaVista.DataSource = tablaTiposDeDistribucionHorariaIda;
                cboTipoDeDistribucionHorariaVista.DisplayMember = tablaTiposDeDistribucionHorariaIda.Columns["descripcionTipoDistribucion"].ColumnName;
                cboTipoDeDistribucionHorariaVista.ValueMember = tablaTiposDeDistribucionHorariaIda.Columns["codigoTipoDistribucion"].ColumnName;


                tablaTiposDeHoraRegreso = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoTipoDistribucionVueltaPorVista, Archivo.RutaCarpetaVista(codigoVista));
                cboTipoDeDistribucionHorariaVistaRegreso.DataSource = tablaTiposDeHoraRegreso;
                cboTipoDeDistribucionHorariaVistaRegreso.DisplayMember = tablaTiposDeHoraRegreso.Columns["descripcionTipoDistribucion"].ColumnName;
                cboTipoDeDistribucionHorariaVistaRegreso.ValueMember = tablaTiposDeHoraRegreso.Columns["codigoTipoDistribucion"].ColumnName;

                #endregion tipoDeDistribucionHoraria

                // The file name is built from two values. One is codigoBanderaGenerada of the
                // selected outbound bandera; the other is codigoTipoDistribucionHorariaGenerada of
                // the selected type. If either combo has no selected item, the cast yields null
                // and Row throws. A value that is not an integer makes Int32.Parse throw.
                tablaDistribucionesHorariasIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(Int32.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), Int32.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())), Archivo.RutaCarpetaVista(codigoVista));

                // With no distribution rows, the duration box keeps its designer value and
                // codigoDistribucionHoraria keeps its earlier value.
                if (tablaDistribucionesHorariasIda.Rows.Count != 0)
                {
                    codigoDistribucionHoraria = Int32.Parse(tablaDistribucionesHorariasIda.Rows[0]["codigoDistribucionHorariaGenerada"].ToString());
                    txtDuracion.Text = tablaDistribucionesHorariasIda.Rows[0]["duracion"].ToString();
                    // Cyan marks a duration that was taken from the distribution file.
                    txtDuracion.BackColor = System.Drawing.Color.Cyan;
                }

                inicio = false;

                try
                {
                    // The handler is called directly, because binding did not run it with inicio
                    // cleared. If it fails, the thread is aborted and Load returns before the
                    // timers start.
                    cboBanderaPorVista_SelectedIndexChanged(sender, e);
                }
                catch (Exception)
                {
                    tVista.Abort();
                    System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorRecuperarVistas.ToString(), "Error", MessageBoxButtons.OK);
                    return;
                }

                if (cboBanderaPorVistaRegreso.Text != "")
                {
                    // Runs only when the return combo shows text, which never happens on the
                    // no-return path set up above.
                    cboBanderaPorVistaRegreso_SelectedIndexChanged(sender, e);
                }

                // The return departure and duration are cleared after the handlers run. This
                // leaves them empty and grey whatever the handlers wrote.
                txtSalidaReg.Text = "";
                txtSalidaReg.BackColor = System.Drawing.SystemColors.Control;

                #region Tabla MediasVueltasDespachadas

                try
                {
                    // Failures loading the dispatched grid get their own message, then the same
                    // abort and early return.
                    CargarGrillaMVDespachadas();
                }
                catch
                {
                    tVista.Abort();
                    System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorRecuperar.ToString(), "Error", MessageBoxButtons.OK);
                    return;
                }

                #endregion Tabla MediasVueltasDespachadas

                #region regreso

                txtDurRegreso.Text = "";
                txtDurRegreso.BackColor = System.Drawing.SystemColors.Control;

                #endregion regreso

                // Focus is given while inicio is true, then inicio is cleared again.
                inicio = true;

                cboBanderaPorVista.Focus();

                inicio = false;

                primeraVez = false;

                inicioAplicacion = true;

                // The three timers are started only on this final success path. Every error branch
                // returns before reaching it, so a failed load leaves them stopped.
                this.timerADespachar.Start();
                this.timerDespachadas.Start();
                this.timerSonido.Start();

            }
            catch (System.Runtime.Remoting.RemotingTimeoutException)
            {
                tVista.Abort();
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 1 ", MessageBoxButtons.OK);
                // The reconnect is attempted after the abort and after the modal message has been
                // closed.
                conexion3g.conecta();
                return;
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                tVista.Abort();
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 2 ", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Runtime.Remoting.ServerException)
            {
                tVista.Abort();
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 3 ", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Reflection.TargetInvocationException)
            {
                tVista.Abort();
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 4 ", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Net.WebException)
            {
                tVista.Abort();
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 5", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch
            {
                tVista.Abort();
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                return;
            }
        }

        #endregion fromulario


    }
}
