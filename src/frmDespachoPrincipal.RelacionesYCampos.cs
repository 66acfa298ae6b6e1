/*
 * Remembers choices per combo selection in dictionaries, checks that the dispatch form is
 * complete, and handles input events that fill trip durations and times. The save methods
 * (CargarUltimaDuracionBanderaRegreso, cargarDatosRelacionBanderas,
 * cargarDatosRelacionCocheServicio) replace one entry keyed by the current selection, and the
 * buscar methods and the timetable-type handlers read those entries back into the controls. The
 * two cboTipoDeDistribucionHoraria handlers query ctrlDespachoDinamicoGIT for durations and time
 * ranges. A confirmed duration has its box painted Cyan, which validarCamposCompletos requires; a
 * failed lookup clears the box and paints it LightSalmon. chkRegreso turns the Regreso controls on
 * or off, and validarCamposCompletos checks them only while it is ticked. Remote and network
 * errors caught by type show a resource message and call conexion3g.conecta().
 */
using System;
using System.Collections.Generic;
using System.Data;

using System.Drawing;
using Windows = System.Windows.Forms;
using System.Security.Cryptography;
using BibliotecaDespacho;

namespace Despacho{
    public partial class frmDespachoPrincipal : Windows.Form{

        /// <summary>
        /// Stores txtDurRegreso as a whole number under the SelectedValue of
        /// cboBanderaPorVistaRegreso, so the Regreso timetable handler can offer it again for that
        /// selection. With value 12 and text "45" the map gets {12: 45}; a later "50" for 12 leaves
        /// {12: 50}. An empty or non-numeric duration, or a null SelectedValue, throws inside the
        /// try and is swallowed. The map then stays as it was, unless the old entry had already
        /// been removed.
        /// </summary>
        private void CargarUltimaDuracionBanderaRegreso(){

            try
            {
                if (!ultimaDuracionBanderaRegreso.ContainsKey(int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString())))
                {
                    // Add throws on a key that already exists, so an existing key goes through the
                    // Remove-then-Add branch instead.
                    ultimaDuracionBanderaRegreso.Add(int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString()), int.Parse(txtDurRegreso.Text.ToString()));
                }
                else
                {
                    // If txtDurRegreso does not parse on the next line, the entry removed here is
                    // not put back, so that selection ends with no stored duration.
                    ultimaDuracionBanderaRegreso.Remove(int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString()));
                    ultimaDuracionBanderaRegreso.Add(int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString()), int.Parse(txtDurRegreso.Text.ToString()));
                }
            }
            catch { }

        }

        /// <summary>
        /// Pairs the displayed text of cboBanderaPorVista with the displayed text of
        /// cboBanderaPorVistaRegreso, one entry per text, replacing any earlier pairing;
        /// buscarDatosRelacionBanderas reads it back. Keys are the visible texts, not codes, so two
        /// items with the same text share one entry, and an empty text is stored like any other.
        /// </summary>
        private void cargarDatosRelacionBanderas(){
            
            try
            {
                if (!relacionBanderaIdaVuelta.ContainsKey(cboBanderaPorVista.Text))
                {
                    relacionBanderaIdaVuelta.Add(cboBanderaPorVista.Text, cboBanderaPorVistaRegreso.Text);
                }
                else
                {
                    relacionBanderaIdaVuelta.Remove(cboBanderaPorVista.Text);
                    relacionBanderaIdaVuelta.Add(cboBanderaPorVista.Text, cboBanderaPorVistaRegreso.Text);
                }
            }
            catch { }
        }

        /// <summary>
        /// Restores the cboBanderaPorVistaRegreso text paired with the current cboBanderaPorVista
        /// text; with no stored pairing the Regreso combo is left untouched. Example: after saving
        /// "A" with "B", showing "A" again sets the Regreso combo text to "B".
        /// </summary>
        private void buscarDatosRelacionBanderas(){
            string valorRelacion = "";

            if (relacionBanderaIdaVuelta.TryGetValue(cboBanderaPorVista.Text, out valorRelacion))
            {
                cboBanderaPorVistaRegreso.Text = valorRelacion;
            }
        }

        /// <summary>
        /// Keeps one cboServicios text per numeric code from cboChofer.SelectedValue, replacing an
        /// earlier one; buscarDatosRelacionCocheServicio reads it back. A null or non-numeric
        /// SelectedValue throws inside the try and nothing is stored.
        /// </summary>
        private void cargarDatosRelacionCocheServicio(){
            try
            {
                if (!relacionChoferServicio.ContainsKey(int.Parse(cboChofer.SelectedValue.ToString())))
                {
                    relacionChoferServicio.Add(int.Parse(cboChofer.SelectedValue.ToString()), cboServicios.Text);
                }
                else
                {
                    relacionChoferServicio.Remove(int.Parse(cboChofer.SelectedValue.ToString()));
                    relacionChoferServicio.Add(int.Parse(cboChofer.SelectedValue.ToString()), cboServicios.Text);
                }
            }
            catch { }
        }

        /// <summary>
        /// Unlike the save side, this lookup cannot throw on a missing selection: a null
        /// SelectedValue becomes "", TryParse fails, and cboServicios stays as it is. The Count
        /// test only skips the work when nothing has been stored yet.
        /// </summary>
        private void buscarDatosRelacionCocheServicio(){
            string vServicio = "";
            if (relacionChoferServicio.Count > 0)
            {
                int codigoChoferSeleccionado;
                if (int.TryParse((cboChofer.SelectedValue == null ? "" : cboChofer.SelectedValue.ToString()), out codigoChoferSeleccionado) && relacionChoferServicio.TryGetValue(codigoChoferSeleccionado, out vServicio))
                {
                    cboServicios.Text = vServicio;
                }
            }
        }

        /// <summary>
        /// Returns true only when every required field holds a value and txtDuracion is Cyan, the
        /// colour set when a duration was looked up or restored; a LightSalmon or plain white box
        /// fails even if it holds digits. "  :" is the text this code gives a cleared time box, so
        /// txtLlegada and txtSalidaReg count as empty when they show it.
        /// </summary>
        private bool validarCamposCompletos(){

            if (cboBanderaPorVista.Text.Trim() == "" || cboChofer.Text.Trim() == "" || txtSale.Text.Trim() == "" 
                || txtLlegada.Text == "  :" || cboServicios.Text.Trim() == "" || cboTipoDeDistribucionHorariaVista.Text.Trim() == "" 
                || txtSale.Text.Trim() == "" || txtDuracion.Text.Trim() == "" || cboChofer.Text.Trim() == "" || 
                txtDuracion.BackColor.Name != Color.Cyan.Name.ToString() || txtIdentificador.Text.TrimEnd() == ""){
                return false;
            }

            // While btnEditarHorariosChofer shows its save caption, in either language, and the
            // horarioChofer parameter is on, the form counts as incomplete, so no dispatch passes
            // until the button shows another caption.
            if ((btnEditarHorariosChofer.Text == "Guardar" || btnEditarHorariosChofer.Text=="Save") && recuperarParametros(horarioChofer)){
                return false;
            }

            
            // The Regreso fields are required only when chkRegreso is ticked; when it is unticked,
            // chkRegreso_CheckedChanged has already emptied and disabled them.
            if (chkRegreso.Checked){

                if (cboBanderaPorVistaRegreso.Text.Trim() == "" || txtDurRegreso.Text.Trim() == "" || cboTipoDeDistribucionHorariaVistaRegreso.Text == "" 
                    || txtSalidaReg.Text == "  :" || txtEspera.Text.Trim() == "" || txtDurRegreso.BackColor.Name != Color.Cyan.Name.ToString()){

                    
                    return false;
                }
            }
            
            return true;
        }
        /// <summary>
        /// Ticking chkRegreso enables the Regreso controls with a white background. If the selected
        /// cboBanderaPorVistaRegreso row has a generated code above zero, it also pre-fills
        /// txtDurRegreso from the first duration row the server returns for that row and the
        /// selected Regreso timetable type. Unticking disables, empties and greys the same
        /// controls, and focus moves to the combo of the section still in use.
        /// </summary>
        private void chkRegreso_CheckedChanged(object sender, EventArgs e){
            try{
                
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

                // A null SelectedItem casts to null and fails on .Row, and a non-numeric code
                // fails in int.Parse; both land in the catch-all, which shows
                // mensajeErrorAplicacion without reconnecting.
                if(int.Parse(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()) > 0)
                {

                    tablaDistribucionesHorariasRegreso = ctrlDespachoDinamicoGIT.RecuperarDuracionDistribucionesHorariasPorBanderaYTipoDistribucionHorariaGeneradas(
                    Convert.ToInt32(codigoGrupo),
                    int.Parse(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString())
                    , int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()));
                    // Only the first row is used. With no rows, txtDurRegreso keeps its text and
                    // stays white, so validarCamposCompletos rejects the form until another
                    // handler paints it Cyan.
                    if (tablaDistribucionesHorariasRegreso.Rows.Count != 0)
                    {
                        codigoDistribucionHorariaRegreso = int.Parse(tablaDistribucionesHorariasRegreso.Rows[0]["codigoDistribucionHorariaGenerada"].ToString());
                        txtDurRegreso.Text = tablaDistribucionesHorariasRegreso.Rows[0]["duracion"].ToString();
                        txtDurRegreso.BackColor = Color.Cyan;
                        // Runs the cboBanderaPorVistaRegreso selection handler directly with this
                        // handler's sender and arguments, after txtDurRegreso and
                        // codigoDistribucionHorariaRegreso are set.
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
            catch (System.Runtime.Remoting.RemotingTimeoutException ext)
            {
                // RemotingTimeoutException is caught before RemotingException, which it derives
                // from, because C# rejects a catch that follows a more general one. Timeouts,
                // remoting and network errors show mensaje3G, server errors show mensajeServidor
                // and invocation errors show mensajeErrorAplicacion, each followed by
                // conexion3g.conecta(). Any other exception only shows mensajeErrorAplicacion.
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", Windows.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.RemotingException re)
            {
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", Windows.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.ServerException se)
            {
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error", Windows.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Reflection.TargetInvocationException te)
            {
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", Windows.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Net.WebException we)
            {
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", Windows.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch
            {
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", Windows.MessageBoxButtons.OK);
            }
            finally
            {

            }

        }

        /// <summary>
        /// Lets through digits, control characters such as Backspace, and separator characters such
        /// as the space; any other key is dropped by setting Handled. Example: '7' and Backspace
        /// reach the box, while 'a', '-' and ':' do not.
        /// </summary>
        private void txtIdentificador_KeyPress(object sender, Windows.KeyPressEventArgs e)
        {
            //Solo recibe numeros
            if (Char.IsDigit(e.KeyChar))
            {
                //Es decimal
                e.Handled = false;
            }
            else
            {
                //Los controles como retroceso
                if (Char.IsControl(e.KeyChar))
                {
                    //Permite escribir 
                    e.Handled = false;
                }
                else
                {
                    //El resto de teclas pulsadas se desactivan
                    if (Char.IsSeparator(e.KeyChar))
                    {
                        e.Handled = false;
                    }
                    else{

                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Runs when txtIdentificador loses focus. When the completarSalida parameter is on, it
        /// first puts a departure time in txtSale. It then keeps txtIdentificador only if the text
        /// matches a vehicle with assigned equipment for codigoGrupo and codigoEmpresa, and clears
        /// it otherwise. e.Cancel is never set, so focus always leaves the box, even when its text
        /// is cleared.
        /// </summary>
        private void txtIdentificador_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                    DateTime? vSegundosVisual = null;
                    DateTime vFechaActual = new DateTime();
                    #region recuperar hora salida inicialiciacion checkbox
            DataTable vInicioRegreso = new DataTable(); 
                    // This branch, taken only while inicioAplicacion is set, and the else-if below
                    // both write a time into txtSale when completarSalida is on; with the
                    // parameter off, txtSale is left alone.
                    if (recuperarParametros(completarSalida) && inicioAplicacion)
                { 
                   try {
                        int maximaFrecuencia = 0;
                        int frecuenciaActual = 0;
                        
                        vInicioRegreso = new DataTable();
                        for (int i = 0; i < vInicioRegreso.Rows.Count; i++)
                        {
                            if (vInicioRegreso.Rows[i]["frecuenciaMaxima"].ToString() != "")
                            {
                                frecuenciaActual = int.Parse(vInicioRegreso.Rows[i]["frecuenciaMaxima"].ToString());
                            }
                            else
                            {
                                frecuenciaActual = 0;
                            }
                            
                            if (frecuenciaActual > maximaFrecuencia)
                            {
                                maximaFrecuencia = frecuenciaActual;
                            }
                        }

                        if (vSegundosVisual.HasValue)
                        {
                            txtSale.Text = vSegundosVisual.ToString().Substring(11, 5);
                        }
                        else
                        {
                            try
                            {
                                //recuperamos la hora
                                vFechaActual = DateTime.Now;

                                    // Only HH:mm goes into txtSale, in 24-hour form, whatever
                                    // the culture's date format.
                                    txtSale.Text = vFechaActual.ToString("HH':'mm");
                                
                            }

                            catch
                            {

                            }
                        } 

                   }

                   catch 
                   {

                   }
                }

                    else if (recuperarParametros(completarSalida))
                    {
                     // The quoted colon in "HH':'mm" is copied literally, whereas a bare ':' in a
                     // custom format is replaced by the culture's time separator; 9:05 in the
                     // morning becomes "09:05".
                     vFechaActual = DateTime.Now;

                        txtSale.Text = vFechaActual.ToString("HH':'mm");
                       

                    }

                #endregion
                // A blank or whitespace-only identifier is set to "" without a server call.
                if (txtIdentificador.Text.TrimEnd() != "")
                {
                    bool existe = false;
                    // The whole vehicle list is fetched on every validation and scanned to the
                    // end. The comparison uses the untrimmed text, so "12 " does not match "12"
                    // and is cleared.
                    DataTable equiposAsignados = ctrlDespachoDinamicoGIT.RecuperarVehiculosActivosConEquiposAsignadosPorEmpresa(Convert.ToInt32(codigoGrupo), codigoEmpresa);
                        for (int i = 0; i < equiposAsignados.Rows.Count; i++)
                        {
                            if (equiposAsignados.Rows[i]["identificador"].ToString() == txtIdentificador.Text)
                            {
                                existe = true;
                            }
                        }
                    if(existe == false)
                    {
                        // A cleared identifier makes validarCamposCompletos return false, so the
                        // dispatch cannot pass until a listed identifier is entered.
                        txtIdentificador.Text = "";
                    }
                }
                else
                {
                    txtIdentificador.Text = "";
                }
                
            }
			catch (System.Runtime.Remoting.RemotingTimeoutException ext)
            {
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", Windows.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.RemotingException re)
            {
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", Windows.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.ServerException se)
            {
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error", Windows.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Reflection.TargetInvocationException te)
            {
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", Windows.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Net.WebException we)
            {
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", Windows.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch
            {
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", Windows.MessageBoxButtons.OK);
            }
            finally
            {

            }
        }

        /// <summary>
        /// Same filter as txtIdentificador_KeyPress, so '.' and ',' cannot be typed into the
        /// duration. A space can still be typed, and it makes the int.Parse and double.Parse calls
        /// that read this box throw into the handlers' catch blocks.
        /// </summary>
        private void txtDuracion_KeyPress(object sender, Windows.KeyPressEventArgs e)
        {
            //Solo recibe numeros
            if (Char.IsDigit(e.KeyChar))
            {
                //Es decimal
                e.Handled = false;
            }
            else
            {
                //Los controles como retroceso
                if (Char.IsControl(e.KeyChar))
                {
                    //Permite escribir 
                    e.Handled = false;
                }
                else
                {
                    //El resto de teclas pulsadas se desactivan
                    if (Char.IsSeparator(e.KeyChar))
                    {
                        e.Handled = false;
                    }
                    else{

                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Same filter; ':' is dropped, so the colon in txtSale never comes from the keyboard.
        /// </summary>
        private void txtSale_KeyPress(object sender, Windows.KeyPressEventArgs e)
        {
            //Solo recibe numeros
            if (Char.IsDigit(e.KeyChar))
            {
                //Es decimal
                e.Handled = false;
            }
            else
            {
                //Los controles como retroceso
                if (Char.IsControl(e.KeyChar))
                {
                    //Permite escribir 
                    e.Handled = false;
                }
                else
                {
                    //El resto de teclas pulsadas se desactivan
                    if (Char.IsSeparator(e.KeyChar))
                    {
                        e.Handled = false;
                    }
                    else{

                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Same filter for txtSalidaReg.
        /// </summary>
        private void txtSalidaReg_KeyPress(object sender, Windows.KeyPressEventArgs e)
        {
            //Solo recibe numeros
            if (Char.IsDigit(e.KeyChar))
            {
                //Es decimal
                e.Handled = false;
            }
            else
            {
                //Los controles como retroceso
                if (Char.IsControl(e.KeyChar))
                {
                    //Permite escribir 
                    e.Handled = false;
                }
                else
                {
                    //El resto de teclas pulsadas se desactivan
                    if (Char.IsSeparator(e.KeyChar))
                    {
                        e.Handled = false;
                    }
                    else{

                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Fills txtDuracion, txtLlegada and txtSectorComun when the timetable type for
        /// cboBanderaPorVista changes, and does nothing while primeraVez is set. The selected rows'
        /// codigoBanderaGenerada and codigoTipoDistribucionHorariaGenerada must both be above zero.
        /// If either is not, a message appears, both times go back to "  :", the duration is
        /// cleared and painted LightSalmon, and isGeneradaPuedeDespachar becomes false.
        /// </summary>
        private void cboTipoDeDistribucionHorariaVista_SelectedIndexChanged(object sender, EventArgs e){
            try
            {
            if (!primeraVez)
            {
                // Skips the moments when the combo shows or returns the bound DataRowView's type
                // name instead of real data, as WinForms does during binding. A null SelectedValue
                // throws here, outside the inner try, and the outer catch-all returns without a
                // message.
                if (cboTipoDeDistribucionHorariaVista.Text.Trim() != "" && cboTipoDeDistribucionHorariaVista.Text.Trim() != "System.Data.DataRowView" &&cboTipoDeDistribucionHorariaVista.SelectedValue.ToString() != "System.Data.DataRowView")
                {
                   // From here on, any exception, including remoting and network errors, is caught
                   // by the inner catch (Exception). That catch calls tVista.Abort() and shows
                   // mensajeErrorRecuperarDistribucion, so the outer typed catches and
                   // conexion3g.conecta() are not reached from this block.
                   try{
                       if (int.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()) > 0)
                       {
                           if (int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()) > 0)
                           {
                               tablaDistribucionesHorariasIda = ctrlDespachoDinamicoGIT.RecuperarDuracionDistribucionesHorariasPorBanderaYTipoDistribucionHorariaGeneradas
                               (Convert.ToInt32(codigoGrupo),
                               int.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()),
                               int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()));
                               // With rows, codigoDistribucionHoraria is taken from the first row
                               // whose trimmed duration equals the current txtDuracion text; with
                               // no match it keeps its earlier value. Example: rows 40 and 45 with
                               // text "45" pick the second row's code.
                               if (tablaDistribucionesHorariasIda.Rows.Count > 0)
                               {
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

                               // With a departure time, the range lookup by
                               // cboBanderaPorVista.SelectedValue and txtSale decides the type and
                               // duration. Its errors are handled here and end the handler,
                               // leaving the duration as set above.
                               if (txtSale.Text != "  :")
                               {
                                   DataTable tablaRecuperarCorrespondencia = new DataTable();
                                   try
                                   {
                                       tablaRecuperarCorrespondencia = ctrlDespachoDinamicoGIT.RecuperarRangoHorarioPorBanderaYHoraSalida(Convert.ToInt32(codigoGrupo), codigoVista, Convert.ToInt32(cboBanderaPorVista.SelectedValue), txtSale.Text);
                                   }
                                       catch(Exception ex)
                                   {
                                       tVista.Abort();
                                       Windows.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorRecuperarDistribucion, "Error", Windows.MessageBoxButtons.OK);
                                       return;
                                   }

                                   if (tablaRecuperarCorrespondencia.Rows.Count != 0)
                                   {
                                       // Setting Text can select another item in
                                       // cboTipoDeDistribucionHorariaVista and raise this handler
                                       // again with the new type.
                                       cboTipoDeDistribucionHorariaVista.Text = tablaRecuperarCorrespondencia.Rows[0]["descripcionTipoDistribucionHoraria"].ToString();
                                       txtDuracion.Text = tablaRecuperarCorrespondencia.Rows[0]["duracion"].ToString();
                                       txtDuracion.BackColor = Color.Cyan;

                                   }
                                   else
                                   {
                                       // Without a matching range, duracionAutomatica decides.
                                       // When it is on, the duration stored in
                                       // ultimaDuracionBanderaIda for this selection wins, then
                                       // the first row of the duration table. When it is off, or
                                       // when neither value exists, the box is cleared and painted
                                       // LightSalmon.
                                       if (recuperarParametros(duracionAutomatica))
                                       {
                                           int valorUltimoValorDeDuracionGuardado;

                                           if (ultimaDuracionBanderaIda.TryGetValue(int.Parse(cboBanderaPorVista.SelectedValue.ToString()), out valorUltimoValorDeDuracionGuardado))
                                           {
                                               txtDuracion.Text = valorUltimoValorDeDuracionGuardado.ToString();
                                               txtDuracion.BackColor = Color.Cyan;
                                           }
                                           else
                                           {
                                               if (tablaDistribucionesHorariasIda.Rows.Count != 0)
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
                                       }
                                       else
                                       {
                                           txtDuracion.Text = "";
                                           txtDuracion.BackColor = Color.LightSalmon;
                                       }
                                   }
                               }
                                   else
                                   {
                                       
                                       // Without a departure the order differs: a stored duration
                                       // in ultimaDuracionBanderaIda is used even when
                                       // duracionAutomatica is off. Otherwise, with the parameter
                                       // on, the first duration row is used, and with no rows
                                       // txtDuracion keeps whatever it held.
                                       int valorUltimoValorDeDuracionGuardado;
                                       if (ultimaDuracionBanderaIda.TryGetValue(int.Parse(cboBanderaPorVista.SelectedValue.ToString()), out valorUltimoValorDeDuracionGuardado))
                                       {
                                           txtDuracion.Text = valorUltimoValorDeDuracionGuardado.ToString();
                                           txtDuracion.BackColor = Color.Cyan;
                                       }
                                       else{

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
                                               txtDuracion.Text = "";
                                               txtDuracion.BackColor = Color.LightSalmon;
                                           }
                                       }
                                   }
                                   // Times are computed only when both a departure and a duration
                                   // exist. A non-numeric txtDuracion makes int.Parse throw into
                                   // the inner catch.
                                   if (txtSale.Text != "  :" && txtDuracion.Text.Trim() != "")
                                   {
                                       int duracionEntreSectorComunYSalida;
                                       // The server supplies a minute count for codigoSectorComun
                                       // from the selected codes and the duration, and it is added
                                       // to the departure the same way as the duration.
                                       duracionEntreSectorComunYSalida = ctrlDespachoDinamicoGIT.CalcularMinutosEntreSectorComunYSalida(Convert.ToInt32(codigoGrupo), int.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString())
                                                                            , int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())
                                                                            , int.Parse(txtDuracion.Text), codigoSectorComun);


                                       TimeSpan result;
                                       result = new TimeSpan();

                                       result = TimeSpan.Parse(txtSale.Text);

                                       // Parsing the departure as a TimeSpan and then as a
                                       // DateTime gives today's date at that time, so for example
                                       // 14:05 plus 50 minutes shows 14:55:00. A trip that crosses
                                       // midnight wraps round, so 23:40 plus 30 shows 00:10:00.
                                       // The time is formatted directly as HH:mm:ss, whatever
                                       // the culture's date format.
                                       txtLlegada.Text = (DateTime.Parse(result.ToString()).AddMinutes(double.Parse(txtDuracion.Text.ToString())))
                                                                                            .ToString("HH:mm:ss");


                                       // Example: a departure of 14:05 with 20 minutes from the
                                       // server shows 14:25:00; like txtLlegada, it wraps past
                                       // midnight.
                                       txtSectorComun.Text = (DateTime.Parse(result.ToString()).AddMinutes(double.Parse(duracionEntreSectorComunYSalida.ToString())))
                                                                                            .ToString("HH:mm:ss");

                                       txtDuracion.BackColor = Color.Cyan;
                                   }

                                    // This is set even when the duration was cleared above, so
                                    // isGeneradaPuedeDespachar reflects only that both codes are
                                    // generated; validarCamposCompletos still rejects a
                                    // LightSalmon duration.
                                    isGeneradaPuedeDespachar = true;
                           }
                           else {
                               Windows.MessageBox.Show("El tipo de distribución horaria seleccionado no está generado", "Atención", Windows.MessageBoxButtons.OK);
                               txtSectorComun.Text = "  :";
                               txtLlegada.Text = "  :";
                               txtDuracion.Text = "";
                               txtDuracion.BackColor = Color.LightSalmon;
                               isGeneradaPuedeDespachar = false;
                           }
                       }
                       else
                       {

                           Windows.MessageBox.Show("La bandera seleccionada no esta generada", "Atención", Windows.MessageBoxButtons.OK);
                           txtSectorComun.Text = "  :";
                           txtLlegada.Text = "  :";
                           txtDuracion.Text = "";
                           txtDuracion.BackColor = Color.LightSalmon;
                           isGeneradaPuedeDespachar = false;
                          
                       }
                   }
                   catch(Exception ex)
                   {
                       // Returning here leaves txtLlegada, txtSectorComun and
                       // isGeneradaPuedeDespachar as an earlier pass set them.
                       tVista.Abort();
                       Windows.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorRecuperarDistribucion, "Error", Windows.MessageBoxButtons.OK);
                       return;
                   }
                }
            }
            }
            catch (System.Runtime.Remoting.RemotingTimeoutException ext)
            {
                // Same message mapping as chkRegreso_CheckedChanged; these catches are reached
                // only by errors raised before the inner try.
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", Windows.MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Runtime.Remoting.RemotingException re)
            {
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", Windows.MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Runtime.Remoting.ServerException se)
            {
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error", Windows.MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Reflection.TargetInvocationException te)
            {
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", Windows.MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Net.WebException we)
            {
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", Windows.MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch
            {
                // Unlike the other handlers, the catch-all here returns silently, with no message.
                return;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Chooses txtDurRegreso when the Regreso timetable type changes, and skips everything
        /// while inicio is set. It has no inner try, so remoting and network errors from its server
        /// calls reach the typed catches and trigger conexion3g.conecta(). It neither computes
        /// arrival times nor sets codigoDistribucionHorariaRegreso.
        /// </summary>
        private void cboTipoDeDistribucionHorariaVistaRegreso_SelectedIndexChanged(object sender, EventArgs e){
            try
            {
            if (!inicio)
            {
                // Same binding guard as the other handler; here a null SelectedValue throws into
                // the catch-all, which shows mensajeErrorAplicacion.
                if (cboTipoDeDistribucionHorariaVistaRegreso.Text.Trim() != "" && cboTipoDeDistribucionHorariaVistaRegreso.Text.Trim() != "System.Data.DataRowView" && cboTipoDeDistribucionHorariaVistaRegreso.SelectedValue.ToString() != "System.Data.DataRowView")
                {
                    if (int.Parse(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()) > 0)
                    {
                        if (int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()) > 0)
                        {
                            tablaDistribucionesHorariasRegreso = ctrlDespachoDinamicoGIT.RecuperarDuracionDistribucionesHorariasPorBanderaYTipoDistribucionHorariaGeneradas(
                                Convert.ToInt32(codigoGrupo),
                                int.Parse(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()),
                                int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()));

                          

                            // With txtSalidaReg filled, a matching range decides the type and
                            // duration. Otherwise, with duracionAutomatica on, the value saved by
                            // CargarUltimaDuracionBanderaRegreso for this selection comes first,
                            // then the first duration row. If neither exists, or the parameter is
                            // off, the box is cleared and painted LightSalmon.
                            if (txtSalidaReg.Text != "  :")
                            {
                                DataTable tablaRecuperarCorrespondencia = ctrlDespachoDinamicoGIT.RecuperarRangoHorarioPorBanderaYHoraSalida(Convert.ToInt32(codigoGrupo), codigoVista, Convert.ToInt32(cboBanderaPorVistaRegreso.SelectedValue), txtSalidaReg.Text);
                                if (tablaRecuperarCorrespondencia.Rows.Count != 0)
                                {
                                    cboTipoDeDistribucionHorariaVistaRegreso.Text = tablaRecuperarCorrespondencia.Rows[0]["descripcionTipoDistribucionHoraria"].ToString();
                                    txtDurRegreso.Text = tablaRecuperarCorrespondencia.Rows[0]["duracion"].ToString();
                                    txtDurRegreso.BackColor = Color.Cyan;
                                }
                                else
                                {
                                    if (recuperarParametros(duracionAutomatica))
                                    {
                                        int valorUltimoValorDeDuracionGuardado;

                                        if (ultimaDuracionBanderaRegreso.TryGetValue(int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString()), out valorUltimoValorDeDuracionGuardado))
                                        {
                                            txtDurRegreso.Text = valorUltimoValorDeDuracionGuardado.ToString();
                                            txtDurRegreso.BackColor = Color.Cyan;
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
                                    else
                                    {
                                        txtDurRegreso.Text = "";
                                        txtDurRegreso.BackColor = Color.LightSalmon;
                                    }
                                }
                            }
                            else
                            {
                                // Without a departure in txtSalidaReg, the same fallback runs only
                                // when duracionAutomatica is on; with it off, txtDurRegreso is
                                // left as it was.
                                if (recuperarParametros(duracionAutomatica))
                                {
                                    int valorUltimoValorDeDuracionGuardado;
                                        
                                        if (ultimaDuracionBanderaRegreso.TryGetValue(int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString()), out valorUltimoValorDeDuracionGuardado))
                                        {
                                            txtDurRegreso.Text = valorUltimoValorDeDuracionGuardado.ToString() ;
                                            txtDurRegreso.BackColor = Color.Cyan;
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
                                
                            }
                        }//si no es generinado
                        else
                        {
                            Windows.MessageBox.Show("El tipo de distribución horaria seleccionado no está generado", "Atención", Windows.MessageBoxButtons.OK);
                            txtSectorComun.Text = "  :";
                            txtLlegada.Text = "  :";
                            txtDuracion.Text = "";
                            txtDuracion.BackColor = Color.LightSalmon;
                            isGeneradaPuedeDespachar = false;
                        }
                    }//si la bandera es generada
                    else
                    {
                        Windows.MessageBox.Show("El tipo de distribución horaria seleccionado no está generado", "Atención", Windows.MessageBoxButtons.OK);
                        txtSectorComun.Text = "  :";
                        txtLlegada.Text = "  :";
                        txtDuracion.Text = "";
                        txtDuracion.BackColor = Color.LightSalmon;
                        isGeneradaPuedeDespachar = false;
                    }
                }
                // Runs on every pass outside inicio, even when the type text was blank or a
                // message was shown.
                txtDurRegreso.Focus();
            }
            }
            catch (System.Runtime.Remoting.RemotingTimeoutException ext)
            {
                // Same message mapping and reconnect as chkRegreso_CheckedChanged, with the
                // catch-all showing mensajeErrorAplicacion.
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", Windows.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.RemotingException re)
            {
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", Windows.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.ServerException se)
            {
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error", Windows.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Reflection.TargetInvocationException te)
            {
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", Windows.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Net.WebException we)
            {
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", Windows.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch
            {
                Windows.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", Windows.MessageBoxButtons.OK);
            }
            finally
            {

            }
        }

    }
}
