// STAND-IN for the dispatch server object (the real server is not available). Its data are the tables
// the client reads, kept in a DataSet loaded from an XML data file (rows as elements,
// columns as attributes) and saved after each write. Dates in the file are moved to today on load (by the
// days between table general's fechaBase and today), so the seed works any day. The licence check
// ValidarUsuarioAplicacionDespacho always answers false.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BibliotecaDespacho
{
    public class ControladorDespachoNuevo : MarshalByRefObject
    {
        // Column types: none = int, s = string, f = DateTime, b = bool.
        private static readonly string[] esquema =
        {
            "general fechaBase:f",
            "empresas codigoGrupo codigoEmpresa nombreEmpresa:s codigoEntidadQgood",
            "parametros codigoGrupo codigoEmpresa identificador:s valor:s",
            "generaciones codigoGrupo codigoEmpresa codigoGeneracionHorario fechaHoraGeneracion:f vigente:b",
            "lineas codigoGrupo codigoEmpresa codigoLinea codigoLineaGenerada descripcionLinea:s",
            "horarios codigoGrupo codigoHorario codigoHorarioGenerado codigoLinea codigoLineaGenerada descripcion:s abreviatura:s fechaCreacion:f inactivo:b fechaHoraBaja:f codigoGeneracionHorario",
            "puntosDePaso codigoGrupo codigoPuntoDePasoGenerado abreviatura:s descripcion:s",
            "vistas codigoGrupo codigoVistaEscritorio codigoHorario descripcionVistaEscritorio:s codigoPuntoDePasoGeneradoIda codigoPuntoDePasoGeneradoVuelta isInactivo:b",
            "banderas codigoGrupo codigoBandera codigoBanderaGenerada codigoLinea descripcionBandera:s abreviaturaBandera:s color:s",
            "vistaBanderas codigoGrupo codigoBanderaPorVistaEscritorio codigoVistaEscritorio codigoBandera sentido:s posicionImpDespacho",
            "tiposDistribucion codigoGrupo codigoTipoDistribucionHoraria codigoTipoDistribucionHorariaGenerada codigoHorario descripcionTipoDistribucionHoraria:s",
            "vistaTiposDistribucion codigoGrupo codigoTipoDistribucionPorVistaEscritorio codigoVistaEscritorio codigoTipoDistribucionHoraria sentido:s",
            "distribuciones codigoGrupo codigoDistribucionHoraria codigoDistribucionHorariaGenerada codigoBandera codigoTipoDistribucionHoraria duracion isInactivo:b",
            "detalleDistribucion codigoGrupo codigoDistribucionHoraria orden codigoPuntoDePasoGenerado duracionSector km:s",
            "rangosHorarios codigoGrupo codigoRangoHorario codigoVistaEscritorio codigoBandera sentido:s codigoTipoDistribucionHoraria codigoDistribucionHoraria horaDesde:s horaHasta:s",
            "servicios codigoGrupo codigoServicioGenerado codigoHorarioGenerado descripcion:s",
            "choferes codigoGrupo codigoEmpresa codigoChofer identificador:s legajo:s apellido:s nombre:s activo:b",
            "vehiculos codigoGrupo codigoEmpresa codigoVehiculo identificador:s codigoTipoVehiculo isInactivo:b equipo:s",
            "incidencias codigoGrupo codigoEmpresa codigoIncidencia codigoVehiculo fechaHora:f descripcion:s",
            "citaciones codigoGrupo codigoCitacion codigoChofer fechaHoraInicio:f fechaHoraFin:f",
            "despachos codigoGrupo codigoEmpresa codigoDespacho codigoHorarioGenerado codigoVistaEscritorio codigoServicioGenerado codigoVehiculo codigoChofer codigoCitacion codigoUsuario codigoOrigen esVencido:b codigoEstadoDespacho fechaHoraCreacion:f",
            "mediasVueltasDespacho codigoGrupo codigoMediaVueltaDespacho codigoDespacho orden codigoBanderaGenerada codigoTipoDistribucionHorariaGenerada codigoDistribucionHorariaGenerada duracion fechaHoraDesde:f fechaHoraHasta:f",
            "checkIns codigoGrupo codigoEntidadQgood Chofer:s Vehiculo:s Fecha:f",
            "novedadesChoferes codigoGrupo codigoEntidadQgood Chofer:s FechaYHoraDesde:f FechaYHoraHasta:f Motivo:s",
        };
        // State 1 = not started, 2 = started, 3 = cut (only 3 is stored; 1/2 follow the clock).
        private static readonly string[] estados = { "", "Pendiente", "En curso", "Cortada" };
        private static readonly CultureInfo cultura = new CultureInfo("es-ES");

        private readonly string rutaDatos;
        private readonly DataSet datos = new DataSet("DatosDespacho");

        public ControladorDespachoNuevo(string rutaDatos)
        {
            this.rutaDatos = rutaDatos;
            foreach (string definicion in esquema)
            {
                DataTable tabla = Tabla(definicion);
                foreach (DataColumn columna in tabla.Columns)
                    columna.ColumnMapping = MappingType.Attribute;
                datos.Tables.Add(tabla);
            }
            datos.ReadXml(rutaDatos, XmlReadMode.IgnoreSchema);
            DataRow general = datos.Tables["general"].Rows[0];
            int dias = (DateTime.Today - (DateTime)general["fechaBase"]).Days;
            foreach (DataTable tabla in datos.Tables)
                foreach (DataColumn columna in tabla.Columns.Cast<DataColumn>().Where(c => c.DataType == typeof(DateTime)).ToList())
                    foreach (DataRow fila in tabla.Rows)
                        if (fila[columna] != DBNull.Value)
                            fila[columna] = ((DateTime)fila[columna]).AddDays(dias);
            Guardar();
        }

        /// <summary>The server object lives as long as the host.</summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #region Datos
        /// <summary>A table from "nombre col col:s col:f col:b" (no suffix = int).</summary>
        private static DataTable Tabla(string definicion)
        {
            string[] partes = definicion.Split(' ');
            DataTable tabla = new DataTable(partes[0]) { Locale = cultura };
            foreach (string c in partes.Skip(1))
            {
                string[] nt = c.Split(':');
                string tipo = nt.Length > 1 ? nt[1] : "";
                Type t = tipo == "s" ? typeof(string) : tipo == "f" ? typeof(DateTime) : tipo == "b" ? typeof(bool) : typeof(int);
                DataColumn columna = tabla.Columns.Add(nt[0], t);
                if (t == typeof(DateTime))
                    columna.DateTimeMode = DataSetDateTime.Unspecified;
            }
            return tabla;
        }

        private void Guardar()
        {
            string temporal = rutaDatos + ".tmp";
            datos.WriteXml(temporal);
            if (File.Exists(rutaDatos))
                File.Replace(temporal, rutaDatos, null);
            else
                File.Move(temporal, rutaDatos);
        }

        private IEnumerable<DataRow> Filas(string tabla, int codigoGrupo)
        {
            return datos.Tables[tabla].AsEnumerable().Where(f => (int)f["codigoGrupo"] == codigoGrupo);
        }

        private DataRow Fila(string tabla, int codigoGrupo, string columna, object valor)
        {
            return Filas(tabla, codigoGrupo).FirstOrDefault(f => f[columna].Equals(valor));
        }

        /// <summary>Copy of the rows (all columns of the stored table).</summary>
        private static DataTable Copia(string nombre, IEnumerable<DataRow> filas)
        {
            DataTable tabla = null;
            foreach (DataRow f in filas)
            {
                if (tabla == null)
                    tabla = f.Table.Clone();
                tabla.ImportRow(f);
            }
            return tabla ?? Tabla(nombre);
        }

        private DataTable Copia(string tabla, int codigoGrupo, Func<DataRow, bool> condicion)
        {
            DataTable copia = datos.Tables[tabla].Clone();
            foreach (DataRow f in Filas(tabla, codigoGrupo).Where(condicion))
                copia.ImportRow(f);
            return copia;
        }

        private bool EsDeEmpresa(int codigoGrupo, int codigoEmpresa, int codigoLinea)
        {
            DataRow linea = Fila("lineas", codigoGrupo, "codigoLinea", codigoLinea);
            return linea != null && (int)linea["codigoEmpresa"] == codigoEmpresa;
        }

        private IEnumerable<DataRow> Detalle(int codigoGrupo, int codigoDistribucionHoraria)
        {
            return Filas("detalleDistribucion", codigoGrupo).Where(d => (int)d["codigoDistribucionHoraria"] == codigoDistribucionHoraria).OrderBy(d => (int)d["orden"]);
        }

        private string Abreviatura(int codigoGrupo, int codigoPuntoDePaso)
        {
            DataRow punto = Fila("puntosDePaso", codigoGrupo, "codigoPuntoDePasoGenerado", codigoPuntoDePaso);
            return punto == null ? "" : punto["abreviatura"].ToString();
        }

        /// <summary>Active distributions of a generated flag and generated type.</summary>
        private IEnumerable<DataRow> DistribucionesGeneradas(int codigoGrupo, int codigoBanderaGenerada, int codigoTipoGenerado)
        {
            DataRow bandera = Fila("banderas", codigoGrupo, "codigoBanderaGenerada", codigoBanderaGenerada);
            DataRow tipo = Fila("tiposDistribucion", codigoGrupo, "codigoTipoDistribucionHorariaGenerada", codigoTipoGenerado);
            if (bandera == null || tipo == null)
                return new DataRow[0];
            return Filas("distribuciones", codigoGrupo).Where(d => !(bool)d["isInactivo"] && d["codigoBandera"].Equals(bandera["codigoBandera"]) && d["codigoTipoDistribucionHoraria"].Equals(tipo["codigoTipoDistribucionHoraria"])).OrderBy(d => (int)d["codigoDistribucionHoraria"]);
        }

        /// <summary>Minutes from the departure to the passing point (sum of sectors up to its orden); 0 if not on the route.</summary>
        private int MinutosHastaPunto(int codigoGrupo, DataRow distribucion, int codigoPuntoDePaso)
        {
            if (distribucion == null)
                return 0;
            var detalle = Detalle(codigoGrupo, (int)distribucion["codigoDistribucionHoraria"]).ToList();
            DataRow punto = detalle.FirstOrDefault(d => (int)d["codigoPuntoDePasoGenerado"] == codigoPuntoDePaso);
            return punto == null ? 0 : detalle.Where(d => (int)d["orden"] <= (int)punto["orden"]).Sum(d => (int)d["duracionSector"]);
        }

        private static DateTime LeerFecha(object valor)
        {
            string texto = valor.ToString();
            DateTime fecha;
            if (DateTime.TryParse(texto, cultura, DateTimeStyles.None, out fecha))
                return fecha;
            return DateTime.Parse(texto, CultureInfo.InvariantCulture);
        }

        private int Siguiente(string tabla, string columna)
        {
            return datos.Tables[tabla].AsEnumerable().Select(f => (int)f[columna]).DefaultIfEmpty(0).Max() + 1;
        }

        private int Estado(DataRow despacho, DateTime salida)
        {
            return (int)despacho["codigoEstadoDespacho"] == 3 ? 3 : salida > DateTime.Now ? 1 : 2;
        }

        private IEnumerable<DataRow> MediasVueltas(int codigoGrupo, int codigoDespacho)
        {
            return Filas("mediasVueltasDespacho", codigoGrupo).Where(m => (int)m["codigoDespacho"] == codigoDespacho).OrderBy(m => (int)m["orden"]);
        }

        /// <summary>
        /// Reads the client's half-trip table; resolves each distribution from flag, type and duration.
        /// Gives null and a message when a row has no distribution.
        /// </summary>
        private List<object[]> LeerMediasVueltas(int codigoGrupo, DataTable mediasVueltas, out string error)
        {
            error = null;
            var lista = new List<object[]>();
            foreach (DataRow mv in mediasVueltas.Rows)
            {
                int bandera = Convert.ToInt32(mv["codigoBanderaGenerada"]);
                int tipo = Convert.ToInt32(mv["codigoTipoDistribucionHorariaGenerada"]);
                int duracion = Convert.ToInt32(mv["duracion"]);
                DataRow distribucion = DistribucionesGeneradas(codigoGrupo, bandera, tipo).FirstOrDefault(d => (int)d["duracion"] == duracion);
                if (distribucion == null)
                {
                    error = "No existe una distribucion de " + duracion + " minutos para la bandera " + bandera + " y el tipo " + tipo;
                    return null;
                }
                lista.Add(new object[] { Convert.ToInt32(mv["orden"]), bandera, tipo, distribucion["codigoDistribucionHorariaGenerada"], duracion, LeerFecha(mv["fechaHoraDesde"]), LeerFecha(mv["fechaHoraHasta"]) });
            }
            return lista;
        }

        /// <summary>Inserts (codigoDespacho 0 or unknown) or replaces a dispatch with its half-trips; gives its code.</summary>
        private int GuardarDespacho(int codigoGrupo, int codigoEmpresa, int codigoDespacho, int codigoHorario, int codigoServicio, int codigoVehiculo, int codigoChofer, List<object[]> mediasVueltas, int codigoUsuario, int codigoOrigen, int codigoVista, object codigoCitacion, bool esVencido)
        {
            DataRow despacho = Filas("despachos", codigoGrupo).FirstOrDefault(d => (int)d["codigoDespacho"] == codigoDespacho && codigoDespacho != 0);
            if (despacho == null)
            {
                despacho = datos.Tables["despachos"].NewRow();
                despacho["codigoDespacho"] = Siguiente("despachos", "codigoDespacho");
                despacho["fechaHoraCreacion"] = DateTime.Now;
                datos.Tables["despachos"].Rows.Add(despacho);
            }
            else
            {
                foreach (DataRow mv in MediasVueltas(codigoGrupo, codigoDespacho).ToList())
                    datos.Tables["mediasVueltasDespacho"].Rows.Remove(mv);
            }
            object[] valores = { codigoGrupo, codigoEmpresa, codigoHorario, codigoVista, codigoServicio, codigoVehiculo, codigoChofer, codigoCitacion, codigoUsuario, codigoOrigen, esVencido, 1 };
            string[] columnas = { "codigoGrupo", "codigoEmpresa", "codigoHorarioGenerado", "codigoVistaEscritorio", "codigoServicioGenerado", "codigoVehiculo", "codigoChofer", "codigoCitacion", "codigoUsuario", "codigoOrigen", "esVencido", "codigoEstadoDespacho" };
            for (int i = 0; i < columnas.Length; i++)
                despacho[columnas[i]] = valores[i];
            foreach (object[] mv in mediasVueltas)
            {
                datos.Tables["mediasVueltasDespacho"].Rows.Add(codigoGrupo, Siguiente("mediasVueltasDespacho", "codigoMediaVueltaDespacho"), despacho["codigoDespacho"], mv[0], mv[1], mv[2], mv[3], mv[4], mv[5], mv[6]);
            }
            datos.AcceptChanges();
            Guardar();
            return (int)despacho["codigoDespacho"];
        }

        /// <summary>Other dispatches (not cut) of the vehicle or driver whose span overlaps desde-hasta.</summary>
        private IEnumerable<DataRow> Superpuestos(int codigoGrupo, int codigoEmpresa, int codigoDespacho, string columna, int codigo, DateTime desde, DateTime hasta)
        {
            return Filas("despachos", codigoGrupo).Where(d => (int)d["codigoEmpresa"] == codigoEmpresa && (int)d["codigoDespacho"] != codigoDespacho && (int)d[columna] == codigo && (int)d["codigoEstadoDespacho"] != 3
                && MediasVueltas(codigoGrupo, (int)d["codigoDespacho"]).Any(m => (DateTime)m["fechaHoraDesde"] <= hasta && (DateTime)m["fechaHoraHasta"] >= desde));
        }

        /// <summary>The two tables of the dispatch boards: [0] one row per dispatch (its outbound half-trip), [1] return half-trips.</summary>
        private DataSet DespachosDeVista(int codigoGrupo, int codigoEmpresa, int codigoHorarioGenerado, int codigoVista, Func<DateTime, DateTime, bool> incluir, bool soloIdas)
        {
            DataTable idas = Tabla("mediasVueltasIda codigoDespacho codigoMediaVueltaDespacho codigoBanderaGenerada colorBandera:s codigoServicioGenerado descripcionServicio:s codigoVehiculo identificadorVehiculo:s codigoChofer identificadorChofer:s codigoDistribucionHorariaGenerada codigoTipoDistribucionHorariaGenerada banderaDistribucionHoraria:s codigoEstadoDespacho estado:s fechaHoraSalida:f salida:s fechaHoraLlegada:f llegada:s duracion diaDeSalida:s FechaHoraCreacion:f codigoVistaEscritorio minutosSectorComun");
            DataTable regresos = Tabla("mediasVueltasRegreso codigoDespacho codigoMediaVueltaDespacho codigoBanderaGenerada codigoDistribucionHorariaGenerada salida:s minutosSectorComun");
            DataRow vista = Fila("vistas", codigoGrupo, "codigoVistaEscritorio", codigoVista);
            var despachos = Filas("despachos", codigoGrupo).Where(d => (int)d["codigoEmpresa"] == codigoEmpresa && (int)d["codigoHorarioGenerado"] == codigoHorarioGenerado && (int)d["codigoVistaEscritorio"] == codigoVista);
            foreach (DataRow d in despachos)
            {
                var mvs = MediasVueltas(codigoGrupo, (int)d["codigoDespacho"]).ToList();
                if (mvs.Count == 0 || vista == null || !incluir((DateTime)mvs[0]["fechaHoraDesde"], (DateTime)mvs.Last()["fechaHoraHasta"]))
                    continue;
                for (int i = 0; i < mvs.Count; i++)
                {
                    DataRow mv = mvs[i];
                    DateTime salida = (DateTime)mv["fechaHoraDesde"];
                    DataRow distribucion = Fila("distribuciones", codigoGrupo, "codigoDistribucionHorariaGenerada", mv["codigoDistribucionHorariaGenerada"]);
                    int minutos = MinutosHastaPunto(codigoGrupo, distribucion, (int)vista[(int)mv["orden"] == 2 ? "codigoPuntoDePasoGeneradoVuelta" : "codigoPuntoDePasoGeneradoIda"]);
                    if (i > 0)
                    {
                        if (!soloIdas)
                            regresos.Rows.Add(d["codigoDespacho"], mv["codigoMediaVueltaDespacho"], mv["codigoBanderaGenerada"], mv["codigoDistribucionHorariaGenerada"], salida.ToString("HH:mm"), minutos);
                        continue;
                    }
                    DataRow bandera = Fila("banderas", codigoGrupo, "codigoBanderaGenerada", mv["codigoBanderaGenerada"]);
                    DataRow tipo = Fila("tiposDistribucion", codigoGrupo, "codigoTipoDistribucionHorariaGenerada", mv["codigoTipoDistribucionHorariaGenerada"]);
                    DataRow servicio = Fila("servicios", codigoGrupo, "codigoServicioGenerado", d["codigoServicioGenerado"]);
                    DataRow vehiculo = Fila("vehiculos", codigoGrupo, "codigoVehiculo", d["codigoVehiculo"]);
                    DataRow chofer = Fila("choferes", codigoGrupo, "codigoChofer", d["codigoChofer"]);
                    DateTime llegada = (DateTime)mv["fechaHoraHasta"];
                    int estado = Estado(d, salida);
                    idas.Rows.Add(d["codigoDespacho"], mv["codigoMediaVueltaDespacho"], mv["codigoBanderaGenerada"], bandera == null ? "#000000" : bandera["color"],
                        d["codigoServicioGenerado"], servicio == null ? "" : servicio["descripcion"], d["codigoVehiculo"], vehiculo == null ? "" : vehiculo["identificador"],
                        d["codigoChofer"], chofer == null ? "" : chofer["identificador"], mv["codigoDistribucionHorariaGenerada"], mv["codigoTipoDistribucionHorariaGenerada"],
                        (bandera == null ? "" : bandera["descripcionBandera"]) + " - " + (tipo == null ? "" : tipo["descripcionTipoDistribucionHoraria"]),
                        estado, estados[estado], salida, salida.ToString("HH:mm"), llegada, llegada.ToString("HH:mm"), mv["duracion"], salida.ToString("dd/MM/yyyy"),
                        d["fechaHoraCreacion"], d["codigoVistaEscritorio"], minutos);
                }
            }
            DataSet resultado = new DataSet("mediasVueltas") { Locale = cultura };
            resultado.Tables.Add(idas);
            resultado.Tables.Add(regresos);
            return resultado;
        }

        /// <summary>tablaCitacionActiva (the given rows) and tablaMediasVueltas (half-trips of their dispatches).</summary>
        private DataSet Citacion(int codigoGrupo, IEnumerable<DataRow> citaciones)
        {
            DataSet resultado = new DataSet("citacion") { Locale = cultura };
            DataTable activa = Copia("citaciones", citaciones);
            activa.TableName = "tablaCitacionActiva";
            DataTable tabla = Tabla("tablaMediasVueltas descripcionServicio:s identificadorVehiculo:s abreviaturaBandera:s fechaHoraSalida:f fechaHoraLlegada:f estado:s codigoEstadoDespacho");
            foreach (DataRow c in activa.Rows)
                foreach (DataRow d in Filas("despachos", codigoGrupo).Where(d => d["codigoCitacion"].Equals(c["codigoCitacion"])))
                {
                    DataRow servicio = Fila("servicios", codigoGrupo, "codigoServicioGenerado", d["codigoServicioGenerado"]);
                    DataRow vehiculo = Fila("vehiculos", codigoGrupo, "codigoVehiculo", d["codigoVehiculo"]);
                    var mvs = MediasVueltas(codigoGrupo, (int)d["codigoDespacho"]).ToList();
                    foreach (DataRow mv in mvs)
                    {
                        DataRow bandera = Fila("banderas", codigoGrupo, "codigoBanderaGenerada", mv["codigoBanderaGenerada"]);
                        int estado = Estado(d, (DateTime)mvs[0]["fechaHoraDesde"]);
                        tabla.Rows.Add(servicio == null ? "" : servicio["descripcion"], vehiculo == null ? "" : vehiculo["identificador"], bandera == null ? "" : bandera["abreviaturaBandera"],
                            mv["fechaHoraDesde"], mv["fechaHoraHasta"], estados[estado], estado);
                    }
                }
            resultado.Tables.Add(activa);
            resultado.Tables.Add(tabla);
            return resultado;
        }
        #endregion

        /// <summary>The product's licence check: the stand-in never grants a licence.</summary>
        public bool ValidarUsuarioAplicacionDespacho(int codigoUsuario, string aplicacion, int codigoEmpresa, int codigoGrupo)
        {
            return false;
        }

        public DataTable RecuperarEmpresaPorCodigo(int codigoGrupo, int codigoEmpresa)
        {
            lock (datos) return Copia("empresas", codigoGrupo, f => (int)f["codigoEmpresa"] == codigoEmpresa);
        }

        public DataTable RecuperarParametrosPorEmpresa(int codigoGrupo, int codigoEmpresa)
        {
            lock (datos) return Copia("parametros", codigoGrupo, f => (int)f["codigoEmpresa"] == codigoEmpresa);
        }

        public DateTime RecuperarFechaUltimaGeneracionVigente(int codigoGrupo, int codigoEmpresa)
        {
            lock (datos) return Filas("generaciones", codigoGrupo).Where(g => (int)g["codigoEmpresa"] == codigoEmpresa && (bool)g["vigente"]).Select(g => (DateTime)g["fechaHoraGeneracion"]).DefaultIfEmpty(DateTime.MinValue).Max();
        }

        public int RecuperarCantidadDeIncidenciasPorEmpresa(int codigoGrupo, int codigoEmpresa, DateTime desde)
        {
            lock (datos) return Filas("incidencias", codigoGrupo).Count(i => (int)i["codigoEmpresa"] == codigoEmpresa && (DateTime)i["fechaHora"] > desde);
        }

        public DataTable RecuperarTodasLineasDespachoGeneradasPorEmpresa(int codigoGrupo, int codigoEmpresa)
        {
            lock (datos) return Copia("lineas", codigoGrupo, f => (int)f["codigoEmpresa"] == codigoEmpresa);
        }

        public DataTable RecuperarTodosHorariosGeneradosPorLineaGenerada(int codigoGrupo, int codigoLineaGenerada)
        {
            // The columns frmHorarios names and codigoLinea, which the view pickers filter on.
            lock (datos) return new DataView(Copia("horarios", codigoGrupo, f => (int)f["codigoLineaGenerada"] == codigoLineaGenerada)).ToTable("horarios", false,
                "codigoHorario", "descripcion", "abreviatura", "codigoLineaGenerada", "fechaCreacion", "inactivo", "fechaHoraBaja", "codigoHorarioGenerado", "codigoGeneracionHorario", "codigoLinea");
        }

        public DataTable RecuperarTodasVistasEscritorioPorHorarios(int codigoGrupo, int codigoHorario)
        {
            lock (datos)
            {
                DataTable tabla = Tabla("vistas codigoVistaEscritorio descripcionVistaEscritorio:s codigoHorario descripcionHorario:s codigoPuntoDePasoGeneradoIda abreviaturaPuntoDePasoIda:s descripcionPuntoDePasoIda:s codigoPuntoDePasoGeneradoVuelta abreviaturaPuntoDePasoVuelta:s descripcionPuntoDePasoVuelta:s isInactivo:b");
                DataRow horario = Fila("horarios", codigoGrupo, "codigoHorario", codigoHorario);
                foreach (DataRow v in Filas("vistas", codigoGrupo).Where(v => (int)v["codigoHorario"] == codigoHorario))
                {
                    DataRow ida = Fila("puntosDePaso", codigoGrupo, "codigoPuntoDePasoGenerado", v["codigoPuntoDePasoGeneradoIda"]);
                    DataRow vuelta = Fila("puntosDePaso", codigoGrupo, "codigoPuntoDePasoGenerado", v["codigoPuntoDePasoGeneradoVuelta"]);
                    tabla.Rows.Add(v["codigoVistaEscritorio"], v["descripcionVistaEscritorio"], codigoHorario, horario == null ? "" : horario["descripcion"],
                        v["codigoPuntoDePasoGeneradoIda"], ida == null ? "" : ida["abreviatura"], ida == null ? "" : ida["descripcion"],
                        v["codigoPuntoDePasoGeneradoVuelta"], vuelta == null ? "" : vuelta["abreviatura"], vuelta == null ? "" : vuelta["descripcion"], v["isInactivo"]);
                }
                return tabla;
            }
        }

        public DataSet RecuperarBanderasYTiposDistribucionPorVista(int codigoGrupo, int codigoVista)
        {
            lock (datos)
            {
                // The live boards copy the first 8 banderas columns positionally: keep this order.
                DataTable banderas = Tabla("banderas codigoBanderaPorVistaEscritorio codigoBandera descripcionBandera:s abreviaturaBandera:s sentido:s codigoBanderaGenerada color:s posicionImpDespacho");
                foreach (DataRow vb in Filas("vistaBanderas", codigoGrupo).Where(f => (int)f["codigoVistaEscritorio"] == codigoVista).OrderBy(f => (int)f["codigoBanderaPorVistaEscritorio"]))
                {
                    DataRow b = Fila("banderas", codigoGrupo, "codigoBandera", vb["codigoBandera"]);
                    banderas.Rows.Add(vb["codigoBanderaPorVistaEscritorio"], b["codigoBandera"], b["descripcionBandera"], b["abreviaturaBandera"], vb["sentido"], b["codigoBanderaGenerada"], b["color"], vb["posicionImpDespacho"]);
                }
                DataTable tipos = Tabla("tiposDistribucionesHorarias codigoTipoDistribucionPorVistaEscritorio codigoTipoDistribucion descripcionTipoDistribucion:s sentido:s codigoTipoDistribucionHorariaGenerada");
                foreach (DataRow vt in Filas("vistaTiposDistribucion", codigoGrupo).Where(f => (int)f["codigoVistaEscritorio"] == codigoVista).OrderBy(f => (int)f["codigoTipoDistribucionPorVistaEscritorio"]))
                {
                    DataRow t = Fila("tiposDistribucion", codigoGrupo, "codigoTipoDistribucionHoraria", vt["codigoTipoDistribucionHoraria"]);
                    tipos.Rows.Add(vt["codigoTipoDistribucionPorVistaEscritorio"], t["codigoTipoDistribucionHoraria"], t["descripcionTipoDistribucionHoraria"], vt["sentido"], t["codigoTipoDistribucionHorariaGenerada"]);
                }
                DataSet resultado = new DataSet("vista");
                resultado.Tables.Add(banderas);
                resultado.Tables.Add(tipos);
                return resultado;
            }
        }

        public DataTable RecuperarBanderasPorCodigo(int codigoGrupo, int codigoEmpresa, DataTable codigos)
        {
            lock (datos)
            {
                var lista = codigos.AsEnumerable().Select(c => Convert.ToInt32(c["codigo"])).ToList();
                return Copia("banderas", codigoGrupo, b => lista.Contains((int)b["codigoBandera"]) && EsDeEmpresa(codigoGrupo, codigoEmpresa, (int)b["codigoLinea"]));
            }
        }

        public DataTable RecuperarTodasBanderasPorLinea(int codigoGrupo, int codigoLinea)
        {
            lock (datos) return Copia("banderas", codigoGrupo, b => (int)b["codigoLinea"] == codigoLinea);
        }

        public DataTable RecuperarTiposDistribucionesHorariasPorHorarioYBanderas(int codigoGrupo, int codigoHorario, int codigoBandera)
        {
            lock (datos)
                return Copia("tiposDistribucion", codigoGrupo, t => (int)t["codigoHorario"] == codigoHorario
                    && Filas("distribuciones", codigoGrupo).Any(d => (int)d["codigoBandera"] == codigoBandera && d["codigoTipoDistribucionHoraria"].Equals(t["codigoTipoDistribucionHoraria"])));
        }

        public DataSet RecuperarTodasDistribucionesHorariasPorBanderaYTipoDistribucionHoraria(int codigoGrupo, int codigoEmpresa, int codigoBandera, int codigoTipoDistribucionHoraria)
        {
            lock (datos)
            {
                DataRow bandera = Fila("banderas", codigoGrupo, "codigoBandera", codigoBandera);
                var distribuciones = Filas("distribuciones", codigoGrupo).Where(d => bandera != null && EsDeEmpresa(codigoGrupo, codigoEmpresa, (int)bandera["codigoLinea"])
                    && (int)d["codigoBandera"] == codigoBandera && (int)d["codigoTipoDistribucionHoraria"] == codigoTipoDistribucionHoraria).ToList();
                // One column per passing point of the route (minutes of the sector that ends there).
                var puntos = distribuciones.SelectMany(d => Detalle(codigoGrupo, (int)d["codigoDistribucionHoraria"])).OrderBy(p => (int)p["orden"])
                    .Select(p => Abreviatura(codigoGrupo, (int)p["codigoPuntoDePasoGenerado"])).Distinct().ToList();
                DataTable tabla = Tabla("tablaDistribucionesHorarias codigoDistribucionHoraria duracion");
                foreach (string p in puntos)
                    tabla.Columns.Add(p, typeof(int));
                tabla.Columns.Add("isInactivo", typeof(bool));
                foreach (DataRow d in distribuciones)
                {
                    DataRow fila = tabla.Rows.Add(d["codigoDistribucionHoraria"], d["duracion"]);
                    foreach (DataRow p in Detalle(codigoGrupo, (int)d["codigoDistribucionHoraria"]))
                        fila[Abreviatura(codigoGrupo, (int)p["codigoPuntoDePasoGenerado"])] = p["duracionSector"];
                    fila["isInactivo"] = d["isInactivo"];
                }
                DataSet resultado = new DataSet("distribuciones");
                resultado.Tables.Add(tabla);
                return resultado;
            }
        }

        public DataTable RecuperarDistribucionHorariaGeneradaPorBanderaGeneradaYTipoDistribucionHorariaParaDespacho(int codigoGrupo, int codigoBanderaGenerada, int codigoTipoDistribucionHorariaGenerada)
        {
            lock (datos)
            {
                DataTable tabla = Tabla("distribuciones codigoDistribucionHorariaGenerada duracion abreviaturaPP:s duracionSector orden km:s");
                foreach (DataRow d in DistribucionesGeneradas(codigoGrupo, codigoBanderaGenerada, codigoTipoDistribucionHorariaGenerada))
                    foreach (DataRow p in Detalle(codigoGrupo, (int)d["codigoDistribucionHoraria"]))
                        tabla.Rows.Add(d["codigoDistribucionHorariaGenerada"], d["duracion"], Abreviatura(codigoGrupo, (int)p["codigoPuntoDePasoGenerado"]), p["duracionSector"], p["orden"], p["km"]);
                return tabla;
            }
        }

        public DataTable RecuperarDuracionDistribucionesHorariasPorBanderaYTipoDistribucionHorariaGeneradas(int codigoGrupo, int codigoBanderaGenerada, int codigoTipoDistribucionHorariaGenerada)
        {
            lock (datos)
            {
                // Both columns as text: the legacy board reads them with Field<string>.
                DataTable tabla = Tabla("distribuciones codigoDistribucionHorariaGenerada:s duracion:s");
                foreach (DataRow d in DistribucionesGeneradas(codigoGrupo, codigoBanderaGenerada, codigoTipoDistribucionHorariaGenerada))
                    tabla.Rows.Add(d["codigoDistribucionHorariaGenerada"].ToString(), d["duracion"].ToString());
                return tabla;
            }
        }

        public DataTable RecuperarDetalleDistribucionesHorariasGeneradasPorCodigoGenerado(int codigoGrupo, int codigoDistribucionHorariaGenerada)
        {
            lock (datos)
            {
                DataTable tabla = Tabla("detalle");
                DataRow d = Fila("distribuciones", codigoGrupo, "codigoDistribucionHorariaGenerada", codigoDistribucionHorariaGenerada);
                if (d == null)
                    return tabla;
                var detalle = Detalle(codigoGrupo, (int)d["codigoDistribucionHoraria"]).ToList();
                for (int i = 0; i < detalle.Count; i++)
                    tabla.Columns.Add("PP" + i, typeof(int));
                tabla.Rows.Add(detalle.Select(p => p["duracionSector"]).ToArray());
                return tabla;
            }
        }

        public DataSet RecuperarDetalleRecorridoPorBanderaGenerada(int codigoGrupo, int codigoBanderaGenerada)
        {
            lock (datos)
            {
                // The route of the flag's first distribution, in the order of the detail matrix above.
                DataTable tabla = Tabla("recorrido orden codigoPuntoDePasoGenerado abreviaturaPuntoDePaso:s isPuntoDePaso:b");
                DataRow bandera = Fila("banderas", codigoGrupo, "codigoBanderaGenerada", codigoBanderaGenerada);
                DataRow d = bandera == null ? null : Filas("distribuciones", codigoGrupo).Where(x => x["codigoBandera"].Equals(bandera["codigoBandera"])).OrderBy(x => (int)x["codigoDistribucionHoraria"]).FirstOrDefault();
                if (d != null)
                    foreach (DataRow p in Detalle(codigoGrupo, (int)d["codigoDistribucionHoraria"]))
                        tabla.Rows.Add(p["orden"], p["codigoPuntoDePasoGenerado"], Abreviatura(codigoGrupo, (int)p["codigoPuntoDePasoGenerado"]), true);
                DataSet resultado = new DataSet("recorrido");
                resultado.Tables.Add(tabla);
                return resultado;
            }
        }

        public int CalcularMinutosEntreSectorComunYSalida(int codigoGrupo, int codigoBanderaGenerada, int codigoTipoDistribucionHorariaGenerada, int duracion, int codigoSectorComun)
        {
            lock (datos)
                return MinutosHastaPunto(codigoGrupo, DistribucionesGeneradas(codigoGrupo, codigoBanderaGenerada, codigoTipoDistribucionHorariaGenerada).FirstOrDefault(d => (int)d["duracion"] == duracion), codigoSectorComun);
        }

        public DataTable RecuperarRangosHorariosPorVistaEscritorio(int codigoGrupo, int codigoVista)
        {
            lock (datos) return Rangos(codigoGrupo, codigoVista, r => true);
        }

        private DataTable Rangos(int codigoGrupo, int codigoVista, Func<DataRow, bool> condicion)
        {
            DataTable tabla = Tabla("rangosHorarios codigoRangoHorario codigoVistaEscritorio codigoBandera sentido:s codigoTipoDistribucionHoraria descripcionTipoDistribucionHoraria:s codigoDistribucionHoraria duracion horaDesde:s horaHasta:s");
            foreach (DataRow r in Filas("rangosHorarios", codigoGrupo).Where(r => (int)r["codigoVistaEscritorio"] == codigoVista).Where(condicion))
            {
                DataRow tipo = Fila("tiposDistribucion", codigoGrupo, "codigoTipoDistribucionHoraria", r["codigoTipoDistribucionHoraria"]);
                DataRow d = Fila("distribuciones", codigoGrupo, "codigoDistribucionHoraria", r["codigoDistribucionHoraria"]);
                tabla.Rows.Add(r["codigoRangoHorario"], codigoVista, r["codigoBandera"], r["sentido"], r["codigoTipoDistribucionHoraria"], tipo["descripcionTipoDistribucionHoraria"], r["codigoDistribucionHoraria"], d["duracion"], r["horaDesde"], r["horaHasta"]);
            }
            return tabla;
        }

        public DataTable RecuperarRangoHorarioPorBanderaYHoraSalida(int codigoGrupo, int codigoVista, int codigoBandera, string horaSalida)
        {
            TimeSpan hora = TimeSpan.Parse(horaSalida.Trim());
            lock (datos)
                return Rangos(codigoGrupo, codigoVista, r => (int)r["codigoBandera"] == codigoBandera && TimeSpan.Parse(r["horaDesde"].ToString()) <= hora && hora <= TimeSpan.Parse(r["horaHasta"].ToString()));
        }

        public DataTable RecuperarTodosServiciosGeneradosPorHorarioGenerado(int codigoGrupo, int codigoHorarioGenerado)
        {
            lock (datos) return Copia("servicios", codigoGrupo, s => (int)s["codigoHorarioGenerado"] == codigoHorarioGenerado);
        }

        public DataTable RecuperarTodosChoferesPorEmpresa(int codigoGrupo, int codigoEmpresa)
        {
            lock (datos)
            {
                DataTable tabla = Tabla("choferes codigoChofer identificador:s legajo:s apellido:s nombre:s");
                foreach (DataRow c in Filas("choferes", codigoGrupo).Where(c => (int)c["codigoEmpresa"] == codigoEmpresa && (bool)c["activo"]))
                    tabla.Rows.Add(c["codigoChofer"], c["identificador"], c["legajo"], c["apellido"], c["nombre"]);
                return tabla;
            }
        }

        public DataTable RecuperarVehiculosActivosConEquiposAsignadosPorEmpresa(int codigoGrupo, int codigoEmpresa)
        {
            lock (datos)
            {
                DataTable tabla = Tabla("vehiculos codigoVehiculo identificador:s codigoTipoVehiculo equipo:s");
                foreach (DataRow v in Filas("vehiculos", codigoGrupo).Where(v => (int)v["codigoEmpresa"] == codigoEmpresa && !(bool)v["isInactivo"] && v["equipo"].ToString() != ""))
                    tabla.Rows.Add(v["codigoVehiculo"], v["identificador"], v["codigoTipoVehiculo"], v["equipo"]);
                return tabla;
            }
        }

        public DataTable RecuperarTodosVehiculosPorEmpresa(int codigoGrupo, int codigoEmpresa)
        {
            lock (datos) return Copia("vehiculos", codigoGrupo, v => (int)v["codigoEmpresa"] == codigoEmpresa);
        }

        public DataTable RecuperarVehiculoPorIdentificador(int codigoGrupo, int codigoEmpresa, string identificador)
        {
            lock (datos) return Copia("vehiculos", codigoGrupo, v => (int)v["codigoEmpresa"] == codigoEmpresa && v["identificador"].ToString() == identificador);
        }

        /// <summary>Dispatches of the view whose trip is still running or ended within the last hour, or (horaProxima) that leave within an hour of now.</summary>
        public DataSet RecuperarMediasVueltasDespachoEscritorio2(int codigoGrupo, int codigoEmpresa, int codigoHorarioGenerado, int codigoVista, bool horaProxima, bool soloIdas)
        {
            DateTime ahora = DateTime.Now;
            lock (datos)
                return DespachosDeVista(codigoGrupo, codigoEmpresa, codigoHorarioGenerado, codigoVista,
                    (salida, llegada) => horaProxima ? salida >= ahora.AddHours(-1) && salida <= ahora.AddHours(1) : llegada >= ahora.AddHours(-1), soloIdas);
        }

        /// <summary>Dispatches of the view leaving today.</summary>
        public DataSet RecuperarMediasVueltasDespachoEscritorioDiaCompleto2(int codigoGrupo, int codigoEmpresa, int codigoHorarioGenerado, int codigoVista, bool horaProxima, bool soloIdas)
        {
            lock (datos) return DespachosDeVista(codigoGrupo, codigoEmpresa, codigoHorarioGenerado, codigoVista, (salida, llegada) => salida.Date == DateTime.Today, soloIdas);
        }

        /// <summary>Dispatches of the view that left within the last day and whose trip has already ended (so after midnight the evening's
        /// late trips stay on the late board); no tables when there are none (the late board then shows its pending files).</summary>
        public DataSet RecuperarMediasVueltasDespachoEscritorioVencidos(int codigoGrupo, int codigoEmpresa, int codigoHorarioGenerado, int codigoVista)
        {
            DateTime ahora = DateTime.Now;
            DataSet resultado;
            lock (datos) resultado = DespachosDeVista(codigoGrupo, codigoEmpresa, codigoHorarioGenerado, codigoVista, (salida, llegada) => salida > ahora.AddDays(-1) && llegada <= ahora, false);
            if (resultado.Tables[0].Rows.Count == 0)
                resultado.Tables.Clear();
            return resultado;
        }

        /// <summary>The older board's call: the same tables, less the two columns only the current board reads (the older one computes the common sector itself).</summary>
        public DataSet RecuperarMediasVueltasDespachoEscritorio(int codigoGrupo, int codigoEmpresa, int codigoHorarioGenerado, int codigoVista, bool horaProxima)
        {
            DataSet resultado = RecuperarMediasVueltasDespachoEscritorio2(codigoGrupo, codigoEmpresa, codigoHorarioGenerado, codigoVista, horaProxima, false);
            resultado.Tables[0].Columns.Remove("codigoVistaEscritorio");
            resultado.Tables[0].Columns.Remove("minutosSectorComun");
            return resultado;
        }

        /// <summary>
        /// Saves the dispatch; with a call-up start (not DateTime.MinValue) attaches it to the driver's open
        /// call-up, opening one at that start if there is none.
        /// </summary>
        public string InsertarActualizarDespachoYCitacion(int codigoGrupo, int codigoEmpresa, int codigoDespacho, int codigoHorario, int codigoServicio, int codigoVehiculo, int codigoChofer, DataTable mediasVueltas, int codigoUsuario, int codigoOrigen, int codigoVista, DateTime fechaHoraInicioCitacion)
        {
            lock (datos)
            {
                string error;
                var lista = LeerMediasVueltas(codigoGrupo, mediasVueltas, out error);
                if (lista == null)
                    return codigoDespacho + "|" + error;
                object codigoCitacion = DBNull.Value;
                if (fechaHoraInicioCitacion > DateTime.MinValue)
                {
                    DataRow abierta = Filas("citaciones", codigoGrupo).FirstOrDefault(c => (int)c["codigoChofer"] == codigoChofer && c["fechaHoraFin"] == DBNull.Value);
                    if (abierta == null)
                        abierta = datos.Tables["citaciones"].Rows.Add(codigoGrupo, Siguiente("citaciones", "codigoCitacion"), codigoChofer, fechaHoraInicioCitacion);
                    codigoCitacion = abierta["codigoCitacion"];
                }
                return GuardarDespacho(codigoGrupo, codigoEmpresa, codigoDespacho, codigoHorario, codigoServicio, codigoVehiculo, codigoChofer, lista, codigoUsuario, codigoOrigen, codigoVista, codigoCitacion, false) + "|ok";
            }
        }

        /// <summary>Saves a late dispatch; "0|-1" when the vehicle already has a dispatch in that span.</summary>
        public string InsertarDespachoVencido(int codigoGrupo, int codigoEmpresa, int codigoHorario, int codigoServicio, int codigoVehiculo, int codigoChofer, DataTable mediasVueltas, int codigoUsuario, int codigoOrigen, int codigoVista)
        {
            lock (datos)
            {
                string error;
                var lista = LeerMediasVueltas(codigoGrupo, mediasVueltas, out error);
                if (lista == null)
                    return "0|" + error;
                if (Superpuestos(codigoGrupo, codigoEmpresa, 0, "codigoVehiculo", codigoVehiculo, (DateTime)lista[0][5], (DateTime)lista.Last()[6]).Any())
                    return "0|-1";
                return GuardarDespacho(codigoGrupo, codigoEmpresa, 0, codigoHorario, codigoServicio, codigoVehiculo, codigoChofer, lista, codigoUsuario, codigoOrigen, codigoVista, DBNull.Value, true) + "|ok";
            }
        }

        /// <summary>The older board's send: always a new dispatch (new code); an edit then deletes the old one by its code.</summary>
        public string InsertarActualizarDespacho(int codigoGrupo, int codigoEmpresa, int codigoMediaVuelta, int codigoHorario, int codigoServicio, int codigoVehiculo, int codigoChofer, DataTable mediasVueltas, int codigoUsuario, int codigoOrigen, int codigoVista)
        {
            lock (datos)
            {
                string error;
                var lista = LeerMediasVueltas(codigoGrupo, mediasVueltas, out error);
                if (lista == null)
                    return codigoMediaVuelta + "|" + error;
                return GuardarDespacho(codigoGrupo, codigoEmpresa, 0, codigoHorario, codigoServicio, codigoVehiculo, codigoChofer, lista, codigoUsuario, codigoOrigen, codigoVista, DBNull.Value, false) + "|ok";
            }
        }

        /// <summary>"ok", or a text starting with "chofer" (driver busy) or "vehiculo" (vehicle busy) in the range.</summary>
        public string ValidarDespacho(int codigoGrupo, int codigoEmpresa, int codigoDespacho, int codigoVehiculo, int codigoChofer, DataTable rango)
        {
            DateTime desde = LeerFecha(rango.Rows[0]["fechaHoraDesde"]);
            DateTime hasta = LeerFecha(rango.Rows[0]["fechaHoraHasta"]);
            lock (datos)
            {
                if (Superpuestos(codigoGrupo, codigoEmpresa, codigoDespacho, "codigoChofer", codigoChofer, desde, hasta).Any())
                    return "chofer con otro despacho en ese horario";
                if (Superpuestos(codigoGrupo, codigoEmpresa, codigoDespacho, "codigoVehiculo", codigoVehiculo, desde, hasta).Any())
                    return "vehiculo con otro despacho en ese horario";
                return "ok";
            }
        }

        /// <summary>Marks the dispatch cut (state 3) and ends its half-trips now.</summary>
        public string CortarMediaVueltaDespacho(int codigoGrupo, int codigoEmpresa, int codigoDespacho)
        {
            DateTime ahora = DateTime.Now;
            lock (datos)
            {
                DataRow despacho = Filas("despachos", codigoGrupo).FirstOrDefault(d => (int)d["codigoDespacho"] == codigoDespacho && (int)d["codigoEmpresa"] == codigoEmpresa);
                if (despacho == null)
                    return codigoDespacho + "|error";
                despacho["codigoEstadoDespacho"] = 3;
                foreach (DataRow mv in MediasVueltas(codigoGrupo, codigoDespacho))
                {
                    if ((DateTime)mv["fechaHoraHasta"] > ahora)
                        mv["fechaHoraHasta"] = ahora;
                    if ((DateTime)mv["fechaHoraDesde"] > ahora)
                        mv["fechaHoraDesde"] = ahora;
                }
                datos.AcceptChanges();
                Guardar();
                return codigoDespacho + "|ok";
            }
        }

        /// <summary>Deletes the dispatch and its half-trips.</summary>
        public string EliminarMediaVueltaDespacho(int codigoGrupo, int codigoDespacho)
        {
            lock (datos)
            {
                DataRow despacho = Filas("despachos", codigoGrupo).FirstOrDefault(d => (int)d["codigoDespacho"] == codigoDespacho);
                if (despacho == null)
                    return codigoDespacho + "|error";
                foreach (DataRow mv in MediasVueltas(codigoGrupo, codigoDespacho).ToList())
                    mv.Delete();
                despacho.Delete();
                datos.AcceptChanges();
                Guardar();
                return codigoDespacho + "|ok";
            }
        }

        public DataSet RecuperarCitacionActivaYMediasVueltasPorChofer(int codigoGrupo, int codigoChofer)
        {
            lock (datos) return Citacion(codigoGrupo, Filas("citaciones", codigoGrupo).Where(c => (int)c["codigoChofer"] == codigoChofer && c["fechaHoraFin"] == DBNull.Value).Take(1));
        }

        public DataTable RecuperarCitacionPorChoferDelUltimoMes(int codigoGrupo, int codigoChofer)
        {
            DateTime desde = DateTime.Now.AddMonths(-1);
            lock (datos)
            {
                DataTable tabla = Tabla("citaciones codigoCitacion descripcion:s fechaHoraInicio:f fechaHoraFin:f");
                foreach (DataRow c in Filas("citaciones", codigoGrupo).Where(c => (int)c["codigoChofer"] == codigoChofer && (DateTime)c["fechaHoraInicio"] >= desde).OrderByDescending(c => (DateTime)c["fechaHoraInicio"]))
                {
                    string fin = c["fechaHoraFin"] == DBNull.Value ? "abierta" : ((DateTime)c["fechaHoraFin"]).ToString("dd/MM/yyyy HH:mm");
                    tabla.Rows.Add(c["codigoCitacion"], ((DateTime)c["fechaHoraInicio"]).ToString("dd/MM/yyyy HH:mm") + " a " + fin, c["fechaHoraInicio"], c["fechaHoraFin"]);
                }
                return tabla;
            }
        }

        public DataSet RecuperarCitacionPorCodigo(int codigoGrupo, int codigoCitacion)
        {
            lock (datos) return Citacion(codigoGrupo, Filas("citaciones", codigoGrupo).Where(c => (int)c["codigoCitacion"] == codigoCitacion));
        }

        public void ActualizarCitacion(int codigoGrupo, int codigoCitacion, DateTime fechaHoraFin)
        {
            lock (datos)
            {
                DataRow citacion = Fila("citaciones", codigoGrupo, "codigoCitacion", codigoCitacion);
                if (citacion == null)
                    return;
                citacion["fechaHoraFin"] = fechaHoraFin;
                datos.AcceptChanges();
                Guardar();
            }
        }

        /// <summary>Appends the line to logs/&lt;nombreArchivo&gt; beside the data file; never throws.</summary>
        public void EscribirLogDespacho(int codigoGrupo, string nombreArchivo, string linea)
        {
            try
            {
                string carpeta = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(rutaDatos)), "logs");
                Directory.CreateDirectory(carpeta);
                lock (datos)
                    File.AppendAllText(Path.Combine(carpeta, Path.GetFileName(nombreArchivo)), linea + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }
}
