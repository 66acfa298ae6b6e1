/*
 * Shows the dispatch views a company has for each line and schedule, and opens the main dispatch
 * form for the view the user double-clicks. On load, EscribirArchivosDesconectadosYLlenarTablas
 * fills three form-level tables (lines, schedules, views) from the server when a connection
 * exists, saving each to a local file. It reads those files back when a server call fails or there
 * is no connection, and also writes four flag and distribution files per view. The line combo
 * filters the schedule combo, and schedule changes rebuild the grid through cargarGrilla, which
 * reads the per-view files again. The inicio flag keeps the combo handlers idle until the load has
 * bound both combos.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BibliotecaDespacho;
using System.Net.NetworkInformation;
using System.Reflection;

namespace Despacho
{
    public partial class frmVistas : Form
    {
        /// <summary>
        /// Only used to obtain the controller and to test whether it is reachable; the remote calls
        /// themselves go through ctrlDespachoDinamicoGIT.
        /// </summary>
        Conexion conexion = new Conexion();
        /// <summary>
        /// Assigned at the start of EscribirArchivosDesconectadosYLlenarTablas on each load; every
        /// server fetch in this form goes through it.
        /// </summary>
        private ControladorDespachoNuevo ctrlDespachoDinamicoGIT;

        #region(Propiedades)

        private string Idioma
        {
            get { return _idioma; }
            set { _idioma = value; }
        }

        /// <summary>
        /// Kept as a string but converted with Convert.ToInt32 before every server call, so a
        /// non-numeric value throws inside those try blocks and the cached files are read instead.
        /// </summary>
        private string CodigoGrupoEmpresa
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

        /// <summary>
        /// Backing fields set once by the parameterised constructor; the company codes, name, user,
        /// citation flag and entity code are handed on unchanged to frmDespachoPrincipalNuevo when
        /// a view is opened.
        /// </summary>
        private int _codigoEmpresa;
        private string _codigoGrupoEmpresa;
        private string _nombreEmpresa;
        private string _usuario;
        private string _idioma;
        private bool _usaCitacion;
        private int _codigoEntidadQGood;

        private bool UsaCitacion
        {
            get
            {
                return _usaCitacion;
            }
            set
            {
                _usaCitacion = value;
            }
        }

        private int CodigoEntidadQGood
        {
            get
            {
                return _codigoEntidadQGood;
            }
            set
            {
                _codigoEntidadQGood = value;
            }
        }
        #endregion

        /// <summary>
        /// Builds the controls only; the company data keep their default values and tVista stays
        /// null.
        /// </summary>
        public frmVistas()
        {
            InitializeComponent();
        }

        /// <summary>
        /// t2 is taken by ref, but only its current value is copied into tVista, so a later
        /// reassignment of the caller's variable is not seen here.
        /// </summary>
        public frmVistas(int _codigoEmpresa, string _codigoGrupoEmpresa, string _nombreEmpresa, string _usuario, ref Thread t2, bool _usaCitacion, int _codigoEntidadQgood)
        {
            InitializeComponent();
            CodigoGrupoEmpresa = _codigoGrupoEmpresa;
            CodigoEmpresa = _codigoEmpresa;
            NombreEmpresa = _nombreEmpresa;
            Usuario = _usuario;
            tVista = t2;
            UsaCitacion = _usaCitacion;
            CodigoEntidadQGood = _codigoEntidadQgood;

        }

        /// <summary>
        /// Full view cache for every schedule of every line; cargarGrilla declares a local of the
        /// same name and reads this one through this.tablaVistas.
        /// </summary>
        private DataTable tablaVistas = new DataTable();
        /// <summary>
        /// Schedules of all lines merged into one table; each combo change copies out the rows of
        /// the chosen line by codigoLinea.
        /// </summary>
        private DataTable tablaHorarios = new DataTable();
        private DataTable tablaLineas = new DataTable();
        /// <summary>
        /// While true, both combo handlers and cargarGrilla return without work, because binding
        /// the combos raises their selection events before the data is ready.
        /// </summary>
        private bool inicio = true; //valida que se cargue la pantalla la primera vez
        /// <summary>
        /// Splash thread started on double-click; passed by ref to the dispatch form and aborted
        /// once that form is shown.
        /// </summary>
        private Thread t;
        /// <summary>
        /// Caller's thread received through the constructor; the load's error handlers abort it
        /// after showing the message.
        /// </summary>
        private Thread tVista;
        private bool isPreguntaDeFechaAntigua = false;

        /// <summary>
        /// Loads and caches the data, binds the line combo, then binds the schedules and the grid
        /// only if at least one line came back.
        /// </summary>
        private void frmDespacho_Load(object sender, EventArgs e)
        {

            try
            {
                // Must run before the bindings below, since it replaces tablaLineas, tablaHorarios
                // and tablaVistas with new instances.
                EscribirArchivosDesconectadosYLlenarTablas();

                cboLineas.DataSource = tablaLineas;
                // Column names are read from the table so a missing column fails here with an
                // exception rather than binding silently.
                cboLineas.DisplayMember = tablaLineas.Columns["descripcionLinea"].ColumnName;
                cboLineas.ValueMember = tablaLineas.Columns["codigoLinea"].ColumnName;

                if (tablaLineas.Rows.Count == 0)
                {
                    // With no lines, the schedule combo and grid stay unbound and inicio remains
                    // true, so later combo events do nothing.
                    MessageBox.Show(Resources.Resources.mensajeEmpresaSinLineas.ToString());
                }
                else
                {
                    // The line combo starts on row 0 and its handler was skipped while inicio was
                    // true, so only that first line's schedules are bound here.
                    DataTable tHorarios = tablaHorarios.Clone();
                    // The filter compares as text, e.g. a first line with codigoLinea 5 becomes
                    // "codigoLinea='5'" and keeps only that line's schedules.
                    tablaHorarios.Select("codigoLinea='" + tablaLineas.Rows[0]["codigoLinea"].ToString() + "'").CopyToDataTable(tHorarios, LoadOption.OverwriteChanges);
                    cboHorarios.DataSource = tHorarios;
                    cboHorarios.DisplayMember = tablaHorarios.Columns["descripcion"].ColumnName;
                    cboHorarios.ValueMember = tablaHorarios.Columns["codigoHorario"].ColumnName;
                    // Cleared only after both combos are bound, so the explicit cargarGrilla call
                    // below is the first one that does work.
                    inicio = false;
                    cargarGrilla();

                }

                #region catch
            } catch (System.Runtime.Remoting.RemotingTimeoutException)
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                // Each handler shows the same application message; the remoting, server and web
                // failures differ only in the extra reconnect for TargetInvocationException.
                tVista.Abort();
            } catch (System.Runtime.Remoting.RemotingException )
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                tVista.Abort();
            } catch (System.Runtime.Remoting.ServerException)
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                tVista.Abort();
            } catch (System.Reflection.TargetInvocationException ) {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                // conexion3g is the static instance declared in the designer part, shared by every
                // frmVistas.
                conexion3g.conecta();
                tVista.Abort();
            } catch (System.Net.WebException) 
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                tVista.Abort();
                tVista.Abort();
            } catch {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                tVista.Abort();
                #endregion
            }
            finally
            {

            }
        }

        /// <summary>
        /// Refreshes the local files from the server and fills the form's tables. Each stage
        /// catches its own errors and falls back to the file saved last time for that table, so
        /// later stages still run on cached data. Stages chain: schedules are fetched per line,
        /// views per schedule, and flags and distributions per view.
        /// </summary>
        private void EscribirArchivosDesconectadosYLlenarTablas()
        {
            ctrlDespachoDinamicoGIT = conexion.ConexionesDespachoDinamicoGIT();

            // Without a connection, the else branch reads the three main files and leaves the
            // per-view files as they were on disk.
            if (conexion.ExisteConexion(ctrlDespachoDinamicoGIT))
            {

                try
                {
                    tablaLineas = ctrlDespachoDinamicoGIT.RecuperarTodasLineasDespachoGeneradasPorEmpresa(Convert.ToInt32(CodigoGrupoEmpresa), CodigoEmpresa);
                    // A result with no columns counts as no data, so the previous lines file is
                    // kept and read back instead of being overwritten.
                    if (tablaLineas.Columns.Count > 0)
                    {
                        GestionDeArchivos.GenerarArchivoDesconectado(tablaLineas, Archivo.NombreArchivoLineas, Archivo.RutaArchivoLineas);
                    }
                    else
                    {
                        tablaLineas = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoLineas, Archivo.RutaArchivoLineas);
                    }
                    

                    #region catch

                } catch(Exception) {
                    tablaLineas = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoLineas, Archivo.RutaArchivoLineas);
                } catch {
                    tablaLineas = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoLineas, Archivo.RutaArchivoLineas);
                #endregion
            }

                try
                {

                    // Schedules are requested by codigoLineaGenerada, while the combos later
                    // filter them by codigoLinea; both columns must be present in the lines table.
                    for (int i = 0; i < tablaLineas.Rows.Count; i++)
                    {
                        // Merge appends each line's schedules into the shared table; on the first
                        // call it also brings in the columns.
                        tablaHorarios.Merge(ctrlDespachoDinamicoGIT.RecuperarTodosHorariosGeneradosPorLineaGenerada(Convert.ToInt32(CodigoGrupoEmpresa), int.Parse(tablaLineas.Rows[i]["codigoLineaGenerada"].ToString())));
                    }
                    
                    // Written only after all lines succeed; if any request fails, the catch
                    // replaces the partly merged table with the whole cached file.
                    GestionDeArchivos.GenerarArchivoDesconectado(tablaHorarios, Archivo.NombreArchivoHorarios, Archivo.RutaArchivoHorarios);

                    #region catch
                } catch (Exception) {
                    tablaHorarios = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoHorarios, Archivo.RutaArchivoHorarios);
                } catch {
                    tablaHorarios = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoHorarios, Archivo.RutaArchivoHorarios);
                }
                #endregion

                try
                {
                                       
                    for (int n = 0; n < tablaHorarios.Rows.Count; n++)
                    {
                        // Views are requested per schedule row; a failure on any row discards the
                        // merged rows and the cached views file is used instead.
                        tablaVistas.Merge(ctrlDespachoDinamicoGIT.RecuperarTodasVistasEscritorioPorHorarios(Convert.ToInt32(CodigoGrupoEmpresa), Convert.ToInt32(tablaHorarios.Rows[n]["codigoHorario"])));
                    }
                    GestionDeArchivos.GenerarArchivoDesconectado(tablaVistas, Archivo.NombreArchivoVistas, Archivo.RutaArchivoVistas);

                    #region catch
                } catch (Exception) {
                    tablaVistas = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoVistas, Archivo.RutaArchivoVistas);
                } catch {
                    tablaVistas = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoVistas, Archivo.RutaArchivoVistas);
                }
                #endregion

                try
                {
                    // Each view gets its own folder from Archivo.RutaCarpetaVista, holding four
                    // files: flags and distribution types, split by sentido 'i' and 'v'.
                    for (int l = 0; l < tablaVistas.Rows.Count; l++)
                    {
                        DataSet ds = new DataSet();
                        int codigoVista = Convert.ToInt32(tablaVistas.Rows[l]["codigoVistaEscritorio"].ToString());
                        // The returned DataSet must contain tables named "banderas" and
                        // "tiposDistribucionesHorarias"; a missing one throws and ends the loop.
                        ds = ctrlDespachoDinamicoGIT.RecuperarBanderasYTiposDistribucionPorVista(Convert.ToInt32(CodigoGrupoEmpresa), codigoVista);

                        DataTable dtBanderasIdaPorVista = new DataTable();
                        // Clone copies the schema only, so the filtered rows below land in an
                        // empty table of the same shape.
                        dtBanderasIdaPorVista = ds.Tables["banderas"].Clone();
                        ds.Tables["banderas"].Select("sentido='i'").CopyToDataTable(dtBanderasIdaPorVista, LoadOption.OverwriteChanges);
                        GestionDeArchivos.GenerarArchivoDesconectado(dtBanderasIdaPorVista, Archivo.NombreArchivoBanderasIdaPorVista, Archivo.RutaCarpetaVista(codigoVista));

                        DataTable dtBanderasVueltaPorVista = ds.Tables["banderas"].Clone();
                        ds.Tables["banderas"].Select("sentido='v'").CopyToDataTable(dtBanderasVueltaPorVista, LoadOption.OverwriteChanges);
                        GestionDeArchivos.GenerarArchivoDesconectado(dtBanderasVueltaPorVista, Archivo.NombreArchivoBanderasVueltaPorVista, Archivo.RutaCarpetaVista(codigoVista));


                        DataTable dtTiposDistribucionIdaPorVista = ds.Tables["tiposDistribucionesHorarias"].Clone();
                        ds.Tables["tiposDistribucionesHorarias"].Select("sentido='i'").CopyToDataTable(dtTiposDistribucionIdaPorVista, LoadOption.OverwriteChanges);
                        GestionDeArchivos.GenerarArchivoDesconectado(dtTiposDistribucionIdaPorVista, Archivo.NombreArchivoTipoDistribucionIdaPorVista, Archivo.RutaCarpetaVista(codigoVista));

                        DataTable dtTiposDistribucionVueltaPorVista = ds.Tables["tiposDistribucionesHorarias"].Clone();
                        ds.Tables["tiposDistribucionesHorarias"].Select("sentido='v'").CopyToDataTable(dtTiposDistribucionVueltaPorVista, LoadOption.OverwriteChanges);
                        // If a view fails partway, files for earlier views are already written and
                        // the remaining views keep whatever files they had before.
                        GestionDeArchivos.GenerarArchivoDesconectado(dtTiposDistribucionVueltaPorVista, Archivo.NombreArchivoTipoDistribucionVueltaPorVista, Archivo.RutaCarpetaVista(codigoVista));

                    }

                    #region catch
                } catch (Exception ) {
                    
                }
                catch
                {
                }
                #endregion
            }
            else
            {
                tablaLineas = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoLineas, Archivo.RutaArchivoLineas);
                tablaHorarios = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoHorarios, Archivo.RutaArchivoHorarios);
                tablaVistas = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoVistas, Archivo.RutaArchivoVistas);
            }
        }


        /// <summary>
        /// Closes this form only; the dispatch forms opened from it are separate top-level forms.
        /// </summary>
        private void btnSalir_Click(object sender, EventArgs e)
        {

            Dispose();
            Close();

        }

        /// <summary>
        /// Rebinds the schedule combo to the chosen line's schedules and rebuilds the grid; idle
        /// while inicio is true.
        /// </summary>
        private void cboLineas_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (inicio == false)
                {
                    // SelectedItem is a DataRowView because the combo is bound to tablaLineas.
                    DataRowView rv = (DataRowView)cboLineas.SelectedItem;
                    int codigoLinea = int.Parse(rv.Row["codigoLinea"].ToString());

                    // A new filtered copy is built on each change so tablaHorarios itself is never
                    // modified by the combo.
                    DataTable tHorarios = tablaHorarios.Clone();
                    tablaHorarios.Select("codigoLinea='" + codigoLinea.ToString() + "'").CopyToDataTable(tHorarios, LoadOption.OverwriteChanges);

                    // Rebinding can raise the schedule combo's selection event, which also calls
                    // cargarGrilla; the explicit call below still refreshes the grid.
                    cboHorarios.DataSource = tHorarios;
                    cboHorarios.DisplayMember = tablaHorarios.Columns["descripcion"].ColumnName;
                    cboHorarios.ValueMember = tablaHorarios.Columns["codigoHorario"].ColumnName;

                    cargarGrilla();
                }
                #region catch
            } catch (System.Runtime.Remoting.RemotingTimeoutException) {
                // The remoting and web failures show the connection message and call
                // conexion3g.conecta(); the captions differ per exception type, and the last two
                // catches show the general application message instead.
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error 1", MessageBoxButtons.OK);
                conexion3g.conecta();
            } catch (System.Runtime.Remoting.RemotingException ) {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error 2", MessageBoxButtons.OK);
                conexion3g.conecta();
            } catch (System.Runtime.Remoting.ServerException ) {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error 4", MessageBoxButtons.OK);
                conexion3g.conecta();
            }  catch (System.Reflection.TargetInvocationException ) {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 5", MessageBoxButtons.OK);
                conexion3g.conecta();
            } catch (System.Net.WebException ) {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            } catch {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                #endregion
            }
            finally
            {

            }
        }

        /// <summary>
        /// Rebuilds the grid for the newly selected schedule; cargarGrilla itself checks inicio.
        /// </summary>
        private void cboHorarios_SelectedIndexChanged(object sender, EventArgs e)
        {
            cargarGrilla();
        }

        /// <summary>
        /// Opens the main dispatch form for the selected grid row, with a splash screen shown on
        /// its own thread while that form is built.
        /// </summary>
        private void dataGridView1_DoubleClick(object sender, EventArgs e)
        {

            try
            {
                // The grid is set to null when a schedule has no views, so CurrentRow is null and
                // nothing opens.
                if (dgvVistas.CurrentRow != null)
                {
                    if (dgvVistas.CurrentRow.Index >= 0)
                    {
                        if (dgvVistas.SelectedRows[0].Cells[0].Value != null)
                        {

                            // The splash form runs its own message loop on this thread; the
                            // one-second sleep gives it time to appear before the UI thread is
                            // busy building the next form.
                            t = new Thread(new ThreadStart(SplashScreen));
                            t.Start();
                            Thread.Sleep(1000);

                            // Values come from hidden and visible grid cells by name, plus both
                            // combos: codigoHorarioGenerado and codigoLineaGenerada from the bound
                            // rows, and the plain codigoHorario through SelectedValue.
                            frmDespachoPrincipalNuevo frmDespacho = new frmDespachoPrincipalNuevo(int.Parse(dgvVistas.SelectedRows[0].Cells["codigoVista"].Value.ToString()),
                                        int.Parse(((DataRowView)cboHorarios.SelectedItem).Row["codigoHorarioGenerado"].ToString()), dgvVistas.SelectedRows[0].Cells["descripcionVista"].Value.ToString(),
                                        int.Parse(dgvVistas.SelectedRows[0].Cells["codigoPuntoDePaso"].Value.ToString()), cboLineas.Text.ToString(), cboHorarios.Text, dgvVistas.SelectedRows[0].Cells["abreviaturaPuntoDePaso"].Value.ToString(),
                                        int.Parse(((DataRowView)cboLineas.SelectedItem).Row["codigoLineaGenerada"].ToString()), int.Parse(cboHorarios.SelectedValue.ToString()), CodigoEmpresa, CodigoGrupoEmpresa, NombreEmpresa, Usuario, ref t,
                                        int.Parse(dgvVistas.SelectedRows[0].Cells["codigoPuntoDePasoVuelta"].Value.ToString()), dgvVistas.SelectedRows[0].Cells["abreviaturaPuntoDePasoVuelta"].Value.ToString(),
                                        UsaCitacion, CodigoEntidadQGood);
                            frmDespacho.Show();
                            // Runs after Show returns, so the splash closes once the dispatch form
                            // is on screen.
                            t.Abort();
                        }
                    }
                }
                #region catch

            } catch (Exception ex) {
                // t may still hold an earlier splash thread or be null if the failure came before
                // it was created.
                if (t != null) t.Abort();
                MessageBox.Show(Resources.Resources.mensajeCargarVista.ToString() + ex.Message, "Error 10", MessageBoxButtons.OK);
                #endregion
            }

        }

        /// <summary>
        /// Entry point of the splash thread; Application.Run blocks until the splash form closes or
        /// the thread is aborted.
        /// </summary>
        public void SplashScreen()
        {

            Application.Run(new Form1());
        }

        /// <summary>
        /// Builds a fresh display table from the cached views for the selected schedule and binds
        /// it to the grid. A schedule value of 0 takes every cached view; any other value keeps
        /// rows whose codigoHorario matches. Flag and distribution columns are read from the
        /// per-view files on each call.
        /// </summary>
        private void cargarGrilla()
        {

            try
            {
                if (inicio == false)
                {
                    // SelectedValue is codigoHorario because of the ValueMember set when the combo
                    // is bound.
                    int codigoHorario = int.Parse(cboHorarios.SelectedValue.ToString());

                    // Local table that shadows the field; columns are untyped and their order must
                    // match the order of the values passed to Rows.Add below.
                    DataTable tablaVistas = new DataTable();
                    tablaVistas.Columns.Add("codigoVista");
                    tablaVistas.Columns.Add("descripcionVista");
                    tablaVistas.Columns.Add("codigoPuntoDePaso");
                    tablaVistas.Columns.Add("abreviaturaPuntoDePaso");
                    tablaVistas.Columns.Add("descripcionPuntoDePaso");
                    tablaVistas.Columns.Add("codigoHorario");
                    tablaVistas.Columns.Add("descripcionHorario");
                    tablaVistas.Columns.Add("abreviaturaBanderasIda");
                    tablaVistas.Columns.Add("abreviaturaBanderasVuelta");
                    tablaVistas.Columns.Add("descripcionTiposDistribucionHorariaIda");
                    tablaVistas.Columns.Add("descripcionTiposDistribucionHorariaVuelta");
                    tablaVistas.Columns.Add("isInactivo");
                    tablaVistas.Columns.Add("codigoPuntoDePasoVuelta");
                    tablaVistas.Columns.Add("abreviaturaPuntoDePasoVuelta");

                    // 0 is handled as "all schedules": no Where filter is applied.
                    if (codigoHorario == 0)
                    {
                        // Each file's values are joined with commas, e.g. a flags file with rows A
                        // and B gives "A,B"; an empty file gives an empty string.
                        tablaVistas = this.tablaVistas.AsEnumerable()
                            .Select(fila => new
                            {
                                codigovista = fila["codigoVistaEscritorio"],
                                descripcionVista = fila["descripcionVistaEscritorio"],
                                codigoPuntoDePaso = fila["codigoPuntoDePasoGeneradoIda"],
                                abreviaturaPuntoDePaso = fila["abreviaturaPuntoDePasoIda"],
                                descripcionPuntoDePaso = fila["descripcionPuntoDePasoIda"],
                                codigoHorario = fila["codigoHorario"],
                                descripcionHorario = fila["descripcionHorario"],
                                abreviaturaBanderasIda = string.Join(",", GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoBanderasIdaPorVista, Archivo.RutaCarpetaVista(Convert.ToInt32(fila["codigoVistaEscritorio"]))).AsEnumerable().Select(x => x["abreviaturaBandera"]).ToArray()),
                                abreviaturaBanderasVuelta = string.Join(",", GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoBanderasVueltaPorVista, Archivo.RutaCarpetaVista(Convert.ToInt32(fila["codigoVistaEscritorio"]))).AsEnumerable().Select(x => x["abreviaturaBandera"]).ToArray()),
                                descripcionTiposDistribucionHorariaIda = string.Join(",", GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoTipoDistribucionIdaPorVista, Archivo.RutaCarpetaVista(Convert.ToInt32(fila["codigoVistaEscritorio"]))).AsEnumerable().Select(x => x["descripcionTipoDistribucion"]).ToArray()),
                                descripcionTiposDistribucionHorariaVuelta = string.Join(",", GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoTipoDistribucionVueltaPorVista, Archivo.RutaCarpetaVista(Convert.ToInt32(fila["codigoVistaEscritorio"]))).AsEnumerable().Select(x => x["descripcionTipoDistribucion"]).ToArray()),
                                isInactivo = fila["isInactivo"],
                                codigoPPVuelta = fila["codigoPuntoDePasoGeneradoVuelta"],
                                abrevituraPPVuelta = fila["abreviaturaPuntoDePasoVuelta"]
                            })
                            .Aggregate(tablaVistas,
                            (dt, r) => { dt.Rows.Add(r.codigovista, r.descripcionVista, r.codigoPuntoDePaso, r.abreviaturaPuntoDePaso, r.descripcionPuntoDePaso,
                                r.codigoHorario, r.descripcionHorario, r.abreviaturaBanderasIda, r.abreviaturaBanderasVuelta, r.descripcionTiposDistribucionHorariaIda,
                                r.descripcionTiposDistribucionHorariaVuelta, r.isInactivo, r.codigoPPVuelta, r.abrevituraPPVuelta); return dt; });
                    }
                    else
                    {
                        // Convert.ToInt32 compares the cached value numerically, so a code stored
                        // as text or number both match the selected schedule.
                        tablaVistas = this.tablaVistas.AsEnumerable()
                            .Where(fila => Convert.ToInt32(fila["codigoHorario"]) == codigoHorario)
                            .Select(fila => new
                            {
                                codigovista = fila["codigoVistaEscritorio"],
                                descripcionVista = fila["descripcionVistaEscritorio"],
                                codigoPuntoDePaso = fila["codigoPuntoDePasoGeneradoIda"],
                                abreviaturaPuntoDePaso = fila["abreviaturaPuntoDePasoIda"],
                                descripcionPuntoDePaso = fila["descripcionPuntoDePasoIda"],
                                codigoHorario = fila["codigoHorario"],
                                descripcionHorario = fila["descripcionHorario"],
                                abreviaturaBanderasIda = string.Join(",", GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoBanderasIdaPorVista, Archivo.RutaCarpetaVista(Convert.ToInt32(fila["codigoVistaEscritorio"]))).AsEnumerable().Select(x => x["abreviaturaBandera"]).ToArray()),
                                abreviaturaBanderasVuelta = string.Join(",", GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoBanderasVueltaPorVista, Archivo.RutaCarpetaVista(Convert.ToInt32(fila["codigoVistaEscritorio"]))).AsEnumerable().Select(x => x["abreviaturaBandera"]).ToArray()),
                                descripcionTiposDistribucionHorariaIda = string.Join(",", GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoTipoDistribucionIdaPorVista, Archivo.RutaCarpetaVista(Convert.ToInt32(fila["codigoVistaEscritorio"]))).AsEnumerable().Select(x => x["descripcionTipoDistribucion"]).ToArray()),
                                descripcionTiposDistribucionHorariaVuelta = string.Join(",", GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoTipoDistribucionVueltaPorVista, Archivo.RutaCarpetaVista(Convert.ToInt32(fila["codigoVistaEscritorio"]))).AsEnumerable().Select(x => x["descripcionTipoDistribucion"]).ToArray()),
                                isInactivo = fila["isInactivo"],
                                codigoPPVuelta = fila["codigoPuntoDePasoGeneradoVuelta"],
                                abrevituraPPVuelta = fila["abreviaturaPuntoDePasoVuelta"]
                            })
                            .Aggregate(tablaVistas,
                            (dt, r) => { dt.Rows.Add(r.codigovista, r.descripcionVista, r.codigoPuntoDePaso, r.abreviaturaPuntoDePaso, r.descripcionPuntoDePaso,
                                r.codigoHorario, r.descripcionHorario, r.abreviaturaBanderasIda, r.abreviaturaBanderasVuelta, r.descripcionTiposDistribucionHorariaIda,
                                r.descripcionTiposDistribucionHorariaVuelta, r.isInactivo, r.codigoPPVuelta, r.abrevituraPPVuelta); return dt; });
                    }

                    // An empty result unbinds the grid instead of showing an empty table.
                    if (tablaVistas.Rows.Count != 0)
                    {
                        dgvVistas.DataSource = tablaVistas;

                        // Hidden columns stay in the bound table, so the double-click handler can
                        // still read codigoVista and the passage-point codes by name.
                        dgvVistas.Columns["codigoVista"].Visible = false;
                        dgvVistas.Columns["codigoHorario"].Visible = false;
                        dgvVistas.Columns["codigoPuntoDePaso"].Visible = false;
                        dgvVistas.Columns["abreviaturaPuntoDePaso"].Visible = false;
                        dgvVistas.Columns["descripcionTiposDistribucionHorariaIda"].Visible = false;
                        dgvVistas.Columns["descripcionTiposDistribucionHorariaVuelta"].Visible = false;
                        dgvVistas.Columns["codigoPuntoDePasoVuelta"].Visible = false;
                        dgvVistas.Columns["isInactivo"].Visible = false;

                        dgvVistas.Columns["descripcionVista"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                        dgvVistas.Columns["descripcionHorario"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                        dgvVistas.Columns["descripcionPuntoDePaso"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                        dgvVistas.Columns["abreviaturaBanderasIda"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                        dgvVistas.Columns["abreviaturaBanderasVuelta"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

                        // Headers are English only for "en-US"; any other value, including null,
                        // gives the Spanish texts.
                        if (this.Idioma == "en-US")
                        {
                            dgvVistas.Columns["descripcionVista"].HeaderText = "Description";
                            dgvVistas.Columns["descripcionHorario"].HeaderText = "Schedule";
                            dgvVistas.Columns["descripcionPuntoDePaso"].HeaderText = "Waypoint";
                        }
                        else
                        {
                            dgvVistas.Columns["descripcionVista"].HeaderText = "Descripción";
                            dgvVistas.Columns["descripcionHorario"].HeaderText = "Horario";
                            dgvVistas.Columns["descripcionPuntoDePaso"].HeaderText = "Sector Común";
                        }

                    }
                    else
                    {
                        dgvVistas.DataSource = null;
                    }

                }
                #region catch
            } catch (System.Runtime.Remoting.RemotingTimeoutException)
            {
                // The remoting, server and web failures show the application message and reconnect
                // through conexion3g; any other exception only shows the message.
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            } catch (System.Runtime.Remoting.RemotingException)
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            } catch (System.Runtime.Remoting.ServerException)
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            } catch (System.Reflection.TargetInvocationException ) {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            } catch (System.Net.WebException ) {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            } catch {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
            }
            finally
            {

            }


            #endregion
        }
    }
}
