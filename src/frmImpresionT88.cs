using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Xml;

namespace Despacho
{
    /// <summary>
    /// Ticket for a receipt printer, used for every printer name that is not a label printer or
    /// "local". It lists the flag, the service, the driver and each checkpoint with its time, for
    /// the outbound trip and, when given, the return trip. The ticket is printed during Show
    /// (Load) when asked, to the printer named by nombreImpresora in the settings file.
    /// </summary>
    public partial class frmImpresionT88 : Form
    {
        /// <summary>
        /// Width of an 80 mm receipt roll, in hundredths of an inch.
        /// </summary>
        private const int AnchoRollo = 315;

        private int _posX;
        private int _posY;
        private bool _imprimir;
        private bool _mostrarPantalla;
        private bool _epsonT88Usb;
        private string nombreImpresora;
        private List<string> lineasTicket = new List<string>();
        private PrintDocument printDoc = new PrintDocument();

        /// <summary>
        /// posX goes to Top and posY to Left, as in TicketDespacho. The hour lists hold "HH:mm"
        /// texts and the checkpoint lists the matching names, one per hour. A one-way trip
        /// passes "" and null return lists. epsonT88Usb prints on the 80 mm roll, cut to the
        /// length of the ticket; otherwise the printer's own paper is used.
        /// </summary>
        public frmImpresionT88(int posX, int posY, string bandera, string banderaRegreso, int codigoServicio, string chofer,
            List<string> horasPasoIda, List<string> horasPasoRegreso, List<string> puntosPasoIda, List<string> puntosPasoRegreso,
            bool imprimir, bool mostrarPantalla, bool epsonT88Usb)
        {
            InitializeComponent();
            _posX = posX;
            _posY = posY;
            _imprimir = imprimir;
            _mostrarPantalla = mostrarPantalla;
            _epsonT88Usb = epsonT88Usb;

            lineasTicket.Add("Bandera: " + bandera);
            lineasTicket.Add("Servicio: " + codigoServicio.ToString());
            lineasTicket.Add("Chofer: " + chofer);
            agregarPasos(horasPasoIda, puntosPasoIda);
            if (horasPasoRegreso != null)
            {
                lineasTicket.Add("");
                lineasTicket.Add("Regreso: " + banderaRegreso);
                agregarPasos(horasPasoRegreso, puntosPasoRegreso);
            }
            lblTicket.Text = String.Join(Environment.NewLine, lineasTicket);

            XmlDocument doc = new XmlDocument();
            doc.Load(RecuperarRuta.VerRuta());
            nombreImpresora = doc.GetElementsByTagName("nombreImpresora")[0].InnerText;
        }

        private void agregarPasos(List<string> horas, List<string> puntos)
        {
            for (int i = 0; i < horas.Count; i++)
            {
                string punto = puntos != null && i < puntos.Count ? puntos[i] : "";
                lineasTicket.Add(punto.PadRight(14) + " " + horas[i]);
            }
        }

        /// <summary>
        /// When only printing is asked, the form stays invisible and the caller closes it.
        /// </summary>
        private void frmImpresionT88_Load(object sender, EventArgs e)
        {
            this.Top = _posX;
            this.Left = _posY;
            if (!_mostrarPantalla)
            {
                this.Opacity = 0;
            }

            if (_imprimir && ExisteImpresora(nombreImpresora))
            {
                printDoc.PrinterSettings.PrinterName = nombreImpresora;
                printDoc.PrintPage += new PrintPageEventHandler(printDoc_PrintPage);
                if (_epsonT88Usb)
                {
                    printDoc.DefaultPageSettings.PaperSize = new PaperSize("T88", AnchoRollo, 40 + lineasTicket.Count * 18);
                    printDoc.DefaultPageSettings.Margins = new Margins(10, 10, 10, 10);
                }
                printDoc.Print();
            }
        }

        /// <summary>
        /// Installed printer names are matched ignoring case.
        /// </summary>
        private bool ExisteImpresora(string nombre)
        {
            foreach (string impresora in PrinterSettings.InstalledPrinters)
            {
                if (impresora.ToUpper() == nombre.ToUpper())
                {
                    return true;
                }
            }
            return false;
        }

        private void printDoc_PrintPage(object sender, PrintPageEventArgs e)
        {
            e.Graphics.DrawString(lblTicket.Text, lblTicket.Font, Brushes.Black, e.MarginBounds.Left, e.MarginBounds.Top);
        }
    }
}
