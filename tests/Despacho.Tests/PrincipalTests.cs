/*
 * Runs the program's start-up and main window with and without the dispatch server, then reads the
 * settings file to see what they completed or kept. The static Principal class holds helpers the
 * other test classes also use: writing a minimal settings file, reading one element back, reaching
 * private fields and handlers by reflection, and making the recording espeak-ng wrapper. The class
 * without a server puts the UI culture back in Dispose, since Main switches it for English.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace Despacho.Tests
{
    /// <summary>
    /// Start-up (Program.Main) and the main window (frmPrincipal), with and without the server.
    /// </summary>
    public static class Principal
    {
        /// <summary>
        /// Writes company 1, group 1, user 10 and printer local, plus whatever elements the caller
        /// appends inside the root.
        /// </summary>
        public static void EscribirConfiguracion(string elementos)
        {
            File.WriteAllText(RecuperarRuta.VerRuta(), "<ConfiguracionDespacho><codigoEmpresa>1</codigoEmpresa><codigoGrupo>1</codigoGrupo>" +
                "<usuario>10</usuario><nombreImpresora>local</nombreImpresora>" + elementos + "</ConfiguracionDespacho>");
        }

        public static string Leer(string elemento)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(RecuperarRuta.VerRuta());
            XmlNodeList nodos = doc.GetElementsByTagName(elemento);
            // Only the first element of that name counts; a missing one gives null instead of
            // throwing.
            return nodos.Count > 0 ? nodos[0].InnerText : null;
        }

        public static T Campo<T>(object objeto, string nombre)
        {
            // Finds public or private instance fields, such as the designer's controls; a wrong
            // name makes GetField return null and GetValue throw.
            return (T)objeto.GetType().GetField(nombre, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(objeto);
        }

        /// <summary>An espeak-ng in carpeta that notes its arguments in &lt;path&gt;.txt and speaks to &lt;path&gt;.wav; gives its path.</summary>
        public static string EspeakQueAnota(string carpeta)
        {
            string programa = Path.Combine(carpeta, "espeak-ng");
            // The script appends its arguments to a .txt beside itself, then replaces itself with
            // espeak-ng writing the audio to a .wav beside itself.
            File.WriteAllText(programa, "#!/bin/sh\necho \"$@\" >> \"$0.txt\"\nexec espeak-ng -w \"$0.wav\" \"$@\"\n");
            // Waits for chmod to finish so the script is executable before anyone runs it.
            System.Diagnostics.Process.Start("chmod", "+x " + programa).WaitForExit();
            return programa;
        }

        public static void Invocar(object objeto, string metodo)
        {
            // Calls an event handler as a form would, with a null sender and empty arguments.
            objeto.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(objeto, new object[] { null, EventArgs.Empty });
        }
    }

    /// <summary>Without a server: each test in its own settings and working folder.</summary>
    public class PrincipalSinServidorTests : EnCarpetaPropia
    {
        /// <summary>
        /// Captured when xUnit builds the instance, before the test runs Main.
        /// </summary>
        private readonly CultureInfo culturaAnterior = Thread.CurrentThread.CurrentUICulture;

        public override void Dispose()
        {
            Thread.CurrentThread.CurrentUICulture = culturaAnterior;
            base.Dispose();
        }

        [Fact]
        public void ElArranqueCompletaLaConfiguracionYAbreLaVentanaPrincipal()
        {
            Principal.EscribirConfiguracion("");
            // The entry point is taken from the assembly and run with no arguments, as when the
            // program starts.
            MethodInfo main = typeof(frmPrincipal).Assembly.EntryPoint;
            List<string> mensajes = Mensajes.Durante(() => main.Invoke(null, null), cerrarVentanas: true);

            // The written file held none of these four elements; start-up must add them with these
            // values.
            Assert.Equal("5", Principal.Leer("minutosDespacho"));
            Assert.Equal("es-ES", Principal.Leer("idioma"));
            Assert.Equal("true", Principal.Leer("sectorComun"));
            Assert.Equal("false", Principal.Leer("mostrarPantalla"));
            Assert.Equal(new[] { "No existe conexión. Debe trabajar en modo desconectado." }, mensajes);
            Assert.True(Directory.Exists("C:/local/"));
        }

        [Fact]
        public void ElIdiomaInglesCambiaLaCulturaDeLaInterfaz()
        {
            Principal.EscribirConfiguracion("<idioma>en-US</idioma>");
            MethodInfo main = typeof(frmPrincipal).Assembly.EntryPoint;
            Mensajes.Durante(() => main.Invoke(null, null), cerrarVentanas: true);
            Assert.Equal("en-US", Thread.CurrentThread.CurrentUICulture.Name);
        }

        [Fact]
        public void SinServidorSeTrabajaDesconectadoConLosMenusDeConsultaApagados()
        {
            // A stored company code 0 is looked up again; without the web API that fails and the start goes on.
            Principal.EscribirConfiguracion("<idioma>es-ES</idioma><codigoEntidadQgood>0</codigoEntidadQgood>");
            frmPrincipal principal = new frmPrincipal();
            List<string> mensajes = Mensajes.Durante(principal.Show);

            Assert.Equal(new[] { "No existe conexión. Debe trabajar en modo desconectado." }, mensajes);
            // Offline, the consultation menus are off while dispatching stays on.
            Assert.False(Principal.Campo<ToolStripMenuItem>(principal, "horariosToolStripMenuItem").Enabled);
            Assert.False(Principal.Campo<ToolStripMenuItem>(principal, "citacionesToolStripMenuItem").Enabled);
            Assert.True(Principal.Campo<ToolStripMenuItem>(principal, "despacharToolStripMenuItem1").Enabled);

            // Acerca de shows the version; Salir hangs up the 3G link and closes the window.
            Assert.Equal(new[] { "Versión número: 1.0.0.0" }, Mensajes.Durante(() => Principal.Invocar(principal, "acercaDeToolStripMenuItem1_Click")));
            // Connecting first makes the later false a result of Salir, not of a link that was
            // never up.
            new Conexion3g().conecta();
            Principal.Invocar(principal, "salirToolStripMenuItem_Click");
            Assert.False(Conexion3g.Conectado);
            Assert.True(principal.IsDisposed);
        }
    }

    /// <summary>
    /// Needs the dispatch server, so it runs in the Servidor collection, one test at a time with
    /// the others there.
    /// </summary>
    [Collection("Servidor")]
    public class PrincipalConServidorTests
    {
        [Fact]
        public void LaLicenciaNegadaCierraElPrograma()
        {
            Principal.EscribirConfiguracion("<idioma>es-ES</idioma><usaCitacion>false</usaCitacion>");
            frmPrincipal principal = new frmPrincipal();
            // Application.Exit in Load disposes the window before Show can finish.
            List<string> mensajes = Mensajes.Durante(() => Assert.Throws<ObjectDisposedException>(() => principal.Show()));

            Assert.Equal(new[] { "El usuario no tiene licencia para utilizar este producto. Comuniquese con soporte@proveedor.example." }, mensajes);
            // The licence refusal itself disposes the window; nothing in the test closes it.
            Assert.True(principal.IsDisposed);
            // The company code, asked of the web API before the licence check, is kept.
            Assert.Equal("501", Principal.Leer("codigoEntidadQgood"));
        }
    }
}
