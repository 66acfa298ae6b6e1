/*
 * Fills the dispatched half-turn grid, dgvMediasVueltasDespachadas, for the current codigoVista
 * and copies a chosen row back into the dispatch entry controls. CargarGrillaMVDespachadas fetches
 * a DataSet through ctrlDespachoDinamicoGIT, reconnecting first if needed. It derives the
 * common-sector times and joins each outbound row to its return leg by codigoDespacho. It then
 * appends half-turns kept as local XML files and only afterwards calls
 * CambiarNombresGrillaDespachadas and PintarGrilla, because both work on the bound columns.
 * cargarDatosADespachar reads the selected grid row into the form controls. Both handle connection
 * failures by showing a numbered message and calling conexion3g.conecta().
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Lifetime;
using System.Speech.Synthesis;
using System.Windows.Forms;

namespace Despacho
{
    public partial class frmDespachoPrincipalNuevo : Form
    {
        /// <summary>
        /// Builds the grid in three steps: fetch from the server, or fall back to an empty table
        /// with the same columns; enrich each row in memory; then add the local XML half-turns.
        /// Remote, server, reflection and web failures each show a distinct "Error 18" to "Error
        /// 22" message and reconnect. Any other failure shows "Error 23" without reconnecting.
        /// </summary>
        private void CargarGrillaMVDespachadas()
        {
            try
            {
                //Muestra todos los datos que se encuentran en la tabla despachos de la mesa que se ha escogido anteriormente
                //Si existen datos guarda en el DataSet
                
                DataSet dsMediasVueltasDespachadas = new DataSet();
                // tablaMVDespachadas takes the first returned table and dtMediasVueltasRegreso the
                // second. The second holds the return legs that are matched to outbound rows
                // below.
                DataTable tablaMVDespachadas = new DataTable();
                DataTable dtMediasVueltasRegreso = new DataTable();      
                DataTable dtEventos = new DataTable();
                // Reused for every row of the loop. Int32.TryParse sets them to 0 when the cell is
                // empty or not numeric, so a row without minutes gets a common-sector time equal
                // to its departure.
                int minutosSectorComun, minutosSectorComunRegreso;
                DateTime horaSectorComun;
                bool soloIdas = false;
                try
                {
                    // Any exception from the connection check or the fetch is swallowed here and
                    // becomes an empty DataSet. The operator then sees an empty grid plus local
                    // XML rows instead of an error dialog.
                    try
                    {
                        // Rebuilds the remote controller only when the existing connection check
                        // fails, so repeated refreshes reuse one connection.
                        if (!conexion.ExisteConexion(ctrlDespachoDinamicoGIT))
                        {
                            ctrlDespachoDinamicoGIT = conexion.ConexionesDespachoDinamicoGIT();
                        }

                        if (checkSoloIdas.Checked)
                            soloIdas = true;
                        else
                            soloIdas = false;

                        // Two independent switches pick the call. chkVerDiaCompleto chooses
                        // between the regular and the full-day retrieval method, and CKhoraProxima
                        // chooses the true/false fifth argument. soloIdas is passed unchanged as
                        // the last argument in all four cases.
                        if (!chkVerDiaCompleto.Checked)
                        {
                            if (CKhoraProxima == True)
                                dsMediasVueltasDespachadas = ctrlDespachoDinamicoGIT.RecuperarMediasVueltasDespachoEscritorio2(Convert.ToInt32(codigoGrupo), codigoEmpresa, codigoHorario, codigoVista, true, soloIdas);
                            else
                                dsMediasVueltasDespachadas = ctrlDespachoDinamicoGIT.RecuperarMediasVueltasDespachoEscritorio2(Convert.ToInt32(codigoGrupo), codigoEmpresa, codigoHorario, codigoVista, false, soloIdas);
                        }
                        else
                        {
                            if (CKhoraProxima == True)
                                dsMediasVueltasDespachadas = ctrlDespachoDinamicoGIT.RecuperarMediasVueltasDespachoEscritorioDiaCompleto2(Convert.ToInt32(codigoGrupo), codigoEmpresa, codigoHorario, codigoVista, true, soloIdas);
                            else
                                dsMediasVueltasDespachadas = ctrlDespachoDinamicoGIT.RecuperarMediasVueltasDespachoEscritorioDiaCompleto2(Convert.ToInt32(codigoGrupo), codigoEmpresa, codigoHorario, codigoVista, false, soloIdas);
                        }
                    }
                    catch (Exception)
                    {
                        //Sin datos del servidor se muestra una grilla vacia
                        dsMediasVueltasDespachadas = new DataSet();
                    }

                    // A DataSet with no tables comes either from the catch above or from a server
                    // answer with no tables. In that case an empty table is bound instead, so the
                    // grid still has the column names that CambiarNombresGrillaDespachadas
                    // indexes. Without those columns, the header code would throw on a missing
                    // column.
                    if (dsMediasVueltasDespachadas.Tables.Count == 0)
                    {                        //No existen datos cargados
                        // Its columns match the fetched table plus the derived columns added
                        // further down. A local XML row added afterwards then lands in the same
                        // layout whether or not the server answered.
                        DataTable dtVaciaBaseDeDatos = new DataTable();
                        dtVaciaBaseDeDatos.Columns.Add("codigoDespacho");
                        dtVaciaBaseDeDatos.Columns.Add("codigoMediaVueltaDespacho");
                        dtVaciaBaseDeDatos.Columns.Add("codigoBanderaGenerada");
                        dtVaciaBaseDeDatos.Columns.Add("colorBandera");
                        dtVaciaBaseDeDatos.Columns.Add("codigoServicioGenerado");
                        dtVaciaBaseDeDatos.Columns.Add("descripcionServicio");
                        dtVaciaBaseDeDatos.Columns.Add("codigoVehiculo");
                        dtVaciaBaseDeDatos.Columns.Add("identificadorVehiculo");
                        dtVaciaBaseDeDatos.Columns.Add("codigoChofer");
                        dtVaciaBaseDeDatos.Columns.Add("identificadorChofer");
                        dtVaciaBaseDeDatos.Columns.Add("codigoDistribucionHorariaGenerada");
                        dtVaciaBaseDeDatos.Columns.Add("codigoTipoDistribucionHorariaGenerada");
                        dtVaciaBaseDeDatos.Columns.Add("banderaDistribucionHoraria");
                        dtVaciaBaseDeDatos.Columns.Add("codigoEstadoDespacho");
                        dtVaciaBaseDeDatos.Columns.Add("estado");
                        dtVaciaBaseDeDatos.Columns.Add("fechaHoraSalida");
                        dtVaciaBaseDeDatos.Columns.Add("salida");
                        dtVaciaBaseDeDatos.Columns.Add("fechaHoraLlegada");
                        dtVaciaBaseDeDatos.Columns.Add("llegada");
                        dtVaciaBaseDeDatos.Columns.Add("duracion");
                        dtVaciaBaseDeDatos.Columns.Add("diaDeSalida");
                        dtVaciaBaseDeDatos.Columns.Add("FechaHoraCreacion");       
                        dtVaciaBaseDeDatos.Columns.Add("sectorComun");
                        dtVaciaBaseDeDatos.Columns.Add("codigoMediaVueltaRegreso");
                        dtVaciaBaseDeDatos.Columns.Add("codigoBanderaGeneradaRegreso");
                        dtVaciaBaseDeDatos.Columns.Add("codigoDistribucionHorariaGeneradaRegreso");
                        dtVaciaBaseDeDatos.Columns.Add("salidaRegreso");
                        dtVaciaBaseDeDatos.Columns.Add("codigoVistaEscritorio");
                        dtVaciaBaseDeDatos.Columns.Add("sectorComunRegreso");
                        dtVaciaBaseDeDatos.Columns.Add("fechaHoraSectorComun");
                        dtVaciaBaseDeDatos.Columns.Add("minutosSectorComun");  
                        dtVaciaBaseDeDatos.Columns.Add("fechaSalida");
                        dtVaciaBaseDeDatos.Columns.Add("CheckIn");
                        // The same descending sort as the populated path, so the newest
                        // common-sector time is on top.
                        dtVaciaBaseDeDatos.DefaultView.Sort = "fechaHoraSectorComun DESC";
                        
                        dtVaciaBaseDeDatos.AcceptChanges();

                        // Clearing the columns and nulling the DataSource before rebinding makes
                        // the grid regenerate its columns from the new view. Columns left from an
                        // earlier binding would otherwise remain.
                        dgvMediasVueltasDespachadas.Columns.Clear();
                        dgvMediasVueltasDespachadas.DataSource = null;
                        dgvMediasVueltasDespachadas.DataSource = dtVaciaBaseDeDatos.DefaultView;

                        // Local half-turns are files in C:/local/ named "vista" + codigoVista +
                        // "-*.xml". For codigoVista 12 that matches vista12-1.xml and
                        // vista12-abc.xml, but not vista1-2.xml. Each file is parsed by
                        // procesarArchivo and added with CargarGrillaConDespachoLocal(…, 0).
                        string[] archivosEnDirectorioVacio = Directory.GetFiles(@"C:/local/", "vista" + codigoVista.ToString() + "-*.xml");
                        

                        foreach (string archivo in archivosEnDirectorioVacio)
                        {

                            MediaVueltaDespacho vueltaXML = procesarArchivo(archivo);
                            CargarGrillaConDespachoLocal(vueltaXML, 0);
                        }

                        // Headers are renamed here and the method returns early, so PintarGrilla
                        // is not called on the empty-table path.
                        CambiarNombresGrillaDespachadas();
                        return;
                    }
                    
                    tablaMVDespachadas = dsMediasVueltasDespachadas.Tables[0];
                    dtMediasVueltasRegreso = dsMediasVueltasDespachadas.Tables[1];
                    // These derived columns are added without a type, so they hold text. They are
                    // filled per row in the loop below; fechaHoraSectorComun is the sort key.
                    tablaMVDespachadas.Columns.Add("sectorComun");
                    tablaMVDespachadas.Columns.Add("codigoMediaVueltaRegreso");
                    tablaMVDespachadas.Columns.Add("codigoBanderaGeneradaRegreso");
                    tablaMVDespachadas.Columns.Add("codigoDistribucionHorariaGeneradaRegreso");
                    tablaMVDespachadas.Columns.Add("salidaRegreso");
                    tablaMVDespachadas.Columns.Add("sectorComunRegreso");
                    tablaMVDespachadas.Columns.Add("fechaHoraSectorComun");
                    tablaMVDespachadas.Columns.Add("fechaSalida");
                    tablaMVDespachadas.Columns.Add("CheckIn");

                    // The grid is unbound before the sort and filter are set, so rebinding at the
                    // next step builds the columns from the enlarged table.
                    dgvMediasVueltasDespachadas.Columns.Clear();
                    dgvMediasVueltasDespachadas.DataSource = null;
                    // The sort is set before the derived values are written. The DataView re-sorts
                    // as the loop fills fechaHoraSectorComun.
                    tablaMVDespachadas.DefaultView.Sort = "fechaHoraSectorComun DESC";
                    tablaMVDespachadas.AcceptChanges();
                    // Unless cargarCheckVerCortadas returns true, rows with codigoEstadoDespacho 3
                    // are filtered out of the view. They stay in tablaMVDespachadas and are still
                    // enriched by the loop, which walks the table and not the view.
                    if(!cargarCheckVerCortadas())
                        tablaMVDespachadas.DefaultView.RowFilter = "codigoEstadoDespacho <> 3";
                    dgvMediasVueltasDespachadas.DataSource = tablaMVDespachadas.DefaultView;

                    // Selects the first visible row, so cargarDatosADespachar has a
                    // SelectedRows[0] right after a load that returned data.
                    if (dgvMediasVueltasDespachadas.Rows.Count > 0)
                        dgvMediasVueltasDespachadas.Rows[0].Selected = true;

                    // Enriches every table row, filtered or not. The common-sector time is
                    // departure plus minutosSectorComun. Example: salida 07:10 with
                    // minutosSectorComun "25" gives sectorComun "07:35". With fechaHoraSalida
                    // 2020-01-01 07:10, fechaHoraSectorComun becomes the same day at 07:35.
                    for (int i = 0; i < tablaMVDespachadas.Rows.Count; i++)
                    {
                        //Desde
                        Int32.TryParse(tablaMVDespachadas.Rows[i]["minutosSectorComun"].ToString(), out minutosSectorComun);
                        // sectorComun is a time of day only ("HH:mm"). A sum that passes midnight
                        // wraps, e.g. 23:50 + 20 shows "00:10".
                        horaSectorComun = Convert.ToDateTime(tablaMVDespachadas.Rows[i]["salida"]).AddMinutes(minutosSectorComun);
                        tablaMVDespachadas.Rows[i]["sectorComun"] = horaSectorComun.ToString("HH:mm");
                    
                        // This column keeps the full date and time, so the sort places
                        // post-midnight times after the previous day's times.
                        tablaMVDespachadas.Rows[i]["fechaHoraSectorComun"] = Convert.ToDateTime(tablaMVDespachadas.Rows[i]["fechaHoraSalida"]).AddMinutes(minutosSectorComun);
                    
                        //Busco el codigoDespacho en la tabla dtMediasVueltasRegreso para poder obtener el sectorComun de Regreso
                        var mediasVueltas = dtMediasVueltasRegreso.AsEnumerable().Where(vu => Convert.ToInt32(vu["codigoDespacho"]) == Convert.ToInt32(tablaMVDespachadas.Rows[i]["codigoDespacho"]));

                        // With several matches, only the first (ElementAt(0)) is used. With none,
                        // the return columns stay empty for this row.
                        if (mediasVueltas.Count() != 0)
                        {
                            tablaMVDespachadas.Rows[i]["codigoMediaVueltaRegreso"] = mediasVueltas.ElementAt(0)["codigoMediaVueltaDespacho"];
                            tablaMVDespachadas.Rows[i]["codigoBanderaGeneradaRegreso"] = mediasVueltas.ElementAt(0)["codigoBanderaGenerada"];
                            tablaMVDespachadas.Rows[i]["codigoDistribucionHorariaGeneradaRegreso"] = mediasVueltas.ElementAt(0)["codigoDistribucionHorariaGenerada"];
                            tablaMVDespachadas.Rows[i]["salidaRegreso"] = mediasVueltas.ElementAt(0)["salida"];

                            // The return leg's common-sector time is computed the same way from
                            // its own salida and minutes. Example: salida 08:40 with 15 minutes
                            // gives sectorComunRegreso "08:55", zero-padded as two-digit hour and
                            // minute.
                            Int32.TryParse(mediasVueltas.ElementAt(0)["minutosSectorComun"].ToString(), out minutosSectorComunRegreso);
                            horaSectorComun = Convert.ToDateTime(mediasVueltas.ElementAt(0)["salida"]).AddMinutes(minutosSectorComunRegreso);

                            tablaMVDespachadas.Rows[i]["sectorComunRegreso"] = horaSectorComun.Hour.ToString("00") + ":" + horaSectorComun.Minute.ToString("00");
                        }
                        // fechaSalida holds the departure date alone as a short date string, so
                        // the format follows the current culture.
                        tablaMVDespachadas.Rows[i]["fechaSalida"] = Convert.ToDateTime(tablaMVDespachadas.Rows[i]["fechaHoraSalida"]).ToShortDateString();
                    }

                    //CARGO LAS MEDIAS VUELTAS QUE TENGO QUE MOSTRAR DE LA XML
                
                    string[] archivosEnDirectorio = Directory.GetFiles(@"C:/local/", "vista" + codigoVista.ToString() + "-*.xml");                             

                    foreach (string archivo in archivosEnDirectorio)
                    {

                        MediaVueltaDespacho vueltaXML = procesarArchivo(archivo);                           
                        CargarGrillaConDespachoLocal(vueltaXML, 0);
                    }
                }
                catch (Exception ex)
                {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorRecuperar.ToString() + " " + ex.Message, "Error 17", MessageBoxButtons.OK);         
                return;
                }

                CambiarNombresGrillaDespachadas();
                PintarGrilla();
            }
            catch (System.Runtime.Remoting.RemotingTimeoutException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 18", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 19", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Runtime.Remoting.ServerException)
            {

                MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error 20", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Reflection.TargetInvocationException)
            {

                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 21", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Net.WebException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 22", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 23", MessageBoxButtons.OK);
                return;
            }           

        }
        /// <summary>
        /// Works only on columns that already exist in the grid, so it must run after the
        /// DataSource is bound. An indexer with a column name that is not in the grid throws, and
        /// that exception is handled by the caller's catch blocks. The branch is chosen by whether
        /// idioma equals exactly "en-US"; any other value takes the Spanish path.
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

                //Ajustar grillas
                dgvMediasVueltasDespachadas.Columns["chofer"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                dgvMediasVueltasDespachadas.Columns["tipoDistribucionHoraria"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

                // Hides the first column by position rather than by name, whichever column the
                // binding placed first.
                dgvMediasVueltasDespachadas.Columns[0].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoRetorno"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoMediaVuelta"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoDistribucionHoraria"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["colorBandera"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["equipo"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["colectivo"].Visible = false;
                // DisplayIndex moves the column only on screen; its Index and data stay the same.
                // If horaSalida has Index 4, sectorComun is shown at position 5 and
                // sectorComunRegreso at position 9.
                dgvMediasVueltasDespachadas.Columns["sectorComun"].DisplayIndex = dgvMediasVueltasDespachadas.Columns["horaSalida"].Index + 1;
                dgvMediasVueltasDespachadas.Columns["sectorComunRegreso"].DisplayIndex = dgvMediasVueltasDespachadas.Columns["horaSalida"].Index + 5;
                dgvMediasVueltasDespachadas.Columns["minutosSectorComun"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["duracionRegreso"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoServicio"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoDistribucionHoraria"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoDistribucionHorariaRegreso"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["tipoDistribucionHorariaRegreso"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["FechaCreacion"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["banderaRegreso"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["abreviaturaBanderaRegreso"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["abreviaturaBandera"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["sectorComunFecha"].Visible = true;
                dgvMediasVueltasDespachadas.Columns["sectorComunFechaCompleta"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["salidaRegreso"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["sectorComunFecha"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                dgvMediasVueltasDespachadas.Columns["sectorComunRegreso"].Visible = true;
                dgvMediasVueltasDespachadas.Columns["fechaHoraSectorComun"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoVistaEscritorio"].Visible = false;
                //----VISTA CAC
                dgvMediasVueltasDespachadas.Columns["FechaSalida"].Visible = true;
                dgvMediasVueltasDespachadas.Columns["FechaSalida"].HeaderText = "Fecha Salida";
                dgvMediasVueltasDespachadas.Columns["CheckIn"].Visible = true;
                dgvMediasVueltasDespachadas.Columns["CheckIn"].HeaderText = "CheckIn";
            }
            else //Espanol
            {                
                //cambio el nombre de las grillas
                dgvMediasVueltasDespachadas.Columns["descripcionServicio"].HeaderText = "Servicio";
                dgvMediasVueltasDespachadas.Columns["identificadorVehiculo"].HeaderText = "Colectivo";
                dgvMediasVueltasDespachadas.Columns["identificadorChofer"].HeaderText = "Identificador Chofer";

                //Ajustar grillas
                dgvMediasVueltasDespachadas.Columns["identificadorChofer"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;                
                // The cell text of this column is read back by cargarDatosADespachar and split on
                // '-', so its values carry the flag and the distribution type on either side of a
                // dash.
                dgvMediasVueltasDespachadas.Columns["banderaDistribucionHoraria"].HeaderText = "Bandera - Dist. Horaria";
                dgvMediasVueltasDespachadas.Columns["banderaDistribucionHoraria"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                // The full date-time columns stay bound but hidden. Their values remain readable
                // for sorting and code while only salida and llegada show the times.
                dgvMediasVueltasDespachadas.Columns["fechaHoraSalida"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["fechaHoraSalida"].HeaderText = "Fecha de salida";
                dgvMediasVueltasDespachadas.Columns["fechaHoraSalida"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                dgvMediasVueltasDespachadas.Columns["fechaHoraLlegada"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["fechaHoraLlegada"].HeaderText = "Fecha de llegada";
                dgvMediasVueltasDespachadas.Columns["fechaHoraLlegada"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                dgvMediasVueltasDespachadas.Columns["duracion"].HeaderText = "Duracion";
                dgvMediasVueltasDespachadas.Columns["estado"].HeaderText = "Estado";
                dgvMediasVueltasDespachadas.Columns["salida"].Visible = true;
                dgvMediasVueltasDespachadas.Columns["llegada"].Visible = true;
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
                // sectorComun and sectorComunRegreso are the derived text columns filled in the
                // load loop. They are shown here with their own headers.
                dgvMediasVueltasDespachadas.Columns["sectorComun"].Visible = true;
                dgvMediasVueltasDespachadas.Columns["minutosSectorComun"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoMediaVueltaRegreso"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoBanderaGeneradaRegreso"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoDistribucionHorariaGeneradaRegreso"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["salidaRegreso"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["sectorComunRegreso"].Visible = true;
                dgvMediasVueltasDespachadas.Columns["sectorComun"].HeaderText = "Sector común";
                dgvMediasVueltasDespachadas.Columns["sectorComunRegreso"].HeaderText = "Sector común regreso";
                dgvMediasVueltasDespachadas.Columns["salida"].HeaderText = "Salida";
                dgvMediasVueltasDespachadas.Columns["llegada"].HeaderText = "Llegada";
                // fechaHoraSectorComun stays bound because it is the view's sort key, but it is
                // hidden. The visible sectorComun column shows the same moment as a time of day.
                dgvMediasVueltasDespachadas.Columns["fechaHoraSectorComun"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoVistaEscritorio"].Visible = false;
                //----VISTA CAC
                dgvMediasVueltasDespachadas.Columns["fechaSalida"].Visible = true;
                dgvMediasVueltasDespachadas.Columns["fechaSalida"].HeaderText = "Fecha Salida";
                dgvMediasVueltasDespachadas.Columns["CheckIn"].Visible = true;
                dgvMediasVueltasDespachadas.Columns["CheckIn"].HeaderText = "CheckIn";
                    
            }
        }
        private void dgvMediasVueltasDespachadas_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {

        }
        /// <summary>
        /// Copies the first selected grid row into the dispatch entry controls. If no row is
        /// selected, SelectedRows[0] throws and the general catch shows "Error 29". Any parse
        /// failure below goes the same way, and controls already set keep their new values.
        /// </summary>
        private void cargarDatosADespachar()
        {
            try
            {
                // The combined "bandera - distribución" text is split on '-'. For "A - Normal",
                // index 0 trimmed gives "A" for the flag combo, and index 1 (used below) gives
                // "Normal" for the distribution-type combo.
                cboBanderaPorVista.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["banderaDistribucionHoraria"].Value.ToString().Split('-')[0].Trim();
                txtIdentificador.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorVehiculo"].Value.ToString();
                cboChofer.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorChofer"].Value.ToString();
                // Hour and minute are each padded to two digits and joined with no separator. A
                // departure of 7:05 gives "0705" in txtSale.
                txtSale.Text = (DateTime.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salida"].Value.ToString()).Hour.ToString("00") + DateTime.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salida"].Value.ToString()).Minute.ToString("00"));
                txtDuracion.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["duracion"].Value.ToString();
                // Arrival is the departure in txtSale plus txtDuracion minutes. txtDuracion must
                // hold a number, or double.Parse throws into the general catch.
                DateTime tmp = DateTime.Parse(txtSale.Text);
                tmp = tmp.AddMinutes(double.Parse(txtDuracion.Text));
                tmp = DateTime.Parse(tmp.ToString());
                // The arrival's short time string is parsed as a TimeSpan, so txtLlegada gets a
                // time of day without a date. For example, 07:05 plus 40 minutes shows as 07:45:00
                // when the short time format is hours and minutes.
                txtLlegada.Text = TimeSpan.Parse(tmp.ToShortTimeString()).ToString();

                cboTipoDeDistribucionHorariaVista.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["banderaDistribucionHoraria"].Value.ToString().Split('-')[1].Trim();
                cboServicios.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoServicioGenerado"].Value.ToString();

                int minutosSectorComun = 0;

                // The minutes to the common sector come from SumarMinutos, which is given the
                // detail file name for codigoDistribucionHoraria and the sector abbreviation
                // abreviaturaSectorComun. These are form fields, not values from the selected row.
                minutosSectorComun = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHoraria), abreviaturaSectorComun);

                // Common-sector time is worked out the same way as arrival: departure plus
                // minutosSectorComun, written as a time-of-day TimeSpan string into
                // txtSectorComun. It is the form-side counterpart of the sectorComun column
                // computed during the grid load.
                TimeSpan tm = TimeSpan.Parse(txtSale.Text);
                DateTime tms = DateTime.Parse(tm.ToString());
                tms = tms.AddMinutes(double.Parse(minutosSectorComun.ToString()));
                tms = DateTime.Parse(tms.ToString());
                txtSectorComun.Text = TimeSpan.Parse(tms.ToShortTimeString()).ToString();

                // Runs only when every field above was filled without an exception, so the cyan
                // duration box means the whole copy finished.
                txtDuracion.BackColor = Color.Cyan;

            }
            catch (System.Runtime.Remoting.RemotingTimeoutException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 24", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 25", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Runtime.Remoting.ServerException)
            {

                MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error 26", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Reflection.TargetInvocationException)
            {

                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 27", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (System.Net.WebException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 28", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 29", MessageBoxButtons.OK);
                return;
            }            
        }
    }
}
