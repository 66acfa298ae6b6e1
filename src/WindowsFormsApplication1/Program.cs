/*
 * Starts the application and upgrades the dispatch configuration XML before the main form opens.
 * If the file at the path from RecuperarRuta.VerRuta exists, each expected setting that is missing
 * from the whole document is appended to the ConfiguracionDespacho element with a default value,
 * and the file is saved. Later readers, such as the ticket window's idioma lookup, then find these
 * settings. The idioma value also selects the thread's UI culture. If the file does not exist, the
 * form opens and nothing is written.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using Despacho;
using System.IO;
using System.Globalization;
using System.Threading;

namespace WindowsFormsApplication1
{
    static class Program
    {
        /// <summary>
        /// Punto de entrada principal de la aplicación.
        /// </summary>
        [STAThread]
        static void Main()
        {

            Environment.SpecialFolder localFolder = Environment.SpecialFolder.LocalApplicationData;
            String filename = RecuperarRuta.VerRuta();
            // "true" is the default for duracionAutomatica, sectorComun and imprimirTicket. The
            // other flags default to "false", and minutosDespacho defaults to "5".
            String valorDefecto = "true";
            String MostrarPantalla = "false"; //la misma operatoria que el resto para la visualizacion de pantalla
            if (File.Exists(filename))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(filename);

                //tiempo minutos
                XmlNodeList elemList = doc.SelectNodes("//minutosDespacho");
                // The //name query matches at any depth, so an element with that name anywhere in
                // the document counts as present and nothing is added. Each block saves right
                // after appending, so settings added before a later exception stay on disk.
                if (elemList.Count == 0)
                {
                    XmlElement newElem = doc.CreateElement("minutosDespacho");
                    XmlNode newText = doc.CreateTextNode("5");
                    newElem.AppendChild(newText);
                    // A ConfiguracionDespacho element is required. If it is missing, the indexer
                    // returns null and AppendChild throws NullReferenceException; the other blocks
                    // below rely on it too.
                    XmlNode root = doc.GetElementsByTagName("ConfiguracionDespacho")[0];
                    root.AppendChild(newElem);
                    doc.Save(filename);
                }

                //duracion automatica
                XmlNodeList elemList2 = doc.SelectNodes("//duracionAutomatica");
                if (elemList2.Count == 0)
                {
                    XmlElement newElemDuracionAutomatica = doc.CreateElement("duracionAutomatica");
                    XmlNode newTextDuracionAutomatica = doc.CreateTextNode(valorDefecto);
                    newElemDuracionAutomatica.AppendChild(newTextDuracionAutomatica);
                    XmlNode root = doc.GetElementsByTagName("ConfiguracionDespacho")[0];
                    root.AppendChild(newElemDuracionAutomatica);
                    doc.Save(filename);
                }

                //sector comun
                XmlNodeList elemList3 = doc.SelectNodes("//sectorComun");
                if (elemList3.Count == 0)
                {
                    XmlElement newElemsectorComun = doc.CreateElement("sectorComun");
                    XmlNode newTextsectorComun = doc.CreateTextNode(valorDefecto);
                    newElemsectorComun.AppendChild(newTextsectorComun);
                    XmlNode root = doc.GetElementsByTagName("ConfiguracionDespacho")[0];
                    root.AppendChild(newElemsectorComun);
                    doc.Save(filename);
                }
                //imprimir ticket
                XmlNodeList elemList4 = doc.SelectNodes("//imprimirTicket");
                if (elemList4.Count == 0)
                {
                    XmlElement newElemimprimirTicket = doc.CreateElement("imprimirTicket");
                    XmlNode newTextimprimirTicket = doc.CreateTextNode(valorDefecto);
                    newElemimprimirTicket.AppendChild(newTextimprimirTicket);
                    XmlNode root = doc.GetElementsByTagName("ConfiguracionDespacho")[0];
                    root.AppendChild(newElemimprimirTicket);
                    doc.Save(filename);
                }
                //imprimir ida vuelta
                XmlNodeList elemList5 = doc.SelectNodes("//imprimirIdaVuelta");
                if (elemList5.Count == 0)
                {
                    XmlElement newElemidaVuelta = doc.CreateElement("imprimirIdaVuelta");
                    XmlNode newTextidaVuelta = doc.CreateTextNode("false");
                    newElemidaVuelta.AppendChild(newTextidaVuelta);
                    XmlNode root = doc.GetElementsByTagName("ConfiguracionDespacho")[0];
                    root.AppendChild(newElemidaVuelta);
                    doc.Save(filename);
                }

                //validar proxima fecha si hubiera vuelta en horario
                XmlNodeList elemList6 = doc.SelectNodes("//validarDiaProximo");
                if (elemList6.Count == 0)
                {
                    XmlElement newElem = doc.CreateElement("validarDiaProximo");
                    XmlNode newText = doc.CreateTextNode("false");
                    newElem.AppendChild(newText);
                    XmlNode root = doc.GetElementsByTagName("ConfiguracionDespacho")[0];
                    root.AppendChild(newElem);
                    doc.Save(filename);
                }

                //completar primera vuelta de vuelta en caso de discontinuidad
                XmlNodeList elemList7 = doc.SelectNodes("//completarSalida");
                if (elemList7.Count == 0)
                {
                    XmlElement newElem = doc.CreateElement("completarSalida");
                    XmlNode newText = doc.CreateTextNode("false");
                    newElem.AppendChild(newText);
                    XmlNode root = doc.GetElementsByTagName("ConfiguracionDespacho")[0];
                    root.AppendChild(newElem);
                    doc.Save(filename);
                }

                //validar la existencia de frecuencias dentro de la grilla generada para el login del chofer
                XmlNodeList elemList8 = doc.SelectNodes("//validarFrecuenciaMaxima");
                if (elemList8.Count == 0)
                {
                    XmlElement newElem = doc.CreateElement("validarFrecuenciaMaxima");
                    XmlNode newText = doc.CreateTextNode("false");
                    newElem.AppendChild(newText);
                    XmlNode root = doc.GetElementsByTagName("ConfiguracionDespacho")[0];
                    root.AppendChild(newElem);
                    doc.Save(filename);
                }
                //mostrar el ticket en pantalla
                XmlNodeList elemList9 = doc.SelectNodes("//mostrarPantalla");
                if (elemList9.Count == 0)
                {
                    XmlElement newElem = doc.CreateElement("mostrarPantalla");
                    XmlNode newText = doc.CreateTextNode(MostrarPantalla);
                    newElem.AppendChild(newText);
                    XmlNode root = doc.GetElementsByTagName("ConfiguracionDespacho")[0];
                    root.AppendChild(newElem);
                    doc.Save(filename);
                }
                //recupero el idioma. Si es ingles en el constructor de la clase cambio el idioma de la ventana
                String idioma = "";
                // A missing idioma is detected through the exception: the indexer returns null,
                // reading InnerText throws, and the catch adds "es-ES". idioma stays empty in that
                // case, so the culture is left unchanged for this run.
                try
                {
                    idioma = doc.GetElementsByTagName("idioma")[0].InnerText;
                }
                catch
                {
                    XmlElement newElem = doc.CreateElement("idioma");
                    XmlNode newText = doc.CreateTextNode("es-ES");
                    newElem.AppendChild(newText);
                    XmlNode root = doc.GetElementsByTagName("ConfiguracionDespacho")[0];
                    root.AppendChild(newElem);
                    doc.Save(filename);

                }
                // Only the exact text "en-US" switches the UI culture. It is set before
                // frmPrincipal is built so the form's localized resources load in English. "es-ES"
                // and any other value leave the default culture.
                if (idioma == "en-US")
                {
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                }

                // Visual styles and text rendering settings must be applied before the first form
                // is created. Both branches run the same startup and differ only in whether the
                // configuration was upgraded.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new frmPrincipal());
            }
            else
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new frmPrincipal());
            }
        }
    }
}
