/*
 * Shows a read-only grid of hourly distributions for one schedule, filtered by a flag combo and a
 * distribution-type combo. Load binds the flags for the line, then the types for the schedule and
 * the selected flag, then the grid. The Inicio flag keeps both SelectedIndexChanged handlers from
 * querying while Load assigns data sources. Changing the flag rebinds the type list and the grid,
 * changing the type rebinds only the grid, and every grid bind goes through cargarGrilla.
 */
using BibliotecaDespacho;
using System;
using System.Data;
using System.Linq;
using System.Runtime.Remoting;
using System.Windows.Forms;

namespace Despacho
{
    public partial class frmDistribucionesHorarias : Form
    {
        #region Atributos
        /// <summary>
        /// Schedule code; used only to fetch the distribution types for a flag.
        /// </summary>
        private int codigoHorario;
        /// <summary>
        /// Line code; used only to fetch the flags in Load.
        /// </summary>
        private int codigoLinea;
        private int _codigoEmpresa;
        /// <summary>
        /// Kept as a string and converted with Convert.ToInt32 at every query, so a non-numeric
        /// value throws FormatException there, which the general catch reports as an application
        /// error; a null string converts to 0.
        /// </summary>
        private string _codigoGrupoEmpresa;
        /// <summary>
        /// True only while Load binds the combos; assigning a combo DataSource raises its
        /// SelectedIndexChanged, and the handlers return without querying while this is set.
        /// </summary>
        private bool _inicio;
        private ControladorDespachoNuevo ctrlDespachoDinamicoGIT;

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

        private bool Inicio
        {
            get { return _inicio; }
            set { _inicio = value; }
        }

        private Conexion conexion = new Conexion();
        /// <summary>
        /// Public static, so every instance of this form shares one Conexion3g, and each conecta
        /// call in the catch blocks acts on that shared object.
        /// </summary>
        public static Conexion3g conexion3g = new Conexion3g();
        #endregion

        #region ContructorFormulario
        public frmDistribucionesHorarias(int _codigoHorario, int _codigoLinea, int _codigoEmpresa, string _codigoGrupoEmpresa)
        {
            InitializeComponent();
            codigoHorario = _codigoHorario;
            codigoLinea = _codigoLinea;
            CodigoGrupoEmpresa = _codigoGrupoEmpresa;
            CodigoEmpresa = _codigoEmpresa;
        }

        #endregion

        #region Metodos

