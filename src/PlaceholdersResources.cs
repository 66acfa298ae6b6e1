// PLACEHOLDERS (temporary).
namespace Despacho.Resources
{
    internal class Resources
    {
        internal static string cabeceraDuracion { get { return "cabeceraDuracion"; } }
        internal static string cabeceraInactiva { get { return "cabeceraInactiva"; } }
        internal static string cartelAdvertencia { get { return "cartelAdvertencia"; } }
        internal static string cartelAtencion { get { return "cartelAtencion"; } }
        internal static string mensaje3G { get { return "mensaje3G"; } }
        internal static string mensajeCamposDistribucionIncompletos { get { return "mensajeCamposDistribucionIncompletos"; } }
        internal static string mensajeCamposIncompletos { get { return "mensajeCamposIncompletos"; } }
        internal static string mensajeCamposIncompletosParcial { get { return "mensajeCamposIncompletosParcial"; } }
        internal static string mensajeCargarVista { get { return "mensajeCargarVista"; } }
        internal static string mensajeCocheOcupado { get { return "mensajeCocheOcupado"; } }
        internal static string mensajeColectivoEnOtraVista2 { get { return "mensajeColectivoEnOtraVista2"; } }
        internal static string mensajeConexionNoEstable { get { return "mensajeConexionNoEstable"; } }
        internal static string mensajeDistribucionRegresoVacia { get { return "mensajeDistribucionRegresoVacia"; } }
        internal static string mensajeDuracionNegativa { get { return "mensajeDuracionNegativa"; } }
        internal static string mensajeEdicionRangoMediaVuelta { get { return "mensajeEdicionRangoMediaVuelta"; } }
        internal static string mensajeEmpresaSinLineas { get { return "mensajeEmpresaSinLineas"; } }
        internal static string mensajeErrorAplicacion { get { return "mensajeErrorAplicacion"; } }
        internal static string mensajeErrorArchivo { get { return "mensajeErrorArchivo"; } }
        internal static string mensajeErrorDeHorarios { get { return "mensajeErrorDeHorarios"; } }
        internal static string mensajeErrorDirectorio { get { return "mensajeErrorDirectorio"; } }
        internal static string mensajeErrorRecuperar { get { return "mensajeErrorRecuperar"; } }
        internal static string mensajeErrorRecuperarChofer { get { return "mensajeErrorRecuperarChofer"; } }
        internal static string mensajeErrorRecuperarColectivos { get { return "mensajeErrorRecuperarColectivos"; } }
        internal static string mensajeErrorRecuperarDistribucion { get { return "mensajeErrorRecuperarDistribucion"; } }
        internal static string mensajeErrorRecuperarServicios { get { return "mensajeErrorRecuperarServicios"; } }
        internal static string mensajeErrorRecuperarVistas { get { return "mensajeErrorRecuperarVistas"; } }
        internal static string mensajeFechaSale { get { return "mensajeFechaSale"; } }
        internal static string mensajeFrecuenciaMaximaNoCumplida { get { return "mensajeFrecuenciaMaximaNoCumplida"; } }
        internal static string mensajeHorarioChoferObligatorio { get { return "mensajeHorarioChoferObligatorio"; } }
        internal static string mensajeImpresoraDesconfigurada { get { return "mensajeImpresoraDesconfigurada"; } }
        internal static string mensajeNoExisteArchivo { get { return "mensajeNoExisteArchivo"; } }
        internal static string mensajeRangoIda { get { return "mensajeRangoIda"; } }
        internal static string mensajeRangoIdaVuelta { get { return "mensajeRangoIdaVuelta"; } }
        internal static string mensajeRangoMediaVuelta { get { return "mensajeRangoMediaVuelta"; } }
        internal static string mensajeRangoMediaVuelta2 { get { return "mensajeRangoMediaVuelta2"; } }
        internal static string mensajeRangoVuelta { get { return "mensajeRangoVuelta"; } }
        internal static string mensajeSectorComunMediaVueltaRegreso { get { return "mensajeSectorComunMediaVueltaRegreso"; } }
        internal static string mensajeServidor { get { return "mensajeServidor"; } }
        internal static string mensajeVehiculoDespachado { get { return "mensajeVehiculoDespachado"; } }
        internal static string mensajeVehiculoYaDespachado { get { return "mensajeVehiculoYaDespachado"; } }
        internal static string mensajeVueltaVigente { get { return "mensajeVueltaVigente"; } }
        internal static string sinConexion { get { return "sinConexion"; } }
    }
}
namespace Despacho.Properties
{
    internal class Resources
    {
        internal static System.Drawing.Bitmap flechaatras { get { return null; } }
        internal static System.Drawing.Bitmap icono_editar { get { return null; } }
        internal static System.Drawing.Bitmap icono_eliminar { get { return null; } }
        internal static System.Drawing.Bitmap icono_guardar { get { return null; } }
        internal static System.Drawing.Bitmap icono_nuevo { get { return null; } }
        internal static System.IO.UnmanagedMemoryStream Atencion { get { return null; } }
    }
}
