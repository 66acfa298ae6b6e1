/*
 * Holds one half-trip as flat, settable properties with no logic or validation, so any mix of
 * values can be set. The Ida leg's fields come first, and those from CodigoBanderaRegreso onward
 * repeat the same pattern for the Regreso leg.
 */
using System;

namespace Despacho
{
    /// <summary>
    /// One pending half-trip, as read back from a C:/local/*.xml file by procesarArchivo. Members keep
    /// their CLR defaults (0, null, DateTime.MinValue) when the file has no element for them.
    /// </summary>
    public class MediaVueltaDespacho
    {
        public int IDServer { get; set; }
        public int CodigoServicio { get; set; }
        public string IdentificadorServicio { get; set; }
        public int CodigoLinea { get; set; }
        public string DescripcionLinea { get; set; }
        public int CodigoHorario { get; set; }
        public string DescripcionHorario { get; set; }
        public int CodigoVista { get; set; }
        public int CodigoVistaRetorno { get; set; }
        public int CodigoCoche { get; set; }
        public string IdentificadorCoche { get; set; }
        /// <summary>
        /// It starts with a lowercase c, unlike the other Codigo members, and C# names are
        /// case-sensitive, so CodigoChofer would not compile.
        /// </summary>
        public int codigoChofer { get; set; }
        public string IdentificadorChofer { get; set; }
        public DateTime Fecha { get; set; }
        public string Estado { get; set; }
        public int CodigoBandera { get; set; }
        public string AbreviaturaBandera { get; set; }
        public string DescripcionBandera { get; set; }
        public string ColorBandera { get; set; }
        public int OrdenBandera { get; set; }
        public int CodigoTipoDistribucionHoraria { get; set; }
        public string DescripcionTipoDistribucionHoraria { get; set; }
        public int CodigoDistribucionHorariaIda { get; set; }
        public int Duracion { get; set; }
        /// <summary>
        /// DateTime is a value type, so an absent time here or in the other DateTime members is
        /// DateTime.MinValue and never null; test against MinValue before doing arithmetic with it
        /// or showing it.
        /// </summary>
        public DateTime SalidaIda { get; set; }
        public DateTime LlegadaIda { get; set; }
        public DateTime SectorComunIda { get; set; }
        public DateTime FechaHoraSectorComun { get; set; }
        public DateTime FechaHoraInicioCitacion { get; set; }
        /// <summary>
        /// Return-leg members mix Regreso and Retorno suffixes, so refer to each one exactly as
        /// declared.
        /// </summary>
        public int CodigoBanderaRegreso { get; set; }
        public string AbreviaturaBanderaRetorno { get; set; }
        public string DescripcionBanderaRegreso { get; set; }
        public int OrdenBanderaRegreso { get; set; }
        public int CodigoTipoDistribucionHorariaRegreso { get; set; }
        public string DescripcionTipoDistribucionHorariaRetorno { get; set; }
        public int CodigoDistribucionHorariaRegreso { get; set; }
        public int DuracionRetorno { get; set; }
        public DateTime SalidaRetorno { get; set; }
        public DateTime LlegadaRetorno { get; set; }
        public DateTime SectorComunRegreso { get; set; }
    }
}
