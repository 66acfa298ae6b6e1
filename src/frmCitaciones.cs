/*
 * Lets a user pick a driver, then one of that driver's citations, see its half trips and set the
 * citation's end time. The constructor stores the company data and sets the picker formats. Shown
 * loads the drivers through LlenarTablas. Choosing a driver loads that driver's citations and then
 * calls the citation handler directly; that handler fills the grid and both pickers from the
 * selected citation. Save checks the chosen end time and sends it through the same controller.
 * HabilitarCampos switches the editing controls on or off, and when switching them off it also
 * resets the form. The handlers share ctrlDespachoNuevo, tablaCitacionesCombo, tablaMV and
 * CodigoCitacionActual.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using BibliotecaDespacho;

namespace Despacho
{
    public partial class frmCitaciones : Form
    {
        private int _codigoEmpresa;
        private int _codigoGrupoEmpresa;
        private string _nombreEmpresa;
        private string _usuario;
        /// <summary>
        /// Code of the citation shown in the form; 0 when none is loaded. Save passes it to
        /// ActualizarCitacion.
        /// </summary>
        private int _codigoCitacionActual;

        private DataTable tablaChoferes;
        private ControladorDespachoNuevo ctrlDespachoNuevo;
        /// <summary>
        /// Citations of the selected driver; Save compares the chosen end time against their
        /// fechaHoraInicio values.
        /// </summary>
        private DataTable tablaCitacionesCombo;
        /// <summary>
        /// Set to an empty copy of the latest half-trip table's columns, so a reset grid keeps its
        /// columns but has no rows; null until a citation has loaded.
        /// </summary>
        private DataTable tablaMV;
        private Conexion conexion = new Conexion();
        private int CodigoGrupoEmpresa
        {
            get { return _codigoGrupoEmpresa; }
            set { _codigoGrupoEmpresa = value; }
        }
        private int CodigoEmpresa
        {
            get { return _codigoEmpresa; }
            set { _codigoEmpresa = value; }
        }
        private string NombreEmpresa
        {
            get { return _nombreEmpresa; }
            set { _nombreEmpresa = value; }
        }
        private string Usuario
        {
            get { return _usuario; }
            set { _usuario = value; }
        }
        private int CodigoCitacionActual
        {
            get { return _codigoCitacionActual; }
            set { _codigoCitacionActual = value; }
        }
        public frmCitaciones()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The start picker is disabled here and stays disabled: HabilitarCampos never touches it,
        /// so the start time only comes from the loaded citation.
        /// </summary>
        public frmCitaciones(int _codigoEmpresa, int _codigoGrupoEmpresa, string _nombreEmpresa, string _usuario)
        {
            InitializeComponent();
            CodigoGrupoEmpresa = _codigoGrupoEmpresa;
            CodigoEmpresa = _codigoEmpresa;
            NombreEmpresa = _nombreEmpresa;
            Usuario = _usuario;
            dtpInicio.Format = DateTimePickerFormat.Custom;
            dtpInicio.CustomFormat = "dd/MM/yyyy HH:mm";
            dtpInicio.Enabled = false;
            dtpFinalizacion.Format = DateTimePickerFormat.Custom;
            dtpFinalizacion.CustomFormat = "dd/MM/yyyy HH:mm";
        }
        #region Evento Internos

        private void frmCitaciones_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Llena la tabla de choferes de la empresa para el combo
        /// </summary>
        private bool LlenarTablas()
        {
            bool llenotablas = true;
            // The controller is kept in a field, because both combo handlers and Save use it
            // later.
            ctrlDespachoNuevo = conexion.ConexionesDespachoDinamicoGIT();
            if (conexion.ExisteConexion(ctrlDespachoNuevo))
            {
                try
                {
                    // Columns added by name alone are string columns, so each driver code is
                    // stored as text; cboChoferes_SelectedIndexChanged parses it back with
                    // TryParse.
                    var chof = new DataTable();
                    chof.Columns.Add("codigoChofer");
                    chof.Columns.Add("identificador");
                    chof.Columns.Add("legajo");
                    //carga de datos a combo chofer
                    chof = ctrlDespachoNuevo.RecuperarTodosChoferesPorEmpresa(Convert.ToInt32(CodigoGrupoEmpresa), CodigoEmpresa).AsEnumerable()
                    //Linq
                       .Select(fila => new { codigoChofer = fila["codigoChofer"], txtIdentificador = fila["identificador"], legajo = fila["legajo"] })
                       .Aggregate(chof, (dt, r) => { dt.Rows.Add(new object[] { r.codigoChofer, r.txtIdentificador, r.legajo }); return dt; });

                    // The form fails to open when there is no connection or when any step of the
                    // copy throws; in both cases the method returns false.
                    tablaChoferes = chof;
                }
                catch (Exception)
                {
                    llenotablas = false;
                }
            }
            else
            {
                llenotablas = false;
            }
            return llenotablas;
        }
        private void frmCitaciones_Shown(object sender, EventArgs e)
        {
            var llenotablas = LlenarTablas();
            if (llenotablas)
            {
                //asignacion del datasoruce del combo choferes
                cboChoferes.DataSource = tablaChoferes;
                cboChoferes.DisplayMember = tablaChoferes.Columns["identificador"].ColumnName;
                cboChoferes.ValueMember = tablaChoferes.Columns["codigoChofer"].ColumnName;
                // The text is cleared so that the form opens with no driver shown and the other
                // controls disabled until the user picks one.
                cboChoferes.Text = "";
                HabilitarCampos(false);
            }
            else
            {
                // The drivers could not be loaded, so the user is warned and the form closes.
                MessageBox.Show("Esta ventana se cerrara.", "Sin conexion", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.Dispose();
                this.Close();
            }
        }
        private void HabilitarCampos(bool habilitar)
        {
            dtpFinalizacion.Enabled = habilitar;
            dgvMediasVueltas.Enabled = habilitar;
            btnCancelar.Enabled = habilitar;
            btnGuardar.Enabled = habilitar;
            cboCitaciones.Enabled = habilitar;
            // On disable the form is also reset: driver and citation text are cleared, the grid
            // shows tablaMV, and the end picker is set to the current time.
            if (!habilitar)
            {
                cboChoferes.Text = "";
                dgvMediasVueltas.DataSource = tablaMV;
                // Before any citation has loaded, tablaMV is null and the grid has no source, so
                // the column lookup is skipped.
                if(dgvMediasVueltas.DataSource != null)
                {
                    dgvMediasVueltas.Columns["codigoEstadoDespacho"].Visible = false;
                }
                // Sets the start picker back to 01/01/2000 00:00 by parsing this text.
                dtpInicio.Text = ("01/01/2000 00:00");
                dtpFinalizacion.Value = DateTime.Now;
                cboCitaciones.Text = "";
            }
        }
        private void cboChoferes_SelectedIndexChanged(object sender, EventArgs e)
        {
            var index = cboChoferes.SelectedIndex;
            // SelectedIndex is -1 when no driver is selected, and then nothing loads.
            if (index >= 0)
            {
                int codigoChofer = 0;
                if (Int32.TryParse(cboChoferes.SelectedValue.ToString(), out codigoChofer))
                {
                    try
                    {
                        DataTable citaciones;
                        citaciones = ctrlDespachoNuevo.RecuperarCitacionPorChoferDelUltimoMes(Convert.ToInt32(CodigoGrupoEmpresa), codigoChofer);
                        tablaCitacionesCombo = citaciones;
                        if (citaciones.Rows.Count > 0)
                        {
                            cboCitaciones.DataSource = citaciones;
                            cboCitaciones.DisplayMember = citaciones.Columns["descripcion"].ColumnName;
                            cboCitaciones.ValueMember = citaciones.Columns["codigoCitacion"].ColumnName;
                            HabilitarCampos(true);
                            // Called directly so the grid and pickers show the first citation in
                            // the list as soon as the driver is chosen.
                            cboCitaciones_SelectedIndexChanged(sender, e);
                        }
                        else
                        {
                            // With no citations there is nothing to save, so the current code is
                            // cleared and the form is reset.
                            CodigoCitacionActual = 0;
                            MessageBox.Show("El chofer no tiene citaciones.");
                            HabilitarCampos(false);
                        }
                    }
                    catch (Exception)
                    {
                        CodigoCitacionActual = 0;
                        MessageBox.Show("No se pudo obtener la informacion solicitada.", "Sin conexion", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        HabilitarCampos(false);
                    }
                }
            }
        }

        private void btnGuardar_Click(object sender, EventArgs e)
        {
            try
            {
                
                    // Reads the rows currently bound to the grid, not the field of the same name.
                    DataTable tablaMV = (DataTable)dgvMediasVueltas.DataSource;
                    // Trips with codigoEstadoDespacho 3 do not count toward the latest arrival. If
                    // no trip is left, Max gives null, which converts to DateTime.MinValue, so any
                    // end is accepted.
                    var maximoFechaLlegada = (from d in tablaMV.AsEnumerable()
                                              where Convert.ToInt32(d["codigoEstadoDespacho"]) != 3
                                              select (DateTime?)Convert.ToDateTime(d["fechaHoraLlegada"])).Max();
                    // The picker's Value is compared, seconds included: its text shows only
                    // minutes, and an end the form proposed at 13:45:30 must not read as 13:45.
                    if (dtpFinalizacion.Value >= Convert.ToDateTime(maximoFechaLlegada))
                    {
                        // Another citation of this driver whose start falls strictly between this
                        // citation's start and the chosen end blocks the save. Example: start
                        // 08:00, next citation at 14:00, chosen end 15:00 gives one match, so the
                        // warning shows. The citation itself starts exactly at dtpInicio.Value, so
                        // the strict comparison leaves it out.
                        var datosCitaciones = from x in tablaCitacionesCombo.AsEnumerable()
                                          where (Convert.ToDateTime(x["fechaHoraInicio"]) > dtpInicio.Value) && ((Convert.ToDateTime(x["fechaHoraInicio"]) < dtpFinalizacion.Value))
                                          select x;
                        if (datosCitaciones.Count() == 0)
                        {
                            // On success the code is cleared and the form returns to its empty,
                            // disabled state.
                            ctrlDespachoNuevo.ActualizarCitacion(CodigoGrupoEmpresa, CodigoCitacionActual, dtpFinalizacion.Value);
                            CodigoCitacionActual = 0;
                            HabilitarCampos(false);
                        }
                        else
                        {
                            MessageBox.Show("la fecha de finalización de la citación debe ser menor a la siguiente media vuelta.", "Atención", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                    else
                    {
                        MessageBox.Show("la fecha de finalización de la citación debe ser mayor a la ultima media vuelta.", "Atención", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                
            }
            catch (Exception)
            {
                // Any exception from the checks or the update ends up here and resets the form the
                // same way.
                CodigoCitacionActual = 0;
                MessageBox.Show("No se pudo actualizar la fecha de finalizacion de la citacion", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                HabilitarCampos(false);
            }
            
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            HabilitarCampos(false);
        }

        private void cboCitaciones_SelectedIndexChanged(object sender, EventArgs e)
        {
            int codigoChofer = 0;
            // Convert.ToString turns a null SelectedValue into an empty string, so TryParse fails
            // and nothing loads; the parsed value is the selected citation's code, despite the
            // variable name.
            if (Int32.TryParse(Convert.ToString(cboCitaciones.SelectedValue), out codigoChofer))
            {
                DataSet citacion;
                DataTable rsCitaciones;
                DataTable rsMediaVueltas;
                citacion = ctrlDespachoNuevo.RecuperarCitacionPorCodigo(CodigoGrupoEmpresa, codigoChofer);
                // The returned DataSet is read by table name: tablaCitacionActiva for the citation
                // and tablaMediasVueltas for its half trips.
                rsCitaciones = citacion.Tables["tablaCitacionActiva"];
                if (rsCitaciones.Rows.Count > 0)
                {
                    rsMediaVueltas = citacion.Tables["tablaMediasVueltas"];
                    // Clone copies only the column layout, which HabilitarCampos(false) later
                    // binds to empty the grid.
                    tablaMV = rsMediaVueltas.Clone();
                    if (rsCitaciones.Rows.Count > 0)
                    {
                        dgvMediasVueltas.DataSource = rsMediaVueltas;
                        dgvMediasVueltas.Columns["codigoEstadoDespacho"].Visible = false;
                        dtpInicio.Value = Convert.ToDateTime(rsCitaciones.Rows[0]["fechaHoraInicio"]);
                        // An empty fechaHoraFin text (a database null also gives an empty string)
                        // means the citation has no end yet, so an end is proposed; otherwise the
                        // stored end is shown.
                        if (rsCitaciones.Rows[0]["fechaHoraFin"].ToString() == "")
                        {
                            // A call with no such trip proposes now, as the empty form does.
                            var maximoFechaLlegada = (from d in rsMediaVueltas.AsEnumerable()
                                                  where Convert.ToInt32(d["codigoEstadoDespacho"]) != 3
                                                  select (DateTime?)Convert.ToDateTime(d["fechaHoraLlegada"])).Max();
                            // Example: arrivals 10:15 and 12:40, plus a state-3 trip at 13:30,
                            // propose 12:40.
                            dtpFinalizacion.Value = maximoFechaLlegada ?? DateTime.Now;
                        }
                        else
                        {
                            dtpFinalizacion.Value = Convert.ToDateTime(rsCitaciones.Rows[0]["fechaHoraFin"]);
                        }
                    }
                    // Save uses this code to update the citation.
                    CodigoCitacionActual = Convert.ToInt32(rsCitaciones.Rows[0]["codigoCitacion"].ToString());
                    HabilitarCampos(true);
                }
                else
                {
                    CodigoCitacionActual = 0;
                    MessageBox.Show("El chofer no tiene citaciones.");
                    HabilitarCampos(false);
                }
            }
        }

        #endregion
    }
}
