namespace Despacho
{
    /// <summary>
    /// A driver's notice (absence) from the entity API. The dates stay as the API's text.
    /// </summary>
    public class NovedadChofer
    {
        public string Chofer { get; set; }
        public string FechaYHoraDesde { get; set; }
        public string FechaYHoraHasta { get; set; }
        public string Motivo { get; set; }
    }
}
