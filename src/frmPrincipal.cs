/*
 * Main MDI window. On load it reads an XML configuration file whose path comes from
 * RecuperarRuta.VerRuta, showing frmConfiguracionDespacho first when that file does not exist. It
 * then fills the company, group, user and language settings and writes missing optional elements
 * back with defaults. Next it checks the user's licence and reconciles the usaCitacion flag with
 * server parameters through ctrlDespachoDinamicoGIT; any failure there switches the menus to
 * disconnected mode. Menu handlers open child forms that receive these settings, and three of them
 * show a splash form on a separate thread while the child form is built.
 */
using BibliotecaDespacho;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Net;

namespace Despacho
{
    public partial class frmPrincipal : Form
    {
        #region ATRIBUTOS

        /// <summary>
        /// These fields are set in frmPrincipal_Load from the configuration file and passed to
        /// child forms. The group code and user are kept as text and converted with Convert.ToInt32
        /// where a number is needed, so non-numeric values throw at those calls.
        /// </summary>
        private String _codigoGrupoEmpresa;
        private String _usuario;
        private Int32 _codigoEmpresa;
        private String _idioma;
        private String _nombreEmpresa;
        private Boolean _usaCitacion;
        private Int32 _codigoEntidadQGood;


        /// <summary>
        /// This stays null until frmPrincipal_Load builds it, so the licence and parameter calls
        /// depend on Load having reached that step.
        /// </summary>
        private ControladorDespachoNuevo ctrlDespachoDinamicoGIT;

        /// <summary>
        /// Each splash handler replaces this thread; two of them pass it by reference to the child
        /// form they open.
        /// </summary>
        Thread t2;


        #endregion

        #region PROPIEDADES

        private String CodigoGrupoEmpresa
        {
            get { return _codigoGrupoEmpresa; }
            set { _codigoGrupoEmpresa = value; }
        }

        private Int32 CodigoEmpresa
        {
            get { return _codigoEmpresa; }
            set { _codigoEmpresa = value; }
        }

        private String NombreEmpresa
        {
            get { return _nombreEmpresa; }
            set { _nombreEmpresa = value; }
        }

        private String Usuario
        {
            get { return _usuario; }
            set { _usuario = value; }
        }

        private String Idioma
        {
            get { return _idioma; }
            set { _idioma = value; }
        }

        private Boolean UsaCitacion
        {
            get { return _usaCitacion; }
            set { _usaCitacion = value; }
        }

        private Int32 CodigoEntidadQGood
        {
            get { return _codigoEntidadQGood; }
            set { _codigoEntidadQGood = value; }
        }



        #endregion

        private Conexion conexion = new Conexion();

        public frmPrincipal()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disconnect errors are swallowed so closing goes ahead even when no connection was ever
        /// made.
        /// </summary>
        private void salirToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                conexion3g.desconecta();
            }
            catch { }

