using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.Remoting;
using System.Windows.Forms;
using System.Reflection;
using System.Net;
using System.Speech.Synthesis;

namespace Despacho
{
    public partial class frmDespachoVencido : Form
    {


        /// <summary>
        /// Función que carga los datos de las celdas seleccionadas de las medias vueltas despachados
        /// en la pantalla de despacho de vuelta o media vuelta vencida con retardo.
        /// </summary>
        private void cargarDatosDespachadas()
        {
            try
            {
                // The grid cell holds the flag and the schedule type joined by '-'. The part
                // before the first '-' is the flag, and the next part is the type.
                cboBanderaPorVista.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["banderaDistribucionHoraria"].Value.ToString().Split('-')[0].Trim();
                txtIdentificador.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorVehiculo"].Value.ToString();
                cboChofer.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorChofer"].Value.ToString();
                // The departure box takes the trip's whole date and time, as the late board fills it elsewhere.
                txtSale.Text = DateTime.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["fechaHoraSalida"].Value.ToString()).ToString();
                // A cell without '-' makes index 1 throw, which ends in the generic catch (Error
                // 35) and leaves the fields filled so far.
                cboTipoDeDistribucionHorariaVista.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["banderaDistribucionHoraria"].Value.ToString().Split('-')[1].Trim();
                txtDuracion.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["duracion"].Value.ToString();
                cboServicios.Text = dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoServicioGenerado"].Value.ToString();

                // Uses codigoDistribucionHoraria as last set by
                // cboTipoDeDistribucionHorariaVista_SelectedIndexChanged. This method never
                // refreshes it, so the shared-segment minutes belong to whichever schedule that
                // handler chose last.
                int sectorComun = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHoraria), abreviaturaSectorComun);
                DateTime hora = DateTime.Parse(txtSale.Text);
                // Arrival and shared-segment time are the departure plus the row's duration and
                // the minutes from SumarMinutos, whole dates as the boxes take them.
                txtLlegada.Text = hora.AddMinutes(System.Convert.ToDouble(txtDuracion.Text)).ToString();
                txtSectorComun.Text = hora.AddMinutes(System.Convert.ToDouble(sectorComun)).ToString();
                txtDuracion.BackColor = Color.Cyan;
            }
            catch (RemotingTimeoutException)
            {
                // Remoting and web failures show a message and then call conecta. The generic
                // catch below only shows a message.
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 30", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (RemotingException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 31", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (ServerException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error 32", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (TargetInvocationException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 33", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch (WebException)
            {
                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error 34", MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch
            {
                // Each catch has its own error code so that the message shows which path failed.
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 35", MessageBoxButtons.OK);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Función que verifica que todos los campos obligatorios de la pantalla de despacho de vuelta o media vuelta vencida con retardo
        /// contengan datos.
        /// </summary>
        /// <returns>Verdadero o falso indicando que todos los campos obligatorios de la pantalla contienen datos</returns>
        private bool validarCamposCompletos()
        {
            // The Cyan background on txtDuracion marks a duration that was filled from a lookup or
            // confirmed. Any other colour makes the form incomplete. "  :" is the text of an empty
            // arrival field.
            if (cboBanderaPorVista.Text.Trim() == "" || cboChofer.Text.Trim() == "" ||
                                txtSale.Text.Trim() == "" || txtLlegada.Text == "  :" || cboServicios.Text.Trim() == "" ||
                                cboTipoDeDistribucionHorariaVista.Text.Trim() == "" || txtSale.Text.Trim() == "" || txtDuracion.Text.Trim() == "" || cboChofer.Text.Trim() == ""
                                    || txtDuracion.BackColor.Name != Color.Cyan.Name.ToString() || txtIdentificador.Text.TrimEnd() == "")
            {
                return false;
            }

            // The return fields are required only while chkRegreso is checked.
            if (chkRegreso.Checked)
            {
                // The return duration must likewise be Cyan.
                if (cboBanderaPorVistaRegreso.Text.Trim() == "" || txtDurRegreso.Text.Trim() == "" ||
                                cboTipoDeDistribucionHorariaVistaRegreso.Text == "" || txtSalidaReg.Text == "  /  /       :" ||
                                txtEspera.Text.Trim() == "" || txtDurRegreso.BackColor.Name != Color.Cyan.Name.ToString())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Función que recupea los datos de la tabla de distribución horaria y completa los campos obligatorios de la pantalla
        /// de despacho de vuelta o media vuelta vencida con retardo si es encontrado el dato correspondiente.
        /// </summary>
        private void completarCamposObligatorios()
        {
            // Se crea una tabla en memoria para similar la estructura de la tabla de distribución horaria
            // retornada por el poryecto biblioteca despacho
            DataTable nuevaTablaDistribucion = new DataTable();
            nuevaTablaDistribucion.Columns.Add("codigoDistribucionHoraria");
            nuevaTablaDistribucion.Columns.Add("duracion");
            nuevaTablaDistribucion.Columns.Add("codigoBandera");
            nuevaTablaDistribucion.Columns.Add("codigoTipoDistribucionHoraria");
            nuevaTablaDistribucion.Columns.Add("inactivo");
            nuevaTablaDistribucion.Columns.Add("abreviaturaBandera");
            nuevaTablaDistribucion.Columns.Add("codigoLinea");
            nuevaTablaDistribucion.Columns.Add("lineaDescipcion");
            nuevaTablaDistribucion.Columns.Add("fechaHoraDesde", typeof(DateTime));
            nuevaTablaDistribucion.Columns.Add("fechaHoraHasta", typeof(DateTime));
            nuevaTablaDistribucion.Columns.Add("descripcionDistribucion");
            nuevaTablaDistribucion.Columns.Add("codigoVistaPorBandera", typeof(int));

            // Se cargan los datos de la tabla de distribución horaria
            tablaDistribuciones = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(System.Convert.ToInt32(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()),
                System.Convert.ToInt32(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())),
                Archivo.RutaCarpetaVista(codigoVista));

            // Se copian los datos de la tabla de distribución horaria a la nueva tabla de datos en memoria
            if (tablaDistribuciones != null)
            {
                // The file read above casts both SelectedItems to DataRowView and needs the
                // generated flag and type code columns. This method has no catch, so a failure
                // there goes to the caller.
                if (tablaDistribuciones.Rows.Count != 0)
                {
                    for (int i = 0; i < tablaDistribuciones.Rows.Count; i++)
                    {
                        // The table starts empty, so Rows[i] is always the row just added.
                        nuevaTablaDistribucion.Rows.Add();
                        // Copied by position, so the file table must hold the schedule code in
                        // column 0 and the duration in column 1.
                        nuevaTablaDistribucion.Rows[i][0] = tablaDistribuciones.Rows[i][0];
                        nuevaTablaDistribucion.Rows[i][1] = tablaDistribuciones.Rows[i][1];
                        nuevaTablaDistribucion.Rows[i][2] = "";
                        nuevaTablaDistribucion.Rows[i][3] = "";
                        nuevaTablaDistribucion.Rows[i][4] = "";
                        nuevaTablaDistribucion.Rows[i][5] = "";
                        nuevaTablaDistribucion.Rows[i][6] = "";
                        nuevaTablaDistribucion.Rows[i][7] = "";
                        // Only code and duration come from the file. The other columns get
                        // placeholder values so that the typed Field<> reads in the query below do
                        // not fail on DBNull.
                        nuevaTablaDistribucion.Rows[i][8] = DateTime.MinValue;
                        nuevaTablaDistribucion.Rows[i][9] = DateTime.MinValue;
                        nuevaTablaDistribucion.Rows[i][10] = "";
                        nuevaTablaDistribucion.Rows[i][11] = 0;
                    }
                }

                if (txtSale.Text != "  :")
                {
                    DateTime fecha;

                    DataTable tablaDistribucionPorRangoHorario = new DataTable();
                    fecha = new DateTime();
                    // Time-only text converts to today's date at that time, so the range
                    // comparison uses today's date.
                    fecha = System.Convert.ToDateTime(txtSale.Text);

                    // Se verifica cuál es el rango de la tabla de distribución que corresponde con la hora de salida del coche despachado
                    var resultado = from rangoHorario in nuevaTablaDistribucion.AsEnumerable()
                                    where rangoHorario.Field<DateTime>("fechaHoraDesde") <= fecha && rangoHorario.Field<DateTime>("fechaHoraHasta") >= fecha &&
                                    rangoHorario.Field<int>("codigoVistaPorBandera") == int.Parse(cboBanderaPorVista.SelectedValue.ToString())
                                    select rangoHorario;

                    if (resultado != null)
                    {
                        // CopyToDataTable throws on an empty sequence, so the count is checked
                        // first. The query runs once for ToList and again for the copy.
                        if (resultado.ToList().Count != 0)
                        {
                            tablaDistribucionPorRangoHorario = resultado.CopyToDataTable();
                            // Only the first matching range is used when several rows cover the
                            // same time.
                            txtDuracion.Text = tablaDistribucionPorRangoHorario.Rows[0]["duracion"].ToString();
                            cboTipoDeDistribucionHorariaVista.Text = tablaDistribucionPorRangoHorario.Rows[0]["descripcionDistribucion"].ToString();
                            txtDuracion.BackColor = Color.Cyan;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Función que recupea los datos de la tabla de distribución horaria y completa los campos obligatorios de la pantalla
        /// de despacho de vuelta o media vuelta vencida con retardo si es encontrado el dato correspondiente para los datos referentes al regreso.
        /// </summary>
        private void completarCamposRegreso()
        {
            // Se crea una tabla en memoria para similar la estructura de la tabla de distribución horaria
            // retornada por el poryecto biblioteca despacho
            DataTable nuevaTablaDistribucion = new DataTable();
            nuevaTablaDistribucion.Columns.Add("codigoDistribucionHoraria");
            nuevaTablaDistribucion.Columns.Add("duracion");
            nuevaTablaDistribucion.Columns.Add("codigoBandera");
            nuevaTablaDistribucion.Columns.Add("codigoTipoDistribucionHoraria");
            nuevaTablaDistribucion.Columns.Add("inactivo");
            nuevaTablaDistribucion.Columns.Add("abreviaturaBandera");
            nuevaTablaDistribucion.Columns.Add("codigoLinea");
            nuevaTablaDistribucion.Columns.Add("lineaDescipcion");
            nuevaTablaDistribucion.Columns.Add("fechaHoraDesde", typeof(DateTime));
            nuevaTablaDistribucion.Columns.Add("fechaHoraHasta", typeof(DateTime));
            nuevaTablaDistribucion.Columns.Add("descripcionDistribucion");
            nuevaTablaDistribucion.Columns.Add("codigoVistaPorBandera", typeof(int));

            // Se cargan los datos de la tabla de distribución horaria
            tablaDistribuciones = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(System.Convert.ToInt32(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()),
                System.Convert.ToInt32(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())),
                Archivo.RutaCarpetaVista(codigoVista));

            // Convert.ToInt32 throws on an empty or non-numeric waiting time, and this method has
            // no catch. The file read above has already replaced tablaDistribuciones even when the
            // waiting time is negative.
            if (System.Convert.ToInt32(txtEspera.Text) >= 0)
            {
                if (tablaDistribuciones != null)
                {
                    if (tablaDistribuciones.Rows.Count != 0)
                    {
                        for (int i = 0; i < tablaDistribuciones.Rows.Count; i++)
                        {
                            nuevaTablaDistribucion.Rows.Add();
                            nuevaTablaDistribucion.Rows[i][0] = tablaDistribuciones.Rows[i][0];
                            nuevaTablaDistribucion.Rows[i][1] = tablaDistribuciones.Rows[i][1];
                            nuevaTablaDistribucion.Rows[i][2] = "";
                            nuevaTablaDistribucion.Rows[i][3] = "";
                            nuevaTablaDistribucion.Rows[i][4] = "";
                            nuevaTablaDistribucion.Rows[i][5] = "";
                            nuevaTablaDistribucion.Rows[i][6] = "";
                            nuevaTablaDistribucion.Rows[i][7] = "";
                            nuevaTablaDistribucion.Rows[i][8] = DateTime.MinValue;
                            nuevaTablaDistribucion.Rows[i][9] = DateTime.MinValue;
                            nuevaTablaDistribucion.Rows[i][10] = "";
                            nuevaTablaDistribucion.Rows[i][11] = 0;
                        }
                    }

                    // The return-trip range is only looked up while the return trip is enabled.
                    if (chkRegreso.Checked)
                    {
                        DateTime fechaReg;
                        DataTable tablaDistribucionPorRangoHorario = new DataTable();
                        fechaReg = new DateTime();

                        if (txtSalidaReg.Text != "  :")
                        {
                            fechaReg = System.Convert.ToDateTime(txtSalidaReg.Text);

                            // Se verifica cuál es el rango de la tabla de distribución que corresponde con la hora de salida del coche despachado
                            // para el regreso
                            var resultado = from rangoHorario in nuevaTablaDistribucion.AsEnumerable()
                                            where rangoHorario.Field<DateTime>("fechaHoraDesde") <= fechaReg && rangoHorario.Field<DateTime>("fechaHoraHasta") >= fechaReg &&
                                            rangoHorario.Field<int>("codigoVistaPorBandera") == int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString())
                                            select rangoHorario;

                            if (resultado != null)
                            {
                                if (resultado.ToList().Count != 0)
                                {
                                    tablaDistribucionPorRangoHorario = resultado.CopyToDataTable();
                                    txtDurRegreso.Text = tablaDistribucionPorRangoHorario.Rows[0]["duracion"].ToString();
                                    cboTipoDeDistribucionHorariaVistaRegreso.Text = tablaDistribucionPorRangoHorario.Rows[0]["descripcionDistribucion"].ToString();
                                    txtDurRegreso.BackColor = Color.Cyan;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show("El horario de salida del regreso no debe ser inferior al horario de llegada ");
            }
        }

        /// <summary>
        /// Evento que se ejecuta al marcar o desmarcar el checkbox de regreso
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Parámetro del evento</param>
        private void chkRegreso_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (chkRegreso.Checked)
                {
                    cboBanderaPorVistaRegreso.Enabled = true;
                    txtDurRegreso.Enabled = true;
                    txtSalidaReg.Enabled = true;
                    txtSalidaReg.BackColor = SystemColors.Window;
                    cboTipoDeDistribucionHorariaVistaRegreso.Enabled = true;
                    txtEspera.Enabled = true;
                    txtEspera.ReadOnly = false;
                    txtDurRegreso.BackColor = SystemColors.Window;
                    txtEspera.BackColor = SystemColors.Window;

                    // SelectedValue is null when no return flag is available, and then no file is
                    // read.
                    if (cboBanderaPorVistaRegreso.SelectedValue != null)
                    {
                        tablaDistribucionesHorariasRegreso = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(System.Convert.ToInt32(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()),
                        System.Convert.ToInt32(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())),
                        Archivo.RutaCarpetaVista(codigoVista));

                        // The first schedule row supplies the return code and duration.
                        if (tablaDistribucionesHorariasRegreso.Rows.Count != 0)
                        {
                            // Almacena el código de la distribución horaria
                            codigoDistribucionHorariaRegreso = int.Parse(tablaDistribucionesHorariasRegreso.Rows[0]["codigoDistribucionHorariaGenerada"].ToString());
                            txtDurRegreso.Text = tablaDistribucionesHorariasRegreso.Rows[0]["duracion"].ToString();
                            txtDurRegreso.BackColor = Color.Cyan;
                            // Called directly so the duration is looked up again for the current
                            // return flag and departure, which may replace the value just set.
                            cboBanderaPorVistaRegreso_SelectedIndexChanged(sender, e);
                        }
                    }
                    cboBanderaPorVistaRegreso.Focus();
                }
                else
                {
                    // Unchecking clears the return fields and greys them out. Validation then
                    // ignores them because chkRegreso is unchecked.
                    cboBanderaPorVistaRegreso.Enabled = false;
                    txtSalidaReg.Enabled = false;
                    txtDurRegreso.Enabled = false;
                    cboTipoDeDistribucionHorariaVistaRegreso.Enabled = false;
                    txtEspera.Enabled = false;
                    cboBanderaPorVistaRegreso.Text = "";
                    txtSalidaReg.Text = "";
                    txtSalidaReg.BackColor = SystemColors.Control;
                    txtDurRegreso.Text = "";
                    txtDurRegreso.BackColor = SystemColors.Control;
                    cboTipoDeDistribucionHorariaVistaRegreso.Text = "";
                    txtEspera.Text = "";
                    txtEspera.BackColor = SystemColors.Control;
                    cboBanderaPorVista.Focus();
                }
            }
            catch
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 36", MessageBoxButtons.OK);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Evento que se ejecuta al seleccionar una bandera
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Parámetro del evento</param>
        private void cboBanderaPorVista_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Skipped while inicio is set, so loading the form does not trigger file reads.
                if (!inicio)
                {
                    isSaleDeBandera = true;

                    // Se completa la lista de tipos de distribucuión horaria
                    string textoTipoDeDistribucionHorariaVista = cboTipoDeDistribucionHorariaVista.Text;

                    cboTipoDeDistribucionHorariaVista.DataSource = tablaTiposDeDistribucionHorariaIda;
                    cboTipoDeDistribucionHorariaVista.DisplayMember = tablaTiposDeDistribucionHorariaIda.Columns["descripcionTipoDistribucion"].ColumnName;
                    cboTipoDeDistribucionHorariaVista.ValueMember = tablaTiposDeDistribucionHorariaIda.Columns["codigoTipoDistribucion"].ColumnName;

                    if (tablaTiposDeDistribucionHorariaIda.Rows.Count > 0)
                    {
                        object s = new object();
                        EventArgs ea = new EventArgs();

                        // Errors in the type refresh are swallowed without a message. The outer
                        // Error 37 covers only the rest of the handler.
                        try
                        {
                            DataTable tablaAux = ((DataTable)cboTipoDeDistribucionHorariaVista.DataSource);

                            // The previous type is restored only if its description still exists
                            // in the new list. Otherwise the list default stays.
                            for (int i = 0; i < tablaAux.Rows.Count; i++)
                            {
                                if (tablaAux.Rows[i]["descripcionTipoDistribucion"].ToString() == textoTipoDeDistribucionHorariaVista)
                                {
                                    cboTipoDeDistribucionHorariaVista.Text = textoTipoDeDistribucionHorariaVista;
                                    break;
                                }
                            }

                            // Called explicitly so that the schedule code, duration, arrival and
                            // shared segment refresh even when restoring the text did not change
                            // the selected index.
                            cboTipoDeDistribucionHorariaVista_SelectedIndexChanged(s, ea);

                            buscarDatosRelacionBanderas();
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // An empty type list clears the duration and sets White, which fails the
                        // Cyan check in validation.
                        txtDuracion.Text = "";
                        txtDuracion.BackColor = Color.White;
                    }
                }

                txtIdentificador.Focus();
                // Reached only when nothing above throws outside the inner try. While the handler
                // runs, isSaleDeBandera stays true.
                isSaleDeBandera = false;
            }
            catch
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 37", MessageBoxButtons.OK);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Evento que se ejecuta al seleccionar una bandera del regreso
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Parámetro del evento</param>
        private void cboBanderaPorVistaRegreso_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!inicio)
                {
                    // Se completa la duración del horario del regreso
                    string textoCboTipoDeDistribucionHorariaVistaRegreso = cboTipoDeDistribucionHorariaVistaRegreso.Text;

                    // Cleared first so that assigning the same table again still rebinds the list
                    // and picks up the new members.
                    cboTipoDeDistribucionHorariaVistaRegreso.DataSource = null;
                    cboTipoDeDistribucionHorariaVistaRegreso.DataSource = tablaTiposDeHoraRegreso;
                    cboTipoDeDistribucionHorariaVistaRegreso.DisplayMember = "descripcionTipoDistribucion";
                    cboTipoDeDistribucionHorariaVistaRegreso.ValueMember = "codigoTipoDistribucionHorariaGenerada";

                    if (tablaTiposDeHoraRegreso.Rows.Count > 0)
                    {
                        try
                        {
                            // The text "System.Data.DataRowView" appears while the item is bound
                            // before DisplayMember applies. The guard skips that transient state.
                            if (cboTipoDeDistribucionHorariaVistaRegreso.Text.Trim() != "" && cboTipoDeDistribucionHorariaVistaRegreso.Text.Trim() != "System.Data.DataRowView" &&
                                cboTipoDeDistribucionHorariaVistaRegreso.SelectedValue.ToString() != "System.Data.DataRowView")
                            {
                                if (txtSalidaReg.Text != "  /  /       :")
                                {
                                    DataTable tablaBandera = RecuperarDistribucionHorariaPorBanderaYHoraDeSalida(txtSalidaReg.Text, int.Parse(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBandera"].ToString()), "V");

                                    // LightSalmon marks a lookup with no result. Any colour other
                                    // than Cyan fails validarCamposCompletos.
                                    if (tablaBandera.Rows.Count != 0)
                                    {
                                        codigoDistribucionHorariaRegreso = int.Parse(tablaBandera.Rows[0]["codigoDistribucionHoraria"].ToString());
                                        txtDurRegreso.Text = tablaBandera.Rows[0]["duracion"].ToString();
                                        txtDurRegreso.BackColor = Color.Cyan;
                                    }
                                    else
                                    {
                                        txtDurRegreso.Text = "";
                                        txtDurRegreso.BackColor = Color.LightSalmon;
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        txtDurRegreso.Text = "";
                        txtDurRegreso.BackColor = Color.White;
                    }
                }
            }
            catch
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 38", MessageBoxButtons.OK);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Evento que se ejecuta al seleccionar un tipo de distribución horaria
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Parámetro del evento</param>
        private void cboTipoDeDistribucionHorariaVista_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (cboTipoDeDistribucionHorariaVista.Text.Trim() != "" && cboTipoDeDistribucionHorariaVista.Text.Trim() != "System.Data.DataRowView" &&
                    cboTipoDeDistribucionHorariaVista.SelectedValue.ToString() != "System.Data.DataRowView")
                {
                    tablaDistribucionesHorariasIda = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(System.Convert.ToInt32(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()),
                    System.Convert.ToInt32(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())),
                    Archivo.RutaCarpetaVista(codigoVista));

                    if (tablaDistribucionesHorariasIda.Rows.Count > 0)
                    {
                        // Se recorre la tabla de distribución horaria y se toman los datos relacionados con la duración del horario
                        for (int i = 0; i < tablaDistribucionesHorariasIda.Rows.Count; i++)
                        {
                            // Picks the schedule whose duration equals the one already typed, so a
                            // user-edited duration keeps its matching code.
                            if (tablaDistribucionesHorariasIda.Rows[i]["duracion"].ToString().TrimEnd() == txtDuracion.Text)
                            {
                                codigoDistribucionHoraria = int.Parse(tablaDistribucionesHorariasIda.Rows[i]["codigoDistribucionHorariaGenerada"].ToString());
                                break;
                            }
                        }
                    }
                    else
                    {
                        txtDuracion.Text = "";
                        txtDuracion.BackColor = Color.LightSalmon;
                    }

                    // When a departure is set, the first file row replaces the code and duration
                    // found by the loop above.
                    if (txtSale.Text != "  /  /       :")
                    {
                        if (tablaDistribucionesHorariasIda.Rows.Count != 0)
                        {
                            // Almacena el código de la distribución horaria
                            codigoDistribucionHoraria = int.Parse(tablaDistribucionesHorariasIda.Rows[0]["codigoDistribucionHorariaGenerada"].ToString());
                            txtDuracion.Text = tablaDistribucionesHorariasIda.Rows[0]["duracion"].ToString(); ;
                            txtDuracion.BackColor = Color.Cyan;
                        }
                        else
                        {
                            txtDuracion.Text = "";
                            txtDuracion.BackColor = Color.LightSalmon;
                        }
                    }
                    else
                    {
                        int ultimaDuracionBandera;

                        // Si encuentra la última duracion editada por el usuario en la variable en memoria se muestra el dato
                        // recuperado
                        if (ultimaDuracionBanderaIda.TryGetValue(int.Parse(cboBanderaPorVista.SelectedValue.ToString()), out ultimaDuracionBandera))
                        {
                            txtDuracion.Text = ultimaDuracionBandera.ToString();
                            txtDuracion.BackColor = Color.Cyan;
                        }
                        else
                        {
                            // En caso de no encontrar el dato en memoria se muestran los datos de la tabla de distribución horaria
                            if (recuperarParametros(duracionAutomatica))
                            {
                                if (tablaDistribucionesHorariasIda.Rows.Count > 0)
                                {
                                    txtDuracion.Text = tablaDistribucionesHorariasIda.Rows[0]["duracion"].ToString(); ;
                                    txtDuracion.BackColor = Color.Cyan;
                                }
                            }
                            else
                            {
                                txtDuracion.Text = "";
                                txtDuracion.BackColor = Color.LightSalmon;
                            }
                        }
                    }

                    // Si se tiene una hora de salida y una duración se calcula la hora de llegada y el sector común
                    if (txtSale.Text != "  /  /       :")
                    {
                        if (txtDuracion.Text.Trim() != "")
                        {
                            // Must run after codigoDistribucionHoraria is assigned above, because
                            // the shared-segment file name depends on it.
                            int sectorComun = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHoraria), abreviaturaSectorComun);
                            DateTime hora;
                            hora = new DateTime();
                            hora = System.Convert.ToDateTime(txtSale.Text);
                            // As in cargarDatosDespachadas, the full date and time is written:
                            // on this board the boxes are date-time fields (00/00/0000 00:00).
                            txtLlegada.Text = hora.AddMinutes(double.Parse(txtDuracion.Text)).ToString();
                            txtSectorComun.Text = hora.AddMinutes(double.Parse(sectorComun.ToString())).ToString();
                            txtDuracion.BackColor = Color.Cyan;
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 39", MessageBoxButtons.OK);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Evento que se ejecuta al seleccionar un tipo de distribución horaria del regreso
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Parámetro del evento</param>
        private void cboTipoDeDistribucionHorariaVistaRegreso_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (cboTipoDeDistribucionHorariaVistaRegreso.Text.Trim() != "" && cboTipoDeDistribucionHorariaVistaRegreso.Text.Trim() != "System.Data.DataRowView" &&
                    cboTipoDeDistribucionHorariaVistaRegreso.SelectedValue.ToString() != "System.Data.DataRowView")
                {
                    tablaDistribucionesHorariasRegreso = GestionDeArchivos.LeerArchivo(Archivo.NombreArchivoDistribucionHoraria(System.Convert.ToInt32(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()),
                    System.Convert.ToInt32(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())),
                    Archivo.RutaCarpetaVista(codigoVista));

                    // With a return departure, the file duration wins, and the remembered edit is
                    // used only when the file is empty. Without one, the remembered edit comes
                    // first.
                    if (txtSalidaReg.Text != "  :")
                    {
                        // Si tiene un horario de salida para el regreso se completa los datos de la duración del horario en base a este horario
                        if (tablaDistribucionesHorariasRegreso.Rows.Count != 0)
                        {
                            txtDurRegreso.Text = tablaDistribucionesHorariasRegreso.Rows[0]["duracion"].ToString(); ;
                            txtDurRegreso.BackColor = Color.Cyan;
                        }
                        else
                        {
                            // Si no encuentra un horario de salida para el regreso y se tiene cargada la variable global con las últimas
                            // duraciones editadas por el usuario se muestra el dato cargado a partir de la variable global
                            if (recuperarParametros(duracionAutomatica))
                            {
                                int ultimaDuracionBanderaR;

                                if (ultimaDuracionBanderaRegreso.TryGetValue(int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString()), out ultimaDuracionBanderaR))
                                {
                                    txtDurRegreso.Text = ultimaDuracionBanderaR.ToString();
                                    txtDurRegreso.BackColor = Color.Cyan;
                                }
                                else
                                {
                                    // Si la variable global no se encuentra cargada se toman los datos de la tabla de distribución horaria en
                                    // disco siempre y cuando la tabla retornada tenga datos
                                    if (tablaDistribucionesHorariasRegreso.Rows.Count != 0)
                                    {
                                        txtDurRegreso.Text = tablaDistribucionesHorariasRegreso.Rows[0]["duracion"].ToString(); ;
                                        txtDurRegreso.BackColor = Color.Cyan;
                                    }
                                    else
                                    {
                                        txtDurRegreso.Text = "";
                                        txtDurRegreso.BackColor = Color.LightSalmon;
                                    }
                                }
                            }
                            else
                            {
                                txtDurRegreso.Text = "";
                                txtDurRegreso.BackColor = Color.LightSalmon;
                            }
                        }
                    }
                    else
                    {
                        // Si no tiene un horario de salida para el regreso se completa la duración a partir de la última editada o del disco
                        if (recuperarParametros(duracionAutomatica))
                        {
                            int ultimaDuracionBanderaR;

                            if (ultimaDuracionBanderaRegreso.TryGetValue(int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString()), out ultimaDuracionBanderaR))
                            {
                                txtDurRegreso.Text = ultimaDuracionBanderaR.ToString();
                                txtDurRegreso.BackColor = Color.Cyan;
                            }
                            else
                            {
                                if (tablaDistribucionesHorariasRegreso.Rows.Count != 0)
                                {
                                    txtDurRegreso.Text = tablaDistribucionesHorariasRegreso.Rows[0]["duracion"].ToString(); ;
                                    txtDurRegreso.BackColor = Color.Cyan;
                                }
                                else
                                {
                                    txtDurRegreso.Text = "";
                                    txtDurRegreso.BackColor = Color.LightSalmon;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 40", MessageBoxButtons.OK);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Evento que válida que no se ingrese caracteres diferentes a dígitos en el campo número de coche
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Parámetro del evento</param>
        private void txtIdentificador_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Allows digits, control keys such as Backspace, and separators such as space. Every
            // other key is discarded. Pasted text does not go through KeyPress.
            if (Char.IsDigit(e.KeyChar))
            {
                e.Handled = false;
            }
            else if (Char.IsControl(e.KeyChar))
            {
                e.Handled = false;
            }
            else if (Char.IsSeparator(e.KeyChar))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Evento que se ejecuta al escribir un número de coche en la pantalla de despacho de vuelta / media vuelta vencida con retardo
        /// verificando que el número de coche tenga datos completos en base a los datos del BD
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Parámetro del evento</param>
        private void txtIdentificador_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                if (txtIdentificador.Text.TrimEnd() != "")
                {
                    // Si es válido el número de coche
                    bool valido = ValidarExistenciaDeVehiculo(txtIdentificador.Text, ref codigoVehiculo);

                    if (valido)
                    {
                        // Se recupera el chofer asociado con el coche seleccionado
                        buscarDatosRelacionCocheChofer();
                    }
                    else
                    {
                        // An unknown vehicle clears both the identifier and the driver, so
                        // validation fails until a valid vehicle is entered.
                        txtIdentificador.Text = "";
                        cboChofer.Text = "";
                    }
                }
                else
                {
                    txtIdentificador.Text = "";
                    cboChofer.Text = "";
                }
                // Verificar que el identificador de vehiculo ingresado exista en la vista vigente
                String identificadorVehiculo = txtIdentificador.Text;
                // Recorro lor elementos del DGV para buscar el identificado de vehiculo
                foreach (DataGridViewRow row in dgvMediasVueltasDespachadas.Rows)
                {
                    // Convert.ToString turns a null cell into "", so a cleared identifier matches
                    // rows with an empty vehicle cell.
                    string identificadorVehiculoDgv = Convert.ToString(row.Cells["IdentificadorVehiculo"].Value);
                    // There is no break, so the last matching grid row sets the driver. This
                    // overrides the driver from buscarDatosRelacionCocheChofer.
                    if (identificadorVehiculoDgv == identificadorVehiculo)
                    {
                        cboChofer.Text = Convert.ToString(row.Cells["identificadorChofer"].Value);
                    }
                }

            }
            catch
            {
                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 41", MessageBoxButtons.OK);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Evento que se ejecuta al seleccionar un chofer en la pantalla de despacho de vuelta o media vuelta vencida con retardo
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Parámetro del evento</param>
        private void cboChofer_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs on every index change, including changes made in code when the driver text is
            // set elsewhere on this form.
            buscarDatosRelacionChoferServicio();
        }

        /// <summary>
        /// Evento que se ejecuta al escribir una hora de salida en la pantalla de despacho de vuelta o media vuelta vencida con retardo.
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Parámetro del evento</param>
        private void txtSale_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Same filter as the vehicle number. Characters the time field needs, such as ':', are
            // blocked here.
            if (Char.IsDigit(e.KeyChar))
            {
                e.Handled = false;
            }
            else if (Char.IsControl(e.KeyChar))
            {
                e.Handled = false;
            }
            else if (Char.IsSeparator(e.KeyChar))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }
    }
}
