/*
 * Builds and sends the dispatch ticket for a half-lap. recuperarDatosImpresionMediaVueltaDespacho
 * turns a stored schedule of minute offsets and a route into clock times and stop abbreviations
 * for the outbound trip, and for the return trip when return codes are given. Imprimir feeds those
 * lists to one of three outputs chosen by nombreImpresora: a name containing zebra opens
 * TicketDespacho windows, either one combined ticket or separate ones; local writes a text file
 * under C:/tickets/; any other name goes to frmImpresionT88. recuperarParametros flags decide
 * print and display. Earlier windows in ticketIDA and ticketREG are closed first, and failures go
 * to a daily log per company.
 */
using BibliotecaDespacho;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Runtime.Remoting;
using System.Speech.Synthesis;
using System.Windows.Forms;

namespace Despacho
{
    public partial class frmDespachoPrincipal : Form
    {
        /// <summary>
        /// Fills the four caller-owned one-column tables. Outbound times go to tablaHoraPasoIda and
        /// outbound stop names to tablaNombrePuntoDePasoPasoIda; the return versions go to the
        /// other two. Each table must already have a column, because values are written to column 0
        /// of rows added here. The outbound tables are always cleared and refilled. The return
        /// tables are touched only when both return codes are above zero; otherwise they keep
        /// whatever rows they held before the call.
        /// </summary>
        private void recuperarDatosImpresionMediaVueltaDespacho(int codigoDistribucionHoraria, int codigoBandera,
            ref System.Data.DataTable tablaHoraPasoIda,
            ref System.Data.DataTable tablaNombrePuntoDePasoPasoIda,
            int codigoDistribucionHorariaRegreso,
            int codigoBanderaRegreso,
            ref System.Data.DataTable tablaHoraPasoRegreso,
            ref System.Data.DataTable tablaNombrePuntoDePasoPasoRegreso, DateTime salida, DateTime salidaRegreso)
        {
            // Step marker that goes into the log if anything below throws. Each call that can fail
            // sets it first, and a b suffix marks the return trip.
            string linea = "";
            try
            {
                System.Data.DataTable detalleDistribucionesHorarias = new System.Data.DataTable();
                System.Data.DataTable detalleDistribucionesHorariasRegreso = new System.Data.DataTable();
                linea = "1";
                // Row 0 of this result holds one minute offset per column, and the column count
                // sets how many times the ticket gets.
                detalleDistribucionesHorarias = 
                    ctrlDespachoDinamicoGIT.RecuperarDetalleDistribucionesHorariasGeneradasPorCodigoGenerado(Convert.ToInt32(codigoGrupo),
                    codigoDistribucionHoraria);

                // Zero or less means there is no return schedule, and
                // detalleDistribucionesHorariasRegreso stays an empty table with no columns.
                if (codigoDistribucionHorariaRegreso > 0)
                {
                    linea = "1b";
                    detalleDistribucionesHorariasRegreso = 
                        ctrlDespachoDinamicoGIT.RecuperarDetalleDistribucionesHorariasGeneradasPorCodigoGenerado(Convert.ToInt32(codigoGrupo),
                        codigoDistribucionHorariaRegreso);
                }

                System.Data.DataTable recorridosPorBandera = new System.Data.DataTable();
                System.Data.DataTable recorridosPorBanderaRegreso = new System.Data.DataTable();

                linea = "2";
                // Only the first table of the returned set is read. Each row is a point of the
                // route, and only rows marked as passing points become ticket stop names.
                recorridosPorBandera = ctrlDespachoDinamicoGIT.RecuperarDetalleRecorridoPorBanderaGenerada(Convert.ToInt32(codigoGrupo), codigoBandera).Tables[0];

                if (codigoBanderaRegreso > 0)
                {
                    linea = "2b";
                    recorridosPorBanderaRegreso = ctrlDespachoDinamicoGIT.RecuperarDetalleRecorridoPorBanderaGenerada(Convert.ToInt32(codigoGrupo), codigoBanderaRegreso).Tables[0];
                }

                // Cleared first so that the row index j below matches the rows added in this call;
                // leftover rows would make Rows[j] point at old rows.
                tablaHoraPasoIda.Rows.Clear();
                tablaNombrePuntoDePasoPasoIda.Rows.Clear();


                linea = "3";
                // Offsets are cumulative: each one is added to the previous time, not to the
                // departure. With salida at 08:00 and offsets 0, 15, 20, the times are 08:00,
                // 08:15, 08:35. Only hours and minutes are kept, so 23:50 plus 20 shows as 00:10.
                // An empty or non-numeric cell makes int.Parse throw, which reaches the catch
                // below.
                DateTime date = salida;
                int w = 0;
                for (int j = 0; j < detalleDistribucionesHorarias.Columns.Count; j++)
                {
                    date = date.AddMinutes(int.Parse(detalleDistribucionesHorarias.Rows[0][j].ToString()));
                    tablaHoraPasoIda.Rows.Add();
                    tablaHoraPasoIda.Rows[j][0] = date.ToString("HH:mm");
                }

                // w counts only the kept points, so names are packed with no gaps even when
                // non-passing rows sit between them.
                w = 0;
                for (int j = 0; j < recorridosPorBandera.Rows.Count; j++)
                {
                    // The flag text must read as true or false in any casing. A null cell gives an
                    // empty string, and Convert.ToBoolean throws on it.
                    if (Convert.ToBoolean(recorridosPorBandera.Rows[j]["isPuntoDePaso"].ToString()))
                    {
                        tablaNombrePuntoDePasoPasoIda.Rows.Add();
                        tablaNombrePuntoDePasoPasoIda.Rows[w][0] = recorridosPorBandera.Rows[j]["abreviaturaPuntoDePaso"].ToString();
                        w++;
                    }

                }

                //si tengo regreso, recupero
                if (codigoBanderaRegreso > 0 && codigoDistribucionHorariaRegreso > 0)
                {
                    // Return tables are cleared only here, so when either return code is zero they
                    // are neither cleared nor filled.
                    tablaHoraPasoRegreso.Rows.Clear();
                    tablaNombrePuntoDePasoPasoRegreso.Rows.Clear();

                    linea = "3b";
                    // Return times start again from salidaRegreso; they do not follow on from the
                    // last outbound time.
                    date = salidaRegreso;
                    for (int j = 0; j < detalleDistribucionesHorariasRegreso.Columns.Count; j++)
                    {
                        date = date.AddMinutes(int.Parse(detalleDistribucionesHorariasRegreso.Rows[0][j].ToString()));
                        tablaHoraPasoRegreso.Rows.Add();
                        tablaHoraPasoRegreso.Rows[j][0] = date.ToString("HH:mm");
                    }
                    // Same packing of passing points as for the outbound trip, with w reset so
                    // names start at row 0.
                    w = 0;
                    for (int j = 0; j < recorridosPorBanderaRegreso.Rows.Count; j++)
                    {
                        if (Convert.ToBoolean(recorridosPorBanderaRegreso.Rows[j]["isPuntoDePaso"].ToString()))
                        {
                            tablaNombrePuntoDePasoPasoRegreso.Rows.Add();
                            tablaNombrePuntoDePasoPasoRegreso.Rows[w][0] = recorridosPorBanderaRegreso.Rows[j]["abreviaturaPuntoDePaso"].ToString();
                            w++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and passed on, so the caller shows its message and prints no
                // ticket with missing rows. linea names the last step reached. There is
                // one log file per company and day: company 7 writes to DESPACHO_007_ followed by
                // the day as dd-MM-yyyy.
                string archivo = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                // linea is appended so the log shows which lookup failed, for example 2b for the
                // return route.
                string log = DateTime.Now.ToString("HH:mm:ss") + ", Error en recuperarDatosImpresionMediaVueltaDespacho. Excepcion: " + ex.Message + ". Linea: " + linea;
                this.ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), archivo, log);
                // The bare throw keeps the original exception and its stack trace for Imprimir's
                // catch blocks.
                throw;
            }
        }

        /// <summary>
        /// Builds the ticket for the selected outbound flag, and for the return flag when asked,
        /// using departure times salida and salidaRegreso. It then routes the ticket to the
        /// configured printer. Every error is caught here, logged and shown, and nothing is
        /// rethrown to the caller.
        /// </summary>
        private void Imprimir(DateTime salida, bool conRegreso, DateTime salidaRegreso)
        {
            string linea = "";

            try
            {

                // Each table gets one unnamed column before the call, since the filling method
                // writes to column 0 of every row it adds.
                DataTable dt = new System.Data.DataTable();
                dt.Columns.Add();
                DataTable dt1 = new System.Data.DataTable();
                dt1.Columns.Add();
                DataTable dt2 = new System.Data.DataTable();
                dt2.Columns.Add();
                DataTable dt3 = new System.Data.DataTable();
                dt3.Columns.Add();

                // filas and filasRegreso receive the clock times; columnas and columnasRegreso
                // receive the stop abbreviations, in route order.
                List<string> filas = new List<string>();
                List<string> columnas = new List<string>();
                List<string> filasRegreso = new List<string>();
                List<string> columnasRegreso = new List<string>();

                // Copies of the time lists, used only for the combined ticket; they stay empty
                // when the combined layout does not apply.
                List<string> filasImpJuntas = new List<string>();
                List<string> filasRegresoImpJuntas = new List<string>();


                //verificar que tenga una impresora seleccionada
                if (nombreImpresora.Trim() == "")
                {
                    // Returns before any old ticket window is closed and before any data is
                    // loaded.
                    MessageBox.Show(global::Despacho.Resources.Resources.mensajeImpresoraDesconfigurada.ToString());
                    return;
                }

                // spaces starts at 0 and is only squared or reset to 0 below, so every
                // TicketDespacho here receives 0.
                int spaces = 0;

                int codigoBandera = 0;
                int codigoBanderaRegreso = 0;

                //si tengo en memoria el ticket, lo cierro y guardo el ticket nuevo

                if (ticketIDA != null)
                {
                    // Old windows are closed and disposed before new ones replace them. ticketREG
                    // is only closed here when ticketIDA is also set.
                    ticketIDA.Close();
                    ticketIDA.Dispose();
                    if (ticketREG != null)
                    {
                        ticketREG.Close();
                        ticketREG.Dispose();
                    }
                }

                // SelectedValue is the plain flag code, used below for the zebra flag lookup. The
                // schedule and route come from codigoBanderaGenerada in the selected row instead.
                codigoBandera = int.Parse(this.cboBanderaPorVista.SelectedValue.ToString());


                if (conRegreso)
                {
                    // Read only when conRegreso is set; otherwise both return codes stay 0 and no
                    // return data is loaded.
                    codigoBanderaRegreso = int.Parse(this.cboBanderaPorVistaRegreso.SelectedValue.ToString());
                }


                int codigoBanderaGenerada = int.Parse(((DataRowView)this.cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString());
                int codigoBanderaGeneradaRegreso = 0;
                if (conRegreso)
                {
                    codigoBanderaGeneradaRegreso = int.Parse(((DataRowView)this.cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString());
                }
                linea = "1";
                // The generated flag codes drive the schedule and route lookups. An exception
                // inside was already logged there with its own step and arrives at the catches
                // below with linea 1.
                recuperarDatosImpresionMediaVueltaDespacho(this.codigoDistribucionHoraria, codigoBanderaGenerada,
                    ref dt,
                    ref dt1,
                    this.codigoDistribucionHorariaRegreso,
                    codigoBanderaGeneradaRegreso,
                    ref dt2,
                    ref dt3, salida, salidaRegreso);


                linea = "2";

                // Rows are copied in order, and the local file output pairs columnas[i] with
                // filas[i] by index.
                for (int k = 0; k < dt.Rows.Count; k++)
                {
                    filas.Add(dt.Rows[k][0].ToString());
                }

                for (int k = 0; k < dt2.Rows.Count; k++)
                {
                    filasRegreso.Add(dt2.Rows[k][0].ToString());
                }

                for (int k = 0; k < dt1.Rows.Count; k++)
                {
                    columnas.Add(dt1.Rows[k][0].ToString());
                }

                for (int k = 0; k < dt3.Rows.Count; k++)
                {
                    columnasRegreso.Add(dt3.Rows[k][0].ToString());
                }
               
                //para imprimir en un solo ticket, si es que tengo definido poder imprimir los dos tickets
                //y que no hayan más de 8 columnas que son el máximo que permite imprimir
                if (recuperarParametros(this.@imprimirIdaVuelta) && !(filas.Count > 8))
                {
                    // The combined layout takes at most 8 times per trip. For example, 9 outbound
                    // times skip it, and separate tickets are made instead.
                    for (int k = 0; k < dt.Rows.Count; k++)
                    {
                        filasImpJuntas.Add(dt.Rows[k][0].ToString());
                    }
                    // The combined flag is set only when the return has between 1 and 8 times.
                    // With no return, filasImpJuntas is filled but the flag stays as it was.
                    if ((filasRegreso.Count > 0) && !(filasRegreso.Count > 8))
                    {
                        for (int k = 0; k < dt2.Rows.Count; k++)
                        {
                            filasRegresoImpJuntas.Add(dt2.Rows[k][0].ToString());
                        }
                        // This field decides below whether one combined ticket replaces the
                        // separate outbound and return tickets.
                        this.isIdayVueltaimpresa = true;
                    }
                }

                //Recupero los datos para enviar

                if (this.nombreImpresora.ToLower().Contains("zebra"))
                {

                    // The flag lookup takes a table of codes. One row with the outbound code is
                    // sent first, then the same table is cleared and reused for the return code.
                    DataTable codigosBandera = new System.Data.DataTable();
                    codigosBandera.Columns.Add("codigo");

                    codigosBandera.Rows.Add(codigoBandera);
                    linea = "3";

                    //recupero bandera ida
                    DataTable banderaPorVistaIda = this.ctrlDespachoDinamicoGIT.RecuperarBanderasPorCodigo(Convert.ToInt32(this.codigoGrupo), this.codigoEmpresa, codigosBandera);


                    codigosBandera.Rows.Clear();
                    // When there is no return, this lookup is made with code 0.
                    codigosBandera.Rows.Add(codigoBanderaRegreso);
                    linea = "3b";
                    
                    //recupero bandera vuelta
                    DataTable banderaPorVistaReg = this.ctrlDespachoDinamicoGIT.RecuperarBanderasPorCodigo(Convert.ToInt32(this.codigoGrupo), this.codigoEmpresa, codigosBandera);

                    spaces *= spaces;
                    linea = "4";


                    // Combined ticket: the title joins both flag abbreviations, the footer holds
                    // driver and identifier, and posicionTicketImpresionJuntas is passed along. It
                    // is built with both booleans true whatever mostrarPantalla says.
                    if (recuperarParametros(this.imprimirTicket) && recuperarParametros(this.imprimirIdaVuelta) && this.isIdayVueltaimpresa)
                    {
                        ticketIDA = new TicketDespacho.TicketDespacho(this.dgvMediasVueltasDespachadas.Top + 20, this.dgvMediasVueltasDespachadas.Width + 50, 0,
                            banderaPorVistaIda.Rows[0]["abreviaturaBandera"].ToString() + "- " + banderaPorVistaReg.Rows[0]["abreviaturaBandera"].ToString(),
                            "L: " + cboChofer.Text + " C: " + txtIdentificador.Text, filasImpJuntas, this.nombreImpresora, true, true, this.posicionTicketImpresionJuntas, filasRegresoImpJuntas);

                        ticketIDA.Show();

                    }
                    //Ticket Solo Ida si la configuración es solo imprimir ticket y ver en pantalla la ida...
                    else if (recuperarParametros(this.imprimirTicket) && recuperarParametros(this.mostrarPantalla))
                    {
                        // Outbound-only ticket; the two trailing booleans follow imprimirTicket
                        // and mostrarPantalla.
                        ticketIDA = new TicketDespacho.TicketDespacho(this.dgvMediasVueltasDespachadas.Top + 20, this.dgvMediasVueltasDespachadas.Width + 50, spaces,
                            banderaPorVistaIda.Rows[0]["abreviaturaBandera"].ToString(), "L: " + cboChofer.Text + " C: " + txtIdentificador.Text, filas, this.nombreImpresora, true, true);
                        ticketIDA.Show();
                    }
                    else if (recuperarParametros(this.imprimirTicket) && !recuperarParametros(this.mostrarPantalla))
                    {
                        // With printing on and display off, the window is shown and then closed
                        // straight away.
                        ticketIDA = new TicketDespacho.TicketDespacho(this.dgvMediasVueltasDespachadas.Top + 20, this.dgvMediasVueltasDespachadas.Width + 50, spaces,
                            banderaPorVistaIda.Rows[0]["abreviaturaBandera"].ToString(), "L: " + cboChofer.Text + " C: " + txtIdentificador.Text, filas, this.nombreImpresora, true, false);
                        ticketIDA.Show();
                        ticketIDA.Close();
                    }
                    else if (!recuperarParametros(this.imprimirTicket) && recuperarParametros(this.mostrarPantalla))
                    {
                        // When imprimirTicket and mostrarPantalla are both off, none of these
                        // branches runs and no outbound ticket is made.
                        ticketIDA = new TicketDespacho.TicketDespacho(this.dgvMediasVueltasDespachadas.Top + 20, this.dgvMediasVueltasDespachadas.Width + 50, spaces,
                            banderaPorVistaIda.Rows[0]["abreviaturaBandera"].ToString(), "L: " + cboChofer.Text + " C: " + txtIdentificador.Text, filas, this.nombreImpresora, false, true);
                        ticketIDA.Show();
                    }

                    // A separate return ticket is skipped when the combined ticket already holds
                    // the return and printing is on. This test reads chkRegreso, not the
                    // conRegreso argument.
                    if (chkRegreso.Checked && !(this.isIdayVueltaimpresa && recuperarParametros(this.imprimirTicket))) //si tengo que imprimir el regreso...
                    {
                        spaces = 0;
                        spaces *= spaces;

                        linea = "5";
                        if (recuperarParametros(this.imprimirTicket) && recuperarParametros(this.mostrarPantalla))
                        {
                            // Return tickets sit 225 pixels below the outbound one, at Top + 245
                            // instead of Top + 20, so the two windows do not overlap.
                            linea = "5a";
                            //ojo en la posición
                            ticketREG = new TicketDespacho.TicketDespacho(this.dgvMediasVueltasDespachadas.Top + 245, this.dgvMediasVueltasDespachadas.Width + 50, spaces,
                                banderaPorVistaReg.Rows[0]["abreviaturaBandera"].ToString(), "L: " + cboChofer.Text + " C: " + txtIdentificador.Text, filasRegreso, this.nombreImpresora, true, true);
                            ticketREG.Show();
                        }
                        else if (recuperarParametros(this.imprimirTicket) && !recuperarParametros(this.mostrarPantalla))
                        {
                            // Same show-then-close pattern as the outbound ticket when printing
                            // without display.
                            linea = "5b";
                            //ojo en la posición
                            ticketREG = new TicketDespacho.TicketDespacho(this.dgvMediasVueltasDespachadas.Top + 245, this.dgvMediasVueltasDespachadas.Width + 50, spaces,
                                banderaPorVistaReg.Rows[0]["abreviaturaBandera"].ToString(), "L: " + cboChofer.Text + " C: " + txtIdentificador.Text, filasRegreso, this.nombreImpresora, true, false);
                            ticketREG.Show();
                            ticketREG.Close();
                        }
                        else if (!recuperarParametros(this.imprimirTicket) && recuperarParametros(this.mostrarPantalla))
                        {
                            linea = "5c";
                            //ojo en la posición
                            ticketREG = new TicketDespacho.TicketDespacho(this.dgvMediasVueltasDespachadas.Top + 245, this.dgvMediasVueltasDespachadas.Width + 50, spaces,
                                banderaPorVistaReg.Rows[0]["abreviaturaBandera"].ToString(), "L: " + cboChofer.Text + " C: " + txtIdentificador.Text, filasRegreso, this.nombreImpresora, false, true);
                            ticketREG.Show();
                        }
                    }
                    // Cleared after use so the combined mode chosen above does not carry into the
                    // next call through this branch.
                    this.isIdayVueltaimpresa = false;

                }
                else
                {
                    //si no esta dirigido a una impresora termica entonces se imprimira en el formulario
                    if (nombreImpresora.ToLower() == "local")
                    {
                        // Writes a plain text ticket named after codigoMediaVueltaDespacho instead
                        // of printing; dispatch 15 gives Ticket_Despacho15.txt.
                        List<string> ticket_despacho = new List<string>();
                        string nombreTicket = "Ticket_Despacho" + codigoMediaVueltaDespacho + ".txt";
                        string ruta = @"C:/tickets/";

                        try
                        {
                            if (!Directory.Exists(ruta))
                                Directory.CreateDirectory(ruta);
                        }
                        catch (Exception ex)
                        {
                            // If the folder cannot be created, the failure is logged and shown,
                            // and the method returns without writing anything.
                            string archivo = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                            string log = DateTime.Now.ToString("HH:mm:ss") + ", Error al crear el directorio " + ruta + " para guardar los tickets.";
                            this.ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), archivo, log);
                            MessageBox.Show("Error al crear el directorio " + ruta + " para guardar los tickets.", "Error", MessageBoxButtons.OK);
                            return;
                        }


                        // An existing file is never overwritten; the user only gets a message.
                        if (File.Exists(ruta + nombreTicket))
                            MessageBox.Show("El ticket ya existe en " + ruta, "Error", MessageBoxButtons.OK);
                        else
                        {

                            // Header line with identifier, driver, flag text and descripcionLinea,
                            // followed by one line per time in the form stop - time.
                            ticket_despacho.Add(this.txtIdentificador.Text + ", " + this.cboChofer.Text + ", " + this.cboBanderaPorVista.Text + ", " + this.descripcionLinea);
                            // columnas is indexed by the number of times, so fewer stop names than
                            // times makes columnas[i] throw, and the outer catch logs and reports
                            // it.
                            for (int i = 0; i < filas.Count; i++)
                                ticket_despacho.Add(columnas[i] + " - " + filas[i]);

                            // If no return data was loaded, filasRegreso is empty, and only the
                            // blank line and the return flag text are written.
                            if (chkRegreso.Checked)
                            {
                                ticket_despacho.Add(" ");
                                ticket_despacho.Add(this.cboBanderaPorVistaRegreso.Text);

                                for (int i = 0; i < filasRegreso.Count; i++)
                                    ticket_despacho.Add(columnasRegreso[i] + " - " + filasRegreso[i]);
                            }
                            // WriteAllLines creates the file with one entry per line.
                            File.WriteAllLines(ruta + nombreTicket, ticket_despacho);
                        }

                    }
                    else
                    {
                        // Only an exact match, in any casing, sets the Epson flag; a name such as
                        // "epson t88" alone leaves it false.
                        bool isPrintEpson = false;
                        if (nombreImpresora.ToLower() == "epson t88 usb")
                            isPrintEpson = true;

                        //verificar si es solo ida o ida y regreso
                        if (chkRegreso.Checked)
                        {
                            // With the return checked, both the time lists and the stop lists go
                            // to frmImpresionT88. Without it, null lists and an empty return flag
                            // text are passed.
                            linea = "6";
                            if (recuperarParametros(this.imprimirTicket) && recuperarParametros(this.mostrarPantalla))
                            {
                                // The service code is parsed from cboServicios, so having no
                                // selection throws and the general catch reports it.
                                frm = new frmImpresionT88(this.dgvMediasVueltasDespachadas.Top + 20,
                                    this.dgvMediasVueltasDespachadas.Width + 50,
                                    this.cboBanderaPorVista.Text,
                                    this.cboBanderaPorVistaRegreso.Text,
                                    int.Parse(this.cboServicios.SelectedValue.ToString()),
                                    this.cboChofer.Text, filas, filasRegreso, columnas, columnasRegreso, true, true, isPrintEpson);
                                frm.Show();
                            }
                            else if (recuperarParametros(this.imprimirTicket) && !recuperarParametros(this.mostrarPantalla))
                            {
                                frm = new frmImpresionT88(this.dgvMediasVueltasDespachadas.Top + 20,
                                    this.dgvMediasVueltasDespachadas.Width + 50,
                                    this.cboBanderaPorVista.Text,
                                    this.cboBanderaPorVistaRegreso.Text,
                                    int.Parse(this.cboServicios.SelectedValue.ToString()),
                                    this.cboChofer.Text, filas, filasRegreso, columnas, columnasRegreso, true, false, isPrintEpson);
                                frm.Show();
                                // Shown and closed at once when printing without display, as in
                                // the zebra branch.
                                frm.Close();
                            }
                            else if (!recuperarParametros(this.imprimirTicket) && recuperarParametros(this.mostrarPantalla))
                            {
                                frm = new frmImpresionT88(this.dgvMediasVueltasDespachadas.Top + 20,
                                    this.dgvMediasVueltasDespachadas.Width + 50,
                                    this.cboBanderaPorVista.Text,
                                    this.cboBanderaPorVistaRegreso.Text,
                                    int.Parse(this.cboServicios.SelectedValue.ToString()),
                                    this.cboChofer.Text, filas, filasRegreso, columnas, columnasRegreso, false, true, isPrintEpson);
                                frm.Show();
                            }

                        }
                        else
                        {
                            // The same three flag combinations as with a return; with both flags
                            // off, no form is opened.
                            linea = "6b";
                            if (recuperarParametros(this.imprimirTicket) && recuperarParametros(this.mostrarPantalla))
                            {
                                frm = new frmImpresionT88(this.dgvMediasVueltasDespachadas.Top + 20,
                                    this.dgvMediasVueltasDespachadas.Width + 50,
                                    this.cboBanderaPorVista.Text,
                                    "",
                                    int.Parse(this.cboServicios.SelectedValue.ToString()),
                                    this.cboChofer.Text, filas, null, columnas, null, true, true, isPrintEpson);
                                frm.Show();
                            }
                            else if (recuperarParametros(this.imprimirTicket) && !recuperarParametros(this.mostrarPantalla))
                            {
                                frm = new frmImpresionT88(this.dgvMediasVueltasDespachadas.Top + 20,
                                    this.dgvMediasVueltasDespachadas.Width + 50,
                                    this.cboBanderaPorVista.Text,
                                    "",
                                    int.Parse(this.cboServicios.SelectedValue.ToString()),
                                    this.cboChofer.Text, filas, null, columnas, null, true, false, isPrintEpson);
                                frm.Show();
                                frm.Close();
                            }
                            else if (!recuperarParametros(this.imprimirTicket) && recuperarParametros(this.mostrarPantalla))
                            {
                                frm = new frmImpresionT88(this.dgvMediasVueltasDespachadas.Top + 20,
                                    this.dgvMediasVueltasDespachadas.Width + 50,
                                    this.cboBanderaPorVista.Text,
                                    "",
                                    int.Parse(this.cboServicios.SelectedValue.ToString()),
                                    this.cboChofer.Text, filas, null, columnas, null, false, true, isPrintEpson);
                                frm.Show();
                            }
                        }
                    }
                }
            }
            catch (System.Runtime.Remoting.RemotingTimeoutException ex)
            {
                // The timeout catch must come before RemotingException, from which it derives.
                // Remoting, server and web failures are logged, shown and followed by a call to
                // conexion3g.conecta.
                string archivo = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                string log = DateTime.Now.ToString("HH:mm:ss") + ", Error en Imprimir. Excepcion: " + ex.Message + ". Linea: " + linea; ;
                this.ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), archivo, log);
                MessageBox.Show(global::Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.RemotingException ex)
            {
                string archivo = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                string log = DateTime.Now.ToString("HH:mm:ss") + ", Error en Imprimir. Excepcion: " + ex.Message + ". Linea: " + linea;
                this.ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), archivo, log);
                MessageBox.Show(global::Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.ServerException ex)
            {
                // ServerException shows the server message instead of the connection message.
                string archivo = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                string log = DateTime.Now.ToString("HH:mm:ss") + ", Error en Imprimir. Excepcion: " + ex.Message + ". Linea: " + linea;
                this.ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), archivo, log);
                MessageBox.Show(global::Despacho.Resources.Resources.mensajeServidor.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                // TargetInvocationException shows the application message but still calls
                // conexion3g.conecta.
                string archivo = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                string log = DateTime.Now.ToString("HH:mm:ss") + ", Error en Imprimir. Excepcion: " + ex.Message + ". Linea: " + linea;
                this.ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), archivo, log);
                MessageBox.Show(global::Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Net.WebException ex)
            {
                string archivo = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                string log = DateTime.Now.ToString("HH:mm:ss") + ", Error en Imprimir. Excepcion: " + ex.Message + ". Linea: " + linea;
                this.ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), archivo, log);
                MessageBox.Show(global::Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (Exception ex)
            {
                // Any other exception is logged and shown, but conexion3g.conecta is not called.
                string archivo = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                string log = DateTime.Now.ToString("HH:mm:ss") + ", Error en Imprimir. Excepcion: " + ex.Message + ". Linea: " + linea;
                this.ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), archivo, log);
                MessageBox.Show(global::Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
            }
            finally
            {
           
            }
        }


    }
}
