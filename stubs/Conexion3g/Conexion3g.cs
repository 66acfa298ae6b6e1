// STAND-IN for the 3G modem link (a device this machine lacks). It dials nothing: it only keeps the
// link state, so that the program runs and a test can see that a network failure led to conecta().
namespace Despacho
{
    public class Conexion3g
    {
        /// <summary>Whether the link is up, as far as this stand-in knows.</summary>
        public static bool Conectado { get; private set; }

        /// <summary>How many times conecta() was called.</summary>
        public static int Reconexiones { get; private set; }

        public void conecta()
        {
            Reconexiones++;
            Conectado = true;
        }

        public void desconecta()
        {
            Conectado = false;
        }
    }
}
