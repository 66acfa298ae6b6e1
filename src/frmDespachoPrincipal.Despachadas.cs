/*
 * Shows the half-turns of a dispatch view in dgvMediasVueltasDespachadas and lets the operator
 * pull one back into the entry controls. CargarGrillaMVDespachadas fetches two tables from
 * ctrlDespachoDinamicoGIT and adds to each row its common-sector time and any matching return
 * fields. It can announce an imminent departure by sound and speech, then binds the rows newest
 * first, has CambiarNombresGrillaDespachadas label and hide columns, and tints each row by its
 * flag color. A double click copies a row into the form through cargarDatosADespachar or
 * cargarDatosDespachadas, sets form fields that record which case applied, and deletes the row
 * from the bound view. A right click offers a reprint menu, and remoting, server, invocation and
 * web failures show a message and call conexion3g.conecta().
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Data;
using System.Reflection;
using System.Threading;
using BibliotecaDespacho;
using Despacho.Resources;
using System.Net;
using System.Speech.Synthesis;

namespace Despacho
{
    public partial class frmDespachoPrincipal : Form
    {
        /// <summary>
        /// Rebuilds the grid from a fresh retrieval on each call, in two phases. The inner try
        /// fetches and enriches the rows without touching the grid. Only when that succeeds are the
        /// columns cleared and the data bound and colored. Exceptions from the binding and coloring
        /// phase go straight to the outer handlers.
        /// </summary>
        private void CargarGrillaMVDespachadas()
        {
            try
            {
                DataSet ds = new DataSet();
                System.Data.DataTable dt = new System.Data.DataTable();
                System.Data.DataTable dtAux = new System.Data.DataTable();
                System.Data.DataTable dt2 = new System.Data.DataTable();      
                int diferencia;
                DateTime salida;
                int r;
                int g;
                int b;

                // Connection, server and invocation errors go on to the outer handlers, which
                // reconnect. Any other exception from retrieval and per-row work lands in the
                // catch below. The user sees the generic retrieval message, and the method
                // returns before the grid is touched, so the previous rows stay on screen.
                try
                {
                    // Table 0 holds the rows shown in the grid. Table 1 supplies the values copied
                    // into the Regreso columns below, matched on codigoDespacho. The final false
                    // argument is passed to the retrieval as is.
                    ds = ctrlDespachoDinamicoGIT.RecuperarMediasVueltasDespachoEscritorio(Convert.ToInt32(codigoGrupo), codigoEmpresa, codigoHorario, codigoVista, false);
                    dt = ds.Tables[0];
                    dt2 = ds.Tables[1];

                    // Agregar encabezado y valores de servicios de regreso a dt
                    dt.Columns.Add("sectorComun");
                    // Columns.Add with only a name creates string columns. They are added to the
                    // retrieved table itself, so every row has them, and rows with no match in
                    // table 1 leave the Regreso columns as DBNull.
                    dt.Columns.Add("codigoMediaVueltaRegreso");
                    dt.Columns.Add("codigoBanderaGeneradaRegreso");
                    dt.Columns.Add("codigoDistribucionHorariaGeneradaRegreso");
                    dt.Columns.Add("salidaRegreso");

                    for (int v = 0; v < dt.Rows.Count; v++)
                    {
                        // Asks the controller for the offset in minutes from departure to the
                        // common sector. It passes the group, the row's generated flag and
                        // distribution type codes, its duration and codigoSectorComun. int.Parse
                        // throws on an empty or non-numeric cell, which ends the whole load in the
                        // catch below.
                        diferencia = ctrlDespachoDinamicoGIT.CalcularMinutosEntreSectorComunYSalida(Convert.ToInt32(codigoGrupo), int.Parse(dt.Rows[v]["codigoBanderaGenerada"].ToString()), int.Parse(dt.Rows[v]["codigoTipoDistribucionHorariaGenerada"].ToString()), int.Parse(dt.Rows[v]["duracion"].ToString()), codigoSectorComun);

                        // The common-sector time is the departure plus that offset, stored as
                        // HH:mm text. A salida of 08:40 with an offset of 25 gives 09:05. A result
                        // past midnight wraps, so 23:50 plus 20 shows 00:10.
                        salida = Convert.ToDateTime(dt.Rows[v]["salida"]).AddMinutes(diferencia);
                        dt.Rows[v]["sectorComun"] = salida.ToString("HH:mm");

                        // Popular codigo de MV Regreso si existe
                        if (dt2.Rows.Count > 0){
                            // Every return row is scanned for each outgoing row, so the work grows
                            // with the product of both counts. When several return rows share a
                            // codigoDespacho, each match overwrites the four fields, so the last
                            // one scanned wins.
                            for (int z = 0; z < dt2.Rows.Count; z++){
                                if ((Int32.Parse(dt.Rows[v]["codigoDespacho"].ToString()) == Int32.Parse(dt2.Rows[z]["codigoDespacho"].ToString()))){
                                    dt.Rows[v]["codigoMediaVueltaRegreso"] = dt2.Rows[z]["codigoMediaVueltaDespacho"];
                                    dt.Rows[v]["codigoBanderaGeneradaRegreso"] = dt2.Rows[z]["codigoBanderaGenerada"];
                                    dt.Rows[v]["codigoDistribucionHorariaGeneradaRegreso"] = dt2.Rows[z]["codigoDistribucionHorariaGenerada"];
                                    dt.Rows[v]["salidaRegreso"] = dt2.Rows[z]["salida"];
                                }
                            }
                        }

                        // The alert applies only to rows in state 1 or 2, and only when a lead
                        // time is configured. CKaudioDespacho is converted with Convert.ToInt32,
                        // so a non-numeric setting throws here and ends the load through the inner
                        // catch.
                        if (CKaudioDespacho != "" && (Int32.Parse(dt.Rows[v]["codigoEstadoDespacho"].ToString()) == 1 || Int32.Parse(dt.Rows[v]["codigoEstadoDespacho"].ToString()) == 2))
                        {
                            // A lead time of 10 minutes or more turns the alert off.
                            if (Convert.ToInt32(CKaudioDespacho) < 10)
                            {
                                // A row triggers when its departure falls between now plus the
                                // lead time and one minute after that. With a lead time of 3 at
                                // 10:00:00, departures from 10:03:00 to 10:04:00 qualify. Each
                                // load that runs inside that window announces the row again.
                                if (Convert.ToDateTime(dt.Rows[v]["fechaHoraSalida"]) >= DateTime.Now.AddMinutes(Convert.ToInt32(CKaudioDespacho)) && Convert.ToDateTime(dt.Rows[v]["fechaHoraSalida"]) <= DateTime.Now.AddMinutes((Convert.ToInt32(CKaudioDespacho) + 1)))
                                {

                                    // Play returns at once, and the one-second sleep lets the
                                    // chime sound before speech starts. The sleep and the
                                    // synchronous Speak both block the thread running the load
                                    // while they last.
                                    System.Media.SoundPlayer audio = new System.Media.SoundPlayer(Properties.Resources.Atencion);
                                    audio.Play();
                                    System.Threading.Thread.Sleep(1000);
                                    // Only speech failures are caught here, such as a voice name
                                    // in CKvozDespacho that SelectVoice does not know. They show a
                                    // message, and the loop goes on with the next row.
                                    try{
                                        if (CKvozDespacho != "Sin voz"){
                                            synthesizer.SelectVoice(CKvozDespacho);
                                            int res;
                                            // A numeric vehicle identifier is spoken from its
                                            // parsed value, so leading zeros are dropped and "007"
                                            // is read as 7. Any other identifier is spoken as its
                                            // text.
                                            bool EsNumerico = int.TryParse(dt.Rows[v]["identificadorVehiculo"].ToString(), out res);
                                            // A lead time of 0 uses the leave-now phrase. Any
                                            // other value names the minutes left.
                                            if (Convert.ToInt32(CKaudioDespacho) == 0){
                                                if (EsNumerico == true){
                                                    synthesizer.Speak("ATENCION, Coche " + res + ", salir a trabajar");
                                                }
                                                else {
                                                    synthesizer.Speak("ATENCION, Coche " + dt.Rows[v]["identificadorVehiculo"] + ", salir a trabajar");
                                                }
                                            }
                                            else{
                                                if (EsNumerico == true){
                                                    synthesizer.Speak("ATENCION, Coche " + res + ", saliendo a trabajar en, " + CKaudioDespacho + " minutos");
                                                }
                                                else{
                                                    synthesizer.Speak("ATENCION, Coche " + dt.Rows[v]["identificadorVehiculo"] + ", saliendo a trabajar en, " + CKaudioDespacho + " minutos");
                                                }
                                            }                                           
                                        }                                       
                                    }
                                    catch (Exception ex){
                                        MessageBox.Show("Error en audio despacho. " + ex.Message);
                                    }

                                }

                            }

                      
                        }
                    }
                }
                catch (Exception ex)
                {
                    // These types are rethrown so the outer handlers can show a
                    // connection-specific message and reconnect. RemotingTimeoutException derives
                    // from RemotingException, so it is rethrown too and reaches its own outer
                    // handler.
                    if (ex is System.Runtime.Remoting.RemotingException || ex is System.Runtime.Remoting.ServerException || ex is TargetInvocationException || ex is System.Net.WebException)
                        throw;
                    MessageBox.Show(Resources.Resources.mensajeErrorRecuperar.ToString(), "Error", MessageBoxButtons.OK);
                    return;
                }                            

                // The columns are cleared and the source detached before rebinding, so the grid
                // generates its columns anew from the table, including the added ones.
                // CambiarNombresGrillaDespachadas then finds them by name.
                dgvMediasVueltasDespachadas.Columns.Clear();
                dgvMediasVueltasDespachadas.DataSource = null; 
                dt.Merge(dtAux);
                // Newest departures come first. The grid is bound to this sorted view, so grid row
                // a and view row a are the same row in the coloring loop below.
                dt.DefaultView.Sort = "fechaHoraSalida DESC";
                // Committing the edits made above leaves every row Unchanged. A later Delete from
                // the double-click handler then marks a row Deleted, which removes it from the
                // default view.
                dt.AcceptChanges();
                dgvMediasVueltasDespachadas.DataSource = dt.DefaultView;
                // This must run after binding, because the columns it renames and hides exist only
                // once the view is the data source.
                CambiarNombresGrillaDespachadas();

                for (Int32 a = 0; a < dt.DefaultView.Count; a++)
                {
                    // colorBandera is read as a #RRGGBB string after trimming, so "#FF8000" gives
                    // r 255, g 128 and b 0. A shorter or non-hex value throws into the generic
                    // outer handler, and the remaining rows stay uncolored.
                    r = Convert.ToInt32(dt.DefaultView[a]["colorBandera"].ToString().Trim().Substring(1, 2), 16);
                    g = Convert.ToInt32(dt.DefaultView[a]["colorBandera"].ToString().Trim().Substring(3, 2), 16);
                    b = Convert.ToInt32(dt.DefaultView[a]["colorBandera"].ToString().Trim().Substring(5, 2), 16);
                    dgvMediasVueltasDespachadas.Rows[a].DefaultCellStyle.BackColor = Color.FromArgb(r, g, b);
                    // Only a pure black background gets white text. Every other color keeps the
                    // default text color.
                    if (r == 0 && g == 0 && b == 0)
                    {
                        dgvMediasVueltasDespachadas.Rows[a].DefaultCellStyle.ForeColor = Color.White;
                    }
                }
            }
            catch (System.Runtime.Remoting.RemotingTimeoutException)
            {
                // RemotingTimeoutException must come before RemotingException, its base type.
                // Timeout, remoting and web failures share the connection message. Each
                // connection-related handler calls conexion3g.conecta() before returning, while
                // the last, generic handler only shows a message.
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;

            }
            catch (System.Runtime.Remoting.ServerException)
            {
                // Server-side errors get their own message but still reconnect.
                MessageBox.Show(Resources.Resources.mensajeServidor.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;

            }
            catch (TargetInvocationException)
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;

            }
            catch (System.Net.WebException)
            {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;

            }
            catch (Exception)
            {
                // Any other failure, including bad data in the binding and coloring phase, shows
                // the application error and does not reconnect.
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                return;
            }
            finally
            {
            }

        }

        /// <summary>
        /// Sets the header text, sizing, visibility and display order of the grid columns by name.
        /// Only the exact value "en-US" in idioma selects the English branch. Any other value,
        /// including empty, gets the Spanish labels.
        /// </summary>
        private void CambiarNombresGrillaDespachadas()
        {
            
            if (idioma == "en-US")
            {
                dgvMediasVueltasDespachadas.Columns["servicio"].HeaderText = "Service";
                dgvMediasVueltasDespachadas.Columns["identificador"].HeaderText = "Bus";
                dgvMediasVueltasDespachadas.Columns["chofer"].HeaderText = "Driver ID";
                dgvMediasVueltasDespachadas.Columns["bandera"].HeaderText = "Flag";
                dgvMediasVueltasDespachadas.Columns["horaSalida"].HeaderText = "Departure";
                dgvMediasVueltasDespachadas.Columns["llega"].HeaderText = "Arrival";
                dgvMediasVueltasDespachadas.Columns["duracion"].HeaderText = "Duration";
                dgvMediasVueltasDespachadas.Columns["tipoDistribucionHoraria"].HeaderText = "Time Dst Type";
                dgvMediasVueltasDespachadas.Columns["sectorComun"].HeaderText = "Common Sector";
                dgvMediasVueltasDespachadas.Columns["sectorComunRegreso"].HeaderText = "Return Common Sector";
                dgvMediasVueltasDespachadas.Columns["estado"].HeaderText = "State";
                dgvMediasVueltasDespachadas.Columns["chofer"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                dgvMediasVueltasDespachadas.Columns["tipoDistribucionHoraria"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                // Columns[0] is hidden by position, whichever column the bound table puts first.
                dgvMediasVueltasDespachadas.Columns[0].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoRetorno"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoMediaVuelta"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoDistribucionHoraria"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["colorBandera"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["equipo"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["colectivo"].Visible = false;
                // DisplayIndex changes only the order on screen. sectorComun goes just after
                // horaSalida, and sectorComunRegreso goes five places after horaSalida's
                // underlying index. If horaSalida has Index 4, they display at 5 and 9.
                dgvMediasVueltasDespachadas.Columns["sectorComun"].DisplayIndex  = dgvMediasVueltasDespachadas.Columns["horaSalida"].Index + 1;
                dgvMediasVueltasDespachadas.Columns["sectorComunRegreso"].DisplayIndex  = dgvMediasVueltasDespachadas.Columns["horaSalida"].Index + 5;
                //Agrego las últimas columnas que preví para nuevo control de despachos
                dgvMediasVueltasDespachadas.Columns["duracionRegreso"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoServicio"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoDistribucionHoraria"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoDistribucionHorariaRegreso"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["tipoDistribucionHorariaRegreso"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["FechaCreacion"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["banderaRegreso"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["abreviaturaBanderaRegreso"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["abreviaturaBandera"].Visible = false;
                // sectorComunFecha is the only column in this group made visible, and it is sized
                // to its contents.
                dgvMediasVueltasDespachadas.Columns["sectorComunFecha"].Visible = true;
                dgvMediasVueltasDespachadas.Columns["sectorComunFechaCompleta"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["salidaRegreso"].Visible = false;
                
                dgvMediasVueltasDespachadas.Columns["sectorComunFecha"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            }
            else
            {
                // The code, color, state and raw time columns stay bound but hidden because the
                // click handlers and loaders below read them from the selected row's cells.
                dgvMediasVueltasDespachadas.Columns["descripcionServicio"].HeaderText = "Servicio";
                dgvMediasVueltasDespachadas.Columns["identificadorVehiculo"].HeaderText = "Colectivo";
                dgvMediasVueltasDespachadas.Columns["identificadorChofer"].HeaderText = "Identificador Chofer";
                dgvMediasVueltasDespachadas.Columns["identificadorChofer"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                dgvMediasVueltasDespachadas.Columns["banderaDistribucionHoraria"].HeaderText = "Bandera - Dist. Horaria";
                dgvMediasVueltasDespachadas.Columns["banderaDistribucionHoraria"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                dgvMediasVueltasDespachadas.Columns["fechaHoraSalida"].HeaderText = "Fecha de salida";
                dgvMediasVueltasDespachadas.Columns["fechaHoraSalida"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                dgvMediasVueltasDespachadas.Columns["fechaHoraLlegada"].HeaderText = "Fecha de llegada";
                dgvMediasVueltasDespachadas.Columns["fechaHoraLlegada"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                dgvMediasVueltasDespachadas.Columns["duracion"].HeaderText = "Duracion";
                dgvMediasVueltasDespachadas.Columns["estado"].HeaderText = "Estado";
                dgvMediasVueltasDespachadas.Columns["salida"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["llegada"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["FechaHoraCreacion"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoDespacho"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoMediaVueltaDespacho"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoBanderaGenerada"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["colorBandera"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoServicioGenerado"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoVehiculo"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoChofer"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoDistribucionHorariaGenerada"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoTipoDistribucionHorariaGenerada"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoEstadoDespacho"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["diaDeSalida"].Visible = false;
                // The common-sector time is hidden in this branch, even though
                // CargarGrillaMVDespachadas fills it for every row.
                dgvMediasVueltasDespachadas.Columns["sectorComun"].Visible = false;
                //campos regreso
                dgvMediasVueltasDespachadas.Columns["codigoMediaVueltaRegreso"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoBanderaGeneradaRegreso"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoDistribucionHorariaGeneradaRegreso"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["salidaRegreso"].Visible = false;
            }
        }

        /// <summary>
        /// Moves the selected half-turn from the grid into the entry controls, and
        /// codigoEstadoDespacho picks the path. State 2 loads the row for modification, state 1
        /// loads it for dispatch and printing, and any other state only sets codigoVehiculo. Both
        /// loading paths delete the bound row afterwards, so it disappears from the grid until the
        /// next CargarGrillaMVDespachadas.
        /// </summary>
        private void dgvMediasVueltasDespachadas_DoubleClick(object sender, EventArgs e)
        {
            if (dgvMediasVueltasDespachadas.SelectedRows.Count != 0)
            {
                // The edit is written with the row's vehicle (the box is disabled, so no lookup sets it).
                codigoVehiculo = int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoVehiculo"].Value.ToString());
                // State 2 also needs a codigoDespacho that is neither empty nor "0". Otherwise
                // nothing beyond codigoVehiculo is set.
                if (int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoEstadoDespacho"].Value.ToString()) == 2)
                {
                    if (dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString() != "" && dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString() != "0")
                    {
                        // nombreArchivo, codigoMediaVuelta and codigoDistribucionHoraria are form
                        // fields, not locals, so they keep this row's values after the handler
                        // returns.
                        nombreArchivo = "esDeDespachada";
                        codigoMediaVuelta = int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString());
                        codigoDistribucionHoraria = int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGenerada"].Value.ToString());
                        if (dgvMediasVueltasDespachadas.RowCount != 0)
                        {
                            // Order matters here. The controls are filled and
                            // codigoMediaVueltaModificada is read from SelectedRows[0] before
                            // Delete. Once the row is deleted it leaves the view, and the
                            // selection moves or empties.
                            cargarDatosDespachadas();
                            codigoMediaVueltaModificada = int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString());
                            ((DataRowView)dgvMediasVueltasDespachadas.SelectedRows[0].DataBoundItem).Delete();
                        }
                        txtIdentificador.Enabled = false;
                    }
                    else
                    {

                    }
                }
                else if (int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoEstadoDespacho"].Value.ToString()) == 1)
                {
                    // Marks the selection as a to-dispatch row, the same flag the right-click
                    // handler sets for state 1.
                    isImprimeADespachar = true;
                    if (dgvMediasVueltasDespachadas.SelectedRows.Count != 0)
                    {
                        nombreArchivo = "esADespachar";
                        codigoDistribucionHoraria = int.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGenerada"].Value.ToString());
                        if (dgvMediasVueltasDespachadas.RowCount != 0){
                            cargarDatosADespachar();
                        }
                        txtIdentificador.Enabled = false;
                        actualizarDespachadas = true;
                        if (dgvMediasVueltasDespachadas.RowCount > 0)
                        {
                            // The departure, arrival and despacho code are kept as raw cell text
                            // in form fields. They are read before Delete for the same reason as
                            // in the state 2 path.
                            varSale = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["fechaHoraSalida"].Value.ToString();
                            varLlega = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["fechaHoraLLegada"].Value.ToString();
                            codigoMediaVueltaDespacho = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString();
                            ((DataRowView)dgvMediasVueltasDespachadas.SelectedRows[0].DataBoundItem).Delete();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any click on a data row sets isImprimeADespachar, true for state 1 and false otherwise.
        /// A right click on a cell also selects the row and opens the reprint menu at the pointer.
        /// </summary>
        private void dgvMediasVueltasDespachadas_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Header clicks are ignored. The state is read from the clicked row.
            if (e.RowIndex < 0)
                return;
            if (int.Parse(dgvMediasVueltasDespachadas.Rows[e.RowIndex].Cells["codigoEstadoDespacho"].Value.ToString()) == 1)
            {
                isImprimeADespachar = true;
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    dgvMediasVueltasDespachadas.Rows[e.RowIndex].Selected = true;
                    Rectangle r = dgvMediasVueltasDespachadas.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                    // GetCellDisplayRectangle returns grid coordinates, while e.X and e.Y are
                    // relative to the cell, so their sum puts the menu at the pointer inside the
                    // grid passed as sender. A cell at Left 120, Top 40 clicked at 15, 8 opens the
                    // menu at 135, 48.
                    cmsReimpresion.Show((Control)sender, r.Left + e.X, r.Top + e.Y);
                    tsmi.Text = "Reimprimir la media vuelta con salida: " + dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salida"].Value.ToString() + " para el coche: " + dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorVehiculo"].Value.ToString();
                }
            }
            else
            {
                // Every state other than 1 clears the flag. The menu itself is shown the same way
                // in both branches.
                isImprimeADespachar = false;
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    dgvMediasVueltasDespachadas.Rows[e.RowIndex].Selected = true;
                    Rectangle r = dgvMediasVueltasDespachadas.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                    cmsReimpresion.Show((Control)sender, r.Left + e.X, r.Top + e.Y);
                    tsmi.Text = "Reimprimir la media vuelta con salida: " + dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salida"].Value.ToString() + " para el coche: " + dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorVehiculo"].Value.ToString();
                }
            }
        }

        /// <summary>
        /// Copies the selected row into the entry controls for a row still to be dispatched, then
        /// derives the arrival and common-sector times. Every lookup reads SelectedRows[0], so this
        /// must run before the row is deleted. Remote failures reconnect through conexion3g, and
        /// any other failure shows the application error.
        /// </summary>
        private void cargarDatosADespachar()
        {
            try
            {
                // banderaDistribucionHoraria joins the flag and the distribution type with '-'.
                // "B12 - Habil" puts "B12" here and "Habil" in the type combo. A value with no '-'
                // makes the second Split index throw into the generic handler, and a flag name
                // containing '-' is cut at its first dash.
                cboBanderaPorVista.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["banderaDistribucionHoraria"].Value.ToString().Split('-')[0].Trim();
                txtIdentificador.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorVehiculo"].Value.ToString();
                cboChofer.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorChofer"].Value.ToString();
                // The departure is written as four digits with no separator, so a salida of 7:05
                // gives "0705".
                txtSale.Text = DateTime.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salida"].Value.ToString()).Hour.ToString("00") + DateTime.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salida"].Value.ToString()).Minute.ToString("00");
                txtDuracion.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["duracion"].Value.ToString();
                // Arrival is the departure plus txtDuracion minutes, run through the short time
                // format and back into a TimeSpan string. A parse failure anywhere in this chain
                // falls to the generic handler.
                txtLlegada.Text = TimeSpan.Parse(DateTime.Parse(DateTime.Parse(txtSale.Text).AddMinutes(double.Parse(txtDuracion.Text)).ToString()).ToShortTimeString()).ToString();
                cboTipoDeDistribucionHorariaVista.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["banderaDistribucionHoraria"].Value.ToString().Split('-')[1].Trim();
                cboServicios.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoServicioGenerado"].Value.ToString();
                // The generated flag and distribution type codes are read from the combos'
                // SelectedItem rows. That depends on the Text assignments above having selected
                // the matching items.
                int diferencia = ctrlDespachoDinamicoGIT.CalcularMinutosEntreSectorComunYSalida(Convert.ToInt32(codigoGrupo), int.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()), int.Parse(txtDuracion.Text), codigoSectorComun);
                TimeSpan horaa = TimeSpan.Parse(txtSale.Text);
                // The common-sector time is the departure plus the controller's offset, formatted
                // the same way as txtLlegada.
                txtSectorComun.Text = TimeSpan.Parse(DateTime.Parse(DateTime.Parse(horaa.ToString()).AddMinutes(double.Parse(diferencia.ToString())).ToString()).ToShortTimeString()).ToString();
                txtDuracion.BackColor = Color.Cyan;
            }
            catch (System.Runtime.Remoting.RemotingTimeoutException)
            {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;

            }
            catch (System.Runtime.Remoting.ServerException)
            {
                MessageBox.Show(Resources.Resources.mensajeServidor.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;

            }
            catch (TargetInvocationException)
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;

            }
            catch (System.Net.WebException)
            {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;

            }
            catch (Exception)
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                return;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Does the same copy as cargarDatosADespachar, for a dispatched row being modified. It
        /// computes the arrival twice, the second time from the TimeSpan hora, and bases the
        /// common-sector time on that same hora. The final arrival and the common-sector time
        /// therefore share one parsed departure.
        /// </summary>
        private void cargarDatosDespachadas()
        {
            try
            {
                cboBanderaPorVista.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["banderaDistribucionHoraria"].Value.ToString().Split('-')[0].Trim();
                txtIdentificador.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorVehiculo"].Value.ToString();
                cboChofer.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorChofer"].Value.ToString();
                txtSale.Text = DateTime.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salida"].Value.ToString()).Hour.ToString("00") + DateTime.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salida"].Value.ToString()).Minute.ToString("00");
                // Duration is set here, before the first arrival calculation. The arrival is
                // computed again below from this duration.
                txtDuracion.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["duracion"].Value.ToString();
                txtLlegada.Text = TimeSpan.Parse(DateTime.Parse(DateTime.Parse(txtSale.Text).AddMinutes(double.Parse(txtDuracion.Text)).ToString()).ToShortTimeString()).ToString();
                cboTipoDeDistribucionHorariaVista.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["banderaDistribucionHoraria"].Value.ToString().Split('-')[1].Trim();
                cboServicios.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoServicioGenerado"].Value.ToString();
                int diferencia = ctrlDespachoDinamicoGIT.CalcularMinutosEntreSectorComunYSalida(Convert.ToInt32(codigoGrupo), int.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()), int.Parse(txtDuracion.Text), codigoSectorComun);
                TimeSpan hora = TimeSpan.Parse(txtSale.Text);
                // Overwrites the arrival set above, now starting from hora rather than txtSale,
                // with the same duration.
                txtLlegada.Text = TimeSpan.Parse(DateTime.Parse(DateTime.Parse(hora.ToString()).AddMinutes(double.Parse(txtDuracion.Text)).ToString()).ToShortTimeString()).ToString();
                txtSectorComun.Text = TimeSpan.Parse(DateTime.Parse(DateTime.Parse(hora.ToString()).AddMinutes(double.Parse(diferencia.ToString())).ToString()).ToShortTimeString()).ToString();
                txtDuracion.BackColor = Color.Cyan;
            }
            catch (System.Runtime.Remoting.RemotingTimeoutException)
            {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;

            }
            catch (System.Runtime.Remoting.ServerException)
            {
                MessageBox.Show(Resources.Resources.mensajeServidor.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;

            }
            catch (TargetInvocationException)
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;

            }
            catch (System.Net.WebException)
            {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;

            }
            catch (Exception)
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                return;
            }
            finally
            {
            }
        }

        /// <summary>
        /// After the return checkbox is validated, focus moves to the return flag combo when it is
        /// checked, otherwise straight to btnCrearMV. e.Cancel is never set, so validation passes
        /// every time.
        /// </summary>
        private void chkRegreso_Validating(object sender, CancelEventArgs e)
        {
            if (chkRegreso.Checked){
                cboBanderaPorVistaRegreso.Focus();
            }
            else{
                btnCrearMV.Focus();
            }
        }
    }
}
