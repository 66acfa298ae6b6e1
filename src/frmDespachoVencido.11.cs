using Despacho.Clases3g;
using System.Drawing.Printing;
using System.Globalization;
using System.Media;
using System.Speech.Synthesis;
using System.Windows.Forms;
using SOLRANO;

namespace Despacho
{
    public partial class frmDespachoVencido : Form
    {
        /// <summary>
        /// Fixed es-ES, regardless of the machine's locale.
        /// </summary>
        private static CultureInfo cultura = new CultureInfo("es-ES");
        /// <summary>
        /// Static, so every instance of this form shares it.
        /// </summary>
        private static Conexion3g conexion3g = new Conexion3g();
    }
}
