/*
 * Shows a small always-on-top window with a dispatch ticket and can send the same drawing to a
 * named printer. The ticket has a title box and a grid of passing times, plus an optional second
 * grid for a joint return trip. The constructor stores the data and reads the language from the
 * configuration XML. Load sizes and shows the window, then prints if that was requested. Paint and
 * PrintPage both call armarGraficaDeTicket under different transforms, so screen and paper get the
 * same layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Xml;
using Despacho;

namespace TicketDespacho
{
    public partial class TicketDespacho : Form
    {
        private const int AltoCelda = 22;
        private const int AnchoCelda = 56;

        private int _posXForm;
        private int _posYForm;
        private int _posRectanguloPuntoPaso;
        private int _posRectanguloPuntoPasoConjunta;
        private string _nombreImpresionBandera;
        private string _nombreImpresionSubtitulo;
        private List<string> _horaPasoBandera;
        private List<string> _horaPasoBanderaConjunta;
        private string _nombreImpresora;
        private string idioma;
        private bool _aImprimir;
        private bool _aImprimirPantalla;
        public PrintDocument printDoc = new PrintDocument();

        /// <summary>
        /// horaPasoBandera must not be null. The joint list may be null, in which case only the
        /// first grid is drawn.
        /// </summary>
        public TicketDespacho(int posX, int posY, int posRectanguloPuntoPaso, string nombreImpresionBandera, string nombreImpresionSubtitulo, List<string> horaPasoBandera, string nombreImpresora, bool aImprimir, bool aImprimirPantalla, int posRectanguloPuntoPasovueltaConjunta = 0, List<string> horaPasoBanderavueltaConjunta = null)
        {
            InitializeComponent();
            _posXForm = posX;
            _posYForm = posY;
            _posRectanguloPuntoPaso = posRectanguloPuntoPaso;
            _posRectanguloPuntoPasoConjunta = posRectanguloPuntoPasovueltaConjunta;
            _nombreImpresionBandera = nombreImpresionBandera + " " + nombreImpresionSubtitulo;
            _horaPasoBandera = horaPasoBandera;
            _horaPasoBanderaConjunta = horaPasoBanderavueltaConjunta;
            _nombreImpresora = nombreImpresora;
            _aImprimir = aImprimir;
            _aImprimirPantalla = aImprimirPantalla;

            //el idioma define el formato de las horas y el tamaño de la fuente
            String filename = RecuperarRuta.VerRuta();
            // The file must load and contain an idioma element, or the constructor throws.
            // Program.Main adds that element with "es-ES" when it is absent.
            XmlDocument doc = new XmlDocument();
            doc.Load(filename);
            idioma = doc.GetElementsByTagName("idioma")[0].InnerText;
        }

        private void TicketDespacho_Load(object sender, EventArgs e)
        {
            this.Height = 227;
            this.Width = 126;
            MaximizeBox = false;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            TopMost = true;
            this.Top = _posXForm;
            this.Left = _posYForm;
            base.Show();
            this.Refresh();
            this.BringToFront();

            // The handler is attached before Print so the page gets drawn. Printing happens only
            // when a name is given, an installed printer matches it and _aImprimir is true;
            // otherwise the ticket is only shown.
            printDoc.PrintPage += new PrintPageEventHandler(printDoc_PrintPage);
            if (_nombreImpresora.Length > 0)
            {
                if (ExisteImpresora(_nombreImpresora))
                {
                    printDoc.PrinterSettings.PrinterName = _nombreImpresora;
                    if (_aImprimir)
                    {
                        printDoc.Print();
                    }
                }
            }
        }

        private bool ExisteImpresora(string _nombreImpresora)
        {
            for (int i = 0; i < PrinterSettings.InstalledPrinters.Count; i++)
            {
                string impresora = PrinterSettings.InstalledPrinters[i].ToString();
                // Upper-casing both sides makes the match case-insensitive.
                if (impresora.ToUpper() == _nombreImpresora.ToUpper())
                {
                    return true;
                }
            }
            return false;
        }

        //en ingles las horas se muestran en formato de 12 horas
        private string FormatearHora(string hora)
        {
            // Other languages get the text unchanged. For en-US, the input must be "HH:mm" with
            // two-digit hours and minutes.
            if (idioma != "en-US")
            {
                return hora;
            }

            // For example, "14:05" becomes "2:05PM", "12:30" becomes "12:30PM", "00:15" becomes
            // "12:15AM", "10:45" becomes "10:45AM", and "07:20" loses its leading zero to become
            // "7:20AM".
            int horas = int.Parse(hora.Substring(0, 2));
            if (horas > 12)
            {
                return (horas - 12).ToString() + ":" + hora.Substring(3, 2) + "PM";
            }
            if (horas == 12)
            {
                return hora + "PM";
            }
            if (horas == 0)
            {
                return "12:" + hora.Substring(3, 2) + "AM";
            }
            if (horas > 9)
            {
                return hora + "AM";
            }
            return hora.Substring(1, 4) + "AM";
        }

        private void armarGraficaDeTicket(Graphics g)
        {
            FontFamily familia = new FontFamily("Arial");
            int tamanoHora = idioma == "en-US" ? 9 : 13;
            Font fuenteHora = new Font(familia, (float)tamanoHora, FontStyle.Bold);

            int tamanoTitulo = 9;
            // Titles longer than 20 characters drop to 7 points in the 112 by 20 title box.
            if (_nombreImpresionBandera.Length > 20)
            {
                tamanoTitulo = 7;
            }
            Font fuenteTitulo = new Font(familia, (float)tamanoTitulo, FontStyle.Bold);

            StringFormat formato = new StringFormat();
            formato.Alignment = StringAlignment.Center;
            formato.LineAlignment = StringAlignment.Center;

            Rectangle marco = new Rectangle(0, 0, 112, 196);
            Rectangle titulo = new Rectangle(0, 0, 112, 20);

            g.DrawRectangle(Pens.Black, marco);
            g.DrawRectangle(Pens.Black, titulo);
            g.DrawString(_nombreImpresionBandera, fuenteTitulo, Brushes.Black, titulo, formato);

            //horas de paso de la bandera
            int columna = 0;
            // The row advances before each cell is drawn, so the first cell sits one row below the
            // starting offset. With offset 0, cells land at y = 22, 44 … 176. The ninth would
            // reach 198, past the 196 frame height, so it wraps to x = 56, y = 22, just under the
            // title. That gives eight cells per column.
            int fila = _posRectanguloPuntoPaso;
            for (int t = 0; t < _horaPasoBandera.Count; t++)
            {
                string hora = FormatearHora(_horaPasoBandera[t]);
                fila += AltoCelda;
                if (fila > marco.Height)
                {
                    columna += AnchoCelda;
                    fila = AltoCelda;
                }
                Rectangle celda = new Rectangle(columna, fila, AnchoCelda, AltoCelda);
                g.DrawRectangle(Pens.Black, celda);
                g.DrawString(hora, fuenteHora, Brushes.Black, celda, formato);
            }

            //horas de paso de la vuelta conjunta, a partir de la segunda columna
            if (_horaPasoBanderaConjunta != null)
            {
                int columnaConjunta = 0;
                int filaConjunta = _posRectanguloPuntoPasoConjunta;
                for (int t = 0; t < _horaPasoBanderaConjunta.Count; t++)
                {
                    string hora = FormatearHora(_horaPasoBanderaConjunta[t]);
                    filaConjunta += AltoCelda;
                    // On the first time the joint grid shifts to x = 56, placing it in the second
                    // column beside the first grid. It wraps the same way the first grid does.
                    if (t == 0)
                    {
                        columnaConjunta += AnchoCelda;
                    }
                    if (filaConjunta > marco.Height)
                    {
                        columnaConjunta += AnchoCelda;
                        filaConjunta = AltoCelda;
                    }
                    Rectangle celda = new Rectangle(columnaConjunta, filaConjunta, AnchoCelda, AltoCelda);
                    g.DrawRectangle(Pens.Black, celda);
                    g.DrawString(hora, fuenteHora, Brushes.Black, celda, formato);
                }
            }

            fuenteHora.Dispose();
            familia.Dispose();
            formato.Dispose();
        }

        private void TicketDespacho_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.TranslateTransform(3f, 2f);
            armarGraficaDeTicket(g);
        }

        public void printDoc_PrintPage(object sender, PrintPageEventArgs e)
        {
            Graphics g = e.Graphics;
            // With the default prepend order the rotation applies first and the shift second, so a
            // point (x, y) lands at (196 − y, x). The ticket's top-left goes to (196, 0) and its
            // bottom-left (0, 196) to (0, 0), so the ticket prints sideways.
            g.TranslateTransform(196f, 0f);
            g.RotateTransform(90f);
            armarGraficaDeTicket(g);
        }
    }
}
