/*
 * Holds the state of a Windows Forms dispatch screen: the selection parameters passed in by the
 * caller, several DataTables that start out null, option flags kept as text along with matching
 * element-name strings, lookup dictionaries and the designer-declared controls. The constructor
 * calls InitializeComponent first. It then only copies its arguments into fields and builds the
 * window title, with no data access or grid setup. InicializarGrilla needs a grid whose columns
 * already exist. It sizes and hides columns by position and by name, centres most cells, and sets
 * each row's background from a six-digit hex code in that row's Color cell.
 */
using BibliotecaDespacho;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using TicketDespacho;
using System.Speech.Synthesis;
using System.ComponentModel;
using System.Collections.Concurrent;

namespace Despacho
{
    public partial class frmDespachoPrincipal : System.Windows.Forms.Form
    {

        #region Variables globales

        #region "DLL"

        /// <summary>
        /// P/Invoke declaration of the kernel32 function that sets a process's minimum and maximum
        /// working-set sizes. In the Win32 API, passing -1 for both sizes asks the system to trim
        /// the working set.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool SetProcessWorkingSetSize
        (IntPtr proc, int min, int max);

        #endregion
        #region "DataTable"

        /// <summary>
        /// None of these tables is created at field initialisation, so each stays null until
        /// something assigns it.
        /// </summary>
        DataTable tablaBanderaIda, tablaBanderaRegreso, tablaHorariosChofer, tablaBanderasIda, tablaBanderasRegreso, tablaDistribucionesHorariasIda, tablaDistribucionesHorariasRegreso, tablaServicios, tablaChoferes;

        #endregion
        #region "Parámetros"

        /// <summary>
        /// All of these are filled from constructor arguments except codigoVehiculo, which keeps
        /// its default of 0 at construction.
        /// </summary>
        int codigoVista, codigoHorario, codigoHorarioSinGenerar, codigoSectorComun, codigoVehiculo;

        string descripcionLinea, descripcionHorario;

        int codigoDistribucionHoraria, codigoMediaVuelta;

        string abreviaturaSectorComun;

        bool isPuedeDespacharIgualmente = false;

        private bool isSaleDeBandera = false;

        bool actualizarArchivos = false;

        #endregion

        int codigoDistribucionHorariaRegreso = 0;

        string varSale;

        string varLlega;

        private bool inicio = true;
        private bool primeraVez = true;

        private string nombreArchivo = "";

        private bool crear = false;

        private bool isGeneradaPuedeDespachar = true;

        private bool isImprimeADespachar = false;

        private bool isRangoIdaActivo = false;

        private bool isRangoVueltaActivo = false;

        bool hayDespachadasNuevas = false;

        DataTable tblDetalleDistribucionesHorariasIdaArchivo;
        DataTable tblDetalleDistribucionesHorariasRegresoArchivo;

        int codigoEmpresa;

        string codigoGrupo;

        string nombreEmpresa;

        string usuario;

        int codigoLinea;

        int codigoJornadaLaboralNueva = 0;

        ControladorDespachoNuevo ctrlDespachoDinamicoGIT = null;

        bool actualizarDespachadas = false;

        string codigoMediaVueltaDespacho;

        bool isFechaCorrecta = false;

        string nombreImpresora;

        string minutosDespacho;

        int codigoMediaVueltaModificada = 0;

        TicketDespacho.TicketDespacho ticketIDA = null;
        TicketDespacho.TicketDespacho ticketREG = null;

        private frmImpresionT88 frm;

        private bool isIdayVueltaimpresa = false;

        private string idioma;

        private Thread tVista;

        /// <summary>
        /// A single synthesizer is created together with the form and held for its whole lifetime,
        /// rather than being built per use.
        /// </summary>
        private SpeechSynthesizer synthesizer = new SpeechSynthesizer();


