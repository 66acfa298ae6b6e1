/*
 * Validation handlers in this part of the form keep the outbound times (departure, common-sector
 * time, arrival) and the return times (return departure, wait, return duration) consistent:
 * editing one box recomputes the others from the duration boxes and from distribution tables
 * loaded with GestionDeArchivos.LeerArchivo. The handlers share the fields
 * tablaDistribucionesHorariasIda and tablaDistribucionesHorariasRegreso, codigoDistribucionHoraria
 * and codigoDistribucionHorariaRegreso, and isRangoIdaActivo, and they call each other directly:
 * txtSale_Validating calls txtEspera_Validating, which calls txtSalidaReg_Validating. Three
 * KeyPress filters let only digits, control keys and separator characters reach their boxes. Two
 * timers poll in the background. One scans a local folder for this view's XML files and passes
 * pending ones to despacharEnServidorPendientes. The other reloads the grid of dispatched
 * half-laps.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Net.NetworkInformation;
using System.Speech.Synthesis;
using System.Windows.Forms;
using System.Xml;
using BibliotecaDespacho;
using Button = System.Windows.Forms.Button;
namespace Despacho
{
    public partial class frmDespachoVencido : Form
    {

        /// <summary>
        /// Recomputes everything that depends on the outbound departure time. When a duration is
        /// already present, it first fills arrival and common-sector time from the first
        /// distribution row. It then sets up the return side if chkRegreso is checked. Next it
        /// picks an outbound duration, from the lookup by departure time when recuperarParametros
        /// returns true for duracionAutomatica, or otherwise from the per-bandera memory or the
        /// first table row. Finally it recomputes the times with that duration. Any exception not
        /// caught inside shows "Error 43".
        /// </summary>
        private void txtSale_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                bool isDhEncontrada = false;
                // All the work runs only when the box text differs from the literal "  :";
                // otherwise focus just moves to txtSectorComun.
                if (txtSale.Text != "  :")
                {
                    int tiemposDeViaje = 0;
                    // TrimEnd with an empty char array trims trailing whitespace, so a duration
                    // made only of spaces counts as empty.
                    if (txtDuracion.Text.TrimEnd(new char[0]) != "")
                    {
                        this.tablaDistribucionesHorariasIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(Convert.ToInt32(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), Convert.ToInt32(((DataRowView) cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())), Archivo.RutaCarpetaVista(codigoVista));
                        // Takes the code from the first row of the freshly read table, so this
                        // fails and falls to the outer catch when the file yields no rows.
                        this.codigoDistribucionHoraria = int.Parse(tablaDistribucionesHorariasIda.Rows[0]["codigoDistribucionHorariaGenerada"].ToString());
                        // The common-sector offset is whatever SumarMinutos returns for this
                        // distribution's detail file and abreviaturaSectorComun. It is added to
                        // the departure time below, while txtDuracion gives the arrival.
                        tiemposDeViaje = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHoraria), abreviaturaSectorComun);
                        DateTime txtSaleValidada=new DateTime();
                        try
                        {
                            txtSaleValidada = Convert.ToDateTime(txtSale.Text);
                        }
                        catch
                        {
                            MessageBox.Show(Despacho.Resources.Resources.mensajeCamposIncompletosParcial, "Error 42", MessageBoxButtons.OK);
                            txtSale.Focus();
                        }
                        // Arrival is departure plus the duration in minutes, e.g. 08:30 with
                        // duration 45 gives 09:15.
                        txtLlegada.Text = txtSaleValidada.AddMinutes(double.Parse(txtDuracion.Text)).ToString();
                        txtSectorComun.Text = txtSaleValidada.AddMinutes(double.Parse(tiemposDeViaje.ToString())).ToString();
                    }
                    if (chkRegreso.Checked && txtDuracion.Text.TrimEnd(new char[0]) != "")
                    {
                        // Return departure is outbound departure + outbound duration + wait, e.g.
                        // 08:30 + 45 min + 10 min = 09:25; an empty wait box is rewritten to "0"
                        // and counted as zero.
                        TimeSpan duracionTotal = new TimeSpan(0, int.Parse(txtDuracion.Text), 0);
                        TimeSpan espera;
                        if (txtEspera.Text.TrimEnd(new char[0]) != "")
                        {
                            espera = new TimeSpan(0, int.Parse(txtEspera.Text), 0);
                        }
                        else
                        {
                            txtEspera.Text = "0";
                            espera = new TimeSpan(0, 0, 0);
                        }
                        txtSalidaReg.Text = Convert.ToDateTime(txtSale.Text).Add(duracionTotal).Add(espera).ToString();
                        this.tablaDistribucionesHorariasRegreso = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(Convert.ToInt32(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()), Convert.ToInt32(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())), Archivo.RutaCarpetaVista(codigoVista));
                        // Looks up a return distribution that covers the computed return departure
                        // time for the return bandera, passing "V" as the last argument.
                        DataTable consultaTablaDistribucionesHorariasRegreso = RecuperarDistribucionHorariaPorBanderaYHoraDeSalida(txtSalidaReg.Text, int.Parse(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBandera"].ToString()), "V");
                        if (consultaTablaDistribucionesHorariasRegreso.Rows.Count != 0)
                        {
                            cboTipoDeDistribucionHorariaVistaRegreso.Text = consultaTablaDistribucionesHorariasRegreso.Rows[0]["descripcionTipoDistribucionHoraria"].ToString();
                            txtDurRegreso.Text = consultaTablaDistribucionesHorariasRegreso.Rows[0]["duracion"].ToString();
                            txtDurRegreso.BackColor = Color.Cyan;
                            // Finds the code of the first return-table row whose trimmed duration
                            // equals the chosen return duration. With no match, FirstOrDefault
                            // yields 0, so codigoDistribucionHorariaRegreso becomes 0. A
                            // non-numeric duration cell throws and ends in "Error 43".
                            int dHCodigo = tablaDistribucionesHorariasRegreso.AsEnumerable().Where(dh => Convert.ToInt32(dh["duracion"].ToString().Trim()) == Convert.ToInt32(txtDurRegreso.Text)).Select(dh => Convert.ToInt32(dh["codigoDistribucionHorariaGenerada"].ToString().Trim())).FirstOrDefault();
                            this.codigoDistribucionHorariaRegreso = dHCodigo;
                            isDhEncontrada = true;
                            this.isRangoIdaActivo = true;
                        }
                        else
                        {
                            this.isRangoIdaActivo = false;
                            if (recuperarParametros(this.duracionAutomatica))
                            {
                                int duracion;
                                if (ultimaDuracionBanderaRegreso.TryGetValue(int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString()), out duracion))
                                {
                                    txtDurRegreso.Text = duracion.ToString();
                                    txtDurRegreso.BackColor = Color.Cyan;
                                }
                            }
                            else if (tablaDistribucionesHorariasRegreso.Rows.Count != 0)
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
                        // Re-runs the wait handler, which recomputes txtSalidaReg, reloads the
                        // return table, resets codigoDistribucionHorariaRegreso to the first row
                        // and then runs txtSalidaReg_Validating.
                        txtEspera_Validating(sender, e);
                    }
                    // The outbound table is read again here for whatever bandera and distribution
                    // type the combos now show, so the duration selection below works on current
                    // data.
                    this.tablaDistribucionesHorariasIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(Convert.ToInt32(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), Convert.ToInt32(((DataRowView) cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())), Archivo.RutaCarpetaVista(codigoVista));
                    DataTable consultaTablaDistribucionesHorarias = new DataTable();
                    if (recuperarParametros(this.duracionAutomatica))
                    {
                        // Outbound lookup by departure time, passing "I"; a hit also sets the
                        // distribution type combo and the duration, and marks isRangoIdaActivo.
                        consultaTablaDistribucionesHorarias = RecuperarDistribucionHorariaPorBanderaYHoraDeSalida(txtSale.Text, int.Parse(((DataRowView) cboBanderaPorVista.SelectedItem).Row["codigoBandera"].ToString()), "I");
                        if (consultaTablaDistribucionesHorarias.Rows.Count > 0)
                        {
                            cboTipoDeDistribucionHorariaVista.Text = consultaTablaDistribucionesHorarias.Rows[0]["descripcionTipoDistribucionHoraria"].ToString();
                            txtDuracion.Text = consultaTablaDistribucionesHorarias.Rows[0]["duracion"].ToString();
                            txtDuracion.BackColor = Color.Cyan;
                            EnumerableRowCollection<DataRow> filasDh = tablaDistribucionesHorariasIda.AsEnumerable().Where(dh => dh["duracion"].ToString() == txtDuracion.Text);
                            // A row must carry exactly the duration text just written, read as a
                            // string column. If none does, codigoDistribucionHoraria keeps its
                            // previous value.
                            var filaDh = filasDh.FirstOrDefault();
                            if (filaDh != null)
                            {
                                codigoDistribucionHoraria = Convert.ToInt32(filaDh.Field<string>("codigoDistribucionHorariaGenerada"));
                            }
                            isDhEncontrada = true;
                            isRangoIdaActivo = true;
                        }
                        // Without a time-range match the duration falls back to the last one
                        // remembered for this bandera, else to the first table row; an empty table
                        // makes Rows[0] throw and the outer catch shows "Error 43".
                        if (!isDhEncontrada)
                        {
                            int duracion;
                            if (ultimaDuracionBanderaIda.TryGetValue(int.Parse(cboBanderaPorVista.SelectedValue.ToString()), out duracion))
                            {
                                txtDuracion.Text = duracion.ToString();
                                txtDuracion.BackColor = Color.Cyan;
                            }
                            else
                            {
                                txtDuracion.Text = tablaDistribucionesHorariasIda.Rows[0]["duracion"].ToString();
                                txtDuracion.BackColor = Color.Cyan;
                            }
                            this.isRangoIdaActivo = false;
                        }
                    }
                    else
                    {
                        int duracion;
                        if (ultimaDuracionBanderaIda.TryGetValue(int.Parse(cboBanderaPorVista.SelectedValue.ToString()), out duracion))
                        {
                            txtDuracion.Text = duracion.ToString();
                            txtDuracion.BackColor = Color.Cyan;
                        }
                        else if (tablaDistribucionesHorariasIda.Rows.Count != 0)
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
                    // Second pass over the times, now using the duration just chosen and whichever
                    // codigoDistribucionHoraria the steps above left in place.
                    if (txtDuracion.Text.TrimEnd(new char[0]) != "")
                    {
                        tiemposDeViaje = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHoraria), abreviaturaSectorComun);
                        DateTime txtSaleValidada = Convert.ToDateTime(txtSale.Text);
                        txtLlegada.Text = txtSaleValidada.AddMinutes(double.Parse(txtDuracion.Text)).ToString();
                        txtSectorComun.Text = txtSaleValidada.AddMinutes(double.Parse(tiemposDeViaje.ToString())).ToString();
                    }
                    // Re-validates the return duration so txtDurRegreso's colour and
                    // codigoDistribucionHorariaRegreso match the values set above.
                    if (chkRegreso.Checked)
                        this.txtDurRegreso_Validating(sender, e);
                    // A matched distribution sends the user on to cboServicios; otherwise focus
                    // goes to the distribution type combo so it can be chosen by hand.
                    if (isDhEncontrada)
                        cboServicios.Focus();
                    else
                        cboTipoDeDistribucionHorariaVista.Focus();
                    completarCamposObligatorios();
                }
                else
                    txtSectorComun.Focus();
            }
            catch
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 43", MessageBoxButtons.OK);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Accepting digits, control characters (such as backspace) and separators, and setting
        /// Handled for every other key, drops that key before it reaches the box.
        /// </summary>
        private void txtDuracion_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsDigit(e.KeyChar))
                e.Handled = false;
            else if (char.IsControl(e.KeyChar))
                e.Handled = false;
            else if (char.IsSeparator(e.KeyChar))
                e.Handled = false;
            else
                e.Handled = true;
        }

        /// <summary>
        /// Checks that the typed outbound duration exists in the outbound table for the selected
        /// bandera and type. It scans the rows in order and takes the code of the first one whose
        /// right-trimmed duration equals the sender's text. A match colours the box Cyan and
        /// recomputes arrival, common-sector time and, with chkRegreso checked, the return
        /// departure. No match colours it LightSalmon.
        /// </summary>
        private void txtDuracion_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                bool isDhEncontrada = false;
                if (txtDuracion.Text.TrimEnd(new char[0]) != "")
                {
                    this.tablaDistribucionesHorariasIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(Convert.ToInt32(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), Convert.ToInt32(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())), Archivo.RutaCarpetaVista(codigoVista));
                    if (this.tablaDistribucionesHorariasIda != null)
                    {
                        for (int index = 0; index < this.tablaDistribucionesHorariasIda.Rows.Count; ++index)
                        {
                            // Compares against the sender's text, cast to TextBox, rather than
                            // txtDuracion directly, so the handler depends on being attached to a
                            // TextBox.
                            if (this.tablaDistribucionesHorariasIda.Rows[index]["duracion"].ToString().TrimEnd(new char[0]) == ((TextBox)sender).Text)
                            {
                                this.codigoDistribucionHoraria = int.Parse(this.tablaDistribucionesHorariasIda.Rows[index]["codigoDistribucionHorariaGenerada"].ToString());
                                isDhEncontrada = true;
                                break;
                            }
                        }
                        if (isDhEncontrada)
                        {
                            txtDuracion.BackColor = Color.Cyan;
                            // Errors while recomputing the times are swallowed here, so a bad
                            // departure or wait value leaves the time boxes unchanged without a
                            // message.
                            try
                            {
                                if (txtSale.Text != "  :")
                                {
                                    int duracionTotalViaje = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(this.codigoDistribucionHoraria), this.abreviaturaSectorComun);
                                    DateTime txtSaleValidada = Convert.ToDateTime(this.txtSale.Text);
                                    this.txtLlegada.Text = txtSaleValidada.AddMinutes(double.Parse(this.txtDuracion.Text)).ToString();
                                    this.txtSectorComun.Text = txtSaleValidada.AddMinutes(double.Parse(duracionTotalViaje.ToString())).ToString();
                                }
                                if (this.chkRegreso.Checked)
                                {
                                    TimeSpan espera;
                                    if (this.txtEspera.Text.Trim() == "")
                                    {
                                        this.txtEspera.Text = "0";
                                        espera = new TimeSpan(0, 0, 0);
                                    }
                                    else
                                        espera = new TimeSpan(0, int.Parse(this.txtEspera.Text), 0);
                                    TimeSpan duracionTotal = new TimeSpan(0, int.Parse(this.txtDuracion.Text), 0);
                                    if (this.txtSale.Text != "  :")
                                        this.txtSalidaReg.Text = Convert.ToDateTime(this.txtSale.Text).Add(duracionTotal).Add(espera).ToString();
                                }
                            }
                            catch
                            {
                            }
                            btnCrearMV.Focus();
                        }
                        else
                            txtDuracion.BackColor = Color.LightSalmon;
                    }
                    // This runs after the branch above whenever the duration is non-empty, so
                    // focus ends on cboServicios even when btnCrearMV was focused a moment
                    // earlier.
                    cboServicios.Focus();
                }
            }
            catch
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 44", MessageBoxButtons.OK);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Works backwards from a typed common-sector time. Departure = common-sector time minus
        /// the SumarMinutos offset, and arrival = that departure plus the duration. For example,
        /// 09:00 with an offset of 20 and a duration of 45 gives departure 08:40 and arrival 09:25.
        /// The distribution code always comes from the first row of the outbound table.
        /// </summary>
        private void txtSectorComun_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                // Both a common-sector time and a duration are needed; without either, nothing is
                // recomputed and only the focus moves.
                if (txtSectorComun.Text != "  :" && txtDuracion.Text.TrimEnd(new char[0]) != "")
                {
                    this.tablaDistribucionesHorariasIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(Convert.ToInt32(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), Convert.ToInt32(((DataRowView) cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())), Archivo.RutaCarpetaVista(codigoVista));
                    codigoDistribucionHoraria = int.Parse(tablaDistribucionesHorariasIda.Rows[0]["codigoDistribucionHorariaGenerada"].ToString());
                    int duracionTotalViaje = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(this.codigoDistribucionHoraria), this.abreviaturaSectorComun);
                    DateTime txtSectorComunValidada = Convert.ToDateTime(txtSectorComun.Text);
                    TimeSpan duracionViaje = new TimeSpan(0, int.Parse(txtDuracion.Text), 0);
                    // Round-tripping the int through a string and int.Parse yields the same minute
                    // count as duracionTotalViaje.
                    TimeSpan duracionTotalViajeTs = new TimeSpan(0, int.Parse(duracionTotalViaje.ToString()), 0);
                    this.txtSale.Text = txtSectorComunValidada.Subtract(duracionTotalViajeTs).ToString();
                    this.txtLlegada.Text = txtSectorComunValidada.Subtract(duracionTotalViajeTs).Add(duracionViaje).ToString();
                    if (this.chkRegreso.Checked)
                    {
                        TimeSpan espera;
                        // The text "0" or an empty box is taken as no wait.
                        if (this.txtEspera.Text == "0" || this.txtEspera.Text.Trim() == "")
                            espera = new TimeSpan(0, 0, 0);
                        else
                            espera = new TimeSpan(0, int.Parse(this.txtEspera.Text), 0);
                        TimeSpan duracionTotal = new TimeSpan(0, int.Parse(this.txtDuracion.Text), 0);
                        // The return departure is rebuilt from the departure just derived, so it
                        // moves together with the common-sector time.
                        this.txtSalidaReg.Text = Convert.ToDateTime(this.txtSale.Text).Add(duracionTotal).Add(espera).ToString();
                    }
                }
                cboTipoDeDistribucionHorariaVista.Focus();
            }
            catch
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 45", MessageBoxButtons.OK);
            }
            finally
            {
            }
        }
        /// <summary>
        /// Same key filter as the duration box: digits, control and separator characters pass, and
        /// everything else is swallowed.
        /// </summary>
        private void txtSalidaReg_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsDigit(e.KeyChar))
                e.Handled = false;
            else if (char.IsControl(e.KeyChar))
                e.Handled = false;
            else if (char.IsSeparator(e.KeyChar))
                e.Handled = false;
            else
                e.Handled = true;
        }

        /// <summary>
        /// Handles a typed return departure. The wait is derived as return departure minus outbound
        /// arrival, e.g. arrival 09:15 and return 09:30 give 15 minutes. A return distribution is
        /// then looked up for that time, and the return duration falls back the same way as in
        /// txtSale_Validating. Every exception is swallowed silently by the empty catch.
        /// </summary>
        private void txtSalidaReg_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                // This handler compares against the literal "  /  /       :", a different literal
                // from the "  :" used for the outbound boxes.
                if (txtSalidaReg.Text != "  /  /       :")
                {
                    EnumerableRowCollection<DataRow> filasDh;

                    int espera = 0;
                    if (chkRegreso.Checked)
                    {
                        if (txtEspera.Text.Trim() == "")
                        {
                        }
                        else
                            espera = int.Parse(txtEspera.Text);
                        // Without an outbound arrival no wait can be derived, so the typed return
                        // departure is cleared instead.
                        if (txtLlegada.Text != "  /  /       :")
                        {
                            TimeSpan duracionTotal = new TimeSpan(0, int.Parse(txtDuracion.Text), 0);
                            // The wait is recomputed only when the return departure is later than
                            // the outbound departure; otherwise a message is shown and the lookup
                            // below still runs with the rejected time.
                            if (Convert.ToDateTime(txtSalidaReg.Text) > Convert.ToDateTime(txtSale.Text))
                                txtEspera.Text = (Convert.ToDateTime(txtSalidaReg.Text) - Convert.ToDateTime(txtLlegada.Text)).TotalMinutes.ToString();
                            else
                            {
                                MessageBox.Show("La salida del regreso debe ser mayor a la salida de la ida.");
                            }
                            DataTable consultaTablaDistribucionesHorarias = new DataTable();
                            // Here the lookup passes lowercase "v", unlike the "V" used in
                            // txtSale_Validating.
                            consultaTablaDistribucionesHorarias = RecuperarDistribucionHorariaPorBanderaYHoraDeSalida(txtSalidaReg.Text, Convert.ToInt32(cboBanderaPorVistaRegreso.SelectedValue), "v");
                            if (consultaTablaDistribucionesHorarias.Rows.Count != 0)
                            {
                                cboTipoDeDistribucionHorariaVistaRegreso.Text = consultaTablaDistribucionesHorarias.Rows[0]["descripcionTipoDistribucionHoraria"].ToString();
                                txtDurRegreso.Text = consultaTablaDistribucionesHorarias.Rows[0]["duracion"].ToString();
                                txtDurRegreso.BackColor = Color.Cyan;
                                // Field<string> requires the duration column to hold strings. The
                                // match is exact and untrimmed, and when no row matches,
                                // codigoDistribucionHorariaRegreso keeps its earlier value.
                                filasDh = tablaDistribucionesHorariasRegreso.AsEnumerable().Where(dh => dh.Field<string>("duracion") == txtDurRegreso.Text);
                                var filaDh = filasDh.FirstOrDefault();
                                if (filaDh != null)
                                {
                                    codigoDistribucionHorariaRegreso = Convert.ToInt32(filaDh.Field<string>("codigoDistribucionHorariaGenerada"));
                                }
                            }
                            else if (recuperarParametros(this.duracionAutomatica))
                            {
                                int duracion;
                                if (ultimaDuracionBanderaRegreso.TryGetValue(int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString()), out duracion))
                                {
                                    txtDurRegreso.Text = duracion.ToString();
                                    txtDurRegreso.BackColor = Color.Cyan;
                                }
                            }
                            else if (tablaDistribucionesHorariasRegreso.Rows.Count != 0)
                            {
                                txtDurRegreso.Text = tablaDistribucionesHorariasRegreso.Rows[0]["duracion"].ToString();
                                txtDurRegreso.BackColor = Color.Cyan;
                            }
                            else
                            {
                                txtDurRegreso.Text = "";
                                txtDurRegreso.BackColor = Color.LightSalmon;
                            }
                            this.completarCamposRegreso();
                            txtEspera.Focus();
                        }
                        else
                            txtSalidaReg.Text = "";
                    }
                }
                else
                {
                    if (txtIdentificador.Text != "" && txtSale.Text.TrimEnd(new char[0]).TrimEnd(new char[0]) != ":" && (txtSectorComun.Text.TrimEnd(new char[0]).TrimStart(new char[0]) != ":" && txtLlegada.Text.TrimEnd(new char[0]).TrimStart(new char[0]) != ":") && txtDuracion.Text != "")
                    txtEspera.Focus();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Key filter for the return duration box, identical to the other numeric boxes.
        /// </summary>
        private void txtDurRegreso_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsDigit(e.KeyChar))
                e.Handled = false;
            else if (char.IsControl(e.KeyChar))
                e.Handled = false;
            else if (char.IsSeparator(e.KeyChar))
                e.Handled = false;
            else
                e.Handled = true;
        }

        /// <summary>
        /// Checks the return duration against the return table. The first row whose right-trimmed
        /// duration matches supplies codigoDistribucionHorariaRegreso and colours the box Cyan, and
        /// the return departure is reset to arrival plus wait. A missing table, an empty table or
        /// no match colours it LightSalmon. Focus then goes to txtIdentificador when
        /// isSaleDeBandera is set, otherwise to btnCrearMV unless inicio is set.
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
                                if (tablaDistribucionesHorariasRegreso.Rows[i]["duracion"].ToString().TrimEnd(new char[0]) == txtDurRegreso.Text)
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
                                    // A wait of "0" or blank counts as zero minutes, so the return
                                    // departure becomes arrival + wait, e.g. 09:15 + 10 = 09:25.
                                    var duracion = (txtEspera.Text.TrimEnd(new char[0]) == "0" || txtEspera.Text.Trim()=="") ? 0 : int.Parse(txtEspera.Text);
                                    // Parsing the formatted result back and formatting it again
                                    // leaves the same DateTime written in DateTime.ToString's
                                    // format.
                                    txtSalidaReg.Text = DateTime.Parse(DateTime.Parse(txtLlegada.Text).AddMinutes(duracion).ToString()).ToString();
                                }
                                txtDurRegreso.BackColor = Color.Cyan;
                            }
                            else
                                txtDurRegreso.BackColor = Color.LightSalmon;
                        }
                        else
                            txtDurRegreso.BackColor = Color.LightSalmon;
                    }
                    else
                        txtDurRegreso.BackColor = Color.LightSalmon;
                }
                if (isSaleDeBandera)
                    txtIdentificador.Focus();
                else if (!inicio)
                    btnCrearMV.Focus();
            }
            catch
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 46", MessageBoxButtons.OK);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Key filter for the wait box, identical to the other numeric boxes.
        /// </summary>
        private void txtEspera_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsDigit(e.KeyChar))
                e.Handled = false;
            else if (char.IsControl(e.KeyChar))
                e.Handled = false;
            else if (char.IsSeparator(e.KeyChar))
                e.Handled = false;
            else
                e.Handled = true;
        }

        /// <summary>
        /// Rebuilds the return departure as outbound departure + outbound duration + wait, with a
        /// blank wait counted as zero. It reloads the return table and takes its first row's code.
        /// It then hands over to txtSalidaReg_Validating, which derives the wait back from the new
        /// return departure and looks up the return distribution. An empty or non-numeric
        /// txtDuracion makes Int32.Parse throw, and the empty catch then leaves every box
        /// unchanged.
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
                        espera = new TimeSpan(0, Int32.Parse(txtEspera.Text), 0);
                    TimeSpan duracionTotal = new TimeSpan(0, Int32.Parse(txtDuracion.Text), 0);
                    // When the outbound departure compares equal to the literal "  /  /       :",
                    // no return time can be computed and the wait is cleared.
                    if (txtSale.Text != "  /  /       :")
                    {
                        txtSalidaReg.Text = Convert.ToDateTime(txtSale.Text).Add(duracionTotal).Add(espera).ToString();
                        this.tablaDistribucionesHorariasRegreso = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(Convert.ToInt32(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()), Convert.ToInt32(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())), Archivo.RutaCarpetaVista(codigoVista));
                        if (tablaDistribucionesHorariasRegreso.Rows.Count != 0)
                            codigoDistribucionHorariaRegreso = int.Parse(tablaDistribucionesHorariasRegreso.Rows[0]["codigoDistribucionHorariaGenerada"].ToString());
                    }
                    else
                        txtEspera.Text = "";
                    this.txtSalidaReg_Validating(sender, e);
                    btnCrearMV.Focus();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Processes this view's queued XML files. The grid first scrolls back to its top row, and
        /// the folder is created if absent so GetFiles does not fail. Files named "vista" +
        /// codigoVista + "-Vencido-*.xml" are loaded one at a time. A file is sent on only when its
        /// first Estado element, lower-cased and right-trimmed, reads "pendiente" or "eliminar".
        /// </summary>
        private void ChequeaMediasVueltasADespachar()
        {
            if (dgvMediasVueltasDespachadas.RowCount > 0)
                dgvMediasVueltasDespachadas.FirstDisplayedScrollingRowIndex = 0;

            string[] files;
            string rutaC = @"C:/local";
            if (!Directory.Exists(rutaC))
            {
                Directory.CreateDirectory(rutaC);
            }
            files = System.IO.Directory.GetFiles(rutaC, "vista" + codigoVista.ToString() + "-Vencido-*.xml");
            // Cleared before every scan.
            hayDespachadasNuevas = false;
            if (files.Length > 0)
            {
                foreach (string fichero in files)
                {
                    System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
                    try
                    {
                        xmlDocument.Load(Path.GetFullPath(fichero));
                        // A missing Estado or codigoMediaVueltaADespacharIda element makes Item(0)
                        // return null and throw, which lands in the catch below.
                        if ((xmlDocument.GetElementsByTagName("Estado").Item(0).InnerText.ToString().ToLower().TrimEnd(new char[0]) == "pendiente") || (xmlDocument.GetElementsByTagName("Estado").Item(0).InnerText.ToString().ToLower().TrimEnd(new char[0]) == "eliminar"))
                        {
                            int codigoMediaVueltaADespacharIda = int.Parse(xmlDocument.GetElementsByTagName("codigoMediaVueltaADespacharIda").Item(0).InnerText.ToString());
                            // Keeps the characters of the full path from index 9 up to, but not
                            // including, the last four, and passes them on as the despachador
                            // argument.
                            var despachador = fichero.Substring(9, fichero.Length - 13);

                            despacharEnServidorPendientes(fichero, despachador, codigoMediaVueltaADespacharIda);
                        }
                    }
                    catch
                    {
                        if (File.GetCreationTime(fichero) < DateTime.Now.AddHours(-3))
                            moverArchivoError(fichero);
                    }
                }
            }
        }

        /// <summary>
        /// Each tick scans the queue and calls FlushMemory. Remoting, server, invocation and web
        /// exceptions show a message and call conexion3g.conecta(). Any other exception shows
        /// "Error 52" without reconnecting.
        /// </summary>
        private void timerADespachar_Tick(object sender, EventArgs e)
        {
            try
            {
                // The timer is stopped for the whole scan and restarted in the finally block, so a
                // slow scan or an open message box cannot trigger an overlapping tick.
                timerADespachar.Stop();
                ChequeaMediasVueltasADespachar();
                FlushMemory();
            }
            catch (System.Runtime.Remoting.RemotingTimeoutException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 47", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 48", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.ServerException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error 49", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Reflection.TargetInvocationException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 50", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Net.WebException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 51", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 52", MessageBoxButtons.OK);
            }
            finally
            {
                timerADespachar.Start();
            }
        }

        /// <summary>
        /// Reloads the dispatched grid with the timer stopped. There is no try/finally here, so the
        /// restart happens only if CargarGrillaMVDespachadas returns normally.
        /// </summary>
        private void timerDespachadas_Tick(object sender, EventArgs e)
        {
            timerDespachadas.Stop();

            CargarGrillaMVDespachadas();

            timerDespachadas.Start();

            FlushMemory();
        }
    }
}
