


/*
 * Handles the click that creates or edits a media vuelta dispatch made of an ida leg and, when
 * chkRegreso is checked, a regreso leg. It reads the departure time, durations and wait from the
 * form and builds departure and arrival DateTimes, adding a day when the trip belongs to the next
 * day or runs past midnight. RangoColectivoDespachadoValido then checks the time spans for the
 * identifier in txtIdentificador, and when the sectorComun parameter is on,
 * DespachoValidoEnSectorComunGrillaDespachadas checks the common-sector times. The user may
 * override a clash where that is allowed. An accepted dispatch is written through
 * EscribirArchivoMediaVuelta, with the old record deleted first on an edit, and then tickets may
 * print, grids and relation data reload and the form is cleared. Form fields such as
 * nombreArchivo, isPuedeDespacharIgualmente, actualizarDespachadas and crear carry state between
 * these steps and across the re-entry made from the WebException handler.
 */
using System;

using System.Windows.Forms;
using System.Net;

using System.Data;
using System.Reflection;


using System.Speech.Synthesis;



namespace Despacho
{
    public partial class frmDespachoPrincipal
    {
        /// <summary>
        /// Runs as one long sequence steered by flags rather than early returns: isCamposCompletos,
        /// isDespacharIgualmente and cruceHorarioEnMediaVuelta are set by each check and read by
        /// later steps, so moving a step changes which messages appear and whether anything is
        /// written. The handler can also call itself again from its WebException catch, which
        /// repeats every check and prompt from the start.
        /// </summary>
        private void btnCrearMV_Click(object sender, EventArgs e)
        {
            // Step marker that every catch except the WebException one copies into the error log.
            // It is set to a label before each remote call, so an error before the first label
            // logs an empty marker. The labels are not in numeric order: "1" marks the delete of
            // the old dispatched record, which comes late in the method.
            string linea = "";
            try
            {
                try
                {
                    // The log file is named per company and per day: codigoEmpresa 7 gives
                    // "DESPACHO_007_" followed by the date as dd-MM-yyyy and ".TXT". The
                    // end-of-method log rebuilds the name, so a run that spans midnight writes its
                    // start and end lines to two different files.
                    string nombreArchivoLog = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                    string lineaLog = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + ", Llamó al metodo btnCrearMV_Click";
                    // The start line carries the full date and time, while the catch handlers log
                    // only HH:mm:ss.
                    ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreArchivoLog, lineaLog);
                    // Cleared only when a message stops the write: no regreso distribution matches
                    // the typed duration, or the final common-sector condition fails. Once it is
                    // cleared, printing is blocked and the form is not cleared, so the user can
                    // correct the entry.
                    bool cruceHorarioEnMediaVuelta = true;
                    bool isCamposCompletos = validarCamposCompletos();

                    if (isCamposCompletos)//si los campos están llenos
                    {
                        // Convert.ToDateTime on a time-only text gives that time on today's date,
                        // so this is how far the departure lies behind now. TimeSpan.Hours is only
                        // the hours component. At 23:00 with txtSale 06:00 the difference is 17:00
                        // and Hours is 17. A departure later than now gives a negative value.
                        TimeSpan diferenciaSalida = DateTime.Now - Convert.ToDateTime(txtSale.Text);
                        double diasAgregadosIda = 0;
                        double diasAgregadosRegreso = 0;
                        // The three-part test comes down to this: the validarDiaProximo parameter
                        // is on, or Hours is above 15. In the example above, 17 > 15 books the
                        // trip for tomorrow even with the parameter off. When it fires and
                        // chkRegreso is checked, the regreso leg gets the same extra day.
                        if ((diferenciaSalida.Hours > 0 && recuperarParametros(validarDiaProximo)) || (diferenciaSalida.Hours > 15 && !recuperarParametros(validarDiaProximo)) || recuperarParametros(validarDiaProximo))
                        {
                            diasAgregadosIda = 1;
                            if (chkRegreso.Checked)
                            {
                                diasAgregadosRegreso = 1;
                            }
                        }
                        // Today's date at midnight, taken by parsing the short date string, plus 0
                        // or 1 day. It is kept as text in fechaSistema2 and parsed back each time
                        // a common-sector time is built, so both conversions depend on the current
                        // culture.
                        DateTime fechaSistemaProximoDia = DateTime.Parse(DateTime.Now.ToShortDateString()).AddDays(diasAgregadosIda);
                        string fechaSistema2 = fechaSistemaProximoDia.ToString();

                        linea = "2";
                        //calculo la hora de salida por el sector comun de todos los despachos ya creados de esta linea.
                        string agregadoIDA = ctrlDespachoDinamicoGIT.CalcularMinutosEntreSectorComunYSalida(Convert.ToInt32(codigoGrupo), 
                                    int.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), 
                                    int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()), 
                                    int.Parse(txtDuracion.Text), codigoSectorComun).ToString();
                        
                        // Ida time at the common sector: the chosen date plus the departure time
                        // plus the minutes that CalcularMinutosEntreSectorComunYSalida returned
                        // for the selected bandera, distribution type and duration. With txtSale
                        // 06:30 and 12 minutes this is 06:42 on that date.
                        DateTime horaDespachoIda = DateTime.Parse(fechaSistema2).Add(TimeSpan.Parse(txtSale.Text)).AddMinutes(double.Parse(agregadoIDA));

                        // accion is passed to every EscribirArchivoMediaVuelta call as
                        // activoAccion.
                        string accion = "Creada";

                        // Ida duration as a TimeSpan. Minutes above 59 roll into hours, so 90
                        // gives 01:30.
                        TimeSpan totalDespachoVuelta = new TimeSpan(0, int.Parse(txtDuracion.Text), 0);


                        DialogResult dlgRes2 = DialogResult.Abort;
                        // Abort means that no question has been asked yet. The regreso check
                        // further down prompts only while dlgRes still holds Abort.
                        DialogResult dlgRes = DialogResult.Abort;
                        TimeSpan horaRegDespachoVuelta;
                        horaRegDespachoVuelta = default(TimeSpan);
                        TimeSpan horaSaleIdaHasta24;
                        // Ida arrival as a bare time of day. Days becomes 1 when the arrival
                        // passes midnight: 23:30 plus 45 minutes gives 1.00:15:00. That Days value
                        // chooses the branches below and the day shifts of the regreso
                        // common-sector time.
                        horaSaleIdaHasta24 = TimeSpan.Parse(txtSale.Text).Add(totalDespachoVuelta);
                        DateTime horaLlegaIdaHasta24;
                        // Ida arrival as a full DateTime on today's date plus the added day. It is
                        // stored as fechaMediaVuelta when the file is written.
                        horaLlegaIdaHasta24 = DateTime.Parse(txtSale.Text).AddMinutes(int.Parse(txtDuracion.Text)).AddDays(diasAgregadosIda);
                        DateTime horaLlegaIda2 = new DateTime();
                        // Both start at DateTime.MinValue. horaSaleReg2 keeps that value when
                        // chkRegreso is unchecked and the ida arrival stays before midnight.
                        DateTime horaSaleReg2 = new DateTime();
                        TimeSpan horaSaleReg = TimeSpan.Parse(txtSale.Text);
                        int duracionEspera;
                        int duracionRegreso;
                        // An empty wait or regreso duration counts as 0 minutes. Any other text
                        // must parse as an integer, or the FormatException ends in the generic
                        // catch with the current step marker.
                        if (txtEspera.Text.Trim() == "") { duracionEspera = 0; } else { duracionEspera = int.Parse(txtEspera.Text); }
                        if (txtDurRegreso.Text.Trim() == "") { duracionRegreso = 0; } else { duracionRegreso = int.Parse(txtDurRegreso.Text); }
                        TimeSpan tiempoEspera = new TimeSpan(0, duracionEspera, 0);
                        TimeSpan tiempoRegreso = new TimeSpan(0, duracionRegreso, 0);
                        // One full day, used to fold an arrival past midnight back into a time of
                        // day.
                        TimeSpan total24 = new TimeSpan(24, 0, 0);
                        if (horaSaleIdaHasta24.Days == 1)//si la hora de despacho de regreso llega despues de las 0 horas, a la duracion del regreso le sumo un día
                        {
                            // Folds the arrival back into a time of day: 1.00:15:00 becomes
                            // 00:15:00.
                            horaRegDespachoVuelta = horaSaleIdaHasta24.Add(-total24);
                            // DateTime.Parse of the time-only text gives today at 00:15. One day
                            // is added for the midnight crossing and diasAgregadosIda for a
                            // next-day trip, so the ida arrives tomorrow at 00:15, or the day
                            // after when the trip itself is for tomorrow.
                            horaLlegaIda2 = DateTime.Parse(horaRegDespachoVuelta.ToString()).AddDays(1).AddDays(diasAgregadosIda);
                            // horaLlegaIda2 already carries the ida's extra day, so none is added again.
                            horaSaleReg2 = horaLlegaIda2.AddMinutes(duracionEspera);
                        }
                        else
                        {
                            // No midnight crossing: the arrival TimeSpan prints as hh:mm:ss and
                            // parses to that time today, shifted by the added day.
                            horaLlegaIda2 = DateTime.Parse(horaSaleIdaHasta24.ToString()).AddDays(diasAgregadosIda);

                            if (chkRegreso.Checked)
                            {
                                // Regreso end estimate: ida arrival plus regreso duration plus
                                // wait, still as a time of day. It is used only to see whether the
                                // regreso runs past midnight.
                                horaRegDespachoVuelta = horaSaleIdaHasta24.Add(tiempoRegreso);
                                horaRegDespachoVuelta = horaRegDespachoVuelta.Add(tiempoEspera);
                                if (horaRegDespachoVuelta.Days == 1)//Si la hora de despacho de regreso llega despues de las 0 horas, sumo un día a la hora de sale
                                {
                                    // Regreso departure is the ida arrival plus the wait, plus
                                    // diasAgregadosRegreso. Example: arrival 22:00, wait 20 and
                                    // regreso 150 minutes give 1.00:50:00, so this branch runs and
                                    // the regreso departs at 22:20.
                                    horaSaleReg2 = DateTime.Parse(horaSaleIdaHasta24.ToString()).AddMinutes(int.Parse(txtEspera.Text)).AddDays(diasAgregadosRegreso);
                                }
                                else
                                {
                                    // Same regreso departure (arrival plus wait) when everything
                                    // fits before midnight. horaRegDespachoVuelta is overwritten
                                    // here, so it no longer includes the regreso duration.
                                    horaRegDespachoVuelta = horaSaleIdaHasta24.Add(tiempoEspera);
                                    horaSaleReg2 = DateTime.Parse(horaRegDespachoVuelta.ToString()).AddDays(diasAgregadosRegreso);//le sumo los dias agregados si es que corresponde para el que el despacho de regreso coincida con el que tiene distribución horaria, porq su fecha esta un dia +
                                }
                            }
                        }


                        DateTime horaRegDespacho = DateTime.MinValue;//PARA HORAR REGRESO CALCULADO POR SECTOR COMUN
                        // Regreso arrival (regreso departure plus its duration). It is filled only
                        // when chkRegreso is checked and is written with the media vuelta.
                        DateTime horaRegSector = DateTime.MinValue;
                        // Becomes true once the range checks pass or the user accepts a clash.
                        // Together with an edit (non-empty nombreArchivo), it opens the write
                        // path.
                        bool isDespacharIgualmente = false;
                        bool isDespachoValidoConFerrocarril = false;
                        bool isDespachosValidosIdaRegreso = false;
                        // Range checks run for new entries and for any entry with a regreso. An
                        // edit without a regreso skips them and goes straight to the write path.
                        if (nombreArchivo == "" || chkRegreso.Checked)
                        {
                            string mensaje = "";
                            bool prueba = true;
                            linea = "3";
                            // inicioIda and finalIda are the departure time on today's date. The
                            // added day is applied only when they are passed on.
                            DateTime inicioIda = DateTime.Parse(txtSale.Text.ToString());
                            DateTime finalIda = DateTime.Parse(txtSale.Text.ToString());
                            if (inicioIda.AddDays(diasAgregadosIda) < horaLlegaIda2)
                            {
                                finalIda = DateTime.Parse(txtSale.Text.ToString());
                                // Asks whether the identifier in txtIdentificador already has a
                                // dispatch that overlaps the span from ida departure to ida
                                // arrival. On a clash, mensaje receives the text to show, and the
                                // form field isPuedeDespacharIgualmente tells whether the user may
                                // override.
                                isDespachosValidosIdaRegreso = RangoColectivoDespachadoValido(finalIda.AddDays(diasAgregadosIda), horaLlegaIda2, txtIdentificador.Text, codigoEmpresa, codigoGrupo, ref mensaje, ref isPuedeDespacharIgualmente);
                            }
                            else
                            {
                                finalIda = DateTime.Parse(txtSale.Text.ToString());
                                isDespachosValidosIdaRegreso = RangoColectivoDespachadoValido(finalIda.AddDays(diasAgregadosIda), horaLlegaIda2, txtIdentificador.Text, codigoEmpresa, codigoGrupo, ref mensaje, ref isPuedeDespacharIgualmente);
                            }

                            // There are three outcomes. No clash lets the dispatch continue. A
                            // clash that may be overridden asks Yes/No. A clash that may not be
                            // overridden shows the error when there is text and counts as No. No
                            // clears both flags and stops the write.
                            if (isDespachosValidosIdaRegreso)
                            {
                                isDespacharIgualmente = true;
                                isCamposCompletos = true;
                            }
                            else
                            {
                                if (isPuedeDespacharIgualmente)
                                {
                                    // MessageBoxDefaultButton.Button2 makes No the default, so
                                    // pressing Enter refuses the clash.
                                    dlgRes = MessageBox.Show(mensaje, Despacho.Resources.Resources.cartelAtencion.ToString(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                                }
                                else
                                {
                                    if (mensaje != "")
                                    {
                                        MessageBox.Show(mensaje, "Error", MessageBoxButtons.OK);
                                    }
                                    // Forcing No here also moves dlgRes off Abort, so the regreso
                                    // check will not ask a second question.
                                    dlgRes = DialogResult.No;
                                }
                                if (dlgRes == DialogResult.No)
                                {
                                    isCamposCompletos = false;
                                    isDespacharIgualmente = false;
                                }
                                else
                                {
                                    isCamposCompletos = true;
                                    isDespacharIgualmente = true;
                                }
                            }

                            // Reached only when the ida check passed or was accepted, so the
                            // regreso is checked against its own span.
                            if (chkRegreso.Checked && isCamposCompletos && isDespacharIgualmente)
                            {
                                string agregadoREG = "";
                                linea = "4";
                                //calculo la hora de salida por el sector comun de la vuelta (por ahora da igual si es con o sin tren)
                                agregadoREG = ctrlDespachoDinamicoGIT.CalcularMinutosEntreSectorComunYSalida(Convert.ToInt32(codigoGrupo), 
                                    int.Parse(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()),
                                    int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()),
                                    int.Parse(txtDurRegreso.Text), codigoSectorComun).ToString();
                                //calculo la hora de salida por el sector comun
                                TimeSpan horaS = TimeSpan.Parse(txtSalidaReg.Text);
                                // Regreso time at the common sector: the chosen date plus
                                // txtSalidaReg plus the minutes returned for the regreso bandera,
                                // distribution type and duration.
                                horaRegDespacho = DateTime.Parse(fechaSistema2).Add(horaS).AddMinutes(double.Parse(agregadoREG));
                                // Regreso arrival is the regreso departure plus its duration.
                                // Example: departure 22:20 and 150 minutes give 00:50 the next
                                // day, because horaSaleReg2 already carries its date.
                                horaRegSector = horaSaleReg2.AddMinutes(int.Parse(txtDurRegreso.Text));


                                if (horaSaleIdaHasta24.Days == 1)//si la hora de despacho de regreso llega despues de las 0 horas, le sumo un dia para chequear si se cruza con algún otro despacho.
                                {
                                    // When the ida arrival passes midnight, both the ida and the
                                    // regreso common-sector times move one day ahead. Otherwise
                                    // only the regreso time moves, and only when arrival plus
                                    // regreso plus wait passes midnight.
                                    horaDespachoIda = horaDespachoIda.AddDays(1);
                                    horaRegDespacho = horaRegDespacho.AddDays(1);
                                }
                                else
                                {
                                    TimeSpan h = horaSaleIdaHasta24.Add(tiempoRegreso);
                                    h = h.Add(tiempoEspera);

                                    if (h.Days == 1)//Si la hora de despacho de regreso llega despues de las 0 horas, sumo un día a la hora de sale
                                    {
                                        horaRegDespacho = horaRegDespacho.AddDays(1);
                                    }
                                }

                                //CHEQUEAR QUE LA DISTRIBUCION HORARIA ENTRE COMUN/REGRESO Y COMUN/SALIDA SE INTERCEPTEN

                                linea = "5";
                                // Regreso span checked: from txtSalidaReg on today's date plus
                                // diasAgregadosIda, up to horaRegSector.
                                DateTime ini = DateTime.Parse(txtSalidaReg.Text);
                                // The same ref fields are reused, so mensaje and
                                // isPuedeDespacharIgualmente now describe the regreso clash.
                                prueba = RangoColectivoDespachadoValido(ini.AddDays(diasAgregadosIda), horaRegSector, txtIdentificador.Text, codigoEmpresa, codigoGrupo, ref mensaje, ref isPuedeDespacharIgualmente);

                                if (prueba)
                                {
                                    isDespacharIgualmente = true;
                                }
                                else
                                {
                                    // Prompts only when no earlier question was asked. If the user
                                    // already accepted an ida clash with Yes, a regreso clash goes
                                    // through without a second question and isDespacharIgualmente
                                    // stays true.
                                    if (dlgRes == DialogResult.Abort)
                                    {
                                        if (isPuedeDespacharIgualmente)
                                        {
                                            dlgRes2 = MessageBox.Show(mensaje, Despacho.Resources.Resources.cartelAtencion.ToString(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                                            // No here clears isCamposCompletos but leaves
                                            // isDespacharIgualmente set. Control therefore enters
                                            // the write block and is stopped at the
                                            // isCamposCompletos test inside it.
                                            if (dlgRes2 == DialogResult.No)
                                            {
                                                isCamposCompletos = false;
                                            }
                                            else
                                            {
                                                isDespacharIgualmente = true;
                                            }
                                        }
                                        else
                                        {
                                            // A regreso clash that may not be overridden shows the
                                            // error and clears isCamposCompletos, which stops the
                                            // write further on.
                                            MessageBox.Show(mensaje, "Error", MessageBoxButtons.OK);
                                            dlgRes = DialogResult.No;
                                            isCamposCompletos = false;
                                        }

                                    }
                                }
                            }

                        }

                        // The write path opens when the checks accepted the dispatch or when an
                        // existing entry is being edited.
                        if (isDespacharIgualmente || nombreArchivo != "")
                        {
                            string descripcionBanderaVuelta = "";
                            // A zero codigoDistribucionHoraria means no time distribution is
                            // chosen. The user gets the incomplete-distribution message and
                            // nothing is written.
                            if (codigoDistribucionHoraria != 0)
                            {
                                if (recuperarParametros(sectorComun))
                                {
                                    if (nombreArchivo == "")
                                    {
                                        // Checks the ida common-sector time against the grid of
                                        // dispatched entries. This happens only for new entries
                                        // and only with the sectorComun parameter on.
                                        linea = "6";
                                        //controlo si el horario regreso no coincide con algún otro horario en las distribuciones horarias
                                        isDespachoValidoConFerrocarril = DespachoValidoEnSectorComunGrillaDespachadas(DateTime.Parse(horaDespachoIda.ToString()), ref isPuedeDespacharIgualmente);

                                        if (!isDespachoValidoConFerrocarril)
                                        {
                                            if (isPuedeDespacharIgualmente)
                                            {
                                                if (nombreArchivo != "")
                                                {//si es edición le pregunto si quiere despacharlo igualmente.
                                                    dlgRes = MessageBox.Show(Despacho.Resources.Resources.mensajeRangoMediaVuelta2.ToString(), Despacho.Resources.Resources.cartelAtencion.ToString(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

                                                    if (dlgRes == DialogResult.No)
                                                    {
                                                        isCamposCompletos = false;
                                                        isDespacharIgualmente = false;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // An ida common-sector clash that may not be
                                                // overridden shows the error and clears
                                                // isCamposCompletos, so the write below is skipped.
                                                MessageBox.Show(Despacho.Resources.Resources.mensajeEdicionRangoMediaVuelta.ToString(), "Error", MessageBoxButtons.OK);
                                                dlgRes = DialogResult.No;
                                                isCamposCompletos = false;
                                            }
                                        }
                                    }
                                }

                                // From here on, isCamposCompletos decides whether the dispatch is
                                // written, files are deleted and the form is cleared.
                                if (isCamposCompletos)//si está todo bien
                                {
                                    // RecuperarBanderasPorCodigo takes a one-row table whose
                                    // codigo column holds the selected bandera value. Row 0 of the
                                    // returned table later supplies abreviaturaBandera, color and
                                    // descripcionBandera for the write.
                                    DataTable tablaBuscarCodigoBandera = new DataTable();
                                    tablaBuscarCodigoBandera.Columns.Add("codigo");
                                    tablaBuscarCodigoBandera.Rows.Add();
                                    tablaBuscarCodigoBandera.Rows[0]["codigo"] = cboBanderaPorVista.SelectedValue.ToString();
                                    linea = "7";
                                    tablaBanderaIda = ctrlDespachoDinamicoGIT.RecuperarBanderasPorCodigo(Convert.ToInt32(codigoGrupo), codigoEmpresa, tablaBuscarCodigoBandera);
                                    if (chkRegreso.Checked)
                                    {
                                        // The same lookup table is cleared and refilled with the
                                        // regreso bandera, so tablaBanderaRegreso is fetched only
                                        // when chkRegreso is checked.
                                        tablaBuscarCodigoBandera.Clear();
                                        tablaBuscarCodigoBandera.Rows.Add();
                                        tablaBuscarCodigoBandera.Rows[0]["codigo"] = cboBanderaPorVistaRegreso.SelectedValue.ToString();
                                        linea = "7b";
                                        tablaBanderaRegreso = ctrlDespachoDinamicoGIT.RecuperarBanderasPorCodigo(Convert.ToInt32(codigoGrupo), codigoEmpresa, tablaBuscarCodigoBandera);
                                    }


                                    if (recuperarParametros(sectorComun) && chkRegreso.Checked)
                                    {//si es id y vuelta y pasa por sector comun, si el despacho de vuelta se cruza por anticipado con
                                        string descripcionBanderaIdaREG = "";
                                        linea = "8";
                                        // Holds the regreso's common-sector minutes as text.
                                        // horaRegDespacho is rebuilt from it without the one-day
                                        // shifts applied during the range check.
                                        descripcionBanderaIdaREG = ctrlDespachoDinamicoGIT.CalcularMinutosEntreSectorComunYSalida(Convert.ToInt32(codigoGrupo), 
                                            int.Parse(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()),
                                            int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()),
                                            int.Parse(txtDurRegreso.Text), codigoSectorComun).ToString();

                                        //calculo la hora de salida por el sector comun REGRESO
                                        TimeSpan horaA = TimeSpan.Parse(txtSalidaReg.Text);
                                        horaRegDespacho = DateTime.Parse(fechaSistema2).Add(horaA).AddMinutes(double.Parse(descripcionBanderaIdaREG));
                                        linea = "9";
                                        // The regreso common-sector time is checked against the
                                        // dispatched grid, for edits as well as new entries. Only
                                        // a clash that may not be overridden stops the write here;
                                        // an overridable one continues without a question.
                                        isDespachoValidoConFerrocarril = DespachoValidoEnSectorComunGrillaDespachadas(DateTime.Parse(horaRegDespacho.ToString()), ref isPuedeDespacharIgualmente);
                                        if (!isDespachoValidoConFerrocarril)
                                        {
                                            if (!isPuedeDespacharIgualmente)
                                            {
                                                MessageBox.Show(Despacho.Resources.Resources.mensajeEdicionRangoMediaVuelta.ToString(), "Error", MessageBoxButtons.OK);
                                                dlgRes = DialogResult.No;
                                                isCamposCompletos = false;
                                            }
                                        }
                                    }
                                    if (((((descripcionBanderaVuelta == "" && recuperarParametros(sectorComun)) || !recuperarParametros(sectorComun)) && chkRegreso.Checked) || !chkRegreso.Checked) && isCamposCompletos)//si no hay sector comun o cumple las condiciones de la ida, asumo con que la media vuelta de regreso puede agregarse en la fecha que esta.
                                    {
                                        // Edit path: the dispatch is written again in full, and
                                        // the edited file is deleted at the end if
                                        // isCamposCompletos still holds.
                                        if (nombreArchivo != "")
                                        {//si la media vuelta se esta editando directamente se edita
                                            //editar MV
                                            if (actualizarDespachadas)
                                            {
                                                // Deleted only here, once the edit passed every
                                                // check and is written next. Reset before the
                                                // delete call, so that when the WebException
                                                // handler re-enters this method the old dispatched
                                                // record is not deleted a second time.
                                                actualizarDespachadas = false;
                                                linea = "1";
                                                // Removes the previously dispatched record
                                                // identified by codigoMediaVueltaDespacho before the
                                                // new one is written.
                                                string isEliminada = ctrlDespachoDinamicoGIT.EliminarMediaVueltaDespacho(Convert.ToInt32(codigoGrupo), int.Parse(codigoMediaVueltaDespacho));
                                            }
                                            //fin editar MV
                                            linea = "10";
                                            //recupero la duracion de la distribución horaria de la ultima banderita de la vuelta/ida
                                            CargarUltimaDuracionBanderaIda();
                                            if (chkRegreso.Checked)
                                            {
                                                linea = "10b";
                                                CargarUltimaDuracionBanderaRegreso();
                                            }

                                            if (chkRegreso.Checked)
                                            {//si hay que calcular los horarios de regreso
                                                string descripcionBanderaIdaREG = "";
                                                linea = "11";
                                                descripcionBanderaIdaREG = ctrlDespachoDinamicoGIT.CalcularMinutosEntreSectorComunYSalida(Convert.ToInt32(codigoGrupo),
                                                    int.Parse(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()),
                                                    int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()),
                                                    int.Parse(txtDurRegreso.Text), codigoSectorComun).ToString();
                                                //calculo la hora de salida por el sector comun
                                                TimeSpan horaS = TimeSpan.Parse(txtSalidaReg.Text);
                                                // The regreso common-sector time and arrival are
                                                // rebuilt from the form here with the same formulas
                                                // as in the range check, without its one-day shifts.
                                                horaRegDespacho = DateTime.Parse(fechaSistema2).Add(horaS).AddMinutes(double.Parse(descripcionBanderaIdaREG));
                                                horaRegSector = horaSaleReg2.AddMinutes(int.Parse(txtDurRegreso.Text));
                                            }

                                            if (chkRegreso.Checked)
                                            {
                                                linea = "12";
                                                // The values come from the form and from the times
                                                // computed above. fechaMediaVuelta is the ida
                                                // arrival, and fechaRegreso is the ida departure
                                                // plus the added day. The regreso bandera
                                                // abbreviation and description come from
                                                // tablaBanderaRegreso, and horaRegDespacho is passed
                                                // in two positions.
                                                int codMediaVueltaDatGen = codigoMediaVuelta;
                                                int codModHorarioChofer = int.Parse(cboChofer.SelectedValue.ToString());
                                                int codDisHorIda = codigoDistribucionHoraria;
                                                int codDistHorIdaDuracionVuelta = int.Parse(txtDuracion.Text);
                                                string activoAccion = accion;
                                                DateTime fechaYHoraDespacho = DateTime.Now;
                                                DateTime fechaMediaVuelta = horaLlegaIdaHasta24;
                                                DateTime fechaRegreso = DateTime.Parse(txtSale.Text).AddDays(diasAgregadosIda);

                                                EscribirArchivoMediaVuelta(codMediaVueltaDatGen, 
                                                    codModHorarioChofer, codDisHorIda, codDistHorIdaDuracionVuelta, activoAccion, fechaYHoraDespacho,
                                                    fechaMediaVuelta, fechaRegreso, cboServicios.Text, txtIdentificador.Text, codigoEmpresa, codigoDistribucionHorariaRegreso, 
                                                    int.Parse(txtDurRegreso.Text), horaRegSector, horaSaleReg2, codigoVista, codigoGrupo,
                                                    tablaBanderaIda.Rows[0]["abreviaturaBandera"].ToString(), tablaBanderaRegreso.Rows[0]["abreviaturaBandera"].ToString(),  
                                                    int.Parse(cboServicios.SelectedValue.ToString()),
                                                    cboTipoDeDistribucionHorariaVista.Text, cboTipoDeDistribucionHorariaVistaRegreso.Text, horaDespachoIda, horaRegDespacho, 
                                                    int.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), 
                                                    int.Parse(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()), 
                                                    horaRegDespacho, cboChofer.Text, descripcionLinea, descripcionHorario,
                                                    int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()), 
                                                    int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()), 
                                                    cboTipoDeDistribucionHorariaVista.Text, cboTipoDeDistribucionHorariaVistaRegreso.Text, 1, 2, tablaBanderaIda.Rows[0]["color"].ToString(), 
                                                    tablaBanderaIda.Rows[0]["descripcionBandera"].ToString(), 
                                                    tablaBanderaRegreso.Rows[0]["descripcionBandera"].ToString());

                                            }
                                            else
                                            {
                                                linea = "12b";
                                                // Ida-only write: the regreso slots get -1 codes and
                                                // durations, empty texts and DateTime.Now for their
                                                // times. The two numbers passed near the end are 1
                                                // and -1, where the ida-and-regreso write passes 1
                                                // and 2.
                                                int codMediaVueltaDatGen = codigoMediaVuelta;
                                                int codModHorarioChofer = int.Parse(cboChofer.SelectedValue.ToString());
                                                int codDisHorIda = codigoDistribucionHoraria;
                                                int codDistHorIdaDuracionVuelta = int.Parse(txtDuracion.Text);
                                                string activoAccion = accion;
                                                DateTime fechaYHoraDespacho = DateTime.Now;
                                                DateTime fechaMediaVuelta = horaLlegaIdaHasta24;
                                                DateTime fechaRegreso = DateTime.Parse(txtSale.Text).AddDays(diasAgregadosIda);

                                                EscribirArchivoMediaVuelta(codMediaVueltaDatGen, 
                                                    codModHorarioChofer, codDisHorIda, codDistHorIdaDuracionVuelta, activoAccion, fechaYHoraDespacho,
                                                    fechaMediaVuelta, fechaRegreso, cboServicios.Text, txtIdentificador.Text, codigoEmpresa, -1, 
                                                    -1, 
                                                    DateTime.Now,
                                                    DateTime.Now, codigoVista, codigoGrupo,
                                                    tablaBanderaIda.Rows[0]["abreviaturaBandera"].ToString(), "", int.Parse(cboServicios.SelectedValue.ToString()), cboTipoDeDistribucionHorariaVista.Text, "", 
                                                    horaDespachoIda,
                                                    DateTime.Now,
                                                    int.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()),
                                                    -1, 
                                                    DateTime.Now,
                                                    cboChofer.Text, descripcionLinea, descripcionHorario,
                                                    int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()), 
                                                    -1, 
                                                    cboTipoDeDistribucionHorariaVista.Text, "", 1, -1, tablaBanderaIda.Rows[0]["color"].ToString(), tablaBanderaIda.Rows[0]["descripcionBandera"].ToString(), "");
                                            }


                                        }
                                        else
                                        {//como no hay chequeos con sectores comunes, busco el archivo existente de la media vuelta y lo edito calculando la medibvuelta de Regreso (si la hay)
                                            if (chkRegreso.Checked)
                                            {
                                                bool isExisteDistribucionRegreso = false;
                                                // Looks for a regreso distribution whose duracion,
                                                // with trailing spaces trimmed, equals the typed
                                                // regreso duration as text. The first match sets the
                                                // field codigoDistribucionHorariaRegreso. The
                                                // comparison is textual, so a stored "45" matches
                                                // the entry 45 but not 045.
                                                for (int linea1 = 0; linea1 < tablaDistribucionesHorariasRegreso.Rows.Count; linea1++)
                                                {
                                                    if (tablaDistribucionesHorariasRegreso.Rows[linea1]["duracion"].ToString().TrimEnd() == txtDurRegreso.Text)
                                                    {
                                                        isExisteDistribucionRegreso = true;
                                                        codigoDistribucionHorariaRegreso = int.Parse(tablaDistribucionesHorariasRegreso.Rows[linea1]["codigoDistribucionHorariaGenerada"].ToString());
                                                        break;
                                                    }
                                                }
                                                if (isExisteDistribucionRegreso)
                                                {
                                                    linea = "13";
                                                    //recupero la duracion de la distribución horaria de la ultima banderita de la vuelta
                                                    CargarUltimaDuracionBanderaIda();
                                                    linea = "13b";
                                                    //recupero la duracion de la distribución horaria de la ultima banderita de la vuelta
                                                    CargarUltimaDuracionBanderaRegreso();
                                                    linea = "14";
                                                    int codMediaVueltaDatGen = codigoMediaVuelta;
                                                    int codModHorarioChofer = int.Parse(cboChofer.SelectedValue.ToString());
                                                    int codDisHorIda = codigoDistribucionHoraria;
                                                    int codDistHorIdaDuracionVuelta = int.Parse(txtDuracion.Text);
                                                    string activoAccion = accion;
                                                    DateTime fechaYHoraDespacho = DateTime.Now;
                                                    DateTime fechaMediaVuelta = horaLlegaIdaHasta24;
                                                    DateTime fechaRegreso = DateTime.Parse(txtSale.Text).AddDays(diasAgregadosIda);


                                                    // Same argument layout as the ida-and-regreso write
                                                    // on the edit path, now using the regreso
                                                    // distribution code found in the loop above.
                                                    EscribirArchivoMediaVuelta(codMediaVueltaDatGen, 
                                                    codModHorarioChofer, codDisHorIda, codDistHorIdaDuracionVuelta, activoAccion, fechaYHoraDespacho,
                                                    fechaMediaVuelta, fechaRegreso, cboServicios.Text, txtIdentificador.Text, codigoEmpresa, codigoDistribucionHorariaRegreso, 
                                                    int.Parse(txtDurRegreso.Text), horaRegSector,
                                                    horaSaleReg2, codigoVista, codigoGrupo,
                                                    tablaBanderaIda.Rows[0]["abreviaturaBandera"].ToString(), tablaBanderaRegreso.Rows[0]["abreviaturaBandera"].ToString(),
                                                    int.Parse(cboServicios.SelectedValue.ToString()),
                                                    cboTipoDeDistribucionHorariaVista.Text, cboTipoDeDistribucionHorariaVistaRegreso.Text, horaDespachoIda,
                                                    horaRegDespacho, 
                                                    int.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), 
                                                    int.Parse(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()), 
                                                    horaRegDespacho, cboChofer.Text, descripcionLinea, descripcionHorario,
                                                    int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()), 
                                                    int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()),
                                                    cboTipoDeDistribucionHorariaVista.Text, cboTipoDeDistribucionHorariaVistaRegreso.Text, 1, 2, tablaBanderaIda.Rows[0]["color"].ToString(), 
                                                    tablaBanderaIda.Rows[0]["descripcionBandera"].ToString(), 
                                                    tablaBanderaRegreso.Rows[0]["descripcionBandera"].ToString());
                                                }
                                                else
                                                {
                                                    // No distribution matches the regreso duration, so
                                                    // nothing is written. Clearing
                                                    // cruceHorarioEnMediaVuelta blocks printing and
                                                    // keeps the form filled.
                                                    MessageBox.Show(Despacho.Resources.Resources.mensajeDistribucionRegresoVacia.ToString());
                                                    cruceHorarioEnMediaVuelta = false;
                                                }
                                            }
                                            else
                                            {

                                                linea = "13c";
                                                //recupero la duracion de la distribución horaria de la ultima banderita de la vuelta
                                                CargarUltimaDuracionBanderaIda();

                                                linea = "14b";
                                                // Same ida-only write as on the edit path, with -1
                                                // and empty values for every regreso slot.
                                                int codMediaVueltaDatGen = codigoMediaVuelta;
                                                int codModHorarioChofer = int.Parse(cboChofer.SelectedValue.ToString());
                                                int codDisHorIda = codigoDistribucionHoraria;
                                                int codDistHorIdaDuracionVuelta = int.Parse(txtDuracion.Text);
                                                string activoAccion = accion;
                                                DateTime fechaYHoraDespacho = DateTime.Now;
                                                DateTime fechaMediaVuelta = horaLlegaIdaHasta24;
                                                DateTime fechaRegreso = DateTime.Parse(txtSale.Text).AddDays(diasAgregadosIda);

                                                EscribirArchivoMediaVuelta(codMediaVueltaDatGen, 
                                                    codModHorarioChofer, codDisHorIda, codDistHorIdaDuracionVuelta, activoAccion, fechaYHoraDespacho,
                                                    fechaMediaVuelta, fechaRegreso, cboServicios.Text, txtIdentificador.Text, codigoEmpresa, -1, 
                                                    -1, 
                                                    DateTime.Now,
                                                    DateTime.Now, codigoVista, codigoGrupo,
                                                    tablaBanderaIda.Rows[0]["abreviaturaBandera"].ToString(), "", int.Parse(cboServicios.SelectedValue.ToString()), cboTipoDeDistribucionHorariaVista.Text, "", 
                                                    horaDespachoIda,
                                                    DateTime.Now, 
                                                    int.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), 
                                                    -1,
                                                    DateTime.Now,
                                                    cboChofer.Text, descripcionLinea, descripcionHorario,
                                                    int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()), 
                                                    -1, 
                                                    cboTipoDeDistribucionHorariaVista.Text, "", 1, -1, 
                                                    tablaBanderaIda.Rows[0]["color"].ToString(), tablaBanderaIda.Rows[0]["descripcionBandera"].ToString(), "");

                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Shows the mensajeVehiculoYaDespachado text when
                                        // descripcionBanderaVuelta holds that text, and the
                                        // common-sector regreso message otherwise. Either way,
                                        // printing and form clearing are blocked.
                                        if (descripcionBanderaVuelta == Despacho.Resources.Resources.mensajeVehiculoYaDespachado.ToString())
                                        {
                                            MessageBox.Show(Despacho.Resources.Resources.mensajeVehiculoYaDespachado.ToString());
                                            cruceHorarioEnMediaVuelta = false;
                                        }
                                        else
                                        {
                                            MessageBox.Show(Despacho.Resources.Resources.mensajeSectorComunMediaVueltaRegreso.ToString());
                                            cruceHorarioEnMediaVuelta = false;
                                        }

                                    }

                                    if (frm != null)
                                    {
                                        // Any earlier window held in frm, ticketIDA or ticketREG
                                        // is closed and disposed before printing. The fields keep
                                        // their references.
                                        frm.Close();
                                        frm.Dispose();
                                    }


                                    if (ticketIDA != null)
                                    {
                                        ticketIDA.Close();
                                        ticketIDA.Dispose();
                                    }
                                    if (ticketREG != null)
                                    {
                                        ticketREG.Close();
                                        ticketREG.Dispose();
                                    }
                                    #region imprimir
                                    // Nothing is printed when a clash or missing-distribution
                                    // message stopped the write.
                                    if ((recuperarParametros(imprimirTicket) || recuperarParametros(mostrarPantalla) && isCamposCompletos) && cruceHorarioEnMediaVuelta)
                                    {
                                        // && binds tighter than ||, so this runs when
                                        // cruceHorarioEnMediaVuelta holds and either the
                                        // imprimirTicket parameter is on, or mostrarPantalla is on
                                        // and isCamposCompletos holds. With imprimirTicket on, it
                                        // therefore runs even after isCamposCompletos was cleared.
                                        linea = "15";
                                        if (chkRegreso.Checked)
                                        {

                                            // With a regreso, Imprimir gets both departure times
                                            // parsed onto today's date. Without one it gets false
                                            // and DateTime.Now.
                                            Imprimir(DateTime.Parse(txtSale.Text), true, DateTime.Parse(txtSalidaReg.Text));
                                        }
                                        else
                                        {
                                            Imprimir(DateTime.Parse(txtSale.Text), false, DateTime.Now);
                                        }

                                    }
                                    #endregion

                                    linea = "16";
                                    // Runs whether or not anything was written, so the pending
                                    // grid is reloaded after every pass that reached the write
                                    // block.
                                    CargarGrillaMVPorDespachar();

                                    // crear is a form field set on every pass that got past the
                                    // isCamposCompletos test above, refusals included.
                                    crear = true;
                                    linea = "17";


                                    if (chkRegreso.Checked)
                                    {
                                        // Bandera relation data is reloaded only when a regreso
                                        // was involved. The coche-servicio relation data is
                                        // reloaded on every pass.
                                        cargarDatosRelacionBanderas();
                                    }
                                    cargarDatosRelacionCocheServicio();
                                    if (isCamposCompletos)
                                    {
                                        // Once the entry passed every check, the edited file named
                                        // by nombreArchivo is removed. btnLimpiar_Click clears the
                                        // form only when no message stopped the write.
                                        if (nombreArchivo != "")
                                        {
                                            eliminarArchivo(nombreArchivo);
                                        }
                                        if (cruceHorarioEnMediaVuelta)
                                        {
                                            btnLimpiar_Click(sender, e);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Reached when codigoDistribucionHoraria is zero, even though the
                                // range checks have already run.
                                MessageBox.Show(Despacho.Resources.Resources.mensajeCamposDistribucionIncompletos.ToString(), "Error", MessageBoxButtons.OK);
                            }
                        }
                    }
                    else
                    {

                        // With the driver-schedule editor in save mode (button text Guardar or
                        // Save) and the horarioChofer parameter on, the missing fields are blamed
                        // on the driver schedule. Otherwise the general incomplete-fields message
                        // appears.
                        if ((btnEditarHorariosChofer.Text == "Guardar" || btnEditarHorariosChofer.Text == "Save") && recuperarParametros(horarioChofer))
                        {
                            MessageBox.Show(Despacho.Resources.Resources.mensajeHorarioChoferObligatorio.ToString(), "Error", MessageBoxButtons.OK);
                        }
                        else
                        {
                            MessageBox.Show(Despacho.Resources.Resources.mensajeCamposIncompletos.ToString(), "Error", MessageBoxButtons.OK);

                        }
                    }
                    // Runs after every path that did not throw, refusals included. The identifier
                    // is re-enabled, focus returns to the ida bandera and FlushMemory runs before
                    // the end is logged.
                    txtIdentificador.Enabled = true;
                    cboBanderaPorVista.Focus();
                    FlushMemory();
                    nombreArchivoLog = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                    lineaLog = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + ", Terminó el metodo btnCrearMV_Click";
                    ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreArchivoLog, lineaLog);
                }
                catch (System.Runtime.Remoting.RemotingTimeoutException ex)
                {
                    // A remoting timeout logs the step marker, tells the user and calls
                    // conexion3g.conecta, then returns without retrying. It is caught before
                    // RemotingException, from which it derives.
                    string nombreArchivoLog = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                    string lineaLog = DateTime.Now.ToString("HH:mm:ss") + ", Error en CrearMV_Click. Excepcion: " + ex.Message + ". Linea: " + linea;
                    ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreArchivoLog, lineaLog);
                    MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                    conexion3g.conecta();
                    return;
                }
                catch (System.Runtime.Remoting.RemotingException ex)
                {
                    // Other remoting faults are handled the same way: logged with the step marker,
                    // reported with mensaje3G and followed by a reconnect.
                    string nombreArchivoLog = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                    string lineaLog = DateTime.Now.ToString("HH:mm:ss") + ", Error en CrearMV_Click. Excepcion: " + ex.Message + ". Linea: " + linea;
                    ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreArchivoLog, lineaLog);
                    MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                    conexion3g.conecta();
                    return;
                }
                catch (System.Runtime.Remoting.ServerException ex)
                {
                    // Server-side errors are logged and followed by a reconnect in the same way,
                    // but the user sees mensajeServidor.
                    string nombreArchivoLog = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                    string lineaLog = DateTime.Now.ToString("HH:mm:ss") + ", Error en CrearMV_Click. Excepcion: " + ex.Message + ". Linea: " + linea;
                    ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreArchivoLog, lineaLog);
                    MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error", MessageBoxButtons.OK);
                    conexion3g.conecta();
                    return;
                }
                catch (System.Reflection.TargetInvocationException ex)
                {
                    // A TargetInvocationException is logged and shown as an application error,
                    // then the connection is re-established as for the remoting faults.
                    string nombreArchivoLog = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                    string lineaLog = DateTime.Now.ToString("HH:mm:ss") + ", Error en CrearMV_Click. Excepcion: " + ex.Message + ". Linea: " + linea;
                    ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreArchivoLog, lineaLog);
                    MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                    conexion3g.conecta();
                    return;
                }
                catch (WebException)
                {
                    // After the first frmMensaje dialog closes, seguir is false, so the handler
                    // runs once more from the start and the loop ends. The block after the loop
                    // then finds seguir false and does nothing.
                    bool seguir = true;
                    for (int i = 1; i < 6; i++)
                    {
                        frmMensaje frmMens = new frmMensaje(i);
                        frmMens.ShowDialog();
                        try
                        {
                            seguir = false;
                        }
                        catch
                        {

                        }
                        if (!seguir)
                        {
                            // The re-entry repeats all checks and prompts with the form's current
                            // contents.
                            btnCrearMV_Click(sender, e);
                            break;
                        }
                    }
                    try
                    {
                        if (seguir)
                        {
                            MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
                            conexion3g.conecta();
                            btnCrearMV_Click(sender, e);
                        }
                    }
                    catch (System.Net.WebException)
                    {
                        MessageBox.Show(Despacho.Resources.Resources.mensajeConexionNoEstable.ToString(), "Error", MessageBoxButtons.OK);
                        return;
                    }
                }
                catch (Exception ex)
                {

                    // Any other error is logged with its step marker and shown as an application
                    // error. Unlike the remoting cases, no reconnect is attempted.
                    string nombreArchivoLog = "DESPACHO_" + codigoEmpresa.ToString("000") + "_" + DateTime.Now.ToString("dd-MM-yyyy") + ".TXT";
                    string lineaLog = DateTime.Now.ToString("HH:mm:ss") + ", Error en CrearMV_Click. Excepcion: " + ex.Message + ". Linea: " + linea;
                    ctrlDespachoDinamicoGIT.EscribirLogDespacho(Convert.ToInt32(codigoGrupo), nombreArchivoLog, lineaLog);
                    MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
                    return;
                }
            }
            finally
            {

            }
        }
    }
}
