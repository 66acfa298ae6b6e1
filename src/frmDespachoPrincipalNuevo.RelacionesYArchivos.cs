/*
 * Keeps the dispatch form's local copy of each half-trip as an XML file under C:/local and
 * remembers the operator's last choices so later entries can be prefilled.
 * EscribirArchivoMediaVuelta writes one half-trip to a new file, reads it back through
 * procesarArchivo into a MediaVueltaDespacho and loads that object into the grid, and the file
 * helpers rename it between .xml, .ed and .error or delete it. Four dictionaries hold remembered
 * pairs: per-flag outbound and return durations, outbound flag to return flag, driver to service,
 * and vehicle to driver. Each cargar method upserts a pair from the current controls, and each
 * buscar method writes a stored value back into a combo. buscarDatosRelacionChoferServicio also
 * fills the citation date pickers from the selected driver's active citation when usaCitacion is
 * on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using BibliotecaDespacho;
using System.IO;
using System.Xml;
using System.Speech.Synthesis;
using System.Xml.Linq;

namespace Despacho
{
    public partial class frmDespachoPrincipalNuevo : Form
    {
        /// <summary>
        /// Writes one half-trip to its own XML file under C:\local, reads that file back and loads
        /// it into the grid. Returns 0 on success; an exception is passed on. On failure nombreArchivo
        /// is left as it was, and a file written before the failure stays on disk.
        /// </summary>
        private int EscribirArchivoMediaVuelta(int codigoMediaVuelta, int codigoChofer, int codigoVehiculo, 
            int codigoTipoDistribucionHoraria, int codigoDistribucionHorariaIda, int duracion, string estado, 
            DateTime fechaCreacion, DateTime llega, DateTime sale, string identificadorServicio, string identificadorVehiculo, 
            int codigoEmpresa, int codigoDistribucionHorariaRegreso, int codigoTipoDistribucionHorariaRegreso, 
            int duracionRegreso, DateTime llegaRegreso, DateTime saleRegreso, int codigoVista, string codigoGrupoEmpresa, 
            string abreviaturaBandera, string abreviaturaBanderaRegreso, int codigoServicio, 
            string tipoDistribucionHorariaIda, string tipoDistribucionHorariaRegreso, DateTime SectorComunIda, DateTime SectorComunRegreso,
            int codigoBandera, int codigoBanderaRegreso, DateTime fechaHoraPuntoDePasoComunRegreso, string identificadorChofer, string descripcionLinea, string descripcionHorario, string descripcionTipoDistribucionHorariaIda, string descripcionTipoDistribucionHorariaRegreso, string colorBandera, string descripcionBandera, string descripcionBanderaRegreso, int ordenBandera, int ordenBanderaRegreso, DateTime fechaHoraSectorComun, DateTime fechaHoraInicioCitacion)
        {

            // The new name joins codigoVista and fechaCreacion down to the second, so codigoVista
            // 7 gives C:/local/vista7- followed by the 14-digit stamp and .xml. Two saves for the
            // same view within one second share that name, and the later one replaces the earlier.
            try
            {
                /*Creo un archivo xml para todas las medias vueltas*/
                string filefullpath = "C:/local/vista" + codigoVista.ToString() + "-" + fechaCreacion.ToString("yyyyMMddHHmmss") + ".xml";
                // These two paths point to the previous file of a half-trip being saved again, in
                // its .xml form and in the .ed form that cambiarExtensionArchivo gives it.
                string filefullpath2 = "C:/local/" + nombreArchivo + ".xml";
                string filefullpath3 = "C:/local/" + nombreArchivo + ".ed";
                // An empty nombreArchivo means a new half-trip, so nothing is removed. Otherwise
                // both extensions are deleted because the old file may sit in either one. The
                // delete runs before the new file is written, so a failure while writing leaves no
                // copy under the old name.
                if (nombreArchivo != "")
                {
                    //Eliminamos el archivo.
                    if (File.Exists(filefullpath2))
                    {
                        // File.Delete is only reached after File.Exists, so a name with no file on
                        // disk is skipped quietly rather than handled as an error.
                        File.Delete(filefullpath2);
                    }
                    //Eliminamos el archivo
                    if (File.Exists(filefullpath3))
                    {
                        File.Delete(filefullpath3);
                    }
                }
                /*Escribo en el archivo*/
                //creates or overwrites the filefullpath file with encoding iso-8859-1 
                using (XmlTextWriter w = new XmlTextWriter(filefullpath, Encoding.GetEncoding("iso-8859-1")))
                {

                    // Indentation adds whitespace nodes between elements. The reader in
                    // procesarArchivo passes over them because their local name matches none of
                    // its cases.
                    w.Formatting = Formatting.Indented;
                    //writes the start of the document
                    w.WriteStartDocument();
                    //writes the start of the root element
                    w.WriteStartElement("MediasVueltas");

                    #region "Guardado de datos de una media vuelta"

                    /*cargamos el server id*/
                    if (codigoMediaVuelta != 0)
                    {
                        // Written only for a non-zero code: the dispatch being edited, which
                        // the send then updates instead of adding another.
                        w.WriteStartElement(null, "IDServer", null);
                        // procesarArchivo parses this value with int.Parse and no empty check. The
                        // non-zero guard above means the element, when present, always holds
                        // digits.
                        w.WriteString(codigoMediaVuelta.ToString());
                        w.WriteEndElement();
                    }

                    /*cargamos el código servicio*/
                    w.WriteStartElement(null, "CodigoServicio", null);
                    w.WriteString(codigoServicio.ToString());
                    w.WriteEndElement();

                    /*cargamos el código de la bandera*/
                    w.WriteStartElement(null, "CodigoBandera", null);
                    w.WriteString(codigoBandera.ToString());
                    w.WriteEndElement();

                    /*cargamos la duración de la media vuelta*/
                    w.WriteStartElement(null, "Duracion", null);
                    w.WriteString(duracion.ToString());
                    w.WriteEndElement();

                    /*cargamos la hora de salida de la media vuelta*/
                    w.WriteStartElement(null, "SalidaIda", null);
                    // Every full timestamp in this file uses this pattern. The '/' stands for the
                    // culture's date separator, and procesarArchivo reads the text back with
                    // DateTime.Parse in the current culture, so that culture has to read day
                    // before month for the values to round-trip.
                    w.WriteString(sale.ToString("dd/MM/yyyy HH:mm:ss"));
                    w.WriteEndElement();

                    /*cargamos la hora de llegada de la media vuelta*/
                    w.WriteStartElement(null, "LlegadaIda", null);
                    w.WriteString(llega.ToString("dd/MM/yyyy HH:mm:ss"));
                    w.WriteEndElement();

                    /*cargamos el código del coche*/
                    w.WriteStartElement(null, "CodigoVehiculo", null);
                    w.WriteString(codigoVehiculo.ToString());
                    w.WriteEndElement();

                    /*cargamos el identificador del coche*/
                    w.WriteStartElement(null, "IdentificadorVehiculo", null);
                    w.WriteString(identificadorVehiculo.ToString());
                    w.WriteEndElement();

                    /*cargamos el código del chofer*/
                    w.WriteStartElement(null, "CodigoChofer", null);
                    w.WriteString(codigoChofer.ToString());
                    w.WriteEndElement();

                    /*cargamos la fecha de creación*/
                    w.WriteStartElement(null, "FechaCreacion", null);
                    w.WriteString(fechaCreacion.ToString("dd/MM/yyyy HH:mm:ss"));
                    w.WriteEndElement();

                    /*cargamos el código de linea*/
                    w.WriteStartElement(null, "CodigoLinea", null);
                    // codigoLinea and codigoHorario are taken from the form's own fields, not from
                    // the arguments. They reflect whatever line and schedule the form holds at the
                    // moment of the call.
                    w.WriteString(codigoLinea.ToString());
                    w.WriteEndElement();

                    /*cargamos el código del horario*/
                    w.WriteStartElement(null, "CodigoHorario", null);
                    w.WriteString(codigoHorario.ToString());
                    w.WriteEndElement();

                    /*cargamos el código del tipo distribución horaria*/
                    w.WriteStartElement(null, "CodigoTipoDistribucionHoraria", null);
                    w.WriteString(codigoTipoDistribucionHoraria.ToString());
                    w.WriteEndElement();

                    /*cargamos el código de la distribución horaria*/
                    w.WriteStartElement(null, "CodigoDistribucionHorariaIda", null);
                    w.WriteString(codigoDistribucionHorariaIda.ToString());
                    w.WriteEndElement();

                    /*cargamos el código de la vista*/
                    w.WriteStartElement(null, "CodigoVista", null);
                    w.WriteString(codigoVista.ToString());
                    w.WriteEndElement();

                    /*cargamos el sector comun*/
                    w.WriteStartElement(null, "SectorComun", null);
                    // Only hour and minute are kept here. DateTime.Parse on text such as 14:30
                    // gives the current day at 14:30, so the calendar date of the common sector
                    // comes only from FechaHoraSectorComun.
                    w.WriteString(SectorComunIda.ToString("HH:mm"));
                    w.WriteEndElement();

                    /*cargamos el estado a la media vuelta*/
                    w.WriteStartElement(null, "Estado", null);
                    // The estado argument does not reach the file. Every file written here starts
                    // in Pendiente, whatever the caller passed.
                    w.WriteString("Pendiente");
                    w.WriteEndElement();

                    /* guardamos la abreviatura de la bandera */
                    w.WriteStartElement(null, "AbreviaturaBandera", null);
                    w.WriteString(abreviaturaBandera);
                    w.WriteEndElement();

                    /* guardamos el identificador del chofer */
                    w.WriteStartElement(null, "IdentificadorChofer", null);
                    w.WriteString(identificadorChofer);
                    w.WriteEndElement();



                    /* guardamos la descripción de la línea */
                    w.WriteStartElement(null, "DescripcionLinea", null);
                    w.WriteString(descripcionLinea);
                    w.WriteEndElement();

                    /* guardamos la descripción del horario */
                    w.WriteStartElement(null, "DescripcionHorario", null);
                    w.WriteString(descripcionHorario);
                    w.WriteEndElement();

                    /* guardamos la descripción del tipo de distribución horaria de ida */
                    w.WriteStartElement(null, "DescripcionTipoDistribucionHorariaIda", null);
                    w.WriteString(descripcionTipoDistribucionHorariaIda);
                    w.WriteEndElement();

                    /* guardamos el identificador del servicio */
                    w.WriteStartElement(null, "IdentificadorServicio", null);
                    w.WriteString(identificadorServicio);
                    w.WriteEndElement();

                    /* guardamos si se esta editando o no
                     * La primera vez que se carga en la grilla se pone en false.
                     */
                    w.WriteStartElement(null, "EnEdicion", null);
                    w.WriteString("False");
                    w.WriteEndElement();

                    /* guardamos el color de la bandera */
                    w.WriteStartElement(null, "ColorBandera", null);
                    w.WriteString(colorBandera);
                    w.WriteEndElement();

                    /* guardamos la descripcion de la bandera */
                    w.WriteStartElement(null, "DescripcionBandera", null);
                    w.WriteString(descripcionBandera);
                    w.WriteEndElement();

                    /* guardamos el orden de la bandera */
                    w.WriteStartElement(null, "OrdenBandera", null);
                    // Written with no empty fallback. The reader leaves OrdenBandera untouched
                    // when the text is empty, unlike the code fields, which it turns into -1.
                    w.WriteString(ordenBandera.ToString());
                    w.WriteEndElement();

                    /* seteamos que la localidad no está despachada */
                    w.WriteStartElement(null, "codigoMediaVueltaADespacharIda", null);
                    w.WriteString("0000");
                    w.WriteEndElement();

                    /* guardamos la fecha y hora de el sector comun */
                    w.WriteStartElement(null, "FechaHoraSectorComun", null);
                    w.WriteString(fechaHoraSectorComun.ToString("dd/MM/yyyy HH:mm:ss"));
                    w.WriteEndElement();

                    // "-1" is also the value procesarArchivo stores when an abbreviation element
                    // is empty, so both forms mean no return leg. In that case none of the Regreso
                    // elements are written, and the reader leaves every return field of the object
                    // as MediaVueltaDespacho starts it.
                    if (abreviaturaBanderaRegreso != "" && abreviaturaBanderaRegreso != "-1")
                    {
                        /*guardamos el código de la bandera de regreso*/
                        w.WriteStartElement(null, "CodigoBanderaRegreso", null);
                        w.WriteString(codigoBanderaRegreso.ToString());
                        w.WriteEndElement();

                        /*cargamos la duración del Regreso*/
                        w.WriteStartElement(null, "DuracionRegreso", null);
                        w.WriteString(duracionRegreso.ToString());
                        w.WriteEndElement();

                        /*cargamos la salida del Regreso*/
                        w.WriteStartElement(null, "SalidaRegreso", null);
                        w.WriteString(saleRegreso.ToString("dd/MM/yyyy HH:mm:ss"));
                        w.WriteEndElement();

                        /*cargamos la llegada del Regreso*/
                        w.WriteStartElement(null, "LlegadaRegreso", null);
                        w.WriteString(llegaRegreso.ToString("dd/MM/yyyy HH:mm:ss"));
                        w.WriteEndElement();

                        /*guardamos la llegada del regreso de 2 formas para poder internamente trabajar con las dos formas.*/
                        w.WriteStartElement(null, "LlegadaRegreso", null);
                        // procesarArchivo has one case for LlegadaRegreso, so it meets this
                        // element twice and assigns the same parsed value to LlegadaRetorno both
                        // times.
                        w.WriteString(llegaRegreso.ToString("dd/MM/yyyy HH:mm:ss"));
                        w.WriteEndElement();

                        /*cargamos el código del tipo distribucion horaria del regreso.*/
                        w.WriteStartElement(null, "CodigoTipoDistribucionHorariaRegreso", null);
                        w.WriteString(codigoTipoDistribucionHorariaRegreso.ToString());
                        w.WriteEndElement();

                        /*cargamos el codgio de la distribucion horaria del regreso.*/
                        w.WriteStartElement(null, "CodigoDistribucionHorariaRegreso", null);
                        w.WriteString(codigoDistribucionHorariaRegreso.ToString());
                        w.WriteEndElement();

                        /*cargamos el sector comun del regreso.*/
                        w.WriteStartElement(null, "SectorComunRegreso", null);
                        w.WriteString(SectorComunRegreso.ToString("HH:mm"));
                        w.WriteEndElement();

                        /* guardamos la abreviatura de la bandera de regreso */
                        w.WriteStartElement(null, "AbreviaturaBanderaRegreso", null);
                        w.WriteString(abreviaturaBanderaRegreso);
                        w.WriteEndElement();

                        /* guardamos la descripción del tipo de distribución horaria de vuelta */
                        w.WriteStartElement(null, "DescripcionTipoDistribucionHorariaRegreso", null);
                        w.WriteString(descripcionTipoDistribucionHorariaRegreso);
                        w.WriteEndElement();

                        /* guardamos la descripcion de la bandera */
                        w.WriteStartElement(null, "DescripcionBanderaRegreso", null);
                        w.WriteString(descripcionBanderaRegreso);
                        w.WriteEndElement();

                        /* guardamos el orden de la bandera de regreso*/
                        w.WriteStartElement(null, "OrdenBanderaRegreso", null);
                        w.WriteString(ordenBanderaRegreso.ToString());
                        w.WriteEndElement();
                    }
                    // The element exists only when citations are in use. procesarArchivo sets
                    // FechaHoraInicioCitacion to DateTime.MinValue before reading, so a file
                    // without the element yields MinValue.
                    if (usaCitacion)
                    {
                        //Cargamos en el xml la fecha y hora de inicio de citación
                        w.WriteStartElement(null, "FechaHoraInicioCitacion", null);
                        // Unlike the other timestamps, this one uses the culture's default
                        // DateTime text. Reading it back with DateTime.Parse works only under a
                        // culture that accepts that format.
                        w.WriteString(fechaHoraInicioCitacion.ToString());
                        w.WriteEndElement();
                    }


                    #endregion

                    /*Finalizamos el xml.*/
                    // ends the doc.
                    w.WriteEndElement();
                    w.WriteEndDocument();
                    // The writer has to release the file before procesarArchivo opens it below for
                    // reading. If the file were still held open at that point, the read would
                    // fail.
                    w.Close();

                }
                /*Mostramos el xml en la grilla*/
                MediaVueltaDespacho m = procesarArchivo(filefullpath);
                CargarGrillaConDespachoLocal(m, 0);
                // Clearing the name only after the grid has loaded ends the edit, so the next save
                // deletes nothing. If anything above throws, the name is kept and the next save
                // still removes the old file.
                nombreArchivo = "";
                return 0;
            }
            catch (Exception)
            {
                // Covers IO, XML and parse failures from procesarArchivo as well as grid loading;
                // passed on, so the caller shows its error instead of going on as if saved.
                throw;
            }
        }

        /// <summary>
        /// Stores the outbound duration typed for the selected flag, keyed by the flag code. For
        /// example, flag 5 with 40 in txtDuracion stores 5→40, and a later save with 45 replaces it
        /// with 5→45. A null selection or non-numeric text throws, and the empty catch swallows it.
        /// </summary>
        private void CargarUltimaDuracionBanderaIda()
        {
            try
            {
                // The flag code is read again for every call instead of once, but each read
                // returns the same value because the combo does not change in between.
                if (!ultimaDuracionBanderaIda.ContainsKey(int.Parse(cboBanderaPorVista.SelectedValue.ToString())))
                    ultimaDuracionBanderaIda.Add(int.Parse(cboBanderaPorVista.SelectedValue.ToString()), int.Parse(txtDuracion.Text.ToString()));
                else
                {
                    // Remove followed by Add gives the same result as assigning through the
                    // indexer: one entry per flag holding the latest duration.
                    ultimaDuracionBanderaIda.Remove(int.Parse(cboBanderaPorVista.SelectedValue.ToString()));
                    ultimaDuracionBanderaIda.Add(int.Parse(cboBanderaPorVista.SelectedValue.ToString()), int.Parse(txtDuracion.Text.ToString()));
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Mirrors CargarUltimaDuracionBanderaIda for the return leg. The key is the code in
        /// cboBanderaPorVistaRegreso and the value is the number in txtDurRegreso, with the same
        /// upsert and the same silent catch.
        /// </summary>
        private void CargarUltimaDuracionBanderaRegreso()
        {
            try
            {
                if (!ultimaDuracionBanderaRegreso.ContainsKey(int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString())))
                    ultimaDuracionBanderaRegreso.Add(int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString()), int.Parse(txtDurRegreso.Text.ToString()));
                else
                {
                    ultimaDuracionBanderaRegreso.Remove(int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString()));
                    ultimaDuracionBanderaRegreso.Add(int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString()), int.Parse(txtDurRegreso.Text.ToString()));
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Remembers which return flag was chosen for an outbound flag, keyed by the visible text
        /// of both combos, not their codes. For example, outbound text A stored with return text B
        /// is read back by buscarDatosRelacionBanderas.
        /// </summary>
        private void cargarDatosRelacionBanderas()
        {
            try
            {
                // Text keys are compared exactly, so two flags shown with the same text share one
                // entry. An empty outbound text is stored like any other key.
                if (!relacionBanderaIdaVuelta.ContainsKey(cboBanderaPorVista.Text))
                    relacionBanderaIdaVuelta.Add(cboBanderaPorVista.Text, cboBanderaPorVistaRegreso.Text);
                else
                {
                    relacionBanderaIdaVuelta.Remove(cboBanderaPorVista.Text);
                    relacionBanderaIdaVuelta.Add(cboBanderaPorVista.Text, cboBanderaPorVistaRegreso.Text);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Prefills the return flag from the pair last stored for the visible outbound flag text.
        /// When no pair exists, the return combo keeps its current text.
        /// </summary>
        private void buscarDatosRelacionBanderas()
        {
            // The initial value is never shown. TryGetValue overwrites it, and it is used only
            // when the lookup succeeds.
            string bandera = "";
            //si la bandera está en la lista, la seteamos en el combo, si no la dejamos como está y el usuario la setea
            if (relacionBanderaIdaVuelta.TryGetValue(cboBanderaPorVista.Text, out bandera))
            {
                // Assigning Text puts the stored string into the combo. The remembered text has to
                // still match an entry for the combo to show that flag.
                cboBanderaPorVistaRegreso.Text = bandera;
            }
        }

        /// <summary>
        /// Remembers the service text last chosen for a driver, keyed by the driver's numeric code.
        /// A null or non-numeric SelectedValue makes int.Parse throw, and the empty catch leaves
        /// the dictionary unchanged.
        /// </summary>
        private void cargarDatosRelacionChoferServicio()
        {
            try
            {
                if (!relacionChoferServicio.ContainsKey(int.Parse(cboChofer.SelectedValue.ToString())))
                    relacionChoferServicio.Add(int.Parse(cboChofer.SelectedValue.ToString()), cboServicios.Text);
                else
                {
                    relacionChoferServicio.Remove(int.Parse(cboChofer.SelectedValue.ToString()));
                    relacionChoferServicio.Add(int.Parse(cboChofer.SelectedValue.ToString()), cboServicios.Text);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Restores the remembered service for the selected driver. When citations are on, it also
        /// loads that driver's active citation into the start and end pickers.
        /// </summary>
        private void buscarDatosRelacionChoferServicio()
        {
            string servicio = "";
            // The lookup is skipped while nothing is stored. The driver code is parsed with
            // TryParse, so an empty combo leaves the service combo unchanged instead of throwing.
            if (relacionChoferServicio.Count > 0)
            {
                int codigoChoferSeleccionado;
                if (int.TryParse((cboChofer.SelectedValue == null ? "" : cboChofer.SelectedValue.ToString()), out codigoChoferSeleccionado) && relacionChoferServicio.TryGetValue(codigoChoferSeleccionado, out servicio))
                {
                    cboServicios.Text = servicio;
                }
            }

            int temp;
            // The citation pickers are refreshed only for a driver with a numeric code. With no
            // valid selection they keep their previous values.
            if (int.TryParse((cboChofer.SelectedValue == null ? "" : cboChofer.SelectedValue.ToString()), out temp))
            {
                if (usaCitacion)
                {
                    try
                    {
                        // One call returns a DataSet. Its table tablaCitacionActiva holds the
                        // active citation and its table tablaMediasVueltas holds that citation's
                        // half-trips.
                        System.Data.DataSet dtsCitacionYMediasVueltas = ctrlDespachoDinamicoGIT.RecuperarCitacionActivaYMediasVueltasPorChofer(Convert.ToInt32(codigoGrupo), Convert.ToInt32(cboChofer.SelectedValue.ToString()));
                        System.Data.DataTable dtsCitacion = dtsCitacionYMediasVueltas.Tables["tablaCitacionActiva"];
                        // Any row counts as an active citation, and only the first row is used.
                        if (dtsCitacion.Rows.Count > 0)
                        {
                            //Tiene una citación con mediasVueltas
                            dtpInicioCitacion.Enabled = false;
                            dtpInicioCitacion.Value = Convert.ToDateTime(dtsCitacion.Rows[0]["fechaHoraInicio"]);

                            System.Data.DataTable dtsMediasVueltas = dtsCitacionYMediasVueltas.Tables["tablaMediasVueltas"];


                            // The end picker gets the latest arrival among the citation's
                            // half-trips. For example, arrivals at 10:15 and 11:40 give 11:40.
                            // With no half-trips, Max on an empty sequence throws, and the catch
                            // below resets the pickers.
                            DateTime llegadaMaxima = dtsMediasVueltas.AsEnumerable().Max(x => Convert.ToDateTime(x["fechaHoraLlegada"]));
                            dtpFinCitacion.Value = llegadaMaxima;
                        }
                        else
                        {
                            //No tiene citación o no tiene mediasVueltas    
                            dtpInicioCitacion.Enabled = true;
                            // Without a citation, both pickers start at the current time and the
                            // start can be edited.
                            dtpInicioCitacion.Value = DateTime.Now;
                            dtpFinCitacion.Value = DateTime.Now;
                        }
                    }
                    catch (Exception)
                    {
                        //No tiene citación o ninguna media vuelta
                        dtpInicioCitacion.Enabled = true;
                        // Reached by a failed query, a missing table or a citation with no
                        // half-trips. All of these are treated like a driver without a citation.
                        dtpInicioCitacion.Value = DateTime.Now;
                        dtpFinCitacion.Value = DateTime.Now;
                    }
                }

            }
        }

        /// <summary>
        /// Remembers the driver last paired with a vehicle, keyed by the text in txtIdentificador
        /// and storing the driver combo's visible text. An empty identifier is a valid key like any
        /// other.
        /// </summary>
        private void cargarDatosRelacionCocheChofer()
        {
            try
            {
                // ContainsKey then Remove and Add keeps one driver per vehicle identifier. The
                // latest pairing replaces the earlier one.
                if (!relacionCocheChofer.ContainsKey(txtIdentificador.Text))
                    relacionCocheChofer.Add(txtIdentificador.Text, cboChofer.Text);
                else
                {



                    relacionCocheChofer.Remove(txtIdentificador.Text);
                    relacionCocheChofer.Add(txtIdentificador.Text, cboChofer.Text);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Prefills the driver combo with the text remembered for the typed vehicle identifier.
        /// Without a match, the combo is left as it is.
        /// </summary>
        private void buscarDatosRelacionCocheChofer()
        {
            string chofer = "";
            if (relacionCocheChofer.TryGetValue(txtIdentificador.Text, out chofer))
            {
                cboChofer.Text = chofer;
            }
        }

        /// <summary>
        /// /Crear directorio
        /// </summary>
        private void ManejoDirectorio(string path, string nomArchivo)
        {
            // Creates the directory when it is missing. Directory.CreateDirectory also creates any
            // missing parent folders, and an existing directory is left alone. The nomArchivo
            // argument plays no part.
            try
            {
                if (!Directory.Exists(path))
                {
                    DirectoryInfo di = Directory.CreateDirectory(path);
                }
            }

            catch (Exception e)
            {
                // A failure is only written to the console, using the resource message as a format
                // string and the exception text as its argument. The caller carries on without
                // knowing the directory is missing.
                Console.WriteLine(Despacho.Resources.Resources.mensajeErrorDirectorio.ToString(), e.ToString());
            }
            finally { }
        }

        /// <summary>
        /// Rebuilds a MediaVueltaDespacho from one file in the format EscribirArchivoMediaVuelta
        /// writes. Each known element name sets one property, and elements without a case, such as
        /// the root and EnEdicion, are passed over. A bad number or date throws out of the method.
        /// </summary>
        private static MediaVueltaDespacho procesarArchivo(string path)
        {
            MediaVueltaDespacho mediaVueltaLocalDespachada = new MediaVueltaDespacho();

            // The encoding matches the one the writer uses. Reading as UTF-8 would garble accented
            // text written as iso-8859-1.
            StreamReader strmReader = new StreamReader(path, System.Text.Encoding.GetEncoding("iso-8859-1"));
            XmlTextReader xmlReader = new XmlTextReader(strmReader);
            // With no resolver, the reader does not fetch any external DTD or entity that a file
            // under C:/local might name.
            xmlReader.XmlResolver = null;

            // This preset is the only way the object tells "no citation element" apart from a real
            // date.
            mediaVueltaLocalDespachada.FechaHoraInicioCitacion = DateTime.MinValue;

            // Each pass advances one node and switches on its local name. For a matching element,
            // the case moves onto its content and ReadString takes the text, so the next pass
            // continues after that element.
            while (!xmlReader.EOF)
            {
                xmlReader.Read();
                string nodeName = xmlReader.LocalName;
                switch (nodeName)
                {
                    case "IDServer":
                        xmlReader.Read();
                        // No empty check here: an empty IDServer would make int.Parse throw. Files
                        // from EscribirArchivoMediaVuelta write this element only with a non-zero
                        // code.
                        mediaVueltaLocalDespachada.IDServer = int.Parse(xmlReader.ReadString().TrimEnd());
                        break;

                    case "CodigoServicio":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        // The same pattern repeats below: empty numeric codes become -1 and empty
                        // texts become "-1". Empty dates, and a few numbers such as the orders and
                        // distribution codes, keep the object's starting value.
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.CodigoServicio = int.Parse(nodeName.TrimEnd());
                        else
                            mediaVueltaLocalDespachada.CodigoServicio = -1;
                       break;

                    case "CodigoBandera":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.CodigoBandera = int.Parse(nodeName.TrimEnd());
                        else
                            mediaVueltaLocalDespachada.CodigoBandera = -1;
                        break;

                    case "Duracion":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.Duracion = int.Parse(nodeName.TrimEnd().ToString());
                        else
                            mediaVueltaLocalDespachada.Duracion = -1;
                        break;

                    case "SalidaIda":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        // DateTime.Parse uses the current culture. The dd/MM/yyyy text written by
                        // EscribirArchivoMediaVuelta reads correctly only where that culture puts
                        // day first.
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.SalidaIda = DateTime.Parse(nodeName.TrimEnd().ToString());
                        break;

                    case "LlegadaIda":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.LlegadaIda = DateTime.Parse(nodeName.TrimEnd().ToString());
                        break;

                    case "CodigoVehiculo":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.CodigoCoche = int.Parse(nodeName.TrimEnd());
                        else
                            mediaVueltaLocalDespachada.CodigoCoche = -1;
                        break;

                    case "IdentificadorVehiculo":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.IdentificadorCoche = nodeName.TrimEnd();
                        else
                            mediaVueltaLocalDespachada.IdentificadorCoche = "-1";
                        break;

                    case "CodigoChofer":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.codigoChofer = int.Parse(nodeName.TrimEnd());
                        else
                            mediaVueltaLocalDespachada.codigoChofer = -1;
                        break;

                    case "FechaCreacion":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.Fecha = DateTime.Parse(nodeName.TrimEnd());
                        break;

                    case "CodigoLinea":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.CodigoLinea = int.Parse(nodeName.TrimEnd());
                        else
                            mediaVueltaLocalDespachada.CodigoLinea = -1;
                        break;

                    case "CodigoHorario":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.CodigoHorario = int.Parse(nodeName.TrimEnd());
                        else
                            mediaVueltaLocalDespachada.CodigoHorario = -1;
                        break;
                    
                    
                    // This value is not trimmed before parsing. int.Parse still accepts the
                    // trailing spaces that TrimEnd removes elsewhere, because it allows
                    // surrounding white space.
                    case "CodigoDistribucionHorariaIda":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.CodigoDistribucionHorariaIda= int.Parse(nodeName.ToString());
                        break;

                    case "CodigoVista":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.CodigoVista = int.Parse(nodeName.TrimEnd().ToString());
                        else
                            mediaVueltaLocalDespachada.CodigoVista = -1;
                        break;

                    case "SectorComun":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.SectorComunIda = DateTime.Parse(nodeName.TrimEnd());
                        break;

                    case "CodigoBanderaRegreso":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.CodigoBanderaRegreso = int.Parse(nodeName.TrimEnd());
                        else
                            mediaVueltaLocalDespachada.CodigoBanderaRegreso = -1;
                        break;

                    case "DuracionRegreso":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.DuracionRetorno = int.Parse(nodeName.TrimEnd().ToString());
                        else
                            mediaVueltaLocalDespachada.DuracionRetorno = -1;
                        break;

                    case "SalidaRegreso":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.SalidaRetorno = DateTime.Parse(nodeName.TrimEnd().ToString());
                        break;

                    // Files with a return leg hold this element twice, and the second read assigns
                    // the same value again.
                    case "LlegadaRegreso":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.LlegadaRetorno = DateTime.Parse(nodeName.TrimEnd().ToString());
                        break;

                    case "CodigoDistribucionHorariaRegreso":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.CodigoDistribucionHorariaRegreso = int.Parse(nodeName.ToString());
                        break;

                    case "SectorComunRegreso":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.SectorComunRegreso = DateTime.Parse(nodeName.TrimEnd());
                        break;

                    case "AbreviaturaBandera":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.AbreviaturaBandera = nodeName.TrimEnd();
                        else
                            mediaVueltaLocalDespachada.AbreviaturaBandera = "-1";
                        break;
                    case "AbreviaturaBanderaRegreso":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.AbreviaturaBanderaRetorno = nodeName.TrimEnd();
                        else
                            mediaVueltaLocalDespachada.AbreviaturaBanderaRetorno = "-1";
                        break;

                    case "IdentificadorChofer":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.IdentificadorChofer = nodeName.TrimEnd();
                        else
                            mediaVueltaLocalDespachada.IdentificadorChofer = "-1";
                        break;

                    case "DescripcionLinea":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.DescripcionLinea = nodeName.TrimEnd();
                        else
                            mediaVueltaLocalDespachada.DescripcionLinea = "-1";
                        break;

                    case "DescripcionHorario":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.DescripcionHorario = nodeName.TrimEnd();
                        else
                            mediaVueltaLocalDespachada.DescripcionHorario = "-1";
                        break;

                    case "CodigoTipoDistribucionHoraria":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.CodigoTipoDistribucionHoraria = int.Parse(nodeName.TrimEnd().ToString());
                        else
                            mediaVueltaLocalDespachada.CodigoTipoDistribucionHoraria = -1;
                        break;

                    case "CodigoTipoDistribucionHorariaRegreso":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.CodigoTipoDistribucionHorariaRegreso = int.Parse(nodeName.TrimEnd().ToString());
                        else
                            mediaVueltaLocalDespachada.CodigoTipoDistribucionHorariaRegreso = -1;
                        break;

                    case "DescripcionTipoDistribucionHorariaIda":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.DescripcionTipoDistribucionHoraria = nodeName.TrimEnd().ToString();
                        break;

                    case "DescripcionTipoDistribucionHorariaRegreso":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.DescripcionTipoDistribucionHorariaRetorno = nodeName.TrimEnd().ToString();
                        break;

                    case "Estado":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.Estado = nodeName.ToString();
                        break;


                    // EscribirArchivoMediaVuelta never writes this element, so for its files
                    // CodigoVistaRetorno keeps the object's starting value. The case applies only
                    // to files that contain it.
                    case "CodigoVistaRetorno":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.CodigoVistaRetorno = int.Parse(nodeName.TrimEnd().ToString());
                        else
                            mediaVueltaLocalDespachada.CodigoVistaRetorno = -1;
                        break;

                    case "IdentificadorServicio":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.IdentificadorServicio = nodeName.TrimEnd().ToString();
                        break;

                    case "ColorBandera":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.ColorBandera = nodeName.TrimEnd().ToString();
                        break;

                    case "DescripcionBandera":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.DescripcionBandera = nodeName.TrimEnd().ToString();
                        break;

                    case "DescripcionBanderaRegreso":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.DescripcionBanderaRegreso = nodeName.TrimEnd().ToString();
                        break;

                    case "OrdenBandera":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.OrdenBandera = int.Parse(nodeName.TrimEnd().ToString());
                        break;

                    case "OrdenBanderaRegreso":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.OrdenBanderaRegreso = int.Parse(nodeName.TrimEnd().ToString());
                        break;

                    case "FechaHoraSectorComun":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                            mediaVueltaLocalDespachada.FechaHoraSectorComun = DateTime.Parse(nodeName.TrimEnd().ToString());
                        break;

                    case "FechaHoraInicioCitacion":
                        xmlReader.Read();
                        nodeName = xmlReader.ReadString();
                        if (nodeName != "")
                        {
                            // Replaces the MinValue preset only when the element has text.
                            mediaVueltaLocalDespachada.FechaHoraInicioCitacion = DateTime.Parse(nodeName.TrimEnd().ToString());
                            
                        }

                        break;
                }
            }

            // Both readers are closed only after a complete pass. An exception thrown inside the
            // loop leaves this point unreached.
            strmReader.Close();
            xmlReader.Close();

            return mediaVueltaLocalDespachada;
        }

        /// <summary>
        /// Deletes the .xml form of a file in C:/local. A missing file is not an error for
        /// File.Delete, and any other failure reaches the caller because the finally has no catch.
        /// </summary>
        private void eliminarArchivo(string nombreDelArchivo)
        {
            string filefullpath = "";
            try {
                filefullpath = "C:/local/" + nombreDelArchivo;
                System.IO.File.Delete(filefullpath + ".xml");
            }
            finally { }       
        }

        private void cambiarExtensionArchivo(string nombreDelArchivo, bool isXml)
        {
            try
            {
                if(isXml)
                {
                    // true turns name.xml into name.ed and false turns it back. File.Move throws
                    // when the source is missing or the target already exists, and the empty catch
                    // hides that, so the file keeps its old extension.
                    System.IO.File.Move(@"C:/local/" + nombreDelArchivo + ".xml", @"C:/local/" + nombreDelArchivo + ".ed");
                }
                else
                {
                    System.IO.File.Move(@"C:/local/" + nombreDelArchivo + ".ed", @"C:/local/" + nombreDelArchivo + ".xml");
                }
            }
            catch (Exception) {}


            
        }

        /// <summary>
        /// Renames a file in place to the .error extension. For example, C:/local/vista7-x.xml
        /// becomes C:/local/vista7-x.error. File.Move fails if that name is already taken, and the
        /// empty catch leaves the file where it was.
        /// </summary>
        private void moverArchivoError(string file)
        {
            try
            {
                // GetFileNameWithoutExtension drops only the last extension. The directory comes
                // from the full path, so the file stays in its own folder.
                string filename = Path.GetFileNameWithoutExtension(file) + ".error";
                string actualpath = Path.GetDirectoryName(file);

                File.Move(file, actualpath + "/" + filename);

            }
            catch (Exception)
            {}
        }
    }
}