        private void btnSalir_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void frmDistribucionesHorarias_Load(object sender, EventArgs e)
        {
            try
            {
                Inicio = true;
                ctrlDespachoDinamicoGIT = conexion.ConexionesDespachoDinamicoGIT();

                // Flags are fetched for the group and the line; the schedule is not part of this
                // query.
                DataTable tablaBanderas = ctrlDespachoDinamicoGIT.RecuperarTodasBanderasPorLinea(Convert.ToInt32(CodigoGrupoEmpresa), codigoLinea);
                cboBandera.DataSource = tablaBanderas;
                // The table must have abreviaturaBandera and codigoBandera columns: Columns[name]
                // returns null for a missing name, and reading ColumnName then throws
                // NullReferenceException, which falls to the general catch.
                cboBandera.DisplayMember = tablaBanderas.Columns["abreviaturaBandera"].ColumnName;
                cboBandera.ValueMember = tablaBanderas.Columns["codigoBandera"].ColumnName;

                // With no flags the combo has no selected value, so the type combo and the grid
                // are left unbound.
                if (tablaBanderas.Rows.Count > 0)
                {
                    // Uses the flag the combo selected when its DataSource was set; SelectedValue
                    // is a codigoBandera value because ValueMember is set, and it is parsed
                    // through its string form.
                    DataTable tablaTiposDistribucionesHorarias = ctrlDespachoDinamicoGIT.RecuperarTiposDistribucionesHorariasPorHorarioYBanderas(Convert.ToInt32(CodigoGrupoEmpresa), codigoHorario, int.Parse(cboBandera.SelectedValue.ToString()));
                    cboTipoDeDistribucionesHorarias.DataSource = tablaTiposDistribucionesHorarias;
                    cboTipoDeDistribucionesHorarias.DisplayMember = tablaTiposDistribucionesHorarias.Columns["descripcionTipoDistribucionHoraria"].ColumnName;
                    cboTipoDeDistribucionesHorarias.ValueMember = tablaTiposDistribucionesHorarias.Columns["codigoTipoDistribucionHoraria"].ColumnName;
                    // The grid is loaded only when the flag has at least one type to filter by;
                    // otherwise it stays empty.
                    if (tablaBanderas.Rows.Count > 0 && tablaTiposDistribucionesHorarias.Rows.Count > 0)
                    {
                        DataSet ds = ctrlDespachoDinamicoGIT.RecuperarTodasDistribucionesHorariasPorBanderaYTipoDistribucionHoraria(Convert.ToInt32(CodigoGrupoEmpresa), CodigoEmpresa, int.Parse(cboBandera.SelectedValue.ToString()), int.Parse(cboTipoDeDistribucionesHorarias.SelectedValue.ToString()));
                        // Load takes the result table by its name, while both handlers take
                        // Tables[0].
                        cargarGrilla(ds.Tables["tablaDistribucionesHorarias"]);
                    }

                }

            }
            catch (RemotingTimeoutException)
            {
                // Remoting, server and web failures show the connection message and call conecta;
                // TargetInvocationException shows the application message but also reconnects; any
                // other exception only shows the application message. No catch rethrows, so the
                // form stays open in every case.
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (RemotingException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (ServerException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Reflection.TargetInvocationException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Net.WebException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (Exception)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
            }
            finally
            {
                // Cleared after the combos are bound, or after a failed load, so the handlers
                // react to user changes from here on.
                Inicio = false;
            }
        }

        /// <summary>
        /// Refreshes only the grid, for the current flag and the newly selected type; it does
        /// nothing while Load runs or when no flag is selected.
        /// </summary>
        private void cboTipoDeDistribucionesHorarias_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!Inicio)
                    if (cboBandera.SelectedValue != null)
                    {
                        ctrlDespachoDinamicoGIT = conexion.ConexionesDespachoDinamicoGIT();
                        DataSet ds = ctrlDespachoDinamicoGIT.RecuperarTodasDistribucionesHorariasPorBanderaYTipoDistribucionHoraria(Convert.ToInt32(CodigoGrupoEmpresa), CodigoEmpresa, int.Parse(cboBandera.SelectedValue.ToString()), int.Parse(cboTipoDeDistribucionesHorarias.SelectedValue.ToString()));
                        cargarGrilla(ds.Tables[0]);
                    }
            }
            catch (RemotingTimeoutException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (RemotingException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (ServerException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Reflection.TargetInvocationException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Net.WebException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (Exception)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
            }
            finally
            {

            }
        }

        private void cboBandera_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Reloads the type list for the new flag, then the grid for the new flag and the
                // selected type.
                if (!Inicio)
                {
                    ctrlDespachoDinamicoGIT = conexion.ConexionesDespachoDinamicoGIT();
                    if (cboBandera.SelectedValue != null)
                    {
                        // Only the DataSource is replaced: the DisplayMember and ValueMember set
                        // in Load stay in force, so the new table must carry the same column
                        // names.
                        cboTipoDeDistribucionesHorarias.DataSource = ctrlDespachoDinamicoGIT.RecuperarTiposDistribucionesHorariasPorHorarioYBanderas(Convert.ToInt32(CodigoGrupoEmpresa), codigoHorario, int.Parse(cboBandera.SelectedValue.ToString()));
                        // If the new flag has no types, SelectedValue is null and the grid keeps
                        // the previous flag's rows. Assigning the list above can already raise the
                        // type combo's SelectedIndexChanged, which also reloads the grid; this
                        // reload then binds it again.
                        if (cboTipoDeDistribucionesHorarias.SelectedValue != null)
                        {
                            DataSet ds = ctrlDespachoDinamicoGIT.RecuperarTodasDistribucionesHorariasPorBanderaYTipoDistribucionHoraria(Convert.ToInt32(CodigoGrupoEmpresa), CodigoEmpresa, int.Parse(cboBandera.SelectedValue.ToString()), int.Parse(cboTipoDeDistribucionesHorarias.SelectedValue.ToString()));
                            cargarGrilla(ds.Tables[0]);
                        }
                    }
                }
            }
            catch (RemotingTimeoutException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (RemotingException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (ServerException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Reflection.TargetInvocationException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Net.WebException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (Exception)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
            }
            finally
            {

            }
        }


        /// <summary>
        /// Binds a distributions table and arranges its columns. It expects
        /// codigoDistribucionHoraria, duracion and isInactivo columns: a missing one makes
        /// Columns[name] null and throws NullReferenceException, which the general catch of every
        /// caller reports.
        /// </summary>
        private void cargarGrilla(DataTable tablaDistribucionesHorarias)
        {
            dgvDistribucionesHorarias.DataSource = tablaDistribucionesHorarias;
            dgvDistribucionesHorarias.Columns["codigoDistribucionHoraria"].Visible = false;
            dgvDistribucionesHorarias.Columns["duracion"].HeaderText = Despacho.Resources.Resources.cabeceraDuracion.ToString();
            // isInactivo is moved last here, but the loop below also gives it a DisplayIndex equal
            // to its position in the table, as it does for every other shown column.
            dgvDistribucionesHorarias.Columns["isInactivo"].DisplayIndex = dgvDistribucionesHorarias.Columns.Count - 1;
            dgvDistribucionesHorarias.Columns["isInactivo"].HeaderText = Despacho.Resources.Resources.cabeceraInactiva.ToString();

            // Hides any column whose name contains id_ or cod, and keeps the others in table
            // order. The match is case-sensitive, so a name starting with Codigo stays visible.
            // For example, with columns codigoDistribucionHoraria, descripcion, duracion and
            // isInactivo, only the last three show, at display indexes 1, 2 and 3.
            for (int i = 0; i < dgvDistribucionesHorarias.Columns.Count; i++)
            {
                dgvDistribucionesHorarias.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                if (dgvDistribucionesHorarias.Columns[i].Name.Contains("id_") || dgvDistribucionesHorarias.Columns[i].Name.Contains("cod"))
                {
                    dgvDistribucionesHorarias.Columns[i].Visible = false;
                }
                else
                {
                    dgvDistribucionesHorarias.Columns[i].DisplayIndex = i;
                }
            }

        }
        #endregion

    }
}
