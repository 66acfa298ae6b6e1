/*
 * Lists the generated schedules of one company by line. Load binds the line combo, then the grid
 * for the line selected on binding, and the inicio flag keeps cboLineas_SelectedIndexChanged from
 * querying during that bind. Changing the line afterwards reloads the grid with the same column
 * setup. Double-clicking a row or pressing the distributions button opens
 * frmDistribucionesHorarias modally for the current schedule and the selected line.
 */
using BibliotecaDespacho;
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.Remoting;
using System.Windows.Forms;

namespace Despacho
{
    public partial class frmHorarios : Form
    {
        #region Atributos
        private ControladorDespachoNuevo ctrlDespachoDinamicoGIT;
        private int _codigoEmpresa;
        private string _codigoGrupoEmpresa;
        private Conexion conexion = new Conexion();
        /// <summary>
        /// Static, so shared by every instance of this form; it is a separate object from
        /// frmDistribucionesHorarias.conexion3g.
        /// </summary>
        private static Conexion3g conexion3g = new Conexion3g();
        /// <summary>
        /// Only the exact value en-US gives English column headers; any other value, null included,
        /// gives Spanish ones.
        /// </summary>
        private string _idioma;

        #endregion

        #region Propiedades
        private string Idioma
        {
            get { return _idioma; }
            set { _idioma = value; }
        }
        /// <summary>
        /// Set at the start of Load and cleared after its try/catch, so it is false again whether
        /// Load succeeded or failed.
        /// </summary>
        private bool inicio;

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
        #endregion

        #region ContructorFormulario
        public frmHorarios(int _codigoEmpresa, string _codigoGrupoEmpresa, string _idioma)
        {
            InitializeComponent();
            // The group code stays a string and is converted with Convert.ToInt32 at each query.
            CodigoGrupoEmpresa = _codigoGrupoEmpresa;
            CodigoEmpresa = _codigoEmpresa;
            this.Idioma = _idioma;
        }

        #endregion

        #region Metodos

        private void btnSalir_Click(object sender, EventArgs e)
        {
            base.Dispose();
            this.Close();
        }

