/*
 * Fills and checks the dispatch form's outbound and return fields, turning a chosen flag, schedule
 * type and departure time into a duration, an arrival time and a common-sector time. Selection
 * handlers cascade: a flag change rebinds the schedule types and calls the type handler directly,
 * which reads the distribution file for that flag and type from the view folder and sets the
 * duration. Shared fields carry state between these steps, notably codigoDistribucionHoraria, the
 * per-flag last-duration dictionaries and the inicio flag that mutes the flag handlers. A cyan
 * duration box marks a duration taken from data, and validarCamposCompletos accepts the form only
 * with that colour, so any path that fills a duration must also set it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Despacho.Resources;
using System.Net;
using System.Speech.Synthesis;

namespace Despacho
{
    public partial class frmDespachoPrincipalNuevo : Form
    {
        /// <summary>
        /// Loads the row selected in the dispatched grid back into the outbound fields and
        /// recomputes arrival and common-sector times; it assumes a row is selected, since
        /// SelectedRows[0] throws otherwise and the failure lands in the final catch.
        /// </summary>
        private void cargarDatosDespachadas()
        {
            try
            {
                // The flag cell holds two parts joined by a hyphen: a value such as "A - B" puts A
                // in the flag box here and B in the schedule type box below; with no hyphen the
                // Split index 1 throws and Error 35 is shown.
                cboBanderaPorVista.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["banderaDistribucionHoraria"].Value.ToString().Split('-')[0].Trim();
                txtIdentificador.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorVehiculo"].Value.ToString();
                cboChofer.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorChofer"].Value.ToString();
                // Departure is rebuilt as four digits, hour then minute, so a salida of 07:05
                // gives "0705"; the cell is parsed twice, once for each part.
                txtSale.Text = DateTime.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salida"].Value.ToString()).Hour.ToString("00") +
                    DateTime.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salida"].Value.ToString()).Minute.ToString("00");
                cboTipoDeDistribucionHorariaVista.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["banderaDistribucionHoraria"].Value.ToString().Split('-')[1].Trim();
                txtDuracion.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["duracion"].Value.ToString();
                // Arrival is departure plus duration in minutes, passed through the short time
                // string and back to a TimeSpan; departure 07:05 with duration 45 gives 07:50:00.
                txtLlegada.Text = TimeSpan.Parse(DateTime.Parse(DateTime.Parse(txtSale.Text).AddMinutes(double.Parse(txtDuracion.Text)).ToString()).ToShortTimeString()).ToString();
                cboServicios.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoServicioGenerado"].Value.ToString();
                // Minutes to the common sector come from SumarMinutos over the detail file of the
                // current codigoDistribucionHoraria, so that field must already match the outbound
                // schedule when this runs.
                int minutos = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHoraria), abreviaturaSectorComun);
                TimeSpan fecha = TimeSpan.Parse(txtSale.Text);
                txtLlegada.Text = TimeSpan.Parse(DateTime.Parse(DateTime.Parse(fecha.ToString()).AddMinutes(double.Parse(txtDuracion.Text)).ToString()).ToShortTimeString()).ToString();
                // Common-sector time is departure plus those minutes: departure 07:05 and 20
                // minutes show 07:25:00.
                txtSectorComun.Text = TimeSpan.Parse(DateTime.Parse(DateTime.Parse(fecha.ToString()).AddMinutes(double.Parse(minutos.ToString())).ToString()).ToShortTimeString()).ToString();
                // Cyan tells validarCamposCompletos that the duration came from data; without it
                // the form is rejected even when every field holds text.
                txtDuracion.BackColor = Color.Cyan;
            }
            catch (System.Runtime.Remoting.RemotingTimeoutException)
            {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error 30", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error 31", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.ServerException)
            {
                MessageBox.Show(Resources.Resources.mensajeServidor.ToString(), "Error 32", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Reflection.TargetInvocationException)
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 33", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Net.WebException)
            {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error 34",
                    MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 35", MessageBoxButtons.OK);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Returns true only when every outbound field holds text, the arrival is not the blank "
        /// :" pattern and the duration box is cyan; when the return box is ticked, the return
        /// fields must pass as well.
        /// </summary>
        private bool validarCamposCompletos()
        {
            if (cboBanderaPorVista.Text.Trim() != "" && cboChofer.Text.Trim() != "" && txtSale.Text.Trim() != "" && txtLlegada.Text != "  :" && 
                cboServicios.Text.Trim() != "" && cboTipoDeDistribucionHorariaVista.Text.Trim() != "" && txtSale.Text.Trim() != "" &&
                txtDuracion.Text.Trim() != "" && cboChofer.Text.Trim() != "" && txtDuracion.BackColor.Name == Color.Cyan.Name.ToString() &&
                txtIdentificador.Text.TrimEnd() != "")
            {
                if (chkRegreso.Checked)
                {
                    // The return departure is tested after Trim, so the blank "  :" becomes ":"
                    // and counts as missing; a return duration not shown in cyan also fails.
                    if (cboBanderaPorVistaRegreso.Text.Trim() == "" || txtDurRegreso.Text.Trim() == "" ||
                        cboTipoDeDistribucionHorariaVistaRegreso.Text == "" || txtSalidaReg.Text.Trim() == ":" || txtEspera.Text.Trim() == "" ||
                        txtDurRegreso.BackColor.Name != Color.Cyan.Name.ToString())
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the distribution file for the selected outbound flag and schedule type into the
        /// shared tablaDistribuciones and, when a departure is typed, takes duration and type
        /// description from the first row whose hour range holds that departure for the selected
        /// flag.
        /// </summary>
        private void completarCamposObligatorios()
        {
            // The working table has twelve columns; the range filter below reads horaDesde,
            // horaHasta and codigoVistaPorBandera by name with typed Field calls, so those three
            // must keep their TimeSpan and int types.
            DataTable tablaDestino = new DataTable();
            tablaDestino.Columns.Add("codigoDistribucionHoraria");
            tablaDestino.Columns.Add("duracion");
            tablaDestino.Columns.Add("codigoBandera");
            tablaDestino.Columns.Add("codigoTipoDistribucionHoraria");
            tablaDestino.Columns.Add("inactivo");
            tablaDestino.Columns.Add("abreviaturaBandera");
            tablaDestino.Columns.Add("codigoLinea");
            tablaDestino.Columns.Add("lineaDescipcion");
            tablaDestino.Columns.Add("horaDesde", typeof(TimeSpan));
            tablaDestino.Columns.Add("horaHasta", typeof(TimeSpan));
            tablaDestino.Columns.Add("descripcionDistribucion");
            tablaDestino.Columns.Add("codigoVistaPorBandera", typeof(int));

            // Both codes are read from the bound rows of the selected items, so each combo needs a
            // selection bound to a DataRowView; this method has no catch, so a failed cast or
            // parse reaches the caller.
            tablaDistribuciones = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(int.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())), Archivo.RutaCarpetaVista(codigoVista));
            if (tablaDistribuciones != null)
            {
                if (tablaDistribuciones.Rows.Count > 0)
                {
                    // Only the first two columns, code and duration, are copied from the file by
                    // position; the other ten get fixed placeholders so the typed columns never
                    // hold DBNull, which Field<TimeSpan> and Field<int> cannot convert.
                    for (int i = 0; i < tablaDistribuciones.Rows.Count; i++)
                    {
                        tablaDestino.Rows.Add();
                        tablaDestino.Rows[i][0] = tablaDistribuciones.Rows[i][0];
                        tablaDestino.Rows[i][1] = tablaDistribuciones.Rows[i][1];
                        tablaDestino.Rows[i][2] = "";
                        tablaDestino.Rows[i][3] = "";
                        tablaDestino.Rows[i][4] = "";
                        tablaDestino.Rows[i][5] = "";
                        tablaDestino.Rows[i][6] = "";
                        tablaDestino.Rows[i][7] = "";
                        tablaDestino.Rows[i][8] = TimeSpan.Parse("00:00");
                        tablaDestino.Rows[i][9] = TimeSpan.Parse("00:00");
                        tablaDestino.Rows[i][10] = "";
                        tablaDestino.Rows[i][11] = 0;
                    }
                }
                // The text "  :" is treated as no departure typed, in which case duration and type
                // are left as they are.
                if (txtSale.Text != "  :")
                {
                    TimeSpan fecha = new TimeSpan();
                    DataTable dtTemporal = new DataTable();
                    fecha = TimeSpan.Parse(txtSale.Text);
                    // Keeps rows whose range, inclusive at both ends, holds the departure and
                    // whose codigoVistaPorBandera equals the selected flag value; a departure of
                    // 08:00 falls inside a range of 07:00 to 08:00.
                    var rowsT = tablaDestino.AsEnumerable().Where(rangoHorario => (((TimeSpan)rangoHorario.Field<TimeSpan>("horaDesde") <= fecha) && (TimeSpan)rangoHorario.Field<TimeSpan>("horaHasta") >= fecha &&
                                         (int)rangoHorario.Field<int>("codigoVistaPorBandera") == int.Parse(cboBanderaPorVista.SelectedValue.ToString())));
                    // The count check guards CopyToDataTable, which throws on an empty sequence;
                    // with no match, duration, type and colour keep their current values.
                    if (rowsT != null && rowsT.ToList().Count > 0)
                    {
                        dtTemporal = rowsT.CopyToDataTable();
                        // When several ranges match, the first in file order wins.
                        txtDuracion.Text = dtTemporal.Rows[0]["duracion"].ToString();
                        cboTipoDeDistribucionHorariaVista.Text = dtTemporal.Rows[0]["descripcionDistribucion"].ToString();
                        txtDuracion.BackColor = Color.Cyan;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors completarCamposObligatorios for the return trip, using the return flag, type and
        /// departure, and first requires the wait in txtEspera to be zero or more.
        /// </summary>
        private void completarCamposRegreso()
        {
            DataTable tablaDestino = new DataTable();
            tablaDestino.Columns.Add("codigoDistribucionHoraria");
            tablaDestino.Columns.Add("duracion");
            tablaDestino.Columns.Add("codigoBandera");
            tablaDestino.Columns.Add("codigoTipoDistribucionHoraria");
            tablaDestino.Columns.Add("inactivo");
            tablaDestino.Columns.Add("abreviaturaBandera");
            tablaDestino.Columns.Add("codigoLinea");
            tablaDestino.Columns.Add("lineaDescipcion");
            tablaDestino.Columns.Add("horaDesde", typeof(TimeSpan));
            tablaDestino.Columns.Add("horaHasta", typeof(TimeSpan));
            tablaDestino.Columns.Add("descripcionDistribucion");
            tablaDestino.Columns.Add("codigoVistaPorBandera", typeof(int));


            // The file path is built from the return flag and return type codes, so both return
            // combos need a bound selection before this is called.
            tablaDistribuciones = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(int.Parse(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()), int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())), Archivo.RutaCarpetaVista(codigoVista));
            // Convert.ToInt32 throws on empty or non-numeric text, and with no catch here that
            // error reaches the caller; a negative wait skips the lookup and only shows the
            // message.
            if (Convert.ToInt32(txtEspera.Text) >= 0)
            {
                if (tablaDistribuciones != null)
                {
                    if (tablaDistribuciones.Rows.Count > 0)
                    {
                        for (int i = 0; i < tablaDistribuciones.Rows.Count; i++)
                        {
                            tablaDestino.Rows.Add();
                            tablaDestino.Rows[i][0] = tablaDistribuciones.Rows[i][0];
                            tablaDestino.Rows[i][1] = tablaDistribuciones.Rows[i][1];
                            tablaDestino.Rows[i][2] = "";
                            tablaDestino.Rows[i][3] = "";
                            tablaDestino.Rows[i][4] = "";
                            tablaDestino.Rows[i][5] = "";
                            tablaDestino.Rows[i][6] = "";
                            tablaDestino.Rows[i][7] = "";
                            tablaDestino.Rows[i][8] = TimeSpan.Parse("00:00");
                            tablaDestino.Rows[i][9] = TimeSpan.Parse("00:00");
                            tablaDestino.Rows[i][10] = "";
                            tablaDestino.Rows[i][11] = 0;

                        }
                    }
                    // The lookup runs only while the return box is ticked, so an unticked form
                    // leaves its return fields untouched.
                    if (chkRegreso.Checked)
                    {
                        TimeSpan fechaReg = new TimeSpan();
                        DataTable dtTemporal = new DataTable();
                        fechaReg = new TimeSpan();

                        if (txtSalidaReg.Text != "  :")
                        {
                            fechaReg = TimeSpan.Parse(txtSalidaReg.Text);
                            // Same inclusive range test as the outbound lookup, applied to the
                            // return departure and the selected return flag value.
                            var rowsT = tablaDestino.AsEnumerable().Where(rangoHorario => (((TimeSpan)rangoHorario.Field<TimeSpan>("horaDesde") <= fechaReg) && (TimeSpan)rangoHorario.Field<TimeSpan>("horaHasta") >= fechaReg && (int)rangoHorario.Field<int>("codigoVistaPorBandera")
                                 == int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString())));
                            // Same empty-sequence guard as the outbound lookup; with no match the
                            // return duration keeps its text and colour.
                            if (rowsT != null && rowsT.ToList().Count > 0)
                            {
                                dtTemporal = rowsT.CopyToDataTable();
                                txtDurRegreso.Text = dtTemporal.Rows[0]["duracion"].ToString();
                                cboTipoDeDistribucionHorariaVistaRegreso.Text = dtTemporal.Rows[0]["descripcionDistribucion"].ToString();
                                txtDurRegreso.BackColor = Color.Cyan;
                            }
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show("El horario de salida del regreso no debe ser inferior al horario de llegada ");
            }
        }


        /// <summary>
        /// Ticking the return box enables and whitens the return controls, preloads a duration for
        /// the selected return flag and reruns the flag handler to refine it; unticking disables,
        /// clears and greys them and moves focus back to the outbound flag.
        /// </summary>
        private void chkRegreso_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (chkRegreso.Checked)
                {
                    cboBanderaPorVistaRegreso.Enabled = true;
                    txtDurRegreso.Enabled = true;
                    txtSalidaReg.Enabled = true;
                    txtSalidaReg.BackColor = SystemColors.Window;
                    cboTipoDeDistribucionHorariaVistaRegreso.Enabled = true;
                    txtEspera.Enabled = true;
                    txtEspera.ReadOnly = false;
                    txtDurRegreso.BackColor = SystemColors.Window;
                    txtEspera.BackColor = SystemColors.Window;
                    // Without a selected return flag the preload is skipped and the return fields
                    // stay as they are until one is chosen.
                    if (cboBanderaPorVistaRegreso.SelectedValue != null)
                    {
                        // A return type must also be selected; otherwise the cast yields null,
                        // reading Row throws and Error 36 is shown.
                        tablaDistribucionesHorariasRegreso = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(int.Parse(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()), int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())), Archivo.RutaCarpetaVista(codigoVista));
                        if (tablaDistribucionesHorariasRegreso.Rows.Count > 0)
                        {
                            // The first row of the return file supplies the code and duration as a
                            // default.
                            codigoDistribucionHorariaRegreso = int.Parse(tablaDistribucionesHorariasRegreso.Rows[0]["codigoDistribucionHorariaGenerada"].ToString());
                            txtDurRegreso.Text = tablaDistribucionesHorariasRegreso.Rows[0]["duracion"].ToString();
                            txtDurRegreso.BackColor = Color.Cyan;
                            // Calling the flag handler directly rebinds the return types and, when
                            // a return departure is typed, replaces this default with the row
                            // found by flag and departure time.
                            cboBanderaPorVistaRegreso_SelectedIndexChanged(sender, e);
                        }
                    }
                    cboBanderaPorVistaRegreso.Focus();

                }
                else
                {
                    cboBanderaPorVistaRegreso.Enabled = false;
                    txtSalidaReg.Enabled = false;
                    txtDurRegreso.Enabled = false;
                    cboTipoDeDistribucionHorariaVistaRegreso.Enabled = false;
                    txtEspera.Enabled = false;
                    // Clearing resets the return fields so a later tick starts from empty text and
                    // a duration that is not cyan.
                    cboBanderaPorVistaRegreso.Text = "";
                    txtSalidaReg.Text = "";
                    txtSalidaReg.BackColor = SystemColors.Control;
                    txtDurRegreso.Text = "";
                    txtDurRegreso.BackColor = SystemColors.Control;
                    cboTipoDeDistribucionHorariaVistaRegreso.Text = "";
                    txtEspera.Text = "";
                    txtEspera.BackColor = SystemColors.Control;
                    cboBanderaPorVista.Focus();

                }
            }
            catch
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 36", MessageBoxButtons.OK);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Outbound flag change: while inicio is false, rebinds the schedule type list, tries to
        /// keep the type the user had, then recomputes duration through the type handler and loads
        /// related flag data.
        /// </summary>
        private void cboBanderaPorVista_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!inicio)
                {
                    // isSaleDeBandera is raised for the span of this cascade and lowered at the
                    // end of the try block.
                    isSaleDeBandera = true;
                    // Setting DataSource resets the combo's selection, so the displayed type is
                    // saved first and restored below by matching descripcionTipoDistribucion.
                    string nombreTipoDeHorario = cboTipoDeDistribucionHorariaVista.Text;
                    cboTipoDeDistribucionHorariaVista.DataSource = tablaTiposDeDistribucionHorariaIda;
                    cboTipoDeDistribucionHorariaVista.DisplayMember = tablaTiposDeDistribucionHorariaIda.Columns["descripcionTipoDistribucion"].ColumnName.ToString();
                    cboTipoDeDistribucionHorariaVista.ValueMember = tablaTiposDeDistribucionHorariaIda.Columns["codigoTipoDistribucion"].ColumnName.ToString();
                    if (tablaTiposDeDistribucionHorariaIda.Rows.Count > 0)
                    {
                        object sender1 = new object();
                        System.EventArgs e1 = new System.EventArgs();

                        try
                        {
                            DataTable table = (DataTable)cboTipoDeDistribucionHorariaVista.DataSource;
                            // If the saved text matches no row, the combo keeps whatever selection
                            // the binding chose.
                            for (int i = 0; i < table.Rows.Count; i++)
                            {
                                if (table.Rows[i]["descripcionTipoDistribucion"].ToString() == nombreTipoDeHorario)
                                {
                                    cboTipoDeDistribucionHorariaVista.Text = nombreTipoDeHorario;
                                    break;
                                }
                            }
                            // The type handler is called directly with placeholder arguments so
                            // the duration is recomputed for the restored type whatever events the
                            // rebind raised.
                            cboTipoDeDistribucionHorariaVista_SelectedIndexChanged(sender1, e1);
                            buscarDatosRelacionBanderas();
                        }
                        catch { }
                    }
                    else
                    {
                        // With no schedule types the duration is emptied and set to white, which
                        // fails validation until a type is available.
                        txtDuracion.Text = "";
                        txtDuracion.BackColor = Color.White;
                    }
                }
                // Focus moves to the vehicle box even while inicio is true and nothing else ran.
                txtIdentificador.Focus();

                isSaleDeBandera = false;
            }
            catch
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 37", MessageBoxButtons.OK);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Return flag change: rebinds the return type list and, when a type is selected and a
        /// return departure typed, fetches the distribution by flag and departure time to set the
        /// return duration and codigoDistribucionHorariaRegreso.
        /// </summary>
        private void cboBanderaPorVistaRegreso_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!inicio)
                {
                    string nombreTipoDeHorario = cboTipoDeDistribucionHorariaVistaRegreso.Text;
                    // Clearing DataSource first forces a full rebind even when the same table is
                    // assigned again.
                    cboTipoDeDistribucionHorariaVistaRegreso.DataSource = null;
                    cboTipoDeDistribucionHorariaVistaRegreso.DataSource = tablaTiposDeHoraRegreso;
                    cboTipoDeDistribucionHorariaVistaRegreso.DisplayMember = "descripcionTipoDistribucion";
                    cboTipoDeDistribucionHorariaVistaRegreso.ValueMember = "codigoTipoDistribucionHorariaGenerada";
                    if (tablaTiposDeHoraRegreso.Rows.Count > 0)
                    {
                        try
                        {
                            // While binding is in progress the combo can show the bound row's own
                            // ToString, "System.Data.DataRowView"; that text and an empty one are
                            // rejected before any value is parsed.
                            if (cboTipoDeDistribucionHorariaVistaRegreso.Text.Trim() != "" && cboTipoDeDistribucionHorariaVistaRegreso.Text.Trim() != "System.Data.DataRowView" && cboTipoDeDistribucionHorariaVistaRegreso.SelectedValue.ToString() != "System.Data.DataRowView")
                            {
                                if (txtSalidaReg.Text != "  :")
                                {
                                    // The lookup takes the return departure text, the flag's
                                    // codigoBandera column and the literal "V".
                                    DataTable dtDistribucion = RecuperarDistribucionHorariaPorBanderaYHoraDeSalida(txtSalidaReg.Text,
                                        int.Parse(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBandera"].ToString()), "V");
                                    // A found distribution gives a cyan duration; none gives
                                    // LightSalmon with an empty duration, which validation
                                    // rejects.
                                    if (dtDistribucion.Rows.Count != 0)
                                    {
                                        codigoDistribucionHorariaRegreso = int.Parse(dtDistribucion.Rows[0]["codigoDistribucionHoraria"].ToString());
                                        txtDurRegreso.Text = dtDistribucion.Rows[0]["duracion"].ToString();
                                        txtDurRegreso.BackColor = Color.Cyan;
                                    }
                                    else
                                    {
                                        txtDurRegreso.Text = "";
                                        txtDurRegreso.BackColor = Color.LightSalmon;
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                    else
                    {
                        txtDurRegreso.Text = "";
                        txtDurRegreso.BackColor = Color.White;
                    }
                }
            }
            catch
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 38", MessageBoxButtons.OK);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Outbound type change: reloads the distribution file for the flag and type into
        /// tablaDistribucionesHorariasIda, picks codigoDistribucionHoraria and a duration, then
        /// recomputes arrival and common-sector times when both departure and duration are present.
        /// </summary>
        private void cboTipoDeDistribucionHorariaVista_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (cboTipoDeDistribucionHorariaVista.Text.Trim() != "" && cboTipoDeDistribucionHorariaVista.Text.Trim() != "System.Data.DataRowView" && cboTipoDeDistribucionHorariaVista.SelectedValue.ToString() != "System.Data.DataRowView")
                {
                    // A missing or unbound selection on either combo makes this line throw and
                    // Error 39 is shown.
                    tablaDistribucionesHorariasIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(int.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())), Archivo.RutaCarpetaVista(codigoVista));
                    if (tablaDistribucionesHorariasIda.Rows.Count > 0)
                    {
                        // The row whose duration, trailing spaces removed, equals the current text
                        // sets the code; "45 " in the file matches a box holding "45", and the
                        // first such row wins.
                        for (int i = 0; i < tablaDistribucionesHorariasIda.Rows.Count; i++)
                        {
                            if (tablaDistribucionesHorariasIda.Rows[i]["duracion"].ToString().TrimEnd() == txtDuracion.Text)
                            {
                                codigoDistribucionHoraria = int.Parse(tablaDistribucionesHorariasIda.Rows[i]["codigoDistribucionHorariaGenerada"].ToString());
                                break;
                            }
                        }
                    }
                    else
                    {
                        txtDuracion.Text = "";
                        txtDuracion.BackColor = Color.LightSalmon;
                    }

                    // With a departure typed, the first row of the file overrides both the code
                    // and the duration found above.
                    if (txtSale.Text != "  :")
                    {
                        if (tablaDistribucionesHorariasIda.Rows.Count > 0)
                        {
                            codigoDistribucionHoraria = int.Parse(tablaDistribucionesHorariasIda.Rows[0]["codigoDistribucionHorariaGenerada"].ToString());
                            txtDuracion.Text = tablaDistribucionesHorariasIda.Rows[0]["duracion"].ToString();
                            txtDuracion.BackColor = Color.Cyan;
                        }
                        else
                        {
                            txtDuracion.Text = "";
                            txtDuracion.BackColor = Color.LightSalmon;
                        }
                    }
                    else
                    {
                        // With no departure, the last duration remembered for this flag in
                        // ultimaDuracionBanderaIda is preferred, keyed by the flag's SelectedValue
                        // as an int.
                        if (ultimaDuracionBanderaIda.ContainsKey(int.Parse(cboBanderaPorVista.SelectedValue.ToString())))
                        {
                            txtDuracion.Text = ultimaDuracionBanderaIda
                            [int.Parse(cboBanderaPorVista.SelectedValue.ToString())].ToString();
                            txtDuracion.BackColor = Color.Cyan;
                        }
                        else
                        {
                            // Otherwise, when recuperarParametros returns true for
                            // duracionAutomatica, the first row's duration is shown; if the file
                            // is empty the box keeps its previous text and colour.
                            if (recuperarParametros(duracionAutomatica))
                            {
                                if (tablaDistribucionesHorariasIda.Rows.Count > 0)
                                {
                                    txtDuracion.Text = tablaDistribucionesHorariasIda.Rows[0]["duracion"].ToString();
                                    txtDuracion.BackColor = Color.Cyan;
                                }

                            }

                            else
                            {
                                // With automatic duration off and nothing remembered, the box is
                                // cleared and turned LightSalmon, so validation fails until a
                                // duration is supplied.
                                txtDuracion.Text = "";
                                txtDuracion.BackColor = Color.LightSalmon;
                            }

                        }
                    }
                    // Times are recomputed only with both a departure and a non-empty duration,
                    // since both are parsed below.
                    if (txtSale.Text != "  :" && txtDuracion.Text.Trim() != "")
                    {
                        // Minutes to the common sector come from the detail file of the
                        // codigoDistribucionHoraria chosen above; departure 07:05 and 20 minutes
                        // give 07:25:00 in txtSectorComun.
                        int minutos = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHoraria), abreviaturaSectorComun);
                        TimeSpan fecha = TimeSpan.Parse(txtSale.Text);
                        // The time is written as HH:mm:ss, whatever the culture's date format.
                        // Departure 07:05 with duration 45 shows 07:50:00.
                        txtLlegada.Text = DateTime.Parse(DateTime.Parse(fecha.ToString()).AddMinutes(double.Parse(txtDuracion.Text)).ToString()).ToString("HH:mm:ss").ToString();
                        txtSectorComun.Text = DateTime.Parse(DateTime.Parse(fecha.ToString()).AddMinutes(double.Parse(minutos.ToString())).ToString()).ToString("HH:mm:ss");
                        txtDuracion.BackColor = Color.Cyan;
                    }



                }
            }
            catch
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 39", MessageBoxButtons.OK);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Return type change: reloads the return distribution file into
        /// tablaDistribucionesHorariasRegreso and sets the return duration, from the file's first
        /// row when a return departure is typed, otherwise from the remembered duration for the
        /// return flag when automatic duration is on.
        /// </summary>
        private void cboTipoDeDistribucionHorariaVistaRegreso_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (cboTipoDeDistribucionHorariaVistaRegreso.Text.Trim() != "" && cboTipoDeDistribucionHorariaVistaRegreso.Text.Trim() != "System.Data.DataRowView" && cboTipoDeDistribucionHorariaVistaRegreso.SelectedValue.ToString() != "System.Data.DataRowView")
                {
                    // A missing or unbound selection on either return combo makes this line throw
                    // and Error 40 is shown.
                    tablaDistribucionesHorariasRegreso = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(int.Parse(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()), int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())), Archivo.RutaCarpetaVista(codigoVista));

                    // With a return departure typed, a non-empty file decides directly; only an
                    // empty file falls through to the automatic-duration branch.
                    if (txtSalidaReg.Text != "  :")
                    {
                        if (tablaDistribucionesHorariasRegreso.Rows.Count > 0)
                        {
                            txtDurRegreso.Text = tablaDistribucionesHorariasRegreso.Rows[0]["duracion"].ToString();
                            txtDurRegreso.BackColor = Color.Cyan;
                        }
                        else
                        {
                            if (recuperarParametros(duracionAutomatica))
                            {
                                if (ultimaDuracionBanderaRegreso.ContainsKey(int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString())))
                                {
                                    txtDurRegreso.Text = ultimaDuracionBanderaRegreso[int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString())].ToString();
                                    txtDurRegreso.BackColor = Color.Cyan;
                                }
                                else
                                {
                                    if (tablaDistribucionesHorariasRegreso.Rows.Count > 0)
                                    {
                                        txtDurRegreso.Text = tablaDistribucionesHorariasRegreso.Rows[0]["duracion"].ToString();
                                        txtDurRegreso.BackColor = Color.Cyan;
                                    }
                                    else
                                    {
                                        txtDurRegreso.Text = "";
                                        txtDurRegreso.BackColor = Color.LightSalmon;
                                    }
                                }

                            }
                            else
                            {
                                // Automatic duration off together with an empty file clears the
                                // box and marks it LightSalmon.
                                txtDurRegreso.Text = "";
                                txtDurRegreso.BackColor = Color.LightSalmon;
                            }

                        }
                    }
                    else
                    {
                        // Without a return departure and with automatic duration on, the
                        // remembered duration for the flag wins over the file's first row; with it
                        // off the return duration is left unchanged.
                        if (recuperarParametros(duracionAutomatica))
                        {
                            if (ultimaDuracionBanderaRegreso.ContainsKey(int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString())))
                            {
                                txtDurRegreso.Text = ultimaDuracionBanderaRegreso[int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString())].ToString();
                                txtDurRegreso.BackColor = Color.Cyan;
                            }
                            else
                            {
                                if (tablaDistribucionesHorariasRegreso.Rows.Count > 0)
                                {
                                    txtDurRegreso.Text = tablaDistribucionesHorariasRegreso.Rows[0]["duracion"].ToString();
                                    txtDurRegreso.BackColor = Color.Cyan;
                                }
                                else
                                {
                                    txtDurRegreso.Text = "";
                                    txtDurRegreso.BackColor = Color.LightSalmon;
                                }
                            }
                        }

                    }
                }
            }
            catch
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 40", MessageBoxButtons.OK);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Lets digits, control keys such as Backspace, and separator characters such as the space
        /// reach the vehicle box; any other key is swallowed by setting Handled.
        /// </summary>
        private void txtIdentificador_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (Char.IsDigit(e.KeyChar))
                e.Handled = false;
            else if (Char.IsControl(e.KeyChar))
                e.Handled = false;
            else if (Char.IsSeparator(e.KeyChar))
                e.Handled = false;
            else
                e.Handled = true;
        }

        /// <summary>
        /// On leaving the vehicle box, checks that the number exists and then loads the vehicle's
        /// driver data; a blank or unknown number clears both vehicle and driver.
        /// </summary>
        private void txtIdentificador_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (txtIdentificador.Text.TrimEnd() != "")
                {
                    // ValidarExistenciaDeVehiculo writes the vehicle code into the shared
                    // codigoVehiculo field through the ref argument.
                    bool valido = ValidarExistenciaDeVehiculo(txtIdentificador.Text, ref codigoVehiculo);
                    if (valido)
                        buscarDatosRelacionCocheChofer();
                    else
                    {
                        txtIdentificador.Text = "";
                        cboChofer.Text = "";
                    }
                }
                else
                {
                    txtIdentificador.Text = "";
                    cboChofer.Text = "";
                }
                // e.Cancel is never set, so focus leaves even when the vehicle is rejected; the
                // rejection shows only as cleared fields.
                string x = txtIdentificador.Text;

                // The dispatched grid then overrides the driver: each row with the same vehicle
                // text sets cboChofer, so the last matching row wins.
                foreach (DataGridViewRow rows in dgvMediasVueltasDespachadas.Rows)
                {
                    string resultado = Convert.ToString(rows.Cells["IdentificadorVehiculo"].Value);
                    if (resultado == x)
                    {
                        cboChofer.Text = Convert.ToString(rows.Cells["identificadorChofer"].Value);
                    }
                }
            }
            catch
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 41", MessageBoxButtons.OK);
            }
            finally
            {
            }
        }

        /// <summary>
        /// A driver change reloads the driver-to-service data through
        /// buscarDatosRelacionChoferServicio; this handler has no catch of its own.
        /// </summary>
        private void cboChofer_SelectedIndexChanged(object sender, EventArgs e)
        {
            buscarDatosRelacionChoferServicio();
        }

        /// <summary>
        /// Same filter as the vehicle box: digits, control keys and separators pass and any other
        /// typed character is dropped.
        /// </summary>
        private void txtSale_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (Char.IsDigit(e.KeyChar))
                e.Handled = false;
            else if (Char.IsControl(e.KeyChar))
                e.Handled = false;
            else if (Char.IsSeparator(e.KeyChar))
                e.Handled = false;
            else
                e.Handled = true;
        }
    }
}
