// PLACEHOLDER signatures only (to be replaced by the working stand-in).
using System;
using System.Data;

namespace BibliotecaDespacho
{
    public class ControladorDespachoNuevo : MarshalByRefObject
    {
        public bool ValidarUsuarioAplicacionDespacho(int codigoUsuario, string aplicacion, int codigoEmpresa, int codigoGrupo) { throw new NotImplementedException(); }
        public DataTable RecuperarEmpresaPorCodigo(int codigoGrupo, int codigoEmpresa) { throw new NotImplementedException(); }
        public DataTable RecuperarParametrosPorEmpresa(int codigoGrupo, int codigoEmpresa) { throw new NotImplementedException(); }
        public DateTime RecuperarFechaUltimaGeneracionVigente(int codigoGrupo, int codigoEmpresa) { throw new NotImplementedException(); }
        public int RecuperarCantidadDeIncidenciasPorEmpresa(int codigoGrupo, int codigoEmpresa, DateTime desde) { throw new NotImplementedException(); }
        public DataTable RecuperarTodasLineasDespachoGeneradasPorEmpresa(int codigoGrupo, int codigoEmpresa) { throw new NotImplementedException(); }
        public DataTable RecuperarTodosHorariosGeneradosPorLineaGenerada(int codigoGrupo, int codigoLineaGenerada) { throw new NotImplementedException(); }
        public DataTable RecuperarTodasVistasEscritorioPorHorarios(int codigoGrupo, int codigoHorario) { throw new NotImplementedException(); }
        public DataSet RecuperarBanderasYTiposDistribucionPorVista(int codigoGrupo, int codigoVista) { throw new NotImplementedException(); }
        public DataTable RecuperarBanderasPorCodigo(int codigoGrupo, int codigoEmpresa, DataTable codigos) { throw new NotImplementedException(); }
        public DataTable RecuperarTodasBanderasPorLinea(int codigoGrupo, int codigoLinea) { throw new NotImplementedException(); }
        public DataTable RecuperarTiposDistribucionesHorariasPorHorarioYBanderas(int codigoGrupo, int codigoHorario, int codigoBandera) { throw new NotImplementedException(); }
        public DataSet RecuperarTodasDistribucionesHorariasPorBanderaYTipoDistribucionHoraria(int codigoGrupo, int codigoEmpresa, int codigoBandera, int codigoTipoDistribucionHoraria) { throw new NotImplementedException(); }
        public DataTable RecuperarDistribucionHorariaGeneradaPorBanderaGeneradaYTipoDistribucionHorariaParaDespacho(int codigoGrupo, int codigoBanderaGenerada, int codigoTipoDistribucionHorariaGenerada) { throw new NotImplementedException(); }
        public DataTable RecuperarDuracionDistribucionesHorariasPorBanderaYTipoDistribucionHorariaGeneradas(int codigoGrupo, int codigoBanderaGenerada, int codigoTipoDistribucionHorariaGenerada) { throw new NotImplementedException(); }
        public DataTable RecuperarDetalleDistribucionesHorariasGeneradasPorCodigoGenerado(int codigoGrupo, int codigoDistribucionHorariaGenerada) { throw new NotImplementedException(); }
        public DataSet RecuperarDetalleRecorridoPorBanderaGenerada(int codigoGrupo, int codigoBanderaGenerada) { throw new NotImplementedException(); }
        public int CalcularMinutosEntreSectorComunYSalida(int codigoGrupo, int codigoBanderaGenerada, int codigoTipoDistribucionHorariaGenerada, int duracion, int codigoSectorComun) { throw new NotImplementedException(); }
        public DataTable RecuperarRangosHorariosPorVistaEscritorio(int codigoGrupo, int codigoVista) { throw new NotImplementedException(); }
        public DataTable RecuperarRangoHorarioPorBanderaYHoraSalida(int codigoGrupo, int codigoVista, int codigoBandera, string horaSalida) { throw new NotImplementedException(); }
        public DataTable RecuperarTodosServiciosGeneradosPorHorarioGenerado(int codigoGrupo, int codigoHorarioGenerado) { throw new NotImplementedException(); }
        public DataTable RecuperarTodosChoferesPorEmpresa(int codigoGrupo, int codigoEmpresa) { throw new NotImplementedException(); }
        public DataTable RecuperarVehiculosActivosConEquiposAsignadosPorEmpresa(int codigoGrupo, int codigoEmpresa) { throw new NotImplementedException(); }
        public DataTable RecuperarTodosVehiculosPorEmpresa(int codigoGrupo, int codigoEmpresa) { throw new NotImplementedException(); }
        public DataTable RecuperarVehiculoPorIdentificador(int codigoGrupo, int codigoEmpresa, string identificador) { throw new NotImplementedException(); }
        public DataSet RecuperarMediasVueltasDespachoEscritorio2(int codigoGrupo, int codigoEmpresa, int codigoHorarioGenerado, int codigoVista, bool horaProxima, bool soloIdas) { throw new NotImplementedException(); }
        public DataSet RecuperarMediasVueltasDespachoEscritorioDiaCompleto2(int codigoGrupo, int codigoEmpresa, int codigoHorarioGenerado, int codigoVista, bool horaProxima, bool soloIdas) { throw new NotImplementedException(); }
        public DataSet RecuperarMediasVueltasDespachoEscritorioVencidos(int codigoGrupo, int codigoEmpresa, int codigoHorarioGenerado, int codigoVista) { throw new NotImplementedException(); }
        public DataSet RecuperarMediasVueltasDespachoEscritorio(int codigoGrupo, int codigoEmpresa, int codigoHorarioGenerado, int codigoVista, bool horaProxima) { throw new NotImplementedException(); }
        public string InsertarActualizarDespachoYCitacion(int codigoGrupo, int codigoEmpresa, int codigoDespacho, int codigoHorario, int codigoServicio, int codigoVehiculo, int codigoChofer, DataTable mediasVueltas, int codigoUsuario, int codigoOrigen, int codigoVista, DateTime fechaHoraInicioCitacion) { throw new NotImplementedException(); }
        public string InsertarDespachoVencido(int codigoGrupo, int codigoEmpresa, int codigoHorario, int codigoServicio, int codigoVehiculo, int codigoChofer, DataTable mediasVueltas, int codigoUsuario, int codigoOrigen, int codigoVista) { throw new NotImplementedException(); }
        public string InsertarActualizarDespacho(int codigoGrupo, int codigoEmpresa, int codigoMediaVuelta, int codigoHorario, int codigoServicio, int codigoVehiculo, int codigoChofer, DataTable mediasVueltas, int codigoUsuario, int codigoOrigen, int codigoVista) { throw new NotImplementedException(); }
        public string ValidarDespacho(int codigoGrupo, int codigoEmpresa, int codigoDespacho, int codigoVehiculo, int codigoChofer, DataTable rango) { throw new NotImplementedException(); }
        public string CortarMediaVueltaDespacho(int codigoGrupo, int codigoEmpresa, int codigoDespacho) { throw new NotImplementedException(); }
        public string EliminarMediaVueltaDespacho(int codigoGrupo, int codigoDespacho) { throw new NotImplementedException(); }
        public DataSet RecuperarCitacionActivaYMediasVueltasPorChofer(int codigoGrupo, int codigoChofer) { throw new NotImplementedException(); }
        public DataTable RecuperarCitacionPorChoferDelUltimoMes(int codigoGrupo, int codigoChofer) { throw new NotImplementedException(); }
        public DataSet RecuperarCitacionPorCodigo(int codigoGrupo, int codigoCitacion) { throw new NotImplementedException(); }
        public void ActualizarCitacion(int codigoGrupo, int codigoCitacion, DateTime fechaHoraFin) { throw new NotImplementedException(); }
        public void EscribirLogDespacho(int codigoGrupo, string nombreArchivo, string linea) { throw new NotImplementedException(); }
    }
}
