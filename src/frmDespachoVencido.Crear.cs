/*
 * Creates a dispatched trip (media vuelta), with an optional return leg, from the form's fields.
 * btnCrearMV_Click works out the departure, arrival and common-sector times from the typed
 * departure and the minute durations. It checks them with ValidarSuperposicionMediavuelta, which
 * looks for the same driver or vehicle already busy in the dispatched grid, and with
 * DespachoValidoEnSectorComunGrillaDespachadas, which looks for another vehicle within one minute
 * of the same common-sector time. It then calls EscribirArchivoMediaVuelta, which saves the trip
 * as an XML file under C:/local and loads it into the grid. The form field nombreArchivo links
 * them: non-empty means the trip came from a local file, which skips the first overlap checks and
 * makes the writer delete that file, and the writer empties it on success.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using BibliotecaDespacho;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using Microsoft.Win32;
using System.Media;
using System.Speech.Synthesis;
using Despacho.Resources;
using Despacho.Properties;
using System.Data.SqlTypes;

namespace Despacho
{
    public partial class frmDespachoVencido : Form
    {

        private void btnCrearMV_Click(object sender, EventArgs e)
        {
            try
            {

                bool isValidacionMediaVuelta = true; // para evitar que acepte la flechilla residuo cuando no hay que validar
                bool isDespachar = true; //para evitar que despache cuando no debe
                // validarCamposCompletos runs before the empty wait box is set to "0" below, so an
                // empty txtEspera is judged as empty by that check.
                Boolean valido = validarCamposCompletos();

                //controles de ausencia
                if (txtEspera.Text == "")
                { txtEspera.Text = "0"; }

                if (valido && !ValidarFechaSalida())  //validad los campos y que la fecha de salida no sea mayor a la actual
                {
                    //Validar vehículo
                    bool validoVehiculo = ValidarExistenciaDeVehiculo(txtIdentificador.Text, ref codigoVehiculo);

                    DateTime horaMediaVuelta;
                    // fechaProgramada keeps only the date part of txtSale as text, and
                    // horaProgramada keeps its time of day. Every later time in this method is
                    // rebuilt from these two values plus minute counts.
                    string fechaProgramada = Convert.ToDateTime(txtSale.Text).ToShortDateString();
                    // A txtSale text that Convert.ToDateTime or TimeSpan.Parse cannot read throws
                    // here, and the outer catch shows Error 8.
                    TimeSpan horaProgramada = TimeSpan.Parse(Convert.ToDateTime(txtSale.Text).ToShortTimeString());

                    int intEspera;
                    if (txtEspera.Text.Trim() == "")
                    {
                        // An empty duration of return counts as zero minutes, so a trip without a
                        // return still gets a valid intDurRegreso.
                        intEspera = 0;
                    }
                    else
                    {
                        // int.Parse throws on non-numeric text such as "10m", and the outer catch
                        // turns that into Error 8.
                        intEspera = int.Parse(txtEspera.Text);
                    }

                    int intDurRegreso;
                    if (txtDurRegreso.Text.Trim() == "")
                    {
                        intDurRegreso = 0;
                    }
                    else
                    {
                        intDurRegreso = int.Parse(txtDurRegreso.Text);
                    }

                    DateTime fechaHoraMediaVuelta;
                    DateTime fechaHoraMediaVueltaRegreso;

                    // Example: departure 08:00, txtDuracion 50, intEspera 10 and intDurRegreso 45
                    // give 09:00 after the wait and 09:45 for fechaHoraMediaVuelta.
                    DateTime dtFechaHoraLlegada = Convert.ToDateTime(fechaProgramada);
                    dtFechaHoraLlegada = dtFechaHoraLlegada.Add(horaProgramada);
                    dtFechaHoraLlegada = dtFechaHoraLlegada.AddMinutes(int.Parse(txtDuracion.Text));
                    dtFechaHoraLlegada = dtFechaHoraLlegada.AddMinutes(intEspera);
                    fechaHoraMediaVuelta = dtFechaHoraLlegada.AddMinutes(intDurRegreso);
                    // The lookup reads the distribution file named by the selected banner code and
                    // distribution type code, and matches it on txtDuracion. A result of 0 means
                    // no distribution has that duration, so the user is told and the method stops
                    // before any check or write.
                    codigoDistribucionHoraria = RecuperarCodigoDistribucionHorariaPorCodigoBanderaVistaYCodigoTipoDistribucionHorariaVistaYDuracion(Archivo.NombreArchivoDistribucionHoraria(Convert.ToInt32(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), Convert.ToInt32(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())), Convert.ToInt32(txtDuracion.Text.ToString()));
                    if (codigoDistribucionHoraria == 0)
                    {
                        MessageBox.Show("Duración incorrecta", Resources.Resources.cartelAtencion, MessageBoxButtons.OK);
                        FlushMemory();
                        return;
                    }

                    // The return leg gets its own distribution lookup from the return banner,
                    // return type and txtDurRegreso. A zero result stops the whole creation,
                    // including the outward leg.
                    if (chkRegreso.Checked)
                    {
                        codigoDistribucionHorariaRegreso = RecuperarCodigoDistribucionHorariaPorCodigoBanderaVistaYCodigoTipoDistribucionHorariaVistaYDuracion(Archivo.NombreArchivoDistribucionHoraria(Convert.ToInt32(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()), Convert.ToInt32(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())), Convert.ToInt32(txtDurRegreso.Text.ToString()));
                        if (codigoDistribucionHorariaRegreso == 0)
                        {
                            MessageBox.Show("Duración de regreso incorrecta", Resources.Resources.cartelAtencion, MessageBoxButtons.OK);
                            FlushMemory();
                            return;
                        }
                    }

                    // SumarMinutos gives the minutes from departure to the common sector named by
                    // abreviaturaSectorComun, read from the detail file of the outward
                    // distribution.
                    int ajusteSectorComun = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHoraria), abreviaturaSectorComun);

                    DateTime fechaHoraPuntoDePasoComun;

                    dtFechaHoraLlegada = Convert.ToDateTime(fechaProgramada);
                    // fechaHoraSalida is the scheduled departure, date plus time of day, with no
                    // wait or duration added.
                    DateTime fechaHoraSalida = dtFechaHoraLlegada.Add(horaProgramada);

                    dtFechaHoraLlegada = DateTime.Parse(fechaProgramada);
                    dtFechaHoraLlegada = dtFechaHoraLlegada.Add(horaProgramada);

                    // Example: departure 08:00 with ajusteSectorComun 20 puts the common-sector
                    // passing time at 08:20. This value is later compared with the grid and
                    // written to the file.
                    fechaHoraPuntoDePasoComun = dtFechaHoraLlegada.AddMinutes(ajusteSectorComun);

                    DialogResult dialogResult = DialogResult.Abort;

                    // llega is departure plus txtDuracion only, without the wait. For 08:00 and 50
                    // minutes it is 08:50. For 23:30 and 50 minutes, hllega is 24:20, so adding it
                    // to the date gives 00:20 on the next day.
                    TimeSpan ts = new TimeSpan(0, int.Parse(txtDuracion.Text), 0);
                    TimeSpan hllega = horaProgramada.Add(ts);
                    DateTime llega = Convert.ToDateTime(fechaProgramada).Add(hllega);
                    DateTime sale = Convert.ToDateTime(fechaProgramada).Date;

                    DateTime dtSalida = new DateTime();

                    TimeSpan staSalida = horaProgramada;
                    TimeSpan horaIda = new TimeSpan(0, intEspera, 0);
                    TimeSpan horaRegreso = new TimeSpan(0, intDurRegreso, 0);
                    TimeSpan oneDay = new TimeSpan(24, 0, 0);


                    // Both return times stay at DateTime.MinValue unless a return branch below
                    // reads txtSalidaReg.
                    fechaHoraMediaVueltaRegreso = DateTime.MinValue; //fecha y hora Sector Común VUELTA
                    DateTime despachoFechaHoraRegreso = DateTime.MinValue;

                    bool isTodoEnOrden = false;

                    bool isSuperposicion = false;


                    //Validar si viene de Archivo local o no
                    if (nombreArchivo == "")
                    {
                        // Only trips typed on the form, with nombreArchivo empty, are checked
                        // here. The method returns true when no grid row clashes, so true lets the
                        // creation go on and false stops it with the message that a trip is still
                        // running.
                        isSuperposicion = ValidarSuperposicionMediavuelta(txtIdentificador.Text, Convert.ToInt32(cboChofer.SelectedValue), fechaHoraSalida, llega);

                        if (isSuperposicion == true)
                        {
                            isTodoEnOrden = true;
                            isValidacionMediaVuelta = true;
                        }
                        else
                        {
                            isTodoEnOrden = false;
                            isValidacionMediaVuelta = false;

                            MessageBox.Show(Resources.Resources.mensajeVueltaVigente, Resources.Resources.cartelAtencion, MessageBoxButtons.OK);
                            FlushMemory();
                            return;
                        }

                        //valida superposición de medias vueltas
                        if (chkRegreso.Checked & isValidacionMediaVuelta & isTodoEnOrden)
                        {
                            // The return leg is checked from txtSalidaReg for txtDurRegreso
                            // minutes. Example: a return leaving at 09:10 with 45 minutes is
                            // checked over 09:10 to 09:55, and its common sector is 09:10 plus the
                            // SumarMinutos result for abreviaturaSectorComunRegreso.
                            int ajusteSectorComunRegreso = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHorariaRegreso), abreviaturaSectorComunRegreso);

                            dtSalida = Convert.ToDateTime(txtSalidaReg.Text);

                            fechaHoraMediaVueltaRegreso = dtSalida.AddMinutes(ajusteSectorComunRegreso);

                            despachoFechaHoraRegreso = dtSalida.AddMinutes(int.Parse(txtDurRegreso.Text));
                            isSuperposicion = ValidarSuperposicionMediavuelta(txtIdentificador.Text, Convert.ToInt32(cboChofer.SelectedValue), dtSalida, despachoFechaHoraRegreso);

                            if (isSuperposicion == true)
                            {
                                isTodoEnOrden = true;
                                isValidacionMediaVuelta = true;
                            }
                            else
                            {
                                isTodoEnOrden = false;
                                isValidacionMediaVuelta = false;

                                MessageBox.Show(Resources.Resources.mensajeVueltaVigente, Resources.Resources.cartelAtencion, MessageBoxButtons.OK);
                                FlushMemory();
                                return;
                            }
                        }

                    }


                    bool isSectorComunValido = false;

                    // A trip typed on the form reaches this point only after passing both overlap
                    // checks above. A trip loaded from a local file skips them and enters here
                    // directly.
                    if (isTodoEnOrden || nombreArchivo != "")
                    {


                        string mensajeDespacho = "";

                        // VALIDO YA PORQUE LO PUEDO DESPACHAR DESDE FORMULARIO IW O FORMULARIO DESPACHO
                        if (codigoDistribucionHoraria != 0)
                        {

                            // With ckValidacionMediaVuelta checked, the outward overlap check runs
                            // again. For a trip from a local file, this is the first time it runs.
                            if (ckValidacionMediaVuelta.Checked == true)
                            {

                                //valida superposición de medias vueltas
                                isSuperposicion = ValidarSuperposicionMediavuelta(txtIdentificador.Text, Convert.ToInt32(cboChofer.SelectedValue), fechaHoraSalida, llega);

                                if (isSuperposicion == true)
                                {
                                    isTodoEnOrden = true;
                                    isValidacionMediaVuelta = true;
                                }
                                else
                                {
                                    isTodoEnOrden = false;
                                    isValidacionMediaVuelta = false;

                                    MessageBox.Show(Resources.Resources.mensajeVueltaVigente, Resources.Resources.cartelAtencion, MessageBoxButtons.OK);
                                    FlushMemory();
                                    return;
                                }

                                if (nombreArchivo == "")
                                {
                                    // The common-sector grid check only applies to typed trips. If
                                    // it fails, the user may still go on: the question defaults to
                                    // No, and answering No cancels the creation from here on.
                                    isSectorComunValido = DespachoValidoEnSectorComunGrillaDespachadas(fechaHoraPuntoDePasoComun, ref isPuedeDespacharIgualmente);
                                    if (!isSectorComunValido)
                                    {
                                        dialogResult = MessageBox.Show(Resources.Resources.mensajeRangoMediaVuelta.ToString(), Resources.Resources.cartelAtencion.ToString(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

                                        if (dialogResult == DialogResult.No)
                                        {
                                            isValidacionMediaVuelta = false;
                                            isTodoEnOrden = false;
                                        }
                                    }
                                }
                            }
                            if (isValidacionMediaVuelta)//si pasa la validacion de media vuelta empieza el despacho
                            {
                                //Carga de banderas
                                tablaBanderaIda = RecuperarBanderaPorCodigoBanderaVista(true, Convert.ToInt32(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()));
                                if (chkRegreso.Checked)
                                {
                                    tablaBanderaRegreso = RecuperarBanderaPorCodigoBanderaVista(false, Convert.ToInt32(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()));

                                }

                                if (ckValidacionMediaVuelta.Checked == true && chkRegreso.Checked)
                                {
                                    // The return common-sector check needs both checkboxes set.
                                    // txtSalidaReg is read again here, so this also covers trips
                                    // from a local file, where the earlier return block did not
                                    // run.
                                    int ajusteSectorComunRegreso = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHorariaRegreso), abreviaturaSectorComunRegreso);

                                    dtSalida = Convert.ToDateTime(txtSalidaReg.Text);

                                    fechaHoraMediaVueltaRegreso = dtSalida.AddMinutes(ajusteSectorComunRegreso);

                                    isSectorComunValido = DespachoValidoEnSectorComunGrillaDespachadas(fechaHoraMediaVueltaRegreso, ref isPuedeDespacharIgualmente);
                                    if (!isSectorComunValido)
                                    {
                                        dialogResult = MessageBox.Show(Resources.Resources.mensajeRangoMediaVuelta.ToString(), Resources.Resources.cartelAtencion.ToString(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

                                        if (dialogResult == DialogResult.No)
                                        {
                                            isValidacionMediaVuelta = false;
                                            isTodoEnOrden = false;
                                        }
                                    }
                                }

                                // mensajeDespacho stays empty in this method, so the test reduces
                                // to isValidacionMediaVuelta. The else branch below runs when the
                                // user answered No to the return common-sector question.
                                if ((((mensajeDespacho == "" && ckValidacionMediaVuelta.Checked == true) || ckValidacionMediaVuelta.Checked == false || chkRegreso.Checked == false) || chkRegreso.Checked == false) && isValidacionMediaVuelta)//todo listo inicio despacho
                                {
                                    // For a trip from a local file, the return times are worked
                                    // out here because the first validation block did not run for
                                    // it.
                                    if (nombreArchivo != "")
                                    {
                                        CargarUltimaDuracionBanderaIda();

                                        if (chkRegreso.Checked)
                                        {
                                            CargarUltimaDuracionBanderaRegreso();
                                            int ajusteSectorComunRegreso = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHorariaRegreso), abreviaturaSectorComunRegreso);

                                            dtSalida = Convert.ToDateTime(txtSalidaReg.Text);

                                            fechaHoraMediaVueltaRegreso = dtSalida.AddMinutes(ajusteSectorComunRegreso);

                                            despachoFechaHoraRegreso = dtSalida.AddMinutes(int.Parse(txtDurRegreso.Text));

                                            // Arguments are positional and must follow the
                                            // parameter order of EscribirArchivoMediaVuelta
                                            // exactly. A swap between two int or DateTime
                                            // arguments still compiles but writes values into the
                                            // wrong XML elements.
                                            EscribirArchivoMediaVuelta(0, int.Parse(cboChofer.SelectedValue.ToString()), codigoVehiculo, int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()), codigoDistribucionHoraria, int.Parse(txtDuracion.Text), "Creada", DateTime.Now, llega, fechaHoraSalida, cboServicios.Text, txtIdentificador.Text, codigoEmpresa, codigoDistribucionHorariaRegreso, int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()), int.Parse(txtDurRegreso.Text), despachoFechaHoraRegreso, dtSalida, codigoVista, codigoGrupo, tablaBanderaIda.Rows[0]["abreviaturaBandera"].ToString(), tablaBanderaRegreso.Rows[0]["abreviaturaBandera"].ToString(), int.Parse(cboServicios.SelectedValue.ToString()), cboTipoDeDistribucionHorariaVista.Text, cboTipoDeDistribucionHorariaVistaRegreso.Text, fechaHoraPuntoDePasoComun, fechaHoraMediaVueltaRegreso, int.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), int.Parse(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()), fechaHoraMediaVueltaRegreso, cboChofer.Text, descripcionLinea, descripcionHorario, cboTipoDeDistribucionHorariaVista.Text, cboTipoDeDistribucionHorariaVistaRegreso.Text, tablaBanderaIda.Rows[0]["color"].ToString(), tablaBanderaIda.Rows[0]["descripcionBandera"].ToString(), tablaBanderaRegreso.Rows[0]["descripcionBandera"].ToString(), 1, 2, fechaHoraPuntoDePasoComun);
                                        }
                                        else
                                        {
                                            // For the outward-only case, the return fields get -1,
                                            // DateTime.Now and empty strings. The empty return
                                            // banner abbreviation is what makes
                                            // EscribirArchivoMediaVuelta leave out all return
                                            // elements.
                                            EscribirArchivoMediaVuelta(0, int.Parse(cboChofer.SelectedValue.ToString()), codigoVehiculo, int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()), codigoDistribucionHoraria, int.Parse(txtDuracion.Text), "Creada", DateTime.Now, llega, fechaHoraSalida, cboServicios.Text, txtIdentificador.Text, codigoEmpresa, -1, -1, -1, DateTime.Now, DateTime.Now, codigoVista, codigoGrupo, tablaBanderaIda.Rows[0]["abreviaturaBandera"].ToString(), "", int.Parse(cboServicios.SelectedValue.ToString()), cboTipoDeDistribucionHorariaVista.Text, "", fechaHoraPuntoDePasoComun, DateTime.Now, int.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), -1, DateTime.Now, cboChofer.Text, descripcionLinea, descripcionHorario, cboTipoDeDistribucionHorariaVista.Text, "", tablaBanderaIda.Rows[0]["color"].ToString(), tablaBanderaIda.Rows[0]["descripcionBandera"].ToString(), "", 1, 2, fechaHoraPuntoDePasoComun);
                                        }
                                    }
                                    else
                                    {
                                        if (chkRegreso.Checked)
                                        {
                                            bool isExisteDuracionRegreso = false;
                                            // The first row whose duracion text, with trailing
                                            // spaces trimmed, equals txtDurRegreso exactly sets
                                            // codigoDistribucionHorariaRegreso. Example: "45 "
                                            // matches "45", but "045" or " 45" do not.
                                            for (int a = 0; a < tablaDistribucionesHorariasRegreso.Rows.Count; a++)
                                            {
                                                if (tablaDistribucionesHorariasRegreso.Rows[a]["duracion"].ToString().TrimEnd() == txtDurRegreso.Text)
                                                {
                                                    isExisteDuracionRegreso = true;
                                                    codigoDistribucionHorariaRegreso = int.Parse(tablaDistribucionesHorariasRegreso.Rows[a]["codigoDistribucionHorariaGenerada"].ToString());
                                                    break;
                                                }
                                            }
                                            if (isExisteDuracionRegreso)
                                            {
                                                CargarUltimaDuracionBanderaIda();
                                                CargarUltimaDuracionBanderaRegreso();

                                                EscribirArchivoMediaVuelta(0, int.Parse(cboChofer.SelectedValue.ToString()), codigoVehiculo, int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()), codigoDistribucionHoraria, int.Parse(txtDuracion.Text), "Creada", DateTime.Now, llega, fechaHoraSalida, cboServicios.Text, txtIdentificador.Text, codigoEmpresa, codigoDistribucionHorariaRegreso, int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()), int.Parse(txtDurRegreso.Text), despachoFechaHoraRegreso, dtSalida, codigoVista, codigoGrupo, tablaBanderaIda.Rows[0]["abreviaturaBandera"].ToString(), tablaBanderaRegreso.Rows[0]["abreviaturaBandera"].ToString(), int.Parse(cboServicios.SelectedValue.ToString()), cboTipoDeDistribucionHorariaVista.Text, cboTipoDeDistribucionHorariaVistaRegreso.Text, fechaHoraPuntoDePasoComun, fechaHoraMediaVueltaRegreso, int.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), int.Parse(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()), fechaHoraMediaVueltaRegreso, cboChofer.Text, descripcionLinea, descripcionHorario, cboTipoDeDistribucionHorariaVista.Text, cboTipoDeDistribucionHorariaVistaRegreso.Text, tablaBanderaIda.Rows[0]["color"].ToString(), tablaBanderaIda.Rows[0]["descripcionBandera"].ToString(), tablaBanderaRegreso.Rows[0]["descripcionBandera"].ToString(), 1, 2, fechaHoraPuntoDePasoComun);
                                            }
                                            else
                                            {
                                                // Without a matching return duration, nothing is
                                                // written, and isDespachar false blocks printing and
                                                // clearing of the fields.
                                                MessageBox.Show(Resources.Resources.mensajeDistribucionRegresoVacia.ToString());
                                                isDespachar = false;
                                            }
                                        }
                                        else
                                        {
                                            CargarUltimaDuracionBanderaIda();
                                            EscribirArchivoMediaVuelta(0, int.Parse(cboChofer.SelectedValue.ToString()), codigoVehiculo, int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()), codigoDistribucionHoraria, int.Parse(txtDuracion.Text), "Creada", DateTime.Now, llega, fechaHoraSalida, cboServicios.Text, txtIdentificador.Text, codigoEmpresa, -1, -1, -1, DateTime.Now, DateTime.Now, codigoVista, codigoGrupo, tablaBanderaIda.Rows[0]["abreviaturaBandera"].ToString(), "", int.Parse(cboServicios.SelectedValue.ToString()), cboTipoDeDistribucionHorariaVista.Text, "", fechaHoraPuntoDePasoComun, DateTime.Now, int.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), -1, DateTime.Now, cboChofer.Text, descripcionLinea, descripcionHorario, cboTipoDeDistribucionHorariaVista.Text, "", tablaBanderaIda.Rows[0]["color"].ToString(), tablaBanderaIda.Rows[0]["descripcionBandera"].ToString(), "", 1, 2, fechaHoraPuntoDePasoComun);
                                        }
                                    }
                                }
                                else
                                {
                                    // Either outcome blocks printing and clearing of the fields
                                    // for this attempt.
                                    if (mensajeDespacho == Resources.Resources.mensajeVehiculoYaDespachado.ToString())
                                    {
                                        isDespachar = false;
                                    }
                                    else
                                    {
                                        isDespachar = false;
                                    }
                                }
                                // Any form or ticket windows left from an earlier creation are
                                // closed and disposed before Imprimir runs.
                                if (frm != null)
                                {
                                    frm.Close();
                                    frm.Dispose();
                                }

                                if (ticketIDA != null)
                                {
                                    ticketIDA.Close();
                                    ticketIDA.Dispose();
                                }

                                if (ticketREG != null)
                                {
                                    ticketREG.Close();
                                    ticketREG.Dispose();
                                }


                                // Printing needs the validation to have passed and the trip to
                                // have been written, and is enabled by the checkbox or by
                                // recuperarParametros returning true for mostrarPantalla.
                                if ((chkImprimir.Checked || recuperarParametros(mostrarPantalla)) && isValidacionMediaVuelta && isDespachar)
                                {
                                    if (chkRegreso.Checked)
                                    {
                                        // With a return leg, Imprimir also gets the return
                                        // departure parsed from txtSalidaReg. Without one, it gets
                                        // DateTime.Now in that position.
                                        Imprimir(DateTime.Parse(txtSale.Text), true, DateTime.Parse(txtSalidaReg.Text), fechaHoraSalida);
                                    }
                                    else
                                    {
                                        Imprimir(DateTime.Parse(txtSale.Text), false, DateTime.Now, fechaHoraSalida);
                                    }

                                }
                                // crear is set whenever this point is reached, including when
                                // isDespachar is false.
                                crear = true;

                                if (chkRegreso.Checked)
                                {
                                    // Relation data is reloaded after every attempt that reaches
                                    // here, whether or not a file was written. Banner relations
                                    // are reloaded only when there is a return leg.
                                    cargarDatosRelacionBanderas();
                                }

                                cargarDatosRelacionCocheChofer();
                                cargarDatosRelacionChoferServicio();
                                if (isValidacionMediaVuelta)
                                {
                                    if (nombreArchivo == "")
                                    {
                                    }
                                    else
                                    {
                                        // eliminarArchivo runs only if nombreArchivo still holds a
                                        // name. A completed EscribirArchivoMediaVuelta has already
                                        // deleted the .xml and .ed source files and emptied
                                        // nombreArchivo.
                                        eliminarArchivo(nombreArchivo);
                                    }
                                    if (isDespachar)
                                    {
                                        // Fields are cleared only after a written trip, so an
                                        // attempt that was refused keeps the user's input for
                                        // correction.
                                        LimpiarCampos();
                                    }
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show(Resources.Resources.mensajeCamposDistribucionIncompletos.ToString(), "Error 6", MessageBoxButtons.OK); //error tabla despacho
                        }
                    }
                }
                else
                {
                    // When the fields are complete but ValidarFechaSalida returned true, no
                    // message is shown here.
                    if (valido == false)
                    {
                        MessageBox.Show(Resources.Resources.mensajeCamposIncompletos.ToString(), "Error 7", MessageBoxButtons.OK);//error tabla despacho
                    }
                }
                // These steps run only on paths that neither returned early nor threw an
                // exception.
                txtIdentificador.Enabled = true;
                cboBanderaPorVista.Focus();
                FlushMemory();
            }
            catch
            {
                // Any exception in the handler lands here, including int.Parse or date parsing
                // failures and exceptions passed on by EscribirArchivoMediaVuelta. The steps that
                // re-enable txtIdentificador and set focus are then skipped.
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 8", MessageBoxButtons.OK);//error ultimo
            }
            finally { }
        }
        
                
        //validar que no esté salidndo el mismo vehículo o chofer
        private bool ValidarSuperposicionMediavuelta(string identificadorVehiculo, int codigoChofer, DateTime fechaHoraSalida, DateTime fechaHoraLlegada)
        {
            // Returns true when the driver and vehicle are free over the given interval, and false
            // when a clashing grid row exists.
            bool isDespachar = false;
            dgvMediasVueltasDespachadas.Refresh();
            // The cast expects the grid's DataSource to be a DataView. Any other source type
            // throws, and the caller's catch reports it.
            DataView dv2 = (DataView)this.dgvMediasVueltasDespachadas.DataSource;
            // With no data bound to the grid, nothing can clash, so the result is true.
            if (dv2 != null)
            {
                DataTable dataTable = dv2.Table;

                // Intervals are closed, so a trip that leaves exactly when another arrives counts
                // as a clash. Example: the new trip runs 08:00–08:50 and a row runs 08:40–09:30
                // with the same driver. Since 08:00 <= 09:30 and 08:50 >= 08:40, this is a clash
                // and the result is false. Rows with codigoEstadoDespacho 3 are ignored. Vehicles
                // are compared without regard to letter case, and either the same driver or the
                // same vehicle is enough.
                bool existe = dv2.Cast<DataRowView>().Any(x => fechaHoraSalida <= Convert.ToDateTime(x["fechaHoraLlegada"]) && fechaHoraLlegada >= Convert.ToDateTime(x["fechaHoraSalida"]) && Convert.ToInt32(x["codigoEstadoDespacho"]) != 3
                    && (Convert.ToInt32(x["codigoChofer"]) == codigoChofer || x["identificadorVehiculo"].ToString().ToUpper() == identificadorVehiculo.ToUpper()));

                if (!existe)
                {
                    isDespachar = true;
                }
            }
            else
            {
                isDespachar = true;
            }

            return isDespachar;
        }

        //valida que puntoDePasoComun coincida con lo consultado en los hilos en un ancho de 2 minutos y que sea el mismo vehículo para todas las medias vueltas
        private bool DespachoValidoEnSectorComunGrillaDespachadas(DateTime sectorComun, ref bool isPuedeDespacharIgualmente)
        {
            DateTime aux = new DateTime();
            // Each grid row is scanned. The first row within the window that has a different
            // vehicle decides the result, and rows of the same vehicle never block.
            for (int s = 0; s < dgvMediasVueltasDespachadas.RowCount; s++)
            {
                // The sectorComun cell text is parsed with DateTime.Parse. An empty or unreadable
                // cell throws, and the caller's catch shows Error 8.
                aux = DateTime.Parse(dgvMediasVueltasDespachadas.Rows[s].Cells["sectorComun"].Value.ToString());
                // The window is inclusive, from one minute before to one minute after. Example: a
                // new time of 08:20 against a row at 08:21 falls inside, and against 08:22 it
                // falls outside.
                if (sectorComun <= aux.AddMinutes(1) && sectorComun >= aux.AddMinutes(-1))
                {
                    // Only trailing spaces are trimmed, and the comparison is case-sensitive, so
                    // "abc1" and "ABC1" count as different vehicles here.
                    if (txtIdentificador.Text.TrimEnd() != dgvMediasVueltasDespachadas.Rows[s].Cells["identificadorVehiculo"].Value.ToString().TrimEnd())
                    {
                        // The ref flag is only ever set to false by this method, never back to
                        // true.
                        isPuedeDespacharIgualmente = false;
                        return false;
                    }
                }
            }
            // An empty grid, or no row near this time, means the common sector is free.
            return true;
        }

        /// <summary>
        /// Writes one trip, and optionally its return, to a new XML file under C:\local, then loads
        /// that file into the dispatch grid. Returns 0 on success; an exception is passed on.
        /// </summary>
        private int EscribirArchivoMediaVuelta(int codigoMediaVuelta, int codigoChofer, int codigoVehiculo, int codigoTipoDistribucionHoraria,
    int codigoDistribucionHorariaIda, int duracion, string estado, DateTime fechaCreacion, DateTime llega, DateTime sale, string identificadorServicio,
   string identificadorVehiculo, int codigoEmpresa, int codigoDistribucionHorariaRegreso, int codigoTipoDistribucionHorariaRegreso, int duracionRegreso,
   DateTime llegaRegreso,
    DateTime saleRegreso, int codigoVista, string codigoGrupoEmpresa, string abreviaturaBandera,
    string abreviaturaBanderaRegreso, int codigoServicio, string tipoDistribucionHorariaIda, string tipoDistribucionHorariaRegreso,
    DateTime SectorComunIda, DateTime SectorComunRegreso, int codigoBandera, int codigoBanderaRegreso, DateTime fechaHoraPuntoDePasoComunRegreso,
    string identificadorChofer, string descripcionLinea, string descripcionHorario, string descripcionTipoDistribucionHorariaIda,
    string descripcionTipoDistribucionHorariaRegreso, string colorBandera, string descripcionBandera, string descripcionBanderaRegreso,
    int ordenBandera, int ordenBanderaRegreso, DateTime fechaHoraSectorComun)
        {
            try
            {
                // The new file is named by view and creation time to the second, for example
                // C:/local/vista3-Vencido-<yyyyMMddHHmmss>.xml. Two calls in the same second with
                // the same view write to the same path, and XmlTextWriter truncates an existing
                // file.
                string cadenaDeLecturaYEscritura = "C:/local/vista" + codigoVista.ToString() + "-Vencido-" + fechaCreacion.ToString("yyyyMMddHHmmss") + ".xml";
                string nombreArchivoCompleto = "C:/local/" + nombreArchivo + ".xml";
                string nombreArchivoCompletoED = "C:/local/" + nombreArchivo + ".ed";

                // For a trip loaded from a local file, the source .xml and its .ed companion are
                // deleted before the new file is written. If the write then fails, those source
                // files are already gone.
                if (nombreArchivo != "")
                {
                    if (System.IO.File.Exists(nombreArchivoCompleto))
                    {
                        System.IO.File.Delete(nombreArchivoCompleto);
                    }
                    if (System.IO.File.Exists(nombreArchivoCompletoED))
                    {
                        System.IO.File.Delete(nombreArchivoCompletoED);
                    }
                }

                // The file is written in ISO-8859-1, so any reader, such as procesarArchivo, must
                // decode it with the same encoding for accented text to survive.
                using (XmlTextWriter xtwrDespases = new XmlTextWriter(cadenaDeLecturaYEscritura, Encoding.GetEncoding("iso-8859-1")))
                {
                    xtwrDespases.Formatting = Formatting.Indented;
                    xtwrDespases.WriteStartDocument();
                    //Crear el nodo root.
                    xtwrDespases.WriteStartElement("MediasVueltas");
                    // IDServer is written only for a non-zero code. Both callers in this document
                    // pass 0.
                    if (codigoMediaVuelta != 0)
                    {
                        xtwrDespases.WriteStartElement(null, "IDServer", null);
                        xtwrDespases.WriteString(codigoMediaVuelta.ToString());
                        xtwrDespases.WriteEndElement();
                    }

                    xtwrDespases.WriteStartElement(null, "CodigoServicio", null);
                    xtwrDespases.WriteString(codigoServicio.ToString());
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "CodigoBandera", null);
                    xtwrDespases.WriteString(codigoBandera.ToString());
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "Duracion", null);
                    xtwrDespases.WriteString(duracion.ToString());
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "SalidaIda", null);
                    // In these custom formats, "/" and ":" are replaced by the current culture's
                    // date and time separators, so readers of this file must use the same culture.
                    xtwrDespases.WriteString(sale.ToString("dd/MM/yyyy HH:mm:ss"));
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "LlegadaIda", null);
                    xtwrDespases.WriteString(llega.ToString("dd/MM/yyyy HH:mm:ss"));
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "CodigoVehiculo", null);
                    xtwrDespases.WriteString(codigoVehiculo.ToString());
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "IdentificadorVehiculo", null);
                    xtwrDespases.WriteString(identificadorVehiculo.ToString());
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "CodigoChofer", null);
                    xtwrDespases.WriteString(codigoChofer.ToString());
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "FechaCreacion", null);
                    xtwrDespases.WriteString(fechaCreacion.ToString("dd/MM/yyyy HH:mm:ss"));
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "CodigoLinea", null);
                    // codigoLinea and codigoHorario come from form fields, not from parameters.
                    xtwrDespases.WriteString(codigoLinea.ToString());
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "CodigoHorario", null);
                    xtwrDespases.WriteString(codigoHorario.ToString());
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "CodigoTipoDistribucionHoraria", null);
                    xtwrDespases.WriteString(codigoTipoDistribucionHoraria.ToString());
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "CodigoDistribucionHorariaIda", null);
                    xtwrDespases.WriteString(codigoDistribucionHorariaIda.ToString());
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "CodigoVista", null);
                    xtwrDespases.WriteString(codigoVista.ToString());
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "SectorComun", null);
                    // SectorComun keeps only hours and minutes. The full date and time is written
                    // separately in FechaHoraSectorComun.
                    xtwrDespases.WriteString(SectorComunIda.ToString("HH:mm"));
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "Estado", null);
                    // Every new file is marked "Pendiente", with EnEdicion "False" below.
                    xtwrDespases.WriteString("Pendiente");
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "AbreviaturaBandera", null);
                    xtwrDespases.WriteString(abreviaturaBandera);
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "IdentificadorChofer", null);
                    xtwrDespases.WriteString(identificadorChofer);
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "DescripcionLinea", null);
                    xtwrDespases.WriteString(descripcionLinea);
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "DescripcionHorario", null);
                    xtwrDespases.WriteString(descripcionHorario);
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "DescripcionTipoDistribucionHorariaIda", null);
                    xtwrDespases.WriteString(descripcionTipoDistribucionHorariaIda);
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "IdentificadorServicio", null);
                    xtwrDespases.WriteString(identificadorServicio);
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "EnEdicion", null);
                    xtwrDespases.WriteString("False");
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "ColorBandera", null);
                    xtwrDespases.WriteString(colorBandera);
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "DescripcionBandera", null);
                    xtwrDespases.WriteString(descripcionBandera);
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "OrdenBandera", null);
                    xtwrDespases.WriteString(ordenBandera.ToString());
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "codigoMediaVueltaADespacharIda", null);
                    xtwrDespases.WriteString("0000");
                    xtwrDespases.WriteEndElement();

                    xtwrDespases.WriteStartElement(null, "FechaHoraSectorComun", null);
                    xtwrDespases.WriteString(fechaHoraSectorComun.ToString("dd/MM/yyyy HH:mm:ss"));
                    xtwrDespases.WriteEndElement();


                    // The return elements are written only when a return banner abbreviation is
                    // present and is not "-1". Otherwise the file describes the outward leg only.
                    if (abreviaturaBanderaRegreso != "" && abreviaturaBanderaRegreso != "-1")
                    {
                        xtwrDespases.WriteStartElement(null, "CodigoBanderaRegreso", null);
                        xtwrDespases.WriteString(codigoBanderaRegreso.ToString());
                        xtwrDespases.WriteEndElement();

                        xtwrDespases.WriteStartElement(null, "DuracionRegreso", null);
                        xtwrDespases.WriteString(duracionRegreso.ToString());
                        xtwrDespases.WriteEndElement();

                        xtwrDespases.WriteStartElement(null, "SalidaRegreso", null);
                        xtwrDespases.WriteString(saleRegreso.ToString("dd/MM/yyyy HH:mm:ss"));
                        xtwrDespases.WriteEndElement();


                        xtwrDespases.WriteStartElement(null, "LlegadaRegreso", null);
                        xtwrDespases.WriteString(llegaRegreso.ToString("dd/MM/yyyy HH:mm:ss"));
                        xtwrDespases.WriteEndElement();

                        xtwrDespases.WriteStartElement(null, "LlegadaRegreso", null);
                        xtwrDespases.WriteString(llegaRegreso.ToString("dd/MM/yyyy HH:mm:ss"));
                        xtwrDespases.WriteEndElement();

                        xtwrDespases.WriteStartElement(null, "CodigoTipoDistribucionHorariaRegreso", null);
                        xtwrDespases.WriteString(codigoTipoDistribucionHorariaRegreso.ToString());
                        xtwrDespases.WriteEndElement();

                        xtwrDespases.WriteStartElement(null, "CodigoDistribucionHorariaRegreso", null);
                        xtwrDespases.WriteString(codigoDistribucionHorariaRegreso.ToString());
                        xtwrDespases.WriteEndElement();

                        xtwrDespases.WriteStartElement(null, "SectorComunRegreso", null);
                        xtwrDespases.WriteString(SectorComunRegreso.ToString("HH:mm"));
                        xtwrDespases.WriteEndElement();

                        xtwrDespases.WriteStartElement(null, "AbreviaturaBanderaRegreso", null);
                        xtwrDespases.WriteString(abreviaturaBanderaRegreso);
                        xtwrDespases.WriteEndElement();

                        xtwrDespases.WriteStartElement(null, "DescripcionTipoDistribucionHorariaRegreso", null);
                        xtwrDespases.WriteString(descripcionTipoDistribucionHorariaRegreso);
                        xtwrDespases.WriteEndElement();

                        xtwrDespases.WriteStartElement(null, "DescripcionBanderaRegreso", null);
                        xtwrDespases.WriteString(descripcionBanderaRegreso);
                        xtwrDespases.WriteEndElement();

                        xtwrDespases.WriteStartElement(null, "OrdenBanderaRegreso", null);
                        xtwrDespases.WriteString(ordenBanderaRegreso.ToString());
                        xtwrDespases.WriteEndElement();
                    }
                    // This closes the MediasVueltas root, which must happen after the optional
                    // return block so those elements stay inside it.
                    xtwrDespases.WriteEndElement();
                    xtwrDespases.WriteEndDocument();
                    xtwrDespases.Close();
                }
                // The file just written is read back through procesarArchivo, and that result, not
                // the parameters, is what CargarGrillaConDespachoLocal loads into the grid.
                MediaVueltaDespacho datosTabla = procesarArchivo(cadenaDeLecturaYEscritura);
                CargarGrillaConDespachoLocal(datosTabla, 0);

                // Emptying nombreArchivo makes later checks in btnCrearMV_Click treat the trip as
                // no longer tied to a local source file.
                nombreArchivo = "";
                return 0;
            }
            catch (Exception)
            {
                // Passed on, so btnCrearMV_Click shows its error and neither prints, clears nor
                // deletes the source file of a trip that was not saved.
                throw;
            }

        }
    }
}
