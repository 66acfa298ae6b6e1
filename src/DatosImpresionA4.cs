/*
 * Carries the trip sheet's data as plain settable properties with no logic: seven strings and four
 * DataTables, split into Ida and Vuelta or Regreso halves.
 */
using System.Data;

namespace Despacho
{
    /// <summary>
    /// What ImprimirA4 hands to the A4 trip sheet's PrintPage handler (CrearDocumentoA4).
    /// </summary>
    public class DatosImpresionA4
    {
        public string FechaSalida { get; set; }
        public string IdentificadorVehiculo { get; set; }
        public string ApellidoChofer { get; set; }
        public string NombreChofer { get; set; }
        public string LegajoChofer { get; set; }
        public string DescripcionBanderaIda { get; set; }
        public string DescripcionBanderaVuelta { get; set; }
        /// <summary>
        /// These tables are held by reference, and nothing here checks them for null or for their
        /// columns.
        /// </summary>
        public DataTable TablaSectoresIda { get; set; }
        public DataTable TablaSectoresVuelta { get; set; }
        public DataTable TablaHoraPasoIda { get; set; }
        public DataTable TablaHoraPasoRegreso { get; set; }
    }
}
