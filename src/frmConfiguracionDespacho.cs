using System;
using System.Windows.Forms;
using System.Xml;

namespace Despacho
{
    /// <summary>
    /// First-run dialog, shown by frmPrincipal when the settings file does not exist. Accepting
    /// writes the file at RecuperarRuta.VerRuta() and returns OK; Cancel writes nothing.
    /// </summary>
    public partial class frmConfiguracionDespacho : Form
    {
        public frmConfiguracionDespacho()
        {
            InitializeComponent();
            cboIdioma.SelectedIndex = 0;
        }

        /// <summary>
        /// Company, group, user and minutes must be whole numbers, since frmPrincipal and the
        /// dispatch screens parse them. Besides the entered values, the option defaults that
        /// Program.Main only adds to an existing file are written too, so the first session has
        /// them.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            int numero;
            if (!int.TryParse(txtCodigoEmpresa.Text.Trim(), out numero) || !int.TryParse(txtCodigoGrupo.Text.Trim(), out numero)
                || !int.TryParse(txtUsuario.Text.Trim(), out numero) || !int.TryParse(txtMinutosDespacho.Text.Trim(), out numero))
            {
                MessageBox.Show("El código de empresa, el código de grupo, el usuario y los minutos de despacho deben ser números enteros.", "Error", MessageBoxButtons.OK);
                return;
            }

            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            doc.AppendChild(doc.CreateElement("ConfiguracionDespacho"));
            agregarElemento(doc, "codigoEmpresa", txtCodigoEmpresa.Text.Trim());
            agregarElemento(doc, "codigoGrupo", txtCodigoGrupo.Text.Trim());
            agregarElemento(doc, "usuario", txtUsuario.Text.Trim());
            agregarElemento(doc, "idioma", cboIdioma.Text);
            agregarElemento(doc, "nombreImpresora", txtNombreImpresora.Text.Trim());
            agregarElemento(doc, "minutosDespacho", txtMinutosDespacho.Text.Trim());
            agregarElemento(doc, "duracionAutomatica", "true");
            agregarElemento(doc, "sectorComun", "true");
            agregarElemento(doc, "imprimirTicket", "true");
            agregarElemento(doc, "imprimirIdaVuelta", "false");
            agregarElemento(doc, "validarDiaProximo", "false");
            agregarElemento(doc, "completarSalida", "false");
            agregarElemento(doc, "validarFrecuenciaMaxima", "false");
            agregarElemento(doc, "mostrarPantalla", "false");
            agregarElemento(doc, "soloIdas", "false");
            doc.Save(RecuperarRuta.VerRuta());

            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void agregarElemento(XmlDocument doc, String nombre, String valor)
        {
            XmlElement elemento = doc.CreateElement(nombre);
            elemento.InnerText = valor;
            doc.DocumentElement.AppendChild(elemento);
        }
    }
}
