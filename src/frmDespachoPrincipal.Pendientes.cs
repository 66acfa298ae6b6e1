/*
 * Manages dispatch orders kept as XML files in C:/local, each describing one outbound leg and,
 * optionally, a return leg. procesarArchivo turns a file into a MediaVueltaDespacho.
 * CargarGrillaMVPorDespachar parses every .xml file that matches the current vista into the grid.
 * despacharEnServidorPendientes sends a file to the server through ctrlDespachoDinamicoGIT once
 * its departure enters the minutosDespacho window, then deletes or renames it. The extension
 * carries the file's state: .xml is pending and scanned, .ed is set aside by
 * cambiarExtensionArchivo, and .error marks a rejected send. Every delete is followed by a grid
 * reload, so the grid mirrors the folder.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Speech.Synthesis;
using Despacho.Resources;
using BibliotecaDespacho;

namespace Despacho
{
    public partial class frmDespachoPrincipal : Form
    {
        /// <summary>
        /// Parses the file at the full path in file, decides from the clock whether to send it, and
        /// uses nombreDelArchivo (a name without folder or extension) to delete it. It relies on
        /// the form fields minutosDespacho, codigoGrupo, codigoEmpresa and codigoMediaVuelta. Every
        /// exception is caught here and shown in a message box, so callers never see a failure.
        /// </summary>
        private void despacharEnServidorPendientes(string file, string nombreDelArchivo,int codigoMediaVueltaADespacharIda)
        {
            try
            {
                // A malformed number or date in the file makes Int32.Parse or DateTime.Parse throw
                // inside procesarArchivo, and the general catch at the end reports it.
                MediaVueltaDespacho mediaVueltaDespacho = procesarArchivo(file);
                string horaHasta = "";
                // Stays null when the file has no return leg; only the return-leg row and log
                // message use it.
                string horaHastaRegreso = null;

                DateTime fecha = new DateTime();

                if (mediaVueltaDespacho.Estado != "Eliminar")
                {
                    // Outbound arrival: for example, SalidaIda 10:00 with Duracion 30 gives 10:30,
                    // which is kept as text in horaHasta for the table and log.
                    fecha = mediaVueltaDespacho.SalidaIda.AddMinutes(mediaVueltaDespacho.Duracion);
                    horaHasta = fecha.ToString();
                    // CodigoBanderaRegreso is -1 when the element was empty and 0 when it was
                    // absent from the file, so both values mean a one-way trip. Otherwise fecha is
                    // overwritten with the return arrival, and the window below is then judged on
                    // the end of the whole trip.
                    if (mediaVueltaDespacho.CodigoBanderaRegreso != -1 && mediaVueltaDespacho.CodigoBanderaRegreso != 0)
                    {
                        //horaHastaRegreso es la hora en la que llega el servicio si el servicio tuviera retorno.
                        fecha = mediaVueltaDespacho.SalidaRetorno.AddMinutes(mediaVueltaDespacho.DuracionRetorno);
                        horaHastaRegreso = fecha.ToString();
                    }
                }


                // Sends when departure is sooner than now plus minutosDespacho and the trip has
                // not ended. With minutosDespacho "15", now 09:50, SalidaIda 10:00 and fecha
                // 11:05: 10:00 < 10:05 and 11:05 > 09:50, so the file is sent. At 09:40 it waits,
                // and it is checked again on a later call. A non-numeric minutosDespacho throws
                // into the general catch.
                if (mediaVueltaDespacho.SalidaIda < DateTime.Now.AddMinutes(Int32.Parse(minutosDespacho)) && fecha > DateTime.Now)
                {
                    string retorno = "";
                    int codigoUsuario = 0;
                    // Fixed values passed both to the server call and to the log line, so the two
                    // always agree.
                    int codigoOrigen = 3;

                    // Escribir en el log
                    string logName = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";

                    string mensajeLog = "";

                    // One row per leg, the outbound row at index 0 and the return row at index 1;
                    // the server receives both legs of a trip in this single table.
                    DataTable tabla = new DataTable();
                    tabla.Columns.Add("codigoMediaVueltaDespacho");
                    tabla.Columns.Add("codigoMediaVueltaPlantilla");
                    tabla.Columns.Add("fechaHoraDesde");
                    tabla.Columns.Add("codigoBanderaGenerada");
                    tabla.Columns.Add("codigoTipoDistribucionHorariaGenerada");
                    tabla.Columns.Add("duracion");
                    tabla.Columns.Add("fechaHoraHasta");
                    tabla.Columns.Add("orden");

                    tabla.Rows.Add();
                    // Zero in both code columns is what is sent for a dispatch built from a local
                    // file.
                    tabla.Rows[0]["codigoMediaVueltaDespacho"] = 0;
                    tabla.Rows[0]["codigoMediaVueltaPlantilla"] = 0; 
                    tabla.Rows[0]["fechaHoraDesde"] = mediaVueltaDespacho.SalidaIda;
                    tabla.Rows[0]["codigoBanderaGenerada"] = mediaVueltaDespacho.CodigoBandera;
                    tabla.Rows[0]["codigoTipoDistribucionHorariaGenerada"] = mediaVueltaDespacho.CodigoTipoDistribucionHoraria;
                    tabla.Rows[0]["duracion"] = mediaVueltaDespacho.Duracion;
                    // fechaHoraHasta receives the DateTime.ToString text, formatted with the
                    // current culture, not a DateTime value.
                    tabla.Rows[0]["fechaHoraHasta"] = horaHasta;
                    tabla.Rows[0]["orden"] = mediaVueltaDespacho.OrdenBandera;



                    if (mediaVueltaDespacho.CodigoBanderaRegreso != -1 && mediaVueltaDespacho.CodigoBanderaRegreso != 0)
                    {
                        tabla.Rows.Add();
                        tabla.Rows[1]["codigoMediaVueltaDespacho"] = 0;
                        tabla.Rows[1]["codigoMediaVueltaPlantilla"] = 0;
                        tabla.Rows[1]["fechaHoraDesde"] = mediaVueltaDespacho.SalidaRetorno;
                        tabla.Rows[1]["codigoBanderaGenerada"] = mediaVueltaDespacho.CodigoBanderaRegreso;
                        tabla.Rows[1]["codigoTipoDistribucionHorariaGenerada"] = mediaVueltaDespacho.CodigoTipoDistribucionHorariaRegreso;
                        tabla.Rows[1]["duracion"] = mediaVueltaDespacho.DuracionRetorno;
                        tabla.Rows[1]["fechaHoraHasta"] = horaHastaRegreso;
                        tabla.Rows[1]["orden"] = mediaVueltaDespacho.OrdenBanderaRegreso;

                        // The log line takes codigoMediaVuelta from the form field, while every
                        // other code comes from the parsed file.
                        mensajeLog = System.DateTime.Now.ToString("HH:mm:ss") + ", Se envió un despacho con retorno. " +
                                "Empresa: " + codigoEmpresa.ToString() +
                                ", Media Vuelta: " + codigoMediaVuelta.ToString() +
                                ", Horario: " + mediaVueltaDespacho.CodigoHorario.ToString() +
                                ", Servicio: " + mediaVueltaDespacho.CodigoServicio.ToString() +
                                ", Coche: " + mediaVueltaDespacho.CodigoCoche.ToString() +
                                ", Chofer: " + mediaVueltaDespacho.codigoChofer.ToString() +
                                ", Usuario: " + codigoUsuario.ToString() +
                                ", Origen: " + codigoOrigen.ToString() +
                                ", Vista: " + mediaVueltaDespacho.CodigoVista.ToString() +
                                ", Bandera ida: " + mediaVueltaDespacho.CodigoBandera.ToString() +
                                ", Tipo distribucion ida: " + mediaVueltaDespacho.CodigoTipoDistribucionHoraria.ToString() +
                                ", Sale ida: " + mediaVueltaDespacho.SalidaIda.ToString() +
                                ", Llega ida: " + mediaVueltaDespacho.LlegadaIda.ToString() +
                                ", Duracion ida: " + mediaVueltaDespacho.Duracion.ToString() +
                                ", Bandera vuelta: " + mediaVueltaDespacho.CodigoBanderaRegreso.ToString() +
                                ", Tipo distribucion vuelta: " + mediaVueltaDespacho.CodigoTipoDistribucionHorariaRegreso.ToString() +
                                ", Sale vuelta: " + mediaVueltaDespacho.SalidaRetorno.ToString() +
                                ", Llega vuelta: " + horaHastaRegreso +
                                ", Duracion vuelta: " + mediaVueltaDespacho.DuracionRetorno.ToString();

                        // Both legs go in one call and the reply string is kept for the check
                        // below.
                        retorno = ctrlDespachoDinamicoGIT.InsertarActualizarDespacho(Int32.Parse(codigoGrupo), codigoEmpresa, codigoMediaVuelta, mediaVueltaDespacho.CodigoHorario, mediaVueltaDespacho.CodigoServicio, mediaVueltaDespacho.CodigoCoche, mediaVueltaDespacho.codigoChofer, tabla, codigoUsuario, codigoOrigen, mediaVueltaDespacho.CodigoVista);
                    }
                    else
                    {
                        mensajeLog = System.DateTime.Now.ToString("HH:mm:ss") + ", Se envió un despacho sin retorno. " +
                                "Empresa: " + codigoEmpresa.ToString() +
                                ", Media Vuelta: " + codigoMediaVuelta.ToString() +
                                ", Horario: " + mediaVueltaDespacho.CodigoHorario.ToString() +
                                ", Servicio: " + mediaVueltaDespacho.CodigoServicio.ToString() +
                                ", Coche: " + mediaVueltaDespacho.CodigoCoche.ToString() +
                                ", Chofer: " + mediaVueltaDespacho.codigoChofer.ToString() +
                                ", Usuario: " + codigoUsuario.ToString() +
                                ", Origen: " + codigoOrigen.ToString() +
                                ", Vista: " + mediaVueltaDespacho.CodigoVista.ToString() +
                                ", Bandera ida: " + mediaVueltaDespacho.CodigoBandera.ToString() +
                                ", Tipo distribucion ida: " + mediaVueltaDespacho.CodigoTipoDistribucionHoraria.ToString() +
                                ", Sale ida: " + mediaVueltaDespacho.SalidaIda.ToString() +
                                ", Llega ida: " + horaHasta +
                                ", Duracion ida: " + mediaVueltaDespacho.Duracion.ToString();

                        // One-way trip: the table holds only the outbound row.
                        retorno = ctrlDespachoDinamicoGIT.InsertarActualizarDespacho(Int32.Parse(codigoGrupo), codigoEmpresa, codigoMediaVuelta, mediaVueltaDespacho.CodigoHorario, mediaVueltaDespacho.CodigoServicio, mediaVueltaDespacho.CodigoCoche, mediaVueltaDespacho.codigoChofer, tabla, codigoUsuario, codigoOrigen, mediaVueltaDespacho.CodigoVista);
                    }

                    // The log is written before the reply is examined, so rejected sends are
                    // recorded as well.
                    ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), logName, mensajeLog);


                    // The reply is split on '|' and its second field must be "ok". A reply with no
                    // '|' makes index 1 throw, and the general catch shows the application error
                    // without touching the file.
                    if (retorno.Split('|')[1] == "ok")
                    {
                        // Deleting first and then reloading keeps the sent trip out of the pending
                        // grid.
                        eliminarArchivo(nombreDelArchivo);
                        CargarGrillaMVPorDespachar();
                    }
                    else
                    {
                        // Renaming to .error takes the file out of the "*.xml" scan, so a rejected
                        // dispatch is not sent again on the next pass.
                        moverArchivoError(file);
                    }

                    // Set after every send attempt inside the window, whether the server accepted
                    // it or not.
                    hayDespachadasNuevas = true;

                }

                // Deletes files whose trip has already ended, and "Eliminar" files whose fecha is
                // still MinValue. A trip that arrived at 09:30, checked at 09:45, is removed
                // without being sent.
                if (fecha <= DateTime.Now)
                {
                    eliminarArchivo(nombreDelArchivo);
                    CargarGrillaMVPorDespachar();
                }
            }
            catch (System.Runtime.Remoting.RemotingTimeoutException)
            {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                // Each communication failure shows a message and then asks conexion3g to connect
                // again before the next attempt.
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Runtime.Remoting.ServerException)
            {
                MessageBox.Show(Resources.Resources.mensajeServidor.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Reflection.TargetInvocationException)
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Net.WebException)
            {
                MessageBox.Show(Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);

                conexion3g.conecta();
            }
            catch
            {
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
            }
            finally
            {

            }
        }


        /// <summary>
        /// Appends one trip to the table already bound to dgvMediasVueltasDespachadas, re-sorts it
        /// and recolours every grid row from its flag colour.
        /// </summary>
        private void cargarEnGrillaDespachadas(MediaVueltaDespacho mediaVueltaDespacho)
        {


            DataTable tabla = new DataTable();

            tabla.Columns.Add("servicio");
            tabla.Columns.Add("identificador");
            tabla.Columns.Add("chofer");
            tabla.Columns.Add("bandera");
            tabla.Columns.Add("horaSalida");
            tabla.Columns.Add("sectorComun");
            tabla.Columns.Add("llega");
            tabla.Columns.Add("duracion");
            tabla.Columns.Add("tipoDistribucionHoraria");
            tabla.Columns.Add("codigoRetorno");
            tabla.Columns.Add("codigoMediaVuelta");
            tabla.Columns.Add("codigoDistribucionHoraria");
            tabla.Columns.Add("colorBandera");
            tabla.Columns.Add("equipo");
            tabla.Columns.Add("colectivo");
            tabla.Columns.Add("Estado");
            tabla.Columns.Add("sectorComunRegreso");
            tabla.Columns.Add("FechaCreacion");

            // The row is added to the grid's own table, so at this point the grid's DataSource
            // must be a DataTable holding these column names.
            tabla = (DataTable)dgvMediasVueltasDespachadas.DataSource;
            // The new row is last, so every assignment below addresses index Count - 1.
            tabla.Rows.Add();
            tabla.Rows[tabla.Rows.Count - 1]["servicio"] = mediaVueltaDespacho.IdentificadorServicio;
            tabla.Rows[tabla.Rows.Count - 1]["identificador"] = mediaVueltaDespacho.IdentificadorCoche;
            tabla.Rows[tabla.Rows.Count - 1]["chofer"] = mediaVueltaDespacho.IdentificadorChofer;
            tabla.Rows[tabla.Rows.Count - 1]["bandera"] = mediaVueltaDespacho.AbreviaturaBandera.TrimEnd();
            tabla.Rows[tabla.Rows.Count - 1]["FechaCreacion"] = mediaVueltaDespacho.Fecha;
            // Times are shown as zero-padded hour and minute only, for example 9:05 becomes
            // "09:05"; the date part is dropped.
            tabla.Rows[tabla.Rows.Count - 1]["horaSalida"] = mediaVueltaDespacho.SalidaIda.Hour.ToString("00") + ":" + mediaVueltaDespacho.SalidaIda.Minute.ToString("00");
            tabla.Rows[tabla.Rows.Count - 1]["sectorComun"] = mediaVueltaDespacho.SectorComunIda.Hour.ToString("00") + ":" + mediaVueltaDespacho.SectorComunIda.Minute.ToString("00");
            tabla.Rows[tabla.Rows.Count - 1]["llega"] = mediaVueltaDespacho.LlegadaIda.Hour.ToString("00") + ":" + mediaVueltaDespacho.LlegadaIda.Minute.ToString("00");
            tabla.Rows[tabla.Rows.Count - 1]["duracion"] = mediaVueltaDespacho.Duracion;
            tabla.Rows[tabla.Rows.Count - 1]["tipoDistribucionHoraria"] = mediaVueltaDespacho.DescripcionTipoDistribucionHoraria;
            // These four columns get empty text for a row added this way.
            tabla.Rows[tabla.Rows.Count - 1]["codigoRetorno"] = "";
            tabla.Rows[tabla.Rows.Count - 1]["codigoMediaVuelta"] = "";
            tabla.Rows[tabla.Rows.Count - 1]["codigoDistribucionHoraria"] = mediaVueltaDespacho.CodigoDistribucionHorariaIda;
            tabla.Rows[tabla.Rows.Count - 1]["colorBandera"] = mediaVueltaDespacho.ColorBandera;
            tabla.Rows[tabla.Rows.Count - 1]["equipo"] = "";
            tabla.Rows[tabla.Rows.Count - 1]["colectivo"] = "";
            tabla.Rows[tabla.Rows.Count - 1]["Estado"] = mediaVueltaDespacho.Estado;
            // A LlegadaRetorno still at its default DateTime means no return leg was read from the
            // file, so the return column is left blank.
            if (mediaVueltaDespacho.LlegadaRetorno.ToString() != "01/01/0001 00:00:00")
            {
                // Return common-sector time in the same HH:mm form as the outbound columns.
                tabla.Rows[tabla.Rows.Count - 1]["sectorComunRegreso"] = mediaVueltaDespacho.SectorComunRegreso.Hour.ToString("00") + ":" + mediaVueltaDespacho.SectorComunRegreso.Minute.ToString("00");
            }
            else
            {
                tabla.Rows[tabla.Rows.Count - 1]["sectorComunRegreso"] = "";
            }

            // The sort column name matches sectorComun regardless of case. Zero-padded HH:mm text
            // sorts like the clock within a day, so "10:30" comes before "09:05" in descending
            // order.
            tabla.DefaultView.Sort = "SectorComun desc";

            // Binding to the sorted view keeps grid row i in step with view row i, which the
            // colour loop relies on.
            dgvMediasVueltasDespachadas.DataSource = tabla.DefaultView;

            for (int i = 0; i < tabla.DefaultView.Count; i++)
            {

                // colorBandera is six hexadecimal digits, red, green and blue in pairs: "FF8000"
                // gives 255, 128 and 0. A value shorter than six characters makes Substring throw.
                int red = Convert.ToInt32(tabla.DefaultView[i]["colorBandera"].ToString().Trim().Substring(0, 2), 16);
                int green = Convert.ToInt32(tabla.DefaultView[i]["colorBandera"].ToString().Trim().Substring(2, 2), 16);
                int blue = Convert.ToInt32(tabla.DefaultView[i]["colorBandera"].ToString().Trim().Substring(4, 2), 16);
                // Uses the same index i in the view and the grid, which holds only because the
                // grid is bound to this view.
                dgvMediasVueltasDespachadas.Rows[i].DefaultCellStyle.BackColor = Color.FromArgb(red, green, blue);
            }

        }
        

        /// <summary>
        /// Deletes the pending .xml file for a name given without folder or extension. File.Delete
        /// raises no error when the file is already gone.
        /// </summary>
        private void eliminarArchivo(string nombreDelArchivo)
        {
            string path = "";

            path = "C:/local/" + nombreDelArchivo;
            File.Delete(path + ".xml");
        }

        /// <summary>
        /// Same as eliminarArchivo, but for the copy renamed to .ed.
        /// </summary>
        private void eliminarArchivoEdicion(string nombreDelArchivo)
        {
            string path = "";
            path = "C:/local/" + nombreDelArchivo;
            File.Delete(path + ".ed");
        }

        /// <summary>
        /// Takes a full path and renames the file to .error in the same folder, which removes it
        /// from the pending scan.
        /// </summary>
        private void moverArchivoError(string file)
        {

            try
            {
                string name = Path.GetFileNameWithoutExtension(file) + ".error";
                string path = Path.GetDirectoryName(file);
                // File.Move throws if the source is missing or a .error file of that name already
                // exists. The catch swallows both cases, and in the second the .xml file stays
                // pending.
                File.Move(file, path + "/" + name);
            }
            catch (Exception e)
            {                 
                // ESTO SE HACE PORQUE SE TRATA DE MOVER UN ARCHIVO QUE NO EXISTE. Aseguramos que no se rompa al tratar de borrar el archivo ya borrado.
            }
        }

        /// <summary>
        /// Moves a file between the pending .xml state and the .ed state. isXml true hides the file
        /// from the scan in CargarGrillaMVPorDespachar, and false puts it back. A failed move is
        /// ignored.
        /// </summary>
        private void cambiarExtensionArchivo(string nombreDelArchivo, bool isXml)
        {
            try
            {
                string path = "";

                path = "C:/local/" + nombreDelArchivo;

                if (isXml)
                {
                    File.Move(path + ".xml", path + ".ed");
                }
                else
                {
                    File.Move(path + ".ed", path + ".xml");
                }
            }
            catch (Exception e)
            {  
                // ESTO SE HACE PORQUE SE TRATA DE MOVER UN ARCHIVO QUE NO EXISTE. Aseguramos que no se rompa al tratar de borrar el archivo ya borrado.
            }


        }

        /// <summary>
        /// Reads one dispatch file element by element into a new MediaVueltaDespacho. Many empty
        /// integer and text elements are stored as -1 or "-1". Elements that are missing, and empty
        /// date elements, leave the field at its default (0, DateTime.MinValue or null). Parse
        /// errors are not caught here and reach the caller.
        /// </summary>
        static MediaVueltaDespacho procesarArchivo(string path)
        {
            MediaVueltaDespacho mediaVueltaDespacho = new MediaVueltaDespacho();
            // The file is decoded as ASCII, so any byte above 127 is read as '?'.
            StreamReader r = new StreamReader(path, System.Text.Encoding.ASCII);
            XmlTextReader textReader = new XmlTextReader(r);
            // With no resolver, DTDs and other external references in the file are not fetched.
            textReader.XmlResolver = null;


            // Each pass reads one node and switches on its local name. Nodes that match no case,
            // such as the root, whitespace and end tags, fall through and are skipped.
            while (!textReader.EOF)
            {
                // After a case has read an element's text, the reader sits on that element's end
                // tag, and this Read steps past it, so the end tag is not matched again.
                textReader.Read();
                string localName = textReader.LocalName;
                switch (localName)
                {
                    case "CodigoServicio":
                        // The first Read moves from the start tag into the content. ReadString
                        // then returns the text, or "" when the element is written as an open and
                        // close tag with nothing between.
                        textReader.Read();
                        localName = textReader.ReadString();
                        
                        if (localName != "")
                        {
                            // Int32.Parse uses the current culture and throws on non-numeric text;
                            // -1 marks an element that was present but empty.
                            mediaVueltaDespacho.CodigoServicio = Int32.Parse(localName.TrimEnd());
                        }
                        else {
                            mediaVueltaDespacho.CodigoServicio = -1;
                        }
                        break;
                    case "CodigoBandera":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.CodigoBandera = Int32.Parse(localName.TrimEnd());
                        }
                        else {
                            mediaVueltaDespacho.CodigoBandera = -1;
                        }
                        break;
                    case "Duracion":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.Duracion = Int32.Parse((localName.TrimEnd()).ToString());
                        }
                        else
                        {
                            mediaVueltaDespacho.Duracion = -1;
                        }
                        break;
                    case "SalidaIda":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            // Empty date elements leave SalidaIda at DateTime.MinValue; later code
                            // compares against that default to tell an unset time.
                            mediaVueltaDespacho.SalidaIda = DateTime.Parse((localName.TrimEnd()).ToString());
                        }
                        break;
                    case "LlegadaIda":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.LlegadaIda = DateTime.Parse((localName.TrimEnd()).ToString());
                        }
                        break;
                    case "CodigoVehiculo":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.CodigoCoche = Int32.Parse(localName.TrimEnd());
                        }
                        else
                        {
                            mediaVueltaDespacho.CodigoCoche = -1;
                        }
                        break;
                    case "IdentificadorVehiculo":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.IdentificadorCoche = localName.TrimEnd();
                        }
                        else
                        {
                            mediaVueltaDespacho.IdentificadorCoche = "-1";
                        }
                        break;
                    case "CodigoChofer":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.codigoChofer = Int32.Parse(localName.TrimEnd());
                        }
                        else
                        {
                            mediaVueltaDespacho.codigoChofer = -1;
                        }
                        break;
                    case "FechaCreacion":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.Fecha = DateTime.Parse(localName.TrimEnd());
                        }
                        break;
                    case "CodigoLinea":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.CodigoLinea = Int32.Parse(localName.TrimEnd());
                        }
                        else
                        {
                            mediaVueltaDespacho.CodigoLinea = -1;
                        }
                        break;
                    case "CodigoHorario":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.CodigoHorario = Int32.Parse(localName.TrimEnd());
                        }
                        else
                        {
                            mediaVueltaDespacho.CodigoHorario =  -1;
                        }
                        break;
                    case "CodigoDistribucionHorariaIda":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            // No -1 fallback here, so an empty or missing element leaves 0.
                            // Surrounding spaces are still accepted because Int32.Parse allows
                            // leading and trailing white space by default.
                            mediaVueltaDespacho.CodigoDistribucionHorariaIda = Int32.Parse(localName.ToString());
                        }
                        break;
                    case "CodigoVista":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.CodigoVista = Int32.Parse((localName.TrimEnd()).ToString());
                        }
                        else
                        {
                            mediaVueltaDespacho.CodigoVista = -1;
                        }
                        break;
                    case "SectorComun":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.SectorComunIda = DateTime.Parse(localName.TrimEnd());
                        }
                        break;
                    case "CodigoBanderaRegreso":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            // This value decides whether a return leg exists: -1 for an empty
                            // element, 0 for a missing one, anything else means a return trip.
                            mediaVueltaDespacho.CodigoBanderaRegreso = Int32.Parse((localName.TrimEnd()));
                        }
                        else
                        {
                            mediaVueltaDespacho.CodigoBanderaRegreso = -1;
                        }
                        break;
                    case "DuracionRegreso":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            // DuracionRetorno is added in minutes to SalidaRetorno to compute the
                            // return arrival when dispatching.
                            mediaVueltaDespacho.DuracionRetorno = Int32.Parse((localName.TrimEnd()).ToString());
                        }
                        else
                        {
                            mediaVueltaDespacho.DuracionRetorno = -1;
                        }
                        break;
                    case "SalidaRegreso":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.SalidaRetorno = DateTime.Parse((localName.TrimEnd()).ToString());
                        }
                        break;
                    case "LlegadaRegreso":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.LlegadaRetorno = DateTime.Parse((localName.TrimEnd()).ToString());
                        }
                        break;
                    case "CodigoDistribucionHorariaRegreso":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.CodigoDistribucionHorariaRegreso = Int32.Parse(localName.ToString());
                        }
                        break;
                    case "SectorComunRegreso":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.SectorComunRegreso = DateTime.Parse(localName.TrimEnd());
                        }
                        break;
                    case "AbreviaturaBandera":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.AbreviaturaBandera = localName.TrimEnd();
                        }
                        else
                        {
                            mediaVueltaDespacho.AbreviaturaBandera = "-1";
                        }
                        break;
                    case "AbreviaturaBanderaRegreso":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.AbreviaturaBanderaRetorno = localName.TrimEnd();
                        }
                        else
                        {
                            mediaVueltaDespacho.AbreviaturaBanderaRetorno = "-1";
                        }
                        break;
                    case "IdentificadorChofer":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.IdentificadorChofer = localName.TrimEnd();
                        }
                        else
                        {
                            mediaVueltaDespacho.IdentificadorChofer = "-1";
                        }
                        break;
                    case "DescripcionLinea":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.DescripcionLinea = localName.TrimEnd();
                        }
                        else
                        {
                            mediaVueltaDespacho.DescripcionLinea = "-1";
                        }
                        break;
                    case "DescripcionHorario":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.DescripcionHorario = localName.TrimEnd();
                        }
                        else
                        {
                            mediaVueltaDespacho.DescripcionHorario = "-1";
                        }
                        break;
                    case "CodigoTipoDistribucionHoraria":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.CodigoTipoDistribucionHoraria = Int32.Parse((localName.TrimEnd()).ToString());
                        }
                        else
                        {
                            mediaVueltaDespacho.CodigoTipoDistribucionHoraria = -1;
                        }
                        break;
                    case "CodigoTipoDistribucionHorariaRegreso":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.CodigoTipoDistribucionHorariaRegreso = Int32.Parse((localName.TrimEnd()).ToString());
                        }
                        else
                        {
                            mediaVueltaDespacho.CodigoTipoDistribucionHorariaRegreso = -1;
                        }
                        break;
                    case "DescripcionTipoDistribucionHorariaIda":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.DescripcionTipoDistribucionHoraria = (localName.TrimEnd()).ToString();
                        }
                        break;
                    case "DescripcionTipoDistribucionHorariaRegreso":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.DescripcionTipoDistribucionHorariaRetorno = (localName.TrimEnd()).ToString();
                        }
                        break;
                    case "Estado":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            // Estado is stored untrimmed, so it matches "Eliminar" only when the
                            // file text is exactly that word.
                            mediaVueltaDespacho.Estado = localName.ToString();
                        }
                        break;
                    case "CodigoVistaRetorno":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.CodigoVistaRetorno = Int32.Parse(localName.TrimEnd());
                        }
                        else
                        {
                            mediaVueltaDespacho.CodigoVistaRetorno = -1;
                        }
                        break;
                    case "IdentificadorServicio":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.IdentificadorServicio = localName.TrimEnd().ToString();
                        }
                        break;
                    case "ColorBandera":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            // Kept as the hexadecimal text that cargarEnGrillaDespachadas splits
                            // into red, green and blue.
                            mediaVueltaDespacho.ColorBandera = localName.TrimEnd().ToString();
                        }
                        break;
                    case "DescripcionBandera":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.DescripcionBandera = localName.TrimEnd().ToString();
                        }
                        break;
                    case "DescripcionBanderaRegreso":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.DescripcionBanderaRegreso = localName.TrimEnd().ToString();
                        }
                        break;
                    case "OrdenBandera":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            // No -1 fallback, so a missing or empty order stays 0 and is sent to
                            // the server as-is.
                            mediaVueltaDespacho.OrdenBandera = Int32.Parse(localName.TrimEnd().ToString());
                        }
                        break;
                    case "OrdenBanderaRegreso":
                        textReader.Read();
                        localName = textReader.ReadString();
                        if (localName != "")
                        {
                            mediaVueltaDespacho.OrdenBanderaRegreso = Int32.Parse(localName.TrimEnd().ToString());
                        }
                        break;


                }
            }

            // Reached only when parsing succeeds; both readers are closed before the object is
            // returned.
            r.Close();
            textReader.Close();

            return mediaVueltaDespacho;

        }

        /// <summary>
        /// Funcion que recuper los datos de los archivos del directorio local y los muestra en los dgvMediasVueltasDespacho y dgvMediasVueltasDespachadas
        /// </summary>
        private void CargarGrillaMVPorDespachar()
        {
            // Wraps the whole load so a folder or binding error becomes a message box instead of
            // an exception.
            try
            {
                string[] ficheros;

                // The same folder that eliminarArchivo and cambiarExtensionArchivo build their
                // paths from.
                string path = "C:/local";

                if (!Directory.Exists(path))
                {
                    // The folder is created on first use, so an empty listing rather than an error
                    // is what a new install sees.
                    Directory.CreateDirectory(path);
                }

                // Only .xml files are listed, so .ed and .error files never appear in the grid.
                ficheros = System.IO.Directory.GetFiles(path, "*.xml");

                DataTable tabla = new DataTable();
                tabla.Columns.Add("servicio");
                tabla.Columns.Add("identificador");
                tabla.Columns.Add("chofer");
                tabla.Columns.Add("bandera");
                tabla.Columns.Add("abreviaturaBandera");
                tabla.Columns.Add("horaSalida");
                tabla.Columns.Add(abreviaturaSectorComun);
                tabla.Columns.Add("llega");
                tabla.Columns.Add("duracion");
                tabla.Columns.Add("tipoDistribucionHoraria");
                tabla.Columns.Add("tipoDistribucionHorariaRegreso");
                tabla.Columns.Add("codigoDistribucionHoraria");
                tabla.Columns.Add("codigoDistribucionHorariaRegreso");
                tabla.Columns.Add("codigoServicio");
                tabla.Columns.Add("salidaRegreso");
                tabla.Columns.Add("abreviaturaBanderaRegreso");
                tabla.Columns.Add("duracionRegreso");
                tabla.Columns.Add("FechaCreacion");
                tabla.Columns.Add("banderaRegreso");

                if (ficheros.Length > 0)
                {
                    // i counts only rows actually added. It must stay separate from the file
                    // position because files for other vistas add no row.
                    int i = 0;
                    foreach (string fichero in ficheros)
                    {
                        try
                        {
                            MediaVueltaDespacho mediaVueltaDespacho = procesarArchivo(fichero);
                            // Only files whose CodigoVista equals this form's codigoVista are
                            // shown.
                            if (mediaVueltaDespacho.CodigoVista == codigoVista)
                            {
                                tabla.Rows.Add();
                                tabla.Rows[i]["servicio"] = mediaVueltaDespacho.IdentificadorServicio;
                                tabla.Rows[i]["identificador"] = mediaVueltaDespacho.IdentificadorCoche;
                                tabla.Rows[i]["chofer"] = mediaVueltaDespacho.IdentificadorChofer;
                                // A file without a DescripcionBandera leaves it null, TrimEnd
                                // throws and the per-file catch skips that file.
                                tabla.Rows[i]["bandera"] = mediaVueltaDespacho.DescripcionBandera.TrimEnd();
                                tabla.Rows[i]["horaSalida"] = mediaVueltaDespacho.SalidaIda.Hour.ToString("00") + ":" + mediaVueltaDespacho.SalidaIda.Minute.ToString("00");
                                tabla.Rows[i][abreviaturaSectorComun] = mediaVueltaDespacho.SectorComunIda.Hour.ToString("00") + ":" + mediaVueltaDespacho.SectorComunIda.Minute.ToString("00");
                                tabla.Rows[i]["llega"] = mediaVueltaDespacho.LlegadaIda.Hour.ToString("00") + ":" + mediaVueltaDespacho.LlegadaIda.Minute.ToString("00");
                                tabla.Rows[i]["duracion"] = mediaVueltaDespacho.Duracion;
                                tabla.Rows[i]["tipoDistribucionHoraria"] = mediaVueltaDespacho.DescripcionTipoDistribucionHoraria;
                                tabla.Rows[i]["tipoDistribucionHorariaRegreso"] = mediaVueltaDespacho.DescripcionTipoDistribucionHorariaRetorno;
                                tabla.Rows[i]["codigoDistribucionHoraria"] = mediaVueltaDespacho.CodigoDistribucionHorariaIda;
                                tabla.Rows[i]["codigoServicio"] = mediaVueltaDespacho.CodigoServicio;
                                tabla.Rows[i]["codigoDistribucionHoraria"] = mediaVueltaDespacho.CodigoDistribucionHorariaIda;
                                tabla.Rows[i]["codigoServicio"] = mediaVueltaDespacho.CodigoServicio;
                                tabla.Rows[i]["codigoDistribucionHorariaRegreso"] = mediaVueltaDespacho.CodigoDistribucionHorariaRegreso;
                                // A trip with no return leg leaves SalidaRetorno at its default
                                // and shows "00:00" here.
                                tabla.Rows[i]["salidaRegreso"] = mediaVueltaDespacho.SalidaRetorno.Hour.ToString("00") + ":" + mediaVueltaDespacho.SalidaRetorno.Minute.ToString("00");
                                tabla.Rows[i]["abreviaturaBanderaRegreso"] = mediaVueltaDespacho.AbreviaturaBanderaRetorno;
                                tabla.Rows[i]["duracionRegreso"] = mediaVueltaDespacho.DuracionRetorno;
                                tabla.Rows[i]["FechaCreacion"] = mediaVueltaDespacho.Fecha;
                                tabla.Rows[i]["abreviaturaBandera"] = mediaVueltaDespacho.AbreviaturaBandera;
                                // A null return description leaves this cell DBNull instead of
                                // throwing.
                                if (mediaVueltaDespacho.DescripcionBanderaRegreso != null)
                                {
                                    tabla.Rows[i]["banderaRegreso"] = mediaVueltaDespacho.DescripcionBanderaRegreso.TrimEnd();
                                }
                                // Advanced only after a successful row so the next file writes to
                                // the next index.
                                i++;
                            }
                        }
                        catch//Si no puede cargar el xml es por que el archivo esta corrupto, asi que no hacemos nada.
                        {
                        }
                    }
                }

                // Clearing the source and the columns lets the grid rebuild its columns from the
                // new table's schema instead of keeping ones from an earlier binding.
                dgvMediasVueltasDespachadas.DataSource = null;
                dgvMediasVueltasDespachadas.Columns.Clear();
                dgvMediasVueltasDespachadas.DataSource = tabla;

                // Called only after the new table is bound, so both calls below work on the fresh
                // data.
                CargarGrillaMVDespachadas();

                CambiarNombresGrillaDespachadas();
            }
            catch (System.Exception e)
            {
                // Any failure listing the folder or rebinding the grid shows the file error
                // message; the grid then keeps whatever it last showed.
                MessageBox.Show(Resources.Resources.mensajeErrorArchivo.ToString(), "Error", MessageBoxButtons.OK);
            }
        }
    }
}
