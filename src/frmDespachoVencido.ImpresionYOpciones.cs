/*
 * Partial form code that builds and sends the dispatch ticket for one outbound trip and an
 * optional return trip, and keeps the form's option checkboxes in step with an XML settings file.
 * Imprimir gets the ticket texts and times through recuperarDatosImpresionMediaVueltaDespacho. It
 * then picks an output by printer name: a TicketDespacho window for Zebra printers, a text file
 * for "local", and frmImpresionT88 for any other name. Each print or display choice comes from
 * recuperarParametros, which reloads the settings file on every call. cargarCheck reads that file
 * into the checkboxes, and each checkbox handler writes all the CK values back through
 * guardarDatosEnAppConfig.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Speech.Synthesis;
using System.Windows.Forms;
using System.Xml;
using BibliotecaDespacho;
using TicketDespacho;
using System.Xml.Serialization;
using System.Speech;
using System.Media;

namespace Despacho
{
    public partial class frmDespachoVencido : Form
    {
        /// <summary>
        /// salida and salidaRegreso are passed on to the data query, and fechaHoraSalidaIda is used
        /// only for the date in the local text file. conRegreso controls whether the return flag
        /// codes are read. The later return-ticket steps test chkRegreso.Checked instead.
        /// </summary>
        private void Imprimir(DateTime salida, bool conRegreso, DateTime salidaRegreso, DateTime fechaHoraSalidaIda)
        {
            // Progress marker, set to "1", "2", "3", "3b", "4", "5a" and so on as the method
            // advances. Every catch block appends it to the log line, which shows how far the
            // method got before it failed.
            string recurso = "";
            try
            {
                // Each of the four tables has one unnamed column. The filling call below is
                // expected to put one text or one time in column 0 of each row.
                DataTable dtTextosIda = new DataTable();
                dtTextosIda.Columns.Add();
                DataTable dtHorariosIda = new DataTable();
                dtHorariosIda.Columns.Add();

                DataTable dtTextosReg = new DataTable();
                dtTextosReg.Columns.Add();
                DataTable dtHorariosReg = new DataTable();
                dtHorariosReg.Columns.Add();

                // Flat copies of column 0 of each table. The ticket forms and the file writer take
                // List<string>, not DataTable.
                List<string> lstTextosIDA = new List<string>();
                List<string> lstTextosREG = new List<string>();
                List<string> lstHorariosIDA = new List<string>();
                List<string> lstHorariosREG = new List<string>();

                // Filled only when the combined outbound-and-return ticket is allowed, as decided
                // further down.
                List<string> lsTextosIdaVuelta = new List<string>();
                List<string> lsTextosRegresoIdaVuelta = new List<string>();

                // A blank or all-space printer name stops the method after the message. No data is
                // fetched and no ticket is built.
                if (nombreImpresora.Trim() == "")
                {
                    MessageBox.Show(Despacho.Resources.Resources.mensajeImpresoraDesconfigurada.ToString());
                }
                else
                {

                    int codigoBanderaIda = 0;
                    int codigoBanderaRegreso = 0;
                    int ticketFechaTraza = 0;
                    int ticketFechaTrazaReg = 0;

                    // Closes and disposes the ticket windows left from the previous call before
                    // new ones are assigned. ticketREG is reached only inside this block, so it is
                    // closed only when ticketIDA is also non-null.
                    if (ticketIDA != null)
                    {
                        ticketIDA.Close();
                        ticketIDA.Dispose();

                        // ticketREG may be null when the previous print used a combined ticket or
                        // had no return trip.
                        if (ticketREG != null)
                        {
                            ticketREG.Close();
                            ticketREG.Dispose();
                        }
                    }

                    // SelectedValue is the flag code used to look up the abbreviation and print
                    // position. The hidden row column codigoBanderaGenerada, read below, is the
                    // value sent to the data query. When conRegreso is false, both return values
                    // stay 0.
                    codigoBanderaIda = Int32.Parse(cboBanderaPorVista.SelectedValue.ToString());
                    if (conRegreso == true)
                    {
                        codigoBanderaRegreso = Int32.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString());
                    }

                    // Reads the bound DataRowView behind the selected item. This needs the combo
                    // to be bound to a DataTable that has a codigoBanderaGenerada column.
                    ticketFechaTraza = Int32.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString());
                    if (conRegreso == true)
                    {
                        ticketFechaTrazaReg = Int32.Parse(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString());
                    }

                    // Marker "1" covers the remote data call. A remoting or web failure there is
                    // logged with "Linea: 1".
                    recurso = "1";

                    // Fills all four tables through ref parameters in a single call. When there is
                    // no return trip, the return tables may come back empty, so the return lists
                    // below stay empty.
                    recuperarDatosImpresionMediaVueltaDespacho(codigoDistribucionHoraria, ticketFechaTraza, ref dtTextosIda, ref dtHorariosIda, codigoDistribucionHorariaRegreso, ticketFechaTrazaReg, ref dtTextosReg, ref dtHorariosReg, salida, salidaRegreso);

                    recurso = "2";

                    // The four copy loops are independent. Later code pairs lstHorariosIDA[i] with
                    // lstTextosIDA[i], so it relies on the tables having matching row counts.
                    for (int i = 0; i < dtTextosIda.Rows.Count; i++)
                    {
                        lstTextosIDA.Add(dtTextosIda.Rows[i][0].ToString());
                    }

                    for (int index = 0; index < dtTextosReg.Rows.Count; index++)
                    {
                        lstTextosREG.Add(dtTextosReg.Rows[index][0].ToString());
                    }

                    for (int i = 0; i < dtHorariosIda.Rows.Count; i++)
                    {
                        lstHorariosIDA.Add(dtHorariosIda.Rows[i][0].ToString());
                    }

                    for (int index = 0; index < dtHorariosReg.Rows.Count; index++)
                    {
                        lstHorariosREG.Add(dtHorariosReg.Rows[index][0].ToString());
                    }

                    // The combined ticket is allowed only when the imprimirIdaVuelta setting is
                    // true and the outbound leg has at most 8 text lines. For example, 6 outbound
                    // lines and 5 return lines qualify. 9 outbound lines, or a return leg with 0
                    // or 9 lines, do not, and separate tickets are used instead.
                    if (recuperarParametros(imprimirIdaVuelta) && lstTextosIDA.Count <= 8)
                    {
                        for (int i = 0; i < dtTextosIda.Rows.Count; i++)
                        {
                            lsTextosIdaVuelta.Add(dtTextosIda.Rows[i][0].ToString());
                        }

                        // The outbound texts have already been copied by this point. The flag is
                        // set only if the return leg also has 1 to 8 lines, so the copied texts
                        // are used only when both legs fit.
                        if (lstTextosREG.Count > 0 && lstTextosREG.Count <= 8)
                        {
                            for (int index = 0; index < dtTextosReg.Rows.Count; index++)
                            {
                                lsTextosRegresoIdaVuelta.Add(dtTextosReg.Rows[index][0].ToString());
                            }

                            // This field is read by the Zebra branch to choose the combined
                            // ticket. Only the Zebra branch clears it afterwards.
                            isIdayVueltaimpresa = true;
                        }
                    }

                    // Matched without regard to case anywhere in the name, so any printer name
                    // containing "Zebra" takes this path before the "local" and T88 checks.
                    if (nombreImpresora.ToLower().Contains("zebra"))
                    {
                        recurso = "3";

                        // Finds the first row of tablaBanderasIda whose codigoBandera equals the
                        // selected outbound code, and takes its abbreviation and 1-based ticket
                        // position.
                        var banderaIda = (from ban in tablaBanderasIda.AsEnumerable()
                                          where Convert.ToInt32(ban["codigoBandera"].ToString()) == codigoBanderaIda
                                          select new
                                          {
                                              abreviaturaBanderaIda = ban["abreviaturaBandera"].ToString(),
                                              posicionTicket = Convert.ToInt32(ban["posicionImpDespacho"])
                                          }).FirstOrDefault()
                                                         ;

                        // banderaIda is used without a null test. A code with no matching row ends
                        // in the general catch while the marker is still "3".
                        var descripcionBanderaIda = banderaIda.abreviaturaBanderaIda;

                        recurso = "3b";

                        // The return code is 0 when there is no return trip, so this lookup
                        // normally finds nothing in that case.
                        var banderaRegreso = (from ban in tablaBanderasRegreso.AsEnumerable()
                                              where Convert.ToInt32(ban["codigoBandera"].ToString()) == codigoBanderaRegreso
                                              select new
                                              {
                                                  abreviaturaBanderaRegreso = ban["abreviaturaBandera"].ToString(),
                                                  posicionTicket = Convert.ToInt32(ban["posicionImpDespacho"])
                                              }).FirstOrDefault();

                        // A missing return flag gives an empty abbreviation and, below, a
                        // combined-ticket offset of 0.
                        var descripcionBanderaRegreso = (banderaRegreso == null ? "" : banderaRegreso.abreviaturaBanderaRegreso);

                        // Turns the 1-based position into an offset in steps of 22 units. Position
                        // 1 gives 0, and position 3 gives (3 - 1) * 22 = 44.
                        int posicionTicketIda = banderaIda.posicionTicket - 1;
                        posicionTicketIda = posicionTicketIda * 22;

                        recurso = "4";

                        // Same 22-unit calculation for the return flag, stored in a field and
                        // passed to TicketDespacho as the second offset of a combined ticket.
                        posicionTicketImpresionJuntas = (banderaRegreso == null ? 0 : (banderaRegreso.posicionTicket - 1) * 22);

                        string codigoCoche = "";
                        // With imprimirCabecera on, the header reads "L:" plus the driver's legajo
                        // plus " C:" plus the vehicle identifier, for example "L:1234 C:56". With
                        // it off, the header is empty.
                        if (recuperarParametros(imprimirCabecera))
                        {
                            codigoCoche = "L:" + ((DataRowView)cboChofer.SelectedItem)["legajo"].ToString() + " C:" + txtIdentificador.Text;
                        }

                        // The first matching branch wins. This one sends both legs in a single
                        // window, with the title "ida- regreso" built from the two abbreviations
                        // and both text lists and offsets. The window is shown whatever
                        // mostrarPantalla is set to.
                        if (recuperarParametros(imprimirTicket) && recuperarParametros(imprimirIdaVuelta) && isIdayVueltaimpresa == true)
                        {
                            ticketIDA = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, posicionTicketIda, descripcionBanderaIda + "- " + descripcionBanderaRegreso, codigoCoche, lsTextosIdaVuelta, nombreImpresora, true, true, posicionTicketImpresionJuntas, lsTextosRegresoIdaVuelta);
                            ticketIDA.Show();
                        }

                        else if (recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                        {
                            // Outbound leg only, with the second offset set to 0 and no second
                            // text list. Both booleans are true here, as in the branch above.
                            ticketIDA = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, posicionTicketIda, descripcionBanderaIda, codigoCoche, lstTextosIDA, nombreImpresora, true, true, 0, null);
                            ticketIDA.Show();
                        }

                        else if (recuperarParametros(imprimirTicket) && !recuperarParametros(mostrarPantalla))
                        {
                            // Print without display: the form is created with its second boolean
                            // false, then shown and closed at once, so no ticket window stays on
                            // screen.
                            ticketIDA = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, posicionTicketIda, descripcionBanderaIda, codigoCoche, lstTextosIDA, nombreImpresora, true, false, 0, null);
                            ticketIDA.Show();
                            // After this Close, ticketIDA still holds the closed form. The next
                            // call closes and disposes it again before replacing it.
                            ticketIDA.Close();
                        }

                        else if (!recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla) && isIdayVueltaimpresa == true)
                        {
                            // Display only, with the combined data. The return texts and offset
                            // are passed together with the outbound list, and the first boolean is
                            // false.
                            ticketIDA = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, posicionTicketIda, descripcionBanderaIda, codigoCoche, lstTextosIDA, nombreImpresora, false, true, posicionTicketImpresionJuntas, lsTextosRegresoIdaVuelta);
                            ticketIDA.Show();
                        }

                        else if (!recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                        {
                            // Display only, outbound leg. When both imprimirTicket and
                            // mostrarPantalla are false, no branch runs and no ticket is created.
                            ticketIDA = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, posicionTicketIda, descripcionBanderaIda, codigoCoche, lstTextosIDA, nombreImpresora, false, true, 0, null);
                            ticketIDA.Show();

                        }

                        // A separate return ticket is built only when the return box is checked
                        // and the combined ticket was not used.
                        if (chkRegreso.Checked == true && isIdayVueltaimpresa == false)
                        {
                            // Same (posicion - 1) * 22 offset as the outbound leg. banderaRegreso
                            // is read without a null test here.
                            int posicionTicket = banderaRegreso.posicionTicket - 1;
                            posicionTicket = posicionTicket * 22;


                            recurso = "5";
                            if (recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                            {
                                recurso = "5a";

                                // Top + 245 places the return ticket below the outbound one, which
                                // sits at Top + 20.
                                ticketREG = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 245, dgvMediasVueltasDespachadas.Width + 50, posicionTicket, descripcionBanderaRegreso, codigoCoche, lstTextosREG, nombreImpresora, true, true, 0, null);
                                ticketREG.Show();
                            }

                            else if (recuperarParametros(imprimirTicket) && !recuperarParametros(mostrarPantalla))
                            {
                                recurso = "5b";
                                // Same show-then-close pattern as the outbound print-only branch.
                                ticketREG = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 245, dgvMediasVueltasDespachadas.Width + 50, posicionTicket, descripcionBanderaRegreso, codigoCoche, lstTextosREG, nombreImpresora, true, false, 0, null);
                                ticketREG.Show();
                                ticketREG.Close();
                            }

                            else if (!recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                            {
                                recurso = "5c";
                                ticketREG = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 245, dgvMediasVueltasDespachadas.Width + 50, posicionTicket, descripcionBanderaRegreso, codigoCoche, lstTextosREG, nombreImpresora, false, true, 0, null);
                                ticketREG.Show();

                            }
                        }

                        // Resets the combined-ticket flag so that the next call starts from the
                        // parameter checks again.
                        isIdayVueltaimpresa = false;

                    }
                    else
                    {
                        // Exact, case-insensitive match on "local". Instead of printing, the
                        // dispatch is written as a text file.
                        if (nombreImpresora.ToLower() == "local")
                        {
                            List<string> lstTextosParaGrabar = new List<string>();

                            // The "H" hour is not zero-padded, so the time part of 9:05:07 is
                            // "90507" and of 19:05:07 is "190507". Two calls within the same
                            // second produce the same name.
                            string strArchivoTicket = "Ticket_Despacho" + DateTime.Now.ToString("yyyyMMddHmmss") + ".txt";
                            // Fixed folder on drive C. It is created on first use.
                            string strRutaArchivoTicket = @"C:/tickets/";

                            try
                            {
                                // A failure to create the folder is logged and shown as Error 61,
                                // and the method returns without writing anything.
                                if (!Directory.Exists(strRutaArchivoTicket)) Directory.CreateDirectory(strRutaArchivoTicket);
                            }
                            catch (Exception)
                            {
                                // Same daily log file name as in the outer catch blocks: the
                                // company code padded to 3 digits (7 gives "007") plus the current
                                // day.
                                string nombreLogFalla = "DESPACHO-VENCIDO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                                string linea = DateTime.Now.ToString("HH:mm:ss") + ", Error al crear el directorio " + strRutaArchivoTicket + " para guardar los tickets.";


                                ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreLogFalla, linea);
                                MessageBox.Show("Error al crear el directorio " + strRutaArchivoTicket + " para guardar los tickets.", "Error 61", MessageBoxButtons.OK);
                                return;
                            }

                            // An existing file with the same name is never overwritten. The user
                            // sees Error 62 and nothing is written.
                            if (File.Exists(strRutaArchivoTicket + strArchivoTicket))
                            {
                                MessageBox.Show("El ticket ya existe en " + strRutaArchivoTicket, "Error 62", MessageBoxButtons.OK);
                            }
                            else
                            {
                                //*************  Armo los datos del despacho *******
                                lstTextosParaGrabar.Add(txtIdentificador.Text + ", " + cboChofer.Text + ", " + cboBanderaPorVista.Text + ", " + descripcionLinea + "," + cboServicios.Text + "," + fechaHoraSalidaIda.ToString("dd/MM/yyyy"));
                                // The header line is followed by one "time - text" line per
                                // outbound text. An index beyond lstHorariosIDA throws and is
                                // caught by the outer handler.
                                for (int i = 0; i < lstTextosIDA.Count; i++)
                                {
                                    lstTextosParaGrabar.Add(lstHorariosIDA[i] + " - " + lstTextosIDA[i]);
                                }

                                // The return section is a blank line, the return flag text and
                                // then its "time - text" lines. It depends only on the checkbox,
                                // so with the box checked and no return data it is just the blank
                                // line and the flag text.
                                if (chkRegreso.Checked == true)
                                {
                                    lstTextosParaGrabar.Add(" ");
                                    lstTextosParaGrabar.Add(cboBanderaPorVistaRegreso.Text);
                                    for (int i = 0; i < lstTextosREG.Count; i++)
                                    {
                                        lstTextosParaGrabar.Add(lstHorariosREG[i] + " - " + lstTextosREG[i]);
                                    }
                                }

                                // Writes the whole list in one call, one element per line.
                                File.WriteAllLines(strRutaArchivoTicket + strArchivoTicket, lstTextosParaGrabar);
                            }
                        }
                        else
                        {
                            // Any printer name other than Zebra or "local" uses frmImpresionT88.
                            // The last constructor argument is true only for the exact name "epson
                            // t88 usb", compared without regard to case.
                            bool esTermoImpresion = false;
                            if (nombreImpresora.ToLower() == "epson t88 usb")
                            {
                                esTermoImpresion = true;
                            }
                            // With a return trip, the form receives both flag texts and all four
                            // lists. Without one, it gets "" and null for the return values.
                            if (chkRegreso.Checked == true)
                            {
                                recurso = "6";

                                if (recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                                {
                                    // The booleans follow the same pattern as the Zebra branch:
                                    // print and display, print then close at once, or display
                                    // only. With both settings false, no form is created.
                                    frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, cboBanderaPorVista.Text, cboBanderaPorVistaRegreso.Text, Int32.Parse(cboServicios.SelectedValue.ToString()), cboChofer.Text, lstTextosIDA, lstTextosREG, lstHorariosIDA, lstHorariosREG, true, true, esTermoImpresion);
                                    frm.Show();
                                }
                                else if (recuperarParametros(imprimirTicket) && !recuperarParametros(mostrarPantalla))
                                {
                                    // Show followed immediately by Close, so the form does its
                                    // work without staying open.
                                    frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, cboBanderaPorVista.Text, cboBanderaPorVistaRegreso.Text, Int32.Parse(cboServicios.SelectedValue.ToString()), cboChofer.Text, lstTextosIDA, lstTextosREG, lstHorariosIDA, lstHorariosREG, true, false, esTermoImpresion);
                                    frm.Show();
                                    frm.Close();
                                }
                                else if (!recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                                {
                                    frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, cboBanderaPorVista.Text, cboBanderaPorVistaRegreso.Text, Int32.Parse(cboServicios.SelectedValue.ToString()), cboChofer.Text, lstTextosIDA, lstTextosREG, lstHorariosIDA, lstHorariosREG, false, true, esTermoImpresion);
                                    frm.Show();
                                }
                            }
                            else
                            {
                                recurso = "6b";

                                if (recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                                {
                                    // Outbound-only variant. The return flag text is "", and the
                                    // return text and time lists are null.
                                    frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, cboBanderaPorVista.Text, "", Int32.Parse(cboServicios.SelectedValue.ToString()), cboChofer.Text, lstTextosIDA, null, lstHorariosIDA, null, true, true, esTermoImpresion);
                                    frm.Show();
                                }
                                else if (recuperarParametros(imprimirTicket) && !recuperarParametros(mostrarPantalla))
                                {
                                    frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, cboBanderaPorVista.Text, "", Int32.Parse(cboServicios.SelectedValue.ToString()), cboChofer.Text, lstTextosIDA, null, lstHorariosIDA, null, true, false, esTermoImpresion);
                                    frm.Show();
                                    frm.Close();
                                }
                                else if (!recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                                {
                                    frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, cboBanderaPorVista.Text, "", Int32.Parse(cboServicios.SelectedValue.ToString()),cboChofer.Text, lstTextosIDA, null, lstHorariosIDA, null, false, true, esTermoImpresion);
                                    frm.Show();
                                }
                            }
                        }
                    }

                }
            }
            catch (RemotingTimeoutException ex)
            {
                                // Catch order matters here. RemotingTimeoutException derives from
                                // RemotingException and must come before it. Each handler logs the
                                // exception message with the recurso marker.
                                string nombreLogFalla = "DESPACHO-VENCIDO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                string linea = DateTime.Now.ToString("HH:mm:ss") + ", Error en Imprimir. Excepcion: " + ex.Message + ". Linea: " + recurso;


                // codigoGrupo is converted to int on each log write, and the line is appended to
                // the daily DESPACHO-VENCIDO file for this company.
                ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreLogFalla, linea);
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error 63", MessageBoxButtons.OK);
                // The remoting, server, reflection and web failures all end by calling
                // conexion3g.conecta(). The general Exception handler at the end does not call it.
                conexion3g.conecta();
            }
            catch (RemotingException error)
            {
                                string nombreLogFalla = "DESPACHO-VENCIDO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                string linea = DateTime.Now.ToString("HH:mm:ss") + ", Error en Imprimir. Excepcion: " + error.Message + ". Linea: " + recurso;


                ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreLogFalla, linea);
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error 64", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (ServerException error)
            {
                                string nombreLogFalla = "DESPACHO-VENCIDO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                string linea = DateTime.Now.ToString("HH:mm:ss") + ", Error en Imprimir. Excepcion: " + error.Message + ". Linea: " + recurso;


                ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreLogFalla, linea);
                MessageBox.Show(Resources.Resources.mensajeServidor.ToString(), "Error 65", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
             catch (System.Reflection.TargetInvocationException error)
            {
                string nombreLogFalla = "DESPACHO-VENCIDO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                string linea = DateTime.Now.ToString("HH:mm:ss") + ", Error en Imprimir. Excepcion: " + error.Message + ". Linea: " + recurso;


                ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreLogFalla, linea);
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 66", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Net.WebException error)
            {
                                string nombreLogFalla = "DESPACHO-VENCIDO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                string linea = DateTime.Now.ToString("HH:mm:ss") + ", Error en Imprimir. Excepcion: " +  error.Message + ". Linea: " + recurso;


                ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreLogFalla, linea);
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error 67", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (Exception error)
            {
                                string nombreLogFalla = "DESPACHO-VENCIDO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                string linea = DateTime.Now.ToString("HH:mm:ss") + ", Error en Imprimir. Excepcion: " + error.Message + ". Linea: " + recurso;


                ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreLogFalla, linea);
                // Catch-all handler. It also receives null-reference, parse and index errors from
                // the code above, and logs them with the marker reached.
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(),  "Error 68",MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Funcion que verifica todos los checks de configuraciones del despacho
        /// </summary>
        private void cargarCheck()
        {
            // Reads the settings XML from the path returned by RecuperarRuta.VerRuta. There is no
            // try block here, so a missing or malformed file throws to the caller.
            string ruta = RecuperarRuta.VerRuta();
            XmlDocument doc = new XmlDocument();
            doc.Load(ruta);
            // Pattern for each setting: every element with this name anywhere in the document is
            // visited, and the last one decides the checkbox. When no element exists, the checkbox
            // keeps its current state.
            XmlNodeList xmlDuracionAutomatica = doc.SelectNodes("//duracionAutomatica");
            foreach (XmlNode nodo in xmlDuracionAutomatica)
            {
                // An exact, case-sensitive match on "true". "True" or "1" clear the box. An empty
                // element has no FirstChild, so reading .Value throws.
                if (nodo.FirstChild.Value == "true")
                {
                    ckCargaDuracionAutomatica_.Checked = true;
                }
                else
                {
                    ckCargaDuracionAutomatica_.Checked = false;

                }
            }

            XmlNodeList sectorcomun = doc.SelectNodes("//sectorComun");
            foreach (XmlNode nodo in sectorcomun)
            {
                if (nodo.FirstChild.Value == "true")
                {
                    ckValidacionMediaVuelta.Checked = true;

                }
                else
                {
                    ckValidacionMediaVuelta.Checked = false;

                }
            }

            XmlNodeList imprimirTicket = doc.SelectNodes("//imprimirTicket");
            foreach (XmlNode nodo in imprimirTicket)
            {
                if (nodo.FirstChild.Value == "true")
                {
                    chkImprimir.Checked = true;

                }

                else
                {
                    chkImprimir.Checked = false;

                }
            }

            XmlNodeList soloIdas = doc.SelectNodes("//soloIdas");
            foreach( XmlNode nodo in soloIdas)
            {
                if(nodo.FirstChild.Value == "true")
                {
                    checkSoloIdas.Checked = true;
                }
                else
                {
                    checkSoloIdas.Checked = false;
                }
            }

            // A missing verDespachosCortados element is added to the in-memory document with
            // InnerText taken from the False field. This method never saves the document, so the
            // file on disk is unchanged.
            XmlNodeList verDespachoCortado = doc.SelectNodes("//verDespachosCortados");
            if (verDespachoCortado.Count == 0)
            {
                // The new node is appended directly under the root element.
                XmlNode nodo = doc.CreateNode(XmlNodeType.Element, "verDespachosCortados", null);
                nodo.InnerText = False;
                doc.DocumentElement.AppendChild(nodo);
            }
            else
            {
                // Both branches are empty, so an existing verDespachosCortados value has no effect
                // on the form.
                foreach (XmlNode nodo in verDespachoCortado)
                {
                    if (nodo.FirstChild.Value == "true")
                    {
                    }
                    else
                    {
                    }
                }
            }

            XmlNodeList completarSalida = doc.SelectNodes("//completarSalida");
            foreach (XmlNode nodo in completarSalida)
            {
                if (nodo.FirstChild.Value == "true")
                {
                    checkCompletarSalida.Checked = true;
                }

                else
                {
                    checkCompletarSalida.Checked = false;
                }
            }
            XmlNodeList frecuenciaMax = doc.SelectNodes("//validarFrecuenciaMaxima");
            foreach (XmlNode nodo in frecuenciaMax)
            {
                if (nodo.FirstChild.Value == "true")
                {
                    checkFrecuenciaMaxima.Checked = true;
                }

                else
                {
                    checkFrecuenciaMaxima.Checked = false;
                }
            }

            // soloIdas is read a second time with the same rule as above, so checkSoloIdas ends in
            // the same state.
            XmlNodeList xmlCheckSoloIdas = doc.SelectNodes("//soloIdas");
            foreach (XmlNode nodo in xmlCheckSoloIdas)
            {
                if (nodo.FirstChild.Value == "true")
                {
                    checkSoloIdas.Checked = true;
                }

                else
                {
                    checkSoloIdas.Checked = false;
                }
            }

            XmlNodeList horaProxima = doc.SelectNodes("//horaProxima");
            foreach (XmlNode nodo in horaProxima)
            {
                if (nodo.FirstChild.Value == "true")
                {
                    checkHoraProxima.Checked = true;
                }

                else
                {
                    checkHoraProxima.Checked = false;
                }
            }

            // The audio and voice settings are kept as raw strings, not as checkbox states. The
            // last matching node wins, and without a node the previous value stays.
            XmlNodeList cbDespachoSonidoCargarXml = doc.SelectNodes("//audioDespacho");
            foreach (XmlNode nodo in cbDespachoSonidoCargarXml)
            {
                CKaudioDespacho = (nodo.FirstChild.Value).ToString();
            }

            XmlNodeList cbDespachoVozCargarXml = doc.SelectNodes("//vozDespacho");
            foreach (XmlNode nodo in cbDespachoVozCargarXml)
            {
                CKvozDespacho = (nodo.FirstChild.Value).ToString();
            }

        }

        /// <summary>
        /// nodo is an XPath expression, not a bare name. Callers pass fields such as imprimirTicket
        /// or mostrarPantalla. Each call reloads the file from disk, so changes made by
        /// guardarDatosEnAppConfig are seen on the next call.
        /// </summary>
        private bool recuperarParametros(string nodo)
        {
            bool devuelve = false;
            try
            {
                string ruta = RecuperarRuta.VerRuta();
                XmlDocument doc = new XmlDocument();
                doc.Load(ruta);
                // When several nodes match, the last one decides. When none match, the result
                // stays false.
                XmlNodeList xmlDuracionAutomatica = doc.SelectNodes(nodo);
                foreach (XmlNode xn in xmlDuracionAutomatica)
                {
                    // Same exact "true" test as cargarCheck. Any other text, including "True",
                    // gives false.
                    if (xn.FirstChild.Value == "true")
                    {
                        devuelve = true;
                    }
                    else
                    {
                        devuelve = false;
                    }
                }
            }
            catch
            {
                // Any failure, such as a missing file, an invalid XPath or an empty element, is
                // reported as false. An unreadable settings file therefore turns off every option
                // that depends on this method.
                devuelve = false;
            }
            return devuelve;
        }
        /// <summary>
        /// Each checkbox handler has the same form: set its CK string field to the True or False
        /// field, then save all eight CK values together. A save from one box also writes back the
        /// current values of all the others.
        /// </summary>
        private void chkImprimir_CheckedChanged(object sender, EventArgs e)
        {
            if (chkImprimir.Checked)
            {
                CKimprimirTicket = True;
            }
            else
            {
                CKimprimirTicket = False;
            }
            // guardarDatosEnAppConfig reloads and rewrites the whole file, so each click costs one
            // file read and one file write.
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKhoraProxima, CKsoloIdas);
        }

        private void ckCargaDuracionAutomatica__CheckedChanged(object sender, EventArgs e)
        {
            if (ckCargaDuracionAutomatica_.Checked)
            {
                CKduracionAutomatica = True;
            }
            else
            {
                CKduracionAutomatica = False;
            }
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKhoraProxima, CKsoloIdas);
        }

        /// <summary>
        /// This box has no read-back in cargarCheck. Its value is only written, through
        /// CKvalidarDiaProximo.
        /// </summary>
        private void checkSeleccionFecha_CheckedChanged(object sender, EventArgs e)
        {
            if (checkSeleccionFecha.Checked)
            {
                CKvalidarDiaProximo = True;
            }
            else
            {
                CKvalidarDiaProximo = False;
            }
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKhoraProxima, CKsoloIdas);
        }

        private void ckValidacionMediaVuelta_CheckedChanged(object sender, EventArgs e)
        {
            if (ckValidacionMediaVuelta.Checked)
            {
                CKsectorComun = True;
            }
            else
            {
                CKsectorComun = False;
                
            }
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKhoraProxima, CKsoloIdas);
        }

        private void checkCompletarSalida_CheckedChanged(object sender, EventArgs e)
        {
            if (checkCompletarSalida.Checked)
            {
                CKcompletarSalida = True;
            }
            else
            {
                CKcompletarSalida = False;
            }
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKhoraProxima, CKsoloIdas);
        }

        private void checkFrecuenciaMaxima_CheckedChanged(object sender, EventArgs e)
        {
            if (checkFrecuenciaMaxima.Checked)
            {
                CKvalidarFrecuenciaMaxima = True;
            }
            else
            {
                CKvalidarFrecuenciaMaxima = False;
            }
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKhoraProxima, CKsoloIdas);
        }

        private void checkHoraProxima_CheckedChanged(object sender, EventArgs e)
        {
            if (checkHoraProxima.Checked)
            {
                CKhoraProxima = True;
            }
            else
            {
                CKhoraProxima = False;
            }
            
            // The dispatched-trips grid is reloaded so that it reflects the new setting. Any error
            // from the reload is swallowed, and the setting is still saved afterwards.
            try
            {
                CargarGrillaMVDespachadas();
            }
            catch (Exception)
            {
            }
            
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKhoraProxima, CKsoloIdas);
        }
        /// <summary>
        /// Loads the settings file, overwrites the value of each existing setting element and
        /// saves. Setting elements that are missing are not created, except nombreEmpresa and
        /// horaProxima.
        /// </summary>
        private void guardarDatosEnAppConfig(string _duracionAutomatica, string _sectorComun, string _imprimirTicket, string _validarDiaProximo, string _completarSalida, string _validarFrecuencia, string _horaProxima, string _soloIda="false")
        {
            string ruta = RecuperarRuta.VerRuta();
            XmlDocument doc = new XmlDocument();
            doc.Load(ruta);

            // nombreEmpresa is always written from the form's field. The element is appended under
            // the root when absent.
            XmlNodeList nodoNombreEmpresa = doc.SelectNodes("//nombreEmpresa");
            if (nodoNombreEmpresa.Count > 0)
            {
                foreach (XmlNode nodo in nodoNombreEmpresa)
                {
                    nodo.FirstChild.Value = nombreEmpresa;
                }
            }
            else
            {
                XmlElement nombreE = doc.CreateElement("nombreEmpresa");
                nombreE.InnerText = nombreEmpresa;
                doc.DocumentElement.AppendChild(nombreE);
            }
            // The text node is written through FirstChild.Value, so an empty existing element,
            // which has no FirstChild, throws and aborts the save before doc.Save.
            XmlNodeList xmlDuracionAutomatica = doc.SelectNodes("//duracionAutomatica");
            foreach (XmlNode nodo in xmlDuracionAutomatica)
            {
                nodo.FirstChild.Value = _duracionAutomatica;
            }

            XmlNodeList sectorcomun = doc.SelectNodes("//sectorComun");
            foreach (XmlNode nodo in sectorcomun)
            {
                nodo.FirstChild.Value = _sectorComun;
            }

            XmlNodeList imprimirTicket = doc.SelectNodes("//imprimirTicket");
            foreach (XmlNode nodo in imprimirTicket)
            {
                nodo.FirstChild.Value = _imprimirTicket;
            }

            XmlNodeList validarDiaProximo = doc.SelectNodes("//validarDiaProximo");
            foreach (XmlNode nodo in validarDiaProximo)
            {
                nodo.FirstChild.Value = _validarDiaProximo;
            }

            XmlNodeList completarSalida = doc.SelectNodes("//completarSalida");
            foreach (XmlNode nodo in completarSalida)
            {
                nodo.FirstChild.Value = _completarSalida;
            }

            XmlNodeList frecuenciaMax = doc.SelectNodes("//validarFrecuenciaMaxima");
            foreach (XmlNode nodo in frecuenciaMax)
            {
                nodo.FirstChild.Value = _validarFrecuencia;
            }

            // Every handler here passes CKsoloIdas, so each save keeps the stored soloIdas.
            XmlNodeList xmlSoloIdas = doc.SelectNodes("//soloIdas");
            foreach (XmlNode nodo in xmlSoloIdas)
            {
                nodo.FirstChild.Value = _soloIda;
            }

            // Unlike the literal "//name" queries above, this query uses the horaProxima field as
            // its XPath. If it matches nothing, a new horaProxima element is appended under the
            // root.
            XmlNodeList xmlHoraProxima = doc.SelectNodes(horaProxima);
            if (xmlHoraProxima.Count > 0)
            {
                foreach (XmlNode nodo in xmlHoraProxima)
                {
                    nodo.FirstChild.Value = _horaProxima;
                }
            }
            else
            {
                XmlElement horaP = doc.CreateElement("horaProxima");
                horaP.InnerText = _horaProxima;
                doc.DocumentElement.AppendChild(horaP);
            }
            // The file is written back to the same path it was read from, replacing its contents.
            doc.Save(ruta);
        }

        /// <summary>
        /// The clock label is refreshed on every timer tick.
        /// </summary>
        private void timerReloj_Tick(object sender, EventArgs e)
        {
            if (idioma == "en-US")
            {
                // For "en-US" the format is month first with a 12-hour clock, so 14:05:09 shows as
                // "2:05:09 PM". Any other language uses the current culture's default format.
                lblDate.Text = DateTime.Now.ToString("MM/dd/yyyy h:mm:ss tt");
            }
            else
            {
                lblDate.Text = DateTime.Now.ToString();
            }
        }
        private void dgvMediasVueltasDespachadas_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // SelectedRows[0] is read before the clicked row is selected, so this test uses the
            // row that was already selected. With none selected the else branch runs.
            if (dgvMediasVueltasDespachadas.SelectedRows.Count > 0 && dgvMediasVueltasDespachadas.SelectedRows[0].Cells["estado"].Value.ToString() == "ADespachar")
            {
                isImprimeADespachar = true;
                
                    // Only a right click on a data cell opens the menu. Header clicks, where the
                    // row or column index is -1, and left clicks do nothing beyond the flag above.
                    if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && e.Button == MouseButtons.Right)
                    {
                        dgvMediasVueltasDespachadas.Rows[e.RowIndex].Selected = true;
                        Rectangle rc = dgvMediasVueltasDespachadas.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                        // e.X and e.Y are relative to the clicked cell, so adding the cell's
                        // display rectangle places the menu at the pointer position within the
                        // grid.
                        cmsReimpresion.Show(sender as Control, rc.Left + e.X, rc.Top + e.Y);
                        tsmi.Text = "Reimprimir la media vuelta con salida: " + dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salida"].Value.ToString() + " para el coche: " + dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorVehiculo"].Value.ToString();
                    }
            }
            else
            {

                isImprimeADespachar = true;                
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && e.Button == MouseButtons.Right)
                {
                    dgvMediasVueltasDespachadas.Rows[e.RowIndex].Selected = true;
                    Rectangle rc = dgvMediasVueltasDespachadas.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                    cmsReimpresion.Show(sender as Control, rc.Left + e.X, rc.Top + e.Y);
                    tsmi.Text = "Reimprimir la media vuelta con salida: " + dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salida"].Value.ToString() + " para el coche: " + dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorVehiculo"].Value.ToString();
                }
            }
        }
    }
}
