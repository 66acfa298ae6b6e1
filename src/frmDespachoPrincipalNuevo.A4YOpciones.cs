/*
 * Draws a one-page dispatch ticket, keeps form options in an XML settings file, updates a clock
 * label, and offers a right-click reprint on the dispatched half-turn grid. The print handler
 * reads the header strings and datosImpresionA4, then replaces datosImpresionA4 with a new
 * instance, so the caller must fill it before each print. Options travel both ways through the
 * file at RecuperarRuta.VerRuta(). cargarCheck copies element text into the checkboxes, and every
 * checkbox handler stores its state in a CK string field and rewrites all options through
 * guardarDatosEnAppConfig. The grid click handler sets isImprimeADespachar and opens the menu
 * whose item, tsmi_Click, reads the selected row and calls ReImprimirTicket.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Xml;
using System.Speech.Synthesis;
namespace Despacho
{
    public partial class frmDespachoPrincipalNuevo : Form
    {
        #region FormateoTicketDespacho
        /// <summary>
        /// PrintPage handler that draws the header at the top left and the date, vehicle and driver
        /// file number on the right. Below them come up to two direction blocks, each made of two
        /// bands of eight 100x20 cells. Each band stacks three rows: sector abbreviation, passing
        /// time and km. One direction therefore shows at most 16 sectors, and data rows past index
        /// 15 are not printed. HasMorePages is never set, so the output is a single page.
        /// </summary>
        private void CrearDocumentoA4(object sender, PrintPageEventArgs e)
        {
            Font boldFontLargeAltura = new Font("Impact", 16, FontStyle.Bold, GraphicsUnit.Point);
            Font regularFont = new Font("Arial", 8, FontStyle.Regular, GraphicsUnit.Point);
            Font regularFontBig = new Font("Arial", 10, FontStyle.Regular, GraphicsUnit.Point);
            Font boldFont = new Font("Arial", 10, FontStyle.Bold, GraphicsUnit.Point);
            Font regularFontChico = new Font("Arial", 8, FontStyle.Regular, GraphicsUnit.Point);

            // anchoTotalHoja1 limits the width of the header text. anchoTotalHoja2 is the width of
            // full-line entries such as the driver name and the route descriptions.
            int anchoTotalHoja1 = 300;
            int anchoTotalHoja2 = 1000;
            // B is the running top of the left column and the tables, X is the top of the right
            // column, and A is the text line height. Trace: title at B=20, subtitles at 45 and 60,
            // driver name at 80, RAMAL at 100.
            int A = 20;
            int B = 20;
            int X = 20;
            //Lineas Encabezado
            e.Graphics.DrawString(membreteImpresionTitulo, boldFontLargeAltura, Brushes.Black, new RectangleF(5, B, anchoTotalHoja1, 25));
            // Writing B = B + 25 inside the argument both moves the cursor and passes the new
            // value, so each line lands below the one before it.
            e.Graphics.DrawString(membreteImpresionSubTitulo1, regularFont, Brushes.Black, new RectangleF(5, B = B + 25, anchoTotalHoja1, 15));
            e.Graphics.DrawString(membreteImpresionSubTitulo2, regularFont, Brushes.Black, new RectangleF(5, B = B + 15, anchoTotalHoja1, 15));

            // The right column moves with X, independently of B: FECHA at (305,20), COCHE at
            // (605,20), and LEGAJO one line lower at (305,40).
            e.Graphics.DrawString("FECHA: " + datosImpresionA4.FechaSalida, regularFontBig, Brushes.Black, new RectangleF(305, X, 300, A));
            e.Graphics.DrawString("COCHE: " + datosImpresionA4.IdentificadorVehiculo, regularFontBig, Brushes.Black, new RectangleF(605, X, 300, A));
            e.Graphics.DrawString("LEGAJO: " + datosImpresionA4.LegajoChofer, regularFontBig, Brushes.Black, new RectangleF(305, X= X + 20, 500, A));
            e.Graphics.DrawString("APELLIDO Y NOMBRE CONDUCTOR: " + datosImpresionA4.ApellidoChofer + " " + datosImpresionA4.NombreChofer, regularFontBig, Brushes.Black, new RectangleF(5, B = B + 20, anchoTotalHoja2, A));

            //Linea Bandera
            e.Graphics.DrawString("RAMAL: ", regularFontBig, Brushes.Black, new RectangleF(5, B = B + 20, 60, A));
            // The description starts at x=60, just after the 60-pixel-wide label box drawn at x=5.
            e.Graphics.DrawString(datosImpresionA4.DescripcionBanderaIda, boldFont, Brushes.Black, new RectangleF(60, B, anchoTotalHoja2, A));

            //Dibujar del Ida
            int altotabla = 20;
            int anchotabla = 100;
            // d starts one cell width left of the margin (-100 + 5 = -95), so the first
            // pre-increment in the loop lands on x=5. Cells then sit at 5, 105, ..., 705, and the
            // row ends at 805.
            int d = (anchotabla * -1) + 5;

            // First band top: 100 + 20 = 120.
            B = B + altotabla;

            for (int i = 0; i < 8; i++)
            {
                // c = d = d + anchotabla advances the shared cursor and keeps this cell's x. d has
                // to be reset to -95 before each row, or the next row would start past x=805.
                int c = d = d + anchotabla;
                e.Graphics.DrawRectangle(new Pen(Color.Black, 1), c, B, anchotabla, altotabla);
                // Count >= i + 1 means row i exists. Every cell box is drawn, but only cells with
                // a matching data row get text, so a route with 5 sectors prints 5 labelled cells
                // and 3 empty ones.
                if (datosImpresionA4.TablaSectoresIda.Rows.Count >= (i + 1))
                {
                    e.Graphics.DrawString(datosImpresionA4.TablaSectoresIda.Rows[i]["abreviaturaPP"].ToString(), regularFontChico, Brushes.Black, new RectangleF(c, B, anchotabla, altotabla));
                }
            }
            d = (anchotabla * -1) + 5;

            //Horario
            B = B + altotabla;
            for (int i = 0; i < 8; i++)
            {
                int c = d = d + anchotabla;
                e.Graphics.DrawRectangle(new Pen(Color.Black, 1), c, B, anchotabla, altotabla);
                // Times come from TablaHoraPasoIda, while labels and km come from
                // TablaSectoresIda. Cell i in each row reads row i of its own table, so both
                // tables need the same order for the columns to line up.
                if (datosImpresionA4.TablaHoraPasoIda.Rows.Count >= (i + 1))
                {
                    e.Graphics.DrawString(datosImpresionA4.TablaHoraPasoIda.Rows[i]["horaPaso"].ToString(), boldFont, Brushes.Black, new RectangleF(c, B, anchotabla, altotabla));
                }
            }
            d = (anchotabla * -1) + 5;

            //Km
            B = B + altotabla;
            // The km row reads the km column of the same TablaSectoresIda row as the label above
            // it.
            for (int i = 0; i < 8; i++)
            {
                int c = d = d + anchotabla;
                e.Graphics.DrawRectangle(new Pen(Color.Black, 1), c, B, anchotabla, altotabla);
                if (datosImpresionA4.TablaSectoresIda.Rows.Count >= (i + 1))
                {
                    e.Graphics.DrawString(datosImpresionA4.TablaSectoresIda.Rows[i]["km"].ToString(), regularFontChico, Brushes.Black, new RectangleF(c, B, anchotabla, altotabla));
                }
            }
            d = (anchotabla * -1) + 5;

            // The extra 3 pixels separate the second band from the first. Trace: the km row sits
            // at 160, so this band starts at 183, with times at 203 and km at 223.
            B = B + altotabla + 3;
            for (int i = 0; i < 8; i++)
            {
                int c = d = d + anchotabla;
                e.Graphics.DrawRectangle(new Pen(Color.Black, 1), c, B, anchotabla, altotabla);
                // The second band shows data rows 8 to 15. Count >= i + 9 checks that row i + 8
                // exists before it is read.
                if (datosImpresionA4.TablaSectoresIda.Rows.Count >= (i + 9))
                {
                    e.Graphics.DrawString(datosImpresionA4.TablaSectoresIda.Rows[i + 8]["abreviaturaPP"].ToString(), regularFontChico, Brushes.Black, new RectangleF(c, B, anchotabla, altotabla));
                }
            }
            d = (anchotabla * -1) + 5;

            //Horario
            B = B + altotabla;
            for (int i = 0; i < 8; i++)
            {
                int c = d = d + anchotabla;
                e.Graphics.DrawRectangle(new Pen(Color.Black, 1), c, B, anchotabla, altotabla);
                if (datosImpresionA4.TablaHoraPasoIda.Rows.Count >= (i + 9))
                {
                    e.Graphics.DrawString(datosImpresionA4.TablaHoraPasoIda.Rows[i + 8]["horaPaso"].ToString(), boldFont, Brushes.Black, new RectangleF(c, B, anchotabla, altotabla));
                }
            }
            d = (anchotabla * -1) + 5;

            //Km
            B = B + altotabla;
            for (int i = 0; i < 8; i++)
            {
                int c = d = d + anchotabla;
                e.Graphics.DrawRectangle(new Pen(Color.Black, 1), c, B, anchotabla, altotabla);
                if (datosImpresionA4.TablaSectoresIda.Rows.Count >= (i + 9))
                {
                    e.Graphics.DrawString(datosImpresionA4.TablaSectoresIda.Rows[i + 8]["km"].ToString(), regularFontChico, Brushes.Black, new RectangleF(c, B, anchotabla, altotabla));
                }
            }

            // The return block is printed only when TablaHoraPasoRegreso has rows, so a one-way
            // dispatch leaves just the outbound block. With the layout above, its RAMAL line falls
            // at B=243 and its bands start at 263 and 326.
            if (datosImpresionA4.TablaHoraPasoRegreso.Rows.Count > 0)
            {


                //Linea Bandera regreso
                e.Graphics.DrawString("RAMAL: ", regularFontBig, Brushes.Black, new RectangleF(5, B = B + altotabla, anchoTotalHoja2, altotabla));
                // Uses the same x offsets as the outbound RAMAL line, so both descriptions align.
                e.Graphics.DrawString(datosImpresionA4.DescripcionBanderaVuelta, boldFont, Brushes.Black, new RectangleF(60, B, anchoTotalHoja2, altotabla));

                d = (anchotabla * -1) + 5;

                B = B + altotabla;

                for (int i = 0; i < 8; i++)
                {
                    int c = d = d + anchotabla;
                    e.Graphics.DrawRectangle(new Pen(Color.Black, 1), c, B, anchotabla, altotabla);
                    if (datosImpresionA4.TablaSectoresVuelta.Rows.Count >= (i + 1))
                    {
                        e.Graphics.DrawString(datosImpresionA4.TablaSectoresVuelta.Rows[i]["abreviaturaPP"].ToString(), regularFontChico, Brushes.Black, new RectangleF(c, B, anchotabla, altotabla));
                    }
                }
                d = (anchotabla * -1) + 5;

                //Horario
                B = B + altotabla;
                for (int i = 0; i < 8; i++)
                {
                    int c = d = d + anchotabla;
                    e.Graphics.DrawRectangle(new Pen(Color.Black, 1), c, B, anchotabla, altotabla);
                    if (datosImpresionA4.TablaHoraPasoRegreso.Rows.Count >= (i + 1))
                    {
                        e.Graphics.DrawString(datosImpresionA4.TablaHoraPasoRegreso.Rows[i]["horaPaso"].ToString(), boldFont, Brushes.Black, new RectangleF(c, B, anchotabla, altotabla));
                    }
                }
                d = (anchotabla * -1) + 5;

                //Km
                B = B + altotabla;
                for (int i = 0; i < 8; i++)
                {
                    int c = d = d + anchotabla;
                    e.Graphics.DrawRectangle(new Pen(Color.Black, 1), c, B, anchotabla, altotabla);
                    if (datosImpresionA4.TablaSectoresVuelta.Rows.Count >= (i + 1))
                    {
                        e.Graphics.DrawString(datosImpresionA4.TablaSectoresVuelta.Rows[i]["km"].ToString(), regularFontChico, Brushes.Black, new RectangleF(c, B, anchotabla, altotabla));
                    }
                }
                d = (anchotabla * -1) + 5;

                // Same 3-pixel gap as in the outbound block, placed before rows 8 to 15 of the
                // return tables.
                B = B + altotabla + 3;
                for (int i = 0; i < 8; i++)
                {
                    int c = d = d + anchotabla;
                    e.Graphics.DrawRectangle(new Pen(Color.Black, 1), c, B, anchotabla, altotabla);
                    if (datosImpresionA4.TablaSectoresVuelta.Rows.Count >= (i + 9))
                    {
                        e.Graphics.DrawString(datosImpresionA4.TablaSectoresVuelta.Rows[i + 8]["abreviaturaPP"].ToString(), regularFontChico, Brushes.Black, new RectangleF(c, B, anchotabla, altotabla));
                    }
                }
                d = (anchotabla * -1) + 5;

                //Horario
                B = B + altotabla;
                for (int i = 0; i < 8; i++)
                {
                    int c = d = d + anchotabla;
                    e.Graphics.DrawRectangle(new Pen(Color.Black, 1), c, B, anchotabla, altotabla);
                    if (datosImpresionA4.TablaHoraPasoRegreso.Rows.Count >= (i + 9))
                    {
                        e.Graphics.DrawString(datosImpresionA4.TablaHoraPasoRegreso.Rows[i + 8]["horaPaso"].ToString(), boldFont, Brushes.Black, new RectangleF(c, B, anchotabla, altotabla));
                    }
                }
                d = (anchotabla * -1) + 5;

                //Km
                B = B + altotabla;
                for (int i = 0; i < 8; i++)
                {
                    int c = d = d + anchotabla;
                    e.Graphics.DrawRectangle(new Pen(Color.Black, 1), c, B, anchotabla, altotabla);
                    if (datosImpresionA4.TablaSectoresVuelta.Rows.Count >= (i + 9))
                    {
                        e.Graphics.DrawString(datosImpresionA4.TablaSectoresVuelta.Rows[i + 8]["km"].ToString(), regularFontChico, Brushes.Black, new RectangleF(c, B, anchotabla, altotabla));
                    }
                }
            }
            // Resets the shared print data after drawing. Any later render of this page draws the
            // layout from this new instance, not from the data just printed.
            datosImpresionA4 = new DatosImpresionA4();
        }
        #endregion
        #region configuracionAPPconfig.cs
        /// <summary>
        /// Reads each option element from the settings file and sets its checkbox. With several
        /// matching elements the last one wins, and with none the checkbox keeps its state. Only
        /// the exact text "true" checks a box; any other text, including "True", unchecks it. Each
        /// matched element needs a text child, because FirstChild is read without a null check.
        /// Setting Checked to a new value raises the control's CheckedChanged event.
        /// </summary>
        void cargarCheck()
        {
            // doc.Load throws if the file is missing or is not well-formed XML, and this method
            // has no catch, unlike recuperarParametros.
            string ruta = RecuperarRuta.VerRuta();
            var doc = new System.Xml.XmlDocument();
            doc.Load(ruta);
            // The // prefix matches elements of that name at any depth, not only directly under
            // the root.
            XmlNodeList checkCargaDuracionAutomatica = doc.SelectNodes("//duracionAutomatica");
            foreach (XmlNode item in checkCargaDuracionAutomatica)
            {
                if (item.FirstChild.Value == "true")
                {
                    ckCargaDuracionAutomatica_.Checked = true;
                }
                else
                {
                    ckCargaDuracionAutomatica_.Checked = false;
                }
            }

            XmlNodeList checksectorComun = doc.SelectNodes("//sectorComun");
            foreach (XmlNode item in checksectorComun)
            {
                if (item.FirstChild.Value == "true")
                {
                    ckValidacionMediaVuelta.Checked = true;
                }
                else
                {
                    ckValidacionMediaVuelta.Checked = false;
                }
            }

            XmlNodeList checkImprimirTicket = doc.SelectNodes("//imprimirTicket");
            foreach (XmlNode item in checkImprimirTicket)
            {
                if (item.FirstChild.Value == "true")
                {
                    chkImprimir.Checked = true;
                }
                else
                {
                    chkImprimir.Checked = false;
                }
            }

            XmlNodeList nodosSoloIdas = doc.SelectNodes("//soloIdas");
            foreach (XmlNode item in nodosSoloIdas)
            {
                if (item.FirstChild.Value == "true")
                {
                    checkSoloIdas.Checked = true;
                }
                else
                {
                    checkSoloIdas.Checked = false;
                }
            }

            // When no verDespachosCortados element exists, one holding the text of False is
            // appended under the root of this loaded document.
            XmlNodeList verDespachosCortados = doc.SelectNodes("//verDespachosCortados");
            if (verDespachosCortados.Count == 0)
            {
                XmlNode node = doc.CreateNode(XmlNodeType.Element, "verDespachosCortados", null);
                node.InnerText = False;
                doc.DocumentElement.AppendChild(node);
            }
            else
            {
                foreach (XmlNode item in verDespachosCortados)
                {
                    if (item.FirstChild.Value == "true")
                    { }
                    else
                    { }
                }
            }

            XmlNodeList nodosCompletarSalida = doc.SelectNodes("//completarSalida");
            foreach (XmlNode item in nodosCompletarSalida)
            {
                if (item.FirstChild.Value == "true")
                {
                    checkCompletarSalida.Checked = true;
                }
                else
                {
                    checkCompletarSalida.Checked = false;
                }
            }

            XmlNodeList nodosFrecuenciaMaxima = doc.SelectNodes("//validarFrecuenciaMaxima");
            foreach (XmlNode item in nodosFrecuenciaMaxima)
            {
                if (item.FirstChild.Value == "true")
                {
                    checkFrecuenciaMaxima.Checked = true;
                }
                else
                {
                    checkFrecuenciaMaxima.Checked = false;
                }
            }
            XmlNodeList checksoloIdas = doc.SelectNodes("//soloIdas");
            foreach (XmlNode item in checksoloIdas)
            {
                if (item.FirstChild.Value == "true")
                {
                    checkSoloIdas.Checked = true;
                }
                else
                {
                    checkSoloIdas.Checked = false;
                }
            }

            XmlNodeList nodosHoraProxima = doc.SelectNodes("//horaProxima");
            foreach (XmlNode item in nodosHoraProxima)
            {
                if (item.FirstChild.Value == "true")
                {
                    checkHoraProxima.Checked = true;
                }
                else
                {
                    checkHoraProxima.Checked = false;
                }
            }
            // The audio and voice settings are copied as raw text into CKaudioDespacho and
            // CKvozDespacho, with the last match winning and no true/false test.
            XmlNodeList audio = doc.SelectNodes("//audioDespacho");
            foreach (XmlNode item in audio)
            {
                CKaudioDespacho = item.FirstChild.Value.ToString();
            }
            XmlNodeList voz = doc.SelectNodes("//vozDespacho");
            foreach (XmlNode item in voz)
            {
                CKvozDespacho = item.FirstChild.Value.ToString();
            }
        }
        /// <summary>
        /// nodo is an XPath expression evaluated from the document node. The method returns whether
        /// the last matched element holds exactly "true". No match, a missing file, bad XML, an
        /// invalid expression or an element without a text child all give false, because every
        /// exception is caught.
        /// </summary>
        bool recuperarParametros(string nodo)
        {
            bool resultado = false;
            try
            {
                string ruta = RecuperarRuta.VerRuta();
                var doc = new System.Xml.XmlDocument();
                doc.Load(ruta);
                XmlNodeList verDespachosCortados = doc.SelectNodes(nodo);
                foreach (XmlNode item in verDespachosCortados)
                {
                    if (item.FirstChild.Value == "true")
                    {
                        resultado = true;
                    }
                    else
                    {
                        resultado = false;
                    }
                }
            }
            catch
            {
                resultado = false;
            }
            return resultado;
        }
        // CHECKEADOS DENTRO DEL FORMULARIO PRINCIPAL
        private void chkImprimir_CheckedChanged(object sender, EventArgs e)
        {
            // Each handler stores the new state in its CK field as the True or False member, then
            // rewrites all options at once.
            if (chkImprimir.Checked)
            {
                CKimprimirTicket = True;
            }
            else
            {        
                CKimprimirTicket = False;
            }
            // All eight CK fields are passed, so the file receives the current in-memory value of
            // every option, not only the one that changed. CKsoloIdas goes to the soloIdas
            // element.
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKhoraProxima, CKsoloIdas);
        }
        private void ckCargaDuracionAutomatica__CheckedChanged(object sender, EventArgs e)
        {
            if (ckCargaDuracionAutomatica_.Checked)
            {
                CKduracionAutomatica = True;
            }
            else
            {
                CKduracionAutomatica = False;
            }
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKhoraProxima, CKsoloIdas);
        }
        private void checkSeleccionFecha_CheckedChanged(object sender, EventArgs e)
        {
            if (checkSeleccionFecha.Checked)
            {
                // CKvalidarDiaProximo is written to the validarDiaProximo element.
                CKvalidarDiaProximo = True;
            }
            else
            {
                CKvalidarDiaProximo = False;
            }
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKhoraProxima, CKsoloIdas);
        }
        private void ckValidacionMediaVuelta_CheckedChanged(object sender, EventArgs e)
        {
            if (ckValidacionMediaVuelta.Checked)
            {
                // ckValidacionMediaVuelta maps to the sectorComun element, the same pairing
                // cargarCheck uses when loading.
                CKsectorComun = True;
            }
            else
            {
                CKsectorComun = False;
            }
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKhoraProxima, CKsoloIdas);
        }
        private void checkCompletarSalida_CheckedChanged(object sender, EventArgs e)
        {
            if (checkCompletarSalida.Checked)
            {
                CKcompletarSalida = True;
            }
            else
            {
                CKcompletarSalida = False;
            }
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKhoraProxima, CKsoloIdas);
        }
        private void checkFrecuenciaMaxima_CheckedChanged(object sender, EventArgs e)
        {
            if (checkFrecuenciaMaxima.Checked)
            {
                // Stored under the validarFrecuenciaMaxima element.
                CKvalidarFrecuenciaMaxima = True;
            }
            else
            {
                CKvalidarFrecuenciaMaxima = False;
            }
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKhoraProxima, CKsoloIdas);
        }
        private void checkHoraProxima_CheckedChanged(object sender, EventArgs e)
        {
            if (checkHoraProxima.Checked)
            {
                CKhoraProxima = True;
            }
            else
            {
                CKhoraProxima = False;
            }
            // CKhoraProxima is set before the grid reload runs. Any exception from the reload is
            // discarded, so the option is still saved below.
            try
            {
                CargarGrillaMVDespachadas();
            }
            catch (Exception)
            { }
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKhoraProxima, CKsoloIdas);
        }
        /// <summary>
        /// Only nombreEmpresa and horaProxima are created when missing; the other options are
        /// updated only if their element already exists.
        /// </summary>
        void guardarDatosEnAppConfig(string _duracionAutomatica, string _sectorComun, string _imprimirTicket, string _validarDiaProximo, string _completarSalida, string _validarFrecuencia, string _horaProxima, string _soloIda = "false")
        {
            // All edits go into one loaded XmlDocument and are written back by the single Save at
            // the end. If any step throws first, the file is left as it was.
            string ruta = RecuperarRuta.VerRuta();
            var doc = new System.Xml.XmlDocument();
            doc.Load(ruta);

            XmlNodeList nodoEmpresa = doc.SelectNodes("//nombreEmpresa");
            if (nodoEmpresa.Count > 0)
            {
                foreach (XmlNode item in nodoEmpresa)
                {
                    // Every existing nombreEmpresa element is overwritten with the form's
                    // nombreEmpresa field. Writing FirstChild.Value requires the element to
                    // already hold text.
                    item.FirstChild.Value = nombreEmpresa;
                }
            }
            else
            {
                //XmlElement add
                XmlElement newElem = doc.CreateElement("nombreEmpresa");
                newElem.InnerText = nombreEmpresa;
                doc.DocumentElement.AppendChild(newElem);
            }

            // For these options, matching elements are updated in place and missing ones stay
            // missing, so a value passed for an absent element is dropped.
            XmlNodeList checkCargaDuracionAutomatica = doc.SelectNodes("//duracionAutomatica");

            foreach (XmlNode item in checkCargaDuracionAutomatica)
            {
                item.FirstChild.Value = _duracionAutomatica;
            }
            XmlNodeList checksectorComun = doc.SelectNodes("//sectorComun");

            foreach (XmlNode item in checksectorComun)
            {
                item.FirstChild.Value = _sectorComun;
            }

            XmlNodeList checkImprimirTicket = doc.SelectNodes("//imprimirTicket");

            foreach (XmlNode item in checkImprimirTicket)
            {
                item.FirstChild.Value = _imprimirTicket;
            }
            XmlNodeList checkValidarDiaProximo = doc.SelectNodes("//validarDiaProximo");

            foreach (XmlNode item in checkValidarDiaProximo)
            {
                item.FirstChild.Value = _validarDiaProximo;
            }
            XmlNodeList nodosCompletarSalida = doc.SelectNodes("//completarSalida");

            foreach (XmlNode item in nodosCompletarSalida)
            {
                item.FirstChild.Value = _completarSalida;
            }
            XmlNodeList nodosFrecuenciaMaxima = doc.SelectNodes("//validarFrecuenciaMaxima");

            foreach (XmlNode item in nodosFrecuenciaMaxima)
            {
                item.FirstChild.Value = _validarFrecuencia;
            }
            XmlNodeList checksoloIdas = doc.SelectNodes("//soloIdas");

            foreach (XmlNode item in checksoloIdas)
            {
                // _soloIda defaults to "false" when a caller leaves it out; the handlers above
                // pass CKsoloIdas.
                item.FirstChild.Value = _soloIda;
            }
            XmlNodeList _checkHoraProxima = doc.SelectNodes("//horaProxima");
            if (_checkHoraProxima.Count > 0)
            {
                foreach (XmlNode item in _checkHoraProxima)
                {
                    item.FirstChild.Value = _horaProxima;
                }
            }
            else
            {
                //XmlElement add
                XmlElement newElem = doc.CreateElement("horaProxima");
                newElem.InnerText = _horaProxima;
                doc.DocumentElement.AppendChild(newElem);
            }

            // Save overwrites the file at ruta. The next cargarCheck or recuperarParametros reads
            // these values.
            doc.Save(ruta);
        }
        #endregion configuracionAPPconfig.cs
        private void timerReloj_Tick(object sender, EventArgs e)
        {
            // en-US gets a fixed month-first, 12-hour pattern. Every other idioma value uses
            // DateTime's default ToString, which follows the thread's current culture.
            if (idioma == "en-US")
            {
                lblDate.Text = DateTime.Now.ToString("MM/dd/yyyy h:mm:ss tt");
            }
            else
            {
                lblDate.Text = DateTime.Now.ToString();
            }
        }
        // MENU PARA REIMPRIMIR EN DATAGRIDVIEW DE MEDIAS VUELTAS DESPACHADAS -------------------------------------------------
        private void dgvMediasVueltasDespachadas_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {   
            // The estado check runs on the row that was selected before this click. With no
            // selected row the else branch runs.
            if (dgvMediasVueltasDespachadas.SelectedRows.Count > 0 && dgvMediasVueltasDespachadas.SelectedRows[0].Cells["estado"].Value.ToString() == "ADespachar")
            {
                // isImprimeADespachar is the flag tsmi_Click checks before reprinting.
                isImprimeADespachar = true;
                // Negative indexes mean a header cell, so only right-clicks on data cells open the
                // menu.
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && e.Button == MouseButtons.Right)
                {
                    // Selecting the clicked row lets the menu text and tsmi_Click read it through
                    // SelectedRows[0].
                    dgvMediasVueltasDespachadas.Rows[e.RowIndex].Selected = true;
                    // e.X and e.Y are relative to the cell. Adding the cell's display rectangle
                    // offset gives the position inside the grid, which is the control the menu is
                    // shown on.
                    Rectangle rect = dgvMediasVueltasDespachadas.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true); cmsReimpresion.Show(sender as Control, rect.Left + e.X, rect.Top + e.Y);
                    tsmi.Text = "Reimprimir la media vuelta con salida: " + dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salida"].Value.ToString() + " para el coche: " + dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorVehiculo"].Value.ToString();
                }
            }
            else
            {
                isImprimeADespachar = true;
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && e.Button == MouseButtons.Right)
                {
                    dgvMediasVueltasDespachadas.Rows[e.RowIndex].Selected = true;
                    Rectangle rect = dgvMediasVueltasDespachadas.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true); cmsReimpresion.Show(sender as Control, rect.Left + e.X, rect.Top + e.Y);
                    tsmi.Text = "Reimprimir la media vuelta con salida: " + dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salida"].Value.ToString() + " para el coche: " + dgvMediasVueltasDespachadas.SelectedRows[0].Cells["identificadorVehiculo"].Value.ToString();
                }
            }
        }

        private void tsmi_Click(object sender, EventArgs e)
        {
            // Reprints the selected row's dispatch and picks the arguments from the return
            // columns. An empty codigoDistribucionHorariaGeneradaRegreso means outbound only; when
            // it is set, salidaRegreso decides whether a return time is passed. Cell text must
            // parse as Int32, or as DateTime in the current culture, or Parse throws here.
            if(isImprimeADespachar)
            {
                if (dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGeneradaRegreso"].Value.ToString() == "")
                {
                    // Outbound-only call: the return flag is false, DateTime.Now fills the return
                    // time, the return flag code is 0 and the return distribution is -1.
                    ReImprimirTicket(Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString()), DateTime.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["fechaHoraSalida"].Value.ToString()),false,DateTime.Now ,Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoBanderaGenerada"].Value.ToString()),0, Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGenerada"].Value.ToString()),-1);
                }
                else
                {
                    DateTime vacio;
                    // new DateTime() gives default(DateTime), which is passed as the return time
                    // when salidaRegreso is empty.
                    vacio = new DateTime();
                    if (dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGeneradaRegreso"].Value.ToString() != "" && dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salidaRegreso"].Value.ToString() != "")
                    {
                        // Both return columns have text, so the full round trip is reprinted with
                        // the parsed return time, return flag code and return distribution.
                        ReImprimirTicket(Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString()), DateTime.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["fechaHoraSalida"].Value.ToString()), true, DateTime.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["salidaRegreso"].Value.ToString()), Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoBanderaGenerada"].Value.ToString()), Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoBanderaGeneradaRegreso"].Value.ToString()), Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGenerada"].Value.ToString()), Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGeneradaRegreso"].Value.ToString()));
                    }
                    else
                    {
                        // A return distribution exists but there is no return departure: the
                        // return flag is true, with the default date, return flag code 0 and
                        // return distribution 0.
                        ReImprimirTicket(Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDespacho"].Value.ToString()), DateTime.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["fechaHoraSalida"].Value.ToString()), true, vacio, Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoBanderaGenerada"].Value.ToString()), 0, Int32.Parse(dgvMediasVueltasDespachadas.SelectedRows[0].Cells["codigoDistribucionHorariaGenerada"].Value.ToString()), 0);
                    }
                }
            }
        }
    }
}
