/*
 * Handles option checkboxes, closing a driver's active citation and periodic polling for the main
 * dispatch form. The option handlers persist the CK flags through guardarDatosEnAppConfig and
 * reload the dgvMediasVueltasDespachadas grid. Two timers compare local file write times with
 * server data: one warns that the schedule was regenerated, and the other refreshes tablaVehiculos
 * and its local file. Two fetch methods POST an empty JSON body to an API built from the
 * urlApiEntidades setting and replace the shared listaCheckIn and listaNovedadesChoferes lists.
 * Each timer handler stops its timer before working and restarts it afterwards, so the next
 * interval counts from the end of the work.
 */
using System;
using System.Data;
using System.Linq;
using System.Media;
using System.Speech.Synthesis;
using System.Text;
using System.Windows.Forms;
using BibliotecaDespacho;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Data.SqlClient;
using Microsoft.Win32;
using System.Linq.Expressions;
using System.Net.NetworkInformation;

namespace Despacho
{
    public partial class frmDespachoPrincipalNuevo : Form
    {
        private void chkVerDiaCompleto_CheckedChanged(object sender, EventArgs e)
        {
            // The RowCount checks skip empty grids, which have no row 0 to scroll to. When both
            // grids have rows, the dispatched grid ends up with focus because it is focused last.
            if (dgvMediasVueltasADespachar.RowCount > 0)
            {
                dgvMediasVueltasADespachar.FirstDisplayedScrollingRowIndex = 0;
                dgvMediasVueltasADespachar.Focus();
            }
            if (dgvMediasVueltasDespachadas.RowCount > 0)
            {
                dgvMediasVueltasDespachadas.FirstDisplayedScrollingRowIndex = 0;
                dgvMediasVueltasDespachadas.Focus();
            }
            // Settings are saved before the reload, so they are kept even if
            // CargarGrillaMVDespachadas throws, since its exceptions are caught and dropped.
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKhoraProxima, CKsoloIdas);
            try
            {
                CargarGrillaMVDespachadas();
            }
            catch (Exception)
            {
            }
            
        }
        private void GroupBox3_Enter(object sender, EventArgs e)
        {

        }
        private void txtEspera_TextChanged(object sender, EventArgs e)
        {

        }
        private void checkSoloIdas_CheckedChanged(object sender, EventArgs e)
        {
            // CKsoloIdas mirrors the checkbox and is the last argument to guardarDatosEnAppConfig;
            // in this handler the grid reload runs before the save.
            if (checkSoloIdas.Checked)
            {
                CKsoloIdas = True;
            }
            else
            {
                CKsoloIdas = False;
            }
            try
            {
                CargarGrillaMVDespachadas();
            }
            catch (Exception)
            {                
            }
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKhoraProxima, CKsoloIdas);
        }
        private void btnFinalizarCitacion_Click(object sender, EventArgs e)
        {
            try
            {                
                // The selected driver and codigoGrupo select the citation and its trips; the
                // returned DataSet must contain the tables tablaCitacionActiva and
                // tablaMediasVueltas.
                int codigoChofer = Convert.ToInt32(cboChofer.SelectedValue);
                DataSet dst = ctrlDespachoDinamicoGIT.RecuperarCitacionActivaYMediasVueltasPorChofer(Convert.ToInt32(codigoGrupo), codigoChofer);
                DataTable tablaCitaciones = dst.Tables["tablaCitacionActiva"];
                if (tablaCitaciones.Rows.Count > 0)
                {                    
                    DataTable tablaMV = dst.Tables["tablaMediasVueltas"];
                    // With no trips, or only state-3 trips, Max gives null, which converts to
                    // DateTime.MinValue, so any end is accepted.
                    DateTime? fechaMayorMV = tablaMV.AsEnumerable()
                       .Where(d => Convert.ToInt32(d["codigoEstadoDespacho"]) != 3) //VALIDACION CITACIONES PASADAS FINALIZADAS
                       .Max(x => (DateTime?)Convert.ToDateTime(x["fechaHoraLlegada"]));

                    // The new end must be at or after the latest arrival among non-state-3 trips.
                    // For example, with a latest arrival of 17:45 an end of 17:40 shows the
                    // warning, while 17:45 or later proceeds.
                    if (dtpFinCitacion.Value >= Convert.ToDateTime(fechaMayorMV))
                    {
                        // Only the first row of the active citation table is closed.
                        int codigoCitacion = Convert.ToInt32(tablaCitaciones.Rows[0]["codigoCitacion"].ToString());
                        ctrlDespachoDinamicoGIT.ActualizarCitacion(Convert.ToInt32(codigoGrupo), codigoCitacion, dtpFinCitacion.Value);
                        MessageBox.Show("Citacion finalizada con exito", "Finalizada", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        dtpInicioCitacion.Enabled = true;
                        // After closing, both pickers move to one minute past the end when that
                        // end lies in the future (end 18:30, now 17:00 gives 18:31 for both);
                        // otherwise they move to the current time, ready for the next citation.
                        if (Convert.ToDateTime(dtpFinCitacion.Text) > DateTime.Now)
                        {
                            dtpInicioCitacion.Value = Convert.ToDateTime(dtpFinCitacion.Text).AddMinutes(1);
                            dtpFinCitacion.Value = Convert.ToDateTime(dtpFinCitacion.Text).AddMinutes(1);
                        }
                        else
                        {
                            dtpInicioCitacion.Value = DateTime.Now;
                            dtpFinCitacion.Value = DateTime.Now;
                        }
                    }
                    else
                    {
                        MessageBox.Show("la fecha de finalización de la citación debe ser mayor a la ultima media vuelta.", "Atención", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
                else
                {
                    MessageBox.Show("El chofer no tiene citacion por finalizar.", "Atención", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            catch (Exception)
            {
                // Any exception in the lookup, conversion or update shows this single message,
                // whatever step failed.
                MessageBox.Show("No se pudo actualizar la fecha de finalizacion de la citacion", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void cboChofer_TextUpdate(object sender, EventArgs e)
        {
            // Each text edit in the driver combo triggers buscarDatosRelacionChoferServicio.
            buscarDatosRelacionChoferServicio();
        }
        private void timerGeneracion_Tick(object sender, EventArgs e)
        {
            timerGeneracion.Stop();
            // The write time of the local schedule file acts as the local generation stamp. A
            // server generation newer than it (server 09:00, file 08:00) means the file is stale,
            // and the warning repeats on every tick because nothing here rewrites the file.
            DateTime fechaGeneracion = File.GetLastWriteTime(Archivo.RutaArchivoHorarios + "/" + Archivo.NombreArchivoHorarios);
            DateTime fechaUltimaGeneracion = ctrlDespachoDinamicoGIT.RecuperarFechaUltimaGeneracionVigente(Convert.ToInt32(codigoGrupo), codigoEmpresa);
            if (fechaUltimaGeneracion > fechaGeneracion)
            {
                MessageBox.Show("Se ha realizado una generacion de horario por lo que es necesario que cierre la aplicacion y la vuelva a abrir.", "CERRAR APLICACION", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            timerGeneracion.Start();
        }
        private void timerActualizarVehiculos_Tick(object sender, EventArgs e)
        {
            timerActualizarVehiculos.Stop();
            try
            {
                DateTime fechaArchivo = File.GetLastWriteTime(Archivo.RutaArchivoVehiculos + Archivo.NombreArchivoVehiculos);
                // Incidents for the company are counted against the vehicle file's write time, and
                // any count above zero triggers a fresh fetch.
                int cantIncidencias = ctrlDespachoDinamicoGIT.RecuperarCantidadDeIncidenciasPorEmpresa(Convert.ToInt32(codigoGrupo), codigoEmpresa, fechaArchivo);
                if (cantIncidencias > 0)
                {
                    try
                    {
                        // The server copy replaces tablaVehiculos and is written to the local
                        // file; if either step fails, the table is reloaded from that file
                        // instead.
                        tablaVehiculos = ctrlDespachoDinamicoGIT.RecuperarVehiculosActivosConEquiposAsignadosPorEmpresa(Convert.ToInt32(codigoGrupo), codigoEmpresa);
                        GestionDeArchivos.GenerarArchivoDesconectado(tablaVehiculos, Archivo.NombreArchivoVehiculos, Archivo.RutaArchivoVehiculos);
                    }
                    catch (Exception)
                    {
                        tablaVehiculos = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoVehiculos, Archivo.RutaArchivoVehiculos);
                    }
                }
            }
            catch (Exception)
            {

            }
            timerActualizarVehiculos.Start();
        }
        private void ActualizarListadoCheckIn()
        {
            try
            {
                // Nothing is fetched while codigoEntidadQGood is 0, so the list keeps its previous
                // contents.
                if (codigoEntidadQGood != 0)
                {
                    string uri = (System.Configuration.ConfigurationManager.AppSettings["urlApiEntidades"] ?? "https://api.entidades.example") + $"/api/GestionEntidad/RecuperarInstanciasConFiltro/CheckIn/{codigoEntidadQGood.ToString()}/false";
                    string response = "";
                    using (var client = new WebClient())
                    {
                        client.Encoding = Encoding.UTF8;
                        client.Headers[HttpRequestHeader.ContentType] = "application/json";
                        // UploadString sends a POST whose body is an empty JSON object; the
                        // response is read as a JSON array of CheckIn.
                        response = client.UploadString(uri, "{}");
                    }
                    DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(CheckIn[]));
                    // The UTF-16 bytes of the response string are handed to
                    // DataContractJsonSerializer, which detects that encoding itself.
                    var ms = new MemoryStream(Encoding.Unicode.GetBytes(response));
                    object obj = ser.ReadObject(ms);
                    CheckIn[] ob = obj as CheckIn[];
                    // The list is cleared before conversion. If the response is not a CheckIn
                    // array, ob is null and ToList throws, so the catch leaves listaCheckIn empty.
                    listaCheckIn.Clear();
                    listaCheckIn = ob.ToList();
                }
            }
            catch (Exception)
            {

            }
        }
        private void CargarNovedadesChoferes_Tick(object sender, EventArgs e)
        {
            // The timer is paused during the fetch, so a slow request delays the next tick instead
            // of overlapping it.
            CargarNovedadesChoferes.Stop();
            ActualizarListadoNovedadesChoferes();            
            CargarNovedadesChoferes.Start();
        }
        private void ActualizarListadoNovedadesChoferes()
        {
            try
            {
                if (codigoEntidadQGood != 0)
                {
                    string uri = (System.Configuration.ConfigurationManager.AppSettings["urlApiEntidades"] ?? "https://api.entidades.example") + $"/api/GestionEntidad/RecuperarInstanciasConFiltro/NovedadesDeChoferes/{codigoEntidadQGood.ToString()}/false";
                    string response = "";
                    using (var client = new WebClient())
                    {
                        client.Encoding = Encoding.UTF8;
                        client.Headers[HttpRequestHeader.ContentType] = "application/json";
                        response = client.UploadString(uri, "{}");
                    }
                    DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(NovedadChofer[]));
                    var ms = new MemoryStream(Encoding.Unicode.GetBytes(response));
                    object obj = ser.ReadObject(ms);
                    NovedadChofer[] ob = obj as NovedadChofer[];
                    listaNovedadesChoferes.Clear();
                    // Only novelties whose FechaYHoraHasta is later than now are kept; one ending
                    // at 10:00 is dropped on a tick at 10:05.
                    listaNovedadesChoferes = ob.Where(x=>Convert.ToDateTime(x.FechaYHoraHasta) > DateTime.Now).ToList();                    
                }
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is released only when disposing is true; base.Dispose runs in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
