/*
 * Builds and outputs dispatch tickets for a trip's outbound leg and optional return leg from the
 * sectors and pass times that recuperarDatosImpresionMediaVueltaDespacho fills into tables.
 * Imprimir picks one of three outputs from the configured printer name: TicketDespacho forms
 * placed at computed positions, a text file under C:/tickets/, or frmImpresionT88 forms. For each
 * output, the recuperarParametros flags decide whether the ticket is printed, shown on screen, or
 * both. The fields ticketIDA, ticketREG, frm, isIdayVueltaimpresa and
 * posicionTicketImpresionJuntas carry state between calls, and the previous ticket forms are
 * closed before new ones are built. ImprimirA4 stores its arguments on datosImpresionA4 and then
 * sends a PrintDocument whose pages are handled by CrearDocumentoA4.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Net;
using System.Reflection;
using System.Drawing.Printing;
using System.Runtime.Remoting;
using System.IO;
using BibliotecaDespacho;
using TicketDespacho;
using Despacho.Resources;

namespace Despacho
{
    public partial class frmDespachoPrincipalNuevo : Form
    {
        #region Métodos

        /// <summary>
        /// salida and salidaRegreso are passed only to the data lookup. fechaHoraSalidaIda supplies
        /// just the date in the header line of the text-file output. conRegreso only decides
        /// whether the return flag combo is read. chkRegreso.Checked decides whether a return
        /// ticket is produced.
        /// </summary>
        private void Imprimir(DateTime salida, Boolean conRegreso, DateTime salidaRegreso, DateTime fechaHoraSalidaIda)
        {
            string codigo = "";
            try
            {
                // Four single-column tables filled by ref in one call. Only column 0 of each row
                // is ever read afterwards.
                DataTable tablaSectoresIda,
                          tablaSectoresRegreso, 
                          tablaHoraPasoSectoresIda, tablaHoraPasoSectoresRegreso;

                #region Inicializacion Tablas

                // Each table gets one unnamed column, so column index 0 exists before the tables
                // are handed over to be filled.
                tablaSectoresIda = new DataTable();
                tablaSectoresIda.Columns.Add();

                tablaSectoresRegreso = new DataTable();
                tablaSectoresRegreso.Columns.Add();

                tablaHoraPasoSectoresIda = new DataTable();
                tablaHoraPasoSectoresIda.Columns.Add();

                tablaHoraPasoSectoresRegreso = new DataTable();
                tablaHoraPasoSectoresRegreso.Columns.Add();

                #endregion

                #region Inicializacion Listas

                // The full lists feed every single-leg ticket and the text file. The Temporal
                // lists are copies filled only while checking whether a combined
                // outbound-plus-return ticket fits.
                List<string> listaSectoresIda = new List<string>();
                List<string> listaHoraPasosIda = new List<string>();

                List<string> listaSectoresRegreso = new List<string>();
                List<string> listaHoraPasosRegreso = new List<string>();

                List<string> listaTemporalSectoresIda = new List<string>();
                List<string> listaTemporalSectoresRegreso = new List<string>();

                #endregion

                // A blank or whitespace-only printer name stops here with a message. No data is
                // fetched and no previous ticket form is closed.
                if (nombreImpresora.Trim() == "")
                {
                    MessageBox.Show(Despacho.Resources.Resources.mensajeImpresoraDesconfigurada.ToString());
                }
                else
                {
                    // The return code and return position stay 0 when conRegreso is false, and
                    // those zeros are still passed to the lookup below.
                    int codigoBanderaIda = 0,
                        codigoBanderaRegreso = 0,
                        posicionImpresionIda = 0,
                        posicionImpresionRegreso = 0;

                    // The previous outbound and return ticket forms are closed and disposed before
                    // new ones are assigned. ticketREG is reached only when ticketIDA is non-null.
                    if (ticketIDA != null)
                    {
                        ticketIDA.Close();
                        ticketIDA.Dispose();
                        if (ticketREG != null)
                        {
                            ticketREG.Close();
                            ticketREG.Dispose();
                        }
                    }

                    // SelectedValue must parse as an int. A missing selection or a non-numeric
                    // value throws here and lands in the generic catch ("Error 68") with an empty
                    // progress marker.
                    codigoBanderaIda = int.Parse(cboBanderaPorVista.SelectedValue.ToString());
                    if (conRegreso)
                        codigoBanderaRegreso = int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString());

                    // The print position comes from the codigoBanderaGenerada column of the
                    // selected row, which is separate from the flag code held in SelectedValue.
                    posicionImpresionIda = int.Parse(((System.Data.DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString());
                    if (conRegreso)
                        posicionImpresionRegreso = int.Parse(((System.Data.DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString());

                    codigo = "1";
                    // Fills all four tables in one call, for both legs, using the outbound and
                    // return schedule codes and the positions read above.
                    recuperarDatosImpresionMediaVueltaDespacho(codigoDistribucionHoraria, posicionImpresionIda,
                                                             ref tablaSectoresIda, ref tablaHoraPasoSectoresIda,
                                                             codigoDistribucionHorariaRegreso, posicionImpresionRegreso,
                                                             ref tablaSectoresRegreso, ref tablaHoraPasoSectoresRegreso,
                                                             salida, salidaRegreso);

                    // Copies column 0 of every row into the lists, keeping row order. Sector i and
                    // pass time i stay paired by index, and the text-file output relies on that
                    // pairing.
                    codigo = "2";
                    for (int i = 0; i < tablaSectoresIda.Rows.Count; i++)
                    {
                        listaSectoresIda.Add(tablaSectoresIda.Rows[i][0].ToString());
                    }
                    for (int i = 0; i < tablaSectoresRegreso.Rows.Count; i++)
                    {
                        listaSectoresRegreso.Add(tablaSectoresRegreso.Rows[i][0].ToString());
                    }
                    for (int i = 0; i < tablaHoraPasoSectoresIda.Rows.Count; i++)
                    {
                        listaHoraPasosIda.Add(tablaHoraPasoSectoresIda.Rows[i][0].ToString());
                    }
                    for (int i = 0; i < tablaHoraPasoSectoresRegreso.Rows.Count; i++)
                    {
                        listaHoraPasosRegreso.Add(tablaHoraPasoSectoresRegreso.Rows[i][0].ToString());
                    }
                    
                    // The combined ticket needs the imprimirIdaVuelta parameter on, at most 8
                    // outbound sectors and between 1 and 8 return sectors. With 8 outbound and 5
                    // return sectors, both Temporal lists are filled and isIdayVueltaimpresa
                    // becomes true. With 9 outbound sectors, nothing is copied.
                    if (recuperarParametros(imprimirIdaVuelta))
                    {
                        if (!(listaSectoresIda.Count > 8))
                        {
                            // The outbound copy is made whenever the outbound count fits, even if
                            // the return check on the next condition fails.
                            for (int i = 0; i < tablaSectoresIda.Rows.Count; i++)
                            {
                                listaTemporalSectoresIda.Add(tablaSectoresIda.Rows[i][0].ToString());
                            }

                            if (listaSectoresRegreso.Count > 0 && !(listaSectoresRegreso.Count > 8))
                            {
                                for (int i = 0; i < tablaSectoresRegreso.Rows.Count; i++)
                                {
                                    listaTemporalSectoresRegreso.Add(tablaSectoresRegreso.Rows[i][0].ToString());
                                }
                                // The field set here is read by the ticket branches below and
                                // reset to false only at the end of the positioned-ticket branch.
                                isIdayVueltaimpresa = true;
                            }
                        }
                    }

                    // A case-insensitive substring match on the printer name selects the branch
                    // that builds positioned TicketDespacho forms.
                    if (nombreImpresora.ToLower().Contains("zebra") || nombreImpresora.ToLower().Contains("2824"))
                    {
                        codigo = "3";
                        // Takes the abbreviation of the first row in tablaBanderasIda whose
                        // codigoBandera equals the selected outbound code.
                        string abreviaturaBanderaIda = (from DataRow ban in tablaBanderasIda.AsEnumerable()
                                                       where Convert.ToInt32(ban["codigoBandera"].ToString()) == codigoBanderaIda
                                                       select new
                                                       {
                                                           abreviaturaBandera = ban["abreviaturaBandera"].ToString(),
                                                           posicionTicket = Convert.ToInt32(ban["posicionImpDespacho"])
                                                       }).FirstOrDefault().abreviaturaBandera;

                        codigo = "3b"; 
                        // The same query runs twice: once to test for a match and once to read it.
                        // When no return row matches, the abbreviation is the empty string.
                        string abreviaturaBanderaRegreso = (from DataRow ban in tablaBanderasRegreso.AsEnumerable()
                                                           where Convert.ToInt32(ban["codigoBandera"].ToString()) == codigoBanderaRegreso
                                                           select new
                                                               {
                                                                   abreviaturaBandera = ban["abreviaturaBandera"].ToString(),
                                                                   posicionTicket = Convert.ToInt32(ban["posicionImpDespacho"])
                                                               }).FirstOrDefault() == null ? "" : (from DataRow ban in tablaBanderasRegreso.AsEnumerable()
                                                                                                   where Convert.ToInt32(ban["codigoBandera"].ToString()) == codigoBanderaRegreso
                                                                                                   select new
                                                                                                   {
                                                                                                       abreviaturaBandera = ban["abreviaturaBandera"].ToString(),
                                                                                                       posicionTicket = Convert.ToInt32(ban["posicionImpDespacho"])
                                                                                                   }).FirstOrDefault().abreviaturaBandera;

                        // Position = (posicionImpDespacho − 1) × 22. posicionImpDespacho 1 gives
                        // 0, and 3 gives 44.
                        int posicionTicketIda = (from DataRow ban in tablaBanderasIda.AsEnumerable()
                                                 where Convert.ToInt32(ban["codigoBandera"].ToString()) == codigoBanderaIda
                                                 select new
                                                 {
                                                     abreviaturaBandera = ban["abreviaturaBandera"].ToString(),
                                                     posicionTicket = Convert.ToInt32(ban["posicionImpDespacho"])
                                                 }).FirstOrDefault().posicionTicket - 1;
                        posicionTicketIda = posicionTicketIda * 22;

                        codigo = "4";
                        // The shared field gets the same formula for the return flag, or 0 when no
                        // return row matches. Only the combined-ticket constructors receive it.
                        posicionTicketImpresionJuntas = (from DataRow ban in tablaBanderasRegreso.AsEnumerable()
                                                         where Convert.ToInt32(ban["codigoBandera"].ToString()) == codigoBanderaRegreso
                                                         select new
                                                         {
                                                             abreviaturaBandera = ban["abreviaturaBandera"].ToString(),
                                                             posicionTicket = Convert.ToInt32(ban["posicionImpDespacho"])
                                                         }).FirstOrDefault() == null ? 0 : ((from DataRow ban in tablaBanderasRegreso.AsEnumerable()
                                                                                            where Convert.ToInt32(ban["codigoBandera"].ToString()) == codigoBanderaRegreso
                                                                                            select new
                                                                                            {
                                                                                                abreviaturaBandera = ban["abreviaturaBandera"].ToString(),
                                                                                                posicionTicket = Convert.ToInt32(ban["posicionImpDespacho"])
                                                                                            }).FirstOrDefault().posicionTicket - 1) * 22;

                        // The header stays empty unless imprimirCabecera is on. Then it reads "L:"
                        // plus the selected driver's legajo and " C:" plus the identifier text:
                        // legajo 120 and identifier 45 give "L:120 C:45".
                        string cabeceraTicket = "";

                        if (recuperarParametros(imprimirCabecera))
                            cabeceraTicket = "L:" + ((System.Data.DataRowView)cboChofer.SelectedItem)["legajo"].ToString() + " C:" + txtIdentificador.Text;

                        // Only the first matching branch runs. The combined ticket needs printing
                        // enabled, the ida-vuelta parameter on and the fit check passed. Its title
                        // joins both abbreviations with "- ", and it receives both Temporal lists
                        // plus the return position.
                        if (recuperarParametros(imprimirTicket) && recuperarParametros(imprimirIdaVuelta) && isIdayVueltaimpresa)
                        {
                            ticketIDA = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 20,
                                dgvMediasVueltasDespachadas.Width + 50,
                                posicionTicketIda,
                                abreviaturaBanderaIda + "- " + abreviaturaBanderaRegreso,
                                cabeceraTicket,
                                listaTemporalSectoresIda, nombreImpresora,
                                true /*modo impresora*/, true, posicionTicketImpresionJuntas, listaTemporalSectoresRegreso);
                            // Shown and left open so the user can see it.
                            ticketIDA.Show();
                        }
                        else if (recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                        {
                            ticketIDA = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 20,
                                dgvMediasVueltasDespachadas.Width + 50,
                                posicionTicketIda,
                                abreviaturaBanderaIda,
                                cabeceraTicket,
                                listaSectoresIda, nombreImpresora,
                                true /*modo impresora*/, true);
                            ticketIDA.Show();
                        }
                        else if (recuperarParametros(imprimirTicket) && !recuperarParametros(mostrarPantalla))
                        {
                            ticketIDA = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 20,
                                dgvMediasVueltasDespachadas.Width + 50,
                                posicionTicketIda,
                                abreviaturaBanderaIda,
                                cabeceraTicket,
                                listaSectoresIda, nombreImpresora,
                                true /*modo impresora*/, false);
                            ticketIDA.Show();
                            ticketIDA.Close();
                        }
                        else if (!recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla) && isIdayVueltaimpresa)
                        {
                            ticketIDA = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 20,
                                dgvMediasVueltasDespachadas.Width + 50,
                                posicionTicketIda,
                                abreviaturaBanderaIda,
                                cabeceraTicket,
                                listaSectoresIda, nombreImpresora,
                                false /*modo impresora*/, true, posicionTicketImpresionJuntas, listaTemporalSectoresRegreso);
                            ticketIDA.Show();
                        }
                        else if (!recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                        {
                            ticketIDA = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 20,
                                dgvMediasVueltasDespachadas.Width + 50,
                                posicionTicketIda,
                                abreviaturaBanderaIda,
                                cabeceraTicket,
                                listaSectoresIda, nombreImpresora,
                                false /*modo impresora*/, true);
                            ticketIDA.Show();
                        }

                        // A separate return ticket is produced whenever no combined ticket was
                        // built. The test is on chkRegreso, not on conRegreso.
                        if (chkRegreso.Checked && !(recuperarParametros(imprimirIdaVuelta) && isIdayVueltaimpresa))
                        {
                            // Same (posicionImpDespacho − 1) × 22 rule as the outbound position,
                            // applied to the return flag row.
                            int posicionTicketRegreso = (from DataRow ban in tablaBanderasRegreso.AsEnumerable()
                                                         where Convert.ToInt32(ban["codigoBandera"].ToString()) == codigoBanderaRegreso
                                                         select new
                                                         {
                                                             abreviaturaBandera = ban["abreviaturaBandera"].ToString(),
                                                             posicionTicket = Convert.ToInt32(ban["posicionImpDespacho"])
                                                         }).FirstOrDefault().posicionTicket - 1;
                            posicionTicketRegreso = posicionTicketRegreso * 22;

                            codigo = "5";
                            // Same three print/show cases as the outbound ticket. The return form
                            // is placed 245 below the grid top instead of 20.
                            if (recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                            {
                                codigo = "5a";
                                ticketREG = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 245,
                                    dgvMediasVueltasDespachadas.Width + 50,
                                    posicionTicketRegreso,
                                    abreviaturaBanderaRegreso,
                                    cabeceraTicket,
                                    listaSectoresRegreso, nombreImpresora,
                                    true /*modo impresora*/, true);
                                ticketREG.Show();
                            }
                            else if (recuperarParametros(imprimirTicket) && !recuperarParametros(mostrarPantalla))
                            {
                                codigo = "5b";
                                ticketREG = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 245,
                                    dgvMediasVueltasDespachadas.Width + 50,
                                    posicionTicketRegreso,
                                    abreviaturaBanderaRegreso,
                                    cabeceraTicket,
                                    listaSectoresRegreso, nombreImpresora,
                                    true /*modo impresora*/, false);
                                // Print-only return ticket: shown, then closed immediately,
                                // matching the outbound print-only case.
                                ticketREG.Show();
                                ticketREG.Close();
                            }
                            else if (!recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                            {
                                codigo = "5c";
                                ticketREG = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 245,
                                    dgvMediasVueltasDespachadas.Width + 50,
                                    posicionTicketRegreso,
                                    abreviaturaBanderaRegreso,
                                    cabeceraTicket,
                                    listaSectoresRegreso, nombreImpresora,
                                    false /*modo impresora*/, true);
                                ticketREG.Show();
                            }
                        }

                        // Cleared so the next call re-decides the combined ticket from fresh
                        // sector counts.
                        isIdayVueltaimpresa = false;
                    }
                    else
                    {
                        // The exact name "local" (any case) writes a text file instead of
                        // printing.
                        if (nombreImpresora.ToLower() == "local")
                        {
                            List<string> listaSalida = new List<string>();
                            // The hour uses "H", so it has no leading zero: 9:05:07 puts "90507"
                            // after the date and 19:05:07 puts "190507", which can make names
                            // differ in length.
                            string fileName = "Ticket_Despacho" + System.DateTime.Now.ToString("yyyyMMddHmmss") + ".txt";
                            string textFile = @"C:/tickets/";

                            try
                            {
                                // If the folder cannot be created, the error goes to the daily
                                // DESPACHO log, "Error 61" is shown and the method returns without
                                // writing.
                                if (!Directory.Exists(textFile)) Directory.CreateDirectory(textFile);
                            }
                            catch (Exception)
                            {
                                // Daily log name: codigoEmpresa padded to three digits, so 7
                                // becomes "DESPACHO_007_" followed by the day in dd-MM-yyyy form
                                // and ".TXT".
                                var fileLog = "DESPACHO_" + this.codigoEmpresa.ToString("000") + "_" + System.DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                                var msjLog = System.DateTime.Now.ToString("HH:mm:ss") + ", " +
                                    "Error al crear el directorio " + textFile + " para guardar los tickets.";
                                ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(this.codigoGrupo), fileLog, msjLog);
                                MessageBox.Show("Error al crear el directorio " + textFile + " para guardar los tickets.", "Error 61", MessageBoxButtons.OK);
                                return;
                            }

                            // A second call within the same second produces the same name and is
                            // refused with "Error 62" instead of overwriting the file.
                            if (System.IO.File.Exists(textFile + fileName))
                            {
                                MessageBox.Show("El ticket ya existe en " + textFile, "Error 62", MessageBoxButtons.OK);
                                return;
                            }

                            // Header line: identifier, driver, outbound flag, line description,
                            // service and the outbound date, separated by commas.
                            listaSalida.Add(this.txtIdentificador.Text + ", " + this.cboChofer.Text + ", " + this.cboBanderaPorVista.Text
                              + ", " + descripcionLinea + "," + this.cboServicios.Text + "," + fechaHoraSalidaIda.ToString("dd/MM/yyyy"));
                            // Each line is "time - sector", paired by index. A time list shorter
                            // than the sector list throws ArgumentOutOfRangeException, which ends
                            // in the generic catch.
                            for (int i = 0; i < listaSectoresIda.Count; i++)
                            {
                                listaSalida.Add(listaHoraPasosIda[i] + " - " + listaSectoresIda[i]);
                            }

                            // The return section is added only when chkRegreso is checked: a blank
                            // line, the return flag text, then return lines in the same format.
                            if (this.chkRegreso.Checked)
                            {
                                listaSalida.Add(" ");
                                listaSalida.Add(this.cboBanderaPorVistaRegreso.Text);

                                for (int i = 0; i < listaSectoresRegreso.Count; i++)
                                {

                                    listaSalida.Add(listaHoraPasosRegreso[i] + " - " + listaSectoresRegreso[i]);
                                }
                            }

                            // The whole ticket is written in one call, creating the file.
                            System.IO.File.WriteAllLines(textFile + fileName, listaSalida);
                        }
                        else
                        {
                            // The header flag is true only for one exact printer name, compared
                            // case-insensitively. It is passed as the last constructor argument.
                            bool cabeceraTicket = false;

                            if (nombreImpresora.ToLower() == "epson t88 usb")
                                cabeceraTicket = true;

                            // With the return checkbox on, both flag texts and all four lists go
                            // to one frmImpresionT88. Otherwise the return title is "" and the
                            // return lists are null.
                            if (chkRegreso.Checked)
                            {
                                codigo = "6";
                                if (recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                                {
                                    // The last three arguments are print, show and header, and
                                    // they mirror the same three cases used for TicketDespacho.
                                    frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, this.cboBanderaPorVista.Text, this.cboBanderaPorVistaRegreso.Text, int.Parse(this.cboServicios.SelectedValue.ToString()), this.cboChofer.Text, listaSectoresIda, listaSectoresRegreso, listaHoraPasosIda, listaHoraPasosRegreso, true, true, cabeceraTicket);
                                    frm.Show();
                                }
                                else if (recuperarParametros(imprimirTicket) && !recuperarParametros(mostrarPantalla))
                                {
                                    // Print without display: the form is shown, then closed
                                    // immediately.
                                    frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, this.cboBanderaPorVista.Text, this.cboBanderaPorVistaRegreso.Text, int.Parse(this.cboServicios.SelectedValue.ToString()), this.cboChofer.Text, listaSectoresIda, listaSectoresRegreso, listaHoraPasosIda, listaHoraPasosRegreso, true, false, cabeceraTicket);
                                    frm.Show();
                                    frm.Close();
                                }
                                else if (!recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                                {
                                    frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, this.cboBanderaPorVista.Text, this.cboBanderaPorVistaRegreso.Text, int.Parse(this.cboServicios.SelectedValue.ToString()), this.cboChofer.Text, listaSectoresIda, listaSectoresRegreso, listaHoraPasosIda, listaHoraPasosRegreso, false, true, cabeceraTicket);
                                    frm.Show();
                                }
                            }
                            else
                            {
                                // Outbound-only variant. The service code must parse as an int, as
                                // in the return variant.
                                codigo = "6b";
                                if (recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                                {
                                    frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, this.cboBanderaPorVista.Text, "", int.Parse(this.cboServicios.SelectedValue.ToString()), this.cboChofer.Text, listaSectoresIda, null, listaHoraPasosIda, null, true, true, cabeceraTicket);
                                    frm.Show();
                                }
                                else if (recuperarParametros(imprimirTicket) && !recuperarParametros(mostrarPantalla))
                                {
                                    frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, this.cboBanderaPorVista.Text, "", int.Parse(this.cboServicios.SelectedValue.ToString()), this.cboChofer.Text, listaSectoresIda, null, listaHoraPasosIda, null, true, false, cabeceraTicket);
                                    frm.Show();
                                    frm.Close();
                                }
                                else if (!recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                                {
                                    frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, this.cboBanderaPorVista.Text, "", int.Parse(this.cboServicios.SelectedValue.ToString()), this.cboChofer.Text, listaSectoresIda, null, listaHoraPasosIda, null, false, true, cabeceraTicket);
                                    frm.Show();
                                }
                            }
                        }
                    }
                }
            }
                

            catch (System.Runtime.Remoting.RemotingTimeoutException e)
            {
                // Each handled exception writes one line to the daily DESPACHO log with the time,
                // the exception message and the progress marker, then shows its own numbered
                // message.
                string fileName = "DESPACHO_" + this.codigoEmpresa.ToString("000") + "_" + System.DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                string mensaje = System.DateTime.Now.ToString("HH:mm:ss") + ", " +
                    "Error en Imprimir. Excepcion: " + e.Message + ". Linea: " + codigo;
                ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(this.codigoGrupo), fileName, mensaje);
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 63", System.Windows.Forms.MessageBoxButtons.OK);
                // After remoting, reflection-invocation and web failures, the connection is
                // re-established. The final catch-all does not call conecta.
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.RemotingException e)
            {
                string fileName = "DESPACHO_" + this.codigoEmpresa.ToString("000") + "_" + System.DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                string mensaje = System.DateTime.Now.ToString("HH:mm:ss") + ", " +
                    "Error en Imprimir. Excepcion: " + e.Message + ". Linea: " + codigo;
                ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(this.codigoGrupo), fileName, mensaje);
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 64", System.Windows.Forms.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.ServerException e)
            {
                string fileName = "DESPACHO_" + this.codigoEmpresa.ToString("000") + "_" + System.DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                string mensaje = System.DateTime.Now.ToString("HH:mm:ss") + ", " +
                    "Error en Imprimir. Excepcion: " + e.Message + ". Linea: " + codigo;
                ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(this.codigoGrupo), fileName, mensaje);
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error 65", System.Windows.Forms.MessageBoxButtons.OK);
                
                conexion3g.conecta();
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                string fileName = "DESPACHO_" + this.codigoEmpresa.ToString("000") + "_" + System.DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                string mensaje = System.DateTime.Now.ToString("HH:mm:ss") + ", " +
                    "Error en Imprimir. Excepcion: " + e.Message + ". Linea: " + codigo;
                ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(this.codigoGrupo), fileName, mensaje);
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 66", System.Windows.Forms.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Net.WebException e)
            {
                string fileName = "DESPACHO_" + this.codigoEmpresa.ToString("000") + "_" + System.DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                string mensaje = System.DateTime.Now.ToString("HH:mm:ss") + ", " +
                    "Error en Imprimir. Excepcion: " + e.Message + ". Linea: " + codigo;
                ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(this.codigoGrupo), fileName, mensaje);
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 67", System.Windows.Forms.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Exception e)
            {
                // Any exception not caught above, including parse and index errors from the code
                // above, is logged and reported as "Error 68".
                string fileName = "DESPACHO_" + this.codigoEmpresa.ToString("000") + "_" + System.DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                string mensaje = System.DateTime.Now.ToString("HH:mm:ss") + ", " +
                    "Error en Imprimir. Excepcion: " + e.Message + ". Linea: " + codigo;
                ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(this.codigoGrupo), fileName, mensaje);
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 68", System.Windows.Forms.MessageBoxButtons.OK);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Stores every argument on the shared datosImpresionA4 object before Print is called, so
        /// the values are in place when the PrintPage events run CrearDocumentoA4.
        /// </summary>
        private void ImprimirA4(string fechaSalida, string identificadorVehiculo, string apellidoChofer, string nombreChofer, string legajoChofer, string descripcionBanderaIda, string descripcionBanderaVuelta, DataTable tablaSectoresIda, DataTable tablaSectoresVuelta, DataTable tablaHoraPasoIda, DataTable tablaHoraPasoRegreso)
        {
            datosImpresionA4.FechaSalida = fechaSalida;
            datosImpresionA4.IdentificadorVehiculo = identificadorVehiculo;
            datosImpresionA4.ApellidoChofer = apellidoChofer;
            datosImpresionA4.NombreChofer = nombreChofer;
            datosImpresionA4.LegajoChofer = legajoChofer;
            datosImpresionA4.DescripcionBanderaIda = descripcionBanderaIda;
            datosImpresionA4.DescripcionBanderaVuelta = descripcionBanderaVuelta;
            datosImpresionA4.TablaSectoresIda = tablaSectoresIda;
            datosImpresionA4.TablaSectoresVuelta = tablaSectoresVuelta;
            datosImpresionA4.TablaHoraPasoIda = tablaHoraPasoIda;
            datosImpresionA4.TablaHoraPasoRegreso = tablaHoraPasoRegreso;
            // A new PrintDocument is created on each call, so the handler is attached once per
            // document and not stacked on an older one.
            ImprimirTicketA4 = new PrintDocument();

            // A PrinterSettings created without a printer name targets the system default printer,
            // not nombreImpresora.
            PrinterSettings ps = new PrinterSettings();

            ImprimirTicketA4.PrinterSettings = ps;
            ImprimirTicketA4.PrintPage += new PrintPageEventHandler(CrearDocumentoA4);
            ImprimirTicketA4.Print();
        }
        #endregion
    }
}
