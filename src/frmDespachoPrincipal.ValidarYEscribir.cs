/*
 * Checks whether a new or edited dispatch clashes with other dispatches, writes it to a local XML
 * file, sends it to the server and records the last outbound duration per bandera.
 * RangoColectivoDespachadoValido compares the form's times with each pending XML file in the local
 * folder. For a new dispatch it then asks ctrlDespachoDinamicoGIT.ValidarDespacho, and finally
 * compares common-sector times against the dispatched-trips grid within one minute either way.
 * EscribirArchivoMediaVuelta writes the file, reads it back through procesarArchivo, sends its
 * legs with InsertarActualizarDespacho, logs the call, and deletes the file or hands it to
 * moverArchivoError. The methods share form fields: nombreArchivo (empty means a new dispatch,
 * reset to empty after writing), codigoVehiculo (looked up by the validator and written into the
 * XML), codigoMediaVueltaDespacho and isFechaCorrecta.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using BibliotecaDespacho;
using System.IO;
using System.Data;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;
using Microsoft.Win32;
using System.Threading;
using System.Speech.Synthesis;
using Despacho.Resources;
using Timer = System.Windows.Forms.Timer;


namespace Despacho
{
    /// <summary>
    /// Proyecto de despacho dinámico
    /// </summary>
    public partial class frmDespachoPrincipal : System.Windows.Forms.Form
    {
        #region METODOS CODE BEHIND

        /// <summary>
        /// Al intentar despachar verifica que no haya otro despachado en sector comun
        /// o que no coincida con otra media vuelta
        /// </summary>
        private bool RangoColectivoDespachadoValido(DateTime dtSalida, DateTime dtLlegada, string identificadorColectivo, int codigoEmpresa,string grupoEmpresa, ref string mensajeError, ref bool isPuedeDespacharIgualmente)
        {

            // Day offsets added to every time parsed from the form's text boxes. Both are set
            // together and are only ever 0 or 1.
            double Dia = 0;
            double DiaRegreso = 0;

            // The text boxes hold only a time of day, so DateTime.Parse gives today's date. When
            // the departure's date is later than today's, one day is added to every
            // parsed time so it lines up with the stored legs.
            if (dtSalida.Date > DateTime.Now.Date)
            {
                Dia = 1;
                DiaRegreso = 1;
            }

            // EscribirArchivoMediaVuelta writes its files to this same folder. The folder is
            // created when missing so that Directory.GetFiles, which throws on a missing
            // directory, can run.
            string path = @"C:/local";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            string[] filsEntries = System.IO.Directory.GetFiles(path,"*.xml");
            if (filsEntries.Length > 0)
            {
                foreach (string fileName in filsEntries)
                {
                    // The XmlDocument loads the file with no resolver for external resources. A
                    // malformed file makes Load throw, which ends the whole validation with that
                    // exception.
                    XmlDocument document = new XmlDocument();
                    document.XmlResolver = null;
                    document.Load(Path.GetFullPath(fileName));
                    // mv carries the stored trip's legs (SalidaIda, LlegadaIda, LlegadaRetorno),
                    // its return bandera and its vehicle identifier, which every branch below
                    // compares with.
                    MediaVueltaDespacho mv = procesarArchivo(fileName);
                    // A return bandera of -1 or 0 marks a stored trip without a return leg, so
                    // only its outbound window from SalidaIda to LlegadaIda is used.
                    if (mv.CodigoBanderaRegreso == -1 || mv.CodigoBanderaRegreso == 0) //TENGO QUE DESPACHAR EN SECTOR COMUN
                    {
                        // A return time box holding exactly "  :" is treated as no return time
                        // entered, so only the outbound departure and arrival are compared in the
                        // else branch.
                        if (txtSalidaReg.Text != "  :")
                        {

                            // && binds tighter than ||, so this is true when the new departure
                            // lies inside the stored outbound window, or when the new return ends
                            // inside it. The return end is return departure plus txtEspera plus
                            // txtDurRegreso minutes. Example: return departure 10:00, espera 5,
                            // duration 40 gives 10:45, which lies inside a stored 10:30–11:15
                            // window.
                            if (DateTime.Parse(txtSale.Text.ToString()).AddDays(Dia) >= mv.SalidaIda && DateTime.Parse(txtSale.Text.ToString()).AddDays(Dia) <= mv.LlegadaIda || (DateTime.Parse(txtSalidaReg.Text.ToString()).AddMinutes(int.Parse(txtEspera.Text.ToString())).AddMinutes(int.Parse(txtDurRegreso.Text.ToString())).AddDays(DiaRegreso)) >= mv.SalidaIda && (DateTime.Parse(txtSalidaReg.Text.ToString()).AddMinutes(int.Parse(txtEspera.Text.ToString())).AddMinutes(int.Parse(txtDurRegreso.Text.ToString())).AddDays(DiaRegreso)) <= mv.LlegadaIda)
                            {
                                // Only a new dispatch (nombreArchivo empty) is blocked by a
                                // pending-file overlap. When an existing one is being edited,
                                // overlaps found here are ignored.
                                if (nombreArchivo == "")
                                {
                                    // This branch compares the vehicle in the text box, while the
                                    // other three branches compare the identificadorColectivo
                                    // parameter.
                                    if (txtIdentificador.Text == mv.IdentificadorCoche)
                                    {
                                        // isPuedeDespacharIgualmente false means the caller gets a
                                        // clash that the user cannot override.
                                        mensajeError = Despacho.Resources.Resources.mensajeCocheOcupado.ToString();
                                        isPuedeDespacharIgualmente = false;
                                        return false;
                                    }
                                }
                            }


                        }
                        else
                        {
                            // Without a return, a clash is the new departure or the new arrival
                            // (txtLlegada) falling inside the stored outbound window, bounds
                            // included.
                            if (DateTime.Parse(txtSale.Text.ToString()).AddDays(Dia) >= mv.SalidaIda && DateTime.Parse(txtSale.Text.ToString()).AddDays(Dia) <= mv.LlegadaIda || DateTime.Parse(txtLlegada.Text.ToString()).AddDays(Dia) >= mv.SalidaIda && DateTime.Parse(txtLlegada.Text.ToString()).AddDays(Dia) <= mv.LlegadaIda)
                            {
                                if (nombreArchivo == "")
                                {
                                    if (mv.IdentificadorCoche == identificadorColectivo)
                                    {
                                        mensajeError = Despacho.Resources.Resources.mensajeCocheOcupado.ToString();
                                        isPuedeDespacharIgualmente = false;
                                        return false;
                                    }
                                }
                            }
                        }

                    }
                    else //TENGO QUE DESPACHAR PASILLO COMUN
                    {
                        // The stored trip has a return leg, so its window stretches from SalidaIda
                        // to LlegadaRetorno and covers the whole round trip.
                        if (txtSalidaReg.Text != "  :")
                        {
                            if (((DateTime.Parse(txtSale.Text.ToString()).AddDays(Dia) >= mv.SalidaIda && DateTime.Parse(txtSale.Text.ToString()).AddDays(Dia) <= mv.LlegadaRetorno) || (DateTime.Parse(txtSalidaReg.Text.ToString()).AddDays(DiaRegreso) >= mv.SalidaIda && DateTime.Parse(txtSalidaReg.Text.ToString()).AddDays(DiaRegreso) <= mv.LlegadaRetorno)) && mv.IdentificadorCoche == txtIdentificador.Text)
                            {
                                if (nombreArchivo == "")
                                {
                                    if (mv.IdentificadorCoche == identificadorColectivo)
                                    {
                                        mensajeError = Despacho.Resources.Resources.mensajeCocheOcupado.ToString();
                                        isPuedeDespacharIgualmente = false;
                                        return false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without a new return, only the new departure is tested against the
                            // stored round-trip window. The new arrival is not checked in this
                            // branch.
                            if (DateTime.Parse(txtSale.Text.ToString()).AddDays(Dia) >= mv.SalidaIda && DateTime.Parse(txtSale.Text.ToString()).AddDays(Dia) <= mv.LlegadaRetorno)
                            {
                                if (nombreArchivo == "")
                                {
                                    if (mv.IdentificadorCoche == identificadorColectivo)
                                    {
                                        mensajeError = Despacho.Resources.Resources.mensajeCocheOcupado.ToString();
                                        isPuedeDespacharIgualmente = false;
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //Antes de empezar a validar
            //debo asociar el codigoVehiculo por el identificador
            string mensajeValidacion = "";
            if (nombreArchivo != "")//Estoy editando
            {
                mensajeValidacion = "";
            }
            else
            {
                // Rows[0] expects the identifier to match a vehicle. An identifier with no row
                // makes the indexer throw.
                DataTable table = ctrlDespachoDinamicoGIT.RecuperarVehiculoPorIdentificador(Convert.ToInt32(codigoGrupo), codigoEmpresa, txtIdentificador.Text);
                // This field is what EscribirArchivoMediaVuelta writes into the CodigoVehiculo
                // element, so this lookup has to run before a new dispatch is written.
                codigoVehiculo = int.Parse(table.Rows[0]["codigoVehiculo"].ToString());
                // A one-row table holding the new trip's time range, in the shape ValidarDespacho
                // takes. Its start uses Dia and its end uses DiaRegreso, which always hold the
                // same value.
                DataTable dtRangoMediaVueltaADespachar = new DataTable();
                dtRangoMediaVueltaADespachar.Columns.Add("fechaHoraDesde");
                dtRangoMediaVueltaADespachar.Columns.Add("fechaHoraHasta");
                dtRangoMediaVueltaADespachar.Rows.Add();
                dtRangoMediaVueltaADespachar.Rows[0]["fechaHoraDesde"] = Convert.ToDateTime(txtSale.Text).AddDays(Dia);
                dtRangoMediaVueltaADespachar.Rows[0]["fechaHoraHasta"] = Convert.ToDateTime(txtLlegada.Text).AddDays(DiaRegreso);

                // The server answers "ok" when the vehicle and chofer are free for the range. Any
                // other text sends control to the dialogs below.
                mensajeValidacion = ctrlDespachoDinamicoGIT.ValidarDespacho(Convert.ToInt32(codigoGrupo), codigoEmpresa, 0, Convert.ToInt32(table.Rows[0]["codigoVehiculo"]), Convert.ToInt32(cboChofer.SelectedValue), dtRangoMediaVueltaADespachar);

            }
            // Only a server "ok" leads to the common-sector checks against the dispatched grid.
            if (mensajeValidacion == "ok")
            {
                //Controlar que no coincida con alguna media vuelta despachada
                bool isValidoIda = DespachoValidoEnSectorComunGrillaDespachadas(DateTime.Parse(txtSectorComun.Text).AddDays(Dia), ref isPuedeDespacharIgualmente);
                // Stays true when the return box is unchecked or when there is no common sector
                // (codigoSectorComun -1), so only the outbound leg decides then.
                bool isValidoRegreso = true;
                if (chkRegreso.Checked)
                {
                    if (codigoSectorComun != -1)
                    {
                        string fechaRegreso = DateTime.Parse(DateTime.Now.ToShortDateString()).AddDays(DiaRegreso).ToString();
                        // Minutes from the return departure to the common sector, worked out by
                        // the server from the return bandera, the distribution type and the return
                        // duration.
                        string minutosSectorComun = ctrlDespachoDinamicoGIT.CalcularMinutosEntreSectorComunYSalida(Convert.ToInt32(codigoGrupo), int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString()), int.Parse(cboTipoDeDistribucionHorariaVistaRegreso.SelectedValue.ToString()), int.Parse(txtDurRegreso.Text), codigoSectorComun).ToString();
                        // Common-sector time of the return leg, built from date plus return
                        // departure plus minutes. Example: DiaRegreso 0, txtSalidaReg 14:20 and 25
                        // minutes give today at 14:45.
                        DateTime sectorComunRegreso = DateTime.Parse(fechaRegreso).Add(TimeSpan.Parse(txtSalidaReg.Text)).AddMinutes(double.Parse(minutosSectorComun));
                        isValidoRegreso = DespachoValidoEnSectorComunGrillaDespachadasRegreso(DateTime.Parse(sectorComunRegreso.ToString()), ref isPuedeDespacharIgualmente);
                    }
                    else
                    {
                        isValidoRegreso = true;
                    }
                }

                // With both legs clear, the grid is checked once more for the same vehicle at the
                // outbound common-sector time.
                if (isValidoIda && isValidoRegreso)
                {
                    // This runs only after the outbound check passed for the same time and grid.
                    // Any row found inside the window here must therefore carry the same
                    // identifier, so this fails exactly when the vehicle already passes that
                    // point.
                    if (!DespachoValidoDespachoEnSectorComunGrillaADespachar(DateTime.Parse(txtSectorComun.Text).AddDays(Dia), ref isPuedeDespacharIgualmente))
                    {
                        mensajeError = Despacho.Resources.Resources.mensajeRangoMediaVuelta.ToString();
                        // True lets the caller offer to dispatch anyway despite the range message.
                        isPuedeDespacharIgualmente = true;
                        return false;
                    }
                }
                else
                {
                    // The message names which leg clashed: both legs, outbound only, or, in the
                    // last branch, return only.
                    if (!isValidoIda && !isValidoRegreso)
                    {
                        mensajeError = Despacho.Resources.Resources.mensajeRangoIdaVuelta.ToString();
                    }
                    else if (!isValidoIda && isValidoRegreso)
                    {
                        mensajeError = Despacho.Resources.Resources.mensajeRangoIda.ToString();
                    }
                    else
                    {
                        mensajeError = Despacho.Resources.Resources.mensajeRangoVuelta.ToString();
                    }
                    // Grid clashes can be overridden, so the flag is set to true here, replacing
                    // whatever the check methods set.
                    isPuedeDespacharIgualmente = true;
                    return false;
                }
            }
            else
            {
                // A server answer starting with "chofer" gets its own warning. Either dialog
                // defaults to Cancel (Button2), and OK returns true, meaning go ahead.
                if (mensajeValidacion.StartsWith("chofer"))
                {
                    DialogResult res1 = MessageBox.Show(Despacho.Resources.Resources.mensajeColectivoEnOtraVista2.ToString(), Despacho.Resources.Resources.cartelAdvertencia.ToString(), MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                    if (res1 == DialogResult.OK)
                    {
                        isPuedeDespacharIgualmente = true;
                        return true;
                    }
                    else
                    {
                        isPuedeDespacharIgualmente = false;
                        return false;
                    }
                }
                else
                {
                    // This dialog handles every other non-"ok" answer, including the empty one
                    // left when editing.
                    DialogResult res1 = MessageBox.Show(Despacho.Resources.Resources.mensajeVehiculoDespachado.ToString(), Despacho.Resources.Resources.cartelAdvertencia.ToString(), MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                    if (res1 == DialogResult.OK)
                    {
                        isPuedeDespacharIgualmente = true;
                        return true;
                    }
                    else
                    {
                        isPuedeDespacharIgualmente = false;
                        return false;
                    }
                }
            }
            // Reached only when the server said "ok" and every grid check passed.
            return true;
        }

        /// <summary>
        /// Controla que no coincida con ninguna media vuelta despachada en la bd, es decir:
        /// Aquellas que aparecen en la grilla de despachadas
        /// </summary>
        private bool DespachoValidoEnSectorComunGrillaDespachadas(DateTime sectorComun, ref bool isPuedeDespacharIgualmente)
        {
            // A row clashes when its common-sector time is within one minute of the new one,
            // bounds included. Example: new 10:30:00 against a row at 10:31:00 falls inside the
            // window, and against 10:31:01 it does not.
            DateTime sectorId;
            for (int i = 0; i < dgvMediasVueltasDespachadas.RowCount; i++)
            {
                // Empty sectorComun cells are skipped, as in the return variant.
                if (dgvMediasVueltasDespachadas.Rows[i].Cells["sectorComun"].Value.ToString() == "")
                {
                    continue;
                }
                sectorId = DateTime.Parse(dgvMediasVueltasDespachadas.Rows[i].Cells["sectorComun"].Value.ToString());
                // The cell text is parsed with DateTime.Parse, so a time-only value lands on
                // today's date, the same base the caller's txtSectorComun parse uses.
                if (sectorComun <= sectorId.AddMinutes(1) && sectorComun >= sectorId.AddMinutes(-1))
                {
                    //Aprovechando que recorro el ciclo chequeo si no tengo el mismo coche
                    if (txtIdentificador.Text.TrimEnd(new char[0]) != dgvMediasVueltasDespachadas.Rows[i].Cells["identificadorVehiculo"].Value.ToString().TrimEnd(new char[0]))
                    {
                        isPuedeDespacharIgualmente = false;
                        return false;
                    }
                }
            }
            // No row within the window belongs to another vehicle. The flag is left as the caller
            // passed it.
            return true;
        }

        /// <summary>
        /// Cuando tildo retorno controlar que el inicio del retorno coincida con alguna media vuelta ida
        /// cuyo sector comun se corresponda con el punto de paso comun de retorno.
        /// Aunque ahora no se controla lo del inicio del retorno en el despacho sino cuando se recupera la
        /// nueva media vuelta panachadas retorno en la grilla del despacho.
        /// </summary>
        private bool DespachoValidoEnSectorComunGrillaDespachadasRegreso(DateTime sectorComun,ref bool isPuedeDespacharIgualmente)
        {
            DateTime sectorId;
            // Unlike the outbound check, a clash with the same vehicle also fails, but only for a
            // new dispatch. A clash with a different vehicle always fails.
            for (int i = 0; i < dgvMediasVueltasDespachadas.RowCount; i++)
            {
                //Capaz que alguna media vuelta es sólo de ida aún y cuando habitualmente no es así, hay casos excepcionales como este
                if (dgvMediasVueltasDespachadas.Rows[i].Cells["sectorComun"].Value.ToString() != "")
                {
                    sectorId = DateTime.Parse(dgvMediasVueltasDespachadas.Rows[i].Cells["sectorComun"].Value.ToString());
                    if (sectorComun <= sectorId.AddMinutes(1) && sectorComun >= sectorId.AddMinutes(-1))
                    {
                        // Both identifiers have trailing white space trimmed before being
                        // compared.
                        if (txtIdentificador.Text.TrimEnd(new char[0]) == dgvMediasVueltasDespachadas.Rows[i].Cells["identificadorVehiculo"].Value.ToString().TrimEnd(new char[0]))
                        {
                            // When editing (nombreArchivo not empty), the trip's own row may sit
                            // at this time, so the loop goes on.
                            if (nombreArchivo == "")
                            {
                                isPuedeDespacharIgualmente = false;
                                return false;
                            }
                        }
                        else
                        {
                            isPuedeDespacharIgualmente = false;
                            return false;
                        }
                    }
                }
            }
            // Unlike the outbound variant, a pass sets the flag to true and overwrites any value
            // already set through the shared ref.
            isPuedeDespacharIgualmente = true;
            return true;
        }

        /// <summary>
        /// Esto es cuando el despacho que estoy por despachar que coincida con al menos una de la grilla
        /// de despacho y con el mismo identificador lance un mensaje que me pregunte si quiero despachar
        /// igualmente
        /// </summary>
        private bool DespachoValidoDespachoEnSectorComunGrillaADespachar(DateTime sectorComun, ref bool isPuedeDespacharIgualmente)
        {
            //Aprovechando que recorro el grid aproveché y chequeo si el identificador coincide
            DateTime sectorId;
            // This scans the same dgvMediasVueltasDespachadas grid that the two checks above use,
            // not a separate grid of pending trips.
            for (int i = 0; i < dgvMediasVueltasDespachadas.RowCount; i++)
            {
                if (dgvMediasVueltasDespachadas.Rows[i].Cells["sectorComun"].Value.ToString() == "")
                {
                    continue;
                }
                sectorId = DateTime.Parse(dgvMediasVueltasDespachadas.Rows[i].Cells["sectorComun"].Value.ToString());
                // The first row inside the one-minute window decides the result. The same vehicle
                // gives false and not overridable, and another vehicle gives false and
                // overridable.
                if (sectorComun <= sectorId.AddMinutes(1) && sectorComun >= sectorId.AddMinutes(-1))
                {
                    if (txtIdentificador.Text.TrimEnd(new char[0]) == dgvMediasVueltasDespachadas.Rows[i].Cells["identificadorVehiculo"].Value.ToString().TrimEnd(new char[0]))
                    {
                        isPuedeDespacharIgualmente = false;
                        return false;
                    }
                    isPuedeDespacharIgualmente = true;
                    return false;
                }

            }
            // No row fell inside the window.
            return true;
        }

        /// <summary>
        /// Metodo que despacha el XML
        /// </summary>
        private int EscribirArchivoMediaVuelta(int codigoMediaVuelta, int codigoChofer, int codigoDistribucionHorariaIda, int duracion, string estado, DateTime fechaCreacion, DateTime llega, DateTime sale, string identificadorServicio, string identificadorVehiculo, int codigoEmpresa, int codigoDistribucionHorariaRegreso, int duracionRegreso, DateTime llegaRegreso, DateTime saleRegreso, int codigoVista, string codigoGrupoEmpresa, string abreviaturaBandera, string abreviaturaBanderaRegreso, int codigoServicio, string tipoDistribucionHorariaIda, string tipoDistribucionHorariaRegreso, DateTime SectorComunIda, DateTime SectorComunRegreso, int codigoBandera, int codigoBanderaRegreso, DateTime fechaHoraPuntoDePasoComunRegreso, string identificadorChofer, string descripcionLinea,string descripcionHorario, int codigoTipoDistribucionHoraria, int codigoTipoDistribucionHorariaRegreso, string descripcionTipoDistribucionHorariaIda, string descripcionTipoDistribucionHorariaRegreso, int ordenBandera, int ordenBanderaRegreso, string colorBandera, string descripcionBandera, string descripcionBanderaRegreso)
        {
            // Records the last stage reached, so the error log line says where an exception
            // happened.
            string paso = "";
            try
            {
                #region CAMBIAR EN EL TIEMPO

                // Reset on each call. Only when it ends up true are the legs sent to the server
                // below.
                isFechaCorrecta = false;

                //Obtengo diferencia entre la hora actual y la salida de la media vuelta
                TimeSpan Dif = DateTime.Now - sale;

                //Obtengo diferencia entre la salida de la media vuelta y la hora actual
                TimeSpan Dif2 = sale - DateTime.Now;

                //Comparo para ver si la hora es inferior al horario maximo o similar
                bool isDiaValido;
                // Dif.Hours is the hours part of the TimeSpan (−23 to 23), not its total hours.
                // When the validarDiaProximo parameter is true, both branches give true. When it
                // is false, isDiaValido is true only if the hours part of the time since departure
                // is over 15. Example: departure 16 hours ago passes, 5 hours ago does not.
                if ((int.Parse(Dif.Hours.ToString()) > 0 && recuperarParametros(validarDiaProximo) == true) ||
                    (int.Parse(Dif.Hours.ToString()) > 15 && recuperarParametros(validarDiaProximo) == false
                    ))
                {
                    isDiaValido = true;
                }
                else
                {
                    isDiaValido = recuperarParametros(validarDiaProximo);
                }

                // Otherwise Dif2.Hours is 0 or more when departure is now or later, or less than
                // an hour ago, because Hours truncates toward zero. Example: 30 minutes ago gives
                // 0 and passes, 2 hours ago gives −2 and fails.
                if (isDiaValido)
                {
                    isFechaCorrecta = true;
                }
                else if (Dif2.Hours >= 0)
                {
                    isFechaCorrecta = true;
                }
                #endregion
                paso = "1";
                // The name comes from fechaCreacion down to the second. A second dispatch created
                // in the same second overwrites the file, because XmlTextWriter creates or
                // truncates it.
                string path1 = @"C:/local/" + fechaCreacion.ToString("yyyyMMddHHmmss") + ".xml";
                string path2 = @"C:/local/" + nombreArchivo + ".xml";
                string path3 = @"C:/local/" + nombreArchivo + ".ed";
                // When editing, the old .xml and its .ed companion are removed before the new file
                // is written.
                if (nombreArchivo != "")
                {
                    if (File.Exists(path2))
                    {
                        File.Delete(path2);
                    }
                    if (File.Exists(path3))
                    {
                        File.Delete(path3);
                    }
                }
                // The file is written in ISO-8859-1 with indentation. The root element
                // MediasVueltas holds one child per field.
                XmlTextWriter writer = new XmlTextWriter(path1, Encoding.GetEncoding("iso-8859-1"));
                writer.Formatting = System.Xml.Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("MediasVueltas");
                // IDServer is written only for a trip that already has a server code. A new
                // dispatch passes 0 and gets none.
                if (codigoMediaVuelta != 0)
                {
                    writer.WriteStartElement("", "IDServer", "");
                    writer.WriteString(codigoMediaVuelta.ToString());
                    writer.WriteEndElement();
                }
                #region MODIFICADOS
                writer.WriteStartElement("", "CodigoServicio", "");
                writer.WriteString(codigoServicio.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("", "CodigoBandera", "");
                writer.WriteString(codigoBandera.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("", "Duracion", "");
                writer.WriteString(duracion.ToString());
                writer.WriteEndElement();

                // Dates are written as dd/MM/yyyy HH:mm:ss, the text that procesarArchivo reads
                // back a few lines later.
                writer.WriteStartElement("", "SalidaIda", "");
                writer.WriteString(sale.ToString("dd/MM/yyyy HH:mm:ss"));
                writer.WriteEndElement();

                writer.WriteStartElement("", "LlegadaIda", "");
                writer.WriteString(llega.ToString("dd/MM/yyyy HH:mm:ss"));
                writer.WriteEndElement();

                // codigoVehiculo, codigoLinea and codigoHorario come from form fields, not from
                // the parameters. For a new dispatch codigoVehiculo is the one
                // RangoColectivoDespachadoValido looked up.
                writer.WriteStartElement("", "CodigoVehiculo", "");
                writer.WriteString(codigoVehiculo.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("", "IdentificadorVehiculo", "");
                writer.WriteString(identificadorVehiculo.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("", "CodigoChofer", "");
                writer.WriteString(codigoChofer.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("", "FechaCreacion", "");
                writer.WriteString(fechaCreacion.ToString("dd/MM/yyyy HH:mm:ss"));
                writer.WriteEndElement();

                writer.WriteStartElement("", "CodigoLinea", "");
                writer.WriteString(codigoLinea.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("", "CodigoHorario", "");
                writer.WriteString(codigoHorario.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("", "CodigoTipoDistribucionHoraria", "");
                writer.WriteString(codigoTipoDistribucionHoraria.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("", "CodigoDistribucionHorariaIda", "");
                writer.WriteString(codigoDistribucionHorariaIda.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("", "CodigoVista", "");
                writer.WriteString(codigoVista.ToString());
                writer.WriteEndElement();

                // Only HH:mm is kept, so the common-sector date and seconds are not stored.
                writer.WriteStartElement("", "SectorComun", "");
                writer.WriteString(SectorComunIda.ToString("HH:mm"));
                writer.WriteEndElement();

                writer.WriteStartElement("", "Estado", "");
                writer.WriteString("Pendiente");//siempre pendiente no estado
                writer.WriteEndElement();

                writer.WriteStartElement("", "AbreviaturaBandera", "");
                writer.WriteString(abreviaturaBandera);
                writer.WriteEndElement();

                writer.WriteStartElement("", "IdentificadorChofer", "");
                writer.WriteString(identificadorChofer);
                writer.WriteEndElement();

                writer.WriteStartElement("", "DescripcionLinea", "");
                writer.WriteString(descripcionLinea);
                writer.WriteEndElement();

                writer.WriteStartElement("", "DescripcionHorario", "");
                writer.WriteString(descripcionHorario);
                writer.WriteEndElement();

                writer.WriteStartElement("", "DescripcionTipoDistribucionHorariaIda", "");
                writer.WriteString(descripcionTipoDistribucionHorariaIda);
                writer.WriteEndElement();

                writer.WriteStartElement("", "IdentificadorServicio", "");
                writer.WriteString(identificadorServicio);
                writer.WriteEndElement();

                writer.WriteStartElement("", "EnEdicion", "");
                writer.WriteString("False");
                writer.WriteEndElement();

                writer.WriteStartElement("", "ColorBandera", "");
                writer.WriteString(colorBandera);
                writer.WriteEndElement();

                writer.WriteStartElement("", "DescripcionBandera", "");
                writer.WriteString(descripcionBandera);
                writer.WriteEndElement();

                writer.WriteStartElement("", "OrdenBandera", "");
                writer.WriteString(ordenBandera.ToString());
                writer.WriteEndElement();

                // Written as the fixed text "0000" on every file.
                writer.WriteStartElement("", "codigoMediaVueltaADespacharIda", "");
                writer.WriteString("0000");
                writer.WriteEndElement();

                // Return elements are written only when the return abbreviation is neither empty
                // nor "-1". Without them the file describes an outbound-only trip.
                if (abreviaturaBanderaRegreso != "" && abreviaturaBanderaRegreso != "-1")
                {
                    #region FLUJO NORMAL
                    writer.WriteStartElement("", "CodigoBanderaRegreso", "");
                    writer.WriteString(codigoBanderaRegreso.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("", "DuracionRegreso", "");
                    writer.WriteString(duracionRegreso.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("", "SalidaRegreso", "");
                    writer.WriteString(saleRegreso.ToString("dd/MM/yyyy HH:mm:ss"));
                    writer.WriteEndElement();

                    writer.WriteStartElement("", "LlegadaRegreso", "");
                    writer.WriteString(llegaRegreso.ToString("dd/MM/yyyy HH:mm:ss"));
                    writer.WriteEndElement();

                    writer.WriteStartElement("", "CodigoTipoDistribucionHorariaRegreso", "");
                    writer.WriteString(codigoTipoDistribucionHorariaRegreso.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("", "CodigoDistribucionHorariaRegreso", "");
                    writer.WriteString(codigoDistribucionHorariaRegreso.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("", "SectorComunRegreso", "");
                    writer.WriteString(SectorComunRegreso.ToString("HH:mm"));
                    writer.WriteEndElement();

                    writer.WriteStartElement("", "AbreviaturaBanderaRegreso", "");
                    writer.WriteString(abreviaturaBanderaRegreso);
                    writer.WriteEndElement();

                    writer.WriteStartElement("", "DescripcionTipoDistribucionHorariaRegreso", "");
                    writer.WriteString(descripcionTipoDistribucionHorariaRegreso);
                    writer.WriteEndElement();

                    writer.WriteStartElement("", "DescripcionBanderaRegreso", "");
                    writer.WriteString(descripcionBanderaRegreso);
                    writer.WriteEndElement();

                    writer.WriteStartElement("", "OrdenBanderaRegreso", "");
                    writer.WriteString(ordenBanderaRegreso.ToString());
                    writer.WriteEndElement();
                    #endregion
                }
                #endregion

                writer.WriteEndElement();
                writer.WriteEndDocument();

                // Close flushes and releases the file so that procesarArchivo can reopen it just
                // below.
                writer.Close();

                string path = @"C:/local";
                if (!Directory.Exists(path))
                {
                    paso = "2";
                    Directory.CreateDirectory(path);
                }
                string[] filsEntries = System.IO.Directory.GetFiles(path, fechaCreacion.ToString("yyyyMMddHHmmss") + ".xml");
                if (filsEntries.Length > 0)
                {
                    foreach (string fileName in filsEntries)
                    {
                        try
                        {
                            paso = "3";
                            // The file is read back into mv and deleted only after the server
                            // has answered.
                            MediaVueltaDespacho mv = procesarArchivo(fileName);
                            paso = "4";
                            DataTable tablaMediasVueltasDespachar = new DataTable();
                            tablaMediasVueltasDespachar.Columns.Add("id");
                            string salida = "";
                            int codigoRelacionCoches = 0;//como es un despacho casero no me llega el código del coche
                            int codigoInterfazDespacho = 3; //3 es que despacho en la plataforma propia
                            // When the date check failed, nothing is sent or logged and salida
                            // stays empty.
                            if (isFechaCorrecta)
                            {
                                // One log file per company and day. Example: company 7 writes to a
                                // name beginning "DESPACHO_007_" followed by today's date.
                                string nombreArchivoLog = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                                string strLogDespacho = "";
                                DataTable dtRangoMediaVuelta = new DataTable();
                                dtRangoMediaVuelta.Columns.Add("codigoMediaVueltaDespacho");
                                dtRangoMediaVuelta.Columns.Add("codigoMediaVueltaPlantilla");
                                dtRangoMediaVuelta.Columns.Add("fechaHoraDesde");
                                dtRangoMediaVuelta.Columns.Add("codigoBanderaGenerada");
                                dtRangoMediaVuelta.Columns.Add("codigoTipoDistribucionHorariaGenerada");
                                dtRangoMediaVuelta.Columns.Add("duracion");
                                dtRangoMediaVuelta.Columns.Add("fechaHoraHasta");
                                dtRangoMediaVuelta.Columns.Add("orden");
                                // Row 0 always describes the outbound leg, built from the values
                                // read back from the file, not from the parameters.
                                dtRangoMediaVuelta.Rows.Add();
                                dtRangoMediaVuelta.Rows[0]["codigoMediaVueltaDespacho"] = 0;
                                dtRangoMediaVuelta.Rows[0]["codigoMediaVueltaPlantilla"] = 0;
                                dtRangoMediaVuelta.Rows[0]["fechaHoraDesde"] = mv.SalidaIda;
                                dtRangoMediaVuelta.Rows[0]["codigoBanderaGenerada"] = mv.CodigoBandera;
                                dtRangoMediaVuelta.Rows[0]["codigoTipoDistribucionHorariaGenerada"] = mv.CodigoTipoDistribucionHoraria;
                                dtRangoMediaVuelta.Rows[0]["duracion"] = mv.Duracion;
                                dtRangoMediaVuelta.Rows[0]["fechaHoraHasta"] = mv.LlegadaIda;
                                dtRangoMediaVuelta.Rows[0]["orden"] = mv.OrdenBandera;
                                // Row 1 is added only when the read-back return bandera is neither
                                // -1 nor 0. Both branches make the same server call and differ in
                                // that row and in the log text.
                                if (mv.CodigoBanderaRegreso != -1 && mv.CodigoBanderaRegreso != 0)
                                {
                                    dtRangoMediaVuelta.Rows.Add();
                                    dtRangoMediaVuelta.Rows[1]["codigoMediaVueltaDespacho"] = 0;
                                    dtRangoMediaVuelta.Rows[1]["codigoMediaVueltaPlantilla"] = 0;
                                    dtRangoMediaVuelta.Rows[1]["fechaHoraDesde"] = mv.SalidaRetorno;
                                    dtRangoMediaVuelta.Rows[1]["codigoBanderaGenerada"] = mv.CodigoBanderaRegreso;
                                    dtRangoMediaVuelta.Rows[1]["codigoTipoDistribucionHorariaGenerada"] = mv.CodigoTipoDistribucionHorariaRegreso;
                                    dtRangoMediaVuelta.Rows[1]["duracion"] = mv.DuracionRetorno;
                                    dtRangoMediaVuelta.Rows[1]["fechaHoraHasta"] = mv.LlegadaRetorno;
                                    dtRangoMediaVuelta.Rows[1]["orden"] = mv.OrdenBanderaRegreso;

                                    strLogDespacho = DateTime.Now.ToString("HH:mm:ss") + ", Se envió un despacho con retorno. Empresa: " + codigoEmpresa + ", Media Vuelta: " + codigoMediaVuelta + ", Horario: " + mv.CodigoHorario + ", Servicio: " + mv.CodigoServicio + ", Coche: " + mv.CodigoCoche + ", Chofer: " + mv.codigoChofer + ", Usuario: " + codigoRelacionCoches + ", Origen: " + codigoInterfazDespacho + ", Vista: " + mv.CodigoVista + ", Bandera ida: " + mv.CodigoBandera + ", Tipo distribucion ida: " + mv.CodigoTipoDistribucionHoraria + ", Sale ida: " + mv.SalidaIda + ", Llega ida: " + mv.LlegadaIda + ", Duracion ida: " + mv.Duracion + ", Bandera vuelta: " + mv.CodigoBanderaRegreso + ", Tipo distribucion vuelta: " + mv.CodigoTipoDistribucionHorariaRegreso + ", Sale vuelta: " + mv.SalidaRetorno + ", Llega vuelta: " + mv.LlegadaRetorno + ", Duracion vuelta: " + mv.DuracionRetorno;
                                    paso = "5";
                                    // codigoRelacionCoches is 0 and codigoInterfazDespacho is 3
                                    // for every dispatch sent from here.
                                    salida = ctrlDespachoDinamicoGIT.InsertarActualizarDespacho(int.Parse(codigoGrupo), codigoEmpresa, codigoMediaVuelta, mv.CodigoHorario, mv.CodigoServicio, mv.CodigoCoche, mv.codigoChofer, dtRangoMediaVuelta, codigoRelacionCoches, codigoInterfazDespacho, mv.CodigoVista);

                                }
                                else
                                {
                                    //estoy en la parte de despachando sin retorno , pero el registro gcod es el mismo
                                    //Estoy anulando el registro gcod de ida, para volver a despacharlo ahora con el sentido de vuelta
                                    strLogDespacho = DateTime.Now.ToString("HH:mm:ss") + ", Se envió un despacho sin retorno. Empresa: " + codigoEmpresa + ", Media Vuelta: " + codigoMediaVuelta + ", Horario: " + mv.CodigoHorario + ", Servicio: " + mv.CodigoServicio + ", Coche: " + mv.CodigoCoche + ", Chofer: " + mv.codigoChofer + ", Usuario: " + codigoRelacionCoches + ", Origen: " + codigoInterfazDespacho + ", Vista: " + mv.CodigoVista + ", Bandera ida: " + mv.CodigoBandera + ", Tipo distribucion ida: " + mv.CodigoTipoDistribucionHoraria + ", Sale ida: " + mv.SalidaIda + ", Llega ida: " + mv.LlegadaIda + ", Duracion ida: " + mv.Duracion;
                                    paso = "5b";
                                    salida = ctrlDespachoDinamicoGIT.InsertarActualizarDespacho(int.Parse(codigoGrupo), codigoEmpresa, codigoMediaVuelta, mv.CodigoHorario, mv.CodigoServicio, mv.CodigoCoche, mv.codigoChofer, dtRangoMediaVuelta, codigoRelacionCoches, codigoInterfazDespacho, mv.CodigoVista);
                                }

                                // The log line is written after the server call returns. If that
                                // call throws, the catch below logs the error instead.
                                ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreArchivoLog, strLogDespacho);
                            }
                            // The reply is expected as "code|ok". Example: "1234|ok" stores "1234"
                            // in codigoMediaVueltaDespacho. An empty salida, as when
                            // isFechaCorrecta was false, has no index 1, so the indexer throws and
                            // the catch below handles it.
                            if (salida.Split('|')[1] == "ok")
                            {
                                paso = "6";
                                codigoMediaVueltaDespacho = (salida.Split('|')[0]);
                            }
                            // The file is deleted whether or not the reply said ok, as long as
                            // nothing above threw.
                            File.Delete(fileName);
                        }
                        catch (Exception exer)
                        {
                            // A failure for this file is logged with its paso, and the file goes
                            // to moverArchivoError instead of being deleted. The method then
                            // carries on.
                            string nombreArchivoLog = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                            string strLogDespacho = DateTime.Now.ToString("HH:mm:ss") + ", Error en EscribirArchivoMediaVuelta. Excepcion: " + exer.Message + ". Linea: " + paso;
                            ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreArchivoLog, strLogDespacho);
                            moverArchivoError(fileName);
                        }
                    }

                }
                //COnfiguración para cuando despacho un despachado
                if (nombreArchivo == "esDeDespachada")
                {
                    // Dispatching a trip taken from the dispatched grid deletes its old server
                    // record by codigoMediaVuelta and reloads that grid.
                    string resultado = ctrlDespachoDinamicoGIT.EliminarMediaVueltaDespacho(int.Parse(codigoGrupo), codigoMediaVuelta);
                    CargarGrillaMVDespachadas();
                }
                //ESTE NOMBRE SIEMPRE ES "" POR LO TANTO ES UN DESPACHO DINAMICO
                nombreArchivo = "";
                // Returns 0 even when the per-file catch handled an error. Exceptions outside
                // that loop are passed on. nombreArchivo was reset above, so the next
                // dispatch is treated as new.
                return 0;
            }
            catch (Exception ex)
            {
                // Errors outside the per-file loop are logged with the last paso and then rethrown
                // to the caller.
                string nombreArchivoLog = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                string strLogDespacho = DateTime.Now.ToString("HH:mm:ss") + ", Error en EscribirArchivoMediaVuelta. Excepcion: " + ex.Message + ". Linea: " + paso;
                ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreArchivoLog, strLogDespacho);
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Una vez que se obtenga la duración (en elapsed despachar) se invocará
        /// al siguiente método que verificará si el valor obtenido debe ser almacenado en variable o no.
        /// </summary>
        private void CargarUltimaDuracionBanderaIda()
        {
            try
            {
                // Keeps one duration per selected bandera code, taken from txtDuracion. An
                // existing entry is replaced by a Remove followed by an Add.
                if (!ultimaDuracionBanderaIda.ContainsKey(int.Parse(cboBanderaPorVista.SelectedValue.ToString())))
                {
                    ultimaDuracionBanderaIda.Add(int.Parse(cboBanderaPorVista.SelectedValue.ToString()), int.Parse(txtDuracion.Text.ToString()));
                }
                else
                {
                    // If txtDuracion is not a number in this branch, the old entry is already
                    // removed when the parse throws, so the key ends up absent. The empty catch
                    // hides that and any other parse failure.
                    ultimaDuracionBanderaIda.Remove(int.Parse(cboBanderaPorVista.SelectedValue.ToString()));
                    ultimaDuracionBanderaIda.Add(int.Parse(cboBanderaPorVista.SelectedValue.ToString()), int.Parse(txtDuracion.Text.ToString()));
                }
            }
            catch { }
        }
    }
}
