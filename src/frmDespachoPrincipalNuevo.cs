/*
 * Sets up one dispatch view: the constructor stores the view, schedule, line, sector and company
 * codes it is given and shows or hides the citation controls, and the Load handler then does the
 * rest of the setup. Load reads the printer, dispatch minutes and print header settings from an
 * XML file. It sets the thread culture, fills the DataTables from local files and binds them to
 * the combos. It then runs the flag selection handlers and fills the dispatched grid. Only after
 * all of that does it start three timers. Any failure during Load aborts the thread passed in by
 * reference and shows a message; remoting and network errors also call conexion3g.conecta().
 */
using Despacho.Resources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Speech.Synthesis;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace Despacho
{
    public partial class frmDespachoPrincipalNuevo : System.Windows.Forms.Form
    {
        #region "Variables"

        private int codigoVista;
        private int codigoHorario;
        private int codigoHorarioSinGenerar;
        private int codigoSectorComun;
        private int codigoVehiculo;
        /// <summary>
        /// Starts at 0, unlike the other codes, which are unset until they are assigned.
        /// </summary>
        private int codigoDistribucionHorariaRegreso = 0;

        private string descripcionLinea;
        private string descripcionHorario;

        private int codigoDistribucionHoraria;
        private int codigoMediaVuelta;
        private string abreviaturaSectorComun;
        private int codigoSectorComunRegreso;
        private string abreviaturaSectorComunRegreso;

        private bool isPuedeDespacharIgualmente;
        private bool isSaleDeBandera;
        private bool actualizarArchivos;
        /// <summary>
        /// Load sets this to false before calling cboBanderaPorVista_SelectedIndexChanged directly,
        /// and sets it to true only around the Focus call at the end.
        /// </summary>
        private bool inicio = true;
        /// <summary>
        /// Stays true until Load reaches its final setup steps, so it is still true if Load returns
        /// early on an error.
        /// </summary>
        private bool primeraVez = true;
        private bool isImprimeADespachar;
        private bool isRangoIdaActivo;
        private bool isRangoVueltaActivo;

        private bool hayDespachadasNuevas;
        private string varSale;
        private string varLlega;
        private Dictionary<string, string> relacionBanderaIdaVuelta = new Dictionary<string, string>();
        private Dictionary<int, string> relacionChoferServicio = new Dictionary<int, string>();
        private Dictionary<string, string> relacionCocheChofer = new Dictionary<string, string>();

        private bool crear = false;
        private string nombreArchivo = "";
        private bool isGeneradaPuedeDespachar = true;
        private int codigoJornadaLaboralNueva = 0;
        private bool actualizarDespachadas = false;
        private bool isFechaCorrecta = false;

        private int codigoMediaVueltaModificada = 0;
        private string codigoMediaVueltaDespacho;
        private bool isIdayVueltaimpresa = false;

        private Dictionary<int, int> ultimaDuracionBanderaIda = new Dictionary<int, int>();
        private Dictionary<int, int> ultimaDuracionBanderaRegreso = new Dictionary<int, int>();

        /// <summary>
        /// String forms of the two boolean states that the CK fields below hold; every CK flag
        /// starts as "false" except the audio and voice ones, which start empty.
        /// </summary>
        private string True = "true";
        private string False = "false";
        private string CKduracionAutomatica = "false";
        private string CKsectorComun = "false";
        private string CKimprimirTicket = "false";
        private string CKvalidarDiaProximo = "false";
        private string CKcompletarSalida = "false";
        private string CKvalidarFrecuenciaMaxima = "false";
        private string CKhoraProxima = "false";
        private string CKsoloIdas = "false";
        private string CKaudioDespacho = "";
        private string CKvozDespacho = "";

        /// <summary>
        /// XPath expressions of the form //name, which match an element with that name at any depth
        /// of an XML document.
        /// </summary>
        private string horarioChofer = "//horarioChofer";
        private string duracionAutomatica = "//duracionAutomatica";
        private string sectorComun = "//sectorComun";
        private string imprimirTicket = "//imprimirTicket";
        private string soloIdas = "//soloIdas";
        private string imprimirCabecera = "//imprimirCabecera";
        private string imprimirIdaVuelta = "//imprimirIdaVuelta";
        private string validarDiaProximo = "//validarDiaProximo";
        private string completarSalida = "//completarSalida";
        private string validarFrecuenciaMaximaParametro = "//validarFrecuenciaMaxima";
        private string mostrarPantalla = "//mostrarPantalla";
        private string audioDespacho = "//audioDespacho";
        private string horaProxima = "//horaProxima";

        /// <summary>
        /// Ticket objects for the outbound (IDA) and return (REG) legs.
        /// </summary>
        private TicketDespacho.TicketDespacho ticketIDA;
        private TicketDespacho.TicketDespacho ticketREG;
        //Controles
        private frmImpresionT88 frm;

        private BibliotecaDespacho.ControladorDespachoNuevo ctrlDespachoDinamicoGIT;

        #region DataTable

        #region IDA
        /// <summary>
        /// The outbound tables. tablaBanderasIda feeds cboBanderaPorVista, and
        /// tablaDistribucionesHorariasIda is read from the file chosen by the selected flag and
        /// distribution type.
        /// </summary>
        private DataTable tablaBanderaIda;
        private DataTable tablaBanderasIda;
        private DataTable tablaTiposDeDistribucionHorariaIda;
        private DataTable tablaDistribucionesHorariasIda;
        #endregion IDA

        #region VUELTA
        /// <summary>
        /// Return-leg counterparts of the IDA tables; when tablaBanderasRegreso is empty, Load
        /// disables the return group box.
        /// </summary>
        private DataTable tablaBanderaRegreso;
        private DataTable tablaBanderasRegreso;
        private DataTable tablaTiposDeHoraRegreso;
        private DataTable tablaDistribucionesHorariasRegreso;
        #endregion VUELTA

        private DataTable tablaDistribuciones;
        private DataTable tablaRangosHorarios;

        /// <summary>
        /// tablaChoferes must have "identificador" and "codigoChofer" columns, and tablaServicios
        /// must have "descripcion" and "codigoServicioGenerado", because Load binds the combos by
        /// those names.
        /// </summary>
        private DataTable tablaHorariosChofer;
        private DataTable tablaServicios;
        private DataTable tablaChoferes;
        private DataTable tblDetalleDistribucionesHorariasIdaArchivo;
        private DataTable tblDetalleDistribucionesHorariasRegresoArchivo;
        private DataTable tablaVehiculos;

        #endregion DataTable

        private int codigoEmpresa;
        private string codigoGrupo;
        private string nombreEmpresa;
        private string usuario;
        private int codigoLinea;
        private string nombreImpresora;
        /// <summary>
        /// Kept as the raw text of the minutosDespacho element in the XML settings, not as a
        /// number.
        /// </summary>
        private string minutosDespacho;
        private string idioma;
        /// <summary>
        /// The thread handed to the constructor by reference; Load calls Abort on it whenever setup
        /// fails.
        /// </summary>
        private Thread tVista;

        private Conexion conexion = new Conexion();
        /// <summary>
        /// Static, so every instance of this form shares one Conexion3g; Load calls conecta on it
        /// after remoting, invocation or web errors.
        /// </summary>
        private static Conexion3g conexion3g = new Conexion3g();
        private bool inicioAplicacion = false;
        private System.Speech.Synthesis.SpeechSynthesizer synthesizer = new System.Speech.Synthesis.SpeechSynthesizer();

        /// <summary>
        /// Win32 import that sets the minimum and maximum working set sizes of the given process.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "SetProcessWorkingSetSize")]
        public static extern bool SetProcessWorkingSetSize(IntPtr proc, int min, int max);

        /// <summary>
        /// Both lists are created in the constructor, before ActualizarListadoNovedadesChoferes
        /// runs.
        /// </summary>
        private List<CheckIn> listaCheckIn;
        private List<NovedadChofer> listaNovedadesChoferes;

        #region Citación

        /// <summary>
        /// Controls whether the citation start and end pickers, their labels, the finish button and
        /// their panel are visible.
        /// </summary>
        private bool usaCitacion = false;

        #endregion Citación

        private string choferIngresado;

        /// <summary>
        /// Header lines for printouts, read from the XML settings in Load.
        /// </summary>
        private string membreteImpresionTitulo;
        private string membreteImpresionSubTitulo1;
        private string membreteImpresionSubTitulo2;
        private DatosImpresionA4 datosImpresionA4;
        int codigoEntidadQGood = 0;
        int posicionTicketImpresionJuntas = 177;

        internal GroupBox GroupBox1;
        internal Button btnSalir;
        private Button btnLimpiar;
        internal GroupBox GroupBox2;
        private ComboBox cboBanderaPorVistaRegreso;
        internal ComboBox cboTipoDeDistribucionHorariaVistaRegreso;
        internal MaskedTextBox txtSalidaReg;
        internal TextBox txtDurRegreso;
        internal Label lblEspera;
        internal Label Label12;
        internal CheckBox chkRegreso;
        internal Label Label11;
        internal TextBox txtEspera;
        internal Label Label10;
        internal Label Label9;
        internal ComboBox cboServicios;
        internal ComboBox cboChofer;
        internal TextBox txtIdentificador;
        internal Label Label7;
        internal TextBox txtDuracion;
        internal Button btnCrearMV;
        internal MaskedTextBox txtLlegada;
        internal Label Label6;
        internal MaskedTextBox txtSectorComun;
        internal Label Label5;
        internal MaskedTextBox txtSale;
        internal Label lblSalida;
        internal Label Label3;
        internal ComboBox cboTipoDeDistribucionHorariaVista;
        internal Label Label2;
        public ComboBox cboBanderaPorVista;
        internal Label lblBandera;
        internal Label Label8;
        internal GroupBox GroupBox3;
        private CheckBox checkFrecuenciaMaxima;
        private CheckBox checkCompletarSalida;
        private CheckBox chkImprimir;
        private CheckBox checkSeleccionFecha;
        private CheckBox ckCargaDuracionAutomatica_;
        private CheckBox ckValidacionMediaVuelta;
        internal Label lblDate;
        private DataGridView dgvMediasVueltasDespachadas;
        private DataGridViewTextBoxColumn turnoDespachadas;
        private DataGridViewTextBoxColumn InternoDespachadas;
        private DataGridViewTextBoxColumn ChoferDespachadas;
        private DataGridViewTextBoxColumn cBanderaDespachadas;
        private DataGridViewTextBoxColumn SaleDespachadas;
        private DataGridViewTextBoxColumn SectorComunDespachadas;
        private DataGridViewTextBoxColumn LlegaDespachadas;
        private DataGridViewTextBoxColumn DuracionDespachadas;
        private DataGridViewTextBoxColumn TipoDistHorariaDespachadas;
        private DataGridViewCheckBoxColumn reImprimirDespachadas;
        private Button btnEliminarDespachadas;
        /// <summary>
        /// Load starts timerADespachar, timerDespachadas and timerSonido; timerGeneracion,
        /// timerActualizarVehiculos and CargarNovedadesChoferes are not started there.
        /// </summary>
        private System.Windows.Forms.Timer timerReloj;
        private System.Windows.Forms.Timer timerADespachar;
        private System.Windows.Forms.Timer timerDespachadas;
        private DataGridView dgvMediasVueltasADespachar;
        private DataGridViewTextBoxColumn Turno;
        private DataGridViewTextBoxColumn Interno;
        private DataGridViewTextBoxColumn Chofer;
        private DataGridViewTextBoxColumn Bandera;
        private DataGridViewTextBoxColumn Sale;
        private DataGridViewTextBoxColumn Llega;
        private DataGridViewTextBoxColumn Duracion;
        private DataGridViewTextBoxColumn TipoDistribucionHoraria;
        private DataGridViewButtonColumn reImprimirADespachar;
        private CheckBox checkHoraProxima;
        private ContextMenuStrip cmsReimpresion;
        private ToolStripMenuItem tsmi;
        private ToolTip TTGuardar;
        private Button btnEditar;
        private Button btnNuevo;
        private ToolTip TTNuevo;
        private ToolTip TTEditar;
        private ToolTip TTEliminar;
        private System.Windows.Forms.Timer timerSonido;
        private CheckBox chkVerDiaCompleto;
        private Panel panel1;
        private CheckBox checkSoloIdas;
        private DateTimePicker dtpInicioCitacion;
        internal Label lblInicioCitacion;
        private DateTimePicker dtpFinCitacion;
        private Button btnFinalizarCitacion;
        private Label lbFinCitacion;
        private System.Windows.Forms.Timer timerGeneracion;
        private FlowLayoutPanel flpFinCitacion;
        private System.Windows.Forms.Timer timerActualizarVehiculos;
        private System.Windows.Forms.Timer CargarNovedadesChoferes;
        private System.Drawing.Printing.PrintDocument ImprimirTicketA4;

        private System.ComponentModel.IContainer components = null;
        #endregion "Variables"

        #region "Constructor"

        /// <summary>
        /// Stores the context of the view without loading any data files; file loading and combo
        /// binding wait for the Load event.
        /// </summary>
        public frmDespachoPrincipalNuevo(int _codigoVista, int _codigoHorario, string _nombreVista, int _codigoSectorComun,
                                  string _descripcionLinea, string _descripcionHorario, string _abreviaturaSectorComun, int _codigoLinea, int _codigoHorarioSinGenerar,
                                  int _codigoEmpresa, string _codigoGrupoEmpresa, string _nombreEmpresa, string _usuario, ref Thread t,
                                  int _codigoSectorComunRegreso, string _abreviaturaSectorComunRegreso, bool _usaCitacion, int _codigoEntidadQgood)
        {
            // Any exception here becomes a message box and the constructor still returns, so the
            // form can be left partly initialized.
            try
            {
                // Must run first, because every following line sets properties on controls that it
                // creates.
                InitializeComponent();
                this.codigoVista = _codigoVista;
                this.codigoHorario = _codigoHorario;
                this.codigoHorarioSinGenerar = _codigoHorarioSinGenerar;
                this.codigoSectorComun = _codigoSectorComun;
                this.descripcionLinea = _descripcionLinea;
                this.descripcionHorario = _descripcionHorario;
                this.abreviaturaSectorComun = _abreviaturaSectorComun;
                this.codigoLinea = _codigoLinea;
                this.codigoGrupo = _codigoGrupoEmpresa;
                this.codigoEmpresa = _codigoEmpresa;
                this.nombreEmpresa = _nombreEmpresa;
                this.usuario = _usuario;
                this.codigoSectorComunRegreso = _codigoSectorComunRegreso;
                this.abreviaturaSectorComunRegreso = _abreviaturaSectorComunRegreso;
                this.usaCitacion = _usaCitacion;
                this.codigoEntidadQGood = _codigoEntidadQgood;

                // Title shows the view name, the user and the company, for example "Vista -
                // Usuario: ana - Empresa: X".
                this.Text = _nombreVista + " - Usuario: " + this.usuario + " - Empresa: " + this.nombreEmpresa;

                // Keeps the caller's thread so that Load can abort it when setup fails.
                this.tVista = t;

                // Custom format of two-digit day, month, four-digit year and 24-hour time without
                // seconds; the start picker is only visible when citation is in use.
                this.dtpInicioCitacion.Format = DateTimePickerFormat.Custom;
                this.dtpInicioCitacion.CustomFormat = "dd/MM/yyyy HH:mm";
                this.dtpInicioCitacion.Visible = usaCitacion;
                this.lblInicioCitacion.Visible = usaCitacion;
                this.dtpInicioCitacion.Value = System.DateTime.Now;

                // The end picker uses the same format and also starts at the current time.
                this.dtpFinCitacion.Format = DateTimePickerFormat.Custom;
                this.dtpFinCitacion.CustomFormat = "dd/MM/yyyy HH:mm";
                this.dtpFinCitacion.Value = System.DateTime.Now;

                // All the citation end controls share the same visibility as the start picker.
                this.lbFinCitacion.Visible = usaCitacion;
                this.dtpFinCitacion.Visible = usaCitacion;
                this.btnFinalizarCitacion.Visible = usaCitacion;
                this.flpFinCitacion.Visible = usaCitacion;

                this.listaCheckIn = new List<CheckIn>();

                this.listaNovedadesChoferes = new List<NovedadChofer>();

                // Runs once the list above has been created.
                this.ActualizarListadoNovedadesChoferes();

                datosImpresionA4 = new DatosImpresionA4();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error inicializar ", MessageBoxButtons.OK);
            }
        }

        #endregion "Constructor"

        #region "Eventos"

        /// <summary>
        /// Reads the settings, sets up the culture and the data, and binds the UI in a fixed order.
        /// Every step inside the outer try can stop the view through one of the catch blocks below.
        /// </summary>
        private void frmDespachoPrincipalNuevo_Load(object sender, EventArgs e)
        {
            // Date selection starts unchecked on every load.
            this.checkSeleccionFecha.Checked = false;
            try
            {
                // Ensures a Despacho folder exists under the user's local application data;
                // CreateDirectory would also succeed if the folder were already there.
                Environment.SpecialFolder carpetaLocal = Environment.SpecialFolder.LocalApplicationData;
                string rutaCompleta = Environment.GetFolderPath(carpetaLocal);
                DirectoryInfo carpetaLocalDespacho = new DirectoryInfo(rutaCompleta + "/Despacho/");
                if (!Directory.Exists(carpetaLocalDespacho.ToString()))
                {
                    Directory.CreateDirectory(carpetaLocalDespacho.ToString());
                }

                // The settings file path comes from RecuperarRuta.VerRuta().
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(RecuperarRuta.VerRuta());

                // If a tag is missing, the [0] indexer yields null and InnerText throws; the
                // generic catch at the end then aborts the view.
                this.nombreImpresora = xmlDoc.GetElementsByTagName("nombreImpresora")[0].InnerText;
                this.minutosDespacho = xmlDoc.GetElementsByTagName("minutosDespacho")[0].InnerText;

                membreteImpresionTitulo = xmlDoc.GetElementsByTagName("membreteImpresionTitulo")[0].InnerText;
                membreteImpresionSubTitulo1 = xmlDoc.GetElementsByTagName("membreteImpresionSubTitulo1")[0].InnerText;
                membreteImpresionSubTitulo2 = xmlDoc.GetElementsByTagName("membreteImpresionSubTitulo2")[0].InnerText;

                // Runs before the culture below is applied, so any parsing it does still uses the
                // thread's previous culture.
                recuperarParametros("");
                // Spanish culture, but with "." as the decimal separator and "," for grouping, so
                // 1234.5 formats as "1,234.5" instead of "1.234,5". The full and long time
                // patterns use 24-hour time.
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("es-ES", true);
                culture.NumberFormat.CurrencyDecimalSeparator = ".";
                culture.NumberFormat.CurrencyGroupSeparator = ",";
                culture.NumberFormat.NumberDecimalSeparator = ".";
                culture.NumberFormat.NumberGroupSeparator = ",";
                culture.NumberFormat.PercentDecimalSeparator = ".";
                culture.NumberFormat.PercentGroupSeparator = ",";

                culture.DateTimeFormat.FullDateTimePattern = "dd/MM/yyyy HH:mm:ss";
                culture.DateTimeFormat.LongTimePattern = "HH:mm:ss";
                // Applies only to the current (UI) thread, and affects everything formatted or
                // parsed after this point, including cargarCheck.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                cargarCheck();

                //Leer de los archivos aunque sea con la fecha anterior
                EscribirArchivosDesconectadosYLlenarTablas();

                //Rellenar combo chofer
                cboChofer.DataSource = tablaChoferes;
                // Indexing a missing column returns null, so .ColumnName would throw here.
                cboChofer.DisplayMember = tablaChoferes.Columns["identificador"].ColumnName;
                cboChofer.ValueMember = tablaChoferes.Columns["codigoChofer"].ColumnName;
                cboChofer.Text = "";
                // Fails if tablaChoferes has no rows. The handler is then called directly so that
                // the fields that depend on the driver are filled for the first row.
                cboChofer.SelectedIndex = 0;
                cboChofer_SelectedIndexChanged(sender, e);

                //Rellenar combo servicio
                cboServicios.DataSource = tablaServicios;
                cboServicios.DisplayMember = tablaServicios.Columns["descripcion"].ColumnName;
                cboServicios.ValueMember = tablaServicios.Columns["codigoServicioGenerado"].ColumnName;
                cboServicios.Text = "";

                //Rellenar combo bandara por vista ida
                cboBanderaPorVista.DataSource = tablaBanderasIda;
                // The outbound flag combo is always bound; its selection decides which
                // distribution file is read a few lines below.
                cboBanderaPorVista.DisplayMember = tablaBanderasIda.Columns["descripcionBandera"].ColumnName;
                cboBanderaPorVista.ValueMember = tablaBanderasIda.Columns["codigoBandera"].ColumnName;
                cboBanderaPorVista.Text = "";

                //Rellenar combo bandara por vista regreso
                if (tablaBanderasRegreso.Rows.Count > 0)
                {
                    // The return combo is bound only when there are return flags; otherwise return
                    // is unchecked and its whole group is disabled.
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
                //Rellenar combo tipo de distribucion horaria ida
                tablaTiposDeDistribucionHorariaIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoTipoDistribucionIdaPorVista, Archivo.RutaCarpetaVista(codigoVista));
                cboTipoDeDistribucionHorariaVista.DataSource = tablaTiposDeDistribucionHorariaIda;
                cboTipoDeDistribucionHorariaVista.DisplayMember = tablaTiposDeDistribucionHorariaIda.Columns["descripcionTipoDistribucion"].ColumnName;
                cboTipoDeDistribucionHorariaVista.ValueMember = tablaTiposDeDistribucionHorariaIda.Columns["codigoTipoDistribucion"].ColumnName;

                //Rellenar combo tipo de distribucion horaria vuelta
                tablaTiposDeHoraRegreso = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoTipoDistribucionVueltaPorVista, Archivo.RutaCarpetaVista(codigoVista));
                cboTipoDeDistribucionHorariaVistaRegreso.DataSource = tablaTiposDeHoraRegreso;
                cboTipoDeDistribucionHorariaVistaRegreso.DisplayMember = tablaTiposDeHoraRegreso.Columns["descripcionTipoDistribucion"].ColumnName;
                cboTipoDeDistribucionHorariaVistaRegreso.ValueMember = tablaTiposDeHoraRegreso.Columns["codigoTipoDistribucion"].ColumnName;

                //Rellenar datos del detalle dehorario con el primero que haya para ida
                tablaDistribucionesHorariasIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(int.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())), Archivo.RutaCarpetaVista(codigoVista));
                // Only the first distribution row is used, to set the default distribution code
                // and the duration; the cyan background marks a duration that was filled in
                // automatically.
                if (tablaDistribucionesHorariasIda.Rows.Count != 0)
                {
                    codigoDistribucionHoraria = int.Parse(tablaDistribucionesHorariasIda.Rows[0]["codigoDistribucionHorariaGenerada"].ToString());
                    this.txtDuracion.Text = tablaDistribucionesHorariasIda.Rows[0]["duracion"].ToString();
                    this.txtDuracion.BackColor = Color.Cyan;
                }

                // Cleared before the direct handler call, so the handler runs with inicio false.
                inicio = false;

                try
                {
                    // If the flag handler throws, the view stops before grids or timers are set
                    // up.
                    cboBanderaPorVista_SelectedIndexChanged(sender, e);
                }
                catch (Exception)
                {
                    tVista.Abort();
                    MessageBox.Show(Resources.Resources.mensajeErrorRecuperarVistas.ToString(), "Error", MessageBoxButtons.OK);
                    return;
                }

                // The return handler runs only when the return combo shows text; an unbound return
                // combo is skipped.
                if (cboBanderaPorVistaRegreso.Text != "")
                {
                    cboBanderaPorVistaRegreso_SelectedIndexChanged(sender, e);
                }

                // The return departure and duration start blank and greyed, even after the return
                // handler has run.
                txtSalidaReg.Text = "";
                txtSalidaReg.BackColor = System.Drawing.SystemColors.Control;
                try
                {
                    // Check-ins are loaded before the dispatched grid is filled. A failure in
                    // either stops the view with the retrieval error message.
                    ActualizarListadoCheckIn();

                    //Rellenar las medias vueltas despachadas
                    CargarGrillaMVDespachadas();
                }
                catch
                {
                    tVista.Abort();
                    MessageBox.Show(Resources.Resources.mensajeErrorRecuperar.ToString(), "Error", MessageBoxButtons.OK);
                    return;
                }

                txtDurRegreso.Text = "";
                txtDurRegreso.BackColor = System.Drawing.SystemColors.Control;
                // inicio is true only while the focus moves to the flag combo, then false again.
                inicio = true;
                cboBanderaPorVista.Focus();
                inicio = false;
                primeraVez = false;
                inicioAplicacion = true;
                // The timers start last, so no tick runs before the tables, combos and grids are
                // loaded.
                timerADespachar.Start();
                timerDespachadas.Start();
                timerSonido.Start();
            }
            catch (System.Runtime.Remoting.RemotingTimeoutException)
            {
                tVista.Abort();
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 1 ", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                tVista.Abort();
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 2 ", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Runtime.Remoting.ServerException)
            {
                tVista.Abort();
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 3 ", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Reflection.TargetInvocationException)
            {
                tVista.Abort();
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 4 ", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Net.WebException)
            {
                tVista.Abort();
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 5", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch
            {
                tVista.Abort();
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                return;
            }
        }

        #endregion "Eventos"
    }
}
