using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Despacho.Tests
{
    /// <summary>
    /// A message box would block a test: while this runs (a timer on the test's thread), every message
    /// box is closed as it shows and its text kept. With cerrarVentanas, once a message has been closed,
    /// the next tick (after the Load that showed it) closes the windows too, so that Application.Run returns.
    /// </summary>
    public sealed class Mensajes : IDisposable
    {
        public readonly List<string> Textos = new List<string>();
        private readonly Timer timer = new Timer { Interval = 100 };

        public Mensajes(bool cerrarVentanas = false)
        {
            timer.Tick += (s, e) =>
            {
                Form[] abiertas;
                try
                {
                    abiertas = Application.OpenForms.Cast<Form>().ToArray();
                }
                catch (InvalidOperationException)
                {
                    return; // a splash thread changed the list meanwhile; the next tick looks again
                }
                if (cerrarVentanas && Textos.Count > 0)
                    foreach (Form f in abiertas)
                        f.Close();
                foreach (Form f in abiertas.Where(f => f.GetType().Name == "MessageBoxForm"))
                {
                    Textos.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f));
                    f.Close();
                }
            };
            timer.Start();
        }

        /// <summary>Runs accion, closing the message boxes it shows; gives their texts.</summary>
        public static List<string> Durante(Action accion, bool cerrarVentanas = false)
        {
            using (Mensajes mensajes = new Mensajes(cerrarVentanas))
            {
                accion();
                Application.DoEvents();
                return mensajes.Textos;
            }
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
        }
    }
}
