/*
 * Reprints dispatch tickets for the half-trip selected in dgvMediasVueltasDespachadas, and also
 * handles grid editing, row colouring, spoken departure alerts and a few option toggles.
 * tsmi_Click reads the selected row's codes and times and hands them to ReImprimirTicket.
 * ReImprimirTicket loads the outbound and return schedules, then routes output by printer name to
 * a TicketDespacho form, a text file under C:/tickets/, or an frmImpresionT88 form.
 * btnEditar_Click loads the selected row into the editor, sets isImprimeADespachar and a
 * nombreArchivo marker, and deletes the row from the grid; btnNuevo_Click later clears the editor,
 * uses and clears that marker, and reloads the grid. timerSonido_Tick pauses its own timer while
 * it plays a tone and speaks an alert for each row departing a set number of minutes ahead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace Despacho {

    public partial class frmDespachoVencido : Form {

        /// <summary>
        /// Runs only after btnEditar_Click has set isImprimeADespachar; otherwise the click does
        /// nothing. Every value comes from the first selected row's cells as text, so those cells
        /// must hold parseable integers and dates.
        /// </summary>
        private void tsmi_Click(object sender, EventArgs e) {
            if (isImprimeADespachar) {
                // An empty return schedule code means the half-trip has no return leg. It then
                // reprints one way with conRegreso false, DateTime.Now for the return departure, 0
                // for the return flag and -1 for the return schedule code.
                if (dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGeneradaRegreso"].Value.ToString() == "") {
                    ReImprimirTicket(Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString()), DateTime.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["fechaHoraSalida"].Value.ToString()), false, DateTime.Now, Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoBanderaGenerada"].Value.ToString()),
                        0, Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGenerada"].Value.ToString()), -1);
                }
                else {
                    // varTemp keeps the default DateTime value. It is passed only when the row has
                    // a return schedule code but no return departure time.
                    DateTime varTemp = new DateTime();
                    // Both return cells must be non-empty to reprint the return leg with its real
                    // departure time and codes. For example, a row with return schedule code 45
                    // and a return departure time passes conRegreso true, that parsed time, and
                    // the parsed return flag and schedule codes.
                    if (dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGeneradaRegreso"].Value.ToString() != "" && dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salidaRegreso"].Value.ToString() != "") {
                        ReImprimirTicket(Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString()), DateTime.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["fechaHoraSalida"].Value.ToString()), true, DateTime.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salidaRegreso"].Value.ToString())
                            , Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoBanderaGenerada"].Value.ToString()), Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoBanderaGeneradaRegreso"].Value.ToString()),
                            Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGenerada"].Value.ToString()), Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGeneradaRegreso"].Value.ToString()));
                    }
                    else {
                        // A return code without a return departure still asks for a return leg
                        // (conRegreso true), but with the default time and 0 for both return
                        // codes.
                        ReImprimirTicket(Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString()), DateTime.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["fechaHoraSalida"].Value.ToString()), true, varTemp,
                            Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoBanderaGenerada"].Value.ToString()), 0,
                            Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGenerada"].Value.ToString()), 0);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the ticket data for one dispatch and sends it to the configured output. The four
        /// single-column tables are filled by recuperarDatosImpresionMediaVueltaDespacho through
        /// ref and then copied into string lists; the lists, not the tables, feed every output
        /// path. Any exception is caught at the end and shown as a message, so the caller never
        /// sees it.
        /// </summary>
        private void ReImprimirTicket(int codigoDespacho, DateTime salidaReImprimirTicket, bool conRegreso, DateTime salidaRegresoReImprimirTicket, int codigoBanderaGeneradaIdaReImprimirTicket, int codigoBanderaGeneradaRegresoReImprimirTicket, int codigoDistribucionHorariaIdaReImprimirTicket, int codigoDistribucionHorariaRegresoReImprimirTicket) {
            try {
                DataTable horariosIda = new DataTable(); //horarios de ida
                // Each table gets one unnamed column before being handed over; the copy loops
                // below read only column 0.
                horariosIda.Columns.Add();
                DataTable banderasIda = new DataTable(); //banderas de ida
                banderasIda.Columns.Add();
                DataTable horariosRegreso = new DataTable(); //horarios de regreso
                horariosRegreso.Columns.Add();
                DataTable banderasRegreso = new DataTable(); //banderas de regreso
                banderasRegreso.Columns.Add();
                List<string> listaHorariosIda = new List<string>(); //lista de horarios de ida 
                List<string> listaBanderasIda = new List<string>();
                List<string> listaHorariosRegreso = new List<string>(); //lista de horarios de regreso
                List<string> listaBanderasRegreso = new List<string>();
                // These two lists are filled only when outbound and return are printed together on
                // one combined ticket.
                List<string> listaHorariosIdayVueltaIda = new List<string>();
                List<string> listaHorariosIdayVueltaRegreso = new List<string>();
                // A blank or whitespace-only printer name stops everything after a message, so
                // nothing is read or printed.
                if (nombreImpresora.Trim() == "") {
                    MessageBox.Show(Despacho.Resources.Resources.mensajeImpresoraDesconfigurada.ToString());
                }
                else {
                    int codigoBanderaIda = 0;
                    int codigoBanderaRegreso = 0;
                    // Earlier ticket forms are closed and disposed before new ones are created.
                    // ticketREG is released only inside this check, so it is left open if
                    // ticketIDA is null.
                    if (ticketIDA != null) {
                        ticketIDA.Close();
                        ticketIDA.Dispose();
                        if (ticketREG != null) {
                            ticketREG.Close();
                            ticketREG.Dispose();
                        }
                    }
                    // The generated flag code is read again from the selected row, not taken from
                    // the parameter, and is mapped to its flag code through tablaBanderasIda.
                    // FirstOrDefault leaves 0 when no row matches.
                    int codigobanderaGen = Convert.ToInt32(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoBanderaGenerada"].Value);
                    codigoBanderaIda = tablaBanderasIda.AsEnumerable().Where(ba => Convert.ToInt32(ba["codigobanderaGenerada"]) == codigobanderaGen).Select(ba => Convert.ToInt32(ba["codigoBandera"])).FirstOrDefault();
                    if (conRegreso) {
                        // Same lookup for the return leg, done only when conRegreso is true;
                        // otherwise codigoBanderaRegreso stays 0.
                        int codigobanderaGenRegreso = Convert.ToInt32(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoBanderaGeneradaRegreso"].Value);
                        codigoBanderaRegreso = tablaBanderasRegreso.AsEnumerable().Where(ba => Convert.ToInt32(ba["codigobanderaGenerada"]) == codigobanderaGenRegreso).Select(ba => Convert.ToInt32(ba["codigoBandera"])).FirstOrDefault();
                    }
                    // Fills the four tables for both legs. For a one-way reprint the return codes
                    // passed in are 0 or -1, as chosen in tsmi_Click.
                    recuperarDatosImpresionMediaVueltaDespacho(codigoDistribucionHorariaIdaReImprimirTicket, codigoBanderaGeneradaIdaReImprimirTicket, ref horariosIda, ref banderasIda, codigoDistribucionHorariaRegresoReImprimirTicket, codigoBanderaGeneradaRegresoReImprimirTicket, ref horariosRegreso, ref banderasRegreso, salidaReImprimirTicket, salidaRegresoReImprimirTicket);
                    // These four loops copy each table's first column into its list, keeping the
                    // row order.
                    for (int i = 0; i < horariosIda.Rows.Count; i++) {
                        listaHorariosIda.Add(horariosIda.Rows[i][0].ToString());
                    }
                    for (int i = 0; i < horariosRegreso.Rows.Count; i++) {
                        listaHorariosRegreso.Add(horariosRegreso.Rows[i][0].ToString());
                    }
                    for (int i = 0; i < banderasIda.Rows.Count; i++) {
                        listaBanderasIda.Add(banderasIda.Rows[i][0].ToString());
                    }
                    for (int i = 0; i < banderasRegreso.Rows.Count; i++) {
                        listaBanderasRegreso.Add(banderasRegreso.Rows[i][0].ToString());
                    }
                    // A combined ticket needs the imprimirIdaVuelta setting and at most 8 outbound
                    // times. isIdayVueltaimpresa turns true only when the return leg also has
                    // between 1 and 8 times. Example: 6 outbound and 5 return times give a
                    // combined ticket. With 6 and 9, the outbound combined list is filled but the
                    // flag stays false, so the branch below prints separate tickets.
                    if (recuperarParametros(imprimirIdaVuelta) && listaHorariosIda.Count <= 8) {
                        for (int i = 0; i < horariosIda.Rows.Count; i++) {
                            listaHorariosIdayVueltaIda.Add(horariosIda.Rows[i][0].ToString());
                        }
                        if (listaHorariosRegreso.Count > 0 && listaHorariosRegreso.Count <= 8) {
                            for (int i = 0; i < horariosRegreso.Rows.Count; i++) {
                                listaHorariosIdayVueltaRegreso.Add(horariosRegreso.Rows[i][0].ToString());
                            }
                            isIdayVueltaimpresa = true;
                        }
                    }
                    //Impresión de tickets
                    if (nombreImpresora.ToLower().Contains("zebra")) {
                        // The outbound flag must be present in tablaBanderasIda, since b is used
                        // directly. Its posicionImpDespacho value sets the ticket's print
                        // position.
                        var b = tablaBanderasIda.AsEnumerable().Where(ban => (Convert.ToInt32(ban["codigoBandera"].ToString()) == codigoBanderaIda)).Select(ban => new { abreviaturaBandera = ban["abreviaturaBandera"].ToString(), posicionTicket = (Convert.ToInt32(ban["posicionImpDespacho"])) }).FirstOrDefault();
                        string abreviaturaBanderaIda = b.abreviaturaBandera;
                        // The return flag may be missing, for example when codigoBanderaRegreso is
                        // 0 on a one-way reprint. In that case its abbreviation is empty and
                        // posicionTicketImpresionJuntas is 0.
                        var barr = tablaBanderasRegreso.AsEnumerable().Where(ban => (Convert.ToInt32(ban["codigoBandera"].ToString()) == codigoBanderaRegreso)).Select(ban => new { abreviaturaBanderaRegreso = ban["abreviaturaBandera"].ToString(), posicionTicket = (Convert.ToInt32(ban["posicionImpDespacho"])) }).FirstOrDefault();
                        string abreviaturaBanderaRegresoo = barr == null ? "" : barr.abreviaturaBanderaRegreso;
                        // The position becomes zero-based and is scaled by 22: posicionImpDespacho
                        // 1 gives 0, and 3 gives (3 - 1) * 22 = 44.
                        int posicionTicketImpresion = b.posicionTicket - 1;
                        posicionTicketImpresion = posicionTicketImpresion * 22;
                        // posicionTicketImpresionJuntas is a form field, computed the same way
                        // from the return flag and passed to every outbound ticket.
                        posicionTicketImpresionJuntas = barr == null ? 0 : (barr.posicionTicket - 1) * 22;
                        string datoCabeceraTicket = "";
                        // With imprimirCabecera on, the header reads like "L: 12 C: 305", with the
                        // driver identifier after L and the vehicle identifier after C. Otherwise
                        // the header is empty.
                        if (recuperarParametros(imprimirCabecera)) {
                            string vehiculo = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorVehiculo"].Value.ToString();
                            string chofer = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorChofer"].Value.ToString();
                            datoCabeceraTicket = "L: " + chofer + " C: " + vehiculo;
                        }
                        // The branches are tested in order and at most one of them creates
                        // ticketIDA. In every branch but the first, the two boolean arguments
                        // match the imprimirTicket and mostrarPantalla results. The combined
                        // ticket passes true for both and is titled with both abbreviations, such
                        // as "A- B".
                        if (recuperarParametros(imprimirTicket) && recuperarParametros(imprimirIdaVuelta) && isIdayVueltaimpresa) {
                            ticketIDA = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, posicionTicketImpresion, abreviaturaBanderaIda + "- " + abreviaturaBanderaRegresoo, datoCabeceraTicket, listaHorariosIdayVueltaIda, nombreImpresora, true, true, posicionTicketImpresionJuntas, listaHorariosIdayVueltaRegreso);
                            ticketIDA.Show();
                        }
                        else if (recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla)) {
                            ticketIDA = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, posicionTicketImpresion, abreviaturaBanderaIda, datoCabeceraTicket, listaHorariosIda, nombreImpresora, true, true, posicionTicketImpresionJuntas, null);
                            ticketIDA.Show();
                        }
                        else if (recuperarParametros(imprimirTicket) && !recuperarParametros(mostrarPantalla)) {
                            // With printing on and the screen setting off, the form is shown and
                            // then closed at once, so no ticket window stays open.
                            ticketIDA = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, posicionTicketImpresion, abreviaturaBanderaIda, datoCabeceraTicket, listaHorariosIda, nombreImpresora, true, false, posicionTicketImpresionJuntas, null);
                            ticketIDA.Show();
                            ticketIDA.Close();
                        }
                        else if (!recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla) && isIdayVueltaimpresa) {
                            ticketIDA = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, posicionTicketImpresion, abreviaturaBanderaIda, datoCabeceraTicket, listaHorariosIda, nombreImpresora, false, true, posicionTicketImpresionJuntas, listaHorariosIdayVueltaRegreso);
                            ticketIDA.Show();
                        }
                        else if (!recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla)) {
                            ticketIDA = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, posicionTicketImpresion, abreviaturaBanderaIda, datoCabeceraTicket, listaHorariosIda, nombreImpresora, false, true, posicionTicketImpresionJuntas, null);
                            ticketIDA.Show();
                        }
                        // A separate return ticket is made only for a return reprint that was not
                        // combined into the outbound ticket. It sits 225 pixels lower (Top + 245
                        // against Top + 20) and uses the return flag's position, (posicionTicket -
                        // 1) * 22, so barr must be non-null here.
                        if (conRegreso && !isIdayVueltaimpresa) {
                            int posicionTicketImpresionReg = barr.posicionTicket - 1;
                            posicionTicketImpresionReg = posicionTicketImpresionReg * 22;
                            if (recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla)) {
                                ticketREG = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 245, dgvMediasVueltasDespachadas.Width + 50, posicionTicketImpresionReg, abreviaturaBanderaRegresoo, datoCabeceraTicket, listaHorariosRegreso, nombreImpresora, true, true, 0, null);
                                ticketREG.Show();
                            }
                            else if (recuperarParametros(imprimirTicket) && !recuperarParametros(mostrarPantalla)) {
                                // As with the outbound ticket, the print-only case shows and
                                // closes the form at once.
                                ticketREG = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 245, dgvMediasVueltasDespachadas.Width + 50, posicionTicketImpresionReg, abreviaturaBanderaRegresoo, datoCabeceraTicket, listaHorariosRegreso, nombreImpresora, true, false, 0, null);
                                ticketREG.Show();
                                ticketREG.Close();
                            }
                            else if (!recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla)) {
                                ticketREG = new TicketDespacho.TicketDespacho(dgvMediasVueltasDespachadas.Top + 245, dgvMediasVueltasDespachadas.Width + 50, posicionTicketImpresionReg, abreviaturaBanderaRegresoo, datoCabeceraTicket, listaHorariosRegreso, nombreImpresora, false, true, 0, null);
                                ticketREG.Show();
                            }
                        }
                        // Cleared here because the code above only ever sets it to true. Without
                        // this, the next reprint could be combined even when its return leg has no
                        // times.
                        isIdayVueltaimpresa = false;
                    }
                    else {
                        // The exact name "Local" writes a text file instead of printing. Any other
                        // name falls through to frmImpresionT88.
                        if (nombreImpresora == "Local") {
                            List<string> horariosArchivo = new List<string>();
                            // The file name carries the dispatch code. For example, dispatch 152
                            // is saved as C:/tickets/Ticket_Despacho152.txt, and a later reprint
                            // of the same dispatch finds that same file.
                            string nombreTicket = "Ticket_Despacho" + codigoDespacho.ToString() + ".txt";
                            string rutaTicket = @"C:/tickets/";
                            // If the folder cannot be created, the method returns after a message
                            // and writes nothing.
                            if (!System.IO.Directory.Exists(rutaTicket)) {
                                try {
                                    System.IO.Directory.CreateDirectory(rutaTicket);
                                }
                                catch (Exception) {
                                    MessageBox.Show("Error al crear el directorio de tickets", "Error", MessageBoxButtons.OK);
                                    return;
                                }
                            }
                            // Yes is the default, so a new file is written without asking; only an
                            // existing file triggers the overwrite question.
                            DialogResult resultado = DialogResult.Yes;
                            if (System.IO.File.Exists(rutaTicket + nombreTicket)) {
                                resultado = MessageBox.Show("El ticket ya existe, esta seguro que desea sobreescribirlo?", "Atención", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                            }
                            if (resultado == DialogResult.Yes) {
                                try {
                                    // The file starts with the outbound flag combo box text, then
                                    // one "flag - time" line per outbound time, pairing the two
                                    // lists by index. listaBanderasIda therefore needs at least as
                                    // many items as listaHorariosIda.
                                    horariosArchivo.Add(cboBanderaPorVista.Text);
                                    for (int i = 0; i < listaHorariosIda.Count; i++) {
                                        horariosArchivo.Add(listaBanderasIda[i] + " - " + listaHorariosIda[i]);
                                    }
                                    // The return section follows a single-space line and starts
                                    // with the return combo box text; it is written only when
                                    // conRegreso is true.
                                    if (conRegreso) {
                                        horariosArchivo.Add(" ");
                                        horariosArchivo.Add(cboBanderaPorVistaRegreso.Text);
                                        for (int i = 0; i < listaHorariosRegreso.Count; i++) {
                                            horariosArchivo.Add(listaBanderasRegreso[i] + " - " + listaHorariosRegreso[i]);
                                        }
                                    }
                                    // WriteAllLines replaces any existing file, which is why the
                                    // overwrite question comes first. A failure shows an error
                                    // message and the method ends.
                                    System.IO.File.WriteAllLines(rutaTicket + nombreTicket, horariosArchivo);
                                    MessageBox.Show("El ticket se guardo correctamente en " + rutaTicket, "Atención", MessageBoxButtons.OK);
                                }
                                catch (Exception) {
                                    MessageBox.Show("Error al intentar guardar el ticket", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                        }
                        else {
                            // largoExtendido is true only for this exact printer name, and it is
                            // passed through to frmImpresionT88.
                            bool largoExtendido = false;
                            if (nombreImpresora == "T88USB") {
                                largoExtendido = true;
                            }
                            // This path follows the chkRegreso check box and the combo boxes on
                            // the form, not the conRegreso argument or the selected row, so it
                            // prints what the editor currently shows. With both imprimirTicket and
                            // mostrarPantalla off, no form is created.
                            if (chkRegreso.Checked) {
                                if (recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla)) {
                                    // The two booleans before largoExtendido match the
                                    // imprimirTicket and mostrarPantalla results.
                                    // cboServicios.SelectedValue must hold an integer.
                                    frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, cboBanderaPorVista.Text, cboBanderaPorVistaRegreso.Text, Int32.Parse(cboServicios.SelectedValue.ToString()), cboChofer.Text, listaHorariosIda, listaHorariosRegreso, listaBanderasIda, listaBanderasRegreso, true, true, largoExtendido);
                                    frm.Show();
                                }
                                else if (recuperarParametros(imprimirTicket) && !recuperarParametros(mostrarPantalla)) {
                                    // Print-only: the form is shown and closed at once, as in the
                                    // TicketDespacho path.
                                    frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, cboBanderaPorVista.Text, cboBanderaPorVistaRegreso.Text, Int32.Parse(cboServicios.SelectedValue.ToString()), cboChofer.Text, listaHorariosIda, listaHorariosRegreso, listaBanderasIda, listaBanderasRegreso, true, false, largoExtendido);
                                    frm.Show();
                                    frm.Close();
                                }
                                else if (!recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla)) {
                                    frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, cboBanderaPorVista.Text, cboBanderaPorVistaRegreso.Text, Int32.Parse(cboServicios.SelectedValue.ToString()), cboChofer.Text, listaHorariosIda, listaHorariosRegreso, listaBanderasIda, listaBanderasRegreso, false, true, largoExtendido);
                                    frm.Show();
                                }
                            }
                            else {
                                // Without a return leg, the return text is empty and both return
                                // lists are null.
                                if (recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla)) {
                                    frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, cboBanderaPorVista.Text, "", Int32.Parse(cboServicios.SelectedValue.ToString()), cboChofer.Text, listaHorariosIda, null, listaBanderasIda, null, true, true, largoExtendido);
                                    frm.Show();
                                }
                                else if (recuperarParametros(imprimirTicket) && !recuperarParametros(mostrarPantalla)) {
                                    frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, cboBanderaPorVista.Text, "", Int32.Parse(cboServicios.SelectedValue.ToString()), cboChofer.Text, listaHorariosIda, null, listaBanderasIda, null, true, false, largoExtendido);
                                    frm.Show();
                                    frm.Close();
                                }
                                else if (!recuperarParametros(imprimirTicket) && recuperarParametros(mostrarPantalla)) {
                                    frm = new frmImpresionT88(dgvMediasVueltasDespachadas.Top + 20, dgvMediasVueltasDespachadas.Width + 50, cboBanderaPorVista.Text, "", Int32.Parse(cboServicios.SelectedValue.ToString()), cboChofer.Text, listaHorariosIda, null, listaBanderasIda, null, false, true, largoExtendido);
                                    frm.Show();
                                }
                            }
                        }
                    }

                }
            }
            catch (System.Runtime.Remoting.RemotingTimeoutException) {
                // RemotingTimeoutException is listed before RemotingException, which it derives
                // from. The remoting, server, invocation and web failures each show a message and
                // then call conexion3g.conecta().
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 69", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.RemotingException) {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 70", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.ServerException) {
                MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error 71", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Reflection.TargetInvocationException) {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 72", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (WebException) {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 73", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (Exception) {
                // Any other exception only shows the generic message, and no reconnection is
                // tried.
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 74", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Row colours are applied again after each column header click.
        /// </summary>
        private void dgvMediasVueltasDespachadas_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e) {
            PintarGrilla();
        }

        /// <summary>
        /// Colours each row from its colorBandera text. The value is trimmed, the first character
        /// is skipped, and characters 1-2, 3-4 and 5-6 are read as hexadecimal red, green and blue.
        /// Example: "#1A2B3C" gives 26, 43, 60. The trimmed text must be at least 7 characters or
        /// Substring throws, and nothing here catches that.
        /// </summary>
        private void PintarGrilla() {
            int r = 0;
            int g = 0;
            int b = 0;
            foreach (DataGridViewRow fila in dgvMediasVueltasDespachadas.Rows) {
                r = Convert.ToInt32(fila.Cells["colorBandera"].Value.ToString().Trim().Substring(1, 2), 16);
                g = Convert.ToInt32(fila.Cells["colorBandera"].Value.ToString().Trim().Substring(3, 2), 16);
                b = Convert.ToInt32(fila.Cells["colorBandera"].Value.ToString().Trim().Substring(5, 2), 16);

                fila.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(r, g, b);
                //Si los valores de r g y b son 0 color negro, se pone la fuente de color blanco
                if (r == 0 && g == 0 && b == 0) {
                    // Rows of any other colour keep whatever ForeColor they already had; nothing
                    // here resets it.
                    fila.DefaultCellStyle.ForeColor = System.Drawing.Color.White;
                }
            }
        }

        /// <summary>
        /// Loads the selected row into the editor and removes it from the grid. There is one path
        /// per codigoEstadoDespacho: 2 for a dispatched half-trip and 1 for one still to dispatch;
        /// other values do nothing. The grid's DataSource must be a DataView, or the cast throws
        /// before the selection check.
        /// </summary>
        private void btnEditar_Click(object sender, EventArgs e) {
            DataView vistaDatos = (DataView)dgvMediasVueltasDespachadas.DataSource;
            DataTable datos = vistaDatos.Table;
            if (dgvMediasVueltasDespachadas.SelectedRows.Count == 0) {
                return;
            }
            // State 2 needs a non-empty, non-zero codigoDespacho; otherwise nothing changes.
            if (Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoEstadoDespacho"].Value.ToString()) == 2) {
                //Editar de despachada
                if (dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString() != "" && dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString() != "0") {
                    // nombreArchivo marks which kind of row is being edited. btnNuevo_Click passes
                    // it to cambiarExtensionArchivo and then clears it.
                    nombreArchivo = "esDeDespachada";
                    codigoMediaVuelta = Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString());
                    codigoDistribucionHoraria = Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGenerada"].Value.ToString());
                    if (dgvMediasVueltasDespachadas.RowCount != 0) {
                        cargarDatosDespachadas();
                        // The code is read again before the delete, because SelectedRows[0] refers to
                        // another row or none once the selected row is gone.
                        codigoMediaVueltaModificada = Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString());
                        ((DataRowView)dgvMediasVueltasDespachadas.SelectedRows[0].DataBoundItem).Delete();
                        // Delete on the DataRowView marks the row deleted in the underlying table,
                        // which hides it from the bound grid.
                        dgvMediasVueltasDespachadas.Refresh();
                    }
                    txtIdentificador.Enabled = false;
                }
                else {
                }
            }
            else if (Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoEstadoDespacho"].Value.ToString()) == 1) {
                //Editar de aDespachar
                isImprimeADespachar = true;
                // isImprimeADespachar is set above before anything else, which enables reprinting
                // through tsmi_Click for later selections.
                if (dgvMediasVueltasDespachadas.SelectedRows.Count != 0) {
                    nombreArchivo = "esADespachar";
                    codigoDistribucionHoraria = Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGenerada"].Value.ToString());
                    if (dgvMediasVueltasDespachadas.RowCount != 0) {
                        cargarDatosADespachar();
                    }

                    txtIdentificador.Enabled = false;
                    // actualizarDespachadas and the departure, arrival and dispatch code values
                    // below are stored in form fields as text. They are read before Delete, as in
                    // the dispatched path.
                    actualizarDespachadas = true;
                    if (dgvMediasVueltasDespachadas.RowCount > 0) {
                        varSale = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["fechaHoraSalida"].Value.ToString();
                        varLlega = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["fechaHoraLLegada"].Value.ToString();
                        codigoMediaVueltaDespacho = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString();
                        ((DataRowView)dgvMediasVueltasDespachadas.SelectedRows[0].DataBoundItem).Delete();
                        dgvMediasVueltasDespachadas.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Each hover handler shows its own tooltip text over its own button.
        /// </summary>
        private void btnCrearMV_MouseHover(object sender, EventArgs e) {
            TTGuardar.Show("Guardar", btnCrearMV);
        }

        private void btnNuevo_MouseHover(object sender, EventArgs e) {
            TTNuevo.Show("Nuevo", btnNuevo);
        }

        private void btnEditar_MouseHover(object sender, EventArgs e) {
            TTEditar.Show("Editar", btnEditar);
        }

        private void btnEliminarDespachadas_MouseHover(object sender, EventArgs e) {
            TTEliminar.Show("Eliminar", btnEliminarDespachadas);
        }

        /// <summary>
        /// Resets the editor for a new entry. The distribution codes are kept when crear is true,
        /// and crear is then cleared, so they survive only one reset. The grid is reloaded at the
        /// end.
        /// </summary>
        private void btnNuevo_Click(object sender, EventArgs e) {
            txtIdentificador.Text = "";
            txtSale.Text = "";
            txtSectorComun.Text = "";
            txtLlegada.Text = "";
            txtSalidaReg.Text = "";

            if (!crear) {
                codigoDistribucionHoraria = 0;
                codigoDistribucionHorariaRegreso = 0;
            }
            // Runs cambiarExtensionArchivo once for the marker set by btnEditar_Click, then clears
            // the marker so the next reset skips it.
            if (nombreArchivo != "") {
                cambiarExtensionArchivo(nombreArchivo, false);
                nombreArchivo = "";
            }
            txtIdentificador.Enabled = true;
            crear = false;
            codigoMediaVuelta = 0;
            codigoMediaVueltaDespacho = "0";
            codigoMediaVueltaModificada = 0;
            txtIdentificador.Focus();
            CargarGrillaMVDespachadas();
        }

        /// <summary>
        /// The timer is stopped for the whole tick and started again at the end, even after an
        /// exception, because the outer catch swallows errors. This way the next interval starts
        /// only after all announcements have finished.
        /// </summary>
        private void timerSonido_Tick(object sender, EventArgs e) {
            timerSonido.Stop();
            try {
                DataView vistaDatos = (DataView)dgvMediasVueltasDespachadas.DataSource;
                DataTable datos = vistaDatos.Table;
                DateTime fechaHoraActual = DateTime.Now;
                // The setting "Sin voz" turns announcements off. Otherwise, only rows whose
                // departure lies in a one-minute window CKaudioDespacho minutes ahead, in states 1
                // or 2, and on the current codigoVista are announced. Example: with
                // CKaudioDespacho 5 at 10:00:00, departures from 10:05:00 to 10:06:00 match.
                if (CKvozDespacho != "Sin voz") {                    
                    var res = from fila in datos.AsEnumerable()
                              where Convert.ToDateTime(fila["fechaHoraSalida"]) >= fechaHoraActual.AddMinutes(Convert.ToInt32(CKaudioDespacho))
                                && Convert.ToDateTime(fila["fechaHoraSalida"]) <= fechaHoraActual.AddMinutes(Convert.ToInt32(CKaudioDespacho) + 1)
                                && (int.Parse(fila["codigoEstadoDespacho"].ToString()) == 1 || int.Parse(fila["codigoEstadoDespacho"].ToString()) == 2)
                                && Convert.ToInt32(fila["codigoVistaEscritorio"]) == codigoVista
                              select
                                fila;
                    // Each matching row plays the alert tone, waits one second on the UI thread,
                    // then speaks. Play returns at once, so the pause lets the tone sound before
                    // the voice starts.
                    foreach (DataRow dr in res) {
                        System.Media.SoundPlayer snd = new System.Media.SoundPlayer(Properties.Resources.Atencion);
                        snd.Play();
                        System.Threading.Thread.Sleep(1000);
                        try {                            
                            // The voice is selected by the name held in CKvozDespacho. A failure
                            // here or in Speak only shows a message, and the loop moves on to the
                            // next row.
                            synthesizer.SelectVoice(CKvozDespacho);
                            int identVeh;
                            // A numeric vehicle identifier is spoken through its parsed value, so
                            // "007" is read as 7; any other text is spoken as stored.
                            bool result = Int32.TryParse(dr["identificadorVehiculo"].ToString(), out identVeh);
                            // A lead time of 0 tells the vehicle to leave now; any other value
                            // states how many minutes are left.
                            if (Convert.ToInt32(CKaudioDespacho) == 0) {
                                if (result) {
                                    synthesizer.Speak("ATENCION, Coche " + identVeh.ToString() + ", salir a trabajar");
                                }
                                else {
                                    synthesizer.Speak("ATENCION, Coche " + dr["identificadorVehiculo"].ToString() + ", salir a trabajar");
                                }
                            }
                            else {
                                if (result) {
                                    synthesizer.Speak("ATENCION, Coche " + identVeh.ToString() + ", saliendo a trabajar en, " + CKaudioDespacho.ToString() + " minutos");
                                }
                                else {
                                    synthesizer.Speak("ATENCION, Coche " + dr["identificadorVehiculo"].ToString() + ", saliendo a trabajar en, " + CKaudioDespacho.ToString() + " minutos");
                                }
                            }
                        }
                        catch (Exception error) {
                            MessageBox.Show("Error en audio despacho. " + error.Message);
                        }
                    }
                }
            }
            catch (Exception) {

            }
            timerSonido.Start();
        }

        /// <summary>
        /// Moves focus when the check box is validated: to the return flag combo box when a return
        /// is wanted, otherwise to the save button.
        /// </summary>
        private void chkRegreso_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
            if (chkRegreso.Checked == true)
                cboBanderaPorVistaRegreso.Focus();
            else
                btnCrearMV.Focus();
        }

        /// <summary>
        /// With a return leg, focus moves on to the return departure time; otherwise it moves to
        /// the save button.
        /// </summary>
        private void cboBanderaPorVistaRegreso_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
            if (chkRegreso.Checked == true)
                txtSalidaReg.Focus();
            else
                btnCrearMV.Focus();
        }

        /// <summary>
        /// Scrolls the grid to its first row, saves the settings and reloads the grid. Any
        /// exception from the reload is ignored, and the settings have already been saved by then.
        /// </summary>
        private void chkVerDiaCompleto_CheckedChanged(object sender, EventArgs e) {
            if (dgvMediasVueltasDespachadas.RowCount > 0) {
                dgvMediasVueltasDespachadas.FirstDisplayedScrollingRowIndex = 0;
                dgvMediasVueltasDespachadas.Focus();
            }
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKhoraProxima, CKsoloIdas);
            try { CargarGrillaMVDespachadas(); }
            catch (Exception) {
            }
        }

        private void GroupBox3_Enter(object sender, EventArgs e) {

        }

        private void txtEspera_TextChanged(object sender, EventArgs e) {

        }

        /// <summary>
        /// CKsoloIdas holds the choice as the text "true" or "false". Here the grid is reloaded
        /// before the settings are saved, the reverse of chkVerDiaCompleto_CheckedChanged. A reload
        /// failure is ignored and the save still runs.
        /// </summary>
        private void checkSoloIdas_CheckedChanged(object sender, EventArgs e) {
            if (checkSoloIdas.Checked) {
                CKsoloIdas = "true";
            }
            else {
                CKsoloIdas = "false";

            }
            try { CargarGrillaMVDespachadas(); }
            catch (Exception) {
            }
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKhoraProxima, CKsoloIdas);
        }

        /// <summary>
        /// Standard disposal: the designer's components container is released only when disposing
        /// explicitly, and then the base Form cleans up.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
