/*
 * Recovers dispatches that were saved as local XML files when they could not reach the server, and
 * shows them in the dispatched grid. despacharEnServidorPendientes reads one pending file through
 * procesarArchivo and sends it to the server via ctrlDespachoDinamicoGIT when its last calculated
 * arrival is still in the future. On an "ok" reply it passes the file name to eliminarArchivo and
 * writes the returned dispatch code into the matching grid row; past-due files go to
 * eliminarArchivo without being sent. CargarGrillaMVPorDespachar lists the pending files for the
 * current codigoVista and rebinds dgvMediasVueltasDespachadas, and CargarGrillaConDespachoLocal
 * adds one locally queued dispatch to that grid's table. cargarCheckVerCortadas reads a
 * verDespachosCortados flag from the XML settings file, creating it when absent.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Remoting;
using System.Speech.Synthesis;
using System.Windows.Forms;
using System.Xml;
using BibliotecaDespacho;
using Despacho.Resources;

namespace Despacho
{
    public partial class frmDespachoPrincipalNuevo : Form
    {
        /// <summary>
        /// Despacha los despachos que aparecen en la carpeta de la RUTA MVDespachos al iniciar el despacho, 
        /// en caso de que quedaran pendientes por algún corte abrupto.
        /// </summary>
        private void despacharEnServidorPendientes(string file, string nombreDelArchivo, int codigoMediaVueltaADespacharIda)
        {
            // Every step runs inside one try so that remoting and network failures reach the typed
            // catches at the end, each of which shows a message and then calls
            // conexion3g.conecta().
            try
            {
                // procesarArchivo turns the pending XML file into the MediaVueltaDespacho whose
                // fields feed both the server call and the log line.
                MediaVueltaDespacho mediaVueltaPorDespachar = procesarArchivo(file);
                string fechaHoraLlegadaCalculada = "";
                string fechaHoraLlegadaCalculadaRegreso = null;
                // Stays at its default, DateTime.MinValue, when the record's Estado is "Eliminar",
                // so the future-time test below fails and the removal branch runs without
                // contacting the server.
                DateTime fechaCalculada = new DateTime();

                if (mediaVueltaPorDespachar.Estado != "Eliminar")
                {
                    // Outbound arrival is departure plus Duracion minutes, e.g. SalidaIda 10:00
                    // with Duracion 45 gives 10:45; its text form goes into the fechaHoraHasta
                    // cell of the first row.
                    fechaCalculada = mediaVueltaPorDespachar.SalidaIda.AddMinutes(Convert.ToDouble(mediaVueltaPorDespachar.Duracion));
                    fechaHoraLlegadaCalculada = fechaCalculada.ToString();
                    // A return leg exists only when CodigoBanderaRegreso is neither -1 nor 0; the
                    // same test decides below whether a second row is sent.
                    if ((mediaVueltaPorDespachar.CodigoBanderaRegreso != -1) && (mediaVueltaPorDespachar.CodigoBanderaRegreso != 0))
                    {
                        // Overwrites fechaCalculada with the return arrival, so the future-time
                        // test uses the later leg: outbound 10:00+45 and return 11:00+50 give
                        // 11:50, and a file checked at 11:00 is still sent even though the
                        // outbound leg has ended.
                        fechaCalculada = mediaVueltaPorDespachar.SalidaRetorno.AddMinutes(Convert.ToDouble(mediaVueltaPorDespachar.DuracionRetorno));
                        fechaHoraLlegadaCalculadaRegreso = fechaCalculada.ToString();
                    }
                }

                // Log file name is built from the company code padded to three digits and today's
                // date, e.g. company 7 gives DESPACHO_007_ followed by the day, so each company
                // gets one log file per day.
                string nombreArchivoLog = "DESPACHO_" + (codigoEmpresa.ToString("000")) + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";

                // Only dispatches whose last calculated arrival is still ahead of the clock are
                // sent; finished ones fall to the removal branch at the end.
                if (fechaCalculada > DateTime.Now)
                {
                    // Becomes "code|ok" on success; every failure path sets " | ", whose second
                    // part is a blank, so the "ok" test below fails and the file stays queued.
                    string resultado = "";

                    #region Despachar Servidor Dinámico
                    // Zero because no logged-in user drives this recovery pass; the value is sent
                    // to the server and written to the log.
                    int idUsuario = 0;
                    // Origen indica quién origina el despacho.
                    int origen = 3;

                    string mensaje = "";
                    // The server receives the legs as a DataTable with one row per leg: row 0 is
                    // the outbound leg and row 1, only when a return exists, the return leg.
                    // Columns are added without a type, so every cell holds text.
                    DataTable mediasVueltasGeneradas = new DataTable();
                    mediasVueltasGeneradas.Columns.Add("codigoMediaVueltaDespacho");
                    mediasVueltasGeneradas.Columns.Add("codigoMediaVueltaPlantilla");
                    mediasVueltasGeneradas.Columns.Add("fechaHoraDesde");
                    mediasVueltasGeneradas.Columns.Add("codigoBanderaGenerada");
                    mediasVueltasGeneradas.Columns.Add("codigoTipoDistribucionHorariaGenerada");
                    mediasVueltasGeneradas.Columns.Add("duracion");
                    mediasVueltasGeneradas.Columns.Add("fechaHoraHasta");
                    mediasVueltasGeneradas.Columns.Add("orden");
                    mediasVueltasGeneradas.Rows.Add();
                    mediasVueltasGeneradas.Rows[0]["codigoMediaVueltaDespacho"] = 0;
                    mediasVueltasGeneradas.Rows[0]["codigoMediaVueltaPlantilla"] = 0;
                    mediasVueltasGeneradas.Rows[0]["fechaHoraDesde"] = mediaVueltaPorDespachar.SalidaIda;
                    mediasVueltasGeneradas.Rows[0]["codigoBanderaGenerada"] = mediaVueltaPorDespachar.CodigoBandera;
                    mediasVueltasGeneradas.Rows[0]["codigoTipoDistribucionHorariaGenerada"] = mediaVueltaPorDespachar.CodigoTipoDistribucionHoraria;
                    mediasVueltasGeneradas.Rows[0]["duracion"] = mediaVueltaPorDespachar.Duracion;
                    // Uses the arrival computed above from departure and duration, not the
                    // LlegadaIda stored in the file.
                    mediasVueltasGeneradas.Rows[0]["fechaHoraHasta"] = fechaHoraLlegadaCalculada;
                    mediasVueltasGeneradas.Rows[0]["orden"] = mediaVueltaPorDespachar.OrdenBandera;

                    if ((mediaVueltaPorDespachar.CodigoBanderaRegreso != -1) && (mediaVueltaPorDespachar.CodigoBanderaRegreso != 0))
                    {
                        // Added only inside the return branch, so indexing Rows[1] here always
                        // finds the row just created.
                        mediasVueltasGeneradas.Rows.Add();
                        mediasVueltasGeneradas.Rows[1]["codigoMediaVueltaDespacho"] = 0;
                        mediasVueltasGeneradas.Rows[1]["codigoMediaVueltaPlantilla"] = 0;
                        mediasVueltasGeneradas.Rows[1]["fechaHoraDesde"] = mediaVueltaPorDespachar.SalidaRetorno;
                        mediasVueltasGeneradas.Rows[1]["codigoBanderaGenerada"] = mediaVueltaPorDespachar.CodigoBanderaRegreso;
                        mediasVueltasGeneradas.Rows[1]["codigoTipoDistribucionHorariaGenerada"] = mediaVueltaPorDespachar.CodigoTipoDistribucionHorariaRegreso;
                        mediasVueltasGeneradas.Rows[1]["duracion"] = mediaVueltaPorDespachar.DuracionRetorno;
                        mediasVueltasGeneradas.Rows[1]["fechaHoraHasta"] = fechaHoraLlegadaCalculadaRegreso;
                        mediasVueltasGeneradas.Rows[1]["orden"] = mediaVueltaPorDespachar.OrdenBanderaRegreso;

                        // Log text for a round trip: the return arrival is the calculated value,
                        // while the outbound arrival shown is LlegadaIda as stored in the file.
                        mensaje = DateTime.Now.ToString("HH:mm:ss") + ", Se envió un despacho con retorno. Empresa: " + codigoEmpresa.ToString() +
                        ", Media Vuelta: " + codigoMediaVuelta.ToString() +
                        ", Horario: " + mediaVueltaPorDespachar.CodigoHorario.ToString() +
                        ", Servicio: " + mediaVueltaPorDespachar.CodigoServicio.ToString() +
                        ", Coche: " + mediaVueltaPorDespachar.CodigoCoche.ToString() +
                        ", IDCoche: " + mediaVueltaPorDespachar.IdentificadorCoche +
                        ", Chofer: " + mediaVueltaPorDespachar.codigoChofer.ToString() +
                        ", Usuario: " + idUsuario.ToString() +
                        ", Origen: " + origen.ToString() +
                        ", Vista: " + mediaVueltaPorDespachar.CodigoVista.ToString() +
                        ", Bandera ida: " + mediaVueltaPorDespachar.CodigoBandera.ToString() +
                        ", Tipo distribucion ida: " + mediaVueltaPorDespachar.CodigoTipoDistribucionHoraria.ToString() +
                        ", Sale ida: " + mediaVueltaPorDespachar.SalidaIda.ToString() +
                        ", Llega ida: " + mediaVueltaPorDespachar.LlegadaIda.ToString() +
                        ", Duracion ida: " + mediaVueltaPorDespachar.Duracion.ToString() +
                        ", Bandera vuelta: " + mediaVueltaPorDespachar.CodigoBanderaRegreso.ToString() +
                        ", Tipo distribucion vuelta: " + mediaVueltaPorDespachar.CodigoTipoDistribucionHorariaRegreso.ToString() +
                        ", Sale vuelta: " + mediaVueltaPorDespachar.SalidaRetorno.ToString() +
                        ", Llega vuelta: " + fechaHoraLlegadaCalculadaRegreso +
                        ", Duracion vuelta: " + mediaVueltaPorDespachar.DuracionRetorno.ToString();

                        try
                        {
                            // The server call is skipped when ExisteConexion reports no link to
                            // ctrlDespachoDinamicoGIT; the " | " result then keeps the file for a
                            // later pass.
                            if (conexion.ExisteConexion(ctrlDespachoDinamicoGIT))
                            {
                                // codigoGrupo is held as text and parsed here, so a non-numeric
                                // value throws inside this try and yields the failure marker. The
                                // reply is split on '|' below: first part the dispatch code,
                                // second part the status.
                                resultado = ctrlDespachoDinamicoGIT.InsertarActualizarDespachoYCitacion(int.Parse(codigoGrupo), codigoEmpresa,
                                mediaVueltaPorDespachar.IDServer, mediaVueltaPorDespachar.CodigoHorario, mediaVueltaPorDespachar.CodigoServicio, mediaVueltaPorDespachar.CodigoCoche,
                                mediaVueltaPorDespachar.codigoChofer, mediasVueltasGeneradas, idUsuario, origen, mediaVueltaPorDespachar.CodigoVista, mediaVueltaPorDespachar.FechaHoraInicioCitacion);
                            }
                            else
                            {
                                resultado = " | ";
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception from the call, remoting ones included, is absorbed
                            // here and turned into the failure marker, so the file stays queued
                            // and the outer catches do not see it.
                            resultado = " | ";
                        }
                    }
                    else
                    {
                        // Log text for a one-way dispatch; here the outbound arrival shown is the
                        // calculated one.
                        mensaje = DateTime.Now.ToString("HH:mm:ss") + ", Se envió un despacho sin retorno. Empresa: " + codigoEmpresa.ToString() +
                        ", Media Vuelta: " + codigoMediaVuelta.ToString() +
                        ", Horario: " + mediaVueltaPorDespachar.CodigoHorario.ToString() +
                        ", Servicio: " + mediaVueltaPorDespachar.CodigoServicio.ToString() +
                        ", Coche: " + mediaVueltaPorDespachar.CodigoCoche.ToString() +
                        ", IDCoche: " + mediaVueltaPorDespachar.IdentificadorCoche +
                        ", id coche: " + mediaVueltaPorDespachar.IdentificadorCoche +
                        ", Chofer: " + mediaVueltaPorDespachar.codigoChofer.ToString() +
                        ", Usuario: " + idUsuario.ToString() +
                        ", Origen: " + origen.ToString() +
                        ", Vista: " + mediaVueltaPorDespachar.CodigoVista.ToString() +
                        ", Bandera ida: " + mediaVueltaPorDespachar.CodigoBandera.ToString() +
                        ", Tipo distribucion ida: " + mediaVueltaPorDespachar.CodigoTipoDistribucionHoraria.ToString() +
                        ", Sale ida: " + mediaVueltaPorDespachar.SalidaIda.ToString() +
                        ", Llega ida: " + fechaHoraLlegadaCalculada +
                        ", Duracion ida: " + mediaVueltaPorDespachar.Duracion.ToString();

                        // Same call as the round-trip branch, but the DataTable carries only the
                        // outbound row.
                        try
                        {
                            if (conexion.ExisteConexion(ctrlDespachoDinamicoGIT))
                            {
                                resultado = ctrlDespachoDinamicoGIT.InsertarActualizarDespachoYCitacion(int.Parse(codigoGrupo), codigoEmpresa,
                                mediaVueltaPorDespachar.IDServer, mediaVueltaPorDespachar.CodigoHorario, mediaVueltaPorDespachar.CodigoServicio, mediaVueltaPorDespachar.CodigoCoche,
                                mediaVueltaPorDespachar.codigoChofer, mediasVueltasGeneradas, idUsuario, origen, mediaVueltaPorDespachar.CodigoVista, mediaVueltaPorDespachar.FechaHoraInicioCitacion);
                            }
                            else
                            {
                                resultado = " | ";
                            }
                        }
                        catch (Exception)
                        {
                            resultado = " | ";
                        }
                    }

                    try
                    {
                        // Writing the log is best effort: a failure is swallowed so it cannot stop
                        // the result handling that follows.
                        ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreArchivoLog, "Respuesta método: " + resultado + " - Mensaje: " + mensaje);
                    }
                    catch (Exception)
                    {

                    }
                    #endregion

                    // "1234|ok" splits into "1234" and "ok"; the failure marker " | " splits into
                    // " " and " ", which is not "ok". A reply without any '|' makes index 1 throw,
                    // ending in the general catch.
                    if (resultado.Split('|')[1] == "ok")
                    {
                        //Eliminar
                        this.eliminarArchivo(nombreDelArchivo);
                        // Records that at least one pending dispatch was accepted by the server
                        // during this pass.
                        hayDespachadasNuevas = true;

                        //Agregar codigoDespacho a la grilla de despachadas
                        string codigoDespacho = resultado.Split('|')[0];
                        // The grid's source is read as a DataView and the row is edited in its
                        // underlying table, so the new code appears without rebinding the grid.
                        DataView dataView = (DataView)dgvMediasVueltasDespachadas.DataSource;
                        DataTable dtTable = dataView.Table;
                        // Single quotes are doubled for DataTable.Select filter syntax, e.g. AB'1
                        // becomes AB''1; a null identifier becomes an empty string.
                        string identificadorCocheFiltro = (mediaVueltaPorDespachar.IdentificadorCoche ?? "").Replace("'", "''");
                        // The row is matched on driver code, vehicle identifier and outbound
                        // departure, the departure compared as the DateTime's default text form.
                        // SingleOrDefault throws if more than one row matches.
                        DataRow foundRow = dtTable.Select("codigoChofer='" + mediaVueltaPorDespachar.codigoChofer.ToString() + "' AND identificadorVehiculo='" + identificadorCocheFiltro + "' AND fechaHoraSalida='" + mediaVueltaPorDespachar.SalidaIda.ToString() + "'").SingleOrDefault();
                        // With no matching row foundRow is null, and this assignment throws into
                        // the general catch after eliminarArchivo has already run.
                        foundRow["codigoDespacho"] = codigoDespacho;

                    }

                    else
                    {
                        //Verificamos por si pasaron tres horas el archivo, lo mandamos a Despachos con Inconvenientes
                        if (File.GetCreationTime(file) < DateTime.Now.AddHours(-3))
                            this.moverArchivoError(file);
                    }
                }

                // Complement of the earlier time test on the same value; also reached for
                // "Eliminar" records, whose fechaCalculada is DateTime.MinValue.
                if (fechaCalculada <= DateTime.Now)
                {
                    //Eliminar
                    this.eliminarArchivo(nombreDelArchivo);
                }
            }
            //Errores 3G
            //https://msdn.microsoft.com/en-us/library/system.runtime.remoting.remotingtimeoutexception(v=vs.110).aspx
            catch (RemotingTimeoutException)
            {
                //The client's connection to the server timed out.
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 9", MessageBoxButtons.OK);
                // Runs after the user closes the message box; a file not yet passed to
                // eliminarArchivo is left in place for the next pass.
                conexion3g.conecta();
            }
            //https://msdn.microsoft.com/en-us/library/system.runtime.remoting.remotingexception(v=vs.110).aspx
            catch (RemotingException)
            {
                //The connection to the server was lost.
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 10 A", MessageBoxButtons.OK);
                // Same recovery as the timeout case, with its own error title so the two can be
                // told apart on screen.
                conexion3g.conecta();
            }
            //http://msdn.microsoft.com/en-us/library/system.runtime.remoting.serverexception
            catch (ServerException)
            {
                // A server-side exception shows the server message text instead of the connection
                // one.
                MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error 11", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            //https://msdn.microsoft.com/en-us/library/system.reflection.targetinvocationexception(v=vs.110).aspx
            catch (System.Reflection.TargetInvocationException)
            {
                // TargetInvocationException shows the generic application error text, then takes
                // the same connection step.
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 12", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            //https://msdn.microsoft.com/en-us/library/system.net.webexception(v=vs.110).aspx
            catch (WebException)
            {
                // WebException shares the connection message with the remoting cases.
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 13", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch
            {

            }
            finally
            {

            }
        }

        /// <summary>
        /// Carga los envíos de despacho en local que no pudieron ser enviados al servidor por falta de conexión.
        /// </summary>
        private void CargarGrillaMVPorDespachar()
        {
            // The outer try covers folder and grid work; errors from individual files are handled
            // inside the loop.
            try
            {
                string[] ficheros;
                // Pending dispatch files are read from this fixed folder, which is created when
                // missing so GetFiles does not throw DirectoryNotFoundException on first use.
                string path = "C:/local";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // Only *.xml files are read, in the order GetFiles returns them, which is not
                // guaranteed to be sorted.
                ficheros = System.IO.Directory.GetFiles(path, "*.xml");

                // Untyped columns, so every cell holds text; the grid generates its columns from
                // these names when bound.
                DataTable tablaGrilla = new DataTable();
                tablaGrilla.Columns.Add("identificador");
                tablaGrilla.Columns.Add("chofer");
                tablaGrilla.Columns.Add("codigoServicio");
                tablaGrilla.Columns.Add("servicio");
                tablaGrilla.Columns.Add("bandera");
                tablaGrilla.Columns.Add("abreviaturaBandera");
                tablaGrilla.Columns.Add("tipoDistribucionHoraria");
                tablaGrilla.Columns.Add("codigoDistribucionHoraria");
                tablaGrilla.Columns.Add("duracion");
                tablaGrilla.Columns.Add("horaSalida");
                // The column name comes from the abreviaturaSectorComun field, and the same field
                // is used as the key when the cell is filled.
                tablaGrilla.Columns.Add(abreviaturaSectorComun);
                tablaGrilla.Columns.Add("llega");
                tablaGrilla.Columns.Add("banderaRegreso");
                tablaGrilla.Columns.Add("abreviaturaBanderaRegreso");
                tablaGrilla.Columns.Add("tipoDistribucionHorariaRegreso");
                tablaGrilla.Columns.Add("codigoDistribucionHorariaRegreso");
                tablaGrilla.Columns.Add("duracionRegreso");
                tablaGrilla.Columns.Add("salidaRegreso");
                tablaGrilla.Columns.Add("FechaCreacion");

                if (ficheros.Length > 0)
                {
                    // fila counts added rows, not files, because a file from another codigoVista
                    // or one that fails to parse adds no row.
                    int fila = 0;
                    foreach (string file in ficheros)
                    {
                        // A file that cannot be read or parsed is skipped silently and the loop
                        // moves on to the next one.
                        try
                        {
                            MediaVueltaDespacho despacho;
                            despacho = procesarArchivo(file);

                            // Only files created for the current codigoVista are listed.
                            if (despacho.CodigoVista == codigoVista)
                            {
                                tablaGrilla.Rows.Add();
                                tablaGrilla.Rows[fila]["identificador"] = despacho.IdentificadorCoche;
                                tablaGrilla.Rows[fila]["chofer"] = despacho.IdentificadorChofer;
                                tablaGrilla.Rows[fila]["codigoServicio"] = despacho.CodigoServicio;
                                tablaGrilla.Rows[fila]["servicio"] = despacho.IdentificadorServicio;
                                // TrimEnd drops trailing spaces from the description before it is
                                // shown.
                                tablaGrilla.Rows[fila]["bandera"] = despacho.DescripcionBandera.TrimEnd();
                                tablaGrilla.Rows[fila]["abreviaturaBandera"] = despacho.AbreviaturaBandera;
                                tablaGrilla.Rows[fila]["tipoDistribucionHoraria"] = despacho.DescripcionTipoDistribucionHoraria;
                                tablaGrilla.Rows[fila]["codigoDistribucionHoraria"] = despacho.CodigoDistribucionHorariaIda;
                                tablaGrilla.Rows[fila]["duracion"] = despacho.Duracion;
                                // Times are shown as two-digit hour and minute, e.g. 7:05 becomes
                                // 07:05; the date part is dropped.
                                tablaGrilla.Rows[fila]["horaSalida"] = despacho.SalidaIda.Hour.ToString("00") + ":" + despacho.SalidaIda.Minute.ToString("00");
                                tablaGrilla.Rows[fila][abreviaturaSectorComun] = despacho.SectorComunIda.Hour.ToString("00") + ":" + despacho.SectorComunIda.Minute.ToString("00");
                                tablaGrilla.Rows[fila]["llega"] = despacho.LlegadaIda.Hour.ToString("00") + ":" + despacho.LlegadaIda.Minute.ToString("00");
                                tablaGrilla.Rows[fila]["abreviaturaBanderaRegreso"] = despacho.AbreviaturaBanderaRetorno;
                                tablaGrilla.Rows[fila]["tipoDistribucionHorariaRegreso"] = despacho.DescripcionTipoDistribucionHorariaRetorno;
                                tablaGrilla.Rows[fila]["codigoDistribucionHorariaRegreso"] = despacho.CodigoDistribucionHorariaRegreso;
                                tablaGrilla.Rows[fila]["duracionRegreso"] = despacho.DuracionRetorno;
                                tablaGrilla.Rows[fila]["salidaRegreso"] = despacho.SalidaRetorno.Hour.ToString("00") + ":" + despacho.SalidaRetorno.Minute.ToString("00");
                                tablaGrilla.Rows[fila]["FechaCreacion"] = despacho.Fecha;
                                // The return description is copied only when present, since
                                // calling TrimEnd on null would throw.
                                if (despacho.DescripcionBanderaRegreso != null)
                                {
                                    tablaGrilla.Rows[fila]["banderaRegreso"] = despacho.DescripcionBanderaRegreso.TrimEnd();
                                }
                                fila++;
                            }
                        }
                        catch
                        {

                        }

                    }
                }
                // Clearing DataSource and the columns first discards the previously generated
                // columns before the new table is bound.
                dgvMediasVueltasDespachadas.DataSource = null;
                dgvMediasVueltasDespachadas.Columns.Clear();
                dgvMediasVueltasDespachadas.DataSource = tablaGrilla;
                // Runs after binding, so its work and the renaming in
                // CambiarNombresGrillaDespachadas apply to the grid as bound here.
                CargarGrillaMVDespachadas();
                CambiarNombresGrillaDespachadas();
            }
            catch (Exception)
            {
                // Error 15 covers failures outside the per-file loop, such as creating or listing
                // the folder or rebinding the grid.
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorArchivo.ToString(), "Error 15", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Coloca la media vuelta en la grilla de despachos como local.
        /// </summary>
        private void CargarGrillaConDespachoLocal(MediaVueltaDespacho mediaVueltaDespacho, int codigoDespacho)
        {
            // The outer try catches a failed read of the grid source as a DataView and reports it
            // as Error 16.
            try
            {
                // The row is added to the table behind the view, so the view's sort applies to it.
                DataView dataViewOrigen = (DataView)dgvMediasVueltasDespachadas.DataSource;
                DataTable dataTable = dataViewOrigen.Table;

                // The inner try swallows errors while building the row, such as a column name
                // missing from the table; then nothing is added and no message is shown.
                try
                {
                    // Dispatches belonging to another codigoVista are ignored.
                    if (mediaVueltaDespacho.CodigoVista == codigoVista)
                    {
                        DataRow newRow = dataTable.NewRow();
                        newRow["codigoDespacho"] = codigoDespacho;
                        newRow["identificadorVehiculo"] = mediaVueltaDespacho.IdentificadorCoche;
                        newRow["identificadorChofer"] = mediaVueltaDespacho.IdentificadorChofer;
                        newRow["codigoChofer"] = mediaVueltaDespacho.codigoChofer;
                        newRow["codigoServicioGenerado"] = mediaVueltaDespacho.CodigoServicio;
                        newRow["descripcionServicio"] = mediaVueltaDespacho.IdentificadorServicio;
                        newRow["codigoBanderaGenerada"] = mediaVueltaDespacho.CodigoBandera;
                        newRow["colorBandera"] = mediaVueltaDespacho.ColorBandera;
                        newRow["banderaDistribucionHoraria"] = mediaVueltaDespacho.DescripcionBandera + " - " + mediaVueltaDespacho.DescripcionTipoDistribucionHoraria;
                        newRow["codigoDistribucionHorariaGenerada"] = mediaVueltaDespacho.CodigoDistribucionHorariaIda;
                        newRow["duracion"] = mediaVueltaDespacho.Duracion;
                        newRow["fechaHoraSalida"] = mediaVueltaDespacho.SalidaIda;
                        newRow["salida"] = mediaVueltaDespacho.SalidaIda.Hour.ToString("00") + ":" + mediaVueltaDespacho.SalidaIda.Minute.ToString("00");
                        newRow["fechaHoraLlegada"] = mediaVueltaDespacho.LlegadaIda;
                        newRow["llegada"] = mediaVueltaDespacho.LlegadaIda.Hour.ToString("00") + ":" + mediaVueltaDespacho.LlegadaIda.Minute.ToString("00");
                        // A return distribution code of 0 means no return leg and is shown as an
                        // empty cell.
                        newRow["codigoDistribucionHorariaGeneradaRegreso"] = mediaVueltaDespacho.CodigoDistribucionHorariaRegreso == 0 ? "" : mediaVueltaDespacho.CodigoDistribucionHorariaRegreso.ToString();
                        newRow["salidaRegreso"] = mediaVueltaDespacho.SalidaRetorno.Hour.ToString("00") + ":" + mediaVueltaDespacho.SalidaRetorno.Minute.ToString("00");
                        newRow["FechaHoraCreacion"] = mediaVueltaDespacho.Fecha;
                        // Rows added here start as "ADespachar" with state code 1.
                        newRow["estado"] = "ADespachar";
                        newRow["codigoEstadoDespacho"] = 1;
                        newRow["sectorComun"] = mediaVueltaDespacho.SectorComunIda.Hour.ToString("00") + ":" + mediaVueltaDespacho.SectorComunIda.Minute.ToString("00");
                        // The return sector time is filled only when a return distribution exists;
                        // otherwise the cell stays DBNull.
                        if (mediaVueltaDespacho.CodigoDistribucionHorariaRegreso != 0)
                        {
                            newRow["sectorComunRegreso"] = mediaVueltaDespacho.SectorComunRegreso.Hour.ToString("00") + ":" + mediaVueltaDespacho.SectorComunRegreso.Minute.ToString("00");
                        }
                        newRow["fechahoraSectorComun"] = mediaVueltaDespacho.FechaHoraSectorComun;
                        // The date uses ToShortDateString, so its format follows the current
                        // culture.
                        newRow["fechaSalida"] = Convert.ToDateTime(mediaVueltaDespacho.SalidaIda).ToShortDateString();
                        newRow["codigoBanderaGeneradaRegreso"] = mediaVueltaDespacho.CodigoBanderaRegreso;
                        newRow["codigoVistaEscritorio"] = mediaVueltaDespacho.CodigoVista;
                        dataTable.Rows.Add(newRow);
                        ((DataView)dgvMediasVueltasDespachadas.DataSource).Sort = "fechaHoraSectorComun DESC";
                        dgvMediasVueltasDespachadas.Refresh();
                        PintarGrilla();
                    }
                }
                catch (Exception)
                {

                }
            }
            catch (Exception)
            {
                // Shown only when reading the grid source fails; errors while building the row
                // stay in the inner catch.
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorArchivo.ToString(), "Error 16", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Cargamos el control de ver despachos cortados.
        /// </summary> 
        private bool cargarCheckVerCortadas()
        {
            bool pintarColoresAbajo = false;
            // The settings file path comes from RecuperarRuta.VerRuta(); Load throws on a missing
            // or malformed file, and with no catch here the caller receives that exception.
            string ruta = RecuperarRuta.VerRuta();
            XmlDocument doc = new XmlDocument();
            doc.Load(ruta);
            // The "//" XPath searches the whole document, not just the root's direct children.
            XmlNodeList verDespachosCortados = doc.SelectNodes("//verDespachosCortados");
            // When the setting is absent it is appended under the root element, the file is saved,
            // and the method returns true.
            if (verDespachosCortados.Count == 0)
            {
                XmlNode v = doc.CreateNode(XmlNodeType.Element, "verDespachosCortados", null);
                v.InnerText = True;
                doc.DocumentElement.AppendChild(v);
                doc.Save(ruta);
                pintarColoresAbajo = true;
            }
            else
            {
                // With several matching elements, the last one in document order decides the
                // result.
                foreach (XmlNode y in verDespachosCortados)
                {
                    // The comparison is exact and case-sensitive: only "true" yields true, so
                    // "True" yields false. An element with no text has no FirstChild, so this
                    // access throws.
                    if (y.FirstChild.Value == "true")
                    {
                        pintarColoresAbajo = true;
                    }
                    else
                    {
                        pintarColoresAbajo = false;
                    }
                }
            }
            return pintarColoresAbajo;
        }
    }
}
