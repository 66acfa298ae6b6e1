/*
 * Handles the dispatch form's two timers, the deletion or cutting of dispatched half-turns,
 * clearing and closing the form, and lookups over route and vehicle tables. Each timer handler
 * stops its timer before working and starts it again afterwards, so a slow pass cannot be
 * re-entered. Remote and network errors show a message and call conexion3g.conecta to reconnect.
 * The delete button branches on the selected row's state, calls ctrlDespachoDinamicoGIT, can write
 * a local ticket file, updates the grid and then writes one log line. The lookup methods either
 * read view files through GestionDeArchivos.LeerArchivo from the folder for codigoVista or filter
 * in-memory tables such as tablaBanderasIda, tablaVehiculos and tablaRangosHorarios;
 * recuperarDatosImpresionMediaVueltaDespacho turns leg durations into clock times for each stop.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;


namespace Despacho
{
    public partial class frmDespachoPrincipalNuevo : Form
    {
        /// <summary>
        /// Runs the pending half-turn check on each tick. The timer is restarted in finally, so the
        /// next interval counts from the end of this pass and the timer keeps running even after an
        /// exception.
        /// </summary>
        private void timerADespachar_Tick(object sender, EventArgs e)
        {
            try
            {
                timerADespachar.Stop();//DE ESTA FORMA NAUNCA SE SOLAPA EL ENVENTO TICK  

                // CHEQUEO LAS MEDIAS VUELTAS A DESPACHAR.
                ChequeaMediasVueltasADespachar();

                // FlushMemory is inside the try, so it only runs when the check finished without
                // throwing.
                FlushMemory();
            }
            catch (System.Runtime.Remoting.RemotingTimeoutException ex)
            {
                // RemotingTimeoutException derives from RemotingException, so it has to be caught
                // first to get its own error number. The remoting, server, invocation and web
                // handlers all show a message and then reconnect; only the final catch-all shows a
                // message without reconnecting.
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 47", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.RemotingException ex)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 48", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.ServerException ex)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error 49", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 50", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Net.WebException ex)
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
                // MessageBox.Show is modal, so on an error the timer only restarts after the user
                // closes the message.
                timerADespachar.Start();
            }
        }

        /// <summary>
        /// Refreshes the check-in list first and then reloads the dispatched grid. Both run while
        /// the timer is stopped. The timer is started again before FlushMemory runs.
        /// </summary>
        private void timerDespachadas_Tick(object sender, EventArgs e)
        {
            timerDespachadas.Stop();
            ActualizarListadoCheckIn();
            CargarGrillaMVDespachadas();
            timerDespachadas.Start();
            FlushMemory();
        }

        /// <summary>
        /// Acts on the first selected row of dgvMediasVueltasDespachadas according to its
        /// codigoEstadoDespacho. State 2 is cut through CortarMediaVueltaDespacho, but only while
        /// its arrival time is still in the future. State 1 is deleted through
        /// EliminarMediaVueltaDespacho, or its pending file is removed if it has no dispatch code.
        /// Any other state only shows a message. In state 1 or 2 the row is then removed or marked
        /// "Cortada", and the action is logged.
        /// </summary>
        private void btnEliminarDespachadas_Click(object sender, EventArgs e)
        {
            // The ticket loops pair these lists by index, so each abbreviation list must be at
            // least as long as its item list.
            List<string> itemTicket = new List<string>();
            List<string> abreviaturaTicket = new List<string>();
            List<string> itemTicketRegreso = new List<string>();
            List<string> abreviaturaTicketRegreso = new List<string>();

            try
            {
                // One log file per company and day. For example, company 7 gives "DESPACHO_007_"
                // followed by the current date as dd-MM-yyyy and ".TXT".
                string nombreArchivoLog = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                // The log text stays empty unless a cut or delete was sent. The write at the end
                // only runs for non-empty text, so the "already cut" branch and the Error 53
                // branch log nothing.
                string log = "";
                // A selected row is required. With no selection, SelectedRows[0] throws and the
                // general catch shows Error 60. The cell value is turned into a string and then
                // parsed, so it must hold a whole number.
                if (Convert.ToInt32(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoEstadoDespacho"].Value.ToString()) == 2)        // es media vuelta por terminar. Consulto si ha llegado. Si no ha llegado, la borro. Si ya llego, no se borra.
                {
                    if (dgvMediasVueltasDespachadas.RowCount > 0)
                    {
                        if (dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString() == "")
                        {
                        }
                        // Arrival is compared with the local clock. For example, an arrival at
                        // 18:30 checked at 18:10 is cut, while an arrival at 18:00 checked at
                        // 18:10 leads to Error 53.
                        if (Convert.ToDateTime(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["fechaHoraLLegada"].Value) > DateTime.Now)
                        {
                            // The cut is sent with the group, the company and the row's dispatch
                            // code. The log line is built only after this call returns, so a
                            // remote failure jumps to the catches without any log.
                            string respuesta = ctrlDespachoDinamicoGIT.CortarMediaVueltaDespacho(Convert.ToInt32(codigoGrupo), codigoEmpresa, int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString()));
                            log = DateTime.Now.ToString("HH:mm:ss") + ", Se cortó un despacho. Empresa: " + codigoEmpresa.ToString() + ", Despacho: " + dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString();

                            // The comparison ignores case, so "Local" or "LOCAL" also writes a
                            // ticket file. Any other printer name skips the ticket entirely.
                            if (nombreImpresora.ToLower() == "local")
                            {
                                List<string> ticketData = new List<string>();
                                // The "H" in the format is the hour without a leading zero. At
                                // 09:05:03 the name ends in "90503", and at 19:05:03 it ends in
                                // "190503".
                                string nombreTicket = "Ticket_Despacho_Eliminado" + DateTime.Now.ToString("yyyyMMddHmmss") + ".txt";
                                // Windows path APIs accept forward slashes, so the folder and the
                                // file name are simply joined as strings.
                                string carpetaTicket = @"C:/tickets/";
                                try
                                {
                                    if (!System.IO.Directory.Exists(carpetaTicket))
                                    {
                                        System.IO.Directory.CreateDirectory(carpetaTicket);
                                    }
                                }
                                catch (Exception e3)
                                {
                                    nombreArchivoLog = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                                    log = DateTime.Now.ToString("HH:mm:ss") + ", Error al crear el directorio " + carpetaTicket + " para guardar los tickets.";
                                    ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreArchivoLog, log);
                                    MessageBox.Show("Error al crear el directorio " + carpetaTicket + " para guardar los tickets.", "Error 61", MessageBoxButtons.OK);
                                    // Leaving here keeps the grid row as it was and skips the
                                    // final log write. The cut request has already been sent to
                                    // the server by then.
                                    return;
                                }
                                // The name only has one-second precision, so a second ticket
                                // written within the same second hits this message instead of
                                // overwriting the first file.
                                if (System.IO.File.Exists(carpetaTicket + nombreTicket))
                                {
                                    MessageBox.Show("El ticket ya existe en " + carpetaTicket, "Error 62", MessageBoxButtons.OK);
                                }
                                else
                                {
                                    DataRow info;
                                    // si el grid viene vacio es porque el despacho no existe y se leyó directamente desde el archivo.
                                    if (dgvMediasVueltasDespachadas.Rows.Count != 0)
                                    {
                                        // The bound DataRow is used so that ticket fields can be
                                        // read by column position from the underlying table.
                                        DataRowView selectedRowView = (DataRowView)dgvMediasVueltasDespachadas.CurrentRow.DataBoundItem;
                                        info = selectedRowView.Row;
                                    }
                                    else
                                    {
                                        DataRowView selectedRowView = (DataRowView)dgvMediasVueltasADespachar.CurrentRow.DataBoundItem;
                                        info = selectedRowView.Row;
                                    }
                                    // These fields are taken by position (7, 9, 12 and 15) from
                                    // ItemArray. Changing the column order of the bound table
                                    // changes what the ticket prints.
                                    string salida = info.ItemArray[7].ToString();
                                    string llegada = info.ItemArray[9].ToString();
                                    string identificadorVehiculo = info.ItemArray[12].ToString();
                                    string mv = info.ItemArray[15].ToString();

                                    // The first ticket line holds departure, arrival, vehicle,
                                    // descripcionLinea and mv, separated by commas.
                                    ticketData.Add(salida + ", " + llegada + ", " + identificadorVehiculo + ", " + descripcionLinea + ", " + mv);
                                    for (int i = 0; i < itemTicket.Count; i++)
                                    {
                                        ticketData.Add(abreviaturaTicket[i] + " - " + itemTicket[i]);
                                    }
                                    /***************DATOS DE REGRESAR***************/
                                    if (chkRegreso.Checked)
                                    {
                                        // The return section is set off by a line holding one
                                        // space. It is headed by the text of
                                        // cboBanderaPorVistaRegreso.
                                        ticketData.Add(" ");

                                        ticketData.Add(cboBanderaPorVistaRegreso.Text);
                                        for (int i = 0; i < itemTicketRegreso.Count; i++)
                                        {
                                            ticketData.Add(abreviaturaTicketRegreso[i] + " - " + itemTicketRegreso[i]);
                                        }
                                    }

                                    // WriteAllLines writes one list entry per line. It is only
                                    // reached when no file with this name exists.
                                    System.IO.File.WriteAllLines(carpetaTicket + nombreTicket, ticketData);
                                }//FIN SI NO EXISTE CREA EL TICKET
                            }

                            // When cargarCheckVerCortadas returns false, the row is deleted from
                            // the bound table. Otherwise the row stays and is shown with state 3
                            // and the text "Cortada".
                            if (!cargarCheckVerCortadas())//si estoy viendo solo despachos activos
                            {
                                ((DataRowView)dgvMediasVueltasDespachadas.SelectedRows[0].DataBoundItem).Delete();
                                dgvMediasVueltasDespachadas.Refresh();
                            }
                            else
                            {
                                // The cells are set directly, so the grid shows the new state
                                // without a reload.
                                dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoEstadoDespacho"].Value = 3;
                                dgvMediasVueltasDespachadas.SelectedRows[0].Cells["estado"].Value = "Cortada";
                            }
                        }
                        else
                        {
                            MessageBox.Show("No se puede eliminar un despacho ya finalizado", "Error 53", MessageBoxButtons.OK);
                        }
                    }
                }
                else if (Convert.ToInt32(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoEstadoDespacho"].Value.ToString()) == 1)
                {
                    if (dgvMediasVueltasDespachadas.RowCount > 0)
                    {
                        // The dispatch code is saved before the row may be deleted below, because
                        // the log line must still include it after the DataRow is gone.
                        string codigoDespachoEliminado = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString();
                        // A dispatch code of 0 (not sent yet) skips the server call and deletes
                        // its pending file instead, named after its creation time, so the send
                        // does not dispatch it. The row is still removed or marked as cut locally.
                        if (int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString()) != 0)
                        {
                            string respuesta = ctrlDespachoDinamicoGIT.EliminarMediaVueltaDespacho(Convert.ToInt32(codigoGrupo), int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString()));
                        }
                        else
                        {
                            // The file name is "vista", the view code, a dash and the creation
                            // time as yyyyMMddHHmmss. For example, view 4 gives "vista4-" followed
                            // by the 14-digit timestamp. The time format must match the one used
                            // when the pending file was named, or no file is found.
                            eliminarArchivo("vista" + codigoVista + "-" + Convert.ToDateTime(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["FechaHoraCreacion"].Value).ToString("yyyyMMddHHmmss"));
                        }
                        // For dispatch code 0 the log still says a dispatch was deleted, with "0"
                        // as its number.
                        log = DateTime.Now.ToString("HH:mm:ss") + ", Se eliminó un despacho. Empresa: " + codigoEmpresa.ToString() + ", Despacho: " + codigoDespachoEliminado;

                        if (nombreImpresora.ToLower() == "local")
                        {
                            List<string> ticketData = new List<string>();
                            string nombreTicket = "Ticket_Despacho_Eliminado" + DateTime.Now.ToString("yyyyMMddHmmss") + ".txt";
                            string carpetaTicket = @"C:/tickets/";
                            try
                            {
                                if (!System.IO.Directory.Exists(carpetaTicket))
                                {
                                    System.IO.Directory.CreateDirectory(carpetaTicket);
                                }
                            }
                            catch (Exception e3)
                            {
                                nombreArchivoLog = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                                log = DateTime.Now.ToString("HH:mm:ss") + ", Error al crear el directorio " + carpetaTicket + " para guardar los tickets.";
                                ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreArchivoLog, log);
                                MessageBox.Show("Error al crear el directorio " + carpetaTicket + " para guardar los tickets.", "Error 61", MessageBoxButtons.OK);
                                // This return skips the grid update and the action log
                                // below. The delete was already sent.
                                return;
                            }
                            if (System.IO.File.Exists(carpetaTicket + nombreTicket))
                            {
                                MessageBox.Show("El ticket ya existe en " + carpetaTicket, "Error 62", MessageBoxButtons.OK);
                            }
                            else
                            {
                                DataRow info;
                                // si el grid viene vacio es porque el despacho no existe y se leyó directamente desde el archivo.
                                if (dgvMediasVueltasDespachadas.Rows.Count != 0)
                                {
                                    DataRowView selectedRowView = (DataRowView)dgvMediasVueltasDespachadas.CurrentRow.DataBoundItem;
                                    info = selectedRowView.Row;
                                }
                                else
                                {
                                    DataRowView selectedRowView = (DataRowView)dgvMediasVueltasADespachar.CurrentRow.DataBoundItem;
                                    info = selectedRowView.Row;
                                }
                                string salida = info.ItemArray[7].ToString();
                                string llegada = info.ItemArray[9].ToString();
                                string identificadorVehiculo = info.ItemArray[12].ToString();
                                string mv = info.ItemArray[15].ToString();

                                ticketData.Add(salida + ", " + llegada + ", " + identificadorVehiculo + ", " + descripcionLinea + ", " + mv);
                                for (int i = 0; i < itemTicket.Count; i++)
                                {
                                    ticketData.Add(abreviaturaTicket[i] + " - " + itemTicket[i]);
                                }
                                /***************DATOS DE REGRESAR***************/
                                if (chkRegreso.Checked)
                                {
                                    ticketData.Add(" ");

                                    ticketData.Add(cboBanderaPorVistaRegreso.Text);
                                    for (int i = 0; i < itemTicketRegreso.Count; i++)
                                    {
                                        ticketData.Add(abreviaturaTicketRegreso[i] + " - " + itemTicketRegreso[i]);
                                    }
                                }

                                System.IO.File.WriteAllLines(carpetaTicket + nombreTicket, ticketData);
                            }//FIN SI NO EXISTE CREA EL TICKET
                        }
                        // The same grid rule as the cut branch applies: the row is removed from
                        // the table, or it is kept and marked as cut.
                        if (!cargarCheckVerCortadas())//si estoy viendo solo despachos activos
                        {
                            ((DataRowView)dgvMediasVueltasDespachadas.SelectedRows[0].DataBoundItem).Delete();
                            dgvMediasVueltasDespachadas.Refresh();
                        }
                        else
                        {
                            dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoEstadoDespacho"].Value = 3;
                            dgvMediasVueltasDespachadas.SelectedRows[0].Cells["estado"].Value = "Cortada";
                        }
                    }
                }
                else
                {
                    // Any state other than 1 or 2 is reported as already cut. State 3, which this
                    // method sets, ends up here.
                    MessageBox.Show("El despacho ya se encuentra cortado.", "Despacho cortado", MessageBoxButtons.OK);
                }

                if (log != "")
                {
                    ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreArchivoLog, log);
                }

                // This is only reset when no exception escapes the branches above.
                actualizarDespachadas = false;
            }
            catch (System.Runtime.Remoting.RemotingTimeoutException ex)
            {
                // Same order and handling as the timer handler, with numbers 55 to 60. Only the
                // catch-all leaves the connection alone.
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 55", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.RemotingException ex)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 56", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.ServerException ex)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error 57", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 58", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Net.WebException ex)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 59", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 60", MessageBoxButtons.OK);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Before closing, cambiarExtensionArchivo is called with false on the file currently held
        /// in nombreArchivo, if there is one.
        /// </summary>
        private void btnSalir_Click(object sender, EventArgs e)
        {
            if (nombreArchivo != "")
            {
                cambiarExtensionArchivo(nombreArchivo, false);
            }

            this.Close();
        }

        private void btnLimpiar_Click(object sender, EventArgs e)
        {
            // Empties every entry box. Enabling the vehicle identifier is left until after the
            // file handling.
            txtIdentificador.Text = "";
            txtSale.Text = "";
            txtSectorComun.Text = "";
            txtLlegada.Text = "";
            txtSalidaReg.Text = "";

            // si estoy editando y presionan limpiar, reculeo las distribuciones de los originales, sino no
            if (!crear)
            {
                codigoDistribucionHoraria = 0;
                codigoDistribucionHorariaRegreso = 0;
            }

            // lo dejo para escribir en el archivo
            if (nombreArchivo != "")
            {
                // nombreArchivo is cleared right after the call, so a later Limpiar or Salir does
                // not call cambiarExtensionArchivo again on the same file.
                cambiarExtensionArchivo(nombreArchivo, false);
                nombreArchivo = "";
            }

            //controles
            txtIdentificador.Enabled = true;
            // Puts the form back into its initial state: not creating, no half-turn codes, and
            // codigoMediaVueltaDespacho as the string "0".
            crear = false;
            codigoMediaVuelta = 0;
            codigoMediaVueltaDespacho = "0";
            codigoMediaVueltaModificada = 0;
            dtpInicioCitacion.Enabled = false;


        }

        /// <summary>
        /// Each ticket window is closed in its own try, so a failure closing ticketIDA still lets
        /// ticketREG be closed. Errors are ignored because the form is already closed.
        /// </summary>
        private void frmDespachoPrincipalNuevo_FormClosed(object sender, FormClosedEventArgs e)
        {
            // verifica que el ticket no este abierto
            try
            {
                if (ticketIDA != null)
                {
                    ticketIDA.Close();
                }
            }
            catch
            {

            }

            try
            {
                if (ticketREG != null)
                {
                    ticketREG.Close();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Método que suma los minutos hasta la abreviatura del sector común, luego calcula el documento en el que se registró la hora final.
        /// Ejemplo: Llegada = Hora de salida parade principal - Cantidad de minutos totales recuperados de la siguiente manera:
        /// 1.- Leyendo el archivo de vista correspondiente y busca el campo cuya columna abreviaturaPP tiene la abreviatura del sector común.
        /// 2.- Obtiene el campo orden de dicho registro (columna) y lo usa para recorrer el archivo hasta el registro cuya columna orden sea igual al
        /// campo orden anteriormente obtenido.
        /// 3.- De todos los registros que encuentre que sean iguales o menores a ese orden, suma la columna duracion y deja el resultado en 
        /// cantidadMinutosTotales.
        /// </summary>
        /// <param name="nombreArchivoDestalleDistribucion">Nombre del archivo DetalleDistribucionHoraria</param>
        /// <param name="abreviaturaSectorComun">Abreviatura del sector común</param>
        /// <returns>Cantidad de minutos hasta llegar al sector común.</returns>
        private int SumarMinutos(string nombreArchivoDestalleDistribucion, string abreviaturaSectorComun)
        {
            // Worked example: rows with orden 1, 2 and 3 have durations 5, 7 and 4, and the common
            // sector is at orden 2, so the result is 5 + 7 = 12.
            try
            {
                DataTable tablaDetalleDistribucionHoraria = GestionDeArchivos.LeerArchivo(nombreArchivoDestalleDistribucion, Archivo.RutaCarpetaVista(codigoVista));

                // The first row whose abreviaturaPP matches gives the cut-off orden. If none
                // matches, FirstOrDefault gives 0, and only rows with orden 0 or less are summed.
                int orden = tablaDetalleDistribucionHoraria
                            .AsEnumerable()
                            .Where(fila => fila["abreviaturaPP"].ToString() == abreviaturaSectorComun)
                            .Select(fila => Convert.ToInt32(fila["orden"]))
                            .FirstOrDefault();

                // Filtering by orden value, not by row position, means the file's row order does
                // not affect the total.
                int cantidadMinutosTotales = tablaDetalleDistribucionHoraria
                    .AsEnumerable()
                                        .Where(x => Convert.ToInt32(x["orden"]) <= orden)
                                        .Sum(x => Convert.ToInt32(x["duracion"]));

                return cantidadMinutosTotales;
            }
            catch (Exception)
            {
                // A read or conversion failure returns -1, which callers can tell apart from a
                // real total of 0.
                return -1;
            }
        }

        /// <summary>
        /// Se usa para recuperar la distribución horaria según la duracion
        /// </summary>
        public int RecuperarCodigoDistribucionHorariaPorCodigoBanderaVistaYCodigoTipoDistribucionHorariaVistaYDuracion(string nombreArchivoDistribucion, int duracion)
        {
            // The result stays 0 when no row has the given duration or when reading the file
            // throws, since the exception is swallowed.
            int codigoDistribucionHoraria = 0;
            DataTable tablaDistribuciones;
            try
            {
                tablaDistribuciones = GestionDeArchivos.LeerArchivo(nombreArchivoDistribucion, Archivo.RutaCarpetaVista(codigoVista));

                // The first matching row wins. For example, with durations 45 and 50 and a request
                // for 50, the code of the 50 row is returned.
                codigoDistribucionHoraria = tablaDistribuciones
                        .AsEnumerable()
                        .Where(fila => (Convert.ToInt32(fila["duracion"]) == duracion))
                        .Select(fila => Convert.ToInt32(fila["codigoDistribucionHorariaGenerada"]))
                        .FirstOrDefault();
            }
            catch (Exception)
            {

            }
            return codigoDistribucionHoraria;
        }

        /// <summary>
        /// Recupera banderaVista según el código de la bandera generada
        /// la usa para el ida y el regreso, recupera del cbo que hay segun mi generada, los datos que quiero saber de la bandera para mi entidad bandera.
        /// </summary>
        public DataTable RecuperarBanderaPorCodigoBanderaVista(bool ida, int codigoBanderaGenerada)
        {
            DataTable tablaBanderaVista = new DataTable();
            if (ida)
            {
                // Clone copies only the columns. Aggregate then uses that empty copy as its seed
                // and adds each matching row, so no match returns an empty table with the same
                // schema.
                tablaBanderaVista = tablaBanderasIda.Clone();

                tablaBanderaVista = tablaBanderasIda
                    .AsEnumerable()
                    .Where(fila => (Convert.ToInt32(fila["codigoBanderaGenerada"]) == codigoBanderaGenerada))
                    .Select(fila =>
                            new
                            {
                                codigoBanderaPorVistaEscritorio = fila["codigoBanderaPorVistaEscritorio"],
                                codigoBandera = fila["codigoBandera"],
                                descripcionBandera = fila["descripcionBandera"],
                                abreviaturaBandera = fila["abreviaturaBandera"],
                                sentido = fila["sentido"],
                                codigoBanderaGenerada = fila["codigoBanderaGenerada"],
                                color = fila["color"],
                                posicionImpDespacho = fila["posicionImpDespacho"]
                            }
                    )
                    .Aggregate(tablaBanderaVista, (dt, r) =>
                    {
                        // Rows.Add fills columns by position, so this depends on the first eight
                        // columns of tablaBanderasIda being in the order listed here.
                        dt.Rows.Add(r.codigoBanderaPorVistaEscritorio, r.codigoBandera, r.descripcionBandera, r.abreviaturaBandera, r.sentido, r.codigoBanderaGenerada,
                            r.color, r.posicionImpDespacho);
                        return dt;
                    });


            }
            else
            {
                // Same build as the outbound branch, but over tablaBanderasRegreso, with the same
                // reliance on column order.
                tablaBanderaVista = tablaBanderasRegreso.Clone();
                tablaBanderaVista = tablaBanderasRegreso
                    .AsEnumerable()
                    .Where(fila => (Convert.ToInt32(fila["codigoBanderaGenerada"]) == codigoBanderaGenerada))
                    .Select(fila =>
                            new
                            {
                                codigoBanderaPorVistaEscritorio = fila["codigoBanderaPorVistaEscritorio"],
                                codigoBandera = fila["codigoBandera"],
                                descripcionBandera = fila["descripcionBandera"],
                                abreviaturaBandera = fila["abreviaturaBandera"],
                                sentido = fila["sentido"],
                                codigoBanderaGenerada = fila["codigoBanderaGenerada"],
                                color = fila["color"],
                                posicionImpDespacho = fila["posicionImpDespacho"]
                            }
                    )
                    .Aggregate(tablaBanderaVista, (dt, r) =>
                    {
                        dt.Rows.Add(r.codigoBanderaPorVistaEscritorio, r.codigoBandera, r.descripcionBandera, r.abreviaturaBandera, r.sentido, r.codigoBanderaGenerada,
                            r.color, r.posicionImpDespacho);
                        return dt;
                    });

            }
            return tablaBanderaVista;
        }

        /// <summary>
        /// verificar existencia del vehiculo
        /// </summary>
        /// <param name="identificadorVehiculo">Identificador por el cual se consultará la existencia del vehículo.</param>
        /// <param name="codigoVehiculo">Código del vehículo asociado con el identificador.</param>
        /// <returns>
        /// false si el vehículo no existe.
        /// </returns>
        public bool ValidarExistenciaDeVehiculo(string identificadorVehiculo, ref int codigoVehiculo)
        {
            // Looks the identifier up in tablaVehiculos with an exact, case-sensitive match. A
            // code of 0 counts as not found.
            bool existenciaVehiculo = false;
            int vehiculo;
            try
            {
                vehiculo = tablaVehiculos
                        .AsEnumerable()
                        .Where(fila => fila["identificador"].ToString() == identificadorVehiculo)
                        .Select(fila => Convert.ToInt32(fila["codigoVehiculo"]))
                        .FirstOrDefault();

                // codigoVehiculo is only written when a vehicle is found, so on a miss or an error
                // the caller's value stays unchanged.
                if (vehiculo != 0)
                {
                    codigoVehiculo = vehiculo;
                    existenciaVehiculo = true;
                }
                else
                {
                    existenciaVehiculo = false;
                }
                return existenciaVehiculo;
            }
            catch
            {
                // Any conversion error while reading the table is reported as a missing vehicle.
                return false;
            }
        }

        /// <summary>
        /// Returns a copy of the first range row whose codigoBandera matches and whose sentido
        /// matches ignoring case, with horaSalida between horaDesde and horaHasta inclusive. For
        /// example, "07:30" falls in 06:00 to 08:59. The result has at most one row, and it is
        /// empty if no range matches. A value that cannot be parsed throws to the caller, since
        /// there is no try here.
        /// </summary>
        public DataTable RecuperarDistribucionHorariaPorBanderaYHoraDeSalida(string horaSalida, int codigoBandera, string sentido)
        {
            DataTable distribucionHoraria = tablaRangosHorarios.Clone();

            for (int i = 0; i < tablaRangosHorarios.Rows.Count; i++)
            {
                if (int.Parse(tablaRangosHorarios.Rows[i]["codigoBandera"].ToString()) == codigoBandera && tablaRangosHorarios.Rows[i]["sentido"].ToString().ToUpper() == sentido.ToUpper())
                {
                    if (Convert.ToDateTime(horaSalida) >= Convert.ToDateTime(tablaRangosHorarios.Rows[i]["horaDesde"]) && Convert.ToDateTime(horaSalida) <= Convert.ToDateTime(tablaRangosHorarios.Rows[i]["horaHasta"]))
                    {
                        distribucionHoraria.ImportRow(tablaRangosHorarios.Rows[i]);
                        break;
                    }
                }
            }
            return distribucionHoraria;
        }

        private DataTable RecuperarDetallesDistribucionHoraria(int codigoDistribucionHoraria)
        {
            DataTable tablaDetalleDistribucionHoraria = new DataTable();
            DataTable tablaMatrizDistribucionHoraria = new DataTable();
            tablaDetalleDistribucionHoraria = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHoraria), Archivo.RutaCarpetaVista(codigoVista));
            // The single row is added while the table still has no columns. Each Columns.Add
            // afterwards widens that row, so Rows[0][i] can be set at once.
            tablaMatrizDistribucionHoraria.Rows.Add();
            // Turns the detail rows into one row of untyped columns. For example, durations 5, 7
            // and 4 become PP0 = 5, PP1 = 7 and PP2 = 4.
            for (int i = 0; i < tablaDetalleDistribucionHoraria.Rows.Count; i++)  // ciclo las filas de la tabla detalle distribución la cantidad de filas signfica la cantidad de columnas de la tabla matriz.
            {
                tablaMatrizDistribucionHoraria.Columns.Add("PP" + i.ToString());
                tablaMatrizDistribucionHoraria.Rows[0][i] = tablaDetalleDistribucionHoraria.Rows[i]["duracion"];
            }
            return tablaMatrizDistribucionHoraria;

        }

        /// <summary>
        /// Recupera datos de para el ticket resumen.
        /// </summary>
        private void recuperarDatosImpresionMediaVueltaDespacho(int codigoDistribucionHoraria, int codigoBandera, ref DataTable tablaHoraPasoIda, ref DataTable tablaNombrePuntoDePasoPasoIda,
            int codigoDistribucionHorariaRegreso, int codigoBanderaRegreso, ref DataTable tablaHoraPasoRegreso,
            ref DataTable tablaNombrePuntoDePasoPasoRegreso, DateTime salida, DateTime salidaRegreso)
        {
            // linea records the last step reached, so the error log shows where it failed. For
            // example, a failure while reading the return details logs "1b".
            string linea = "";
            try
            {
                DataTable tablaMatrizIda = new DataTable();
                DataTable tablaMatrizRegreso = new DataTable();
                linea = "1";
                tablaMatrizIda = RecuperarDetallesDistribucionHoraria(codigoDistribucionHoraria);

                // The return tables are only filled when a return distribution code is positive.
                // Otherwise the caller's return tables are left as they were passed in.
                if (codigoDistribucionHorariaRegreso > 0)
                {
                    linea = "1b";
                    tablaMatrizRegreso = RecuperarDetallesDistribucionHoraria(codigoDistribucionHorariaRegreso);
                }

                #region PARADAS

                linea = "2";

                // Stop names come from the same detail file as the durations, so name row i
                // matches time row i.
                tablaNombrePuntoDePasoPasoIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHoraria), Archivo.RutaCarpetaVista(codigoVista));

                if (codigoDistribucionHorariaRegreso > 0)
                {
                    linea = "2b";
                    tablaNombrePuntoDePasoPasoRegreso = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHorariaRegreso), Archivo.RutaCarpetaVista(codigoVista));
                }

                #endregion PARADAS  

                #region HORAS DE LA MATRIZ GENERADA POR PUNTO DE PASO Y DURACION DE CADA UNO DE LOS TRAMOS

                // Rows are cleared but columns are kept. The caller's table must already have a
                // column 0 to receive the times.
                tablaHoraPasoIda.Rows.Clear();
                linea = "3";
                DateTime horaSalida = salida;
                // Times add up leg by leg. For example, a departure of 08:00 with durations 5, 7
                // and 4 gives 08:05, 08:12 and 08:16.
                for (int i = 0; i < tablaMatrizIda.Columns.Count; i++)
                {
                    horaSalida = horaSalida.AddMinutes(int.Parse(tablaMatrizIda.Rows[0][i].ToString()));
                    tablaHoraPasoIda.Rows.Add();
                    tablaHoraPasoIda.Rows[i][0] = horaSalida.ToString("HH:mm");
                }

                // Return times need both the return flag and the return distribution code to be
                // positive. They start from salidaRegreso, not from the last outbound time.
                if (codigoBanderaRegreso > 0 && codigoDistribucionHorariaRegreso > 0)
                {
                    tablaHoraPasoRegreso.Rows.Clear();
                    linea = "3b";
                    horaSalida = salidaRegreso;
                    for (int i = 0; i < tablaMatrizRegreso.Columns.Count; i++)
                    {
                        horaSalida = horaSalida.AddMinutes(int.Parse(tablaMatrizRegreso.Rows[0][i].ToString()));
                        tablaHoraPasoRegreso.Rows.Add();
                        tablaHoraPasoRegreso.Rows[i][0] = horaSalida.ToString("HH:mm");
                    }
                }

                #endregion
            }
            catch (Exception e)
            {
                // Same daily file name as the delete action, so these errors land in the same
                // company log.
                string nombreArchivoLog = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                string log = DateTime.Now.ToString("HH:mm:ss") + ", Error en recuperarDatosImpresionMediaVueltaDespacho. Excepcion: " + e.Message + ". Linea: " + linea;
                // Errors are logged and passed on, so the caller shows its error instead of
                // printing partly filled tables.
                ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreArchivoLog, log);
                throw;
            }
        }

    }
}