        #region Banderas Parametros
        /// <summary>
        /// These hold the text forms of the two flag values. The CK fields below store their
        /// settings as these strings, not as bool, so comparisons against them are string
        /// comparisons.
        /// </summary>
        private string True = "true";
        private string False = "false";
        private string CKduracionAutomatica = "false";
        private string CKsectorComun = "false";
        private string CKimprimirTicket = "false";
        private string CKvalidarDiaProximo = "false";
        private string CKsoloIdas = "false";
        private string CKcompletarSalida = "false";
        private string CKvalidarFrecuenciaMaxima = "false";
        /// <summary>
        /// Unlike the other CK flags, these two start as empty strings rather than "false".
        /// </summary>
        private string CKaudioDespacho = "";
        private string CKvozDespacho = "";
        #endregion

        private int posicionTicketImpresionJuntas = 177;

        /// <summary>
        /// The dictionaries are created empty when the form is constructed, so they are never null,
        /// even before any data is loaded.
        /// </summary>
        private Dictionary<string, string> relacionBanderaIdaVuelta = new Dictionary<string, string>();

        private Dictionary<int, string> relacionChoferServicio = new Dictionary<int, string>();

        private Dictionary<int, int> ultimaDuracionBanderaIda = new Dictionary<int, int>();
        private Dictionary<int, int> ultimaDuracionBanderaRegreso = new Dictionary<int, int>();

        #endregion

        #region banderas de parametros
        /// <summary>
        /// Each value is an element name prefixed with //. Read as an XPath expression, that prefix
        /// matches the named element at any depth in a document.
        /// </summary>
        private string horarioChofer = "//horarioChofer";
        private string duracionAutomatica = "//duracionAutomatica";
        private string sectorComun = "//sectorComun";
        private string imprimirTicket = "//imprimirTicket";
        private string soloIdas = "//soloIdas";
        private string imprimirIdaVuelta = "//imprimirIdaVuelta";
        private string validarDiaProximo = "//validarDiaProximo";
        private string completarSalida = "//completarSalida";
        private string validarFrecuenciaMaximaParametro = "//validarFrecuenciaMaxima";
        private string mostrarPantalla = "//mostrarPantalla";
        private string audioDespacho = "//audioDespacho";
        #endregion

        private Conexion conexion = new Conexion();

        private bool inicioAplicacion = false;

        #region Controles

        private System.ComponentModel.IContainer components = null;

