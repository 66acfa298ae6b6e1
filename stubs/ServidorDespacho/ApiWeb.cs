// STAND-IN for the two outside web APIs the client calls, answering from the stand-in's data file:
//   GET  <base>/api/SMP/<codigoEmpresa>  -> {"codigoEntidadQgood":N}   (table empresas)
//   POST <base>/api/GestionEntidad/RecuperarInstanciasConFiltro/CheckIn|NovedadesDeChoferes/<entidad>/false
//        -> JSON array of the entity's rows (tables checkIns / novedadesChoferes), keys = the client's members.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace ServidorDespacho
{
    public class ApiWeb
    {
        private readonly string rutaDatos;
        private readonly HttpListener oyente = new HttpListener();

        public ApiWeb(string rutaDatos, string prefijo)
        {
            this.rutaDatos = rutaDatos;
            oyente.Prefixes.Add(prefijo);
            oyente.Start();
            new Thread(Atender) { IsBackground = true }.Start();
        }

        public void Detener()
        {
            oyente.Close();
        }

        private void Atender()
        {
            while (oyente.IsListening)
            {
                HttpListenerContext contexto;
                try { contexto = oyente.GetContext(); }
                catch (Exception) { return; }
                int estado = 200;
                string respuesta;
                try { respuesta = Responder(contexto.Request.HttpMethod, contexto.Request.Url.AbsolutePath.Trim('/').Split('/')); }
                catch (Exception ex) { estado = 500; respuesta = "{\"error\":\"" + Json(ex.Message) + "\"}"; }
                if (respuesta == null) { estado = 404; respuesta = "{}"; }
                byte[] bytes = Encoding.UTF8.GetBytes(respuesta);
                contexto.Response.StatusCode = estado;
                contexto.Response.ContentType = "application/json; charset=utf-8";
                contexto.Response.ContentLength64 = bytes.Length;
                contexto.Response.OutputStream.Write(bytes, 0, bytes.Length);
                contexto.Response.Close();
            }
        }

        private string Responder(string metodo, string[] p)
        {
            if (metodo == "GET" && p.Length == 3 && p[0] == "api" && p[1] == "SMP")
            {
                DataRow empresa = Filas("empresas", "codigoEmpresa", p[2]).FirstOrDefault();
                return empresa == null ? null : "{\"codigoEntidadQgood\":" + int.Parse(empresa["codigoEntidadQgood"].ToString()) + "}";
            }
            if (metodo == "POST" && p.Length == 6 && p[1] == "GestionEntidad" && p[2] == "RecuperarInstanciasConFiltro")
            {
                string tabla = p[3] == "CheckIn" ? "checkIns" : p[3] == "NovedadesDeChoferes" ? "novedadesChoferes" : null;
                if (tabla == null)
                    return null;
                var filas = Filas(tabla, "codigoEntidadQgood", p[4]);
                return "[" + string.Join(",", filas.Select(f => "{" + string.Join(",", f.Table.Columns.Cast<DataColumn>()
                    .Where(c => c.ColumnName != "codigoEntidadQgood" && c.ColumnName != "codigoGrupo")
                    .Select(c => "\"" + c.ColumnName + "\":\"" + Json(f[c].ToString()) + "\"")) + "}")) + "]";
            }
            return null;
        }

        /// <summary>
        /// Rows of a table of the data file (read as text) whose column equals valor. The file is read on
        /// each request, retried while the server is writing it.
        /// </summary>
        private DataRow[] Filas(string tabla, string columna, string valor)
        {
            for (int intento = 0; ; intento++)
            {
                try
                {
                    DataSet datos = new DataSet();
                    datos.ReadXml(rutaDatos);
                    if (!datos.Tables.Contains(tabla))
                        return new DataRow[0];
                    return datos.Tables[tabla].AsEnumerable().Where(f => f[columna].ToString() == valor).ToArray();
                }
                catch (IOException) when (intento < 5) { Thread.Sleep(100); }
                catch (System.Xml.XmlException) when (intento < 5) { Thread.Sleep(100); }
            }
        }

        private static string Json(string texto)
        {
            return texto.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }
}
