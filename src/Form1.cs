using System.Windows.Forms;

namespace Despacho
{
    /// <summary>
    /// Splash shown while a screen loads. It runs on its own thread with its own message loop
    /// (Application.Run), and the caller ends it by aborting that thread, so it touches no other
    /// form and never exits the application.
    /// </summary>
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }
    }
}
