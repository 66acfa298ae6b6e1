using System;
using System.Diagnostics;
using System.Windows.Forms;
using BibliotecaDespacho;

namespace Despacho
{
    /// <summary>
    /// Measures the link to the dispatch server: each try gets a controller from Conexion and
    /// asks it whether the server answers, timing the round trip.
    /// </summary>
    public partial class frmTestVelocidad : Form
    {
        private const int CantidadIntentos = 5;
        private Conexion conexion = new Conexion();

        public frmTestVelocidad()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The first try without an answer ends the test with the no-connection notice.
        /// </summary>
        private void btnIniciar_Click(object sender, EventArgs e)
        {
            lstIntentos.Items.Clear();
            lblResultado.Text = "Midiendo...";
            lblResultado.Refresh();
            Cursor = Cursors.WaitCursor;
            long total = 0;
            for (int i = 1; i <= CantidadIntentos; i++)
            {
                Stopwatch reloj = Stopwatch.StartNew();
                ControladorDespachoNuevo ctrlDespachoDinamicoGIT = conexion.ConexionesDespachoDinamicoGIT();
                bool existe = conexion.ExisteConexion(ctrlDespachoDinamicoGIT);
                reloj.Stop();
                if (!existe)
                {
                    Cursor = Cursors.Default;
                    lblResultado.Text = "No existe conexión con el servidor de despacho.";
                    return;
                }
                total += reloj.ElapsedMilliseconds;
                lstIntentos.Items.Add("Intento " + i.ToString() + ": " + reloj.ElapsedMilliseconds.ToString() + " ms");
            }
            Cursor = Cursors.Default;
            lblResultado.Text = "Tiempo promedio de respuesta: " + (total / CantidadIntentos).ToString() + " ms";
        }

        private void btnSalir_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
