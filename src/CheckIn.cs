namespace Despacho
{
    /// <summary>
    /// A driver and vehicle check-in from the entity API. Fecha stays as the API's text.
    /// </summary>
    public class CheckIn
    {
        public string Chofer { get; set; }
        public string Vehiculo { get; set; }
        public string Fecha { get; set; }
    }
}
