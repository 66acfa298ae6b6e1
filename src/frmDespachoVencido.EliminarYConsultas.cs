/*
 * Deletes or cuts the dispatch selected in the grid of dispatched half-trips. It can write a local
 * text ticket and one log line per action. The same part of the form has helpers that read
 * per-view files and in-memory tables to look up distribution codes, durations, flags, vehicles
 * and time ranges. The delete handler picks its path from the selected row's state code. Code 2 is
 * cut through the controller while its arrival still lies ahead, code 1 is deleted through the
 * controller or by removing its pending file, and any other code is reported as already cut. The
 * grid row is then removed or relabelled "Cortada", depending on cargarCheckVerCortadas. Ticket
 * passing times come from recuperarDatosImpresionMediaVueltaDespacho. It builds on
 * RecuperarDetallesDistribucionHoraria and adds each step's minutes to the departure time in turn.
 */
using BibliotecaDespacho;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting;
using System.Windows.Forms;
using TicketDespacho;

namespace Despacho
{
    public partial class frmDespachoVencido : Form
    {

        /// <summary>
        /// Acts on the first selected row only. SelectedRows[0] is read before any RowCount check,
        /// so with no selection the handler ends in the catch-all (Error 60). Remoting and web
        /// failures show a connectivity message and call conexion3g.conecta. The final catch-all
        /// shows a message without reconnecting.
        /// </summary>
        private void btnEliminarDespachadas_Click(object sender, EventArgs e)
        {
            // The ticket's stop lines pair abreviaturaTicket[i] with itemTicket[i], and the return
            // lists the same way. Each abbreviation list needs at least as many entries as its
            // item list, or the indexing below throws.
            List<String> itemTicket = new List<String>();
            List<string> abreviaturaTicket = new List<string>();
            List<string> itemTicketRegreso = new List<string>();
            List<String> abreviaturaTicketRegreso = new List<string>();
            try
            {

                // The log name depends on company and day only. For example, codigoEmpresa 7 gives
                // DESPACHO-VENCIDO_007_, then the day as dd-MM-yyyy, then .TXT, so every action of
                // one company on one day goes to the same file name. If mensajelog is still empty
                // at the end, nothing is logged.
                String nombreLog = "DESPACHO-VENCIDO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                String mensajelog = "";

                // The state cell is parsed through ToString. A DBNull or non-numeric value throws
                // here and lands in the catch-all. 2 takes the cut path, 1 the delete path, and
                // anything else gets the "already cut" message.
                if (int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoEstadoDespacho"].Value.ToString()) == 2)
                {
                    if (dgvMediasVueltasDespachadas.RowCount > 0)
                    {
                        // Only a dispatch whose arrival is still in the future can be cut.
                        // Otherwise Error 53 is shown and no log line is written.
                        if (Convert.ToDateTime(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["fechaHoraLLegada"].Value) > DateTime.Now)
                        {
                            String msgCorte;
                            // The group code is converted from codigoGrupo and the dispatch code
                            // is parsed from the grid cell. A remoting or web failure here jumps
                            // to its catch before the grid or the log is touched.
                            msgCorte = ctrlDespachoDinamicoGIT.CortarMediaVueltaDespacho(Convert.ToInt32(this.codigoGrupo), codigoEmpresa, int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString()));

                            // The log text is built now but written only at the end of the try
                            // block. If a later step throws, or the folder step returns early,
                            // this line is never written.
                            mensajelog = DateTime.Now.ToString("HH:mm:ss") + ", Se cortó un despacho. Empresa: " + codigoEmpresa + ", Despacho: " + dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString();
                            
                            // A ticket file is written only when the printer name is "local",
                            // compared case-insensitively. Any other printer name skips straight
                            // to the grid update.
                            if (nombreImpresora.ToLower() == "local")
                            {
                                List<string> ticketData = new List<string>();
                                // The stamp uses H, which is the hour without padding, followed by
                                // minutes and seconds. Two tickets in the same second get the same
                                // name, and the existence check below then refuses the second one.
                                string nombreTicket = "Ticket_DESPACHO-VENCIDO_Eliminado" + DateTime.Now.ToString("yyyyMMddHmmss") + ".txt";
                                string carpetaTicket = @"C:/tickets/";
                                try
                                {
                                    // If the folder cannot be created, the error is logged under
                                    // its own message and the handler returns. In that case the
                                    // cut call has already run, but the grid row is not updated
                                    // and the cut log line is not written.
                                    if (!Directory.Exists(carpetaTicket))
                                    {
                                        Directory.CreateDirectory(carpetaTicket);
                                    }
                                }
                                catch (Exception)
                                {
                                    nombreLog = "DESPACHO-VENCIDO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                                    mensajelog = DateTime.Now.ToString("HH:mm:ss") + ", Error al crear el directorio " + carpetaTicket + " para guardar los tickets.";
                                    ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(this.codigoGrupo), nombreLog, mensajelog);
                                    MessageBox.Show("Error al crear el directorio " + carpetaTicket + " para guardar los tickets.", "Error 61", MessageBoxButtons.OK);
                                    return;
                                }

                                // An existing ticket file only shows Error 62. The grid update and
                                // the log line still follow.
                                if (System.IO.File.Exists(carpetaTicket + nombreTicket))
                                {
                                    MessageBox.Show("El ticket ya existe en " + carpetaTicket, "Error 62", MessageBoxButtons.OK);
                                }
                                else
                                {
                                    // The ticket values come from the DataRow bound to CurrentRow,
                                    // read by position. Positions 7, 9, 12 and 15 depend on the
                                    // column order of the bound table, not on the grid's visible
                                    // columns.
                                    DataRow row = null;
                                    if (dgvMediasVueltasDespachadas.Rows.Count != 0)
                                    {
                                        DataRowView rowView = (DataRowView)dgvMediasVueltasDespachadas.CurrentRow.DataBoundItem;
                                        row = rowView.Row;
                                    }
                                    String salida = row.ItemArray[7].ToString();
                                    String llegada = row.ItemArray[9].ToString();
                                    String identificadorVehiculo = row.ItemArray[12].ToString();                                  
                                    String mv = row.ItemArray[15].ToString();
                                    // The first ticket line joins the four row values and the
                                    // form's descripcionLinea with ", ".
                                    ticketData.Add(salida + ", " + llegada + ", " + identificadorVehiculo + ", " + descripcionLinea + ", " + mv);

                                    for (int i = 0; i < itemTicket.Count; i++)
                                    {
                                        ticketData.Add(abreviaturaTicket[i] + " - " + itemTicket[i]);
                                    }

                                    // The return section is added only while chkRegreso is
                                    // checked. It is a blank line, then the return flag text from
                                    // the combo, then the return stop lines.
                                    if (chkRegreso.Checked)
                                    {
                                        ticketData.Add(" ");
                                        ticketData.Add(cboBanderaPorVistaRegreso.Text);
                                        for (int i = 0; i < itemTicketRegreso.Count; i++)
                                        {
                                            ticketData.Add(abreviaturaTicketRegreso[i] + " - " + itemTicketRegreso[i]);
                                        }
                                    }
                                    // Each list entry becomes one line of the new ticket file.
                                    System.IO.File.WriteAllLines(carpetaTicket + nombreTicket, ticketData);
                                }

                            }

                            // When cargarCheckVerCortadas returns false, the bound row is deleted
                            // from its view. Otherwise the row stays, with state 3 and label
                            // "Cortada". A later press on that row then falls through to the
                            // "already cut" message.
                            if (!cargarCheckVerCortadas())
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
                        else
                        {
                            MessageBox.Show("No se puede eliminar un despacho ya finalizado", "Error 53", MessageBoxButtons.OK);
                        }
                    }
                }
                else if (int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoEstadoDespacho"].Value.ToString()) == 1)
                {
                    if (dgvMediasVueltasDespachadas.RowCount > 0)
                    {   
                        // A code of 0 (not sent yet) skips the server call and deletes its
                        // pending file instead, named after its creation time, so the send does
                        // not dispatch it. The row is still removed or marked below and a log
                        // line is still written.
                        if (int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString()) != 0)
                        {
                            // The delete call passes only the group and the dispatch code, while
                            // the cut call also passes the company.
                            String msgEliminado = ctrlDespachoDinamicoGIT.EliminarMediaVueltaDespacho(Convert.ToInt32(this.codigoGrupo),int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString()));
                        }
                        else
                        {
                            // The pending file name uses the view code and the padded creation
                            // time. For example, codigoVista 4 and a creation time of 14:05:09
                            // give "vista4-Vencido-", the date as yyyyMMdd, then 140509.
                            eliminarArchivo("vista" + codigoVista + "-Vencido-" + Convert.ToDateTime(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["FechaHoraCreacion"].Value).ToString("yyyyMMddHHmmss"));
                        }

                        // The code is read before the row is deleted below, because the row is
                        // gone afterwards. A not-yet-sent dispatch is logged as Despacho: 0.
                        String codigoDespachoEliminado = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString();

                        mensajelog = DateTime.Now.ToString("HH:mm:ss") + ", Se eliminó un despacho. Empresa: " + codigoEmpresa + ", Despacho: " + codigoDespachoEliminado;

                        // This ticket block matches the cut path and uses the same "Eliminado"
                        // prefix, so the ticket file name alone does not tell a cut from a delete.
                        if (nombreImpresora.ToLower() == "local")
                        {
                            List<string> ticketData = new List<string>();
                            string nombreTicket = "Ticket_DESPACHO-VENCIDO_Eliminado" + DateTime.Now.ToString("yyyyMMddHmmss") + ".txt";
                            string carpetaTicket = @"C:/tickets/";
                            try
                            {
                                if (!Directory.Exists(carpetaTicket))
                                {
                                    Directory.CreateDirectory(carpetaTicket);
                                }
                            }
                            catch (Exception)
                            {
                                // The folder failure is logged and the handler returns. The server
                                // delete or the file removal has already happened at this point,
                                // but the row and the delete log line are left untouched.
                                nombreLog = "DESPACHO-VENCIDO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                                mensajelog = DateTime.Now.ToString("HH:mm:ss") + ", Error al crear el directorio " + carpetaTicket + " para guardar los tickets.";
                                ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(this.codigoGrupo), nombreLog, mensajelog);
                                MessageBox.Show("Error al crear el directorio " + carpetaTicket + " para guardar los tickets.", "Error 61", MessageBoxButtons.OK);
                                return;
                            }

                            if (System.IO.File.Exists(carpetaTicket + nombreTicket))
                            {
                                MessageBox.Show("El ticket ya existe en " + carpetaTicket, "Error 62", MessageBoxButtons.OK);
                            }
                            else
                            {
                                DataRow row = null;
                                if (dgvMediasVueltasDespachadas.Rows.Count != 0)
                                {
                                    DataRowView rowView = (DataRowView)dgvMediasVueltasDespachadas.CurrentRow.DataBoundItem;
                                    row = rowView.Row;
                                }
                                String salida = row.ItemArray[7].ToString();
                                String llegada = row.ItemArray[9].ToString();
                                String identificadorVehiculo = row.ItemArray[12].ToString();
                                String mv = row.ItemArray[15].ToString();
                                ticketData.Add(salida + ", " + llegada + ", " + identificadorVehiculo + ", " + descripcionLinea + ", " + mv);

                                for (int i = 0; i < itemTicket.Count; i++)
                                {
                                    ticketData.Add(abreviaturaTicket[i] + " - " + itemTicket[i]);
                                }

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
                            }
                        }

                        // This is the same rule as after a cut. Without the cut-view check the row
                        // is deleted; with it the row is marked state 3, "Cortada".
                        if (!cargarCheckVerCortadas())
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
                    // This is reached for any state code other than 1 or 2, including the 3 that
                    // this handler itself sets.
                    MessageBox.Show("El despacho ya se encuentra cortado.", "Despacho cortado", MessageBoxButtons.OK);
                }

                // Only the branches that acted set mensajelog. The Error 53 path and the "already
                // cut" path leave it empty and log nothing.
                if (mensajelog != "")
                {
                        ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(this.codigoGrupo), nombreLog, mensajelog);
                }

