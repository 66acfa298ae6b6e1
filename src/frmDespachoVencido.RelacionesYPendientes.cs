/*
 * Reads and sends half-trip dispatch records kept as XML files in C:/local, and remembers the last
 * values entered on the form so they can be filled in again. Five dictionaries shared on the form
 * link a selected flag to its last duration (one map per direction), an outbound flag to its
 * return flag, a driver to a service, and a vehicle identifier to a driver; each "cargar" method
 * writes a pair and each "buscar" method puts the stored value back into its control.
 * procesarArchivo turns one file into a MediaVueltaDespacho. CargarGrillaMVPorDespachar lists the
 * files for the current view in a grid. despacharEnServidorPendientes sends a trip to the server
 * once it is overdue, then deletes the file, renames it to .error or leaves it in place depending
 * on the reply.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Despacho.Resources;
using System.Runtime.Remoting;
using System.Reflection;

namespace Despacho
{
    public partial class frmDespachoVencido : Form
    {
        
        /// <summary>
        /// Stores the integer in txtDuracion under the selected outbound flag's numeric code in
        /// ultimaDuracionBanderaIda. Remove followed by Add overwrites an existing key, because Add
        /// alone throws ArgumentException on a duplicate. For example, code 12 with text "45"
        /// stores 12→45, and a later "50" for the same code replaces it with 12→50. A null
        /// SelectedValue or non-numeric text throws inside the try, and the empty catch swallows
        /// it.
        /// </summary>
        private void CargarUltimaDuracionBanderaIda()
        {
            try
            {
                if (!ultimaDuracionBanderaIda.ContainsKey(int.Parse(cboBanderaPorVista.SelectedValue.ToString())))
                {
                    ultimaDuracionBanderaIda.Add(int.Parse(cboBanderaPorVista.SelectedValue.ToString()), int.Parse(txtDuracion.Text.ToString()));
                }
                else
                {
                    // Remove then Add is how a value is replaced here. An indexer assignment would
                    // do the same in one step.
                    ultimaDuracionBanderaIda.Remove(int.Parse(cboBanderaPorVista.SelectedValue.ToString()));
                    ultimaDuracionBanderaIda.Add(int.Parse(cboBanderaPorVista.SelectedValue.ToString()), int.Parse(txtDuracion.Text.ToString()));
                }
            }
            catch { }
        }

        /// <summary>
        /// Does the same as the outbound version for the return leg. It keys
        /// ultimaDuracionBanderaRegreso by the selected return flag's numeric code and stores the
        /// integer parsed from txtDurRegreso. Parse or null failures are swallowed, so the map
        /// stays unchanged when the input is incomplete.
        /// </summary>
        private void CargarUltimaDuracionBanderaRegreso()
        {
            try
            {
                if (!ultimaDuracionBanderaRegreso.ContainsKey(int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString())))
                {
                    ultimaDuracionBanderaRegreso.Add(int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString()), int.Parse(txtDurRegreso.Text.ToString()));
                }
                else
                {
                    ultimaDuracionBanderaRegreso.Remove(int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString()));
                    ultimaDuracionBanderaRegreso.Add(int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString()), int.Parse(txtDurRegreso.Text.ToString()));

                }
            }
            catch { }
        }
        /// <summary>
        /// Pairs the outbound flag's display text with the return flag's display text, so
        /// buscarDatosRelacionBanderas can later pick the same return flag when that outbound flag
        /// is chosen again. Keys are the visible text, not codes, so two flags that show the same
        /// text share one entry. An empty Text is also a valid key. A repeated key is overwritten
        /// through Remove then Add.
        /// </summary>
        private void cargarDatosRelacionBanderas()
        {
            try
            {
                if (!relacionBanderaIdaVuelta.ContainsKey(cboBanderaPorVista.Text))
                {
                    relacionBanderaIdaVuelta.Add(cboBanderaPorVista.Text, cboBanderaPorVistaRegreso.Text);
                }
                else
                {
                    relacionBanderaIdaVuelta.Remove(cboBanderaPorVista.Text);
                    relacionBanderaIdaVuelta.Add(cboBanderaPorVista.Text, cboBanderaPorVistaRegreso.Text);

                }
            }
            catch { }
        }


        /// <summary>
        /// Restores the return flag that was last paired with the current outbound flag text. When
        /// there is no entry, the return combo keeps its current text.
        /// </summary>
        private void buscarDatosRelacionBanderas()
        {
            String index = "";
            if (relacionBanderaIdaVuelta.TryGetValue(cboBanderaPorVista.Text, out index))
            {
                cboBanderaPorVistaRegreso.Text = index;
            }
        }


        /// <summary>
        /// Stores the service combo's text under the selected driver's numeric code. This lets
        /// buscarDatosRelacionChoferServicio suggest the same service the next time that driver is
        /// selected. A null or non-numeric SelectedValue throws inside the try and is swallowed, so
        /// nothing is stored.
        /// </summary>
        private void cargarDatosRelacionChoferServicio()
        {
            try
            {
                if (!relacionChoferServicio.ContainsKey(int.Parse(cboChofer.SelectedValue.ToString())))
                {
                    relacionChoferServicio.Add(int.Parse(cboChofer.SelectedValue.ToString()), cboServicios.Text);
                }
                else
                {
                    relacionChoferServicio.Remove(int.Parse(cboChofer.SelectedValue.ToString()));
                    relacionChoferServicio.Add(int.Parse(cboChofer.SelectedValue.ToString()), cboServicios.Text);

                }
            }
            catch { }
        }


        /// <summary>
        /// Puts the service last stored for the selected driver back into the service combo. If
        /// there is no match, the combo is left unchanged.
        /// </summary>
        private void buscarDatosRelacionChoferServicio()
        {
            String index = "";

            // The Count check skips parsing the driver selection when nothing is stored. A
            // missing or non-numeric selection finds no service.
            if (relacionChoferServicio.Count > 0)
            {
                int codigoChoferSeleccionado;
                // A null SelectedValue is turned into "", which TryParse rejects. The lookup
                // therefore fails quietly here, while the store methods throw and catch an
                // exception in the same case.
                if (int.TryParse((cboChofer.SelectedValue == null ? "" : cboChofer.SelectedValue.ToString()), out codigoChoferSeleccionado) && relacionChoferServicio.TryGetValue(codigoChoferSeleccionado, out index))
                {
                    cboServicios.Text = index;
                }
            }
        }

        /// <summary>
        /// Remembers which driver text was last used with the vehicle identifier typed in
        /// txtIdentificador. Identifiers are compared as exact, case-sensitive strings, so "12" and
        /// "12 " are different keys.
        /// </summary>
        private void cargarDatosRelacionCocheChofer()
        {
            try
            {
                if (!relacionCocheChofer.ContainsKey(txtIdentificador.Text))
                {
                    relacionCocheChofer.Add(txtIdentificador.Text, cboChofer.Text);
                }
                else
                {
                    relacionCocheChofer.Remove(txtIdentificador.Text);
                    relacionCocheChofer.Add(txtIdentificador.Text, cboChofer.Text);

                }
            }
            catch { }
        }


        /// <summary>
        /// Sets the driver combo to the driver last stored for the typed vehicle identifier. With
        /// no entry, the combo is left as it is.
        /// </summary>
        private void buscarDatosRelacionCocheChofer()
        {
            String index = "";
            if (relacionCocheChofer.TryGetValue(txtIdentificador.Text, out index))
            {
                cboChofer.Text = index;
            }
        }

        /// <summary>
        /// Verifica la existencia del directorio de busqueda de documentos, en caso de no existir lo crea
        /// con el nombre especificado en el parametro path.
        /// </summary>
        /// <param name="path">Directorio a verificar</param>
        /// <param name="nomArchivo">Nombre del archivo que se desea escribir</param>
        private void ManejoDirectorio(String path, String nomArchivo)
        {
            try
            {
                //Verifica si el directorio existe.
                if (!Directory.Exists(path))
                {
                    // CreateDirectory also creates any missing parent directories in the path, so
                    // a nested path needs only this one call.
                    Directory.CreateDirectory(path);
                }
            }
            catch (Exception ex)
            {
                // Errors are only written to the console, with the resource string used as a
                // composite format and the exception text as argument {0}. Nothing is rethrown, so
                // the caller continues whether or not the directory exists.
                Console.WriteLine(Resources.Resources.mensajeErrorDirectorio.ToString(), ex.ToString());
            }
            finally
            {

            }
        }


        /// <summary>
        /// Procesa el archivo que se le ingresa por parametro, lee los tag del 
        /// xml y llena un modelo de despacho con los datos del xml. Una vez 
        /// llenado el modelo se retorna ese modelo
        /// </summary>
        /// <param name="path">archvio que se desea procesar</param>
        /// <returns>retorna el modelo de despacho de media vuelta</returns>
        private static MediaVueltaDespacho procesarArchivo(String path)
        {
            // Tags that are absent from the file leave the matching property at the value the new
            // MediaVueltaDespacho starts with. Only a tag that is present but has empty text
            // triggers the -1 or "-1" fallbacks below.
            MediaVueltaDespacho mediaVuelta = new MediaVueltaDespacho();
            // Decoding as ASCII turns any byte above 127 into '?', so accented text in the file
            // reaches the model as question marks.
            StreamReader sr = new StreamReader(path, Encoding.ASCII); 
            XmlTextReader xr = new XmlTextReader(sr);
            // With no resolver, DTDs and external entities named in the file are not fetched while
            // it is read.
            xr.XmlResolver = null;
            // Each pass advances one node and switches on its local name; nodes with other names
            // are skipped. Reaching the end of the file gives an empty LocalName, which matches no
            // case, and EOF then ends the loop.
            while (!xr.EOF)
            {
                xr.Read();
                String stringNode = xr.LocalName;
                switch (stringNode)
                {
                    // Every case follows the same pattern. The inner Read moves from the start tag
                    // onto its text node, ReadString returns that text, and the outer Read on the
                    // next pass steps past the end tag. When the element has no text, ReadString
                    // returns "" and numeric codes fall back to -1. A value that is not a number
                    // makes int.Parse throw FormatException out of this method.
                    case "CodigoServicio":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.CodigoServicio = int.Parse(stringNode.TrimEnd());
                        }
                        else
                        {
                            mediaVuelta.CodigoServicio = -1;
                        }
                        break;
                    }
                    case "CodigoBandera":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.CodigoBandera = int.Parse(stringNode.TrimEnd());
                        }
                        else
                        {
                            mediaVuelta.CodigoBandera = -1;
                        }
                        break;
                    }
                    case "Duracion":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.Duracion = int.Parse(stringNode.TrimEnd().ToString());
                        }
                        else
                        {
                            mediaVuelta.Duracion = -1;
                        }
                        break;
                    }
                    // The DateTime fields have no else branch, so empty text keeps the initial
                    // value. DateTime.Parse reads the text in the current culture's format.
                    case "SalidaIda":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.SalidaIda = DateTime.Parse(stringNode.TrimEnd().ToString());
                        }
                        break;
                    }
                    case "LlegadaIda":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.LlegadaIda = DateTime.Parse(stringNode.TrimEnd().ToString());
                        }
                        break;
                    }
                    // The XML tag CodigoVehiculo fills the CodigoCoche property. Tag names and
                    // property names do not always match in this switch.
                    case ("CodigoVehiculo"):
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.CodigoCoche = int.Parse(stringNode.TrimEnd());
                        }
                        else
                        {
                            mediaVuelta.CodigoCoche = -1;
                        }
                        break;
                    }
                    // String fields use the text "-1" as the empty marker, matching the numeric -1
                    // used for codes.
                    case ("IdentificadorVehiculo"):
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.IdentificadorCoche = stringNode.TrimEnd();
                        }
                        else
                        {
                            mediaVuelta.IdentificadorCoche = "-1";
                        }
                        break;
                    }
                    case "CodigoChofer":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.codigoChofer = int.Parse(stringNode.TrimEnd());
                        }
                        else
                        {
                            mediaVuelta.codigoChofer = -1;
                        }
                        break;
                    }

                    case "FechaCreacion":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.Fecha = DateTime.Parse(stringNode.TrimEnd());
                        }
                        break;
                    }

                    case "CodigoLinea":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.CodigoLinea = int.Parse(stringNode.TrimEnd());
                        }
                        else
                        {
                            mediaVuelta.CodigoLinea = -1;
                        }
                        break;
                    }
                    case "CodigoHorario":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.CodigoHorario = int.Parse(stringNode.TrimEnd());
                        }
                        else
                        {
                            mediaVuelta.CodigoHorario = -1;
                        }
                        break;
                    }
                    // This value is not trimmed, but int.Parse with default styles still accepts
                    // leading and trailing white space.
                    case "CodigoDistribucionHorariaIda":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.CodigoDistribucionHorariaIda = int.Parse(stringNode.ToString());
                        }
                        break;
                    }

                    case "CodigoVista":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.CodigoVista = int.Parse(stringNode.TrimEnd().ToString());
                        }
                        else
                        {
                            mediaVuelta.CodigoVista = -1;
                        }
                        break;
                    }
                    // The tag SectorComun fills SectorComunIda, the outbound common-sector time.
                    // Its return counterpart is SectorComunRegreso.
                    case "SectorComun":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.SectorComunIda = DateTime.Parse(stringNode.TrimEnd());
                        }
                        break;
                    }
                    // despacharEnServidorPendientes treats 0 and -1 here the same way: both mean
                    // the trip has no return leg.
                    case "CodigoBanderaRegreso":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.CodigoBanderaRegreso = int.Parse(stringNode.TrimEnd());
                        }
                        else
                        {
                            mediaVuelta.CodigoBanderaRegreso = -1;
                        }
                        break;
                    }
                    case "DuracionRegreso":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.DuracionRetorno = int.Parse(stringNode.TrimEnd().ToString());
                        }
                        else
                        {
                            mediaVuelta.DuracionRetorno = -1;
                        }
                        break;
                    }
                    case "SalidaRegreso":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.SalidaRetorno = DateTime.Parse(stringNode.TrimEnd().ToString());
                        }
                        break;
                    }

                    case "LlegadaRegreso":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.LlegadaRetorno = DateTime.Parse(stringNode.TrimEnd().ToString());
                        }
                        break;
                    }
                    // This case has no braces, but it behaves exactly like the braced cases.
                    case "CodigoDistribucionHorariaRegreso":
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.CodigoDistribucionHorariaRegreso = int.Parse(stringNode.ToString());
                        }
                        break;
                    case "SectorComunRegreso":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.SectorComunRegreso = DateTime.Parse(stringNode.TrimEnd());
                        }
                        break;
                    }
                    case "AbreviaturaBandera":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.AbreviaturaBandera = stringNode.TrimEnd();
                        }
                        else
                        {
                            mediaVuelta.AbreviaturaBandera = "-1";
                        }
                        break;
                    }
                    case "AbreviaturaBanderaRegreso":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.AbreviaturaBanderaRetorno = stringNode.TrimEnd();
                        }
                        else
                        {
                            mediaVuelta.AbreviaturaBanderaRetorno = "-1";
                        }
                        break;
                    }
                    case "IdentificadorChofer":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.IdentificadorChofer = stringNode.TrimEnd();
                        }
                        else
                        {
                            mediaVuelta.IdentificadorChofer = "-1";
                        }
                        break;
                    }
                    case "DescripcionLinea":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.DescripcionLinea = stringNode.TrimEnd();
                        }
                        else
                        {
                            mediaVuelta.DescripcionLinea = "-1";
                        }

                        break;
                    }


                    case "DescripcionHorario":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.DescripcionHorario = stringNode.TrimEnd();
                        }
                        else
                        {
                            mediaVuelta.DescripcionHorario = "-1";
                        }
                        break;
                    }
                    case "CodigoTipoDistribucionHoraria":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.CodigoTipoDistribucionHoraria = int.Parse(stringNode.TrimEnd().ToString());
                        }
                        else
                        {
                            mediaVuelta.CodigoTipoDistribucionHoraria = -1;
                        }
                        break;
                    }
                    case "CodigoTipoDistribucionHorariaRegreso":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.CodigoTipoDistribucionHorariaRegreso = int.Parse(stringNode.TrimEnd().ToString());
                        }
                        else
                        {
                            mediaVuelta.CodigoTipoDistribucionHorariaRegreso = -1;
                        }
                        break;
                    }
                    case "DescripcionTipoDistribucionHorariaIda":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.DescripcionTipoDistribucionHoraria = stringNode.TrimEnd().ToString();
                        }

                        break;
                    }
                    case "DescripcionTipoDistribucionHorariaRegreso":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.DescripcionTipoDistribucionHorariaRetorno = stringNode.TrimEnd().ToString();
                        }

                        break;
                    }
                    // Estado is stored untrimmed. The sender compares it exactly with "Eliminar",
                    // so any surrounding white space in the tag prevents that match.
                    case "Estado":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.Estado = stringNode.ToString();
                        }
                        break;
                    }
                    case "CodigoVistaRetorno":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.CodigoVistaRetorno = int.Parse(stringNode.TrimEnd().ToString());
                        }
                        else
                        {
                            mediaVuelta.CodigoVistaRetorno = -1;
                        }
                        break;
                    }
                    case "IdentificadorServicio":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.IdentificadorServicio = stringNode.TrimEnd().ToString();
                        }

                        break;
                    }
                    case "ColorBandera":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.ColorBandera = stringNode.TrimEnd().ToString();
                        }

                        break;
                    }
                    case "DescripcionBandera":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.DescripcionBandera = stringNode.TrimEnd().ToString();
                        }

                        break;
                    }
                    case "DescripcionBanderaRegreso":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.DescripcionBanderaRegreso = stringNode.TrimEnd().ToString();
                        }

                        break;
                    }
                    case "OrdenBandera":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.OrdenBandera = int.Parse(stringNode.TrimEnd().ToString());
                        }

                        break;
                    }
                    case "OrdenBanderaRegreso":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.OrdenBanderaRegreso = int.Parse(stringNode.TrimEnd().ToString());
                        }

                        break;
                    }
                    case "FechaHoraSectorComun":
                    {
                        xr.Read();
                        stringNode = xr.ReadString();
                        if (stringNode != "")
                        {
                            mediaVuelta.FechaHoraSectorComun = DateTime.Parse(stringNode.TrimEnd().ToString());
                        }

                        break;
                    }
                }
            }

            // Closing releases the file, so callers can then delete, rename or move it.
            sr.Close();
            xr.Close();
            return mediaVuelta;
        }


        #region eliminar arvhivos

        /// <summary>
        /// nombreDelArchivo must be the bare name with no extension, because ".xml" is appended
        /// here; "abc" deletes C:/local/abc.xml. File.Delete does not throw when the file is
        /// already gone. Other IO errors reach the caller.
        /// </summary>
        private void eliminarArchivo(String nombreDelArchivo)
        {
            String path = "";
            path = @"C:/local/" + nombreDelArchivo;
            File.Delete(path + ".xml");
        }

        /// <summary>
        /// Renames C:/local/&lt;name&gt;.xml to .ed when isXml is true, and renames it back
        /// otherwise. A file ending in .ed does not match the "*.xml" search used by
        /// CargarGrillaMVPorDespachar, so this hides a file from the grid or brings it back.
        /// Failures such as a missing source or an existing target are swallowed.
        /// </summary>
        private void cambiarExtensionArchivo(string nombreDelArchivo, bool isXml)
        {
            try
            {
                if (isXml)
                {
                    System.IO.File.Move(@"C:/local/" + nombreDelArchivo + ".xml", @"C:/local/" + nombreDelArchivo + ".ed");
                }
                else
                {
                    System.IO.File.Move(@"C:/local/" + nombreDelArchivo + ".ed", @"C:/local/" + nombreDelArchivo + ".xml");
                }
            }
            catch (Exception exp) { }
        }

        /// <summary>
        /// Renames a file in its own folder, keeping its base name and changing the extension to
        /// .error; C:/local/abc.xml becomes C:/local/abc.error. It is then no longer listed as an
        /// XML file. Failures, for example when abc.error already exists, are swallowed and the
        /// original file stays.
        /// </summary>
        private void moverArchivoError(string file)
        {
            try
            {
                String nombreArchivo = Path.GetFileNameWithoutExtension(file) + ".error";
                String directorio = Path.GetDirectoryName(file);
                File.Move(file, directorio + @"/" + nombreArchivo);
            }
            catch (Exception ex) { };
        }

        /// <summary>
        /// Despacha un archivo despachoDelServidor pendiente -- NUEVO
        /// </summary>
        private void despacharEnServidorPendientes(string file, string nombreDelArchivo, int codigoMediaVueltaADespacharIda)
        {
            try
            {
                // Any exception from parsing, such as a malformed number or date, reaches the
                // final generic catch, and the file is left untouched for a later attempt.
                MediaVueltaDespacho mediaVuelta = procesarArchivo(file);

                // When Estado is "Eliminar", neither arrival is computed, so llegada stays at
                // default(DateTime). Such a file is kept out of the overdue branch below and is
                // deleted without being sent.
                String fechaHoraHasta = "", fechaHoraHastaRegreso = null; DateTime llegada = default(DateTime);
                if (mediaVuelta.Estado != "Eliminar")
                {
                    // For the outbound leg, arrival is departure plus the duration in minutes: a
                    // 10:00 departure with Duracion 45 arrives at 10:45. A Duracion of -1 from an
                    // empty tag gives one minute before departure.
                    llegada = mediaVuelta.SalidaIda.AddMinutes(mediaVuelta.Duracion);
                    fechaHoraHasta = llegada.ToString();
                    // When there is a return leg, llegada is overwritten with the return arrival.
                    // The overdue test then waits for the whole round trip: with SalidaRetorno
                    // 11:00 and DuracionRetorno 50, the trip is sent only after 11:50.
                    if (mediaVuelta.CodigoBanderaRegreso != -1 && mediaVuelta.CodigoBanderaRegreso != 0)
                    {
                        llegada = mediaVuelta.SalidaRetorno.AddMinutes(mediaVuelta.DuracionRetorno);
                        fechaHoraHastaRegreso = llegada.ToString();
                    }
                }

                // Names a daily log file per company, with the code padded to three digits:
                // company 7 gives DESPACHO-VENCIDO_007_ followed by today's dd-MM-yyyy and .TXT.
                String nombreArchivoLog = "DESPACHO-VENCIDO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";

                if (mediaVuelta.Estado != "Eliminar" && llegada < DateTime.Now)
                {
                    // The user code 0 and origin code 3 are fixed values sent with every overdue
                    // trip. jsonRsp is read later as text containing '|', with the status after
                    // the first bar.
                    String jsonRsp = ""; int codigoUsuario = 0; int codigoOrigen = 3; string logDespacho = "";

                    // Builds one row per leg for the server call. Columns added by name alone have
                    // the string type, so DateTime and integer values are stored as strings.
                    DataTable mediaVueltaPlantillaADespacho = new DataTable();
                    mediaVueltaPlantillaADespacho.Columns.Add("codigoMediaVueltaDespacho");
                    mediaVueltaPlantillaADespacho.Columns.Add("codigoMediaVueltaPlantilla");
                    mediaVueltaPlantillaADespacho.Columns.Add("fechaHoraDesde");
                    mediaVueltaPlantillaADespacho.Columns.Add("codigoBanderaGenerada");
                    mediaVueltaPlantillaADespacho.Columns.Add("codigoTipoDistribucionHorariaGenerada");
                    mediaVueltaPlantillaADespacho.Columns.Add("duracion");
                    mediaVueltaPlantillaADespacho.Columns.Add("fechaHoraHasta");
                    mediaVueltaPlantillaADespacho.Columns.Add("orden");


                    // Row 0 is always the outbound leg. Its despacho and template codes are sent
                    // as 0, and its end time is the arrival computed above.
                    mediaVueltaPlantillaADespacho.Rows.Add();
                    mediaVueltaPlantillaADespacho.Rows[0]["codigoMediaVueltaDespacho"] = 0;
                    mediaVueltaPlantillaADespacho.Rows[0]["codigoMediaVueltaPlantilla"] = 0;
                    mediaVueltaPlantillaADespacho.Rows[0]["fechaHoraDesde"] = mediaVuelta.SalidaIda;
                    mediaVueltaPlantillaADespacho.Rows[0]["codigoBanderaGenerada"] = mediaVuelta.CodigoBandera;
                    mediaVueltaPlantillaADespacho.Rows[0]["codigoTipoDistribucionHorariaGenerada"] = mediaVuelta.CodigoTipoDistribucionHoraria;
                    mediaVueltaPlantillaADespacho.Rows[0]["duracion"] = mediaVuelta.Duracion;
                    mediaVueltaPlantillaADespacho.Rows[0]["fechaHoraHasta"] = fechaHoraHasta;
                    mediaVueltaPlantillaADespacho.Rows[0]["orden"] = mediaVuelta.OrdenBandera;
                    // Row 1 is added only when a return flag is set, with the same rule (not -1
                    // and not 0) used for the arrival computation.
                    if (mediaVuelta.CodigoBanderaRegreso != -1 && mediaVuelta.CodigoBanderaRegreso != 0)
                    {
                        mediaVueltaPlantillaADespacho.Rows.Add();
                        mediaVueltaPlantillaADespacho.Rows[1]["codigoMediaVueltaDespacho"] = 0;
                        mediaVueltaPlantillaADespacho.Rows[1]["codigoMediaVueltaPlantilla"] = 0;
                        mediaVueltaPlantillaADespacho.Rows[1]["fechaHoraDesde"] = mediaVuelta.SalidaRetorno;
                        mediaVueltaPlantillaADespacho.Rows[1]["codigoBanderaGenerada"] = mediaVuelta.CodigoBanderaRegreso;
                        mediaVueltaPlantillaADespacho.Rows[1]["codigoTipoDistribucionHorariaGenerada"] = mediaVuelta.CodigoTipoDistribucionHorariaRegreso;
                        mediaVueltaPlantillaADespacho.Rows[1]["duracion"] = mediaVuelta.DuracionRetorno;
                        mediaVueltaPlantillaADespacho.Rows[1]["fechaHoraHasta"] = fechaHoraHastaRegreso;
                        mediaVueltaPlantillaADespacho.Rows[1]["orden"] = mediaVuelta.OrdenBanderaRegreso;

                        // This log line records every value sent. The Media Vuelta number comes
                        // from the form field codigoMediaVuelta, not from the file.
                        logDespacho = DateTime.Now.ToString("HH:mm:ss") + ", Se envió un despacho con retorno. " +
                            "Empresa: " + codigoEmpresa.ToString() + ", Media Vuelta: " + codigoMediaVuelta.ToString() +
                            ", Horario: " + mediaVuelta.CodigoHorario.ToString() + ", Servicio: " + mediaVuelta.CodigoServicio.ToString() +
                            ", Coche: " + mediaVuelta.CodigoCoche.ToString() + ", IDCoche: " + mediaVuelta.IdentificadorCoche + ", Chofer: " + mediaVuelta.codigoChofer.ToString() +
                            ", Usuario: " + codigoUsuario.ToString() + ", Origen: " + codigoOrigen.ToString() +
                            ", Vista: " + mediaVuelta.CodigoVista.ToString() + ", Bandera ida: " + mediaVuelta.CodigoBandera.ToString() +
                            ", Tipo distribucion ida: " + mediaVuelta.CodigoTipoDistribucionHoraria.ToString() + ", Sale ida: " + mediaVuelta.SalidaIda.ToString() +
                            ", Llega ida: " + mediaVuelta.LlegadaIda.ToString() + ", Duracion ida: " + mediaVuelta.Duracion.ToString() +
                            ", Bandera vuelta: " + mediaVuelta.CodigoBanderaRegreso.ToString() +
                            ", Tipo distribucion vuelta: " + mediaVuelta.CodigoTipoDistribucionHorariaRegreso.ToString() + ", Sale vuelta: " + mediaVuelta.SalidaRetorno.ToString() +
                            ", Llega vuelta: " + fechaHoraHastaRegreso + ", Duracion vuelta: " + mediaVuelta.DuracionRetorno.ToString();

                        try
                        {
                            // Without a connection, or when the call throws, jsonRsp becomes " |
                            // ". Splitting that gives " " after the bar, which is neither "ok" nor
                            // "-1", so the file goes to the age check below.
                            if (conexion.ExisteConexion(ctrlDespachoDinamicoGIT))
                            {
                                jsonRsp = ctrlDespachoDinamicoGIT.InsertarDespachoVencido(int.Parse(codigoGrupo),
                                    codigoEmpresa, mediaVuelta.CodigoHorario, mediaVuelta.CodigoServicio, mediaVuelta.CodigoCoche, mediaVuelta.codigoChofer,
                                    mediaVueltaPlantillaADespacho, codigoUsuario, codigoOrigen, mediaVuelta.CodigoVista);
                            }
                            else
                            {
                                jsonRsp = " | ";
                            }
                        }
                        catch (Exception ex)
                        {
                            jsonRsp = " | ";
                        }

                    }
                    else
                    {
                        // The log for a trip without a return leg shows the computed outbound
                        // arrival instead of LlegadaIda from the file.
                        logDespacho = DateTime.Now.ToString("HH:mm:ss") + ", Se envió un despacho sin retorno. " +
                            "Empresa: " + codigoEmpresa.ToString() + ", Media Vuelta: " + codigoMediaVuelta.ToString() +
                            ", Horario: " + mediaVuelta.CodigoHorario.ToString() + ", Servicio: " + mediaVuelta.CodigoServicio.ToString() +
                            ", Coche: " + mediaVuelta.CodigoCoche.ToString() + ", IDCoche: " + mediaVuelta.IdentificadorCoche + ", id coche: " + mediaVuelta.IdentificadorCoche + ", Chofer: " + mediaVuelta.codigoChofer.ToString() +
                            ", Usuario: " + codigoUsuario.ToString() + ", Origen: " + codigoOrigen.ToString() +
                            ", Vista: " + mediaVuelta.CodigoVista.ToString() + ", Bandera ida: " + mediaVuelta.CodigoBandera.ToString() +
                            ", Tipo distribucion ida: " + mediaVuelta.CodigoTipoDistribucionHoraria.ToString() + ", Sale ida: " + mediaVuelta.SalidaIda.ToString() +
                            ", Llega ida: " + fechaHoraHasta + ", Duracion ida: " + mediaVuelta.Duracion.ToString();

                        try
                        {
                            if (conexion.ExisteConexion(ctrlDespachoDinamicoGIT))
                            {
                                jsonRsp = ctrlDespachoDinamicoGIT.InsertarDespachoVencido(int.Parse(codigoGrupo),
                                    codigoEmpresa, mediaVuelta.CodigoHorario, mediaVuelta.CodigoServicio, mediaVuelta.CodigoCoche, mediaVuelta.codigoChofer,
                                    mediaVueltaPlantillaADespacho, codigoUsuario, codigoOrigen, mediaVuelta.CodigoVista);
                            }
                            else
                            {
                                jsonRsp = " | ";
                            }
                        }
                        catch (Exception ex)
                        {
                            jsonRsp = " | ";
                        }
                    }
                    //escribir en el log de despachos
                    try
                    {
                        // The reply and message are logged whether or not the send succeeded. A
                        // failure while writing the log is swallowed and does not stop the reply
                        // handling.
                        ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreArchivoLog, "Respuesta método: " + jsonRsp + " - Mensaje: " + logDespacho);
                    }
                    catch (Exception ex) { }

                    // The status is the text after the first '|'; a reply such as "123|ok" gives
                    // "ok". On success the XML file is deleted and hayDespachadasNuevas is set. A
                    // reply with no '|' throws IndexOutOfRangeException, which the final generic
                    // catch absorbs, leaving the file in place.
                    if (jsonRsp.Split('|')[1] == "ok")
                    {
                        eliminarArchivo(nombreDelArchivo);
                        hayDespachadasNuevas = true;
                    }
                    else
                    {
                        if (jsonRsp.Split('|')[1] == "-1")
                        {
                            // A "-1" status reports that the vehicle already has a dispatch. The
                            // file is neither deleted nor renamed.
                            MessageBox.Show("Ya existe un despacho para el vehiculo " + mediaVuelta.IdentificadorCoche);
                        }
                        else
                        {
                            // Any other failure renames the file to .error only when it was
                            // created more than three hours ago. Newer files keep their .xml name
                            // so they can be sent again.
                            if (File.GetCreationTime(file) < DateTime.Now.AddHours(-3))
                            {
                                moverArchivoError(file);
                            }
                        }
                    }
                }

                // A trip whose computed arrival is now or later, or one marked "Eliminar", has its
                // file deleted here without being sent. This condition and the overdue one above
                // are exclusive, so each file takes exactly one of the two branches.
                if (mediaVuelta.Estado == "Eliminar" || llegada >= DateTime.Now)
                {
                    // nombreDelArchivo must name the same file as file, without extension, because
                    // eliminarArchivo rebuilds the path under C:/local.
                    eliminarArchivo(nombreDelArchivo);
                }
            }
            catch (RemotingTimeoutException exception)
            {
                // Remoting and network failures show a resource message with a numbered title and
                // then call conexion3g.conecta(). The file is not deleted or renamed in any of
                // these paths.
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 9", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (RemotingException exception)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 10", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (ServerException exception)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error 11", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (TargetInvocationException exception)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 12", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (System.Net.WebException ex)
            {
                // A WebException is handled the same way as the remoting errors. Any other
                // exception falls to the final empty catch, which ends the method silently and
                // leaves the file as it was.
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 13", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (Exception exception)
            {
            }
            finally
            {
            }
        }

        #endregion

        private void CargarGrillaMVPorDespachar()
        {
            try
            {
                String[] arrayFilesXML;
                String elPath = @"C:/local";
                // The folder is created first so that Directory.GetFiles does not throw
                // DirectoryNotFoundException on a new machine.
                if (!Directory.Exists(elPath))
                {
                    System.IO.Directory.CreateDirectory(elPath);
                }

                // The search returns full paths, which procesarArchivo opens directly.
                arrayFilesXML = Directory.GetFiles(elPath, "*.xml");

                DataTable tablaMediasVueltasPorDespachar = new DataTable();
                tablaMediasVueltasPorDespachar.Columns.Add("identificador");
                tablaMediasVueltasPorDespachar.Columns.Add("chofer");
                tablaMediasVueltasPorDespachar.Columns.Add("codigoServicio");
                tablaMediasVueltasPorDespachar.Columns.Add("servicio");
                tablaMediasVueltasPorDespachar.Columns.Add("bandera");
                tablaMediasVueltasPorDespachar.Columns.Add("abreviaturaBandera");
                tablaMediasVueltasPorDespachar.Columns.Add("tipoDistribucionHoraria");
                tablaMediasVueltasPorDespachar.Columns.Add("codigoDistribucionHoraria");
                tablaMediasVueltasPorDespachar.Columns.Add("duracion");
                tablaMediasVueltasPorDespachar.Columns.Add("horaSalida");
                // This column takes its name from the field abreviaturaSectorComun, and the rows
                // below fill it through the same field.
                tablaMediasVueltasPorDespachar.Columns.Add(abreviaturaSectorComun);
                tablaMediasVueltasPorDespachar.Columns.Add("llega");
                tablaMediasVueltasPorDespachar.Columns.Add("banderaRegreso");
                tablaMediasVueltasPorDespachar.Columns.Add("abreviaturaBanderaRegreso");
                tablaMediasVueltasPorDespachar.Columns.Add("tipoDistribucionHorariaRegreso");
                tablaMediasVueltasPorDespachar.Columns.Add("codigoDistribucionHorariaRegreso");
                tablaMediasVueltasPorDespachar.Columns.Add("duracionRegreso");
                tablaMediasVueltasPorDespachar.Columns.Add("salidaRegreso");
                tablaMediasVueltasPorDespachar.Columns.Add("FechaCreacion");

                if (arrayFilesXML.Length != 0)
                {
                    // indiceFila counts the rows added so far, so Rows[indiceFila] is the row just
                    // added for the current file.
                    int indiceFila = 0; MediaVueltaDespacho mediaVuelta;

                    foreach (String file in arrayFilesXML)
                    {
                        try
                        {
                            mediaVuelta = procesarArchivo(file);
                            // Files for other views are parsed but skipped, and they add no row.
                            if (mediaVuelta.CodigoVista == codigoVista)
                            {
                                tablaMediasVueltasPorDespachar.Rows.Add();
                                tablaMediasVueltasPorDespachar.Rows[indiceFila]["identificador"] = mediaVuelta.IdentificadorCoche;
                                tablaMediasVueltasPorDespachar.Rows[indiceFila]["chofer"] = mediaVuelta.IdentificadorChofer;
                                tablaMediasVueltasPorDespachar.Rows[indiceFila]["codigoServicio"] = mediaVuelta.CodigoServicio;
                                tablaMediasVueltasPorDespachar.Rows[indiceFila]["servicio"] = mediaVuelta.IdentificadorServicio;
                                tablaMediasVueltasPorDespachar.Rows[indiceFila]["bandera"] = mediaVuelta.DescripcionBandera.TrimEnd();
                                tablaMediasVueltasPorDespachar.Rows[indiceFila]["abreviaturaBandera"] = mediaVuelta.AbreviaturaBandera;
                                tablaMediasVueltasPorDespachar.Rows[indiceFila]["tipoDistribucionHoraria"] = mediaVuelta.DescripcionTipoDistribucionHoraria;
                                tablaMediasVueltasPorDespachar.Rows[indiceFila]["codigoDistribucionHoraria"] = mediaVuelta.CodigoDistribucionHorariaIda;
                                tablaMediasVueltasPorDespachar.Rows[indiceFila]["duracion"] = mediaVuelta.Duracion;
                                // Times are shown as two-digit hour and minute: 7 h 5 min becomes
                                // "07:05". A time that was never set in the file shows "00:00".
                                tablaMediasVueltasPorDespachar.Rows[indiceFila]["horaSalida"] = mediaVuelta.SalidaIda.Hour.ToString("00") + ":" + mediaVuelta.SalidaIda.Minute.ToString("00");
                                tablaMediasVueltasPorDespachar.Rows[indiceFila][abreviaturaSectorComun] = mediaVuelta.SectorComunIda.Hour.ToString("00") + ":" + mediaVuelta.SectorComunIda.Minute.ToString("00");
                                tablaMediasVueltasPorDespachar.Rows[indiceFila]["llega"] = mediaVuelta.LlegadaIda.Hour.ToString("00") + ":" + mediaVuelta.LlegadaIda.Minute.ToString("00");
                                tablaMediasVueltasPorDespachar.Rows[indiceFila]["abreviaturaBanderaRegreso"] = mediaVuelta.AbreviaturaBanderaRetorno;
                                tablaMediasVueltasPorDespachar.Rows[indiceFila]["tipoDistribucionHorariaRegreso"] = mediaVuelta.DescripcionTipoDistribucionHorariaRetorno;
                                tablaMediasVueltasPorDespachar.Rows[indiceFila]["codigoDistribucionHorariaRegreso"] = mediaVuelta.CodigoDistribucionHorariaRegreso;
                                tablaMediasVueltasPorDespachar.Rows[indiceFila]["duracionRegreso"] = mediaVuelta.DuracionRetorno;
                                tablaMediasVueltasPorDespachar.Rows[indiceFila]["salidaRegreso"] = mediaVuelta.SalidaRetorno.Hour.ToString("00") + ":" + mediaVuelta.SalidaRetorno.Minute.ToString("00");
                                tablaMediasVueltasPorDespachar.Rows[indiceFila]["FechaCreacion"] = mediaVuelta.Fecha;

                                // The return flag description is written only when the file had
                                // it. Otherwise the cell keeps its empty value.
                                if (mediaVuelta.DescripcionBanderaRegreso != null)
                                {
                                    tablaMediasVueltasPorDespachar.Rows[indiceFila]["banderaRegreso"] = mediaVuelta.DescripcionBanderaRegreso.TrimEnd();
                                }

                                indiceFila++;
                            }
                        }
                        catch (Exception ex) { };
                    }
                }
                // The grid's data source and columns are cleared before rebinding, so its columns
                // are rebuilt from this table's columns.
                dgvMediasVueltasDespachadas.DataSource = null;
                dgvMediasVueltasDespachadas.Columns.Clear();
                dgvMediasVueltasDespachadas.DataSource = tablaMediasVueltasPorDespachar;

                CargarGrillaMVDespachadas();

                CambiarNombresGrillaDespachadas();
            }
            catch (Exception ex)
            {
                // This catch handles failures outside the per-file catch, such as creating or
                // listing the folder or binding the grid, and shows error 15.
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorArchivo.ToString(), "Error 15", MessageBoxButtons.OK);
            }
        }
    }
}
