/*
 * Holds the on-disk locations for the offline dispatch data: fixed folder and file names under one
 * root directory, plus methods that build names for per-view folders and per-code files. Callers
 * join a Ruta value with a NombreArchivo value to reach a file. All members are public, writable
 * statics.
 */
using System;

namespace Despacho
{
    public static class Archivo
    {//Archivos
        /// <summary>
        /// This must stay declared above the fields that use it. Static initializers run in textual
        /// order, so if it moved down it would still be null while they are built, and their paths
        /// would lose the root.
        /// </summary>
        private static String rutaRaiz = "C:/DespachoDesconectado/";

        public static String NombreArchivoLineas = "Lineas.txt";
        public static String RutaArchivoLineas = rutaRaiz + "Lineas/";

        public static String NombreArchivoHorarios = "Horarios.txt";
        public static String RutaArchivoHorarios = rutaRaiz + "Lineas/"; //el usuario puede no tener lineas exportadas

        public static String NombreArchivoVistas = "Vistas.txt";
        public static String RutaArchivoVistas = rutaRaiz + "Vistas/";

        public static String NombreArchivoBanderasIdaPorVista = "BandeIda.txt";
        public static String NombreArchivoBanderasVueltaPorVista = "BandeReg.txt";
        public static String NombreArchivoTipoDistribucionIdaPorVista = "TiDisHoI.txt";
        public static String NombreArchivoTipoDistribucionVueltaPorVista = "TiDisHoR.txt";
        /// <summary>
        /// For codigoVista 3 this gives "C:/DespachoDesconectado/Vistas/Vista3/", the folder where
        /// the four per-view file names above are used.
        /// </summary>
        public static String RutaCarpetaVista(int codigoVista)
        {
            return rutaRaiz + "Vistas/Vista" + codigoVista.ToString() + "/";
        }


        public static String NombreArchivoChoferes = "Choferes.txt";
        public static String RutaArchivoChoferes = rutaRaiz + "Choferes/";

        public static String RutaArchivoServicio = rutaRaiz + "Servicios/";
        /// <summary>
        /// For code 12 the name is "ServHora-12.txt", read from the RutaArchivoServicio folder.
        /// </summary>
        public static String NombreArchivoServicio(int codigoHorarioGenerado)
        {
            return "ServHora-" + codigoHorarioGenerado.ToString() + ".txt";
        }

        public static String NombreArchivoVehiculos = "Vehiculos.txt";
        public static String RutaArchivoVehiculos = rutaRaiz + "Vehiculos/";

        /// <summary>
        /// For bandera 4 and tipo 2 the result is " DisHoBanTD-4-2.txt", with the leading space
        /// kept.
        /// </summary>
        public static String NombreArchivoDistribucionHoraria(int codigoBanderaGenerada, int codigoTipoDistribucionHorariaGenerada)
        {
            return " DisHoBanTD-" + codigoBanderaGenerada.ToString() + "-" + codigoTipoDistribucionHorariaGenerada.ToString() + ".txt";
        }//Hora de despacho de la bandera

        public static String NombreArchivoDetalleDistribucionHoraria(int codigoDistribucionHoraria)
        {
            return " DetDisHor-" + codigoDistribucionHoraria.ToString() + ".txt";
        }//Definicion completa de la Dist. Hor.

        public static String NombreArchivoRangoHorario = "RangHor.txt";
    }
}
