/*
 * Loads the data tables the dispatch form works with and keeps copies of them on disk, so the form
 * can still run when the database cannot be reached. With a connection, drivers, services,
 * vehicles and time ranges are queried and each result is written to a file; if the query or the
 * write fails, the table is read back from that file instead. Flag and distribution-type tables
 * are read from files in the view folder even when online, and they drive nested loops that write
 * one distribution file per flag and type pair plus one detail file per distribution. Without a
 * connection, the tables are loaded from their files. A memory-trimming helper and a check on
 * whether the entered arrival time has already passed are also included.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using BibliotecaDespacho;
using System.Data.SqlClient;

namespace Despacho
{
    public partial class frmDespachoVencido : Form
    {
        /// <summary>
        /// La utilidad de este metodo es generar las carpetas con los archivos necesarios para el funcionamiento del despacho. Con este metodo van a ser
        /// generadas las diferentes carpetas con los archivos originales, los cuales van a ser usados cuando no se tiene conexion a la base de datos 
        /// o la misma esta ausente.
        /// </summary>
        private void EscribirArchivosDesconectadosYLlenarTablas()
        {
            // The controller is fetched again on each call and must exist before ExisteConexion is
            // asked about it, because every query below goes through this same instance.
            ctrlDespachoDinamicoGIT = conexion.ConexionesDespachoDinamicoGIT();

            // This choice sets the online or offline path; both paths assign the shared table
            // fields (tablaChoferes, tablaServicios, tablaVehiculos, tablaRangosHorarios and the
            // flag tables) that the rest of the form reads.
            if (conexion.ExisteConexion(ctrlDespachoDinamicoGIT))
            {
                // Each data set has its own try block, so a failed driver query does not stop
                // services, vehicles or ranges from loading; the catch falls back to the last file
                // written for that set.
                try
                {
                    // The schema is built before the query because the table is used as the
                    // Aggregate seed below. Columns.Add(name) creates string columns, so the
                    // values are stored as text, which is why later code converts them back with
                    // Convert.ToInt32.
                    tablaChoferes = new DataTable();
                    tablaChoferes.Columns.Add("codigoChofer");
                    tablaChoferes.Columns.Add("identificador");
                    tablaChoferes.Columns.Add("legajo");
                    // Aggregate adds each projected row to the seed and returns that same
                    // instance, so this assignment keeps the three columns. If the query returns
                    // no rows, the result is an empty table with its columns, and that empty table
                    // is what gets written to disk.
                    tablaChoferes =
                        ctrlDespachoDinamicoGIT.RecuperarTodosChoferesPorEmpresa(Convert.ToInt32(codigoGrupo), codigoEmpresa)
                                               .AsEnumerable().Select(
                                                   fila =>
                                                   new
                                                       {
                                                           codigoChofer = fila["codigoChofer"],
                                                           txtIdentificador = fila["identificador"],
                                                           legajo = fila["legajo"]
                                                       }).Aggregate(tablaChoferes, (dt, r) =>
                                                                                   {
                                                                                       // Rows.Add fills columns by position, so the value
                                                                                       // held in txtIdentificador goes into the
                                                                                       // "identificador" column whatever the property is
                                                                                       // called; the array order must match the Columns.Add
                                                                                       // order above.
                                                                                       dt.Rows.Add(new object[]
                                                                                                       {
                                                                                                           r.codigoChofer, r.txtIdentificador, r.legajo
                                                                                                       });
                                                                                       return dt;
                                                                                   });
                    // The file is written only after the whole table is built. If the write itself
                    // throws, the catch replaces the freshly queried table in memory with the
                    // older file's contents.
                    GestionDeArchivos.GenerarArchivoDesconectado(tablaChoferes, Archivo.NombreArchivoChoferes, Archivo.RutaArchivoChoferes);
                }
                catch (Exception)
                {
                    // The fallback uses the same name and path as the write, so it returns
                    // whatever an earlier successful run saved.
                    tablaChoferes = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoChoferes, Archivo.RutaArchivoChoferes);
                }


                try
                {
                    // Same build, project and aggregate pattern as the drivers, with the query
                    // filtered by codigoHorario instead of by company.
                    tablaServicios = new DataTable();
                    tablaServicios.Columns.Add("codigoServicioGenerado");
                    tablaServicios.Columns.Add("descripcion");
                    tablaServicios.Columns.Add("codigoHorarioGenerado");

                    tablaServicios =
                        ctrlDespachoDinamicoGIT.RecuperarTodosServiciosGeneradosPorHorarioGenerado(Convert.ToInt32(codigoGrupo), codigoHorario)
                                               .AsEnumerable()
                                               .Select(fila =>
                                                       new
                                                           {
                                                               codigoServicioGenerado = fila["codigoServicioGenerado"],
                                                               descripcion = fila["descripcion"],
                                                               codigoHorarioGenerado = fila["codigoHorarioGenerado"]
                                                           }).Aggregate(tablaServicios, (dt, r) =>
                                                                                        {
                                                                                            dt.Rows.Add(new object[]
                                                                                                            {
                                                                                                                r.
                                                                                                                    codigoServicioGenerado
                                                                                                                , r.
                                                                                                                      descripcion
                                                                                                                , r.
                                                                                                                      codigoHorarioGenerado
                                                                                                            });
                                                                                            return dt;
                                                                                        });
                    // The file name is derived from codigoHorario, so each schedule keeps its own
                    // services file and the online and offline paths agree on which file belongs
                    // to it.
                    GestionDeArchivos.GenerarArchivoDesconectado(tablaServicios, Archivo.NombreArchivoServicio(codigoHorario), Archivo.RutaArchivoServicio);
                }
                catch (Exception)
                {
                    tablaServicios = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoServicio(codigoHorario), Archivo.RutaArchivoServicio);
                }

                // These four tables come from files in the view folder even when the database is
                // available, so those files must already exist. Their rows drive the loops below,
                // which read the columns codigoBanderaGenerada and
                // codigoTipoDistribucionHorariaGenerada from them.
                tablaBanderasIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoBanderasIdaPorVista, Archivo.RutaCarpetaVista(codigoVista));
                tablaBanderasRegreso = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoBanderasVueltaPorVista, Archivo.RutaCarpetaVista(codigoVista));
                tablaTiposDeDistribucionHorariaIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoTipoDistribucionIdaPorVista, Archivo.RutaCarpetaVista(codigoVista));
                tablaTiposDeHoraRegreso = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoTipoDistribucionVueltaPorVista, Archivo.RutaCarpetaVista(codigoVista));

                // Scratch tables are created once, outside the loops, and reused for every
                // iteration; their columns define the layout of the distribution files and detail
                // files written below.
                DataTable tablaDistribuciones = new DataTable();
                tablaDistribuciones.Columns.Add("codigoDistribucionHorariaGenerada");
                tablaDistribuciones.Columns.Add("duracion");

                DataTable tablaPuntosPasoPorDist = new DataTable();
                tablaPuntosPasoPorDist.Columns.Add("abreviaturaPP");
                tablaPuntosPasoPorDist.Columns.Add("duracion");
                tablaPuntosPasoPorDist.Columns.Add("orden");
                // One query runs for each combination of outbound flag and outbound distribution
                // type. For example, 3 flags and 4 types give 12 queries and at most 12
                // distribution files.
                for (int j = 0; j < tablaBanderasIda.Rows.Count; j++)
                {
                    for (int i = 0; i < tablaTiposDeDistribucionHorariaIda.Rows.Count; i++)
                    {
                        // Se hace el try por si hay Tipos de distribucion horaria para el despacho que no tienen ninguna distribucion horaria asociada. Para despacho no nos interesa
                        // recuperar estos casos, por lo cual si aparece una excepcion se maneja de forma que se continue con el proceso.
                        try
                        {
                            // Clear is needed because Aggregate appends to this same instance;
                            // without it, the rows from the previous flag and type pair would also
                            // be written into this pair's file.
                            tablaDistribuciones.Clear();
                            // As the code below reads it, each returned row carries
                            // distribution-level columns (code, duracion) together with one point
                            // of passage (abreviaturaPP, duracionSector, orden), so a distribution
                            // appears once for each of its points.
                            DataTable recuperarDistParaDespacho =
                                ctrlDespachoDinamicoGIT.RecuperarDistribucionHorariaGeneradaPorBanderaGeneradaYTipoDistribucionHorariaParaDespacho(
                                    Convert.ToInt32(codigoGrupo), int.Parse(tablaBanderasIda.Rows[j]["codigoBanderaGenerada"].ToString()), int.Parse(tablaTiposDeDistribucionHorariaIda.Rows[i]["codigoTipoDistribucionHorariaGenerada"].ToString()));
                            // Distinct compares the anonymous objects by the values of both
                            // properties, so the repeated code and duration collapse to one row
                            // per distribution. For example, distribution 7 with 5 points gives 5
                            // rows here and 1 after Distinct; the same code with two different
                            // durations would keep 2 rows.
                            tablaDistribuciones = recuperarDistParaDespacho.AsEnumerable().Select(fila => new
                            {
                                codigoDist = fila["codigoDistribucionHorariaGenerada"],
                                duracion = fila["duracion"]
                            }).Distinct().Aggregate(tablaDistribuciones, (dt, r) =>
                                             {
                                                 dt.Rows.Add(new object[] { r.codigoDist, r.duracion });
                                                 return dt;
                                             });

                            // One detail file is written for each distinct distribution found for
                            // this pair.
                            for (int k = 0; k < tablaDistribuciones.Rows.Count; k++)
                            {
                                // Cleared for the same reason as tablaDistribuciones, because the
                                // Aggregate below appends to this instance.
                                tablaPuntosPasoPorDist.Clear();
                                // Rows are matched by comparing the codes as integers and sorted
                                // by orden after conversion to int, so 10 sorts after 9 rather
                                // than after 1; the source column duracionSector is stored in the
                                // column named duracion.
                                tablaPuntosPasoPorDist =
                                    recuperarDistParaDespacho.AsEnumerable().Where(fila => Convert.ToInt32(fila["codigoDistribucionHorariaGenerada"]) == Convert.ToInt32(tablaDistribuciones.Rows[k]["codigoDistribucionHorariaGenerada"]))
                                                             .Select(fila => new
                                                             {
                                                                 abreviatura = fila["abreviaturaPP"],
                                                                 duracion = fila["duracionSector"],
                                                                 orden = Convert.ToInt32(fila["orden"])
                                                             })
                                                             .OrderBy(x => x.orden).Aggregate(tablaPuntosPasoPorDist, (dt, r) =>
                                                                                                                      {
                                                                                                                          dt.Rows.Add(new object[]
                                                                                                                                          {
                                                                                                                                              r.abreviatura
                                                                                                                                              , r.duracion
                                                                                                                                              , r.orden
                                                                                                                                          });
                                                                                                                          return dt;
                                                                                                                      });

                                // The detail file name depends only on the distribution code, not
                                // on the flag or type, and it is written to the view folder.
                                GestionDeArchivos.GenerarArchivoDesconectado(tablaPuntosPasoPorDist, Archivo.NombreArchivoDetalleDistribucionHoraria(Convert.ToInt32(tablaDistribuciones.Rows[k]["codigoDistribucionHorariaGenerada"])),
                                                                             Archivo.RutaCarpetaVista(codigoVista));
                            }

                            // The pair's distribution file is written after all its detail files.
                            // If any step throws, the remaining details and this file are skipped
                            // for the pair, and detail files already written stay on disk.
                            GestionDeArchivos.GenerarArchivoDesconectado(tablaDistribuciones, Archivo.NombreArchivoDistribucionHoraria(Convert.ToInt32(tablaBanderasIda.Rows[j]["codigoBanderaGenerada"]), Convert.ToInt32(tablaTiposDeDistribucionHorariaIda.Rows[i]["codigoTipoDistribucionHorariaGenerada"])), Archivo.RutaCarpetaVista(codigoVista));
                        }
                        catch (Exception)
                        {

                        }
                    }
                }

                // Same procedure for the return direction, driven by tablaBanderasRegreso and
                // tablaTiposDeHoraRegreso, and reusing the same scratch tables and file-name
                // scheme as the outbound loop.
                for (int j = 0; j < tablaBanderasRegreso.Rows.Count; j++)
                {
                    for (int i = 0; i < tablaTiposDeHoraRegreso.Rows.Count; i++)
                    {
                        // Se hace el try por si hay Tipos de distribucion horaria para el despacho que no tienen ninguna distribucion horaria asociada. Para despacho no nos interesa
                        // recuperar estos casos, por lo cual si aparece una excepcion se maneja de forma que se continue con el proceso.
                        try
                        {
                            // Clears the rows left over from the last pair processed, which may
                            // belong to the outbound loop.
                            tablaDistribuciones.Clear();
                            DataTable recuperarDistParaDespacho =
                                ctrlDespachoDinamicoGIT.RecuperarDistribucionHorariaGeneradaPorBanderaGeneradaYTipoDistribucionHorariaParaDespacho(
                                    Convert.ToInt32(codigoGrupo), int.Parse(tablaBanderasRegreso.Rows[j]["codigoBanderaGenerada"].ToString()), int.Parse(tablaTiposDeHoraRegreso.Rows[i]["codigoTipoDistribucionHorariaGenerada"].ToString()));
                            // Collapses the rows, which are repeated for each point of passage, to
                            // one code and duration pair per distribution, as in the outbound
                            // loop.
                            tablaDistribuciones = recuperarDistParaDespacho.AsEnumerable().Select(fila => new
                            {
                                codigoDist = fila["codigoDistribucionHorariaGenerada"],
                                duracion = fila["duracion"]
                            }).Distinct().Aggregate(tablaDistribuciones, (dt, r) =>
                                                                         {
                                                                             dt.Rows.Add(new object[] { r.codigoDist, r.duracion });
                                                                             return dt;
                                                                         });

                            for (int k = 0; k < tablaDistribuciones.Rows.Count; k++)
                            {
                                // Cleared so that each return distribution's detail file contains
                                // only its own points.
                                tablaPuntosPasoPorDist.Clear();
                                tablaPuntosPasoPorDist =
                                    recuperarDistParaDespacho.AsEnumerable().Where(fila => Convert.ToInt32(fila["codigoDistribucionHorariaGenerada"]) == Convert.ToInt32(tablaDistribuciones.Rows[k]["codigoDistribucionHorariaGenerada"]))
                                                             .Select(fila => new
                                                             {
                                                                 abreviatura = fila["abreviaturaPP"],
                                                                 duracion = fila["duracionSector"],
                                                                 orden = Convert.ToInt32(fila["orden"])
                                                             })
                                                             .OrderBy(x => x.orden).Aggregate(tablaPuntosPasoPorDist, (dt, r) =>
                                                                                                                      {
                                                                                                                          dt.Rows.Add(new object[]
                                                                                                                                          {
                                                                                                                                              r.abreviatura
                                                                                                                                              , r.duracion
                                                                                                                                              , r.orden
                                                                                                                                          });
                                                                                                                          return dt;
                                                                                                                      });

                                GestionDeArchivos.GenerarArchivoDesconectado(tablaPuntosPasoPorDist, Archivo.NombreArchivoDetalleDistribucionHoraria(Convert.ToInt32(tablaDistribuciones.Rows[k]["codigoDistribucionHorariaGenerada"])),
                                                                             Archivo.RutaCarpetaVista(codigoVista));
                            }
                            // Same as the outbound loop, the file is keyed by the return flag code
                            // and the type code, and it is skipped for this pair if anything above
                            // throws.
                            GestionDeArchivos.GenerarArchivoDesconectado(tablaDistribuciones, Archivo.NombreArchivoDistribucionHoraria(Convert.ToInt32(tablaBanderasRegreso.Rows[j]["codigoBanderaGenerada"]), Convert.ToInt32(tablaTiposDeHoraRegreso.Rows[i]["codigoTipoDistribucionHorariaGenerada"])), Archivo.RutaCarpetaVista(codigoVista));
                        }
                        catch (Exception)
                        {

                        }
                    }
                }

                try
                {
                    // The vehicles table is kept exactly as the query returns it, with no
                    // projection, so its columns are whatever
                    // RecuperarVehiculosActivosConEquiposAsignadosPorEmpresa supplies.
                    tablaVehiculos =
                        ctrlDespachoDinamicoGIT.RecuperarVehiculosActivosConEquiposAsignadosPorEmpresa(Convert.ToInt32(codigoGrupo), codigoEmpresa);
                    GestionDeArchivos.GenerarArchivoDesconectado(tablaVehiculos, Archivo.NombreArchivoVehiculos, Archivo.RutaArchivoVehiculos);
                }
                catch (Exception)
                {
                    tablaVehiculos = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoVehiculos, Archivo.RutaArchivoVehiculos);
                }

                try
                {
                    // Eight columns are declared first so that the positional Rows.Add below has
                    // the layout that is written to the time-range file.
                    DataTable tablaFuncionalidadGITPorVistaRangosHorarios = new DataTable();
                    tablaFuncionalidadGITPorVistaRangosHorarios.Columns.Add("codigoTipoDistribucionHoraria");
                    tablaFuncionalidadGITPorVistaRangosHorarios.Columns.Add("descripcionTipoDistribucionHoraria");
                    tablaFuncionalidadGITPorVistaRangosHorarios.Columns.Add("codigoBandera");
                    tablaFuncionalidadGITPorVistaRangosHorarios.Columns.Add("sentido");
                    tablaFuncionalidadGITPorVistaRangosHorarios.Columns.Add("codigoDistribucionHoraria");
                    tablaFuncionalidadGITPorVistaRangosHorarios.Columns.Add("duracion");
                    tablaFuncionalidadGITPorVistaRangosHorarios.Columns.Add("horaDesde");
                    tablaFuncionalidadGITPorVistaRangosHorarios.Columns.Add("horaHasta");
                    // The property named codigoHorarioGenerado holds the source codigoBandera
                    // value; because Rows.Add is positional, the value ends up in the
                    // "codigoBandera" column.
                    tablaFuncionalidadGITPorVistaRangosHorarios =
                        ctrlDespachoDinamicoGIT.RecuperarRangosHorariosPorVistaEscritorio(Convert.ToInt32(codigoGrupo), codigoVista)
                                               .AsEnumerable().Select(fila => new
                                               {
                                                   codigoTipoDistribucionHoraria = fila["codigoTipoDistribucionHoraria"],
                                                   descripcionTipoDistribucionHoraria = fila["descripcionTipoDistribucionHoraria"],
                                                   codigoHorarioGenerado = fila["codigoBandera"],
                                                   sentido = fila["sentido"],
                                                   codigoDistribucionHoraria = fila["codigoDistribucionHoraria"],
                                                   duracion = fila["duracion"],
                                                   horaDesde = fila["horaDesde"],
                                                   horaHasta = fila["horaHasta"]
                                               }).Aggregate(tablaFuncionalidadGITPorVistaRangosHorarios, (dt, r) =>
                                                                                                         {
                                                                                                             dt.Rows.Add(new object[]
                                                                                                                             {
                                                                                                                                 r.
                                                                                                                                     codigoTipoDistribucionHoraria
                                                                                                                                     ,
                                                                                                                                 r.
                                                                                                                                     descripcionTipoDistribucionHoraria
                                                                                                                                     ,
                                                                                                                                 r.
                                                                                                                                     codigoHorarioGenerado
                                                                                                                                     , r.
                                                                                                                                       sentido
                                                                                                                                     , r.
                                                                                                                                       codigoDistribucionHoraria
                                                                                                                                     , r.
                                                                                                                                       duracion
                                                                                                                                     , r.
                                                                                                                                       horaDesde
                                                                                                                                     , r.
                                                                                                                                       horaHasta
                                                                                                                             });
                                                                                                             return dt;
                                                                                                         });

                    // The shared field is assigned only after the whole table is built, so an
                    // exception in the query or projection leaves it for the catch to fill from
                    // the file.
                    tablaRangosHorarios = tablaFuncionalidadGITPorVistaRangosHorarios;
                    GestionDeArchivos.GenerarArchivoDesconectado(tablaRangosHorarios, Archivo.NombreArchivoRangoHorario,
                                                     Archivo.RutaCarpetaVista(codigoVista));
                }
                catch (Exception)
                {
                    // The fallback reads the time-range file from the view folder, the same place
                    // the write above targets.
                    tablaRangosHorarios = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoRangoHorario,
                                                                        Archivo.RutaCarpetaVista(codigoVista));
                }
            }
            else
            {
                // Offline path: six tables are loaded from their files.
                // tablaTiposDeDistribucionHorariaIda and tablaTiposDeHoraRegreso are not assigned
                // in this branch, and no distribution files are written.
                tablaChoferes = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoChoferes, Archivo.RutaArchivoChoferes);
                tablaServicios = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoServicio(codigoHorario), Archivo.RutaArchivoServicio);
                tablaBanderasIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoBanderasIdaPorVista, Archivo.RutaCarpetaVista(codigoVista));
                tablaBanderasRegreso = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoBanderasVueltaPorVista, Archivo.RutaCarpetaVista(codigoVista));
                tablaVehiculos = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoVehiculos, Archivo.RutaArchivoVehiculos);
                tablaRangosHorarios = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoRangoHorario, Archivo.RutaCarpetaVista(codigoVista));
            }
        }

        /// <summary>
        /// Static, so it can run without a form instance. It forces a full collection, lets pending
        /// finalizers run, then asks Windows to shrink the process working set.
        /// </summary>
        public static void FlushMemory()
        {
            // Collecting the highest generation covers every generation. Waiting for finalizers
            // afterwards lets objects with finalizers release their resources before the working
            // set is trimmed.
            GC.Collect(GC.MaxGeneration);
            GC.WaitForPendingFinalizers();
            // The trim uses a Windows-only call, so it is attempted only on NT-family platforms;
            // elsewhere only the collection happens.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // Passing -1 for both the minimum and maximum is the Win32 convention for removing
                // as many pages as possible from the working set of the current process.
                SetProcessWorkingSetSize(System.Diagnostics.Process.GetCurrentProcess().Handle,
                                         -1, -1);
            }
        }

        /// <summary>
        /// Returns true, after showing a message, when the computed arrival is not yet in the past,
        /// and false when it is strictly earlier than now. Text that cannot be parsed makes the
        /// Convert calls throw, and this method does not catch that.
        /// </summary>
        private bool ValidarFechaSalida()
        {
            DateTime fechaHoraActual = DateTime.Now;
            if (chkRegreso.Checked)
            {
                // For a return trip, arrival is the return departure plus its duration in minutes.
                // For example, departure 10:00 and duration 45 give 10:45; if it is now 10:30,
                // then 10:45 >= 10:30 and the method returns true.
                DateTime fechaHoraVueltaGenerada =
                    Convert.ToDateTime(txtSalidaReg.Text).AddMinutes(Convert.ToInt32(txtDurRegreso.Text));
                // The comparison includes equality, so an arrival at exactly the current moment
                // also counts as not yet passed.
                if (fechaHoraVueltaGenerada >= fechaHoraActual)
                {
                    MessageBox.Show("La fecha y hora de llegada es mayor a la actual.");
                    return true;
                }
                return false;
            }
            // Without a return trip, the arrival is read directly from txtLlegada instead of being
            // computed from a departure and a duration.
            DateTime fechaLlegada = Convert.ToDateTime(txtLlegada.Text);
            if (fechaLlegada >= fechaHoraActual)
            {
                MessageBox.Show("La fecha y hora de llegada es mayor a la actual.");
                return true;
            }
            return false;
        }
    }
}
