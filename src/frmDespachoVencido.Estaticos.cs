/*
 * Adds a class-level Spanish (Spain) culture object to this partial form class.
 */
using System.Drawing.Printing;
using System.Globalization;
using System.Media;
using System.Speech.Synthesis;
using System.Windows.Forms;

namespace Despacho
{
    public partial class frmDespachoVencido : Form
    {
        /// <summary>
        /// Static, so it is created once and shared by every instance of the form.
        /// </summary>
        private static CultureInfo cultura = new CultureInfo("es-ES");
    }
}
