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
                Form[] abiertas = Abiertas();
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

        /// <summary>
        /// The open forms. An aborted splash thread may still be removing its form from OpenForms; under Mono a read
        /// of the list meanwhile can skip a form or throw, so it is copied under the lock that Mono's own add and
        /// remove take.
        /// </summary>
        public static Form[] Abiertas()
        {
            lock (Application.OpenForms)
                return Application.OpenForms.Cast<Form>().ToArray();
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
