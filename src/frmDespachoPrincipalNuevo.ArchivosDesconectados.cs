/*
 * Loads the form's working tables: drivers, services, route flags, distribution types, hourly
 * distributions, vehicles and time ranges. When a connection exists, each table is fetched from
 * the database, copied into a DataTable with fixed columns and saved as a disconnected file; if a
 * fetch or save fails, the file saved on an earlier run is read instead. Flag and
 * distribution-type tables always come from files and drive the loops that write one distribution
 * file per flag and type pair. FlushMemory and a return-date check are also here.
 */
using BibliotecaDespacho;
using System;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Speech.Synthesis;
using System.Diagnostics;
using System.Media;

namespace Despacho
{
    public partial class frmDespachoPrincipalNuevo : Form
    {
        #region Constructor

        /// <summary>
        /// Fills the form fields tablaChoferes, tablaServicios, tablaBanderasIda,
        /// tablaBanderasRegreso, tablaTiposDeDistribucionHorariaIda, tablaTiposDeHoraRegreso,
        /// tablaVehiculos and tablaRangosHorarios. The connected branch runs in a fixed order: the
        /// two flag tables and the two type tables must be loaded before the distribution loops,
        /// because those loops iterate their rows.
        /// </summary>
        private void EscribirArchivosDesconectadosYLlenarTablas()
        {
            //al levantar se intentara generar los archivos desconectados y llenar las tablas
            //en caso de fallar se levantaran los archivos generados anteriormente y se llenaran las tablas

            ctrlDespachoDinamicoGIT = conexion.ConexionesDespachoDinamicoGIT();

            // Every table is read from disk when there is no connection, so the form can start
            // offline as long as earlier runs left files.
            if (conexion.ExisteConexion(ctrlDespachoDinamicoGIT))
            {
                try
                {
                    // Fixed column names, so the saved file and the fallback read give the form
                    // the same layout whatever extra columns the query returns.
                    var dt = new DataTable();
                    dt.Columns.Add("codigoChofer");
                    dt.Columns.Add("identificador");
                    dt.Columns.Add("legajo");
                    dt.Columns.Add("apellido");
                    dt.Columns.Add("nombre");
                    // Aggregate uses dt as its seed, adds one row per source row and returns dt
                    // itself, so tablaChoferes ends up as that same table.
                    tablaChoferes = ctrlDespachoDinamicoGIT.RecuperarTodosChoferesPorEmpresa(Convert.ToInt32(codigoGrupo), codigoEmpresa)
                                    .AsEnumerable()
                                    .Select(fila => new
                                    {
                                        codigoChofer = fila["codigoChofer"],
                                        txtIdentificador = fila["identificador"],
                                        legajo = fila["legajo"],
                                        apellido = fila["apellido"],
                                        nombre = fila["nombre"]
                                    })
                                    .Aggregate(dt, (t, r) => { t.Rows.Add(r.codigoChofer, r.txtIdentificador, r.legajo, r.apellido, r.nombre); return t; });
                    // A successful fetch overwrites the drivers file. If either the query or this
                    // write throws, the catch below replaces the table with the last saved copy.
                    GestionDeArchivos.GenerarArchivoDesconectado(tablaChoferes, Archivo.NombreArchivoChoferes, Archivo.RutaArchivoChoferes);
                }
                catch (Exception ex)
                {
                    tablaChoferes = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoChoferes, Archivo.RutaArchivoChoferes);
                }



                try
                {
                    var dt = new DataTable();
                    dt.Columns.Add("codigoServicioGenerado");
                    dt.Columns.Add("descripcion");
                    dt.Columns.Add("codigoHorarioGenerado");
                    // Only services whose hourly schedule matches codigoHorario are fetched, and
                    // the file name also includes codigoHorario, so each schedule keeps its own
                    // fallback file.
                    tablaServicios = ctrlDespachoDinamicoGIT.RecuperarTodosServiciosGeneradosPorHorarioGenerado(Convert.ToInt32(codigoGrupo), codigoHorario)
                                    .AsEnumerable()
                                    .Select(fila => new
                                    {
                                        codigoServicioGenerado = fila["codigoServicioGenerado"],
                                        descripcion = fila["descripcion"],
                                        codigoHorarioGenerado = fila["codigoHorarioGenerado"]
                                    })
                                    .Aggregate(dt, (t, r) => { t.Rows.Add(r.codigoServicioGenerado, r.descripcion, r.codigoHorarioGenerado); return t; });
                    GestionDeArchivos.GenerarArchivoDesconectado(tablaServicios, Archivo.NombreArchivoServicio(codigoHorario), Archivo.RutaArchivoServicio);
                }
                catch (Exception ex)
                {
                    tablaServicios = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoServicio(codigoHorario), Archivo.RutaArchivoServicio);
                }

                tablaBanderasIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoBanderasIdaPorVista, Archivo.RutaCarpetaVista(codigoVista));
                tablaBanderasRegreso = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoBanderasVueltaPorVista, Archivo.RutaCarpetaVista(codigoVista));
                tablaTiposDeDistribucionHorariaIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoTipoDistribucionIdaPorVista, Archivo.RutaCarpetaVista(codigoVista));
                tablaTiposDeHoraRegreso = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoTipoDistribucionVueltaPorVista, Archivo.RutaCarpetaVista(codigoVista));


                // This table and dtDistribucionDetalle are created once and reused for every flag,
                // type and distribution. The Clear calls inside the loops stop rows from one pass
                // leaking into the next file.
                var tablaDistribuciones = new DataTable();
                tablaDistribuciones.Columns.Add("codigoDistribucionHorariaGenerada");
                tablaDistribuciones.Columns.Add("duracion");
                
                var dtDistribucionDetalle = new DataTable();
                dtDistribucionDetalle.Columns.Add("abreviaturaPP");
                dtDistribucionDetalle.Columns.Add("duracion");
                dtDistribucionDetalle.Columns.Add("orden");
                dtDistribucionDetalle.Columns.Add("km");
                                
                // For each outbound flag and outbound distribution type, fetches the matching
                // distributions and writes a detail file per distribution plus a summary file for
                // the pair. With 3 flags and 2 types there are 6 queries.
                for (int i = 0; i < tablaBanderasIda.Rows.Count; i++)
                {
                    for (int j = 0; j < tablaTiposDeDistribucionHorariaIda.Rows.Count; j++)
                    {
                        // An error for one pair is swallowed so the remaining pairs still run. The
                        // files for that pair stay as they were.
                        try
                        {
                            tablaDistribuciones.Clear();
                            // Flag and type codes are parsed from their text form because these
                            // tables come from files, not typed query results.
                            var tabla = ctrlDespachoDinamicoGIT.RecuperarDistribucionHorariaGeneradaPorBanderaGeneradaYTipoDistribucionHorariaParaDespacho(Convert.ToInt32(codigoGrupo), int.Parse(tablaBanderasIda.Rows[i]["codigoBanderaGenerada"].ToString()), int.Parse(tablaTiposDeDistribucionHorariaIda.Rows[j]["codigoTipoDistribucionHorariaGenerada"].ToString()));
                            // The query returns one row per stop, so Distinct cuts it to one row
                            // per distribution and duration. Anonymous types compare by property
                            // values, so rows with equal code and duration collapse into one.
                            tablaDistribuciones = tabla.AsEnumerable()
                            .Select(fila => new
                            {
                                codigoDist = fila["codigoDistribucionHorariaGenerada"],
                                duracion = fila["duracion"]
                            })
                            .Distinct()
                            .Aggregate(tablaDistribuciones, (dt, r) => { dt.Rows.Add(r.codigoDist, r.duracion); return dt; });
                                                    
                            for (int x = 0; x < tablaDistribuciones.Rows.Count; x++)
                            {
                                // Each distribution's detail is built from the same query result
                                // in tabla, filtered by code, so no extra database call happens
                                // per distribution.
                                dtDistribucionDetalle.Clear();
                                // Stops are sorted by their integer orden so the file lists them
                                // in route order, and each stop's sector duration goes into the
                                // duracion column. For example, orden values 3,1,2 are written as
                                // 1,2,3.
                                dtDistribucionDetalle = tabla.AsEnumerable()
                                .Where(fila => Convert.ToInt32(fila["codigoDistribucionHorariaGenerada"]) == Convert.ToInt32(tablaDistribuciones.Rows[x]["codigoDistribucionHorariaGenerada"]))
                                .Select(fila => new
                                {
                                    abreviatura = fila["abreviaturaPP"],
                                    duracion = fila["duracionSector"],
                                    orden = Convert.ToInt32(fila["orden"]),
                                    km = "2"
                                })
                                .OrderBy(r => r.orden)
                                .Aggregate(dtDistribucionDetalle, (dt, r) => { dt.Rows.Add(r.abreviatura, r.duracion, r.orden, r.km); return dt; });
                                // The detail file name is keyed only by distribution code, so a
                                // distribution shared by several flag and type pairs is rewritten
                                // with the same rows each time.
                                GestionDeArchivos.GenerarArchivoDesconectado(dtDistribucionDetalle, Archivo.NombreArchivoDetalleDistribucionHoraria(Convert.ToInt32(tablaDistribuciones.Rows[x]["codigoDistribucionHorariaGenerada"])), Archivo.RutaCarpetaVista(codigoVista));
                            }

                            // The summary file is written after all of its detail files. If a
                            // detail write throws, the catch skips this summary for the pair.
                            GestionDeArchivos.GenerarArchivoDesconectado(tablaDistribuciones, Archivo.NombreArchivoDistribucionHoraria(Convert.ToInt32(tablaBanderasIda.Rows[i]["codigoBanderaGenerada"]), Convert.ToInt32(tablaTiposDeDistribucionHorariaIda.Rows[j]["codigoTipoDistribucionHorariaGenerada"])), Archivo.RutaCarpetaVista(codigoVista));
                        }
                        catch (Exception ex) { }
                    }
                }
                // Same process as the outbound loop, using the return flags and return
                // distribution types.
                for (int i = 0; i < tablaBanderasRegreso.Rows.Count; i++)
                {
                    for (int j = 0; j < tablaTiposDeHoraRegreso.Rows.Count; j++)
                    {
                        try
                        {
                            tablaDistribuciones.Clear();
                            var tabla = ctrlDespachoDinamicoGIT.RecuperarDistribucionHorariaGeneradaPorBanderaGeneradaYTipoDistribucionHorariaParaDespacho(Convert.ToInt32(codigoGrupo), int.Parse(tablaBanderasRegreso.Rows[i]["codigoBanderaGenerada"].ToString()), int.Parse(tablaTiposDeHoraRegreso.Rows[j]["codigoTipoDistribucionHorariaGenerada"].ToString()));
                            tablaDistribuciones = tabla.AsEnumerable()
                            .Select(fila => new
                            {
                                codigoDist = fila["codigoDistribucionHorariaGenerada"],
                                duracion = fila["duracion"]
                            })
                            .Distinct()
                            .Aggregate(tablaDistribuciones, (dt, r) => { dt.Rows.Add(r.codigoDist, r.duracion); return dt; });

                            for (int x = 0; x < tablaDistribuciones.Rows.Count; x++)
                            {
                                dtDistribucionDetalle.Clear();
                                dtDistribucionDetalle = tabla.AsEnumerable()
                                .Where(fila => Convert.ToInt32(fila["codigoDistribucionHorariaGenerada"]) == Convert.ToInt32(tablaDistribuciones.Rows[x]["codigoDistribucionHorariaGenerada"]))
                                .Select(fila => new
                                {
                                    abreviatura = fila["abreviaturaPP"],
                                    duracion = fila["duracionSector"],
                                    orden = Convert.ToInt32(fila["orden"]),
                                    km = "2"
                                })
                                .OrderBy(r => r.orden)
                                .Aggregate(dtDistribucionDetalle, (dt, r) => { dt.Rows.Add(r.abreviatura, r.duracion, r.orden, r.km); return dt; });
                                GestionDeArchivos.GenerarArchivoDesconectado(dtDistribucionDetalle, Archivo.NombreArchivoDetalleDistribucionHoraria(Convert.ToInt32(tablaDistribuciones.Rows[x]["codigoDistribucionHorariaGenerada"])), Archivo.RutaCarpetaVista(codigoVista));
                            }

                            GestionDeArchivos.GenerarArchivoDesconectado(tablaDistribuciones, Archivo.NombreArchivoDistribucionHoraria(Convert.ToInt32(tablaBanderasRegreso.Rows[i]["codigoBanderaGenerada"]), Convert.ToInt32(tablaTiposDeHoraRegreso.Rows[j]["codigoTipoDistribucionHorariaGenerada"])), Archivo.RutaCarpetaVista(codigoVista));
                        }
                        catch (Exception) { }
                    }
                }

                try
                {
                    // Vehicles are saved exactly as the query returns them, without reprojecting
                    // columns, so the file's layout follows the query.
                    tablaVehiculos = ctrlDespachoDinamicoGIT.RecuperarVehiculosActivosConEquiposAsignadosPorEmpresa(Convert.ToInt32(codigoGrupo), codigoEmpresa);
                    GestionDeArchivos.GenerarArchivoDesconectado(tablaVehiculos, Archivo.NombreArchivoVehiculos, Archivo.RutaArchivoVehiculos);
                }
                catch (Exception ex)
                {
                    tablaVehiculos = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoVehiculos, Archivo.RutaArchivoVehiculos);
                }

                try
                {
                    // Column order matters: Rows.Add fills values by position, so the anonymous
                    // property codigoHorarioGenerado, taken from codigoBandera, lands in the
                    // codigoBandera column.
                    var dt = new DataTable();
                    dt.Columns.Add("codigoTipoDistribucionHoraria");
                    dt.Columns.Add("descripcionTipoDistribucionHoraria");
                    dt.Columns.Add("codigoBandera");
                    dt.Columns.Add("sentido");
                    dt.Columns.Add("codigoDistribucionHoraria");
                    dt.Columns.Add("duracion");
                    dt.Columns.Add("horaDesde");
                    dt.Columns.Add("horaHasta");
                    // Time ranges are fetched per codigoVista and saved in that view's folder next
                    // to the flag and distribution files.
                    tablaRangosHorarios = ctrlDespachoDinamicoGIT.RecuperarRangosHorariosPorVistaEscritorio(Convert.ToInt32(codigoGrupo), codigoVista)
                                    .AsEnumerable()
                                    .Select(fila => new
                                    {
                                        codigoTipoDistribucionHoraria = fila["codigoTipoDistribucionHoraria"],
                                        descripcionTipoDistribucionHoraria = fila["descripcionTipoDistribucionHoraria"],
                                        codigoHorarioGenerado = fila["codigoBandera"],
                                        sentido = fila["sentido"],
                                        codigoDistribucionHoraria = fila["codigoDistribucionHoraria"],
                                        duracion = fila["duracion"],
                                        horaDesde = fila["horaDesde"],
                                        horaHasta = fila["horaHasta"]
                                    })
                                    .Aggregate(dt, (t, r) => { t.Rows.Add(r.codigoTipoDistribucionHoraria, r.descripcionTipoDistribucionHoraria, r.codigoHorarioGenerado, r.sentido, r.codigoDistribucionHoraria, r.duracion, r.horaDesde, r.horaHasta); return t; });
                    GestionDeArchivos.GenerarArchivoDesconectado(tablaRangosHorarios, Archivo.NombreArchivoRangoHorario, Archivo.RutaCarpetaVista(codigoVista));
                }
                catch (Exception ex)
                {
                    tablaRangosHorarios = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoRangoHorario, Archivo.RutaCarpetaVista(codigoVista));
                }
            }
            else
            {
                // Offline path: the same files the connected path writes or falls back to. A
                // missing file here surfaces through GestionDeArchivos.LeerArchivo.
                tablaChoferes = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoChoferes, Archivo.RutaArchivoChoferes);
                tablaServicios = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoServicio(codigoHorario), Archivo.RutaArchivoServicio);
                tablaBanderasIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoBanderasIdaPorVista, Archivo.RutaCarpetaVista(codigoVista));
                tablaBanderasRegreso = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoBanderasVueltaPorVista, Archivo.RutaCarpetaVista(codigoVista));
                tablaVehiculos = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoVehiculos, Archivo.RutaArchivoVehiculos);
                tablaRangosHorarios = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoRangoHorario, Archivo.RutaCarpetaVista(codigoVista));
            }
        }


        /// <summary>
        /// Forces a full garbage collection and runs pending finalizers, then on Windows NT-family
        /// systems asks the OS to trim this process's working set. Pages are released from RAM, but
        /// no managed objects are freed beyond what the collection already did.
        /// </summary>
        public static void FlushMemory()
        {
            GC.Collect();
            // Waiting for finalizers lets objects that hold unmanaged resources release them
            // before the working set is trimmed.
            GC.WaitForPendingFinalizers();
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // Passing -1 for both minimum and maximum sizes asks Windows to remove as many
                // pages as possible from the working set.
                SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, -1, -1);
            }
        }





        #endregion

        #region Eventos

        /// <summary>
        /// Returns true when the dispatch must be stopped, after showing a message, and false
        /// otherwise. Only return dispatches are checked.
        /// </summary>
        private bool ValidarFechaSalida()
        {
            //valido que si el despacho es retorno y no esta el checkbox de seleccion de fecha, la fecha del dia del despacho debe coincidir con el de la salida del retorno
            if (chkRegreso.Checked)
            {
                // txtSalidaReg is read as "HH:mm": characters 0–1 are the hour and 3–4 the minute.
                // Non-numeric text makes Convert.ToInt32 throw.
                int hora = Convert.ToInt32(txtSalidaReg.Text.Substring(0, 2));
                int minuto = Convert.ToInt32(txtSalidaReg.Text.Substring(3, 2));
                DateTime hoySalidaFinal = Convert.ToDateTime(DateTime.Today);
                hoySalidaFinal = hoySalidaFinal.AddHours(hora);
                hoySalidaFinal = hoySalidaFinal.AddMinutes(minuto);
                // The wait time in minutes is added to today's departure time, so the result can
                // roll into the next day. For example, "23:50" plus 20 minutes gives 00:10
                // tomorrow.
                hoySalidaFinal = hoySalidaFinal.AddMinutes(Convert.ToInt32(txtEspera.Text));

                // Both sides are reduced to dates by a round trip through short-date strings, so
                // only day changes count. In the example above, tomorrow is later than today, so
                // the check fails unless checkSeleccionFecha is ticked.
                if (Convert.ToDateTime(hoySalidaFinal.ToShortDateString()) > Convert.ToDateTime(DateTime.Today.ToShortDateString()) && !checkSeleccionFecha.Checked)
                {
                    MessageBox.Show("La fecha de regreso no coincide con la fecha de salida.");
                    return true;
                }
                else

                    return false;

            }
            else

                return false;
        }

        #endregion
    }
}