        private void frmHorarios_Load(object sender, EventArgs e)
        {
            try
            {
                // Set before binding because assigning cboLineas.DataSource raises
                // SelectedIndexChanged; without the flag the handler would run its own query
                // during the bind.
                inicio = true;
                ctrlDespachoDinamicoGIT = conexion.ConexionesDespachoDinamicoGIT();
                DataTable tablaLineas = ctrlDespachoDinamicoGIT.RecuperarTodasLineasDespachoGeneradasPorEmpresa(Convert.ToInt32(CodigoGrupoEmpresa), CodigoEmpresa);
                cboLineas.DataSource = tablaLineas;
                cboLineas.DisplayMember = tablaLineas.Columns["descripcionLinea"].ColumnName;
                // The combo value is codigoLineaGenerada, which the schedule query uses; the child
                // form instead reads codigoLinea from the selected row, so the line table must
                // carry both columns.
                cboLineas.ValueMember = tablaLineas.Columns["codigoLineaGenerada"].ColumnName;

                // With no lines, SelectedValue is null and the ToString call throws
                // NullReferenceException, which the general catch reports; the grid then stays
                // unbound.
                DataTable tablaHorarios = ctrlDespachoDinamicoGIT.RecuperarTodosHorariosGeneradosPorLineaGenerada(Convert.ToInt32(CodigoGrupoEmpresa), int.Parse(cboLineas.SelectedValue.ToString()));
                dgvHorarios.DataSource = tablaHorarios;
                // Only the listed columns are hidden, so any other column the query returns stays
                // visible; a listed name the table lacks makes Columns[name] null and throws.
                dgvHorarios.Columns["codigoHorario"].Visible = false;
                dgvHorarios.Columns["descripcion"].Visible = true;
                dgvHorarios.Columns["abreviatura"].Visible = false;
                dgvHorarios.Columns["codigoLineaGenerada"].Visible = false;
                dgvHorarios.Columns["fechaCreacion"].Visible = false;
                dgvHorarios.Columns["inactivo"].Visible = false;
                dgvHorarios.Columns["fechaHoraBaja"].Visible = false;
                dgvHorarios.Columns["codigoHorarioGenerado"].Visible = false;
                dgvHorarios.Columns["codigoGeneracionHorario"].Visible = false;
                // Fill after the hiding: Mono sizes a Fill column when it is set, not when others are hidden.
                dgvHorarios.Columns["descripcion"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                // Load sets the short header, while the line handler below sets the longer
                // Schedules Description or Descripcion Horario.
                if (this.Idioma == "en-US")
                {
                    dgvHorarios.Columns["descripcion"].HeaderText = "Description";
                }
                else
                {
                    dgvHorarios.Columns["descripcion"].HeaderText = "Descripcion";
                }


            }
            catch (RemotingTimeoutException)
            {
                // Same handling in both methods: remoting, server and web failures show mensaje3G
                // and reconnect, TargetInvocationException shows the application message and
                // reconnects, and any other exception only shows the message.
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
            // This is outside the finally block, but every catch above ends normally, so it also
            // runs after any handled failure.
            inicio = false;
        }

        /// <summary>
        /// Reloads and reconfigures the grid for the new line, repeating the column setup from
        /// Load; skipped while Load is binding the combo.
        /// </summary>
        private void cboLineas_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!inicio)
                {
                    ctrlDespachoDinamicoGIT = conexion.ConexionesDespachoDinamicoGIT();
                    DataTable tablaHorarios = ctrlDespachoDinamicoGIT.RecuperarTodosHorariosGeneradosPorLineaGenerada(Convert.ToInt32(CodigoGrupoEmpresa), int.Parse(cboLineas.SelectedValue.ToString()));
                    dgvHorarios.DataSource = tablaHorarios;
                    dgvHorarios.Columns["codigoHorario"].Visible = false;
                    dgvHorarios.Columns["descripcion"].Visible = true;
                    dgvHorarios.Columns["abreviatura"].Visible = false;
                    dgvHorarios.Columns["codigoLineaGenerada"].Visible = false;
                    dgvHorarios.Columns["fechaCreacion"].Visible = false;
                    dgvHorarios.Columns["inactivo"].Visible = false;
                    dgvHorarios.Columns["fechaHoraBaja"].Visible = false;
                    dgvHorarios.Columns["codigoHorarioGenerado"].Visible = false;
                    dgvHorarios.Columns["codigoGeneracionHorario"].Visible = false;
                    dgvHorarios.Columns["descripcion"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    if (this.Idioma == "en-US")
                    {
                        dgvHorarios.Columns["descripcion"].HeaderText = "Schedules Description";
                    }
                    else
                    {
                        dgvHorarios.Columns["descripcion"].HeaderText = "Descripcion Horario";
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
        /// CurrentRow is null when the grid has no rows. codigoHorario is read from its hidden
        /// column. The selected combo item is a DataRowView because the combo is bound to a
        /// DataTable, which gives access to codigoLinea beyond the value member.
        /// </summary>
        private void dgvHorarios_DoubleClick(object sender, EventArgs e)
        {
            if (dgvHorarios.CurrentRow != null && dgvHorarios.CurrentRow.Index >= 0)
            {
                frmDistribucionesHorarias distribucionesHorarios = new frmDistribucionesHorarias(int.Parse(dgvHorarios.CurrentRow.Cells["codigoHorario"].Value.ToString()), int.Parse(((DataRowView)cboLineas.SelectedItem).Row["codigoLinea"].ToString()), CodigoEmpresa, CodigoGrupoEmpresa);
                // ShowDialog keeps input on the distributions form until it closes.
                distribucionesHorarios.ShowDialog();
            }
        }

        /// <summary>
        /// Does the same as the double-click, for the current row.
        /// </summary>
        private void btnDistribucionesHorarias_Click(object sender, EventArgs e)
        {
            if (dgvHorarios.CurrentRow != null && dgvHorarios.CurrentRow.Index >= 0)
            {
                frmDistribucionesHorarias distribucionesHorarios = new frmDistribucionesHorarias(int.Parse(dgvHorarios.CurrentRow.Cells["codigoHorario"].Value.ToString()), int.Parse(((DataRowView)cboLineas.SelectedItem).Row["codigoLinea"].ToString()), CodigoEmpresa, CodigoGrupoEmpresa);
                distribucionesHorarios.ShowDialog();
            }
        }
        #endregion

    }
}
