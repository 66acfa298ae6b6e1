/*
 * Shows the views of one line and schedule for offline dispatch, taking every list from local
 * files instead of the server. Load reads the settings XML and the three offline tables, binds the
 * line combo and calls cargarHorarios, which binds that line's schedules and calls cargarGrilla to
 * build one grid row per matching view. The inicio flag stops both combos' change handlers from
 * reloading while a DataSource is being set, so each reload runs exactly once by an explicit call.
 * A double click starts a splash thread, then opens frmDespachoPrincipal from the grid row, both
 * combos' bound rows and the settings values, passing the thread field by ref.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace Despacho
{
    /// <summary>
    /// Views list for working without the server (menu "despachar desconectado"). Lines,
    /// schedules, views and each view's flags and timetable types come from the offline files
    /// that frmVistas writes; company, group, user and company name come from the settings file.
    /// A double click opens frmDespachoPrincipal for the view without rewriting those files.
    /// </summary>
    public partial class frmVistasDesconectado : Form
    {
        /// <summary>
        /// Set in Load from the settings file and handed unchanged to frmDespachoPrincipal; if Load
        /// fails they keep their defaults.
        /// </summary>
        private int CodigoEmpresa;
        private string CodigoGrupoEmpresa;
        private string NombreEmpresa;
        private string Usuario;

        /// <summary>
        /// Start as empty tables so they are never null, and are replaced in Load by whatever
        /// LeerArchivo returns.
        /// </summary>
        private DataTable tablaLineas = new DataTable();
        private DataTable tablaHorarios = new DataTable();
        private DataTable tablaVistas = new DataTable();
        /// <summary>
        /// True while the combos are being bound, so their selection handlers do nothing yet.
        /// </summary>
        private bool inicio = true;
        /// <summary>
        /// Holds the splash thread of the latest double click; the catch below and
        /// frmDespachoPrincipal, through ref, both abort it.
        /// </summary>
        private Thread t;

        public frmVistasDesconectado()
        {
            InitializeComponent();
        }

        private void frmVistasDesconectado_Load(object sender, EventArgs e)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(RecuperarRuta.VerRuta());
                // A missing tag makes [0] null and InnerText throw, and a non-numeric company code
                // makes Parse throw; either lands in the catch, leaving the combos unbound.
                CodigoEmpresa = Int32.Parse(doc.GetElementsByTagName("codigoEmpresa")[0].InnerText);
                CodigoGrupoEmpresa = doc.GetElementsByTagName("codigoGrupo")[0].InnerText;
                Usuario = doc.GetElementsByTagName("usuario")[0].InnerText;
                // Company name is optional: it stays empty when the tag is absent, unlike the
                // three required values above.
                NombreEmpresa = "";
                if (doc.GetElementsByTagName("nombreEmpresa").Count > 0)
                {
                    NombreEmpresa = doc.GetElementsByTagName("nombreEmpresa")[0].InnerText;
                }

                tablaLineas = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoLineas, Archivo.RutaArchivoLineas);
                tablaHorarios = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoHorarios, Archivo.RutaArchivoHorarios);
                tablaVistas = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoVistas, Archivo.RutaArchivoVistas);

                // Returning here leaves inicio true and the combos unbound, so the change handlers
                // never reload and the grid stays empty.
                if (tablaLineas.Rows.Count == 0)
                {
                    MessageBox.Show(Resources.Resources.mensajeEmpresaSinLineas.ToString());
                    return;
                }
                // Binding raises SelectedIndexChanged while inicio is still true, so the handler
                // skips and the single explicit call below does the load.
                cboLineas.DataSource = tablaLineas;
                cboLineas.DisplayMember = "descripcionLinea";
                cboLineas.ValueMember = "codigoLinea";
                inicio = false;
                cargarHorarios();
            }
            catch (Exception)
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Keeps the schedules of the selected line, then rebuilds the grid.
        /// </summary>
        private void cargarHorarios()
        {
            // The combo is bound to a DataTable, so SelectedItem is a DataRowView and the code is
            // read from its row.
            string codigoLinea = ((DataRowView)cboLineas.SelectedItem).Row["codigoLinea"].ToString();
            DataTable tHorarios = tablaHorarios.Clone();
            // Clone copies only the columns, so tHorarios holds just this line's rows; the filter
            // compares codigoLinea with the code as a quoted literal.
            tablaHorarios.Select("codigoLinea='" + codigoLinea + "'").CopyToDataTable(tHorarios, LoadOption.OverwriteChanges);
            // Raised again around the rebind so cboHorarios_SelectedIndexChanged does not rebuild
            // the grid mid-binding; cargarGrilla then runs once below.
            inicio = true;
            cboHorarios.DataSource = tHorarios;
            cboHorarios.DisplayMember = "descripcion";
            cboHorarios.ValueMember = "codigoHorario";
            inicio = false;
            cargarGrilla();
        }

        /// <summary>
        /// Schedule 0 lists the views of every schedule. Flags and types are joined with commas
        /// from the four files in each view's folder.
        /// </summary>
        private void cargarGrilla()
        {
            DataTable vistas = new DataTable();
            vistas.Columns.Add("codigoVista");
            vistas.Columns.Add("descripcionVista");
            vistas.Columns.Add("codigoPuntoDePaso");
            vistas.Columns.Add("abreviaturaPuntoDePaso");
            vistas.Columns.Add("descripcionPuntoDePaso");
            vistas.Columns.Add("descripcionHorario");
            vistas.Columns.Add("abreviaturaBanderasIda");
            vistas.Columns.Add("abreviaturaBanderasVuelta");
            vistas.Columns.Add("descripcionTiposDistribucionHorariaIda");
            vistas.Columns.Add("descripcionTiposDistribucionHorariaVuelta");

            // SelectedValue is null when the line has no schedules; the grid then gets its columns
            // but no rows.
            if (cboHorarios.SelectedValue != null)
            {
                int codigoHorario = int.Parse(cboHorarios.SelectedValue.ToString());
                foreach (DataRow fila in tablaVistas.Rows)
                {
                    // Example: schedule 5 keeps only rows whose codigoHorario is 5, while schedule
                    // 0 skips this test and keeps every row.
                    if (codigoHorario != 0 && Convert.ToInt32(fila["codigoHorario"]) != codigoHorario)
                        continue;
                    int codigoVista = Convert.ToInt32(fila["codigoVistaEscritorio"]);
                    // Rows.Add is positional, so these values must follow the order in which the
                    // columns were added above.
                    vistas.Rows.Add(codigoVista, fila["descripcionVistaEscritorio"], fila["codigoPuntoDePasoGeneradoIda"], fila["abreviaturaPuntoDePasoIda"],
                        fila["descripcionPuntoDePasoIda"], fila["descripcionHorario"],
                        unirArchivoVista(Archivo.NombreArchivoBanderasIdaPorVista, codigoVista, "abreviaturaBandera"),
                        unirArchivoVista(Archivo.NombreArchivoBanderasVueltaPorVista, codigoVista, "abreviaturaBandera"),
                        unirArchivoVista(Archivo.NombreArchivoTipoDistribucionIdaPorVista, codigoVista, "descripcionTipoDistribucion"),
                        unirArchivoVista(Archivo.NombreArchivoTipoDistribucionVueltaPorVista, codigoVista, "descripcionTipoDistribucion"));
                }
            }

            dgvVistas.DataSource = vistas;
            // Hidden columns stay in the table because the double click reads codigoVista,
            // codigoPuntoDePaso and abreviaturaPuntoDePaso from them.
            dgvVistas.Columns["codigoVista"].Visible = false;
            dgvVistas.Columns["codigoPuntoDePaso"].Visible = false;
            dgvVistas.Columns["abreviaturaPuntoDePaso"].Visible = false;
            dgvVistas.Columns["descripcionVista"].HeaderText = "Descripción";
            dgvVistas.Columns["descripcionPuntoDePaso"].HeaderText = "Sector Común";
            dgvVistas.Columns["descripcionHorario"].HeaderText = "Horario";
            dgvVistas.Columns["abreviaturaBanderasIda"].HeaderText = "Banderas ida";
            dgvVistas.Columns["abreviaturaBanderasVuelta"].HeaderText = "Banderas regreso";
            dgvVistas.Columns["descripcionTiposDistribucionHorariaIda"].HeaderText = "Tipos ida";
            dgvVistas.Columns["descripcionTiposDistribucionHorariaVuelta"].HeaderText = "Tipos regreso";
            dgvVistas.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        }

        private string unirArchivoVista(string nombreArchivo, int codigoVista, string columna)
        {
            // Reads the file from the view's own folder on every call, so each grid rebuild reads
            // four files per view.
            DataTable tabla = GestionDeArchivos.LeerArchivo(nombreArchivo, Archivo.RutaCarpetaVista(codigoVista));
            // A file without the wanted column gives an empty cell; otherwise rows "A" and "B"
            // give "A,B".
            if (!tabla.Columns.Contains(columna))
                return "";
            return string.Join(",", tabla.AsEnumerable().Select(x => x[columna].ToString()).ToArray());
        }

        private void cboLineas_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!inicio)
                cargarHorarios();
        }

        private void cboHorarios_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!inicio)
                cargarGrilla();
        }

        /// <summary>
        /// Opens the dispatch screen for the current view with _actualizarArchivos false, under a
        /// splash thread that the screen aborts itself when its loading fails.
        /// </summary>
        private void dgvVistas_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // CurrentRow is null when the grid has no rows, so a double click on an empty grid
                // does nothing.
                if (dgvVistas.CurrentRow != null && dgvVistas.CurrentRow.Index >= 0)
                {
                    DataGridViewRow vista = dgvVistas.CurrentRow;
                    t = new Thread(new ThreadStart(SplashScreen));
                    t.Start();
                    // Blocks the UI thread one second after starting the splash, before the
                    // dispatch form is built.
                    Thread.Sleep(1000);

                    // Generated line and schedule codes come from the combos' bound rows and the
                    // view code and passing point from hidden cells; an unparsable value throws
                    // into the catch.
                    frmDespachoPrincipal frmDespacho = new frmDespachoPrincipal(int.Parse(vista.Cells["codigoVista"].Value.ToString()),
                        int.Parse(((DataRowView)cboHorarios.SelectedItem).Row["codigoHorarioGenerado"].ToString()), vista.Cells["descripcionVista"].Value.ToString(),
                        int.Parse(vista.Cells["codigoPuntoDePaso"].Value.ToString()), cboLineas.Text, cboHorarios.Text, vista.Cells["abreviaturaPuntoDePaso"].Value.ToString(),
                        int.Parse(((DataRowView)cboLineas.SelectedItem).Row["codigoLineaGenerada"].ToString()), int.Parse(cboHorarios.SelectedValue.ToString()), false,
                        CodigoEmpresa, CodigoGrupoEmpresa, NombreEmpresa, Usuario, ref t);
                    frmDespacho.Show();
                    // Show returns at once, so the splash is aborted as soon as the dispatch form
                    // is displayed.
                    t.Abort();
                }
            }
            catch (Exception ex)
            {
                // Aborts the splash so it does not stay open over the error message.
                if (t != null)
                    t.Abort();
                MessageBox.Show(Resources.Resources.mensajeCargarVista.ToString() + ex.Message, "Error", MessageBoxButtons.OK);
            }
        }

        public void SplashScreen()
        {
            // Application.Run gives the splash thread its own message loop, which lasts until the
            // form closes or the thread is aborted.
            Application.Run(new Form1());
        }

        private void btnSalir_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