            this.Dispose();
            this.Close();
        }

        private void horariosToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            frmHorarios form = new frmHorarios(CodigoEmpresa, CodigoGrupoEmpresa, this.Idioma);
            // Setting MdiParent before Show makes the child open inside this window.
            form.MdiParent = this;
            form.Show();

        }

        private void despacharToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // The splash runs on its own thread with its own message loop. The one-second sleep
            // lets it appear before the child form is built on the UI thread, and the thread is
            // aborted once the child is shown.
            t2 = new Thread(SplashScreen2);
            t2.Start();
            Thread.Sleep(1000);



            frmVistas form = new frmVistas(CodigoEmpresa, CodigoGrupoEmpresa, NombreEmpresa, Usuario, ref t2, UsaCitacion, CodigoEntidadQGood);
            form.MdiParent = this;
            form.Show();
            
            t2.Abort();
            





        }



        public void SplashScreen2()
        {
            // Application.Run blocks this worker thread until Form1 closes or the thread is
            // aborted.
            Application.Run(new Form1());
        }


        private void frmPrincipal_Load(object sender, EventArgs e)
        {

            if (!Directory.Exists(@"C:/local/"))
            {
                Directory.CreateDirectory(@"C:/local/");
            }


            DialogResult respuesta = DialogResult.None;
            String ruta = RecuperarRuta.VerRuta();

            if (ruta != "")
            {

                if (!File.Exists(ruta))
                {
                    frmConfiguracionDespacho conf = new frmConfiguracionDespacho();
                    respuesta = conf.ShowDialog();
                }

            }
            else
            {
                MessageBox.Show("No se pudo crear la carpeta de destino del archivo de configuración. Verifique que posee los permisos suficientes.", "Error", MessageBoxButtons.OK);
                Application.Exit();
            }

            // None means the configuration file already existed and no dialog was shown, and OK
            // means the dialog was accepted. Any other result skips all loading, leaving settings
            // at their defaults and every menu enabled.
            if (respuesta == DialogResult.OK || respuesta == DialogResult.None)
            {
                ctrlDespachoDinamicoGIT = conexion.ConexionesDespachoDinamicoGIT();
                XmlDocument doc = new XmlDocument();

                doc.Load(RecuperarRuta.VerRuta());

                // These four elements are required. A missing one makes the indexer return null
                // and the InnerText access throw, outside any try.
                CodigoEmpresa = Int32.Parse(doc.GetElementsByTagName("codigoEmpresa")[0].InnerText);
                CodigoGrupoEmpresa = doc.GetElementsByTagName("codigoGrupo")[0].InnerText;
                Usuario = doc.GetElementsByTagName("usuario")[0].InnerText;
                Idioma = doc.GetElementsByTagName("idioma")[0].InnerText;

                // When nombreEmpresa is absent it stays null and is fetched from the server
                // further down. It is not saved back, so it is fetched on every start.
                if (doc.GetElementsByTagName("nombreEmpresa").Count > 0)
                {
                    NombreEmpresa = doc.GetElementsByTagName("nombreEmpresa")[0].InnerText;
                }

                if (doc.GetElementsByTagName("usaCitacion").Count > 0)
                {
                    // Convert.ToBoolean accepts "true" or "false" in any case; any other text
                    // throws.
                    UsaCitacion = Convert.ToBoolean(doc.GetElementsByTagName("usaCitacion")[0].InnerText);
                    
                }
                else
                {
                    XmlElement element1 = doc.CreateElement("usaCitacion");
                    element1.InnerText = "false";
                    doc.DocumentElement.AppendChild(element1);
                    doc.Save(RecuperarRuta.VerRuta());
                    UsaCitacion = false;
                }

                // A stored 0 means the code is still unresolved. It is looked up again on each
                // start and saved only once it is positive; a failed lookup leaves it 0.
                if (doc.GetElementsByTagName("codigoEntidadQgood").Count > 0)
                {
                    CodigoEntidadQGood = Convert.ToInt32(doc.GetElementsByTagName("codigoEntidadQgood")[0].InnerText);
                    if (CodigoEntidadQGood == 0)
                    {
                        try
                        {
                            CodigoEntidadQGood = ObtenerCodigoQGood(CodigoEmpresa);
                            if (CodigoEntidadQGood > 0)
                            {
                                doc.GetElementsByTagName("codigoEntidadQgood")[0].InnerText = CodigoEntidadQGood.ToString();
                                doc.Save(RecuperarRuta.VerRuta());
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else
                {
                    // If the lookup throws, nothing is added, so the lookup is retried on the next
                    // start. If it returns 0, "0" is saved, and the branch above retries on later
                    // starts.
                    try
                    {
                        CodigoEntidadQGood = ObtenerCodigoQGood(CodigoEmpresa);
                        XmlElement element1 = doc.CreateElement("codigoEntidadQgood");
                        element1.InnerText = CodigoEntidadQGood.ToString();
                        doc.DocumentElement.AppendChild(element1);
                        doc.Save(RecuperarRuta.VerRuta());
                    }
                    catch (Exception)
                    {


                    }
                }

                // PARAMETRO Titulo Para impresión Despacho

                if (doc.GetElementsByTagName("membreteImpresionTitulo").Count == 0)
                {
                    // Each of the three print header elements is added empty only when missing and
                    // saved on its own, so one failed save does not block the others.
                    try
                    {
                        XmlElement element1 = doc.CreateElement("membreteImpresionTitulo");
                        element1.InnerText = "";
                        doc.DocumentElement.AppendChild(element1);
                        doc.Save(RecuperarRuta.VerRuta());
                    }
                    catch (Exception)
                    {


                    }
                }

                // PARAMETRO SUBTITULO 1 Para impresión Despacho

                if (doc.GetElementsByTagName("membreteImpresionSubTitulo1").Count == 0)
                {
                    try
                    {
                        XmlElement element1 = doc.CreateElement("membreteImpresionSubTitulo1");
                        element1.InnerText = "";
                        doc.DocumentElement.AppendChild(element1);
                        doc.Save(RecuperarRuta.VerRuta());
                    }
                    catch (Exception)
                    {


                    }
                }

                // PARAMETRO SUBTITULO 2 Para impresión Despacho

                if (doc.GetElementsByTagName("membreteImpresionSubTitulo2").Count == 0)
                {
                    try
                    {
                        XmlElement element1 = doc.CreateElement("membreteImpresionSubTitulo2");
                        element1.InnerText = "";
                        doc.DocumentElement.AppendChild(element1);
                        doc.Save(RecuperarRuta.VerRuta());
                    }
                    catch (Exception)
                    {


                    }
                }




                try
                {
                    // Any exception in this block, from the licence check, the company name lookup
                    // or the parameter lookup, is treated as no connection by the catch below.
                    Boolean tieneLicencia = ctrlDespachoDinamicoGIT.ValidarUsuarioAplicacionDespacho(Convert.ToInt32(Usuario), "Despacho", CodigoEmpresa, Convert.ToInt32(CodigoGrupoEmpresa));

                    if (!tieneLicencia)
                    {
                        MessageBox.Show("El usuario no tiene licencia para utilizar este producto. Comuniquese con soporte@proveedor.example.", "Error", MessageBoxButtons.OK);

                        Application.Exit();
                    }

                    if (NombreEmpresa == null)
                    {
                        NombreEmpresa = ctrlDespachoDinamicoGIT.RecuperarEmpresaPorCodigo(Convert.ToInt32(CodigoGrupoEmpresa), CodigoEmpresa).Rows[0]["nombreEmpresa"].ToString();
                    }

                    this.Text = "Principal Despacho - Usuario: " + Usuario + " - Empresa: " + NombreEmpresa;

                    DataTable parametros = ctrlDespachoDinamicoGIT.RecuperarParametrosPorEmpresa(Convert.ToInt32(CodigoGrupoEmpresa), CodigoEmpresa);
                    // The server parameter overrides the local flag, using the first matching row.
                    // For example, with "false" in the file and a server value of "True", the node
                    // becomes "True", the file is saved and UsaCitacion becomes true. The element
                    // surely exists here because it was appended above when missing.
                    var parametrosFiltradoUsaCitacion = parametros.AsEnumerable().Where(par => par["identificador"].ToString() == "usaCitacion");
                    if (parametrosFiltradoUsaCitacion.Count() > 0)
                    {
                        Boolean usaCitacionValor = Convert.ToBoolean(parametrosFiltradoUsaCitacion.ElementAt(0)["valor"].ToString());
                        if (usaCitacionValor != UsaCitacion)
                        {
                            XmlNode node = doc.GetElementsByTagName("usaCitacion")[0];
                            node.InnerText = usaCitacionValor.ToString();
                            doc.Save(RecuperarRuta.VerRuta());
                            UsaCitacion = usaCitacionValor;
                        }
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("No existe conexión. Debe trabajar en modo desconectado.");
                    // Disconnected mode disables these three menus only; the dispatch items stay
                    // usable.
                    horariosToolStripMenuItem.Enabled = false;
                    parametrosToolStripMenuItem.Enabled = false;
                    citacionesToolStripMenuItem.Enabled = false;
                }

                if (UsaCitacion)
                {
                    // Only this line changes the menu's visibility here; its initial state comes
                    // from the designer resources.
                    citacionesToolStripMenuItem.Visible = true;
                }


            }
        }


        /// <summary>
        /// Sends a GET to the address in AppSettings "urlApiQGood", or a built-in default, followed
        /// by "/api/SMP/" and the company code. The flat JSON reply is parsed by splitting on
        /// commas, stripping quotes and braces, and keeping only pieces that split into exactly two
        /// parts on ':'. For example, {"codigoEntidadQgood":15,"x":"a"} yields 15.
        /// </summary>
        private Int32 ObtenerCodigoQGood(int codigoEmpresa)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create((System.Configuration.ConfigurationManager.AppSettings["urlApiQGood"] ?? "https://api.qgood.net") + "/api/SMP/" + CodigoEmpresa.ToString());
                request.Method = "GET";

                string response = string.Empty;
                using (HttpWebResponse resp = (HttpWebResponse)request.GetResponse())
                {
                    var stream = resp.GetResponseStream();
                    var sr = new StreamReader(stream);
                    response = sr.ReadToEnd();
                    sr.Close();
                    stream.Close();
                }

                var dictionary = new Dictionary<string, string>();

                foreach (var field in response.Split(','))
                {
                    // A value that itself contains ':' splits into more than two parts and is
                    // dropped, and a repeated key makes Dictionary.Add throw.
                    string[] strValues = field.Replace("\"", "").Replace("{", "").Replace("}", "").Split(':');
                    if (strValues.Count() == 2)
                        dictionary.Add(strValues[0], strValues[1]);
                }

                // When the key is absent, FirstOrDefault gives a pair with a null Value, and
                // Convert.ToInt32 of a null string returns 0. That 0 is the unresolved value the
                // load code checks for.
                int codigoEQ = Convert.ToInt32(dictionary.Where(x => x.Key == "codigoEntidadQgood").FirstOrDefault().Value);

                return codigoEQ;

            }
            catch (Exception)
            {

                // Errors are rethrown; both callers in frmPrincipal_Load catch them.
                throw;
            }
        }

        /// <summary>
        /// This static is shared by every instance of the form and is only used here to disconnect
        /// on exit.
        /// </summary>
        private static Conexion3g conexion3g = new Conexion3g();
        private void acercaDeToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            Version version = null;
            try
            {
                // If the version cannot be read, the failure is swallowed and no message is shown.
                version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            }
            catch
            {
            }

            if (version != null)
            {
                MessageBox.Show("Versión número: " + version.ToString(), "Versión");
            }

        }

        private void despacharDesconectadoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A new instance opens on each click, with no check for an open one, unlike the
            // citaciones handler.
            frmVistasDesconectado form = new frmVistasDesconectado();
            form.MdiParent = this;
            form.Show();
        }

        private void minutosDespachoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmMinutosDespacho form = new frmMinutosDespacho();
            form.MdiParent = this;
            form.Show();
        }

        private void menuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        private void testDeVelocidadToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmTestVelocidad form = new frmTestVelocidad();
            form.MdiParent = this;
            form.Show();
        }

        private void despacharVencidoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            t2 = new Thread(SplashScreen2);
            t2.Start();
            Thread.Sleep(1000);

            // This form receives neither the citation flag nor the entity code, only the basic
            // settings and the splash thread.
            frmVistasDespachoVencido form = new frmVistasDespachoVencido(CodigoEmpresa, CodigoGrupoEmpresa, NombreEmpresa, Usuario, ref t2);
            form.MdiParent = this;
            form.Show();

            t2.Abort();
        }

        private void citacionesToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Only one frmCitaciones is allowed, so an open one is focused instead. The splash
            // appears only when a new form is created, and a non-numeric group code makes the
            // Convert.ToInt32 below throw.
            Form formExiste = MdiChildren.FirstOrDefault(x => x is frmCitaciones);

            if(formExiste == null)
            {
                t2 = new Thread(SplashScreen2);
                t2.Start();
                Thread.Sleep(1000);


                frmCitaciones form = new frmCitaciones(CodigoEmpresa, Convert.ToInt32(CodigoGrupoEmpresa), NombreEmpresa, Usuario);
                form.MdiParent = this;
                form.Show();

                t2.Abort();
            }
            else
            {
                formExiste.Focus();
            }
            


        }
    }
}
