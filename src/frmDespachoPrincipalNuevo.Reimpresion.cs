/*
 * Reprints the dispatch ticket for the media vuelta selected in dgvMediasVueltasDespachadas and
 * handles the rest of the dispatched grid's interaction. ReImprimirTicket loads pass times and
 * sectors through recuperarDatosImpresionMediaVueltaDespacho and then picks an output from the
 * configured printer name: an A4 report, TicketDespacho windows for Zebra-type printers, a text
 * file for "Local", or frmImpresionT88 otherwise. PintarGrilla colors each row from its flag color
 * and colors the check-in cell from listaCheckIn. btnEditar_Click moves a selected row back into
 * the edit fields, btnNuevo_Click resets them, and timerSonido_Tick announces upcoming departures
 * by sound and speech. Form fields such as ticketIDA, ticketREG, frm, isIdayVueltaimpresa,
 * nombreArchivo and the codigo* values are shared across these handlers, so their order of use
 * matters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BibliotecaDespacho;
using System.Media;
using System.Speech.Synthesis;
using System.Threading;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting.Lifetime;


namespace Despacho
{
    public partial class frmDespachoPrincipalNuevo : Form
    {
        /// <summary>
        /// Reimprime el ticket de despacho
        /// </summary>
        /// <param name="codigoDespacho">Código de despacho (mediavuelta)</param>
        /// <param name="salidaReImprimirTicket">Salida</param>
        /// <param name="conRegreso">Si tiene regreso la media vuelta</param>
        /// <param name="salidaRegresoReImprimirTicket">Salida de regreso</param>
        /// <param name="codigoBanderaGeneradaIdaReImprimirTicket">Código de bandera generada de ida</param>
        /// <param name="codigoBanderaGeneradaRegresoReImprimirTicket">Código de bandera generada de regreso</param>
        /// <param name="codigoDistribucionHorariaIdaReImprimirTicket">Código de distribución horaria de ida</param>
        /// <param name="codigoDistribucionHorariaRegresoReImprimirTicket">Código de distribución horaria de regreso</param>
        private void ReImprimirTicket(int codigoDespacho, DateTime salidaReImprimirTicket, bool conRegreso, DateTime salidaRegresoReImprimirTicket, int codigoBanderaGeneradaIdaReImprimirTicket, int codigoBanderaGeneradaRegresoReImprimirTicket, int codigoDistribucionHorariaIdaReImprimirTicket, int codigoDistribucionHorariaRegresoReImprimirTicket)
        {

            // Every failure inside ends in one of the catch blocks below as a message box, so no
            // exception reaches the caller.
            try
            {
                #region "Variables reset"

                // Each table starts with one unnamed column, and every later read of these tables
                // uses index 0 of that column.
                DataTable tablaSectoresIda = new DataTable();
                tablaSectoresIda.Columns.Add();
                DataTable tablaHorasPasoIda = new DataTable();
                tablaHorasPasoIda.Columns.Add();
                DataTable tablaSectoresRegreso = new DataTable();
                tablaSectoresRegreso.Columns.Add();
                DataTable tablaHorasPasoRegreso = new DataTable();
                tablaHorasPasoRegreso.Columns.Add();

                // Plain string copies of column 0 of the four tables, used by the ticket windows
                // and by the text file.
                List<string> HorasPaso = new List<string>();
                List<string> Sectores = new List<string>();
                List<string> HorasPasoReg = new List<string>();
                List<string> SectoresReg = new List<string>();

                // These are filled only when a combined round-trip ticket is possible and
                // otherwise stay empty.
                List<string> horasPasoIdaVuelta = new List<string>();
                List<string> horasPasoRegIdaVuelta = new List<string>();
                #endregion

                // An unconfigured printer stops the reprint before any window from a previous
                // reprint is closed.
                if (nombreImpresora.Trim() == "")
                {
                    MessageBox.Show(Despacho.Resources.Resources.mensajeImpresoraDesconfigurada.ToString());
                    return;
                }
                int codigoBanderaIda = 0;
                int codigoBanderaRegreso = 0;
                // Closes and disposes the windows left by the previous reprint. ticketREG is only
                // handled when ticketIDA is set.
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

                // The flag codes come from the selected grid row, not from the
                // codigoBanderaGenerada parameters. The row's generated flag code is mapped to
                // codigoBandera through tablaBanderasIda, and the result is 0 when no row matches.
                int codigobanderaGen = Convert.ToInt32(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoBanderaGenerada"].Value);
                codigoBanderaIda = (from ba in tablaBanderasIda.AsEnumerable()
                                    where Convert.ToInt32(ba["codigobanderaGenerada"]) == codigobanderaGen
                                    select Convert.ToInt32(ba["codigoBandera"]
                                        )).FirstOrDefault();
                // The return flag is resolved the same way through tablaBanderasRegreso, and only
                // when conRegreso is set. Otherwise codigoBanderaRegreso stays 0.
                if (conRegreso)
                {
                    int codigobanderaGenRegreso = Convert.ToInt32(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoBanderaGeneradaRegreso"].Value);
                    codigoBanderaRegreso = (from ba in tablaBanderasRegreso.AsEnumerable()
                                            where Convert.ToInt32(ba["codigobanderaGenerada"]) == codigobanderaGenRegreso
                                            select Convert.ToInt32(ba["codigoBandera"]
                                                )).FirstOrDefault();
                }
                // The tables for both legs are passed by ref and filled in one call, which uses
                // the parameters' distribution codes, their generated flag codes and both
                // departure times.
                recuperarDatosImpresionMediaVueltaDespacho(codigoDistribucionHorariaIdaReImprimirTicket, codigoBanderaGeneradaIdaReImprimirTicket,
                    ref tablaHorasPasoIda, ref tablaSectoresIda, codigoDistribucionHorariaRegresoReImprimirTicket, codigoBanderaGeneradaRegresoReImprimirTicket,
                    ref tablaHorasPasoRegreso, ref tablaSectoresRegreso, salidaReImprimirTicket, salidaRegresoReImprimirTicket);

                // Copies column 0 of each table, row by row, into the matching string list.
                for (int y = 0; y < tablaHorasPasoIda.Rows.Count; y++)
                {
                    HorasPaso.Add(tablaHorasPasoIda.Rows[y][0].ToString());
                }
                for (int y = 0; y < tablaHorasPasoRegreso.Rows.Count; y++)
                {
                    HorasPasoReg.Add(tablaHorasPasoRegreso.Rows[y][0].ToString());
                }

                for (int i = 0; i < tablaSectoresIda.Rows.Count; i++)
                {
                    Sectores.Add(tablaSectoresIda.Rows[i][0].ToString());
                }

                for (int i = 0; i < tablaSectoresRegreso.Rows.Count; i++)
                {
                    SectoresReg.Add(tablaSectoresRegreso.Rows[i][0].ToString());
                }

                // A combined round-trip ticket is considered only when the imprimirIdaVuelta
                // parameter is on and the outbound leg has at most 8 pass times. It is marked in
                // isIdayVueltaimpresa only if the return leg also has between 1 and 8. Example: 6
                // outbound and 9 return times fill horasPasoIdaVuelta but do not set the flag.
                if (recuperarParametros(imprimirIdaVuelta) && HorasPaso.Count <= 8)
                {
                    for (int i = 0; i < tablaHorasPasoIda.Rows.Count; i++)
                    {
                        horasPasoIdaVuelta.Add(tablaHorasPasoIda.Rows[i][0].ToString());
                    }

                    if (HorasPasoReg.Count > 0 && HorasPasoReg.Count <= 8)
                    {
                        for (int i = 0; i < tablaHorasPasoRegreso.Rows.Count; i++)
                        {
                            horasPasoRegIdaVuelta.Add(tablaHorasPasoRegreso.Rows[i][0].ToString());
                        }
                        isIdayVueltaimpresa = true;
                    }
                }

                // The printer is chosen by name. A name containing "A4" in any case wins first,
                // then "zebra" or "2824", then the exact name "Local", and any other name goes to
                // frmImpresionT88.
                if (nombreImpresora.ToUpper().Contains("A4"))
                {
                    string identificadorVehiculoTicket = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorVehiculo"].Value.ToString();

                    //busca los datos del choferen la tabla de choferes
                    var horaChofer = (from ba in tablaChoferes.AsEnumerable()
                                      where Convert.ToInt32(ba["codigoChofer"].ToString()) == Convert.ToInt32(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoChofer"].Value.ToString())
                                      select new
                                      {
                                          apellido = ba["apellido"],
                                          nombre = ba["nombre"],
                                          legajo = ba["legajo"]
                                      }).FirstOrDefault();

                    // ImprimirA4 needs a matching driver row and a matching outbound flag row,
                    // because their fields are read directly. A return flag that is not found
                    // becomes an empty description.
                    var banderaIda = (from ban in tablaBanderasIda.AsEnumerable()
                                      where Convert.ToInt32(ban["codigoBandera"].ToString())
                                      == codigoBanderaIda
                                      select new { descripcion = ban["descripcionBandera"] }).FirstOrDefault();

                    var banderaRegreso = (from ban in tablaBanderasRegreso.AsEnumerable()
                                          where Convert.ToInt32(ban["codigoBandera"].ToString()) == codigoBanderaRegreso
                                          select new { descripcion = ban["descripcionBandera"] }).FirstOrDefault();

                    string fechaTicket = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["fechaSalida"].Value.ToString();
                    // Column 0 of both pass-time tables is renamed HoraPaso before the tables are
                    // handed to ImprimirA4.
                    tablaHorasPasoIda.Columns[0].ColumnName = "HoraPaso";
                    tablaHorasPasoRegreso.Columns[0].ColumnName = "HoraPaso";
                    ImprimirA4(fechaTicket, identificadorVehiculoTicket, horaChofer.apellido.ToString(), horaChofer.nombre.ToString(),
                            horaChofer.legajo.ToString(), banderaIda.descripcion.ToString(), banderaRegreso != null ? banderaRegreso.descripcion.ToString() : "", tablaSectoresIda, tablaSectoresRegreso, tablaHorasPasoIda, tablaHorasPasoRegreso);

                }
                else if (nombreImpresora.ToLower().Contains("zebra") || nombreImpresora.ToLower().Contains("2824"))
                {
                    // In this branch each flag row supplies an abbreviation and
                    // posicionImpDespacho, and the position is turned into an offset below.
                    var banderaIda = (from ban in tablaBanderasIda.AsEnumerable()
                                      where Convert.ToInt32(ban["codigoBandera"].ToString()) == codigoBanderaIda
                                      select new
                                      {
                                          abreviaturaBanderaIda = ban["abreviaturaBandera"].ToString(),
                                          posicionTicketIDA = Convert.ToInt32(ban["posicionImpDespacho"])
                                      }
                                    ).FirstOrDefault();
                    string abreviaturaBanderaIda = banderaIda.abreviaturaBanderaIda;

                    var banderaRegreso = (from ban in tablaBanderasRegreso.AsEnumerable()
                                          where Convert.ToInt32(ban["codigoBandera"].ToString()) == codigoBanderaRegreso
                                          select new
                                          {
                                              abreviaturaBanderaRegreso = ban["abreviaturaBandera"].ToString(),
                                              posicionTicket = Convert.ToInt32(ban["posicionImpDespacho"])
                                          }).FirstOrDefault();



                    // When no return flag is found, the abbreviation is empty and the joint offset
                    // is 0.
                    string abreviaturaBanderaRegreso = banderaRegreso == null ? "" : banderaRegreso.abreviaturaBanderaRegreso;

                    // The offset is (position - 1) * 22. Example: posicionImpDespacho 3 gives (3 -
                    // 1) * 22 = 44, and position 1 gives 0.
                    int posicionTicket = banderaIda.posicionTicketIDA - 1;
                    posicionTicket *= 22;
                    // posicionTicketImpresionJuntas is a form field, overwritten on each reprint
                    // in this branch. It carries the return flag's offset into the ticket
                    // constructors.
                    posicionTicketImpresionJuntas = banderaRegreso == null ? 0 : (banderaRegreso.posicionTicket - 1) * 22;

                    // The header stays empty unless the imprimirCabecera parameter is on. With it
                    // on, driver 15 and vehicle 7 give "L: 15 C: 7".
                    string checkInt = "";

                    if (recuperarParametros(imprimirCabecera))
                    {
                        string VehiculoCheckint = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorVehiculo"].Value.ToString();
                        string ChoferCheckint = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorChofer"].Value.ToString();
                        checkInt = "L: " + ChoferCheckint + " C: " + VehiculoCheckint;
                    }
                    // The branches are tried in order, so the combined ticket wins whenever
                    // imprimirTicket, imprimirIdaVuelta and isIdayVueltaimpresa all hold. Its
                    // label joins both abbreviations with "- ", it receives both pass-time lists,
                    // and both booleans after nombreImpresora are true. In the later branches
                    // those two booleans follow imprimirTicket and mostrarPantalla.
                    if (recuperarParametros(imprimirTicket) && recuperarParametros(imprimirIdaVuelta) && isIdayVueltaimpresa)
                    {
                        // The window is placed 20 units below the grid's top and 50 past its
                        // width, and the flag offset is passed separately as posicionTicket.
                        ticketIDA = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 20,
                            dgvMediasVueltasDespachadas.Width + 50, posicionTicket,
                            abreviaturaBanderaIda + "- " + abreviaturaBanderaRegreso, checkInt, horasPasoIdaVuelta, nombreImpresora, true,
                            true, posicionTicketImpresionJuntas, horasPasoRegIdaVuelta);
                        ticketIDA.Show();
                    }
                    else if (recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                    {
                        ticketIDA = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 20,
                            dgvMediasVueltasDespachadas.Width + 50, posicionTicket,
                            abreviaturaBanderaIda, checkInt, HorasPaso, nombreImpresora, true, true, posicionTicketImpresionJuntas);
                        ticketIDA.Show();
                    }
                    else if (recuperarParametros(imprimirTicket) && !recuperarParametros(mostrarPantalla))
                    {

                        // When printing without display, the window is shown and then closed at
                        // once, so it never stays on screen.
                        ticketIDA = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 20,
                        dgvMediasVueltasDespachadas.Width + 50, posicionTicket,
                        abreviaturaBanderaIda, checkInt, HorasPaso, nombreImpresora, true, false, posicionTicketImpresionJuntas);
                        ticketIDA.Show();
                        ticketIDA.Close();
                    }
                    else if (!recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla) && isIdayVueltaimpresa)
                    {
                        ticketIDA = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 20,
                                           dgvMediasVueltasDespachadas.Width + 50, posicionTicket,
                                           abreviaturaBanderaIda, checkInt, HorasPaso, nombreImpresora, false, true, posicionTicketImpresionJuntas, horasPasoRegIdaVuelta);
                        ticketIDA.Show();
                    }
                    else if (!recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                    {
                        ticketIDA = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 20,
                                           dgvMediasVueltasDespachadas.Width + 50, posicionTicket,
                                           abreviaturaBanderaIda, checkInt, HorasPaso, nombreImpresora, false, true, posicionTicketImpresionJuntas);
                        ticketIDA.Show();
                    }
                    // A separate return ticket is made only when no combined round-trip ticket
                    // applies. It needs banderaRegreso to have been found. Top+245 places it 225
                    // units below the outbound ticket at Top+20.
                    if (conRegreso && !(recuperarParametros(imprimirIdaVuelta) && isIdayVueltaimpresa))
                    {
                        // The return ticket uses the same offset rule, so position 2 gives 22.
                        int posicionTicketReg = banderaRegreso.posicionTicket - 1;
                        posicionTicketReg *= 22;
                        // The return ticket's constructor takes no joint offset and no second
                        // list. Its two booleans again mirror imprimirTicket and mostrarPantalla.
                        if (recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                        {
                            ticketREG = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 245,
                            dgvMediasVueltasDespachadas.Width + 50, posicionTicketReg,
                            abreviaturaBanderaRegreso, checkInt, HorasPasoReg, nombreImpresora, true, true);
                            ticketREG.Show();
                        }
                        else if (recuperarParametros(imprimirTicket) && !recuperarParametros(mostrarPantalla))
                        {
                            ticketREG = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 245,
                            dgvMediasVueltasDespachadas.Width + 50, posicionTicketReg,
                            abreviaturaBanderaRegreso, checkInt, HorasPasoReg, nombreImpresora, true, false);
                            ticketREG.Show();
                            ticketREG.Close();
                        }
                        else if (!recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                        {
                            ticketREG = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 245,
                            dgvMediasVueltasDespachadas.Width + 50, posicionTicketReg,
                            abreviaturaBanderaRegreso, checkInt, HorasPasoReg, nombreImpresora, false, true);
                            ticketREG.Show();
                        }

                    }
                    // Cleared at the end of this branch so a later reprint does not inherit the
                    // combined-ticket decision.
                    isIdayVueltaimpresa = false;
                }
                else
                {
                    // The "Local" printer writes a text file instead of printing.
                    if (nombreImpresora == "Local")
                    {
                        List<string> HorariosIdaReg = new List<string>();
                        // Example: codigoDespacho 1532 writes C:/tickets/Ticket_Despacho1532.txt.
                        string nombreDelArchivo = "Ticket_Despacho" + codigoDespacho.ToString() + ".txt";
                        string directorioArchivo = @"C:/tickets/";
                        // If the folder cannot be created, the reprint ends after an error
                        // message.
                        if (!Directory.Exists(directorioArchivo))
                        {
                            try
                            {
                                System.IO.Directory.CreateDirectory(directorioArchivo);
                            }
                            catch
                            {
                                MessageBox.Show("Error al crear el directorio de tickets", "Error", MessageBoxButtons.OK);
                                return;
                            }

                        }
                        // The default is Yes, so a new file is written without asking. An existing
                        // file needs confirmation, and answering No skips the write.
                        DialogResult drDirectorio = DialogResult.Yes;
                        if (File.Exists(directorioArchivo + nombreDelArchivo))
                        {
                            drDirectorio = MessageBox.Show("El ticket ya existe, esta seguro que desea sobreescribirlo?", "Atención", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        }
                        if (drDirectorio == DialogResult.Yes)
                        {
                            try
                            {
                                // The file holds the outbound flag text from cboBanderaPorVista,
                                // then one "sector - time" line per pass time. For a return leg it
                                // adds a blank line, the return flag text and its own lines.
                                // Sectores must have at least as many entries as HorasPaso, since
                                // a shorter list throws here and the catch reports a save error.
                                HorariosIdaReg.Add(cboBanderaPorVista.Text);
                                for (int x = 0; x < HorasPaso.Count; x++)
                                {
                                    HorariosIdaReg.Add(Sectores[x] + " - " + HorasPaso[x]);
                                }
                                if (conRegreso)
                                {
                                    HorariosIdaReg.Add(" ");
                                    HorariosIdaReg.Add(cboBanderaPorVistaRegreso.Text);
                                    for (int y = 0; y < HorasPasoReg.Count; y++)
                                    {
                                        HorariosIdaReg.Add(SectoresReg[y] + " - " + HorasPasoReg[y]);
                                    }
                                }

                                // WriteAllLines replaces any existing file, which is why the
                                // overwrite prompt comes first.
                                System.IO.File.WriteAllLines(directorioArchivo + nombreDelArchivo, HorariosIdaReg);
                                MessageBox.Show("El ticket se guardo correctamente en " + directorioArchivo, "Atención", MessageBoxButtons.OK);
                            }
                            catch (Exception)
                            {
                                MessageBox.Show("Error al intentar guardar el ticket", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                        }
                    }
                    else
                    {
                        // EsT88USB is true only for the exact name "T88USB" and is passed through
                        // to frmImpresionT88.
                        bool EsT88USB = false;
                        if (nombreImpresora == "T88USB")
                        {
                            EsT88USB = true;
                        }
                        // The two-leg or one-leg form is chosen by the chkRegreso checkbox, not by
                        // conRegreso. Flag names, the service code and the driver are read from
                        // the current combo boxes, not from the selected grid row.
                        // cboServicios.SelectedValue must parse as an int, otherwise int.Parse
                        // throws into the general catch.
                        if (chkRegreso.Checked)
                        {
                            if (recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                            {
                                frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, cboBanderaPorVista.Text,
                                   cboBanderaPorVistaRegreso.Text, int.Parse(cboServicios.SelectedValue.ToString()), cboChofer.Text, HorasPaso, HorasPasoReg, Sectores, SectoresReg, true, true, EsT88USB);

                                frm.Show();
                            }
                            else if (recuperarParametros(imprimirTicket) && !recuperarParametros(mostrarPantalla))
                            {
                                frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, cboBanderaPorVista.Text,
                                   cboBanderaPorVistaRegreso.Text, int.Parse(cboServicios.SelectedValue.ToString()), cboChofer.Text, HorasPaso, HorasPasoReg, Sectores, SectoresReg, true, false, EsT88USB);
                                // When printing without display, the form is shown and then closed
                                // straight away.
                                frm.Show();
                                frm.Close();
                            }
                            else if (!recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                            {
                                frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, cboBanderaPorVista.Text,
                                   cboBanderaPorVistaRegreso.Text, int.Parse(cboServicios.SelectedValue.ToString()), cboChofer.Text, HorasPaso, HorasPasoReg, Sectores, SectoresReg, false, true, EsT88USB);

                                frm.Show();
                            }
                        }
                        else
                        {
                            // Without a return leg, the return flag name is empty and both return
                            // lists are passed as null.
                            if (recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                            {
                                frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, cboBanderaPorVista.Text,
                                "", int.Parse(cboServicios.SelectedValue.ToString()), cboChofer.Text, HorasPaso, null, Sectores, null, true, true, EsT88USB);
                                frm.Show();
                            }
                            else if (recuperarParametros(imprimirTicket) && !recuperarParametros(mostrarPantalla))
                            {
                                frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, cboBanderaPorVista.Text,
                                "", int.Parse(cboServicios.SelectedValue.ToString()), cboChofer.Text, HorasPaso, null, Sectores, null, true, false, EsT88USB);
                                frm.Show();
                                frm.Close();
                            }
                            else if (!recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla))
                            {
                                frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, cboBanderaPorVista.Text,
                                "", int.Parse(cboServicios.SelectedValue.ToString()), cboChofer.Text, HorasPaso, null, Sectores, null, false, true, EsT88USB);
                                frm.Show();
                            }
                        }
                    }
                }
            }
            catch (System.Runtime.Remoting.RemotingTimeoutException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 69", MessageBoxButtons.OK);
                conexion3g.conecta();

            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 70", MessageBoxButtons.OK);
                conexion3g.conecta();

            }
            catch (System.Runtime.Remoting.ServerException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error 71", MessageBoxButtons.OK);
                conexion3g.conecta();

            }
            catch (System.Reflection.TargetInvocationException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 72", MessageBoxButtons.OK);
                conexion3g.conecta();

            }
            catch (System.Net.WebException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 73", MessageBoxButtons.OK);
                conexion3g.conecta();

            }
            catch (Exception)
            {
                // Any other exception only shows the application error message, and
                // conexion3g.conecta() is not called.
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 74", MessageBoxButtons.OK);
            }
            finally
            {
            }
        }
        /// <summary>
        /// Repaints the row and check-in colors each time a column header is clicked.
        /// </summary>
        private void dgvMediasVueltasDespachadas_ColumnHeaderMouseClick(object sender, System.Windows.Forms.DataGridViewCellMouseEventArgs e)
        {
            PintarGrilla();
        }

       

        /// <summary>
        /// Colors every grid row from its colorBandera cell, and colors its CheckIn cell from the
        /// newest matching entry in listaCheckIn.
        /// </summary>
        private void PintarGrilla()
        {
            int R = 0;
            int G = 0;
            int B = 0;
            // Check-ins at or before this cutoff, 14 hours before now, count as inactive, because
            // only a later date turns the cell green.
            DateTime fechaHoraCheckInActual = DateTime.Now.AddHours(-14);

            foreach (System.Windows.Forms.DataGridViewRow row in dgvMediasVueltasDespachadas.Rows)
            {
                // colorBandera is read as a "#RRGGBB" string, with characters 1-2, 3-4 and 5-6
                // parsed as hex. Example: "#FF8000" gives R 255, G 128, B 0. A shorter or non-hex
                // value throws here, outside the try below, and leaves PintarGrilla.
                R = Convert.ToInt32(row.Cells["colorBandera"].Value.ToString().Trim().Substring(1, 2), 16);
                G = Convert.ToInt32(row.Cells["colorBandera"].Value.ToString().Trim().Substring(3, 2), 16);
                B = Convert.ToInt32(row.Cells["colorBandera"].Value.ToString().Trim().Substring(5, 2), 16);
                row.DefaultCellStyle.BackColor = Color.FromArgb(R, G, B);

                // Only a pure black background switches the text to white, and other rows keep
                // their current fore color.
                if (R == 0 && G == 0 && B == 0)
                {
                    row.DefaultCellStyle.ForeColor = Color.White;
                }


                    try
                    {
                        // Matches entries by driver and vehicle identifiers and takes the largest
                        // Fecha, which is then parsed as a date.
                        string fechaCheckIn = listaCheckIn.Where(c => c.Chofer == row.Cells["identificadorChofer"].Value.ToString() && c.Vehiculo == row.Cells["identificadorVehiculo"].Value.ToString())
                       .Max(x => x.Fecha);
                        DateTime fecha;
                        bool esFecha = DateTime.TryParse(fechaCheckIn, out fecha);

                        //si tiene fecha 
                        if (esFecha)
                        {
                            //si la fecha esta dentro de las 14hs activo
                            if (fecha > fechaHoraCheckInActual)
                            {
                                row.Cells["CheckIn"].Style.BackColor = Color.Green;
                            }
                            //si no, checkin inactivo
                            else
                            {
                                row.Cells["CheckIn"].Style.BackColor = Color.Red;
                            }
                        }

                        //sino no existe
                        else
                        {
                            row.Cells["CheckIn"].Style.BackColor = Color.Red;
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure in the lookup, including missing cells, marks the check-in
                        // red.
                        row.Cells["CheckIn"].Style.BackColor = Color.Red;
                    }
                }
        }

        /// <summary>
        /// Takes the selected dispatched row back into editing. The grid's DataSource must be a
        /// DataView, or the cast throws.
        /// </summary>
        private void btnEditar_Click(object sender, EventArgs e)
        {
            DataView dv = (DataView)dgvMediasVueltasDespachadas.DataSource;
            DataTable dt = dv.Table;
            // Nothing happens when no row is selected.
            if (dgvMediasVueltasDespachadas.SelectedRows.Count == 0)
            {
                return;
            }
            // State 2 rows need a non-empty, non-zero codigoDespacho. nombreArchivo is set to
            // "esDeDespachada", and btnNuevo_Click later passes that value to
            // cambiarExtensionArchivo.
            if (int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoEstadoDespacho"].Value.ToString()) == 2)
            {
                if (dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString() != "" && dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString() != "0")
                {
                    nombreArchivo = "esDeDespachada";
                    codigoMediaVuelta = int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString());


                    // codigoDistribucionHoraria comes from the row, and btnNuevo_Click zeroes it
                    // later unless crear is set.
                    codigoDistribucionHoraria = int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGenerada"].Value.ToString());
                    if (dgvMediasVueltasDespachadas.RowCount != 0)
                    {
                        // Loads the row into the edit fields, then removes it from the grid's
                        // view. The codes are read before Delete because the deleted row no longer
                        // appears in the view.
                        cargarDatosDespachadas();
                        codigoMediaVueltaModificada = int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString());
                        ((DataRowView)dgvMediasVueltasDespachadas.SelectedRows[0].DataBoundItem).Delete();
                        dgvMediasVueltasDespachadas.Refresh();
                    }
                    txtIdentificador.Enabled = false;
                }
                else
                {

                }
            }
            else if (int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoEstadoDespacho"].Value.ToString()) == 1)
            {
                // State 1 rows set isImprimeADespachar, set nombreArchivo to "esADespachar" and
                // set actualizarDespachadas. The departure and arrival texts are kept in varSale
                // and varLlega before the row is deleted from the view.
                isImprimeADespachar = true;
                if (this.dgvMediasVueltasDespachadas.SelectedRows.Count != 0)
                {
                    nombreArchivo = "esADespachar";
                    codigoDistribucionHoraria = int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGenerada"].Value.ToString());

                    if (dgvMediasVueltasDespachadas.RowCount != 0)
                    {
                        cargarDatosADespachar();
                    }
                    txtIdentificador.Enabled = false;
                    actualizarDespachadas = true;

                   

                    if (dgvMediasVueltasDespachadas.RowCount > 0)
                    {
                        varSale = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["fechaHoraSalida"].Value.ToString();
                        varLlega = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["fechaHoraLLegada"].Value.ToString();
                        codigoMediaVueltaModificada = int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString());
                        // codigoMediaVueltaDespacho keeps the same code as a string, and
                        // btnNuevo_Click resets it to "0".
                        codigoMediaVueltaDespacho = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString();
                        ((DataRowView)dgvMediasVueltasDespachadas.SelectedRows[0].DataBoundItem).Delete();
                        dgvMediasVueltasDespachadas.Refresh();
                    }


                }
            }
        }

        /// <summary>
        /// Each of the four hover handlers shows a one-word tooltip on its own button.
        /// </summary>
        private void btnCrearMV_MouseHover(object sender, EventArgs e)
        {
            TTGuardar.Show("Guardar", btnCrearMV);
        }

        private void btnNuevo_MouseHover(object sender, EventArgs e)
        {
            TTNuevo.Show("Nuevo", btnNuevo);
        }

        private void btnEditar_MouseHover(object sender, EventArgs e)
        {
            TTEditar.Show("Editar", btnEditar);
        }
        private void btnEliminarDespachadas_MouseHover(object sender, EventArgs e)
        {
            TTEliminar.Show("Eliminar", btnEliminarDespachadas);
        }

        /// <summary>
        /// Returns the form to an empty entry state and clears the codes taken over by an edit.
        /// </summary>
        private void btnNuevo_Click(object sender, EventArgs e)
        {
            txtIdentificador.Text = "";
            txtSale.Text = "";
            txtSectorComun.Text = "";
            txtLlegada.Text = "";
            txtSalidaReg.Text = "";

            // The distribution codes survive only when crear is true. crear is then cleared, so a
            // second click always resets them.
            if(!crear)
            {
                codigoDistribucionHoraria = 0;
                codigoDistribucionHorariaRegreso = 0;
            }
            
            // A file name left by btnEditar_Click is handed to cambiarExtensionArchivo with false
            // and then cleared, so this runs once per edit.
            if (nombreArchivo != "")
            {
                cambiarExtensionArchivo(nombreArchivo, false);
                nombreArchivo = "";
            }
            txtIdentificador.Enabled = true;
            crear = false;
            codigoMediaVuelta = 0;
            codigoMediaVueltaDespacho = "0";
            codigoMediaVueltaModificada = 0;
            txtIdentificador.Focus();

            // Reloads the dispatched grid after the reset.
            CargarGrillaMVDespachadas();


        }

       

        /// <summary>
        /// Announces departures by sound and speech. The timer is stopped while the blocking
        /// Thread.Sleep and Speak calls run, and restarted at the end. The outer catch swallows
        /// errors, so the restart is always reached.
        /// </summary>
        private void timerSonido_Tick(object sender, EventArgs e)
        {
            timerSonido.Stop();

            try
            {
                DataView dv = (DataView)dgvMediasVueltasDespachadas.DataSource;
                DataTable dt = dv.Table;
                DateTime fechaHoraActual = DateTime.Now;

                // CKvozDespacho is both the voice name and an on/off switch, with "Sin voz"
                // turning announcements off.
                if (CKvozDespacho != "Sin voz")
                {
                    // Selects rows in state 1 or 2 for the current codigoVista whose departure is
                    // between N and N+1 minutes ahead, where N is CKaudioDespacho. Example: N = 5
                    // at 10:00:00 matches departures from 10:05:00 to 10:06:00 inclusive.
                    var filas = from fila in dt.AsEnumerable()
                                where
                                    Convert.ToDateTime(fila["fechaHoraSalida"]) >= fechaHoraActual.AddMinutes(Convert.ToInt32(CKaudioDespacho)) &&
                                    Convert.ToDateTime(fila["fechaHoraSalida"]) <= fechaHoraActual.AddMinutes(Convert.ToInt32(CKaudioDespacho) + 1) &&
                                    (int.Parse(fila["codigoEstadoDespacho"].ToString()) == 1 || int.Parse(fila["codigoEstadoDespacho"].ToString()) == 2) &&
                                    Convert.ToInt32(fila["codigoVistaEscritorio"]) == codigoVista
                                select fila;
                    foreach (DataRow fila in filas)
                    {
                        // For each matching row, the attention sound plays, the code waits one
                        // second, and then the message is spoken.
                        SoundPlayer simpleSound = new SoundPlayer(Properties.Resources.Atencion);
                        simpleSound.Play();
                        Thread.Sleep(1000);

                        try
                        {
                            // A voice or speech error is shown for that row, and the loop goes on
                            // with the next row.
                            synthesizer.SelectVoice(CKvozDespacho);

                            //si el id es 12, lo este con el numero 012, así que si puedo convertirlo a número guardo ese en vez del que viene para hablerlo bien 
                            int resultado;
                            bool puedeconvertir = int.TryParse(fila["identificadorVehiculo"].ToString(), out resultado);


                            // With N = 0 the message says the vehicle must leave now. Otherwise it
                            // includes N minutes.
                            if (Convert.ToInt32(CKaudioDespacho) == 0)
                            {
                                if (puedeconvertir)
                                {
                                    synthesizer.Speak("ATENCION, Coche " + resultado.ToString() +
                                        ", salir a trabajar");
                                }
                                else
                                {
                                    synthesizer.Speak("ATENCION, Coche " + fila["identificadorVehiculo"].ToString() +
                                       ", salir a trabajar");
                                }
                            }
                            else
                            {
                                if (puedeconvertir)
                                {
                                    synthesizer.Speak("ATENCION, Coche " + resultado.ToString() +
                                        ", saliendo a trabajar en, " + CKaudioDespacho + " minutos");
                                }
                                else
                                {
                                    synthesizer.Speak("ATENCION, Coche " + fila["identificadorVehiculo"].ToString() +
                                           ", saliendo a trabajar en, " + CKaudioDespacho + " minutos");
                                }
                            }

                        }
                        catch (Exception err)
                        {
                            MessageBox.Show("Error en audio despacho. " + err.Message);
                        }
                    }
                }
               
            }
            catch (Exception) 
            {
                
            }

            timerSonido.Start();
        }

        /// <summary>
        /// Focus moves to the return flag combo when a return leg is checked, and otherwise
        /// straight to the save button.
        /// </summary>
        private void chkRegreso_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (chkRegreso.Checked)
            {
                cboBanderaPorVistaRegreso.Focus();
            }
            else
            {
                btnCrearMV.Focus();
            }
        }

        /// <summary>
        /// Focus moves to the return departure time box, or to the save button when there is no
        /// return leg.
        /// </summary>
        private void cboBanderaPorVistaRegreso_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (chkRegreso.Checked)
            {
                txtSalidaReg.Focus();
            }
            else
            {
                btnCrearMV.Focus();
            }
        }

       
    }
}
