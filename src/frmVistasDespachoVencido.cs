/*
 * Lists the desk views of a company so the user can pick one and open frmDespachoVencido for it.
 * On load, EscribirArchivosDesconectadosYLlenarTablas fills lines, schedules and views from the
 * remote controller and writes each to a local file, falling back to those files when a fetch
 * fails or no connection exists; it also writes per-view flag and distribution-type files. The
 * line combo filters the schedule combo, the schedule combo filters the grid, and cargarGrilla
 * reads the per-view files to build comma-joined columns. The inicio flag keeps the combo handlers
 * and cargarGrilla idle until Load has bound both combos; a double-click runs a splash on its own
 * thread while the target form is built.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Linq;
using BibliotecaDespacho;
using System.Threading;
using System.Reflection;

namespace Despacho
{
    public partial class frmVistasDespachoVencido : Form
    {
        /// <summary>
        /// Builds the remote controller and answers whether it can be reached; only
        /// EscribirArchivosDesconectadosYLlenarTablas uses it.
        /// </summary>
        private Conexion conexion = new Conexion();
        /// <summary>
        /// Assigned and used only inside EscribirArchivosDesconectadosYLlenarTablas; the other
        /// handlers work from the tables and files that method produced.
        /// </summary>
        private ControladorDespachoNuevo ctrlDespachoDinamicoGIT;
        private int _codigoEmpresa;
        private string _codigoGrupoEmpresa;
        private string _nombreEmpresa;
        private string _usuario;
        private string _idioma;
        private bool isPreguntaDeFechaAntigua = false;
        /// <summary>
        /// Splash thread started on each grid double-click; it is passed by ref to the new form and
        /// aborted once that form is shown or loading fails.
        /// </summary>
        private Thread t; // Si se usa un formulario Splash, lo invocará un Thread 
        /// <summary>
        /// Thread handed in by the caller through the constructor; every catch in frmDespacho_Load
        /// aborts it.
        /// </summary>
        private Thread tVista; // Si se usa un formulario Splash, lo invocará un Thread 
        /// <summary>
        /// The three tables are shared by all handlers: tablaLineas feeds cboLineas, tablaHorarios
        /// is filtered per line, and tablaVistas is filtered per schedule in cargarGrilla. Each may
        /// be replaced wholesale by a file read, so its schema is whatever the source returned.
        /// </summary>
        private DataTable tablaVistas = new DataTable();
        private DataTable tablaHorarios = new DataTable();
        private DataTable tablaLineas = new DataTable();
        /// <summary>
        /// Stays true until Load has bound both combos. Binding a DataSource can raise
        /// SelectedIndexChanged, and while this is true the line handler and cargarGrilla do
        /// nothing, so they never read a combo that is only half bound.
        /// </summary>
        private bool inicio = true;

        /// <summary>
        /// Read only by cargarGrilla to choose header text; any value other than "en-US", null
        /// included, gives the Spanish headers.
        /// </summary>
        private string Idioma
        {
            get { return _idioma; }
            set { _idioma = value; }
        }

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
        /// Leaves the company codes, user and tVista unset; Load and every remote call read them.
        /// </summary>
        public frmVistasDespachoVencido()
        {
            InitializeComponent();

        }
        /// <summary>
        /// The company codes and user are used in each remote call and passed on to
        /// frmDespachoVencido. The ref parameter is only read here, so tVista holds the same thread
        /// object the caller passed.
        /// </summary>
        public frmVistasDespachoVencido(int _codigoEmpresa, string _codigoGrupoEmpresa, string _nombreEmpresa, string _usuario, ref Thread t2)
        {
            InitializeComponent();
            this.CodigoGrupoEmpresa = _codigoGrupoEmpresa;
            this.CodigoEmpresa = _codigoEmpresa;
            this.NombreEmpresa = _nombreEmpresa;
            this.Usuario = _usuario;
            this.tVista = t2;
        }

        /// <summary>
        /// Fills the tables, binds the line combo, builds the schedule list for the first line,
        /// then clears inicio and loads the grid. With no lines it shows a message and leaves
        /// inicio true, so later combo changes never fill the grid.
        /// </summary>
        private void frmDespacho_Load(object sender, EventArgs e)
        {


            try
            {
                EscribirArchivosDesconectadosYLlenarTablas();
                cboLineas.DataSource = tablaLineas;
                // Looking the names up through Columns means a missing column throws
                // NullReferenceException here, which falls into the general catch below.
                cboLineas.DisplayMember = tablaLineas.Columns["descripcionLinea"].ColumnName;
                cboLineas.ValueMember = tablaLineas.Columns["codigoLinea"].ColumnName;

                if (tablaLineas.Rows.Count == 0)
                {
                    MessageBox.Show(Despacho.Resources.Resources.mensajeEmpresaSinLineas.ToString());
                }
                else
                {
                    // The three columns shape the seed table that Aggregate fills, one row per
                    // schedule of the first line. Both sides go through Convert.ToInt32, so a
                    // stored "5" and a numeric 5 match: with codigoLinea 5 in the first line, only
                    // schedules whose codigoLinea is 5 are kept.
                    DataTable dtt = new DataTable();
                    dtt.Columns.Add("codigoHorario");
                    dtt.Columns.Add("descripcion");
                    dtt.Columns.Add("codigoHorarioGenerado");

                    dtt = tablaHorarios.AsEnumerable()
                        .Where(hor => Convert.ToInt32(hor["codigoLinea"]) == Convert.ToInt32(tablaLineas.Rows[0]["codigoLinea"].ToString()))
                        .Select(hor => new
                    {
                        codigoHorario = hor["codigoHorario"],
                        descripcion = hor["descripcion"],
                        codigoHorarioGenerado = hor["codigoHorarioGenerado"]
                    })
                        .Aggregate(dtt, (dt, r) =>
                        {
                            dt.Rows.Add(r.codigoHorario, r.descripcion, r.codigoHorarioGenerado);
                            return dt;
                        });

                    // DisplayMember and ValueMember are set after DataSource; SelectedValue then
                    // yields codigoHorario, which cargarGrilla parses, and the
                    // codigoHorarioGenerado column stays on each row for the double-click.
                    cboHorarios.DataSource = dtt;
                    cboHorarios.DisplayMember = "descripcion";
                    cboHorarios.ValueMember = "codigoHorario";
                    // Cleared only after both combos are bound, so the explicit cargarGrilla call
                    // below is the first one that builds the grid.
                    this.inicio = false;
                    cargarGrilla();
                }

            }
            catch (System.Runtime.Remoting.RemotingTimeoutException ex)
            {
                // Each failure of Load ends the same way: the generic application error and an
                // abort of the caller's thread.
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                tVista.Abort();
            }
            catch (System.Runtime.Remoting.RemotingException ex)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                tVista.Abort();
            }
            catch (System.Runtime.Remoting.ServerException ex)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                tVista.Abort();
            }
            catch (TargetInvocationException ex)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                // Only this case also calls conexion3g.conecta before aborting.
                conexion3g.conecta();
                tVista.Abort();
            }
            catch (System.Net.WebException ex)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                tVista.Abort();
                tVista.Abort();
            }
            catch (Exception ex)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                tVista.Abort();
            }
            finally
            {

            }
            

        }

        /// <summary>
        /// Runs four stages in a fixed order, each looping over the rows of the one before: lines,
        /// schedules per line, views per schedule, then flag and distribution files per view. A
        /// stage that completes overwrites its local file; a stage that throws discards any partial
        /// result and reloads the last file written. With no connection, only the three main files
        /// are read, so cargarGrilla uses whatever per-view files earlier runs left.
        /// </summary>
        private void EscribirArchivosDesconectadosYLlenarTablas()
        {
            ctrlDespachoDinamicoGIT = conexion.ConexionesDespachoDinamicoGIT();
            if (conexion.ExisteConexion(ctrlDespachoDinamicoGIT))
            {
                try
                {
                    // The group code is stored as a string and converted here; a non-numeric value
                    // throws FormatException, which sends this stage to the file fallback.
                    tablaLineas = ctrlDespachoDinamicoGIT.RecuperarTodasLineasDespachoGeneradasPorEmpresa(Convert.ToInt32(this.CodigoGrupoEmpresa), this.CodigoEmpresa);
                    // A table with no columns is treated as no data, so the previous file is
                    // loaded instead of overwriting it with an empty schema.
                    if (tablaLineas.Columns.Count > 0)
                    {
                        GestionDeArchivos.GenerarArchivoDesconectado(tablaLineas, Archivo.NombreArchivoLineas, Archivo.RutaArchivoLineas);
                    }
                    else
                        tablaLineas = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoLineas, Archivo.RutaArchivoLineas);

                }
                catch (Exception ex)
                {
                    //(caso de la segunda vez que usa el programa)  
                    tablaLineas = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoLineas, Archivo.RutaArchivoLineas);

                }
                catch
                {
                    tablaLineas = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoLineas, Archivo.RutaArchivoLineas);
                }//HORARIO
                try
                {
                    for (int i = 0; i < tablaLineas.Rows.Count; i++)
                    {
                        // The tables have no primary key set here, so Merge appends rows: two
                        // lines with 3 and 4 schedules give 7 rows. The remote call takes
                        // codigoLineaGenerada, while the combos filter schedules by codigoLinea.
                        tablaHorarios.Merge(ctrlDespachoDinamicoGIT.RecuperarTodosHorariosGeneradosPorLineaGenerada(Convert.ToInt32(this.CodigoGrupoEmpresa), int.Parse(tablaLineas.Rows[i]["codigoLineaGenerada"].ToString())));
                    }

                    // Written only after every line has succeeded, so the file never holds a
                    // partial set.
                    GestionDeArchivos.GenerarArchivoDesconectado(tablaHorarios, Archivo.NombreArchivoHorarios, Archivo.RutaArchivoHorarios);
                }
                catch (Exception ex)
                {
                    //(caso de la segunda vez que usa el programa)  
                    tablaHorarios = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoHorarios, Archivo.RutaArchivoHorarios);
                }
                catch
                {
                    tablaHorarios = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoHorarios, Archivo.RutaArchivoHorarios);
                }//VISTAS
                try
                {
                    for (int i = 0; i < tablaHorarios.Rows.Count; i++)
                    {

                        // Views for all schedules accumulate in one table; cargarGrilla later
                        // filters them by codigoHorario.
                        tablaVistas.Merge(ctrlDespachoDinamicoGIT.RecuperarTodasVistasEscritorioPorHorarios(Convert.ToInt32(this.CodigoGrupoEmpresa), Convert.ToInt32(tablaHorarios.Rows[i]["codigoHorario"])));
                    }
                    GestionDeArchivos.GenerarArchivoDesconectado(tablaVistas, Archivo.NombreArchivoVistas, Archivo.RutaArchivoVistas);
                }
                catch (Exception ex)
                {
                    //(caso de la segunda vez que usa el programa)  
                    tablaVistas = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoVistas, Archivo.RutaArchivoVistas);
                }
                catch
                {
                    tablaVistas = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoVistas, Archivo.RutaArchivoVistas);
                }
                // Each view's DataSet holds "banderas" and "tiposDistribucionesHorarias", and each
                // is split by sentido 'i' and 'v' into four files in that view's folder. Clone
                // copies only the schema, so a file keeps its columns even when no row matches,
                // and the overload of CopyToDataTable that targets an existing table accepts an
                // empty selection. For example, flag rows with sentido i, i, v write two rows to
                // the ida file and one to the vuelta file.
                try
                {
                    for (int i = 0; i < tablaVistas.Rows.Count; i++)
                    {
                        int codigoVista = Convert.ToInt32(tablaVistas.Rows[i]["codigoVistaEscritorio"].ToString());
                        DataSet ds = ctrlDespachoDinamicoGIT.RecuperarBanderasYTiposDistribucionPorVista(Convert.ToInt32(CodigoGrupoEmpresa), codigoVista);
                        DataTable dtBanderasIdaPorVista = new DataTable();
                        dtBanderasIdaPorVista = ds.Tables["banderas"].Clone();
                        ds.Tables["banderas"].Select("sentido='i'").CopyToDataTable<DataRow>(dtBanderasIdaPorVista, LoadOption.OverwriteChanges);
                        GestionDeArchivos.GenerarArchivoDesconectado(dtBanderasIdaPorVista, Archivo.NombreArchivoBanderasIdaPorVista, Archivo.RutaCarpetaVista(codigoVista));


                        DataTable dtBanderasVueltaPorVista = ds.Tables["banderas"].Clone();
                        ds.Tables["banderas"].Select("sentido='v'").CopyToDataTable<DataRow>(dtBanderasVueltaPorVista, LoadOption.OverwriteChanges);
                        GestionDeArchivos.GenerarArchivoDesconectado(dtBanderasVueltaPorVista, Archivo.NombreArchivoBanderasVueltaPorVista, Archivo.RutaCarpetaVista(codigoVista));

                        DataTable dtTiposDistribucionIdaPorVista = ds.Tables["tiposDistribucionesHorarias"].Clone();
                        ds.Tables["tiposDistribucionesHorarias"].Select("sentido='i'").CopyToDataTable<DataRow>(dtTiposDistribucionIdaPorVista, LoadOption.OverwriteChanges);
                        GestionDeArchivos.GenerarArchivoDesconectado(dtTiposDistribucionIdaPorVista, Archivo.NombreArchivoTipoDistribucionIdaPorVista, Archivo.RutaCarpetaVista(codigoVista));

                        DataTable dtTiposDistribucionVueltaPorVista = ds.Tables["tiposDistribucionesHorarias"].Clone();
                        ds.Tables["tiposDistribucionesHorarias"].Select("sentido='v'").CopyToDataTable<DataRow>(dtTiposDistribucionVueltaPorVista, LoadOption.OverwriteChanges);
                        GestionDeArchivos.GenerarArchivoDesconectado(dtTiposDistribucionVueltaPorVista, Archivo.NombreArchivoTipoDistribucionVueltaPorVista, Archivo.RutaCarpetaVista(codigoVista));

                    }
                }
                catch (Exception ex)
                {

                }
                catch
                {
                }

            }
            else
            {
                // Offline path: the last written files are used as they are, with no remote call.
                tablaLineas = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoLineas, Archivo.RutaArchivoLineas);
                tablaHorarios = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoHorarios, Archivo.RutaArchivoHorarios);
                tablaVistas = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoVistas, Archivo.RutaArchivoVistas);
            }

        }

        /// <summary>
        /// After Load, each line change filters tablaHorarios by the selected line, rebinds the
        /// schedule combo and reloads the grid.
        /// </summary>
        private void cboLineas_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {

                if (!this.inicio)
                {
                    DataTable tHorarios = tablaHorarios.Clone();
                    // The parsed code is placed in a quoted filter such as codigoLinea='7';
                    // int.Parse turns "07" into 7 first. Clone keeps every column of
                    // tablaHorarios, codigoHorarioGenerado included, which the double-click reads.
                    tablaHorarios.Select("codigoLinea='" + int.Parse(((DataRowView)cboLineas.SelectedItem).Row["codigoLinea"].ToString()) + "'").CopyToDataTable<DataRow>(tHorarios, LoadOption.OverwriteChanges);
                    // Rebinding can raise the schedule combo's SelectedIndexChanged, which also
                    // calls cargarGrilla, so the grid may be built twice for one line change.
                    cboHorarios.DataSource = tHorarios;
                    cboHorarios.DisplayMember = tablaHorarios.Columns["descripcion"].ColumnName;
                    cboHorarios.ValueMember = tablaHorarios.Columns["codigoHorario"].ColumnName;
                    cargarGrilla();
                }



            }
            catch (System.Runtime.Remoting.RemotingTimeoutException ex)
            {
                // Remoting and web failures show the mensaje3G text and call conexion3g.conecta;
                // TargetInvocationException shows the application error and also calls it;
                // anything else only shows the application error.
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.RemotingException ex)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.ServerException ex)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch(TargetInvocationException ex)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Net.WebException ex)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
            }
            finally
            {
               
            }
            

        }

        private void cboHorarios_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Always delegates; cargarGrilla itself checks inicio and the selected schedule.
            cargarGrilla();

        }

        /// <summary>
        /// Opens frmDespachoVencido for the chosen row. Each guard stops a blank grid from going
        /// further; if no row is selected, SelectedRows[0] throws and the catch shows the load
        /// error.
        /// </summary>
        private void dataGridView1_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                if (dgvVistas.CurrentRow != null)
                {
                    if (!(dgvVistas.CurrentRow.Index < 0))
                    {
                        if (dgvVistas.SelectedRows[0].Cells[0].Value != null)
                        {
                            // The splash runs on its own thread so it keeps painting while this
                            // thread builds the target form; the one-second sleep gives it time to
                            // appear.
                            t = new Thread(new ThreadStart(SplashScreen));
                            t.Start();
                            Thread.Sleep(1000);
                            // Reads cells by column name from the table cargarGrilla bound; hidden
                            // columns still hold their values. codigoHorarioGenerado comes from
                            // the selected schedule row and codigoHorario from SelectedValue, so
                            // both combos must be bound.
                            frmDespachoVencido frmDespachoVia = new frmDespachoVencido(int.Parse(dgvVistas.SelectedRows[0].Cells["codigoVista"].Value.ToString()),
                                int.Parse(((DataRowView)cboHorarios.SelectedItem).Row["codigoHorarioGenerado"].ToString()),
                                dgvVistas.SelectedRows[0].Cells["descripcionVista"].Value.ToString(),
                                int.Parse(dgvVistas.SelectedRows[0].Cells["codigoPuntoDePaso"].Value.ToString()),
                                this.cboLineas.Text.ToString(), this.cboHorarios.Text, dgvVistas.SelectedRows[0].Cells["abreviaturaPuntoDePaso"].Value.ToString(),
                                int.Parse(((DataRowView)cboLineas.SelectedItem).Row["codigoLineaGenerada"].ToString()), int.Parse(cboHorarios.SelectedValue.ToString()),
                                CodigoEmpresa, CodigoGrupoEmpresa, NombreEmpresa, Usuario, ref t, int.Parse(dgvVistas.SelectedRows[0].Cells["codigoPuntoDePasoVuelta"].Value.ToString()), dgvVistas.SelectedRows[0].Cells["abreviaturaPuntoDePasoVuelta"].Value.ToString());

                            frmDespachoVia.Show();
                            // The splash is aborted as soon as the new form is shown; the new form
                            // also holds a reference to it.
                            t.Abort();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure to parse, find a column or build the form lands here; the splash is
                // aborted only if one was started.
                if (t != null) t.Abort();
                MessageBox.Show(Despacho.Resources.Resources.mensajeCargarVista.ToString(), "Error", MessageBoxButtons.OK);
            }
        }

        public void SplashScreen()
        {
            // Application.Run starts a message loop for Form1 on the calling thread, so the splash
            // runs on t until it closes or t is aborted.
            Application.Run(new Form1());
        }

        /// <summary>
        /// Rebuilds the grid from tablaVistas for the selected schedule. Each view row reads four
        /// files from its folder and joins one column of each with commas; a view whose ida flag
        /// file holds A and B shows "A,B". The files are read again on every call.
        /// </summary>
        private void cargarGrilla()
        {
            try
            {
                if (!this.inicio)
                {
                    // A null SelectedValue throws NullReferenceException, which the last catch
                    // turns into the application error.
                    int codigoHorario = int.Parse(cboHorarios.SelectedValue.ToString());
                    // Rows.Add fills these fourteen columns by position, so the order of the
                    // values below must match this list; the anonymous member names do not matter.
                    DataTable dtt = new DataTable();
                    dtt.Columns.Add("codigoVista");
                    dtt.Columns.Add("descripcionVista");
                    dtt.Columns.Add("codigoPuntoDePaso");
                    dtt.Columns.Add("abreviaturaPuntoDePaso");
                    dtt.Columns.Add("descripcionPuntoDePaso");
                    dtt.Columns.Add("codigoHorario");
                    dtt.Columns.Add("descripcionHorario");
                    dtt.Columns.Add("abreviaturaBanderasIda");
                    dtt.Columns.Add("abreviaturaBanderasVuelta");
                    dtt.Columns.Add("descripcionTiposDistribucionHorariaIda");
                    dtt.Columns.Add("descripcionTiposDistribucionHorariaVuelta");
                    dtt.Columns.Add("isInactivo");
                    //Vuelta
                    dtt.Columns.Add("codigoPuntoDePasoVuelta");
                    dtt.Columns.Add("abreviaturaPuntoDePasoVuelta");
                    // A schedule code of 0 shows every view without filtering; any other code
                    // keeps only the views with that codigoHorario.
                    if (codigoHorario == 0)
                    {
                        dtt = tablaVistas.AsEnumerable()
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
                    }).Aggregate(dtt, (dt, r) =>
                    {
                        dt.Rows.Add(r.codigovista, r.descripcionVista, r.codigoPuntoDePaso, r.abreviaturaPuntoDePaso, r.descripcionPuntoDePaso,
                            r.codigoHorario, r.descripcionHorario, r.abreviaturaBanderasIda, r.abreviaturaBanderasVuelta, r.descripcionTiposDistribucionHorariaIda,
                            r.descripcionTiposDistribucionHorariaVuelta, r.isInactivo, r.codigoPPVuelta, r.abrevituraPPVuelta);
                        return dt;
                    });
                    }
                    else
                    {
                        dtt = tablaVistas.AsEnumerable()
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
                        }).Aggregate(dtt, (dt, r) =>
                        {
                            dt.Rows.Add(r.codigovista, r.descripcionVista, r.codigoPuntoDePaso, r.abreviaturaPuntoDePaso, r.descripcionPuntoDePaso,
                                r.codigoHorario, r.descripcionHorario, r.abreviaturaBanderasIda, r.abreviaturaBanderasVuelta, r.descripcionTiposDistribucionHorariaIda,
                                r.descripcionTiposDistribucionHorariaVuelta, r.isInactivo, r.codigoPPVuelta, r.abrevituraPPVuelta);
                            return dt;
                        });
                    }

                    // Id and distribution columns are hidden but stay in the table, because the
                    // double-click reads them by name; columns not listed, such as
                    // abreviaturaPuntoDePasoVuelta, stay visible.
                    if (dtt.Rows.Count != 0)
                        {
                            dgvVistas.DataSource = dtt;
                            dgvVistas.Columns["codigoVista"].Visible = false;
                            dgvVistas.Columns["codigoHorario"].Visible = false;
                            dgvVistas.Columns["codigoPuntoDePaso"].Visible = false;
                            dgvVistas.Columns["abreviaturaPuntoDePaso"].Visible = false;
                            dgvVistas.Columns["descripcionTiposDistribucionHorariaIda"].Visible = false;
                            dgvVistas.Columns["descripcionTiposDistribucionHorariaVuelta"].Visible = false;
                            dgvVistas.Columns["codigoPuntoDePasoVuelta"].Visible = false;
                            dgvVistas.Columns["isInactivo"].Visible = false;

                            dgvVistas.Columns["descripcionVista"].AutoSizeMode
                                      = DataGridViewAutoSizeColumnMode.AllCells;
                            dgvVistas.Columns["descripcionHorario"].AutoSizeMode
                                      = DataGridViewAutoSizeColumnMode.AllCells;
                            dgvVistas.Columns["descripcionPuntoDePaso"].AutoSizeMode
                                      = DataGridViewAutoSizeColumnMode.AllCells;
                            dgvVistas.Columns["abreviaturaBanderasIda"].AutoSizeMode
                                      = DataGridViewAutoSizeColumnMode.AllCells;
                            dgvVistas.Columns["abreviaturaBanderasVuelta"].AutoSizeMode
                                      = DataGridViewAutoSizeColumnMode.AllCells;

                            // Only these three headers are translated; the other visible columns
                            // show their column names.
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
                            // Clearing the source removes all rows, so the double-click finds no
                            // current row and does nothing.
                            dgvVistas.DataSource = null;
                        }


                }
            }
            catch (System.Runtime.Remoting.RemotingTimeoutException ex)
            {
                // Remoting, web and TargetInvocationException failures show the error and call
                // conexion3g.conecta; any other failure only shows the error.
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.RemotingException ex)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.ServerException ex)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch(TargetInvocationException ex)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Net.WebException ex)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
            }
            finally
            {
               
            }



        }

        /// <summary>
        /// Static, so one instance is shared by every frmVistasDespachoVencido and used by the
        /// catch handlers in this class.
        /// </summary>
        private static Conexion3g conexion3g = new Conexion3g();


    }
}
