using System;
using System.Threading;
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

        /// <summary>
        /// Once shown, the splash pumps its own messages here, so the caller's Abort lands inside
        /// this loop and the finally removes the window. Under Mono the window of an aborted thread
        /// would otherwise stay on screen.
        /// </summary>
        private void Form1_Shown(object sender, EventArgs e)
        {
            try
            {
                while (!IsDisposed)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
            }
            finally
            {
                Dispose();
            }
        }
    }
}
