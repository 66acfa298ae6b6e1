/*
 * Keeps the outbound and return time fields of the dispatch form consistent with each other.
 * Leaving one field recomputes the others: departure plus duration gives arrival, departure plus
 * the SumarMinutos result gives the shared-section time, and departure plus duration plus wait
 * gives the return departure. A typed duration is matched against the rows of a distribution file
 * chosen by the selected bandera and tipo, and the match sets the shared fields
 * codigoDistribucionHoraria or codigoDistribucionHorariaRegreso. The handlers call each other,
 * turning a field cyan when a duration was matched or filled in and light salmon when none was. A
 * separate routine scans a local folder of XML files and passes pending ones on.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using BibliotecaDespacho;
using Despacho.Resources;
using System.Resources;
using System.Speech.Synthesis;
using System.Xml;


namespace Despacho
{
    public partial class frmDespachoPrincipalNuevo : Form
    {
        #region -------- Metodos ---------

        #region -----Camapos Ida-----

        /// <summary>
        /// Recomputes everything that depends on the outbound departure. It runs in four phases:
        /// arrival and shared-section time with the current duration, the return leg, a duration
        /// lookup for the typed departure, then arrival and shared-section time again with the
        /// final duration and code. The Validating argument's Cancel is never set, so focus can
        /// leave the field even when a step fails.
        /// </summary>
        private void txtSale_Validating(object sender, CancelEventArgs e)
        {
            // Any exception that the inner try does not catch ends the handler with the "Error 43"
            // message. Fields written before the failure keep their new values.
            try
            {
                // Set to true when either the return lookup or the outbound lookup finds a row. It
                // only decides where focus goes at the end.
                bool isDhEncontrada = false;
                // The literal "  :" is the text this form treats as a blank time. A blank
                // departure skips all calculation and sends the user to the shared-section field.
                if (txtSale.Text != "  :")
                {
                    int tiemposDeViaje = 0;

                   if ((txtDuracion.Text.TrimEnd()) != "")
                    {

                        // The file name is built from the selected bandera and tipo and read from
                        // the folder of the current view. The first row's code is taken as a
                        // provisional distribution code for this first calculation.
                        tablaDistribucionesHorariasIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(Convert.ToInt32(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()),
                                                                                                  Convert.ToInt32(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())), (Archivo.RutaCarpetaVista(codigoVista)));
                        codigoDistribucionHoraria = int.Parse(tablaDistribucionesHorariasIda.Rows[0]["codigoDistribucionHorariaGenerada"].ToString());

                        // The minute count SumarMinutos returns for the shared sector is the
                        // offset from departure to the shared-section time.
                        tiemposDeViaje = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHoraria), abreviaturaSectorComun);

                        TimeSpan txtSaleValidada = new TimeSpan();
                        // Valido que la hora de salida no sea mayor a 23:59
                        try
                        {
                            txtSaleValidada = TimeSpan.Parse(txtSale.Text);
                        }
                        catch
                        {
                            MessageBox.Show(Resources.Resources.mensajeCamposIncompletosParcial, "Error 42", MessageBoxButtons.OK);
                            txtSale.Focus();
                        }
                        // DateTime.Parse of a bare time uses today's date, so minutes added past
                        // midnight roll into the next day and the time part wraps by itself.
                        // The time is written as "HH:mm:ss", whatever the culture's date format.
                        // Example: 23:30 plus 45 minutes gives "00:15:00".
                        txtLlegada.Text = (DateTime.Parse(txtSaleValidada.ToString()).AddMinutes(double.Parse(txtDuracion.Text))).ToString("HH:mm:ss");
                        // This is the same wrap as the arrival line above, using the shared-sector
                        // minutes. For example, 07:50 plus 25 minutes gives "08:15:00".
                        txtSectorComun.Text = (DateTime.Parse(txtSaleValidada.ToString()).AddMinutes(double.Parse(tiemposDeViaje.ToString()))).ToString("HH:mm:ss");
                    }
                    // The return leg needs both the checkbox and an outbound duration, because the
                    // return departure is built from the outbound duration.
                    if (chkRegreso.Checked && (txtDuracion.Text.TrimEnd()) != "")
                    {
                        // Int32.Parse rejects text that the key filter lets through, such as "4 5"
                        // with a space. The exception goes to the outer catch.
                        TimeSpan duracionTotal = new TimeSpan(0, Int32.Parse(txtDuracion.Text), 0);
                        TimeSpan espera;
                        if ((txtEspera.Text.TrimEnd()) != "")
                        { 
                            espera = new TimeSpan(0, Int32.Parse(txtEspera.Text), 0);
                        }
                        else
                        {
                            // An empty wait is written back as "0", so the handlers that parse
                            // txtEspera later see a number.
                            txtEspera.Text = "0";
                            espera = new TimeSpan(0, 0, 0);
                        }
                        TimeSpan salidaTs = (TimeSpan.Parse(txtSale.Text)).Add(duracionTotal).Add(espera);
                        // A sum that passes midnight has Days == 1, and subtracting 24 hours
                        // brings it back into the day. For example, 22:00 plus 90 minutes plus 40
                        // minutes is 1.00:10:00, which is written as "00:10:00".
                        if (salidaTs.Days == 1)
                        {
                            TimeSpan ts = new TimeSpan(-24, 0, 0);
                            salidaTs = salidaTs.Add(ts);
                            txtSalidaReg.Text = salidaTs.ToString();
                        }
                        else
                        {
                            txtSalidaReg.Text = ((TimeSpan.Parse(txtSale.Text)).Add(duracionTotal).Add(espera)).ToString();
                        }
                        // The return distribution table is read with the return bandera and tipo
                        // combos. The matches below are looked up in this table.
                        tablaDistribucionesHorariasRegreso = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(Convert.ToInt32(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()),
                                                                                                 Convert.ToInt32(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())), (Archivo.RutaCarpetaVista(codigoVista)));
                        DataTable consultaTablaDistribucionesHorariasRegreso = new DataTable();
                        // Searches for a distribution for the return bandera at the computed
                        // return departure, with the type letter "V".
                        consultaTablaDistribucionesHorariasRegreso = RecuperarDistribucionHorariaPorBanderaYHoraDeSalida(txtSalidaReg.Text, Int32.Parse(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBandera"].ToString()), "V");

                        if (consultaTablaDistribucionesHorariasRegreso.Rows.Count != 0)
                        {
                            cboTipoDeDistribucionHorariaVistaRegreso.Text = consultaTablaDistribucionesHorariasRegreso.Rows[0]["descripcionTipoDistribucionHoraria"].ToString();
                            txtDurRegreso.Text = consultaTablaDistribucionesHorariasRegreso.Rows[0]["duracion"].ToString();
                            txtDurRegreso.BackColor = Color.Cyan;
                            // The durations are compared as integers here, so a stored "045"
                            // matches 45. If no row matches, FirstOrDefault yields 0, and that 0
                            // becomes the return code.
                            int dHCodigo = (from dh in tablaDistribucionesHorariasRegreso.AsEnumerable()
                                            where Convert.ToInt32(dh["duracion"].ToString().Trim()) == Convert.ToInt32(txtDurRegreso.Text)
                                            select Convert.ToInt32(dh["codigoDistribucionHorariaGenerada"].ToString().Trim())).FirstOrDefault(); 
                            codigoDistribucionHorariaRegreso = dHCodigo;
                            isDhEncontrada = true;
                            isRangoIdaActivo = true;
                        }
                        else
                        {
                            isRangoIdaActivo = false;
                            // When the automatic-duration parameter is on, the last duration
                            // stored for this return bandera is used, and the field is left
                            // untouched if there is none. When the parameter is off, the first row
                            // of the return table is used, or the field is blanked and marked
                            // salmon if the table is empty.
                            if (recuperarParametros(duracionAutomatica))
                            {
                                int duracion;
                                if (ultimaDuracionBanderaRegreso.TryGetValue(Int32.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString()), out duracion))
                                {
                                    txtDurRegreso.Text = duracion.ToString();
                                    txtDurRegreso.BackColor = Color.Cyan;
                                }
                            }
                            else
                            {
                                if (tablaDistribucionesHorariasRegreso.Rows.Count != 0)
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

                        // The wait handler rebuilds the return departure and then chains into
                        // txtSalidaReg_Validating, which derives the wait again and looks up the
                        // return distribution.
                        txtEspera_Validating(sender, e);

                    }
                    // Reads the same outbound file as the first phase. The lookup and fallbacks
                    // below read it.
                    tablaDistribucionesHorariasIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(Convert.ToInt32(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()),
                                                                                                 Convert.ToInt32(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())), (Archivo.RutaCarpetaVista(codigoVista)));
                    DataTable consultaTablaDistribucionesHorarias = new DataTable();
                    // In automatic mode the duration comes from a lookup by departure time, with
                    // stored durations as fallback. Otherwise it comes only from the stored
                    // durations or the first table row.
                    if (recuperarParametros(duracionAutomatica))
                    {
                        // The lookup uses the typed departure and the type letter "I". Its first
                        // row replaces the tipo text and the duration.
                        consultaTablaDistribucionesHorarias = RecuperarDistribucionHorariaPorBanderaYHoraDeSalida(txtSale.Text, Int32.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBandera"].ToString()), "I");
                        if (consultaTablaDistribucionesHorarias.Rows.Count > 0)
                        {
                            cboTipoDeDistribucionHorariaVista.Text = consultaTablaDistribucionesHorarias.Rows[0]["descripcionTipoDistribucionHoraria"].ToString();
                            txtDuracion.Text = consultaTablaDistribucionesHorarias.Rows[0]["duracion"].ToString();
                            txtDuracion.BackColor = Color.Cyan;

                            var filasDh = tablaDistribucionesHorariasIda.AsEnumerable().Where(dh => dh["duracion"].ToString() == txtDuracion.Text);
                            // If no row has the looked-up duration, codigoDistribucionHoraria
                            // keeps its previous value. The
                            // comparison is on the stored text, so "45" and "045" do not match.
                            var filaDh = filasDh.FirstOrDefault();
                            if (filaDh != null)
                            {
                                codigoDistribucionHoraria = Convert.ToInt32(filaDh.Field<string>("codigoDistribucionHorariaGenerada"));
                            }
                            // A found lookup row counts as a match even if no table row carries
                            // its duration and the code was not updated.
                            isDhEncontrada = true;
                            isRangoIdaActivo = true;
                        }
                        // When the lookup finds nothing, the last duration used for this bandera
                        // wins. Otherwise the first table row's duration is used.
                        if (!isDhEncontrada)
                        {
                            int duracion;
                            if (ultimaDuracionBanderaIda.TryGetValue(Int32.Parse(cboBanderaPorVista.SelectedValue.ToString()), out duracion))
                            {
                                txtDuracion.Text = duracion.ToString();
                                txtDuracion.BackColor = Color.Cyan;
                            }
                            else
                            {
                                txtDuracion.Text = tablaDistribucionesHorariasIda.Rows[0]["duracion"].ToString();
                                txtDuracion.BackColor = Color.Cyan;
                            }
                            isRangoIdaActivo = false;
                        }
                    }
                    else
                    {
                        // Without automatic duration, the stored last duration per bandera comes
                        // first, then the table's first row. An empty table blanks the field and
                        // marks it salmon.
                        int duracion;
                        if (ultimaDuracionBanderaIda.TryGetValue(Int32.Parse(cboBanderaPorVista.SelectedValue.ToString()), out duracion))
                        {
                            txtDuracion.Text = duracion.ToString();
                            txtDuracion.BackColor = Color.Cyan;
                        }
                        else
                        {
                            if (tablaDistribucionesHorariasIda.Rows.Count != 0)
                            {
                                txtDuracion.Text = tablaDistribucionesHorariasIda.Rows[0]["duracion"].ToString();
                                txtDuracion.BackColor = Color.Cyan;
                            }
                            else
                            {
                                txtDuracion.BackColor = Color.LightSalmon;
                                txtDuracion.Text = "";
                            }
                        }
                        
                    }

                    // Unlike the first phase, this uses codigoDistribucionHoraria as the lookup
                    // left it. TimeSpan.Parse here has no local catch, so a bad departure ends in
                    // "Error 43".
                    if ((txtDuracion.Text.TrimEnd()) != "")
                    {
                        tiemposDeViaje = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHoraria), abreviaturaSectorComun);
                        TimeSpan txtSaleValidada;
                        txtSaleValidada = new TimeSpan();
                        txtSaleValidada = TimeSpan.Parse(txtSale.Text);
                        txtLlegada.Text = (DateTime.Parse(txtSaleValidada.ToString()).AddMinutes(Double.Parse(txtDuracion.Text))).ToString("HH:mm:ss");
                        txtSectorComun.Text = (DateTime.Parse(txtSaleValidada.ToString()).AddMinutes(Double.Parse(tiemposDeViaje.ToString()))).ToString("HH:mm:ss");
                    }
                    // The wait handler rebuilds the return departure with the final duration, which
                    // the return block above did not have.
                    if (chkRegreso.Checked)
                    {
                        txtEspera_Validating(sender, e);
                        txtDurRegreso_Validating(sender, e);
                    }
                    // Focus goes to the services combo after a match, or back to the tipo combo so
                    // the user can pick a distribution.
                    if (isDhEncontrada)
                    {
                        cboServicios.Focus();
                    }
                    else
                    {
                        cboTipoDeDistribucionHorariaVista.Focus();
                    }
                    // Runs after all the time fields have been written.
                    completarCamposObligatorios();
                }
                else
                {
                    // With no departure, the user moves to the shared-section field, whose handler
                    // derives the departure backwards.
                    txtSectorComun.Focus();
                }
            }
            catch
            {
                MessageBox.Show(global::Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 43", MessageBoxButtons.OK);
            }

            finally
            {

            }
        }

        /// <summary>
        /// The key filter lets digits, control keys such as Backspace and separator characters such
        /// as a space through. Setting Handled to true discards every other key.
        /// </summary>
        private void txtDuracion_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsDigit(e.KeyChar))
                e.Handled = false;
            else
            {
                if (char.IsControl(e.KeyChar))
                    e.Handled = false;
                else
                {
                    if (char.IsSeparator(e.KeyChar))
                        e.Handled = false;
                    else
                        e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Matches the typed outbound duration against the distribution table. On a match it
        /// records the code and recomputes arrival, shared-section time and return departure from
        /// it.
        /// </summary>
        private void txtDuracion_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                bool isDhEncontrada = false;
                if (txtDuracion.Text.TrimEnd() != "")
                {

                    tablaDistribucionesHorariasIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(Convert.ToInt32(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()),
                                                                                              Convert.ToInt32(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())), (Archivo.RutaCarpetaVista(codigoVista)));
                    if (tablaDistribucionesHorariasIda != null)
                    {
                        for (int i = 0; i < tablaDistribucionesHorariasIda.Rows.Count; i++)
                        {
                            // The stored value is trimmed at the end but the typed text is not.
                            // The first row with equal text wins.
                            if (tablaDistribucionesHorariasIda.Rows[i]["duracion"].ToString().TrimEnd() == ((TextBox)sender).Text)
                            {
                                codigoDistribucionHoraria = int.Parse(tablaDistribucionesHorariasIda.Rows[i]["codigoDistribucionHorariaGenerada"].ToString());
                                isDhEncontrada = true;
                                break;

                            }
                        }

                        // Without a match the field turns salmon and codigoDistribucionHoraria
                        // keeps its previous value.
                        if (isDhEncontrada)
                        {
                            txtDuracion.BackColor = Color.Cyan;

                            // This inner catch is empty, so bad departure or wait text leaves the
                            // dependent fields unchanged with no message.
                            try
                            {
                                if (txtSale.Text != "  :")
                                {
                                    // The shared-sector minutes come from the detail file of the
                                    // code that was just matched.
                                    int duracionTotalViaje = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHoraria), abreviaturaSectorComun);
                                    TimeSpan txtSaleValidada;
                                    txtSaleValidada = new TimeSpan();
                                    txtSaleValidada = TimeSpan.Parse(txtSale.Text);
                                    txtLlegada.Text = ((DateTime.Parse(txtSaleValidada.ToString())).AddMinutes(double.Parse(txtDuracion.Text))).ToString("HH:mm:ss");
                                    txtSectorComun.Text = ((DateTime.Parse(txtSaleValidada.ToString())).AddMinutes(double.Parse(duracionTotalViaje.ToString()))).ToString("HH:mm:ss");

                                }
                                if (chkRegreso.Checked)
                                {
                                    TimeSpan espera;
                                    // A blank wait is written back as "0", the same as in the
                                    // departure handler.
                                    if (txtEspera.Text.Trim() == "")
                                    {
                                        txtEspera.Text = "0";
                                        espera = new TimeSpan(0, 0, 0);
                                    }
                                    else
                                    {
                                        espera = new TimeSpan(0, Int32.Parse(txtEspera.Text), 0);
                                    }
                                    TimeSpan duracionTotal = new TimeSpan(0, Int32.Parse(txtDuracion.Text), 0);
                                    if (txtSale.Text != "  :")
                                    {
                                        TimeSpan salidaTs = (TimeSpan.Parse(txtSale.Text)).Add(duracionTotal).Add(espera);
                                        // Uses the same midnight wrap as the other handlers. For
                                        // example, 23:00 plus 50 minutes plus 20 minutes gives
                                        // "00:10:00".
                                        if (salidaTs.Days == 1)
                                        {
                                            TimeSpan ts = new TimeSpan(-24, 0, 0);
                                            salidaTs = salidaTs.Add(ts);
                                            txtSalidaReg.Text = salidaTs.ToString();
                                        }
                                        else
                                        {
                                            txtSalidaReg.Text = ((TimeSpan.Parse(txtSale.Text)).Add(duracionTotal).Add(espera)).ToString();
                                        }
                                    }
                                }
                            }
                            catch { }
                            btnCrearMV.Focus();
                        }
                        else
                            txtDuracion.BackColor = Color.LightSalmon;
                    }
                    // When a row matched, btnCrearMV was asked for focus first, but this later
                    // request for cboServicios runs after it.
                    cboServicios.Focus();
                }
            }
            catch
            {
                MessageBox.Show(global::Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 44", MessageBoxButtons.OK);
            }

            finally
            {

            }
        }

        /// <summary>
        /// Works backwards from a typed shared-section time. It subtracts the shared-sector minutes
        /// to get the departure, then adds the duration to get the arrival.
        /// </summary>
        private void txtSectorComun_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                if (txtSectorComun.Text != "  :" && (txtDuracion.Text.TrimEnd()) != "")
                {
                    tablaDistribucionesHorariasIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(Convert.ToInt32(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()),
                                                                                                 Convert.ToInt32(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())), (Archivo.RutaCarpetaVista(codigoVista)));
                    // The code, and so the shared-sector minutes, come from the table's first row,
                    // whatever duration is typed.
                    codigoDistribucionHoraria = int.Parse(tablaDistribucionesHorariasIda.Rows[0]["codigoDistribucionHorariaGenerada"].ToString());
                    int duracionTotalViaje = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHoraria), abreviaturaSectorComun);
                    TimeSpan txtSectorComunValidada;
                    txtSectorComunValidada = new TimeSpan();
                    txtSectorComunValidada = TimeSpan.Parse(txtSectorComun.Text);
                    TimeSpan duracionViaje = new TimeSpan(0, Int32.Parse(txtDuracion.Text), 0);
                    TimeSpan duracionTotalViajeTs = new TimeSpan(0, Int32.Parse(duracionTotalViaje.ToString()), 0);
                    // Both results are folded into a single day. A shared-section time earlier
                    // than the minutes to it wraps to the previous day, e.g. 00:10 minus 35 minutes
                    // is "23:35:00".
                    TimeSpan salidaCalculada = txtSectorComunValidada.Subtract(duracionTotalViajeTs);
                    salidaCalculada = TimeSpan.FromTicks(((salidaCalculada.Ticks % TimeSpan.TicksPerDay) + TimeSpan.TicksPerDay) % TimeSpan.TicksPerDay);
                    txtSale.Text = salidaCalculada.ToString();
                    // The arrival is folded into the day in the same way. For example, a departure
                    // of 23:30 plus 45 minutes gives "00:15:00".
                    TimeSpan llegadaCalculada = salidaCalculada.Add(duracionViaje);
                    llegadaCalculada = TimeSpan.FromTicks(((llegadaCalculada.Ticks % TimeSpan.TicksPerDay) + TimeSpan.TicksPerDay) % TimeSpan.TicksPerDay);
                    txtLlegada.Text = llegadaCalculada.ToString();

                    // The return departure is then rebuilt from the new departure, duration and
                    // wait.
                    if (chkRegreso.Checked)
                    {
                        TimeSpan espera;
                        // The literal "0" or an empty field is treated as no wait here; any other
                        // text is parsed as minutes.
                        if (txtEspera.Text == "0" || txtEspera.Text.Trim() == "")
                        {
                            espera = new TimeSpan(0, 0, 0);
                        }
                        else
                        {
                            espera = new TimeSpan(0, Int32.Parse(txtEspera.Text), 0);
                        }
                        TimeSpan duracionTotal = new TimeSpan(0, Int32.Parse(txtDuracion.Text), 0);
                        txtSalidaReg.Text = ((((TimeSpan.Parse(txtSale.Text)).Add(duracionTotal)).Add(espera))).ToString();
                        TimeSpan salidaTs = (TimeSpan.Parse(txtSale.Text)).Add(duracionTotal).Add(espera);
                        // Uses the same one-day wrap. For example, a departure of 23:35 plus 30
                        // minutes plus 10 minutes is 1.00:15:00, which becomes "00:15:00".
                        if (salidaTs.Days == 1)
                        {
                            TimeSpan ts = new TimeSpan(-24, 0, 0);
                            salidaTs = salidaTs.Add(ts);
                            txtSalidaReg.Text = salidaTs.ToString();
                        }
                        else
                        {
                            txtSalidaReg.Text = ((TimeSpan.Parse(txtSale.Text)).Add(duracionTotal).Add(espera)).ToString();
                        }
                    }
                }
                // Focus moves to the tipo combo even when the fields were blank and nothing was
                // computed.
                cboTipoDeDistribucionHorariaVista.Focus();
            }
            catch
            {
                MessageBox.Show(global::Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 45", MessageBoxButtons.OK);
            }

            finally
            {

            }
        }

        #endregion
        #region -----Campos Regreso-----
        /// <summary>
        /// The same key filter as the duration field: digits, control keys and separators only.
        /// </summary>
        private void txtSalidaReg_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsDigit(e.KeyChar))
                e.Handled = false;
            else
            {
                if (char.IsControl(e.KeyChar))
                    e.Handled = false;
                else
                {
                    if (char.IsSeparator(e.KeyChar))
                        e.Handled = false;
                    else
                        e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Works out the wait from a typed return departure, then finds the return distribution for
        /// that departure. Every exception is swallowed without a message, unlike the other
        /// handlers.
        /// </summary>
        private void txtSalidaReg_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                if (txtSalidaReg.Text != "  :")
                {
                    int espera = 0;
                    if (chkRegreso.Checked)
                    {
                        if (txtEspera.Text.Trim() == "")
                        {
                        }
                        else
                        {
                            espera = int.Parse(txtEspera.Text);
                        }
                        // An arrival is needed to measure the wait. Without one, the return
                        // departure is cleared instead.
                        if ((txtLlegada.Text != "  :"))
                        {

                            TimeSpan duracionTotal = new TimeSpan(0, Int32.Parse(txtDuracion.Text), 0);
                            // A return departure later than the outbound departure is treated as
                            // the same day, and the wait is its distance from arrival. For
                            // example, arrival 09:00 and return 09:15 give "15".
                            if (TimeSpan.Parse(txtSalidaReg.Text) > TimeSpan.Parse(txtSale.Text))
                            {
                                txtEspera.Text = (TimeSpan.Parse(txtSalidaReg.Text) - TimeSpan.Parse(txtLlegada.Text)).TotalMinutes.ToString();
                            }
                            else
                            {
                                if (txtSale.Text != "  :")
                                {
                                    TimeSpan salReg = TimeSpan.Parse(txtSalidaReg.Text);
                                    // A return departure earlier than the arrival is taken as past
                                    // midnight, so the wait is the rest of the day after arrival
                                    // plus the time since midnight. For example, arrival 23:50 and
                                    // return 00:20 give 10 + 20 = "30".
                                    if (salReg < TimeSpan.Parse(txtLlegada.Text))
                                    {
                                        TimeSpan t24 = new TimeSpan(24, 0, 0);
                                        txtEspera.Text = (t24.Add(-(TimeSpan.Parse(txtLlegada.Text)))).Add(salReg).TotalMinutes.ToString();
                                    }
                                    else
                                    {
                                        txtEspera.Text = (TimeSpan.Parse(txtSalidaReg.Text) - TimeSpan.Parse(txtLlegada.Text)).TotalMinutes.ToString();
                                    }
                                }
                            }
                            DataTable consultaTablaDistribucionesHorarias;
                            consultaTablaDistribucionesHorarias = new DataTable();
                            // Looks up the return distribution for the return bandera at the typed
                            // return departure.
                            consultaTablaDistribucionesHorarias = RecuperarDistribucionHorariaPorBanderaYHoraDeSalida(txtSalidaReg.Text, Convert.ToInt32(cboBanderaPorVistaRegreso.SelectedValue), "v");

                            if (consultaTablaDistribucionesHorarias.Rows.Count != 0)
                            {
                                cboTipoDeDistribucionHorariaVistaRegreso.Text = consultaTablaDistribucionesHorarias.Rows[0]["descripcionTipoDistribucionHoraria"].ToString();
                                txtDurRegreso.Text = consultaTablaDistribucionesHorarias.Rows[0]["duracion"].ToString();
                                txtDurRegreso.BackColor = Color.Cyan;

                                // The return code changes only when a row of the return table has
                                // exactly the looked-up duration text.
                                var filasDh = tablaDistribucionesHorariasRegreso.AsEnumerable().Where(dh => dh.Field<string>("duracion") == txtDurRegreso.Text);
                                var filaDh = filasDh.FirstOrDefault();
                                if (filaDh != null)
                                {
                                    codigoDistribucionHorariaRegreso = Convert.ToInt32(filaDh.Field<string>("codigoDistribucionHorariaGenerada"));
                                }

                            }
                            else
                            {
                                // The fallbacks when no distribution is found are the same as in
                                // the departure handler's return phase.
                                if (recuperarParametros(duracionAutomatica))
                                {
                                    int duracion;
                                    if (ultimaDuracionBanderaRegreso.TryGetValue(Int32.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString()), out duracion))
                                    {
                                        txtDurRegreso.Text = duracion.ToString();
                                        txtDurRegreso.BackColor = Color.Cyan;
                                    }
                                }
                                else
                                {
                                    if (tablaDistribucionesHorariasRegreso.Rows.Count != 0)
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

                            // The required return fields are completed before focus moves to the
                            // wait.
                            completarCamposRegreso();
                            txtEspera.Focus();
                        }
                        else
                        {
                            txtSalidaReg.Text = "";
                        }
                    }
                }
                else
                {
                    // With a blank return departure, focus moves to the wait only when the
                    // identifier, duration and outbound time checks in this condition pass.
                    if (txtIdentificador.Text != "" && txtSale.Text.TrimEnd().TrimEnd() != ":" && txtSectorComun.Text.TrimEnd().TrimStart() != ":" && txtLlegada.Text.TrimEnd().TrimStart() != ":" && txtDuracion.Text != "")
                    {
                        txtEspera.Focus();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// The same key filter: digits, control keys and separators only.
        /// </summary>
        private void txtDurRegreso_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsDigit(e.KeyChar))
                e.Handled = false;
            else
            {
                if (char.IsControl(e.KeyChar))
                    e.Handled = false;
                else
                {
                    if (char.IsSeparator(e.KeyChar))
                        e.Handled = false;
                    else
                        e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Matches the return duration against the return table. On a match the return departure is
        /// reset to arrival plus wait.
        /// </summary>
        private void txtDurRegreso_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                bool isDhEncontrada = false;
                if (chkRegreso.Checked)
                {
                    if (tablaDistribucionesHorariasRegreso != null)
                    {
                        if (tablaDistribucionesHorariasRegreso.Rows.Count != 0)
                        {
                            for (int i = 0; i < tablaDistribucionesHorariasRegreso.Rows.Count; i++)
                            {
                                // As with the outbound duration, only the stored value is trimmed,
                                // and the first equal row sets codigoDistribucionHorariaRegreso.
                                if (tablaDistribucionesHorariasRegreso.Rows[i]["duracion"].ToString().TrimEnd() == txtDurRegreso.Text)
                                {
                                    isDhEncontrada = true;
                                    codigoDistribucionHorariaRegreso = int.Parse(tablaDistribucionesHorariasRegreso.Rows[i]["codigoDistribucionHorariaGenerada"].ToString());
                                    break;
                                }
                            }

                            if (isDhEncontrada)
                            {
                                if (txtSalidaReg.Text != "  :")
                                {
                                    int espera;
                                    // "0" and a blank wait both mean no wait.
                                    if ((txtEspera.Text.TrimEnd() == "0" || txtEspera.Text.Trim() == ""))
                                    {
                                        espera = 0;
                                    }
                                    else
                                    {
                                        espera = int.Parse(txtEspera.Text);
                                    }
                                    // The time is written as HH:mm:ss, as in the arrival
                                    // calculation.
                                    txtSalidaReg.Text = (DateTime.Parse(txtLlegada.Text).AddMinutes(double.Parse(espera.ToString()))).ToString("HH:mm:ss"); ;
                                }
                                txtDurRegreso.BackColor = Color.Cyan;
                            }
                            else
                            {
                                // No match, an empty table or no table at all marks the field
                                // salmon and leaves the previous return code.
                                txtDurRegreso.BackColor = Color.LightSalmon;
                            }
                        }
                        else
                            txtDurRegreso.BackColor = Color.LightSalmon;
                    }
                    else
                        txtDurRegreso.BackColor = Color.LightSalmon;
                }
                // Focus is moved even when the return checkbox is off. The identifier gets it when
                // isSaleDeBandera is set; otherwise btnCrearMV gets it, unless inicio is set.
                if (isSaleDeBandera)
                    txtIdentificador.Focus();
                else
                {
                    if (!inicio)
                    {
                        btnCrearMV.Focus();
                    }
                }
            }
            catch
            {
                MessageBox.Show(global::Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 46", MessageBoxButtons.OK);
            }

            finally
            {

            }
        }

        /// <summary>
        /// The same key filter: digits, control keys and separators only.
        /// </summary>
        private void txtEspera_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsDigit(e.KeyChar))
                e.Handled = false;
            else
            {
                if (char.IsControl(e.KeyChar))
                    e.Handled = false;
                else
                {
                    if (char.IsSeparator(e.KeyChar))
                        e.Handled = false;
                    else
                        e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds the return departure from outbound departure plus duration plus wait, and
        /// reloads the return table. It then hands over to txtSalidaReg_Validating, which derives
        /// the wait back and looks up the return distribution.
        /// </summary>
        private void txtEspera_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                if (chkRegreso.Checked)
                {
                    TimeSpan espera;

                    if (txtEspera.Text.Trim() == "")
                    {
                        espera = new TimeSpan(0, 0, 0);
                    }
                    else
                    {
                        espera = new TimeSpan(0, Int32.Parse(txtEspera.Text), 0);
                    }
                    // An empty outbound duration makes this parse throw. The empty catch then
                    // leaves every field and the focus unchanged.
                    TimeSpan duracionTotal = new TimeSpan(0, Int32.Parse(txtDuracion.Text), 0);
                    if (txtSale.Text != "  :")
                    {
                        TimeSpan salidaTs = (TimeSpan.Parse(txtSale.Text)).Add(duracionTotal).Add(espera);
                        if (salidaTs.Days == 1)
                        {
                            TimeSpan ts = new TimeSpan(-24, 0, 0);
                            salidaTs = salidaTs.Add(ts);
                            txtSalidaReg.Text = salidaTs.ToString();
                        }
                        else
                        {
                            txtSalidaReg.Text = ((TimeSpan.Parse(txtSale.Text)).Add(duracionTotal).Add(espera)).ToString();
                        }


                        // The first row's code is a default. The return-departure handler called
                        // below replaces it if its lookup finds a row with the same duration.
                        tablaDistribucionesHorariasRegreso = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(Convert.ToInt32(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()),
                                                                                                    Convert.ToInt32(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())), (Archivo.RutaCarpetaVista(codigoVista)));
                        if (tablaDistribucionesHorariasRegreso.Rows.Count != 0)
                        {
                            codigoDistribucionHorariaRegreso = int.Parse(tablaDistribucionesHorariasRegreso.Rows[0]["codigoDistribucionHorariaGenerada"].ToString());
                        }                        
                    }
                    else
                    {
                        // With no outbound departure there is nothing to measure from, so the wait
                        // is cleared.
                        txtEspera.Text = "";
                    }
                    // For a same-day trip the wait comes back unchanged. For example, departure
                    // 08:00, duration 60 and wait 15 give a return departure of 09:15; against an
                    // arrival of 09:00, that gives 15 again.
                    txtSalidaReg_Validating(sender, e);
                    btnCrearMV.Focus();
                }
            }
            catch { }
        }

        #endregion

        #region ------Mis operaciones-------------

        /// <summary>
        /// Scrolls both grids to the top and scans the local folder for this view's XML files.
        /// Files in a pending or delete state are handed to despacharEnServidorPendientes.
        /// </summary>
        private void ChequeaMediasVueltasADespachar()
        {
            // Both grids are checked for rows first, because setting
            // FirstDisplayedScrollingRowIndex on an empty grid would throw.
            if (dgvMediasVueltasADespachar.RowCount > 0)
            {
                dgvMediasVueltasADespachar.FirstDisplayedScrollingRowIndex = 0;
            }
            if (dgvMediasVueltasDespachadas.RowCount > 0)
            {
                dgvMediasVueltasDespachadas.FirstDisplayedScrollingRowIndex = 0;
            }
            string folder = @"C:/local";
            
            
            
            
            // Seleccionamos el contenido de la carpeta que se recorrerá
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            // Only files named "vista" followed by the current view code, a dash and any text,
            // ending in .xml, are picked up.
            var fileArray = Directory.GetFiles(@"C:/local", "vista" + codigoVista.ToString() + "-*.xml");
            // The flag is cleared before every scan.
            hayDespachadasNuevas= false;
            if (fileArray.Length != 0)
            {
                foreach (var file in fileArray)
                {
                    XmlDocument oD = new XmlDocument();
                    try
                    {
                        oD.Load(Path.GetFullPath(file));
                        // Only the first Estado element is read. It is lowercased and trimmed at
                        // the end, so "Pendiente " also counts. Files in any other state are
                        // skipped.
                        if (oD.GetElementsByTagName("Estado").Item(0).InnerText.ToString().ToLower().TrimEnd() == "pendiente" || oD.GetElementsByTagName("Estado").Item(0).InnerText.ToString().ToLower().TrimEnd() == "eliminar")
                        {
                            // The code comes from the first codigoMediaVueltaADespacharIda
                            // element. A missing element or non-numeric text falls into the catch
                            // below.
                            int codigoMV = int.Parse(oD.GetElementsByTagName("codigoMediaVueltaADespacharIda").Item(0).InnerText.ToString());
                            // Cuts off the 9-character folder prefix with its separator and the
                            // 4-character ".xml". For example, "C:/local\vista5-12.xml" has 22
                            // characters, and Substring(9, 9) gives "vista5-12".
                            string fileName = file.Substring(9, file.Length-13);
                            despacharEnServidorPendientes(file, fileName, codigoMV);
                        }
                    }
                    catch
                    {
                        // A file that fails to load or parse is moved aside only once it was
                        // created more than three hours ago. Younger files stay in the folder and
                        // are tried again on a later call.
                        if (System.IO.File.GetCreationTime(file) < DateTime.Now.AddHours(-3))
                        {
                            moverArchivoError(file);
                        }
                    }
                }
            }
        }
        #endregion

        #endregion

    }
}
