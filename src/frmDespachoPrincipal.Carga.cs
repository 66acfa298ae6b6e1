/*
 * Loading the dispatch form in Load follows a fixed chain. It reads settings from an XML file,
 * sets number and date formats for the thread, and opens the dispatch connection. It then fills
 * the driver, service, outbound-banner and return-banner combo boxes from that connection. When
 * actualizarArchivos is set, each result set is also written to semicolon-separated text files
 * under C:/DespachoDesconectado for offline use, through generaArchivoVistaIndice and
 * ManejoDirectorio. Every load step that fails aborts tVista, shows a message and returns, so
 * later steps and the dispatch timers are reached only when everything before them succeeds. The
 * rest of the file holds the cancel button, the clock tick and a memory-trim helper.
 */
using System;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Data.SqlClient;
using System.Drawing;
using System.Reflection;
using System.Globalization;
using System.IO;
using System.Runtime.Remoting;
using System.Net;

namespace Despacho
{
    public partial class frmDespachoPrincipal : System.Windows.Forms.Form
    {

        #region "Eventos del Formulario"

        /// <summary>
        /// Runs the whole load in order: config, culture, connection, drivers, services, banners,
        /// distribution types, offline files, vehicles, current distribution, grids, then timers.
        /// Each inner try returns early on failure. Anything not caught inside falls to the typed
        /// catches at the end.
        /// </summary>
        private void Despacho_Principal_Load(System.Object sender, System.EventArgs e)
        {



            try
            {
                // The constant holds LocalApplicationData, so the Despacho folder is created under
                // the user's local application data. It is created only if it does not already
                // exist.
                const Environment.SpecialFolder commonAppData = System.Environment.SpecialFolder.LocalApplicationData;
                string path = System.Environment.GetFolderPath(commonAppData);
                DirectoryInfo di = new DirectoryInfo(path + @"/Despacho/");
                if (!Directory.Exists(di.ToString()))
                {
                    Directory.CreateDirectory(di.ToString());
                }
                XmlDocument doc = new XmlDocument();
                // nombreImpresora and minutosDespacho come from the first matching element in the
                // settings file. If a tag is missing, the indexer yields null, InnerText throws,
                // and the final catch-all ends the load.
                doc.Load(RecuperarRuta.VerRuta());
                nombreImpresora = doc.GetElementsByTagName("nombreImpresora")[0].InnerText;
                minutosDespacho = doc.GetElementsByTagName("minutosDespacho")[0].InnerText;
                // The es-ES culture is kept, with user overrides, but dot becomes the decimal
                // separator and comma the group separator for numbers, currency and percents. For
                // example, 1234.5 formatted with "N2" gives "1,234.50". Assigning it to the
                // current thread makes later parsing and ToString calls on this thread use these
                // rules.
                CultureInfo customCulture = new CultureInfo("es-ES", true);
                NumberFormatInfo numberFormatInfo = customCulture.NumberFormat;
                numberFormatInfo.CurrencyDecimalSeparator = ".";
                numberFormatInfo.CurrencyGroupSeparator = ",";
                numberFormatInfo.NumberDecimalSeparator = ".";
                numberFormatInfo.NumberGroupSeparator = ",";
                numberFormatInfo.PercentDecimalSeparator = ".";
                numberFormatInfo.PercentGroupSeparator = ",";
                customCulture.DateTimeFormat.FullDateTimePattern = "dd/MM/yyyy HH:mm:ss";
                customCulture.DateTimeFormat.LongTimePattern = "HH:mm:ss";
                System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
                // Every later retrieval in this method goes through this connection object, so it
                // must be assigned before any of the sections below.
                ctrlDespachoDinamicoGIT = conexion.ConexionesDespachoDinamicoGIT();

                #region tablaChoferes
                try
                {
                    // codigoGrupo is converted to int for each call. A value that does not convert
                    // throws inside this try and is reported as a driver-retrieval error.
                    tablaChoferes = ctrlDespachoDinamicoGIT.RecuperarTodosChoferesPorEmpresa(Convert.ToInt32(this.codigoGrupo), this.codigoEmpresa);
                }
                catch (Exception)
                {
                    tVista.Abort();
                    MessageBox.Show(Resources.Resources.mensajeErrorRecuperarChofer.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                    return;
                }
                // The combo shows identificador and returns codigoChofer as its value. Setting
                // Text to empty leaves no visible selection after binding.
                cboChofer.DataSource = this.tablaChoferes;
                cboChofer.DisplayMember = this.tablaChoferes.Columns["identificador"].ColumnName;
                cboChofer.ValueMember = this.tablaChoferes.Columns["codigoChofer"].ColumnName;
                cboChofer.Text = "";
                if (actualizarArchivos)
                {
                    // The offline copy has two unnamed columns, the driver code and the
                    // identifier. It is written as Choferes.txt.
                    DataTable tblArchivosChofer = new DataTable();
                    tblArchivosChofer.Columns.Add();
                    tblArchivosChofer.Columns.Add();
                    for (int a = 0; a < tablaChoferes.Rows.Count; a++)
                    {
                        tblArchivosChofer.Rows.Add();
                        tblArchivosChofer.Rows[a][0] = tablaChoferes.Rows[a]["codigoChofer"];
                        tblArchivosChofer.Rows[a][1] = tablaChoferes.Rows[a]["identificador"];
                    }
                    generaArchivoVistaIndice(tblArchivosChofer, "Choferes.txt", "C:/DespachoDesconectado/Choferes/");
                }

                #endregion

                #region tablaServicios

                try
                {
                    tablaServicios = ctrlDespachoDinamicoGIT.RecuperarTodosServiciosGeneradosPorHorarioGenerado(Convert.ToInt32(this.codigoGrupo), this.codigoHorario);
                }
                catch (Exception)
                {
                    tVista.Abort();
                    MessageBox.Show(Resources.Resources.mensajeErrorRecuperarServicios.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                    return;
                }
                cboServicios.DataSource = this.tablaServicios;
                cboServicios.DisplayMember = this.tablaServicios.Columns["descripcion"].ColumnName;
                cboServicios.ValueMember = this.tablaServicios.Columns["codigoServicioGenerado"].ColumnName;
                cboServicios.Text = "";
                if (actualizarArchivos)
                {
                    DataTable tblArchivosServicios = new DataTable();
                    tblArchivosServicios.Columns.Add();
                    tblArchivosServicios.Columns.Add();
                    tblArchivosServicios.Columns.Add();
                    for (int a = 0; a < tablaServicios.Rows.Count; a++)
                    {
                        tblArchivosServicios.Rows.Add();
                        tblArchivosServicios.Rows[a][0] = tablaServicios.Rows[a]["codigoServicioGenerado"];
                        tblArchivosServicios.Rows[a][1] = tablaServicios.Rows[a]["descripcion"];
                        tblArchivosServicios.Rows[a][2] = tablaServicios.Rows[a]["codigoHorarioGenerado"];
                    }
                    // The service file name carries the schedule code padded to six digits. For
                    // example, codigoHorario 42 gives ServHora000042.txt.
                    generaArchivoVistaIndice(tblArchivosServicios, "ServHora" + codigoHorario.ToString("000000") + ".txt", "C:/DespachoDesconectado/Servicios/");
                }

                #endregion

                #region tablaBanderasIda
                // One call returns a DataSet with a "banderas" table and a
                // "tiposDistribucionesHorarias" table. Both are split below by the sentido column.
                // A color column is added when the server result lacks one, so the per-banner
                // lookup can fill it.
                DataSet datosVista = ctrlDespachoDinamicoGIT.RecuperarBanderasYTiposDistribucionPorVista(Convert.ToInt32(this.codigoGrupo), codigoVista);
                if (!datosVista.Tables["banderas"].Columns.Contains("color")) datosVista.Tables["banderas"].Columns.Add("color");
                DataTable cod;
                cod = new DataTable();
                cod.Columns.Add("codigo");
                for (int z = 0; z < datosVista.Tables["banderas"].Rows.Count; z++)
                {
                    // cod is cleared on each pass, so each call sends only the current banner code,
                    // and the color is read from the first returned row. An empty result
                    // throws here; that is caught only by the final catch-all, which closes the
                    // load with no message.
                    cod.Rows.Clear();
                    cod.Rows.Add(datosVista.Tables["banderas"].Rows[z]["codigoBandera"].ToString());
                    DataTable banderasPorCodigo = ctrlDespachoDinamicoGIT.RecuperarBanderasPorCodigo(Convert.ToInt32(this.codigoGrupo), this.codigoEmpresa, cod);
                    datosVista.Tables["banderas"].Rows[z]["color"] = banderasPorCodigo.Rows[0]["color"].ToString();
                }
                try
                {

                    // Clone copies only the schema. ImportRow then copies each banner whose
                    // sentido is "i" in any letter case, so tablaBanderasIda keeps every column of
                    // the source table, including color.
                    tablaBanderasIda = datosVista.Tables["banderas"].Clone();
                    for (int i = 0; i < datosVista.Tables["banderas"].Rows.Count; i++)
                    {
                        if (datosVista.Tables["banderas"].Rows[i]["sentido"].ToString().ToLower() == "i")
                        {
                            tablaBanderasIda.ImportRow(datosVista.Tables["banderas"].Rows[i]);
                        }
                    }
                }
                catch (Exception)
                {
                    tVista.Abort();
                    MessageBox.Show(Resources.Resources.mensajeErrorRecuperarVistas.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                    return;
                }
                // The outbound banner combo shows descripcionBandera and uses codigoBandera as its
                // value. This is the combo whose selected item is read later when the current
                // distribution is fetched.
                cboBanderaPorVista.DataSource = tablaBanderasIda;
                cboBanderaPorVista.DisplayMember = this.tablaBanderasIda.Columns["descripcionBandera"].ColumnName;
                cboBanderaPorVista.ValueMember = this.tablaBanderasIda.Columns["codigoBandera"].ColumnName;
                cboBanderaPorVista.Text = "";
                if (this.actualizarArchivos)
                {
                    DataTable tblArchivosBanderaIda = new DataTable();
                    tblArchivosBanderaIda.Columns.Add();
                    tblArchivosBanderaIda.Columns.Add();
                    tblArchivosBanderaIda.Columns.Add();
                    tblArchivosBanderaIda.Columns.Add();
                    tblArchivosBanderaIda.Columns.Add();
                    tblArchivosBanderaIda.Columns.Add();
                    for (int a = 0; a < tablaBanderasIda.Rows.Count; a++)
                    {
                        tblArchivosBanderaIda.Rows.Add();
                        tblArchivosBanderaIda.Rows[a][0] = tablaBanderasIda.Rows[a]["codigoBanderaGenerada"];
                        tblArchivosBanderaIda.Rows[a][1] = tablaBanderasIda.Rows[a]["abreviaturaBandera"];
                        tblArchivosBanderaIda.Rows[a][2] = tablaBanderasIda.Rows[a]["descripcionBandera"];
                        tblArchivosBanderaIda.Rows[a][3] = tablaBanderasIda.Rows[a]["color"];
                        // Column 4 of each outbound banner line is the fixed value 1. Column 5
                        // repeats the abbreviation, so each line has six fields.
                        tblArchivosBanderaIda.Rows[a][4] = 1;
                        tblArchivosBanderaIda.Rows[a][5] = tablaBanderasIda.Rows[a]["abreviaturaBandera"];
                    }
                    this.generaArchivoVistaIndice(tblArchivosBanderaIda, "BandeIda.txt", @"C:/DespachoDesconectado/Vistas/Vista" + this.codigoVista + @"/");
                }
                #endregion

                #region tablaBanderasRegreso

                try
                {
                    // Same split as the outbound banners, keeping rows whose sentido is "v" in any
                    // case.
                    tablaBanderasRegreso = datosVista.Tables["banderas"].Clone();
                    for (int i = 0; i < datosVista.Tables["banderas"].Rows.Count; i++)
                    {
                        if (datosVista.Tables["banderas"].Rows[i]["sentido"].ToString().ToLower() == "v")
                        {
                            tablaBanderasRegreso.ImportRow(datosVista.Tables["banderas"].Rows[i]);
                        }
                    }
                }
                catch (Exception)
                {
                    tVista.Abort();
                    MessageBox.Show(Resources.Resources.mensajeErrorRecuperarVistas.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                    return;
                }
                // With no return banners, the return combo is left unbound, chkRegreso is cleared
                // and GroupBox2 is disabled, so no return trip can be set up. The return file is
                // still written below, empty in that case.
                if (tablaBanderasRegreso.Rows.Count > 0)
                {
                    cboBanderaPorVistaRegreso.DataSource = this.tablaBanderasRegreso;
                    cboBanderaPorVistaRegreso.DisplayMember = this.tablaBanderasRegreso.Columns["descripcionBandera"].ColumnName;
                    cboBanderaPorVistaRegreso.ValueMember = this.tablaBanderasRegreso.Columns["codigoBandera"].ColumnName;
                    cboBanderaPorVistaRegreso.Text = "";
                }
                else
                {
                    chkRegreso.Checked = false;
                    GroupBox2.Enabled = false;
                }
                if (actualizarArchivos)
                {
                    DataTable tblArchivosBanderaRegreso = new DataTable();
                    tblArchivosBanderaRegreso.Columns.Add();
                    tblArchivosBanderaRegreso.Columns.Add();
                    tblArchivosBanderaRegreso.Columns.Add();
                    tblArchivosBanderaRegreso.Columns.Add();
                    tblArchivosBanderaRegreso.Columns.Add();
                    tblArchivosBanderaRegreso.Columns.Add();
                    for (int a = 0; a < tablaBanderasRegreso.Rows.Count; a++)
                    {
                        tblArchivosBanderaRegreso.Rows.Add();
                        tblArchivosBanderaRegreso.Rows[a][0] = tablaBanderasRegreso.Rows[a]["codigoBanderaGenerada"];
                        tblArchivosBanderaRegreso.Rows[a][1] = tablaBanderasRegreso.Rows[a]["abreviaturaBandera"];
                        tblArchivosBanderaRegreso.Rows[a][2] = tablaBanderasRegreso.Rows[a]["descripcionBandera"];
                        tblArchivosBanderaRegreso.Rows[a][3] = tablaBanderasRegreso.Rows[a]["color"];
                        tblArchivosBanderaRegreso.Rows[a][4] = 1;
                        tblArchivosBanderaRegreso.Rows[a][5] = tablaBanderasRegreso.Rows[a]["abreviaturaBandera"];
                    }
                    generaArchivoVistaIndice(tblArchivosBanderaRegreso, "BandeReg.txt", "C:/DespachoDesconectado/Vistas/Vista" + codigoVista + @"/");
                }

                #endregion

                #region Distribuciones Ida y Vuelta
                DataTable tablaTiposDistribucionIda;
                DataTable tablaTiposDistribucionRegreso;
                // Both locals start as null. The files written from them below are reached only
                // after the try has assigned both.
                tablaTiposDistribucionIda = null;
                tablaTiposDistribucionRegreso = null;

                try
                {
                    // Distribution types are split by sentido the same way as banners, "i" for
                    // outbound and "v" for return, each into a schema clone of the source table.
                    tablaTiposDistribucionIda = datosVista.Tables["tiposDistribucionesHorarias"].Clone();
                    for (int i = 0; i < datosVista.Tables["tiposDistribucionesHorarias"].Rows.Count; i++)
                    {
                        if (datosVista.Tables["tiposDistribucionesHorarias"].Rows[i]["sentido"].ToString().ToLower() == "i")
                        {
                            tablaTiposDistribucionIda.ImportRow(datosVista.Tables["tiposDistribucionesHorarias"].Rows[i]);
                        }
                    }

                    tablaTiposDistribucionRegreso = datosVista.Tables["tiposDistribucionesHorarias"].Clone();
                    for (int i = 0; i < datosVista.Tables["tiposDistribucionesHorarias"].Rows.Count; i++)
                    {
                        if (datosVista.Tables["tiposDistribucionesHorarias"].Rows[i]["sentido"].ToString().ToLower() == "v")
                        {
                            tablaTiposDistribucionRegreso.ImportRow(datosVista.Tables["tiposDistribucionesHorarias"].Rows[i]);
                        }
                    }
                }
                catch (Exception)
                {
                    tVista.Abort();
                    MessageBox.Show(Resources.Resources.mensajeErrorRecuperarDistribucion.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                    return;
                }
                #endregion

                #region generaArchivos

                if (actualizarArchivos)
                {
                    // These two files are the full outbound and return type tables, with every
                    // column the server returned, in column order.
                    generaArchivoVistaIndice(tablaTiposDistribucionIda, "TiDisHoI.txt", "C:/DespachoDesconectado/Vistas/Vista" + codigoVista + @"/");
                    generaArchivoVistaIndice(tablaTiposDistribucionRegreso, "TiDisHoR.txt", "C:/DespachoDesconectado/Vistas/Vista" + codigoVista + @"/");
                }
                // inicio is cleared before the outbound banner handler is called directly with
                // this method's sender and arguments. An exception from that handler aborts the
                // load with the views error.
                inicio = false;
                try
                {
                    cboBanderaPorVista_SelectedIndexChanged(sender, e);
                }
                catch (Exception)
                {
                    tVista.Abort();
                    MessageBox.Show(Resources.Resources.mensajeErrorRecuperarVistas.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                    return;
                }
                // The return handler runs only when the return combo shows text, which requires it
                // to have been bound above.
                if (cboBanderaPorVistaRegreso.Text != "")
                {
                    cboBanderaPorVistaRegreso_SelectedIndexChanged(sender, e);
                }
                txtSalidaReg.Text = "";
                txtSalidaReg.BackColor = System.Drawing.SystemColors.Control;

                if (actualizarArchivos)
                {

                    #region tablaDistribucionesHorariasIda
                    // For each outbound banner with a positive generated code, each positive
                    // outbound type is paired with it and its durations are fetched. A failed
                    // fetch shows a message and skips to the next type without stopping the load.
                    for (int a = 0; a < tablaBanderasIda.Rows.Count; a++)
                    {
                        if (int.Parse(tablaBanderasIda.Rows[a]["codigoBanderaGenerada"].ToString()) > 0)
                        {
                            for (int b = 0; b < tablaTiposDistribucionIda.Rows.Count; b++)
                            {
                                if (int.Parse(tablaTiposDistribucionIda.Rows[b]["codigoTipoDistribucionHorariaGenerada"].ToString()) > 0)
                                {
                                    try
                                    {
                                        tablaDistribucionesHorariasIda = ctrlDespachoDinamicoGIT.RecuperarDuracionDistribucionesHorariasPorBanderaYTipoDistribucionHorariaGeneradas(Convert.ToInt32(this.codigoGrupo), int.Parse(tablaBanderasIda.Rows[a]["codigoBanderaGenerada"].ToString()), int.Parse(tablaTiposDistribucionIda.Rows[b]["codigoTipoDistribucionHorariaGenerada"].ToString()));
                                    }
                                    catch (Exception)
                                    {
                                        MessageBox.Show(Resources.Resources.mensajeErrorRecuperarDistribucion, "Error", System.Windows.Forms.MessageBoxButtons.OK);
                                        continue;
                                    }
                                    DataTable tblArchivosDistribucionesHorariasIda = new DataTable();
                                    tblArchivosDistribucionesHorariasIda.Columns.Add();
                                    tblArchivosDistribucionesHorariasIda.Columns.Add();
                                    // Each duration row becomes a line of duracion and
                                    // codigoDistribucionHorariaGenerada. Its detail is fetched
                                    // using the integer in column 0 of that row and written to a
                                    // DeDisHoI file named with that number padded to six digits.
                                    // The detail call has no local try, so a failure goes to the
                                    // outer catches.
                                    for (int c = 0; c < tablaDistribucionesHorariasIda.Rows.Count; c++)
                                    {
                                        tblArchivosDistribucionesHorariasIda.Rows.Add();
                                        tblArchivosDistribucionesHorariasIda.Rows[c][0] = tablaDistribucionesHorariasIda.Rows[c]["duracion"];
                                        tblArchivosDistribucionesHorariasIda.Rows[c][1] = tablaDistribucionesHorariasIda.Rows[c]["codigoDistribucionHorariaGenerada"];
                                        this.tblDetalleDistribucionesHorariasIdaArchivo = this.ctrlDespachoDinamicoGIT.RecuperarDetalleDistribucionesHorariasGeneradasPorCodigoGenerado(Convert.ToInt32(this.codigoGrupo), int.Parse(this.tablaDistribucionesHorariasIda.Rows[c][0].ToString()));
                                        generaArchivoVistaIndice(tblDetalleDistribucionesHorariasIdaArchivo, "DeDisHoI" + int.Parse(tablaDistribucionesHorariasIda.Rows[c][0].ToString()).ToString("000000") + ".txt", "C:/DespachoDesconectado/Vistas/Vista" + codigoVista + @"/");
                                    }
                                    // The index file name joins the banner's column 5 and the
                                    // type's column 4, both by position, each padded to six
                                    // digits. For example, 12 and 3 give DiHoIBaT000012000003.txt.
                                    // Both columns must parse as int.
                                    generaArchivoVistaIndice(tblArchivosDistribucionesHorariasIda, "DiHoIBaT" + int.Parse(tablaBanderasIda.Rows[a][5].ToString()).ToString("000000") + int.Parse(tablaTiposDistribucionIda.Rows[b][4].ToString()).ToString("000000") + ".txt", @"C:/DespachoDesconectado/Vistas/Vista" + codigoVista + @"/");
                                }
                            }
                        }
                    }
                    #endregion

                    #region tablaDistribucionesHorariasRegreso
                    // This mirrors the outbound loop for return banners and types, producing
                    // DeDisHoR files per duration and one DiHoRBaT index file per banner and type
                    // pair.
                    for (int a = 0; a < tablaBanderasRegreso.Rows.Count; a++)
                    {
                        if (int.Parse(tablaBanderasRegreso.Rows[a]["codigoBanderaGenerada"].ToString()) > 0)
                        {
                            for (int b = 0; b < tablaTiposDistribucionRegreso.Rows.Count; b++)
                            {
                                if (int.Parse(tablaTiposDistribucionRegreso.Rows[b]["codigoTipoDistribucionHorariaGenerada"].ToString()) > 0)
                                {
                                    try
                                    {
                                        tablaDistribucionesHorariasRegreso = ctrlDespachoDinamicoGIT.RecuperarDuracionDistribucionesHorariasPorBanderaYTipoDistribucionHorariaGeneradas(Convert.ToInt32(this.codigoGrupo), int.Parse(tablaBanderasRegreso.Rows[a]["codigoBanderaGenerada"].ToString()), int.Parse(tablaTiposDistribucionRegreso.Rows[b]["codigoTipoDistribucionHorariaGenerada"].ToString()));
                                    }
                                    catch (Exception)
                                    {
                                        MessageBox.Show(Resources.Resources.mensajeErrorRecuperarDistribucion, "Error", System.Windows.Forms.MessageBoxButtons.OK);
                                        continue;
                                    }
                                    DataTable tblArchivosDistribucionesHorariasRegreso = new DataTable();
                                    tblArchivosDistribucionesHorariasRegreso.Columns.Add();
                                    tblArchivosDistribucionesHorariasRegreso.Columns.Add();
                                    for (int c = 0; c < tablaDistribucionesHorariasRegreso.Rows.Count; c++)
                                    {
                                        tblArchivosDistribucionesHorariasRegreso.Rows.Add();
                                        tblArchivosDistribucionesHorariasRegreso.Rows[c][0] = tablaDistribucionesHorariasRegreso.Rows[c]["duracion"];
                                        tblArchivosDistribucionesHorariasRegreso.Rows[c][1] = tablaDistribucionesHorariasRegreso.Rows[c]["codigoDistribucionHorariaGenerada"];
                                        this.tblDetalleDistribucionesHorariasRegresoArchivo = this.ctrlDespachoDinamicoGIT.RecuperarDetalleDistribucionesHorariasGeneradasPorCodigoGenerado(Convert.ToInt32(this.codigoGrupo), int.Parse(this.tablaDistribucionesHorariasRegreso.Rows[c][0].ToString()));
                                        generaArchivoVistaIndice(tblDetalleDistribucionesHorariasRegresoArchivo, "DeDisHoR" + int.Parse(tablaDistribucionesHorariasRegreso.Rows[c][0].ToString()).ToString("000000") + ".txt", "C:/DespachoDesconectado/Vistas/Vista" + codigoVista + @"/");

                                    }
                                    generaArchivoVistaIndice(tblArchivosDistribucionesHorariasRegreso, "DiHoRBaT" + int.Parse(tablaBanderasRegreso.Rows[a][5].ToString()).ToString("000000") + int.Parse(tablaTiposDistribucionRegreso.Rows[b][4].ToString()).ToString("000000") + ".txt", @"C:/DespachoDesconectado/Vistas/Vista" + codigoVista + @"/");

                                }
                            }
                        }
                    }
                    #endregion
                }

                if (actualizarArchivos)
                {
                    // i counts the lines written so far. Rows.Add() appends at index i, so the
                    // indexed assignments always fill the row just added.
                    int i = 0;
                    DataTable tablaVehiculos = null;
                    try
                    {
                        tablaVehiculos = ctrlDespachoDinamicoGIT.RecuperarTodosVehiculosPorEmpresa(Convert.ToInt32(codigoGrupo), codigoEmpresa);
                    }
                    catch (Exception)
                    {
                        tVista.Abort();
                        MessageBox.Show(Resources.Resources.mensajeErrorRecuperarColectivos.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                        return;
                    }
                    DataTable tblVehiculosAsignados;
                    DataTable tblVehiculosActiivosEscrituraArchivo;
                    tblVehiculosAsignados = new DataTable();
                    tblVehiculosActiivosEscrituraArchivo = new DataTable();
                    tblVehiculosActiivosEscrituraArchivo.Columns.Add();
                    tblVehiculosActiivosEscrituraArchivo.Columns.Add();
                    tblVehiculosActiivosEscrituraArchivo.Columns.Add();
                    tblVehiculosActiivosEscrituraArchivo.Columns.Add();
                    // This call has no local try, so a failure here reaches the outer catches
                    // rather than the vehicle error message.
                    tblVehiculosAsignados = ctrlDespachoDinamicoGIT.RecuperarVehiculosActivosConEquiposAsignadosPorEmpresa(Convert.ToInt32(codigoGrupo), codigoEmpresa);
                    // This nested loop keeps vehicles whose identificador equals that of an active
                    // vehicle with equipment, comparing as strings. Each match adds one line, so
                    // an identifier listed twice in the assigned table produces two lines. For
                    // example, with 3 vehicles of which 2 match, rows 0 and 1 are filled and i
                    // ends at 2.
                    for (int a = 0; a < tablaVehiculos.Rows.Count; a++)
                    {
                        for (int b = 0; b < tblVehiculosAsignados.Rows.Count; b++)
                        {
                            if (tablaVehiculos.Rows[a]["identificador"].ToString() == tblVehiculosAsignados.Rows[b]["identificador"].ToString())
                            {
                                tblVehiculosActiivosEscrituraArchivo.Rows.Add();
                                tblVehiculosActiivosEscrituraArchivo.Rows[i][0] = tablaVehiculos.Rows[a]["codigoTipoVehiculo"];
                                tblVehiculosActiivosEscrituraArchivo.Rows[i][1] = tablaVehiculos.Rows[a]["codigoVehiculo"];
                                tblVehiculosActiivosEscrituraArchivo.Rows[i][2] = tablaVehiculos.Rows[a]["identificador"];
                                tblVehiculosActiivosEscrituraArchivo.Rows[i][3] = tablaVehiculos.Rows[a]["isInactivo"];
                                i++;
                            }
                        }
                    }
                    generaArchivoVistaIndice(tblVehiculosActiivosEscrituraArchivo, "Vehiculos.txt", "C:/DespachoDesconectado/Vehiculos/");

                }


                #region tablaDistribucionesHorarias

                // The current outbound distribution is fetched from the rows behind the selected
                // items of the outbound banner combo and the distribution-type combo. Both must
                // have a selection by now, or the cast yields null, Row throws, and the catch-all
                // ends the load.
                tablaDistribucionesHorariasIda = ctrlDespachoDinamicoGIT.RecuperarDuracionDistribucionesHorariasPorBanderaYTipoDistribucionHorariaGeneradas(Convert.ToInt32(this.codigoGrupo), int.Parse(((System.Data.DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), int.Parse(((System.Data.DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()));

                // Only the first returned row is used. Its code becomes codigoDistribucionHoraria
                // and its duration is shown with a cyan background. With no rows, both are left
                // unchanged.
                if (tablaDistribucionesHorariasIda.Rows.Count != 0)
                {
                    codigoDistribucionHoraria = int.Parse(tablaDistribucionesHorariasIda.Rows[0]["codigoDistribucionHorariaGenerada"].ToString());
                    txtDuracion.Text = tablaDistribucionesHorariasIda.Rows[0]["duracion"].ToString();
                    txtDuracion.BackColor = Color.Cyan;
                }
                // This file is written whether or not actualizarArchivos is set, unlike the other
                // offline files.
                generaArchivoVistaIndice(tablaDistribucionesHorariasIda, "DistribucionesHorarias.txt", "C:/DespachoDesconectado/DistribucionesHorarias/");

                #endregion

                try
                {
                    // The to-dispatch grid is loaded before the dispatched grid. A failure in
                    // either aborts the load with the general retrieval message.
                    CargarGrillaMVPorDespachar();
                    CargarGrillaMVDespachadas();
                }
                catch
                {
                    tVista.Abort();
                    MessageBox.Show(Resources.Resources.mensajeErrorRecuperar.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                    return;
                }
                txtDurRegreso.Text = "";
                txtDurRegreso.BackColor = System.Drawing.SystemColors.Control;
                // inicio is true only while focus moves to the outbound banner combo, and it is
                // cleared again right after.
                inicio = true;
                this.cboBanderaPorVista.Focus();
                inicio = false;
                primeraVez = false;
                posicionarHorarioChoferNoVisible(sender, e);
                inicioAplicacion = true;
                cargarCheck();
                // Both dispatch timers start only here, at the end of a load that reached every
                // step. Any early return above leaves them stopped.
                timerADespachar.Start();
                timerDespachadas.Start();

                #endregion
            }
            catch (RemotingTimeoutException)
            {
                // Remoting timeouts, remoting and server errors, target invocation errors and web
                // errors are each handled the same way. Each aborts tVista, shows the application
                // error and calls conexion3g.conecta() before returning.
                tVista.Abort();
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (RemotingException)
            {
                tVista.Abort();
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                conexion3g.conecta();
                return;
            }
            catch (ServerException)
            {
                tVista.Abort();
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                conexion3g.conecta();
                return;                
            }
            catch (TargetInvocationException)
            {
                tVista.Abort();
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                conexion3g.conecta();
                return;                
            }
            catch (WebException)
            {
                tVista.Abort();
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                conexion3g.conecta();
                return;                
            }
            catch
            {
                // The catch-all aborts tVista, shows the generic message and returns with no
                // reconnect. Any exception not listed above ends up here, including a missing XML
                // tag, a missing column or a bad int.Parse.
                tVista.Abort();
                MessageBox.Show(Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }
        }
        #endregion

        #region Metodos Generales

        /// <summary>
        /// Writes dt to path + fileName as plain text, one line per row, with trimmed cell values
        /// joined by ";" and no header. For example, a row ("12", " Linea A ") becomes "12;Linea
        /// A". File.CreateText replaces any existing file, and an empty table leaves an empty file.
        /// Each line is also echoed to the console.
        /// </summary>
        private void generaArchivoVistaIndice(DataTable dt, string fileName, string path)
        {
            // The directory is ensured before CreateText, which fails if the folder does not
            // exist.
            ManejoDirectorio(path, fileName);
            StreamWriter outfile = File.CreateText(path + fileName);
            string[] linea = new string[dt.Rows.Count];
            for (int a = 0; a < dt.Rows.Count; a++)
            {
                // The separator is added after every column except the last, so a row with n
                // columns always yields n-1 semicolons, even when cells are empty.
                for (int b = 0; b <= dt.Columns.Count - 1; b++)
                {
                    linea[a] = linea[a] + dt.Rows[a][b].ToString().Trim();
                    if (b != dt.Columns.Count - 1)
                    {
                        linea[a] = linea[a] + ";";
                    }
                }
                outfile.WriteLine(linea[a].ToString());
                Console.WriteLine(linea[a]);
            }
            outfile.Close();
        }
        /// <summary>
        /// Creates path when it is missing. A failure is only written to the console, with the
        /// resource message used as the format string and the exception text as its argument. The
        /// caller then fails when it tries to create the file.
        /// </summary>
        private void ManejoDirectorio(string path, string nomArchivo)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(Resources.Resources.mensajeErrorDirectorio.ToString(), ex.ToString());
            }
        }
        #endregion


        #region "Botones del Formulario"

        /// <summary>
        /// Closes the form through Dispose followed by Close, without saving anything.
        /// </summary>
        private void btnCancel_Click(System.Object sender, System.EventArgs e)
        {
            this.Dispose();
            this.Close();
        }
        #endregion


        #region Manejo del Tiempo
        /// <summary>
        /// With idioma "en-US", the clock uses a month-first, 12-hour format with AM/PM. Otherwise
        /// DateTime.ToString() uses the thread's current culture, which is the customized es-ES
        /// when Load has run on this thread, giving the short date followed by HH:mm:ss.
        /// </summary>
        private void timerReloj_Tick(object sender, EventArgs e)
        {
            if (idioma == "en-US")
            {
                lblDate.Text = DateTime.Now.ToString("MM/dd/yyyy h:mm:ss tt");
            }
            else
            {
                lblDate.Text = DateTime.Now.ToString();
            }
        }
        #endregion

        /// <summary>
        /// Forces a full collection and waits for finalizers. On NT platforms it then calls
        /// SetProcessWorkingSetSize with -1 for both sizes, which asks Windows to trim the process
        /// working set.
        /// </summary>
        public static void FlushMemory()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                SetProcessWorkingSetSize(System.Diagnostics.Process.GetCurrentProcess().Handle, -1, -1);
            }
        }

    }
}