        internal System.Windows.Forms.GroupBox GroupBox3;
        internal System.Windows.Forms.Label lblDate;
        internal System.Windows.Forms.GroupBox GroupBox1;
        internal System.Windows.Forms.GroupBox GroupBox2;
        internal System.Windows.Forms.ComboBox cboTipoDeDistribucionHorariaVistaRegreso;
        internal System.Windows.Forms.MaskedTextBox txtSalidaReg;
        internal System.Windows.Forms.TextBox txtDurRegreso;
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
        internal System.Windows.Forms.Label lblBandera;
        internal System.Windows.Forms.Label Label8;
        private System.Windows.Forms.DataGridView dgvMediasVueltasADespachar;
        private System.Windows.Forms.DataGridView dgvMediasVueltasDespachadas;
        private System.Windows.Forms.Timer timerReloj;
        private System.Windows.Forms.ComboBox cboBanderaPorVistaRegreso;
        private System.Windows.Forms.Timer timerADespachar;
        /// <summary>
        /// This combo box is public, unlike the other controls, so code outside this form can reach
        /// it directly.
        /// </summary>
        public System.Windows.Forms.ComboBox cboBanderaPorVista;
        private System.Windows.Forms.DataGridViewTextBoxColumn Turno;
        private System.Windows.Forms.DataGridViewTextBoxColumn Interno;
        private System.Windows.Forms.DataGridViewTextBoxColumn Chofer;
        private System.Windows.Forms.DataGridViewTextBoxColumn Bandera;
        private System.Windows.Forms.DataGridViewTextBoxColumn Sale;
        private System.Windows.Forms.DataGridViewTextBoxColumn SectorComun;
        private System.Windows.Forms.DataGridViewTextBoxColumn Llega;
        private System.Windows.Forms.DataGridViewTextBoxColumn Duracion;
        private System.Windows.Forms.DataGridViewTextBoxColumn TipoDistribucionHoraria;
        private System.Windows.Forms.DataGridViewButtonColumn reImprimirADespachar;
        private System.Windows.Forms.DataGridViewTextBoxColumn turnoDespachadas;
        private System.Windows.Forms.DataGridViewTextBoxColumn InternoDespachadas;
        private System.Windows.Forms.DataGridViewTextBoxColumn ChoferDespachadas;
        private System.Windows.Forms.DataGridViewTextBoxColumn BanderaDespachadas;
        private System.Windows.Forms.DataGridViewTextBoxColumn SaleDespachadas;
        private System.Windows.Forms.DataGridViewTextBoxColumn SectorComunDespachadas;
        private System.Windows.Forms.DataGridViewTextBoxColumn LlegaDespachadas;
        private System.Windows.Forms.DataGridViewTextBoxColumn DuracionDespachadas;
        private System.Windows.Forms.DataGridViewTextBoxColumn TipoDistHorariaDespachadas;
        private System.Windows.Forms.DataGridViewCheckBoxColumn reImprimirDespachadas;
        private System.Windows.Forms.Button btnEliminarADespachar;
        private System.Windows.Forms.Button btnEliminarDespachadas;
        private System.Windows.Forms.Button btnLimpiar;
        internal System.Windows.Forms.Button btnSalir;
        private System.Windows.Forms.Timer timerDespachadas;
        internal System.Windows.Forms.Label lblEspera;
        internal System.Windows.Forms.Label label1;
        internal System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnEditarHorariosChofer;
        private System.Windows.Forms.ContextMenuStrip cmsReimpresion;
        private System.Windows.Forms.ToolStripMenuItem tsmi;
        private System.Windows.Forms.DateTimePicker dtpFechaHoraHasta;
        private System.Windows.Forms.DateTimePicker dtpFechaHoraDesde;
        private System.Windows.Forms.Button btnCancelarHorariosChofer;
        private System.ComponentModel.BackgroundWorker bw;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox ckCargaDuracionAutomatica_;
        private System.Windows.Forms.CheckBox ckValidacionMediaVuelta;
        private System.Windows.Forms.CheckBox chkImprimirTicket;
        private System.Windows.Forms.CheckBox checkSeleccionFecha;
        private System.Windows.Forms.CheckBox checkFrecuenciaMaxima;
        private System.Windows.Forms.CheckBox checkCompletarSalida;

        #endregion


        #region Contructor / Destructor

        /// <summary>
        /// The thread passed by reference is only stored in tVista and is never reassigned here, so
        /// the caller's variable is left unchanged.
        /// </summary>
        public frmDespachoPrincipal(

            int _codigoVista,
            int _codigoHorario,
            string _nombreVista,
            int _codigoSectorComun,
            string _descripcionLinea,
            string _descripcionHorario,
            string _abreviaturaSectorComun,
            int _codigoLinea,
            int _codigoHorarioSinGenerar,
            bool _actualizarArchivos,
            int _codigoEmpresa,
            string _codigoGrupoEmpresa,
            string _nombreEmpresa,
            string _usuario,
            ref Thread t
        )
        {

            // This must run before the title is set further down. InitializeComponent assigns
            // designer values, including Text, and would otherwise overwrite the title built from
            // the arguments.
            InitializeComponent();

            //Parámetros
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

            // Example: view "Vista A", user "op1" and company "Emp" give the title "Vista A -
            // Usuario: op1 - Empresa: Emp".
            this.Text = _nombreVista + " - Usuario: " + usuario + " - Empresa: " + nombreEmpresa;

            this.actualizarArchivos = _actualizarArchivos;

            //Parámetros
            tVista = t;

        }