                // The flag is cleared only when the try block finishes. Every catch leaves it as
                // it was.
                actualizarDespachadas = false;

            }
            catch (System.Runtime.Remoting.RemotingTimeoutException)
            {
                // RemotingTimeoutException derives from RemotingException, so it must be caught
                // first to get its own Error 55 caption.
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error 55", MessageBoxButtons.OK);
                // After the message, the connection is re-established before the user retries.
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error 56", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.ServerException)
            {
                MessageBox.Show(Resources.Resources.mensajeServidor.ToString(), "Error 57", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Reflection.TargetInvocationException)
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 58", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Net.WebException)
            {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error 59", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch
            {
                // The catch-all covers parse failures, a missing selection, a null row and file
                // write errors. It does not reconnect.
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 60", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Clears the entry boxes and the edit state. crear is tested before it is reset, so the
        /// distribution codes survive only when the fields are cleared while creating. A non-empty
        /// nombreArchivo is passed to cambiarExtensionArchivo with false and then emptied, so the
        /// rename is not repeated on the next clear.
        /// </summary>
        private void LimpiarCampos()
        {
            txtIdentificador.Text  = "";
            txtSale.Text  = "";
            txtSectorComun.Text  = "";
            txtLlegada.Text  = "";
            txtSalidaReg.Text  = "";
            if (!crear)
            {
                codigoDistribucionHoraria = 0;
                codigoDistribucionHorariaRegreso = 0;
            }
            if (nombreArchivo != "")
            {
                cambiarExtensionArchivo(nombreArchivo, false);
                nombreArchivo = "";
            }
            txtIdentificador.Enabled  = true;
            crear = false;
            codigoMediaVuelta = 0;
            codigoMediaVueltaDespacho = "0";
            codigoMediaVueltaModificada = 0;
        }

        /// <summary>
        /// Closes the two ticket objects in separate try blocks and ignores any error. A failure on
        /// the outbound ticket does not keep the return ticket open, and neither one stops the form
        /// from closing.
        /// </summary>
        private void frmDespachoVencido_FormClosed(object sender, FormClosedEventArgs e)
        {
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
        /// Reads the detail file and finds the "orden" of the first row whose abreviaturaPP
        /// matches. It then sums "duracion" over all rows with orden up to that value. For example,
        /// orders 1, 2, 3 with durations 5, 7, 4 and a match at order 2 give 12. With no match,
        /// orden is 0, so only rows with orden 0 or less count. Any read or convert error returns
        /// -1, which callers must tell apart from 0.
        /// </summary>
        private int SumarMinutos(string nombreArchivoDestalleDistribucion, string abreviaturaSectorComun)
        {
            DataTable tabla;
            int acum;
            int devolver;
            try
            {
                tabla = GestionDeArchivos.LeerArchivo(nombreArchivoDestalleDistribucion, Archivo.RutaCarpetaVista(codigoVista));
                int orden = (from fila in tabla.AsEnumerable() where (fila["abreviaturaPP"].ToString() == abreviaturaSectorComun) select Convert.ToInt32(fila["orden"])).FirstOrDefault();
                acum = (from x in tabla.AsEnumerable() where (Convert.ToInt32(x["orden"]) <= orden) select Convert.ToInt32(x["duracion"])).Sum();

                devolver = acum;
                return devolver;
            }
            catch (Exception)
            {
                return -1;
            }
        }
        /// <summary>
        /// Returns the codigoDistribucionHorariaGenerada of the first row whose duracion equals the
        /// given value. It returns 0 both when no row matches and when reading or converting fails,
        /// so 0 means "not found" in either case.
        /// </summary>
        public int RecuperarCodigoDistribucionHorariaPorCodigoBanderaVistaYCodigoTipoDistribucionHorariaVistaYDuracion(string nombreArchivoDistribucion, int duracion)
        {
            int codigoDistribucionHoraria = 0;
            DataTable tabla;
            try
            {
                tabla = GestionDeArchivos.LeerArchivo(nombreArchivoDistribucion, Archivo.RutaCarpetaVista(codigoVista));
                codigoDistribucionHoraria = 
                    (from fila in tabla.AsEnumerable()
                        where Convert.ToInt32(fila["duracion"]) == duracion
                        select Convert.ToInt32(fila["codigoDistribucionHorariaGenerada"])).FirstOrDefault();
            }
            catch (Exception)
            {
            }
            return codigoDistribucionHoraria;
        }
        /// <summary>
        /// Copies into a new table the rows of the outbound or return flag table whose
        /// codigoBanderaGenerada matches. When none match, the result is an empty table with the
        /// same columns.
        /// </summary>
        public DataTable RecuperarBanderaPorCodigoBanderaVista(bool ida, int codigoBanderaGenerada)
        {
            DataTable tablaBanderas = new DataTable();
           if (ida)
            {
                // Clone copies only the schema. Aggregate then seeds with that empty clone and
                // adds each match by position, so the eight fields must follow the source table's
                // column order.
                tablaBanderas = this.tablaBanderasIda.Clone();
                tablaBanderas = tablaBanderasIda.AsEnumerable()
                    .Where(fila => Convert.ToInt32(fila["codigoBanderaGenerada"]) == codigoBanderaGenerada)
                    .Select(fila => new { codigoBanderaPorVistaEscritorio = fila["codigoBanderaPorVistaEscritorio"],
                        codigoBandera = fila["codigoBandera"],
                        descripcionBandera = fila["descripcionBandera"],
                        abreviaturaBandera = fila["abreviaturaBandera"],
                        sentido = fila["sentido"],
                        codigoBanderaGenerada = fila["codigoBanderaGenerada"],
                        color = fila["color"],
                        posicionImpDespacho = fila["posicionImpDespacho"]
                    })
                    .Aggregate(tablaBanderas, (dt, r) => { dt.Rows.Add(r.codigoBanderaPorVistaEscritorio, r.codigoBandera, 
                        r.descripcionBandera, r.abreviaturaBandera, r.sentido, r.codigoBanderaGenerada, r.color, r.posicionImpDespacho); 
                        return dt; });
            }
           else
           {
                // The return branch works the same way on tablaBanderasRegreso, with the same
                // positional column order.
                tablaBanderas = this.tablaBanderasRegreso.Clone();
                tablaBanderas = tablaBanderasRegreso.AsEnumerable()
                    .Where(fila => Convert.ToInt32(fila["codigoBanderaGenerada"]) == codigoBanderaGenerada)
                    .Select(fila => new { codigoBanderaPorVistaEscritorio = fila["codigoBanderaPorVistaEscritorio"],
                        codigoBandera = fila["codigoBandera"],
                        descripcionBandera = fila["descripcionBandera"],
                        abreviaturaBandera = fila["abreviaturaBandera"],
                        sentido = fila["sentido"],
                        codigoBanderaGenerada = fila["codigoBanderaGenerada"],
                        color = fila["color"],
                        posicionImpDespacho = fila["posicionImpDespacho"]
                    })
                    .Aggregate(tablaBanderas, (dt, r) => { dt.Rows.Add(r.codigoBanderaPorVistaEscritorio, r.codigoBandera, 
                        r.descripcionBandera, r.abreviaturaBandera, r.sentido, r.codigoBanderaGenerada, r.color, r.posicionImpDespacho); 
                        return dt; });
            }
            return tablaBanderas;
        }
        /// <summary>
        /// Looks up the vehicle code of the first row whose identificador matches. A code of 0
        /// counts as absent. codigoVehiculo is written only when a vehicle is found, so otherwise
        /// the caller's value stays as it was. Any exception returns false.
        /// </summary>
        public bool ValidarExistenciaDeVehiculo(string identificadorVehiculo, ref int codigoVehiculo)
        {
            bool existe = false;
            int cod;
            bool devolver;
            try
            {
                cod = (from fila in tablaVehiculos.AsEnumerable()
                            where fila["identificador"].ToString() == identificadorVehiculo
                            select Convert.ToInt32(fila["codigoVehiculo"])).FirstOrDefault();
                if (cod != 0)
                {
                    codigoVehiculo = cod;
                    existe = true;
                }
                else
                {
                    existe = false;
                }
                devolver = existe;
                return devolver;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a copy of the first range row whose codigoBandera matches, whose sentido matches
        /// ignoring case, and whose horaDesde to horaHasta span contains horaSalida, both ends
        /// included. The result has zero or one row. Only ranges with horaDesde not later than
        /// horaHasta can match.
        /// </summary>
        public DataTable RecuperarDistribucionHorariaPorBanderaYHoraDeSalida(string horaSalida, int codigoBandera, string sentido)
        {
            DataTable rangoHorarios = tablaRangosHorarios.Clone();
            for (int i = 0; i < tablaRangosHorarios.Rows.Count; i++)
            {
                if ( int.Parse(tablaRangosHorarios.Rows[i]["codigoBandera"].ToString())==codigoBandera &&
                    tablaRangosHorarios.Rows[i]["sentido"].ToString().ToUpper() == sentido.ToUpper())
                {
                    if (Convert.ToDateTime(horaSalida) >= Convert.ToDateTime(tablaRangosHorarios.Rows[i]["horaDesde"]) &&
                        Convert.ToDateTime(horaSalida) <= Convert.ToDateTime(tablaRangosHorarios.Rows[i]["horaHasta"]))
                    {
                        rangoHorarios.ImportRow(tablaRangosHorarios.Rows[i]);
                        break;
                    }
                }
            }

            return rangoHorarios;
        }
        /// <summary>
        /// Turns the detail rows into one row with columns PP0, PP1 and so on, each holding that
        /// step's duration. For example, durations 5, 7, 4 give PP0=5, PP1=7, PP2=4. The single row
        /// is added first, and the columns added afterwards extend it.
        /// </summary>
        private DataTable RecuperarDetallesDistribucionHoraria(int codigoDistribucionHoraria)
        {
            DataTable detallexDistribucionHoraria =new DataTable();
            DataTable duraciones = new DataTable();
            detallexDistribucionHoraria = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHoraria), Archivo.RutaCarpetaVista(codigoVista));
            duraciones.Rows.Add();
            for (int i = 0; i < detallexDistribucionHoraria.Rows.Count; i++)
            {
                duraciones.Columns.Add("PP" + i.ToString());
                duraciones.Rows[0][i] = detallexDistribucionHoraria.Rows[i]["duracion"];
            }
            return duraciones;
        }

        /// <summary>
        /// Fills the outbound passing times, and the return times when the return codes allow it,
        /// for the ticket. Each cumulative time goes in column 0 of a new row, so the caller's time
        /// tables need at least one column. For example, departure 08:00 with durations 5, 7, 4
        /// gives 08:05, 08:12, 08:16.
        /// </summary>
        private void recuperarDatosImpresionMediaVueltaDespacho(int codigoDistribucionHoraria, int codigoBandera, ref DataTable tablaHoraPasoIda, ref DataTable tablaNombrePuntoDePasoPasoIda,
            int codigoDistribucionHorariaRegreso, int codigoBanderaRegreso, ref DataTable tablaHoraPasoRegreso, ref DataTable tablaNombrePuntoDePasoPasoRegreso,
            DateTime salida, DateTime salidaRegreso)
        {
            string mensajeLog = "";
            try
            {
                DataTable tablaDuraciones = new DataTable();
                DataTable tablaDuracionesReg = new DataTable();
                // mensajeLog records the last step reached so the catch can log which stage threw.
                // Errors are logged and passed on, so no ticket is printed from partly filled tables.
                mensajeLog = "1";
                tablaDuraciones = this.RecuperarDetallesDistribucionHoraria(codigoDistribucionHoraria);
                if(codigoDistribucionHorariaRegreso>0)
                {
                    mensajeLog = "1b";
                    tablaDuracionesReg = RecuperarDetallesDistribucionHoraria(codigoDistribucionHorariaRegreso);
                }
                
                mensajeLog = "2";
                tablaNombrePuntoDePasoPasoIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHoraria), Archivo.RutaCarpetaVista(codigoVista));
                if(codigoDistribucionHorariaRegreso>0)
                {
                    mensajeLog = "2b";
                    tablaNombrePuntoDePasoPasoRegreso = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHorariaRegreso), Archivo.RutaCarpetaVista(codigoVista));
                }
              

                // Clearing first makes Rows[i] point at the row just added. Otherwise index i
                // would overwrite older rows.
                tablaHoraPasoIda.Rows.Clear();
                mensajeLog = "3";
                DateTime horaAux = salida;
                for (int i = 0; i < tablaDuraciones.Columns.Count; i++)
                {
                    horaAux = horaAux.AddMinutes(int.Parse(tablaDuraciones.Rows[0][i].ToString()));
                    tablaHoraPasoIda.Rows.Add();
                    tablaHoraPasoIda.Rows[i][0] = horaAux.ToString("HH:mm");
                }

                // Return times need both a return flag and a return distribution code above 0. If
                // either is missing, tablaHoraPasoRegreso is left as the caller passed it, not
                // cleared.
                if (codigoBanderaRegreso > 0 && codigoDistribucionHorariaRegreso>0)
                {
                    tablaHoraPasoRegreso.Rows.Clear();
                    mensajeLog = "3b";
                    horaAux = salidaRegreso;
                    for (int i = 0; i < tablaDuracionesReg.Columns.Count; i++)
                    {
                        horaAux = horaAux.AddMinutes(int.Parse(tablaDuracionesReg.Rows[0][i].ToString()));
                        tablaHoraPasoRegreso.Rows.Add();
                        tablaHoraPasoRegreso.Rows[i][0] = horaAux.ToString("HH:mm");
                    }
                }
            }
            catch(Exception ex)
            {
                // The error line names the last step marker reached, for example "Linea: 2b". The
                // bare throw then hands the original exception on to the caller.
                String nombreLog = "DESPACHO-VENCIDO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                String mensajelog = DateTime.Now.ToString("HH:mm:ss") + ", Error en recuperarDatosImpresionMediaVueltaDespacho. Excepcion: "+ex.Message+". Linea: "+mensajeLog;
                ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(this.codigoGrupo), nombreLog, mensajelog);
                throw;
            }
        }
    }
}
