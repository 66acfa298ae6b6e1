/*
 * Reprints the ticket of a dispatched half-round selected in dgvMediasVueltasDespachadas, cuts or
 * deletes such dispatches and logs it to a daily file, writes an XML file marking half-rounds for
 * removal, and handles the form's clear, exit, close, timer and F10 key events. A reprint starts
 * in reimpresion_Click, which parses the selected grid row and calls ReImprimirTicket.
 * ReImprimirTicket loads the times through recuperarDatosImpresionMediaVueltaDespacho and then,
 * depending on nombreImpresora, opens TicketDespacho windows, writes a text file or opens
 * frmImpresionT88. The form fields ticketIDA, ticketREG and isIdayVueltaimpresa carry ticket state
 * between reprints and into the close handler, and nombreArchivo and crear link the clear and exit
 * buttons. Remoting and network failures in the reprint, deletion and dispatch-timer paths show a
 * message and call conexion3g.conecta().
 */
using BibliotecaDespacho;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TicketDespacho;

namespace Despacho
{
    public partial class frmDespachoPrincipal : Form
    {
        /// <summary>
        /// Rebuilds the ticket for one dispatch from its outbound (ida) and, when conRegreso is
        /// true, return (regreso) legs. The regreso arguments are ignored for the flag lookup when
        /// conRegreso is false, but they are still passed to the data loader. The output depends on
        /// nombreImpresora: a name containing the marker text checked below opens TicketDespacho
        /// windows, the exact name "Local" writes a text file, and any other name opens
        /// frmImpresionT88. Every failure is caught here and shown as a message, so the caller gets
        /// no error back.
        /// </summary>
        private void ReImprimirTicket(int codigoDespacho, DateTime salidaReImprimirTicket, bool conRegreso, DateTime salidaRegresoReImprimirTicket, int codigoBanderaGeneradaIdaReImprimirTicket, int codigoBanderaGeneradaRegresoReImprimirTicket, int codigoDistribucionHorariaIdaReImprimirTicket, int codigoDistribucionHorariaRegresoReImprimirTicket)
        {
            try
            {
                // Each table starts with one unnamed column and is passed by ref to the loader.
                // After the call, only column 0 of each table's rows is read, so each table serves
                // as a plain list of strings.
                DataTable banderaMedioVueltaIda = new DataTable();
                banderaMedioVueltaIda.Columns.Add();
                DataTable banderaMedioVueltaRegreso = new DataTable();
                banderaMedioVueltaRegreso.Columns.Add();
                DataTable lineaIda = new DataTable();
                lineaIda.Columns.Add();
                DataTable lineaRegreso = new DataTable();
                lineaRegreso.Columns.Add();
                // The times lists come from the flag tables and the timesLineas lists come from
                // the line tables. ticket and ticketRegreso are filled only for a combined
                // outbound-and-return ticket.
                List<string> timesIda = new List<string>();
                List<string> timesRegreso = new List<string>();
                List<string> timesLineasIda = new List<string>();
                List<string> timesLineasRegreso = new List<string>();
                List<string> ticket = new List<string>();
                List<string> ticketRegreso = new List<string>();
                // Trim makes a name made only of spaces count as unconfigured. In that case the
                // user sees the message and nothing is closed, loaded or printed.
                if (nombreImpresora.Trim() == "")
                {
                    MessageBox.Show(Despacho.Resources.Resources.mensajeImpresoraDesconfigurada.ToString());
                }
                else
                {
                    // A value of 0 remains when no matching generated flag is found, and for the
                    // return leg whenever conRegreso is false.
                    int codigoBanderaIda = 0;
                    int codigoBanderaRegreso = 0;
                    // se cierran y destruyen los tickets
                    if (ticketIDA != null)
                    {
                        // Windows from an earlier print are closed before new ones are assigned.
                        // ticketREG is only checked inside this block, so it is left open if
                        // ticketIDA is null.
                        ticketIDA.Close();
                        ticketIDA.Dispose();
                        if (ticketREG != null)
                        {
                            ticketREG.Close();
                            ticketREG.Dispose();
                        }
                    }
                    // The flag codes are those of the dispatch's own generated flags, found in
                    // the view's flag tables; a generated code not there leaves 0.
                    codigoBanderaIda = tablaBanderasIda.AsEnumerable().Where(ba => Convert.ToInt32(ba["codigoBanderaGenerada"]) == codigoBanderaGeneradaIdaReImprimirTicket).Select(ba => Convert.ToInt32(ba["codigoBandera"])).FirstOrDefault();
                    if (conRegreso)
                    {
                        codigoBanderaRegreso = tablaBanderasRegreso.AsEnumerable().Where(ba => Convert.ToInt32(ba["codigoBanderaGenerada"]) == codigoBanderaGeneradaRegresoReImprimirTicket).Select(ba => Convert.ToInt32(ba["codigoBandera"])).FirstOrDefault();
                    }
                    // Arguments go in groups: the outbound distribution, generated flag and two
                    // tables, then the same four for the return leg, then both departure times.
                    recuperarDatosImpresionMediaVueltaDespacho(codigoDistribucionHorariaIdaReImprimirTicket, codigoBanderaGeneradaIdaReImprimirTicket, ref banderaMedioVueltaIda, ref lineaIda, codigoDistribucionHorariaRegresoReImprimirTicket, codigoBanderaGeneradaRegresoReImprimirTicket, ref banderaMedioVueltaRegreso, ref lineaRegreso, salidaReImprimirTicket, salidaRegresoReImprimirTicket);
                    // These four loops turn column 0 of each table into strings. Row order is
                    // kept, so position i in a times list matches position i in the list of lines
                    // built from the same leg.
                    for (int i = 0; i < banderaMedioVueltaIda.Rows.Count; i++)
                    {
                        timesIda.Add(banderaMedioVueltaIda.Rows[i][0].ToString());
                    }
                    for (int i = 0; i < banderaMedioVueltaRegreso.Rows.Count; i++)
                    {
                        timesRegreso.Add(banderaMedioVueltaRegreso.Rows[i][0].ToString());
                    }
                    for (int i = 0; i < lineaIda.Rows.Count; i++)
                    {
                        timesLineasIda.Add(lineaIda.Rows[i][0].ToString());
                    }
                    for (int i = 0; i < lineaRegreso.Rows.Count; i++)
                    {
                        timesLineasRegreso.Add(lineaRegreso.Rows[i][0].ToString());
                    }

                    // A combined ticket needs the imprimirIdaVuelta parameter and at most 8
                    // outbound times. For example, 5 outbound and 3 return times fill both lists
                    // and set the flag. With 5 outbound and 0 return times, only ticket is filled
                    // and the flag stays false.
                    if (recuperarParametros(imprimirIdaVuelta) && timesIda.Count <= 8)
                    {
                        for (int i = 0; i < banderaMedioVueltaIda.Rows.Count; i++)
                        {
                            ticket.Add(banderaMedioVueltaIda.Rows[i][0].ToString());
                        }
                        if (timesRegreso.Count > 0 && timesRegreso.Count <= 8)
                        {
                            for (int i = 0; i < banderaMedioVueltaRegreso.Rows.Count; i++)
                            {
                                ticketRegreso.Add(banderaMedioVueltaRegreso.Rows[i][0].ToString());
                            }
                            // This flag is read by the combined-ticket test and the return-ticket
                            // test in the next branch, and it is cleared only at the end of that
                            // branch.
                            isIdayVueltaimpresa = true;
                        }
                    }

                    // The printer name picks one of three outputs. This test is a substring match,
                    // so any name containing the marker text goes this way before the "Local" test
                    // is made.
                    if (nombreImpresora.Contains("Zebra"))
                    {
                        // A one-row table with a "codigo" column is the lookup key for
                        // RecuperarBanderasPorCodigo. It is cleared and reused for the return
                        // code, which is 0 when conRegreso is false.
                        DataTable necesarioZebra = new DataTable();
                        necesarioZebra.Columns.Add("codigo");
                        necesarioZebra.Rows.Add(codigoBanderaIda);
                        // Rows[0] is read from both lookup results further on. If a lookup returns
                        // no rows, that read throws and the generic catch shows the application
                        // error message.
                        DataTable datosBanderaIda = ctrlDespachoDinamicoGIT.RecuperarBanderasPorCodigo(Convert.ToInt32(codigoGrupo), codigoEmpresa, necesarioZebra);
                        necesarioZebra.Rows.Clear();
                        necesarioZebra.Rows.Add(codigoBanderaRegreso);
                        DataTable datosBanderaRegreso = ctrlDespachoDinamicoGIT.RecuperarBanderasPorCodigo(Convert.ToInt32(codigoGrupo), codigoEmpresa, necesarioZebra);
                        int maximoIda = 0;
                        maximoIda = maximoIda * 22;
                        // The combined branch titles the ticket with both flag abbreviations,
                        // joined as "ida- regreso". It passes the filled ticket and ticketRegreso
                        // lists and posicionTicketImpresionJuntas.
                        if ((recuperarParametros(imprimirTicket)) && (recuperarParametros(imprimirIdaVuelta)) && isIdayVueltaimpresa)
                        {
                            ticketIDA = new TicketDespacho.TicketDespacho(this.dgvMediasVueltasDespachadas.Top + 20, this.dgvMediasVueltasDespachadas.Width + 50, 0, datosBanderaIda.Rows[0]["abreviaturaBandera"].ToString() + "- " + datosBanderaRegreso.Rows[0]["abreviaturaBandera"].ToString(), "L: " + cboChofer.Text + " C: " + this.txtIdentificador.Text, ticket, this.nombreImpresora, true, true, this.posicionTicketImpresionJuntas, ticketRegreso);
                            ticketIDA.Show();
                        }
                        else if ((recuperarParametros(imprimirTicket)) && (recuperarParametros(mostrarPantalla)))
                        {
                            // In every branch the two booleans follow imprimirTicket and
                            // mostrarPantalla, in that order. This branch passes both as true.
                            ticketIDA = new TicketDespacho.TicketDespacho(this.dgvMediasVueltasDespachadas.Top + 20, this.dgvMediasVueltasDespachadas.Width + 50, maximoIda, datosBanderaIda.Rows[0]["abreviaturaBandera"].ToString(), "L: " + cboChofer.Text + " C: " + this.txtIdentificador.Text, timesIda, this.nombreImpresora, true, true, 0, null);
                            ticketIDA.Show();
                        }
                        else if ((recuperarParametros(imprimirTicket)) && !(recuperarParametros(mostrarPantalla)))
                        {
                            // With printing on and display off, the window is shown and then
                            // closed at once, so ticketIDA refers to a closed form after this.
                            ticketIDA = new TicketDespacho.TicketDespacho(this.dgvMediasVueltasDespachadas.Top + 20, this.dgvMediasVueltasDespachadas.Width + 50, maximoIda, datosBanderaIda.Rows[0]["abreviaturaBandera"].ToString(), "L: " + cboChofer.Text + " C: " + this.txtIdentificador.Text, timesIda, this.nombreImpresora, true, false, 0, null);
                            ticketIDA.Show();
                            ticketIDA.Close();
                        }
                        else if (!(recuperarParametros(imprimirTicket)) && (recuperarParametros(mostrarPantalla)))
                        {
                            // If neither imprimirTicket nor mostrarPantalla is set, none of the
                            // branches builds an outbound ticket.
                            ticketIDA = new TicketDespacho.TicketDespacho(this.dgvMediasVueltasDespachadas.Top + 20, this.dgvMediasVueltasDespachadas.Width + 50, maximoIda, datosBanderaIda.Rows[0]["abreviaturaBandera"].ToString(), "L: " + cboChofer.Text + " C: " + this.txtIdentificador.Text, timesIda, this.nombreImpresora, false, true, 0, null);
                            ticketIDA.Show();
                        }
                        // A separate return ticket is made only when the legs were not already
                        // combined above, which also needs imprimirTicket.
                        if (conRegreso && !(isIdayVueltaimpresa && recuperarParametros(imprimirTicket)))
                        {
                            // The return ticket uses the same three parameter cases. It is placed
                            // at the grid's Top plus 245, which is 225 pixels below the outbound
                            // window at Top plus 20.
                            int maximoRegreso = 0;
                            maximoRegreso = maximoRegreso * 22;
                            if ((recuperarParametros(imprimirTicket)) && (recuperarParametros(mostrarPantalla)))
                            {
                                ticketREG = new TicketDespacho.TicketDespacho(this.dgvMediasVueltasDespachadas.Top + 245, this.dgvMediasVueltasDespachadas.Width + 50, maximoRegreso, datosBanderaRegreso.Rows[0]["abreviaturaBandera"].ToString(), "L: " + cboChofer.Text + " C: " + this.txtIdentificador.Text, timesRegreso, this.nombreImpresora, true, true, 0, null);
                                ticketREG.Show();
                            }
                            else
                                if ((recuperarParametros(imprimirTicket)) && !(recuperarParametros(mostrarPantalla)))
                            {
                                // This is the print-only case for the return leg: the window is
                                // shown and then closed immediately.
                                ticketREG = new TicketDespacho.TicketDespacho(this.dgvMediasVueltasDespachadas.Top + 245, this.dgvMediasVueltasDespachadas.Width + 50, maximoRegreso, datosBanderaRegreso.Rows[0]["abreviaturaBandera"].ToString(), "L: " + cboChofer.Text + " C: " + this.txtIdentificador.Text, timesRegreso, this.nombreImpresora, true, false, 0, null);
                                ticketREG.Show();
                                ticketREG.Close();
                            }
                            else
                                    if (!(recuperarParametros(imprimirTicket)) && (recuperarParametros(mostrarPantalla)))
                            {
                                // This is the display-only case for the return leg, built with
                                // printing off.
                                ticketREG = new TicketDespacho.TicketDespacho(this.dgvMediasVueltasDespachadas.Top + 245, this.dgvMediasVueltasDespachadas.Width + 50, maximoRegreso, datosBanderaRegreso.Rows[0]["abreviaturaBandera"].ToString(), "L: " + cboChofer.Text + " C: " + this.txtIdentificador.Text, timesRegreso, this.nombreImpresora, false, true, 0, null);
                                ticketREG.Show();
                            }
                        }
                        // The flag is cleared here so the next reprint decides on a combined
                        // ticket from its own data.
                        isIdayVueltaimpresa = false;
                    }
                    else
                    {
                        // The "Local" name writes the ticket to a text file instead of printing
                        // it.
                        if (nombreImpresora == "Local")
                        {
                            List<string> lineasTicket = new List<string>();
                            // The file name is built from codigoDespacho. For example, dispatch
                            // 1534 gives Ticket_Despacho1534.txt in the fixed tickets directory.
                            string ticketNombreArchivo = "Ticket_Despacho" + codigoDespacho.ToString() + ".txt";
                            string ticketDirectorio = "C:/tickets/";
                            // If the directory cannot be created, a message is shown and the
                            // method returns without writing.
                            if (!Directory.Exists(ticketDirectorio))
                            {
                                try
                                {
                                    Directory.CreateDirectory(ticketDirectorio);
                                }
                                catch
                                {
                                    MessageBox.Show("Error al crear el directorio de tickets", "Error", MessageBoxButtons.OK);
                                    return;
                                }
                            }
                            // respuesta stays None when no file exists yet. Because of that, the
                            // write below runs either on a Yes answer or when there was nothing to
                            // overwrite, and a No answer skips it.
                            DialogResult respuesta = DialogResult.None;
                            if (File.Exists((ticketDirectorio + ticketNombreArchivo)))
                            {
                                respuesta = MessageBox.Show("El ticket ya existe, esta seguro que desea sobreescribirlo?", "Atención", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                            }
                            if (respuesta == DialogResult.Yes || respuesta == DialogResult.None)
                            {
                                try
                                {
                                    // The header line is the current text of the outbound flag
                                    // combo on the form, not a value loaded for the dispatch.
                                    lineasTicket.Add(cboBanderaPorVista.Text);
                                    // Each line joins the line value and the time at the same
                                    // index, for example "12 - 08:15". If timesLineasIda is
                                    // shorter than timesIda, the loop throws and the inner catch
                                    // shows the save error.
                                    for (int i = 0; i < timesIda.Count; i++)
                                    {
                                        lineasTicket.Add(timesLineasIda[i] + " - " + timesIda[i]);
                                    }
                                    if (conRegreso)
                                    {
                                        // A blank line separates the outbound block from the
                                        // return block, which uses the return flag combo's text as
                                        // its header.
                                        lineasTicket.Add(" ");
                                        lineasTicket.Add(cboBanderaPorVistaRegreso.Text);
                                        for (int i = 0; i < timesRegreso.Count; i++)
                                        {
                                            lineasTicket.Add(timesLineasRegreso[i] + " - " + timesRegreso[i]);
                                        }
                                    }
                                    // WriteAllLines replaces the whole file, which is why
                                    // overwriting an existing file is confirmed first.
                                    File.WriteAllLines((ticketDirectorio + ticketNombreArchivo), lineasTicket);
                                    MessageBox.Show("El ticket se guardo correctamente en " + ticketDirectorio, "Atención", MessageBoxButtons.OK);
                                }
                                catch (Exception )
                                {
                                    MessageBox.Show("Error al intentar guardar el ticket", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                }
                            }
                        }
                        else
                        {
                            // usb is true only for the single printer name compared here, and it
                            // is passed on to frmImpresionT88.
                            bool usb = false;
                            if (nombreImpresora == "T88USB")
                                usb = true;
                            // For this output, the form's chkRegreso checkbox decides whether
                            // return data is included, not the conRegreso argument.
                            if (chkRegreso.Checked)
                            {
                                if (recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                                {
                                    // cboServicios.SelectedValue is parsed as an int. If no
                                    // service is selected, or the value is not numeric, this
                                    // throws and the generic catch handles it.
                                    frm = new frmImpresionT88(this.dgvMediasVueltasDespachadas.Top + 20, this.dgvMediasVueltasDespachadas.Width + 50, this.cboBanderaPorVista.Text, this.cboBanderaPorVistaRegreso.Text, int.Parse(this.cboServicios.SelectedValue.ToString()), this.cboChofer.Text, timesIda, timesRegreso, timesLineasIda, timesLineasRegreso, true, true, usb);
                                    frm.Show();
                                }
                                else if ((recuperarParametros(imprimirTicket)) && !(recuperarParametros(mostrarPantalla)))
                                {
                                    // This is the print-only case: frm is shown and then closed at
                                    // once.
                                    frm = new frmImpresionT88(this.dgvMediasVueltasDespachadas.Top + 20, this.dgvMediasVueltasDespachadas.Width + 50, this.cboBanderaPorVista.Text, this.cboBanderaPorVistaRegreso.Text, int.Parse(this.cboServicios.SelectedValue.ToString()), this.cboChofer.Text, timesIda, timesRegreso, timesLineasIda, timesLineasRegreso, true, false, usb);
                                    frm.Show();
                                    frm.Close();
                                }
                                else if (!(recuperarParametros(imprimirTicket)) && (recuperarParametros(mostrarPantalla)))
                                {
                                    frm = new frmImpresionT88(this.dgvMediasVueltasDespachadas.Top + 20, this.dgvMediasVueltasDespachadas.Width + 50, this.cboBanderaPorVista.Text, this.cboBanderaPorVistaRegreso.Text, int.Parse(this.cboServicios.SelectedValue.ToString()), this.cboChofer.Text, timesIda, timesRegreso, timesLineasIda, timesLineasRegreso, false, true, usb);
                                    frm.Show();
                                }
                            }
                            else
                            {
                                if (recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                                {
                                    // Without a return leg, the return title is "" and both return
                                    // lists are passed as null.
                                    frm = new frmImpresionT88(this.dgvMediasVueltasDespachadas.Top + 20, this.dgvMediasVueltasDespachadas.Width + 50, this.cboBanderaPorVista.Text, "", int.Parse(this.cboServicios.SelectedValue.ToString()), this.cboChofer.Text, timesIda, null, timesLineasIda, null, true, true, usb);
                                    frm.Show();
                                }
                                else if ((recuperarParametros(imprimirTicket)) && !(recuperarParametros(mostrarPantalla)))
                                {
                                    frm = new frmImpresionT88(this.dgvMediasVueltasDespachadas.Top + 20, this.dgvMediasVueltasDespachadas.Width + 50, this.cboBanderaPorVista.Text, "", int.Parse(this.cboServicios.SelectedValue.ToString()), this.cboChofer.Text, timesIda, null, timesLineasIda, null, true, false, usb);
                                    frm.Show();
                                    frm.Close();
                                }
                                else if (!(recuperarParametros(imprimirTicket)) && (recuperarParametros(mostrarPantalla)))
                                {
                                    frm = new frmImpresionT88(this.dgvMediasVueltasDespachadas.Top + 20, this.dgvMediasVueltasDespachadas.Width + 50, this.cboBanderaPorVista.Text, "", int.Parse(this.cboServicios.SelectedValue.ToString()), this.cboChofer.Text, timesIda, null, timesLineasIda, null, false, true, usb);
                                    frm.Show();
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Runtime.Remoting.RemotingTimeoutException)
            {
                // RemotingTimeoutException must be caught before RemotingException, because it
                // derives from it. Both show the connection message and reconnect through
                // conexion3g.
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK); conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK); conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.ServerException)
            {
                // A server-side remoting error shows the server message but still reconnects.
                MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error", MessageBoxButtons.OK); conexion3g.conecta();

            }
            catch (System.Reflection.TargetInvocationException)
            {
                // This catch shows the application error message and reconnects.
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK); conexion3g.conecta();
            }
            catch (System.Net.WebException)
            {
                // A WebException is treated as a connection loss, like the remoting cases.
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK); conexion3g.conecta();
            }
            catch
            {
                // Any other exception only shows the application error message and does not
                // reconnect.
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Reprints the first selected dispatched row, and only when isImprimeADespachar is set.
        /// </summary>
        private void reimpresion_Click(object sender, EventArgs e)
        {
            if (isImprimeADespachar && this.dgvMediasVueltasDespachadas.SelectedRows.Count > 0)
            {
                // Convert.ToString turns a null or DBNull cell into "". An empty return
                // distribution therefore means the row has no return leg.
                if (Convert.ToString(this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGeneradaRegreso"].Value) == "")
                {
                    // For an outbound-only row, the return arguments are placeholders:
                    // DateTime.Now for the time, 0 for the flag and -1 for the distribution.
                    ReImprimirTicket(
                    int.Parse(this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString()),
                    DateTime.Parse(this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salida"].Value.ToString()),
                    false,
                    DateTime.Now,
                    int.Parse(this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoBanderaGenerada"].Value.ToString()),
                    0,
                    int.Parse(this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGenerada"].Value.ToString()),
                    -1);
                }
                else
                {
                    // fechaCambio is DateTime.MinValue. It is sent as the return time when the
                    // return leg has no departure value.
                    DateTime fechaCambio = default(DateTime);
                    // The full return data is sent only when both the return distribution and
                    // salidaRegreso cells have values.
                    if (this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGeneradaRegreso"].Value.ToString() != "" && this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salidaRegreso"].Value.ToString() != "")
                    {
                        ReImprimirTicket(
                        int.Parse(this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString()),
                        DateTime.Parse(this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salida"].Value.ToString()),
                        true,
                        DateTime.Parse(this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salidaRegreso"].Value.ToString()),
                        int.Parse(this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoBanderaGenerada"].Value.ToString()),
                        int.Parse(this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoBanderaGeneradaRegreso"].Value.ToString()),
                        int.Parse(this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGenerada"].Value.ToString()),
                        int.Parse(this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGeneradaRegreso"].Value.ToString()));
                    }
                    else
                    {
                        // In this case conRegreso is still true, but the return flag and
                        // distribution are sent as 0, so the return flag lookup in
                        // ReImprimirTicket finds nothing and leaves 0.
                        ReImprimirTicket(
                        int.Parse(this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString()),
                        DateTime.Parse(this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salida"].Value.ToString()),
                        true,
                        fechaCambio,
                        int.Parse(this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoBanderaGenerada"].Value.ToString()),
                        0,
                        int.Parse(this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGenerada"].Value.ToString()),
                        0);
                    }

                }
            }
        }

        /// <summary>
        /// Autocompletes the driver combo as the user types. Navigation and deletion keys are
        /// ignored so the user can edit the text without it being refilled.
        /// </summary>
        private void cboChofer_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Delete || e.KeyCode == Keys.Prior || e.KeyCode == Keys.Next || e.KeyCode == Keys.Home || e.KeyCode == Keys.End)
            {
            }
            else
            {
                int i;
                String t = cboChofer.Text;
                // FindString returns the index of the first item whose text starts with t,
                // ignoring case, or -1 if none does. For example, typing "ab" selects an item
                // "ABC" and fills in its full text.
                i = cboChofer.FindString(t);
                if (i > -1)
                {
                    String s = cboChofer.GetItemText(cboChofer.Items[i]);
                    cboChofer.SelectedIndex = i;
                    cboChofer.Text = s;
                }
            }
        }

        /// <summary>
        /// Acts on the selected dispatched row according to codigoEstadoDespacho. In state 2 a
        /// dispatch that has not yet arrived is cut, in state 1 it is deleted, and any other state
        /// shows a message.
        /// </summary>
        private void btnEliminarDespachadas_Click(object sender, EventArgs e)
        {
            try
            {
                // The log name combines the company code padded to three digits with today's date.
                // For example, company 7 gives DESPACHO_007_ followed by the dd-MM-yyyy date and
                // .TXT.
                string archivoLog = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                string log = "";
                // SelectedRows[0] is read before any row check. If no row is selected, this throws
                // and the generic catch shows the application error message.
                if (int.Parse(this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoEstadoDespacho"].Value.ToString()) == 2)
                {
                    if (this.dgvMediasVueltasDespachadas.RowCount > 0)
                    {
                        // If the selected row has no dispatch code, the grid is reloaded, and the
                        // rest of this branch reads the selection after that reload.
                        if (this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString() == "")
                        {
                            this.CargarGrillaMVDespachadas();
                        }
                        // A row can only be cut while its arrival time is still in the future. A
                        // row that has already arrived is rejected as finished.
                        if (Convert.ToDateTime(this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["fechaHoraLLegada"].Value) > DateTime.Now)
                        {
                            string eliminar = ctrlDespachoDinamicoGIT.CortarMediaVueltaDespacho(Convert.ToInt32(codigoGrupo),codigoEmpresa, int.Parse(this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString()));
                            log = DateTime.Now.ToString("HH:mm:ss") + ", Se cortó un despacho. Empresa: " + codigoEmpresa.ToString() + ", Despacho: " + this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString();
                        }
                        else
                        {
                            MessageBox.Show("No se puede eliminar un despacho ya finalizado", "Error", MessageBoxButtons.OK);
                        }
                    }
                }
                else if (int.Parse(this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoEstadoDespacho"].Value.ToString()) == 1)
                {
                    if (this.dgvMediasVueltasDespachadas.RowCount > 0)
                    {
                        // Unlike the cut call, this deletion call receives only the group and the
                        // dispatch code, not the company code.
                        string eliminar = ctrlDespachoDinamicoGIT.EliminarMediaVueltaDespacho(Convert.ToInt32(codigoGrupo), int.Parse(this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString()));
                        log = DateTime.Now.ToString("HH:mm:ss") + ", Se eliminó un despacho. Empresa: " + codigoEmpresa.ToString() + ", Despacho: " + this.dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString();
                    }
                }
                else
                {
                    MessageBox.Show("El despacho ya ha sido eliminado", "Error", MessageBoxButtons.OK);
                }
                // A log line exists only when a cut or a deletion was requested, so rejected and
                // unknown states are not logged.
                if (log != "")
                {
                    ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo),archivoLog, log);
                }
                // The grid of dispatches still to be sent is reloaded, and actualizarDespachadas
                // is cleared, whatever the outcome of the branches above.
                this.CargarGrillaMVPorDespachar();
                actualizarDespachadas = false;
            }
            catch (System.Runtime.Remoting.RemotingTimeoutException)
            {
                // The exception handling matches ReImprimirTicket: connection messages and
                // reconnection for remoting, server, invocation and web errors.
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK); conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK); conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.ServerException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error", MessageBoxButtons.OK); conexion3g.conecta();

            }
            catch (System.Reflection.TargetInvocationException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK); conexion3g.conecta();
            }
            catch (System.Net.WebException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK); conexion3g.conecta();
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
        /// Writes an XML file that marks one outbound half-round, and optionally its return, with
        /// Estado "Eliminar". The text is built by string concatenation, so the arguments are
        /// inserted exactly as given.
        /// </summary>
        private void armarXMLParaDeslogueo(int codigoMediaVuelta, int codigoMediaVueltaRegreso, string usuarioEquipo, string identificadorChofer, string idEquipo, string codigoCoche, string salida)
        {
            string xmlcom = "";
            // Most elements are written empty. Only the IDs, car, user, driver, equipment and
            // state are filled, and Tipo is always "Nuestra".
            xmlcom = "<?xml version='1.0' encoding='ISO-8859-1'?><MediasVueltas><IDA>";
            xmlcom = xmlcom + "<IDServer></IDServer>";
            xmlcom = xmlcom + "<ID>" + codigoMediaVuelta.ToString() + "</ID>";
            xmlcom = xmlcom + "<Servicio></Servicio>";
            xmlcom = xmlcom + "<Linea></Linea>";
            xmlcom = xmlcom + "<Bandera></Bandera>";
            xmlcom = xmlcom + "<Duracion></Duracion>";
            // Only the IDA block carries the departure time. The RETORNO block writes an empty
            // Salida.
            xmlcom = xmlcom + "<Salida>" + salida + "</Salida>";
            xmlcom = xmlcom + "<IDCoche>" + codigoCoche.ToString() + "</IDCoche>";
            xmlcom = xmlcom + "<Fecha></Fecha>";
            xmlcom = xmlcom + "<UsuarioEquipo>" + usuarioEquipo + "</UsuarioEquipo>";
            xmlcom = xmlcom + "<IDChofer>" + identificadorChofer + "</IDChofer>";
            xmlcom = xmlcom + "<Estado>Eliminar</Estado>";
            xmlcom = xmlcom + "<Equipo>" + idEquipo + "</Equipo>";
            xmlcom = xmlcom + "<Nombre></Nombre>";
            xmlcom = xmlcom + "<Apellido></Apellido>";
            xmlcom = xmlcom + "<Horario></Horario>";
            xmlcom = xmlcom + "<TipoDistribucionHoraria></TipoDistribucionHoraria>";
            xmlcom = xmlcom + "<Tipo>Nuestra</Tipo>";
            xmlcom = xmlcom + "</IDA>";
            // A return code of 0 means there is no return leg, and then the RETORNO block is left
            // out.
            if (codigoMediaVueltaRegreso != 0)
            {
                xmlcom = xmlcom + "<RETORNO>";
                xmlcom = xmlcom + "<ID>" + codigoMediaVueltaRegreso.ToString() + "</ID>";
                xmlcom = xmlcom + "<Servicio></Servicio>";
                xmlcom = xmlcom + "<Linea></Linea>";
                xmlcom = xmlcom + "<Bandera></Bandera>";
                xmlcom = xmlcom + "<Duracion></Duracion>";
                xmlcom = xmlcom + "<Salida></Salida>";
                xmlcom = xmlcom + "<IDCoche>" + codigoCoche + "</IDCoche>";
                xmlcom = xmlcom + "<Fecha></Fecha>";
                xmlcom = xmlcom + "<UsuarioEquipo>" + usuarioEquipo + "</UsuarioEquipo>";
                xmlcom = xmlcom + "<IDChofer>" + identificadorChofer + "</IDChofer>";
                xmlcom = xmlcom + "<Estado>Eliminar</Estado>";
                xmlcom = xmlcom + "<Equipo>" + idEquipo + "</Equipo>";
                xmlcom = xmlcom + "<Nombre></Nombre>";
                xmlcom = xmlcom + "<Apellido></Apellido>";
                xmlcom = xmlcom + "<Horario></Horario>";
                xmlcom = xmlcom + "<TipoDistribucionHoraria></TipoDistribucionHoraria>";
                xmlcom = xmlcom + "<Tipo>Nuestra</Tipo>";
                xmlcom = xmlcom + "</RETORNO>";
            }
            xmlcom = xmlcom + "</MediasVueltas>";

            string nomArchivo = "";
            // The file name is the current date and time in the current culture's format with "/",
            // ":" and "-" removed, then "-", the equipment user and ".xml". An inner space in the
            // date text is kept, because Trim only removes spaces at the ends.
            nomArchivo = nomArchivo + System.DateTime.Now.ToString().TrimEnd(null).Replace("/", "").Replace(":", "").Replace("-", "").Trim() + "-" + usuarioEquipo + ".xml";
            string path = "C:/Aplicaciones/beltelio/ADespachar/" + nomArchivo;
            // The file goes to a fixed directory. The writer is closed before the stream so that
            // its buffered text is flushed first.
            FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            StreamWriter sw = new StreamWriter(fs);
            sw.WriteLine(xmlcom);
            sw.Close();
            fs.Close();
            fs.Dispose();
        }

        /// <summary>
        /// Clears the entry fields and re-enables the identifier box for a new dispatch.
        /// </summary>
        private void btnLimpiar_Click(object sender, EventArgs e)
        {
            this.txtIdentificador.Text = "";
            this.txtSale.Text = "";
            this.txtSectorComun.Text = "";
            this.txtLlegada.Text = "";
            this.txtSalidaReg.Text = "";
            // The distribution codes are reset only when crear is false. crear is cleared at the
            // end, so the next clear resets them.
            if (!crear)
            {
                this.codigoDistribucionHoraria = 0;
                this.codigoDistribucionHorariaRegreso = 0;
            }

            // A loaded file name is dropped, and the pending grid is reloaded so it no longer
            // reflects that file.
            if (this.nombreArchivo != "")
            {
                this.nombreArchivo = "";
                this.CargarGrillaMVPorDespachar();
            }
            this.txtIdentificador.Enabled = true;
            crear = false;
        }

        /// <summary>
        /// Closes any ticket windows still open when the main form closes. Each close has its own
        /// try, so an error from the first does not stop the second.
        /// </summary>
        private void Despacho_Principal_FormClosed(object sender, FormClosedEventArgs e)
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
        /// If a file name is held, it is handed to cambiarExtensionArchivo with false before the
        /// form closes.
        /// </summary>
        private void btnSalir_Click(object sender, EventArgs e)
        {
            if (this.nombreArchivo != "")
            {
                cambiarExtensionArchivo(this.nombreArchivo, false);
            }
            this.Close();
        }      

        /// <summary>
        /// Runs the periodic check for half-rounds waiting to be dispatched.
        /// </summary>
        private void timerADespachar_Tick(object sender, EventArgs e)
        {
            try
            {
                // The timer is stopped first, because a message box here pumps messages and a
                // running timer could fire again during it. The finally block restarts the timer
                // even after an error.
                this.timerADespachar.Stop();
                // The maximum-frequency check runs only when its parameter is enabled, and it runs
                // before the dispatch check.
                if (recuperarParametros(validarFrecuenciaMaximaParametro))
                {
                    validarFrecuenciaMaxima();
                }
                this.ChequeaMediasVueltasADespachar();
                // FlushMemory is called only when the dispatch check completes without throwing.
                FlushMemory();
            }
            catch (System.Runtime.Remoting.RemotingTimeoutException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK); conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK); conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.ServerException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error", MessageBoxButtons.OK); conexion3g.conecta();

            }
            catch (System.Reflection.TargetInvocationException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK); conexion3g.conecta();
            }
            catch (System.Net.WebException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK); conexion3g.conecta();
            }
            catch
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
            }
            finally
            {
                this.timerADespachar.Start();
            }
        }

        /// <summary>
        /// Reloads the grid of dispatched half-rounds, stopping the timer so a slow reload cannot
        /// overlap the next tick.
        /// </summary>
        private void timerDespachadas_Tick(object sender, EventArgs e)
        {
            this.timerDespachadas.Stop();
            this.CargarGrillaMVDespachadas();
            this.timerDespachadas.Start();
            FlushMemory();
        }

        private void frmDespachoPrincipal_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar.ToString() == Keys.F10.ToString())
            {
                chkRegreso.Checked = !chkRegreso.Checked;
                cboBanderaPorVista.Focus();
            }
        }

        /// <summary>
        /// F10 toggles the return checkbox and moves focus to the outbound flag combo in both
        /// directions.
        /// </summary>
        private void frmDespachoPrincipal_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode.ToString() == Keys.F10.ToString())
            {
                if (chkRegreso.Checked)
                {
                    chkRegreso.Checked = false;
                    cboBanderaPorVista.Focus();
                }
                else
                {
                    chkRegreso.Checked = true;
                    cboBanderaPorVista.Focus();
                }
            }
        }

        private void txtIdentificador_TextChanged(object sender, EventArgs e)
        {

        }
    }
}
