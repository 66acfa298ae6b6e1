using System;
using System.Windows.Forms;

namespace Despacho
{
    /// <summary>
    /// Modal notice that the link to the server was lost while dispatching. The caller retries the
    /// dispatch once this closes, either from the button or by itself after a few seconds.
    /// </summary>
    public partial class frmMensaje : Form
    {
        private int intento;
        private int segundosRestantes = 5;

        /// <summary>
        /// intento is the retry number (1 to 5) shown to the dispatcher.
        /// </summary>
        public frmMensaje(int intento)
        {
            InitializeComponent();
            this.intento = intento;
            mostrarCuenta();
        }

        private void mostrarCuenta()
        {
            lblMensaje.Text = "Se perdió la conexión con el servidor de despacho." + Environment.NewLine +
                "Intento " + intento.ToString() + " de 5: el despacho se reintentará en " + segundosRestantes.ToString() + " segundos.";
        }

        private void tmrCuenta_Tick(object sender, EventArgs e)
        {
            segundosRestantes--;
            if (segundosRestantes <= 0)
            {
                tmrCuenta.Stop();
                Close();
                return;
            }
            mostrarCuenta();
        }
    }
}
