// PLACEHOLDERS (temporary, to be replaced by the real classes).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace Despacho
{
    public class frmImpresionT88 : Form
    {
        public frmImpresionT88(int posX, int posY, string bandera, string banderaRegreso, int codigoServicio, string chofer,
            List<string> horasPasoIda, List<string> horasPasoRegreso, List<string> puntosPasoIda, List<string> puntosPasoRegreso,
            bool imprimir, bool mostrarPantalla, bool epsonT88Usb) { }
    }
    public class frmMensaje : Form { public frmMensaje(int intento) { } }
    public class Form1 : Form { }
    public class frmConfiguracionDespacho : Form { }
    public class frmVistasDesconectado : Form { }
    public class frmTestVelocidad : Form { }
}
