/*
 * Loads the grid of late, already-dispatched half-trips for the current desktop view. It first
 * asks the remote dispatch service. When that call throws or returns no tables, it rebuilds the
 * grid from XML files saved on the PC whose names match the view's late-dispatch pattern. Rows
 * from the service get derived common-sector times and, when a matching row exists in the second
 * result table, the return half-trip's codes and times. Local files go through
 * CargarGrillaConDespachoLocal, which appends one row per file to the table behind the grid, so
 * the grid must already be bound to a DataView before that call. cargarCheckVerCortadas reads, or
 * creates on first use, a saved setting that decides whether cut dispatches stay visible.
 * CambiarNombresGrillaDespachadas sets headers and visibility by language, and
 * cargarDatosADespachar copies the selected row into the editing controls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Runtime.Remoting;
using System.Reflection;
using System.Windows.Forms;
using Despacho.Properties;
using System.IO;
using System.Xml;
using Despacho.Resources;
using BibliotecaDespacho;
using System.Data.SqlClient;

namespace Despacho
{
    public partial class frmDespachoVencido : Form
    {

        #region "Variables/Propiedades"
        #endregion Variables/Propiedades
        /// <summary>
        /// Cargar en la grilla los Despachos vencidos de la MV de la vista actual del escritorio
        /// </summary>
        private void CargarGrillaMVDespachadas()
        {
            // Everything inside the inner try below is caught by its general handler, so these
            // typed handlers only see exceptions raised by the header renaming and PintarGrilla
            // calls that follow it.
            try
            {
                // The DataSet is replaced by the service result; if the call throws, the method
                // takes the local-file path and returns without using it.
                DataSet dsMVDespachadas = new DataSet();
                DataTable tablaMVDespachadas = new DataTable();
                DataTable tablaMVDRegresoHora = new DataTable();
                DataTable tablaSectorComun = new DataTable();

                try
                {
                    try
                    {
                        // The remote controller is rebuilt only when the current one reports no
                        // connection, so a live connection is reused.
                        if (conexion.ExisteConexion(ctrlDespachoDinamicoGIT) == false)
                            ctrlDespachoDinamicoGIT = conexion.ConexionesDespachoDinamicoGIT();

                        // Any failure here, including a codigoGrupo that Convert.ToInt32 cannot
                        // convert, sends the method down the local-file fallback in the same way
                        // as an unreachable server.
                        dsMVDespachadas = ctrlDespachoDinamicoGIT.RecuperarMediasVueltasDespachoEscritorioVencidos(Convert.ToInt32(codigoGrupo), codigoEmpresa, codigoHorario, codigoVista);
                    }
                    catch (Exception)
                    {
                        //Si no llega a acceder a la base lee los despachos guardados en la PC
                        //Recorrer archivos en la PC y mostrar todos los que correspondan a la vista actual (vistaX-Vencido-*.xml)
                        DataTable dt = new DataTable();
                        // The fallback table is built by hand with the column names that
                        // CargarGrillaConDespachoLocal writes into and
                        // CambiarNombresGrillaDespachadas formats.
                        dt.Columns.Add("codigoDespacho");
                        dt.Columns.Add("codigoMediaVueltaDespacho");
                        dt.Columns.Add("codigoBanderaGenerada");
                        dt.Columns.Add("colorBandera");
                        dt.Columns.Add("codigoServicioGenerado");
                        dt.Columns.Add("descripcionServicio");
                        dt.Columns.Add("codigoVehiculo");
                        dt.Columns.Add("identificadorVehiculo");
                        dt.Columns.Add("codigoChofer");
                        dt.Columns.Add("identificadorChofer");
                        dt.Columns.Add("codigoDistribucionHorariaGenerada");
                        dt.Columns.Add("codigoTipoDistribucionHorariaGenerada");
                        dt.Columns.Add("banderaDistribucionHoraria");
                        dt.Columns.Add("codigoEstadoDespacho");
                        dt.Columns.Add("estado");
                        dt.Columns.Add("fechaHoraSalida");
                        dt.Columns.Add("salida");
                        dt.Columns.Add("fechaHoraLlegada");
                        dt.Columns.Add("llegada");
                        dt.Columns.Add("duracion");
                        dt.Columns.Add("diaDeSalida");
                        dt.Columns.Add("FechaHoraCreacion");
                        // From sectorComun onward these mirror the columns the service path
                        // appends to its own table, so both sources present the same layout to the
                        // grid.
                        dt.Columns.Add("sectorComun");
                        dt.Columns.Add("codigoMediaVueltaRegreso");
                        dt.Columns.Add("codigoBanderaGeneradaRegreso");
                        dt.Columns.Add("codigoDistribucionHorariaGeneradaRegreso");
                        dt.Columns.Add("salidaRegreso");
                        dt.Columns.Add("codigoVistaEscritorio");
                        dt.Columns.Add("sectorComunRegreso");
                        dt.Columns.Add("fechaHoraSectorComun");
                        dt.Columns.Add("minutosSectorComun");
                        dt.Columns.Add("fechaSalida");

                        //Order by fechaSectorComun descendendtmente
                        dt.DefaultView.Sort = "fechaHoraSectorComun DESC";
                        // AcceptChanges on the still-empty table only marks it unchanged; rows
                        // appended later stay in Added state.
                        dt.AcceptChanges();
                        // Clearing the columns and nulling DataSource before rebinding lets the
                        // grid build its columns from the new table instead of keeping ones from
                        // an earlier binding.
                        dgvMediasVueltasDespachadas.Columns.Clear();
                        dgvMediasVueltasDespachadas.DataSource = null;
                        // Binding the DefaultView, not the table, is required:
                        // CargarGrillaConDespachoLocal casts DataSource back to DataView to reach
                        // the table it appends to.
                        dgvMediasVueltasDespachadas.DataSource = dt.DefaultView;

                        // Only files for the current view whose names contain -Vencido- are read.
                        // If GetFiles or a file read throws here, the exception leaves this catch
                        // block and reaches the general handler below, which shows Error 17.
                        string[] elementos = System.IO.Directory.GetFiles("C:/local/", "vista" + codigoVista.ToString() + "-Vencido-*.xml");

                        foreach (string strArchivoActual in elementos)
                        {
                            // Each file becomes one MediaVueltaDespacho and is added with
                            // codigoDespacho 0. CargarGrillaConDespachoLocal itself skips any file
                            // whose view does not match codigoVista.
                            MediaVueltaDespacho mediaVueltaDespachoCompleta = procesarArchivo(strArchivoActual);
                            CargarGrillaConDespachoLocal(mediaVueltaDespachoCompleta, 0);
                        }
                        // PintarGrilla is not called on this path after the loop; it has already
                        // run once for each row appended inside CargarGrillaConDespachoLocal. The
                        // return then skips the service-row processing below.
                        CambiarNombresGrillaDespachadas();

                        return;
                    }

                    //Si llega a recuperar los despachos de la base y no hay despachos vecidos no recorre el DataSet, 
                    //entonces muestra los despachos guardados en la PC de la vista actual
                    if (dsMVDespachadas.Tables.Count == 0)
                    {
                        // A result with no tables is handled like an unreachable server: the same
                        // empty table is bound and the view's local files are loaded instead.
                        DataTable dt = new DataTable();
                        dt.Columns.Add("codigoDespacho");
                        dt.Columns.Add("codigoMediaVueltaDespacho");
                        dt.Columns.Add("codigoBanderaGenerada");
                        dt.Columns.Add("colorBandera");
                        dt.Columns.Add("codigoServicioGenerado");
                        dt.Columns.Add("descripcionServicio");
                        dt.Columns.Add("codigoVehiculo");
                        dt.Columns.Add("identificadorVehiculo");
                        dt.Columns.Add("codigoChofer");
                        dt.Columns.Add("identificadorChofer");
                        dt.Columns.Add("codigoDistribucionHorariaGenerada");
                        dt.Columns.Add("codigoTipoDistribucionHorariaGenerada");
                        dt.Columns.Add("banderaDistribucionHoraria");
                        dt.Columns.Add("codigoEstadoDespacho");
                        dt.Columns.Add("estado");
                        dt.Columns.Add("fechaHoraSalida");
                        dt.Columns.Add("salida");
                        dt.Columns.Add("fechaHoraLlegada");
                        dt.Columns.Add("llegada");
                        dt.Columns.Add("duracion");
                        dt.Columns.Add("diaDeSalida");
                        dt.Columns.Add("FechaHoraCreacion");
                        dt.Columns.Add("sectorComun");
                        dt.Columns.Add("codigoMediaVueltaRegreso");
                        dt.Columns.Add("codigoBanderaGeneradaRegreso");
                        dt.Columns.Add("codigoDistribucionHorariaGeneradaRegreso");
                        dt.Columns.Add("salidaRegreso");
                        dt.Columns.Add("codigoVistaEscritorio");
                        dt.Columns.Add("sectorComunRegreso");
                        dt.Columns.Add("fechaHoraSectorComun");
                        dt.Columns.Add("minutosSectorComun");
                        dt.Columns.Add("fechaSalida");

                        //Order by fechaSectorComun descendendtmente
                        dt.DefaultView.Sort = "fechaHoraSectorComun DESC";
                        dt.AcceptChanges();
                        dgvMediasVueltasDespachadas.Columns.Clear();
                        dgvMediasVueltasDespachadas.DataSource = null;
                        dgvMediasVueltasDespachadas.DataSource = dt.DefaultView;

                        string[] elementos = System.IO.Directory.GetFiles("C:/local/", "vista" + codigoVista.ToString() + "-Vencido-*.xml");

                        foreach (string strArchivoActual in elementos)
                        {
                            MediaVueltaDespacho mediaVueltaDespachoCompleta = procesarArchivo(strArchivoActual);
                            CargarGrillaConDespachoLocal(mediaVueltaDespachoCompleta, 0);
                        }
                        CambiarNombresGrillaDespachadas();

                        return;
                    }

                    // Tables[0] holds the dispatched half-trips and Tables[1] the rows used as
                    // return half-trips, matched by codigoDespacho. A result with exactly one
                    // table throws here and ends in the Error 17 message.
                    tablaMVDespachadas = dsMVDespachadas.Tables[0];
                    tablaSectorComun = dsMVDespachadas.Tables[1];

                    // These derived columns are empty until the loop below fills them.
                    // fechaHoraSectorComun must exist before the view's sort on it is set.
                    tablaMVDespachadas.Columns.Add("sectorComun");
                    tablaMVDespachadas.Columns.Add("codigoMediaVueltaRegreso");
                    tablaMVDespachadas.Columns.Add("codigoBanderaGeneradaRegreso");
                    tablaMVDespachadas.Columns.Add("codigoDistribucionHorariaGeneradaRegreso");
                    tablaMVDespachadas.Columns.Add("salidaRegreso");
                    tablaMVDespachadas.Columns.Add("sectorComunRegreso");
                    tablaMVDespachadas.Columns.Add("fechaHoraSectorComun");
                    tablaMVDespachadas.Columns.Add("fechaSalida");

                    // The sort is set while fechaHoraSectorComun is still empty. The view re-sorts
                    // as the loop writes each value, so afterwards the latest common-sector time
                    // comes first.
                    dgvMediasVueltasDespachadas.Columns.Clear();
                    dgvMediasVueltasDespachadas.DataSource = null;
                    //Order by fechaSectorComun descendendtmente
                    tablaMVDespachadas.DefaultView.Sort = "fechaHoraSectorComun DESC";
                    //Refresh Datagrid
                    tablaMVDespachadas.AcceptChanges();
                    //Verificar CheckBox de ver despachos Cortados
                    if (cargarCheckVerCortadas() == false)
                        tablaMVDespachadas.DefaultView.RowFilter = "codigoEstadoDespacho <> 3";

                    // When the saved setting says not to show cut dispatches, rows with
                    // codigoEstadoDespacho 3 are hidden only in the view. The table still holds
                    // them, and the loop below still processes them.
                    dgvMediasVueltasDespachadas.DataSource = tablaMVDespachadas.DefaultView;
                    // Rows[0] refers to the first grid row in the sorted and filtered view.
                    if (dgvMediasVueltasDespachadas.Rows.Count > 0)
                        dgvMediasVueltasDespachadas.Rows[0].Selected = true;
                    // The loop walks the table rather than the view, so rows hidden by the filter
                    // also get their derived fields.
                    for (int i = 0; i < tablaMVDespachadas.Rows.Count; i++)
                    {
                        int minutos;
                        int minutosRegreso;
                        // minutosSectorComun is the offset from departure to the common sector; a
                        // missing or non-numeric value leaves minutos at 0.
                        int.TryParse(tablaMVDespachadas.Rows[i]["minutosSectorComun"].ToString(), out minutos);

                        // Example: salida 08:50 with 25 minutes gives sectorComun 09:15. A
                        // departure at 23:50 with 25 minutes wraps to 00:15 in this HH:mm text.
                        DateTime hora = Convert.ToDateTime(tablaMVDespachadas.Rows[i]["salida"]).AddMinutes(minutos);
                        tablaMVDespachadas.Rows[i]["sectorComun"] = hora.ToString("HH:mm");
                        // This value is built from the full departure date and time, so it crosses
                        // midnight correctly and serves as the sort key that orders rows from
                        // different days.
                        tablaMVDespachadas.Rows[i]["fechaHoraSectorComun"] = Convert.ToDateTime(tablaMVDespachadas.Rows[i]["fechaHoraSalida"]).AddMinutes(minutos);
                        //Rrecuperar MVDespacho del Regreso solamente en caso que la tenga
                        IEnumerable<DataRow> vuelta = tablaSectorComun.AsEnumerable().Where(vu => Convert.ToInt32(vu["codigoDespacho"]) == Convert.ToInt32(tablaMVDespachadas.Rows[i]["codigoDespacho"]));
                        // The query is deferred, so Count and each ElementAt(0) scan
                        // tablaSectorComun again, and only the first matching row is used when
                        // several share a codigoDespacho. Convert.ToInt32 throws on a DBNull code,
                        // which ends in Error 17.
                        if (vuelta.Count() != 0)//Si tiene mv regreso
                        {
                            tablaMVDespachadas.Rows[i]["codigoMediaVueltaRegreso"] = vuelta.ElementAt(0)["codigoMediaVueltaDespacho"];
                            tablaMVDespachadas.Rows[i]["codigoBanderaGeneradaRegreso"] = vuelta.ElementAt(0)["codigoBanderaGenerada"];
                            tablaMVDespachadas.Rows[i]["codigoDistribucionHorariaGeneradaRegreso"] = vuelta.ElementAt(0)["codigoDistribucionHorariaGenerada"];
                            tablaMVDespachadas.Rows[i]["salidaRegreso"] = vuelta.ElementAt(0)["salida"];
                            // The return leg follows the same offset rule as the outbound leg.
                            // Example: a return leaving at 14:40 with 15 minutes gives
                            // sectorComunRegreso 14:55.
                            int.TryParse(vuelta.ElementAt(0)["minutosSectorComun"].ToString(), out minutosRegreso);
                            DateTime horaRegreso = Convert.ToDateTime(vuelta.ElementAt(0)["salida"]).AddMinutes(minutosRegreso);
                            tablaMVDespachadas.Rows[i]["sectorComunRegreso"] = horaRegreso.Hour.ToString("00") + ":" + horaRegreso.Minute.ToString("00");
                        }
                        // DataTable column lookup by name ignores case when only one column
                        // matches, so this reads the same fechaHoraSalida value used above.
                        // ToShortDateString formats it with the current culture.
                        tablaMVDespachadas.Rows[i]["fechaSalida"] = Convert.ToDateTime(tablaMVDespachadas.Rows[i]["FechaHoraSalida"]).ToShortDateString();

                    }
                }
                catch (Exception ex)
                {
                    // Any failure in the load, including the local-file fallback, lands here. The
                    // message appends the exception text, and the method returns before renaming
                    // headers or painting.
                    MessageBox.Show(Resources.Resources.mensajeErrorRecuperar.ToString() + " " + ex.Message, "Error 17", MessageBoxButtons.OK);
                    return;
                }
                // This point is reached only after a successful service load, because both
                // fallback paths return earlier after renaming the headers themselves.
                CambiarNombresGrillaDespachadas();
                PintarGrilla();
            }
            #region Control de Excepciones
            catch (RemotingTimeoutException )
            {
                // Remoting timeouts and other remoting failures show the connectivity message and
                // call conexion3g.conecta before returning.
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error 18", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (RemotingException )
            {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error 19", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (ServerException )
            {
                // Server errors use their own message but also reconnect.
                MessageBox.Show(Resources.Resources.mensajeServidor.ToString(), "Error 20", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (TargetInvocationException )
            {
                // Invocation and web failures follow the same pattern: a message, then a
                // reconnect.
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 21", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (WebException )
            {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error 22", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch
            {
                // The catch-all is the only handler here that does not call conexion3g.conecta.
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 23", MessageBoxButtons.OK);
                return;
            }
            #endregion Control de Excepciones
        }
        //La media Vuelta despachada que se agrega la genera el programa, como agregar a la grilla de despachos Vencido de 
        //dos media vueltas, una sola media vuelta(despacho con vuelta regreso) y una media vuelta vencida
        private void CargarGrillaConDespachoLocal(MediaVueltaDespacho mediaVueltaDespacho, int codigoDespacho)
        {
            try
            {
                // The grid must already be bound to a DataView. If DataSource is null or of
                // another type, this line or the next throws, and the outer handler shows Error
                // 16.
                DataView dataView = (DataView)dgvMediasVueltasDespachadas.DataSource;
                DataTable dt = dataView.Table;
                try
                {
                    // Half-trips saved for another view are ignored without a message. Any
                    // exception from here to the end of the block, such as a null field, is caught
                    // and ignored, so that half-trip simply gets no row.
                    if (mediaVueltaDespacho.CodigoVista == codigoVista)
                    {
                        DataRow row = dt.NewRow();
                        // codigoDespacho is whatever the caller passes; the calls in
                        // CargarGrillaMVDespachadas pass 0.
                        row["codigoDespacho"] = codigoDespacho;
                        row["identificadorVehiculo"] = mediaVueltaDespacho.IdentificadorCoche;
                        row["identificadorChofer"] = mediaVueltaDespacho.IdentificadorChofer;
                        row["codigoChofer"] = mediaVueltaDespacho.codigoChofer;
                        row["codigoServicioGenerado"] = mediaVueltaDespacho.CodigoServicio;
                        row["descripcionServicio"] = mediaVueltaDespacho.IdentificadorServicio;
                        row["codigoBanderaGenerada"] = mediaVueltaDespacho.CodigoBandera;
                        row["colorBandera"] = mediaVueltaDespacho.ColorBandera;
                        // cargarDatosADespachar splits this combined text on '-', taking the flag
                        // from the first part and the time-distribution type from the second.
                        row["banderaDistribucionHoraria"] = mediaVueltaDespacho.DescripcionBandera + " - " + mediaVueltaDespacho.DescripcionTipoDistribucionHoraria;
                        row["codigoDistribucionHorariaGenerada"] = mediaVueltaDespacho.CodigoDistribucionHorariaIda;
                        row["duracion"] = mediaVueltaDespacho.Duracion;
                        row["fechaHoraSalida"] = mediaVueltaDespacho.SalidaIda;
                        // Hours and minutes are padded to two digits, so 7:05 becomes 07:05.
                        row["salida"] = mediaVueltaDespacho.SalidaIda.Hour.ToString("00") + ":" + mediaVueltaDespacho.SalidaIda.Minute.ToString("00");
                        row["fechaHoraLlegada"] = mediaVueltaDespacho.LlegadaIda;
                        row["llegada"] = mediaVueltaDespacho.LlegadaIda.Hour.ToString("00") + ":" + mediaVueltaDespacho.LlegadaIda.Minute.ToString("00");
                        // A return code of 0 means there is no return half-trip and is stored as
                        // an empty string. The same test decides below whether sectorComunRegreso
                        // is filled.
                        row["codigoDistribucionHorariaGeneradaRegreso"] = (mediaVueltaDespacho.CodigoDistribucionHorariaRegreso == 0) ? "" : mediaVueltaDespacho.CodigoDistribucionHorariaRegreso.ToString();
                        row["salidaRegreso"] = mediaVueltaDespacho.SalidaRetorno.Hour.ToString("00") + ":" + mediaVueltaDespacho.SalidaRetorno.Minute.ToString("00");
                        row["FechaHoraCreacion"] = mediaVueltaDespacho.Fecha;
                        // Local rows are always state 1 with this fixed text, so a filter that
                        // hides state 3 never hides them.
                        row["estado"] = "A Despachar vencido";
                        row["codigoEstadoDespacho"] = 1;
                        row["sectorComun"] = mediaVueltaDespacho.SectorComunIda.Hour.ToString("00") + ":" + mediaVueltaDespacho.SectorComunIda.Minute.ToString("00"); ;
                        if (mediaVueltaDespacho.CodigoDistribucionHorariaRegreso != 0)//Si tiene mv regreso
                            row["sectorComunRegreso"] = mediaVueltaDespacho.SectorComunRegreso.Hour.ToString("00") + ":" + mediaVueltaDespacho.SectorComunRegreso.Minute.ToString("00");
                        // The name differs in case from the fechaHoraSectorComun column, but the
                        // lookup ignores case, so the value lands in the sort key.
                        row["fechahoraSectorComun"] = mediaVueltaDespacho.FechaHoraSectorComun;
                        row["fechaSalida"] = Convert.ToDateTime(mediaVueltaDespacho.SalidaIda).ToShortDateString();
                        row["codigoBanderaGeneradaRegreso"] = mediaVueltaDespacho.CodigoBanderaRegreso;
                        dt.Rows.Add(row);
                        //Order by fechaSectorComun descendendtmente
                        ((DataView)dgvMediasVueltasDespachadas.DataSource).Sort = "fechaHoraSectorComun DESC";
                        dgvMediasVueltasDespachadas.Refresh();
                        PintarGrilla();
                    }
                }
                catch (Exception)
                {
                    
                }
            }
            catch (Exception )
            {
                // This handler is reached only when the grid's data source cannot be read as a
                // DataView and its table.
                MessageBox.Show(Resources.Resources.mensajeErrorArchivo.ToString(), "Error 16", MessageBoxButtons.OK);
            }
        }
        //Antes de cargar grilla se verifica si el archivo creado en mis documentos esta vacio
        //Si esta vacio lo completa con un "true"
        //Si no esta vacio verifica si el Value es true o false
        private bool cargarCheckVerCortadas()
        {
            // The false default never survives to the return, because every path assigns the
            // value: true when the node is created, otherwise the result for the last matching
            // node.
            bool verCortadas = false;
            string ruta = RecuperarRuta.VerRuta();
            //Recupero la ruta perteneciente al archivo creado en Documentos
            XmlDocument arch = new XmlDocument();
            // Load throws if the file is missing or is not valid XML. Nothing here handles that,
            // so the exception goes to the caller; in CargarGrillaMVDespachadas it ends as Error
            // 17.
            arch.Load(ruta);

            //Recorro los nodos existentes en la ruta (testing) - Creo la lista de nodos
            XmlNodeList nodoLista = arch.SelectNodes("//verDespachosCortados");//Este metodo recibe un Xpath (esta en UltimoEscritorio, no hay que modificarlo para no complicarse)
            
            // On first use the element is appended under the root and the file is saved, so later
            // calls read it instead of creating it again. The stored text comes from this.True,
            // and the method returns true.
            if (nodoLista.Count == 0)
            {
                //creo el Elemento verDespachos cortados en la Raiz del documento
                XmlNode nuevonodo = arch.CreateNode(XmlNodeType.Element, "verDespachosCortados", null);
                //Le Asigno el valor por defecto "true"
                nuevonodo.InnerText = this.True;
                //Lo agrego a al arbol de nodos del documento
                arch.DocumentElement.AppendChild(nuevonodo);
                arch.Save(ruta);
                verCortadas = true;
            }
            else
            {
                //Si existe el nodo le recupero el valor guardado en la ultima ejecucion 
                //para saber el estado en el que se quedo el check de verDespachosCortados
                foreach (XmlNode nodoEncontrado in nodoLista)
                {
                    // Only the exact lowercase text "true" counts; "True" or any other text gives
                    // false. With several matching nodes the last one decides, and an element with
                    // no text has no FirstChild, so reading its Value throws.
                    if (nodoEncontrado.FirstChild.Value == "true")
		            {
			           verCortadas = true;    
		            }
                    else
	                {
			            verCortadas = false;    
		            }
                }
            }
            return verCortadas;
        }
        //Despues de obtener los datos de los despachos confeccionados sigue cargando datos en las grillas a despachar
        //Se carga la vista a despachar, los combos(flag, tipo dist horaria y servicios) y los datos como salida, llegada 
        //y cod de linea y se pintan de color turquesa los que se puede editar
        private void cargarDatosADespachar()
        {
            try
            {
                // Every field comes from SelectedRows[0], so with no selected row this throws and
                // ends in Error 29. The flag is the trimmed text before the first '-'.
                this.cboBanderaPorVista.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["banderaDistribucionHoraria"].Value.ToString().Split('-')[0].Trim();
                this.txtIdentificador.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorVehiculo"].Value.ToString();
                cboChofer.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorChofer"].Value.ToString();
                // The departure box takes the trip's whole date and time, as the late board fills it elsewhere.
                this.txtSale.Text = System.DateTime.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["fechaHoraSalida"].Value.ToString()).ToString();
                this.txtDuracion.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["duracion"].Value.ToString();
                // Arrival is departure plus the duration in minutes; for example, 08:50 plus 40
                // gives 09:30. A non-numeric duration makes double.Parse throw, which ends in
                // Error 29.
                this.txtLlegada.Text = System.DateTime.Parse(this.txtSale.Text).AddMinutes(double.Parse(this.txtDuracion.Text)).ToString();
                // Split('-')[1] takes only the text between the first and second hyphen, and a
                // value with no hyphen throws here.
                this.cboTipoDeDistribucionHorariaVista.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["banderaDistribucionHoraria"].Value.ToString().Split('-')[1].Trim();
                this.cboServicios.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoServicioGenerado"].Value.ToString();

                // The offset is summed from the detail file named for the form's
                // codigoDistribucionHoraria, with abreviaturaSectorComun telling SumarMinutos
                // which sector to stop at.
                int tiempoSectorComun = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHoraria), abreviaturaSectorComun);
                
                // Example: a departure of 08:50 with a 25-minute total gives 09:15, shown with its
                // full date.
                this.txtSectorComun.Text = DateTime.Parse(txtSale.Text).AddMinutes(double.Parse(tiempoSectorComun.ToString())).ToString();
                // Cyan marks the duration box as the field the user can edit.
                txtDuracion.BackColor = Color.Cyan;
            }
            catch (RemotingTimeoutException)
            {
                // These handlers map the same exception types to the same messages as the grid
                // load, under codes 24 to 29.
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error 24", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (RemotingException )
            {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error 25", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (ServerException )
            {
                MessageBox.Show(Resources.Resources.mensajeServidor.ToString(), "Error 26", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (TargetInvocationException )
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 27", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (WebException )
            {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error 28", MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 29", MessageBoxButtons.OK);
                return;
            }
        }

        //Cambiar el nombre a las columnas del grid dependiendo del idioma
        private void CambiarNombresGrillaDespachadas()
        {
            //Cambio los nombres de las columnas del grid dependiendo el idioma
            if (idioma == "en-US")
            {   //ingñes
                // Each name in this branch is looked up exactly as written and must exist as a
                // grid column, because the indexer returns null for an unknown name and setting a
                // property on null throws.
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
                // Columns[0] is hidden by position, so which column disappears depends on the
                // grid's column order.
                dgvMediasVueltasDespachadas.Columns[0].Visible = false;//ordenporservicio
                dgvMediasVueltasDespachadas.Columns["codigoRetorno"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoMediaVuelta"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoDistribucionHoraria"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["colorBandera"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["equipo"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["colectivo"].Visible = false;
                // DisplayIndex only moves columns on screen. If horaSalida has index 6,
                // sectorComun is shown at position 7 and sectorComunRegreso at position 11.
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
                dgvMediasVueltasDespachadas.Columns["FechaSalida"].Visible = true;
                dgvMediasVueltasDespachadas.Columns["FechaSalida"].HeaderText = "Fecha Salida";
            }
            else
            {//español
                // Spanish applies to every idioma value other than en-US.
                dgvMediasVueltasDespachadas.Columns["descripcionServicio"].HeaderText = "Servicio";
                dgvMediasVueltasDespachadas.Columns["identificadorVehiculo"].HeaderText = "Colectivo";
                dgvMediasVueltasDespachadas.Columns["identificadorChofer"].HeaderText = "Identificador Chofer";
                dgvMediasVueltasDespachadas.Columns["identificadorChofer"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                dgvMediasVueltasDespachadas.Columns["banderaDistribucionHoraria"].HeaderText = "Bandera - Dist. Horaria";
                dgvMediasVueltasDespachadas.Columns["banderaDistribucionHoraria"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                
                // The full date-time columns stay hidden; the grid shows the HH:mm salida and
                // llegada columns instead, and fechaSalida carries the date.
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
                // Code and key columns are hidden but stay in the rows, where
                // cargarDatosADespachar and the row-building code read them.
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
                // fechaHoraSectorComun is the hidden sort key; sectorComun shows its HH:mm part.
                dgvMediasVueltasDespachadas.Columns["fechaHoraSectorComun"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["codigoVistaEscritorio"].Visible = false;
                dgvMediasVueltasDespachadas.Columns["fechaSalida"].Visible = true;
                dgvMediasVueltasDespachadas.Columns["fechaSalida"].HeaderText = "Fecha Salida";
            }
        }

        private void dgvMediasVueltasDespachadas_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {

        }
    }
}
