/*
 * Static members shared by every instance of the main dispatch form: one Conexion3g object and an
 * es-ES CultureInfo, created once when the class is first used.
 */
using BibliotecaDespacho;
using System.Resources;
using System.Runtime.Remoting;
using System.Runtime.Serialization.Formatters.Binary;
using System.Speech;
using System.Speech.Synthesis;
using System.Windows.Forms;
using System.Globalization;

namespace Despacho
{
    public partial class frmDespachoPrincipal : Form
    {
        #region Atributos
        private static Conexion3g conexion3g = new Conexion3g();
        private static CultureInfo cultura = new System.Globalization.CultureInfo("es-ES");
        #endregion


    }
}