        /// <summary>
        /// Precondition: the grid must already have at least 15 columns, plus columns named
        /// codBanderaRegreso, duracionRegreso, esperaRegreso, horaSalidaRegreso, DscTipoHora and
        /// Color. A missing named column returns null from the lookup and throws outside the try
        /// block. The method only changes display settings and leaves the bound data untouched.
        /// </summary>
        private void InicializarGrilla(ref DataGridView grilla)
        {
            grilla.RowHeadersWidth = 20;
            grilla.ColumnHeadersHeight = 35;
            grilla.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grilla.MultiSelect = false;
            grilla.ReadOnly = true;

            // Columns 0 to 14 are addressed by position. Any change in the order of the source
            // columns shifts which column gets hidden, resized or renamed.
            grilla.Columns[0].Visible = false; //codigo
            grilla.Columns[1].Width = 50; //turno
            grilla.Columns[2].Visible = false; //turno
            grilla.Columns[3].HeaderText = "nombreParaIdentificarInterno"; //interno
            grilla.Columns[3].Width = 50; //interno
            grilla.Columns[4].Width = 200; //conductor
            grilla.Columns[5].Visible = false; //codigo bandera
            grilla.Columns[6].HeaderText = "nombreParaIdentificarRamal";
            grilla.Columns[6].Width = 80; //bandera
            grilla.Columns[7].Width = 80; //sale
            grilla.Columns[8].Width = 80; //sector común
            grilla.Columns[9].Width = 80; //llega
            grilla.Columns[10].Width = 80; //duración
            grilla.Columns[11].Visible = false; //duración ida + duración vuelta + espera /// codigoDistribucionHoraria
            grilla.Columns[12].Visible = false; //espera                                  /// banderaIda
            grilla.Columns[13].Visible = false; //sale de bandera                          /// banderaVuelta
            grilla.Columns[14].Visible = false; // imagen semaforo                         /// abreviaturaSectorComun

            // These lookups go by column name, so they work wherever those columns sit in the
            // order. They do fail, though, if a name is absent.
            grilla.Columns["codBanderaRegreso"].Visible = false; //codBanderaRegreso
            grilla.Columns["duracionRegreso"].Visible = false; //duracionRegreso
            grilla.Columns["esperaRegreso"].Visible = false; //esperaRegreso
            grilla.Columns["horaSalidaRegreso"].Visible = false; //horaSalidaRegreso

            grilla.Columns["DscTipoHora"].HeaderText = "nombreParaIdentificarTipoHora"; //Tipo Hora
            grilla.Columns["DscTipoHora"].Width = 110; //Tipo Hora

            // The loop stops at Count - 1, so the last column keeps its default alignment.
            for (int i = 0; i < grilla.Columns.Count - 1; i++)
            {
                grilla.Columns[i].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }

            // This runs after the loop on purpose. It overrides the centring just applied to
            // column 4, so only that column is left-aligned.
            grilla.Columns[4].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;

            // The loop stops at RowCount - 1, so the final row never gets a colour from its Color
            // cell.
            for (int i = 0; i < grilla.RowCount - 1; i++)
            {
                // Each row has its own try. A null, short or non-hex Color value makes only that
                // row keep its default background, and the remaining rows are still processed.
                try
                {
                    // The text is trimmed and then read as three two-digit hex pairs at offsets 0,
                    // 2 and 4. Example: "0080FF" gives rojo 0, verde 128 and azul 255. Text
                    // shorter than six characters throws in Substring, and non-hex digits throw in
                    // Convert.ToInt32.
                    Int32 rojo = Convert.ToInt32(grilla.Rows[i].Cells["Color"].Value.ToString().Trim().Substring(0, 2), 16);
                    Int32 verde = Convert.ToInt32(grilla.Rows[i].Cells["Color"].Value.ToString().Trim().Substring(2, 2), 16);
                    Int32 azul = Convert.ToInt32(grilla.Rows[i].Cells["Color"].Value.ToString().Trim().Substring(4, 2), 16);

                    // The parsed values go into Color.FromArgb in the order azul, verde, rojo, so
                    // the text is applied in blue-green-red order. Tracing "0080FF": red 255,
                    // green 128, blue 0, which is orange.
                    grilla.Rows[i].DefaultCellStyle.BackColor = Color.FromArgb(azul, verde, rojo);
                }
                catch (Exception)
                {

                }

            }
        }
        #endregion
    }
}
